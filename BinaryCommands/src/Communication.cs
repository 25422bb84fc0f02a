using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;

using BaseLibrary;

namespace BinaryCommands
{
    /// <summary>
    /// Links the serial port to the command being run: it queues no work itself, but sends one
    /// command at a time and turns the receive buffer into that command's Response.
    /// </summary>
    internal class Communication
    {
        public class Command
        {
            /// <summary>
            /// Shared by every command, so Index values run up across all instances and are unique
            /// only until the int wraps; the increment is not atomic, so two threads building
            /// commands at once can get the same Index.
            /// </summary>
            private static int INDEX = 0;

            /// <summary>
            /// Get length of data to be read from device.
            /// </summary>
            internal Data.TelegramHandler GetTelegramLength;

            /// <summary>
            /// Expected length of response frame.
            /// </summary>
            public byte ExpectedAnswerLength;

            /// <summary>
            /// Telegram to be sent to instrument.
            /// </summary>
            public byte[] Request;

            /// <summary>
            /// Answer from instrument.
            /// </summary>
            public byte[] Response;

            /// <summary>
            /// Confirmation (first answer bytes)
            /// </summary>
            public byte[] Confirmation;

            /// <summary>
            /// TRUE is command will receive response telegram.
            /// </summary>
            public bool WaitForResponse;

            /// <summary>
            /// Some comment
            /// </summary>
            public string Comment;

            /// <summary>
            /// Error message.
            /// </summary>
            public string Error;

            /// <summary>
            /// Exceptions for error.
            /// </summary>
            public Exception Exception;

            /// <summary>
            /// We wait for given number of milliseconds, after telegram has been
            /// send before we try to read a response.
            /// </summary>
            public int WaitAfterExecution;

            /// <summary>
            /// Key used by BusLayer.GetResponse and BusLayer.Do to find a command again in the
            /// result list.
            /// </summary>
            public int Index { get; private set; }

            // Use it, if you intend to receive a response.
            public static Command SendRequest(byte[] telegram, byte expectedAnswer, Data.TelegramHandler getTelegramLength, string comment = "")
            {
                // The answer length is taken as fixed when expectedAnswer is greater than zero;
                // with zero, getTelegramLength must be given or GetTelegramLength in Communication
                // returns -1.
                return new Command(telegram, true, expectedAnswer, getTelegramLength, null, comment);
            }

            // New command with a confirmation, e.g. expect 'OU'
            public static Command NewConfirmed(byte[] telegram, byte expectedAnswer, Data.TelegramHandler getTelegramLength, BaseLibrary.Byte[] confirmation, string comment = "")
            {
                // The converted confirmation is only stored on the command; nothing in Send or
                // Receive compares the reply with it.
                byte[] conf = BaseLibrary.Byte.Array(confirmation, true);
                return new Command(telegram, true, expectedAnswer, getTelegramLength, conf, comment);
            }

            // Telegram to be send without any confirmation.
            public static Command NewUnconfirmed(byte[] telegram, string comment = "")
            {
                // WaitForResponse is false, so Send neither sets ActiveCommand nor calls Receive
                // for this command.
                return new Command(telegram, false, 0, null, null, comment);
            }

            public Command(byte[] telegram, bool waitForResponse, byte expectedAnswer, Data.TelegramHandler getTelegramLength, byte[] confirmation, string comment)
            {
                GetTelegramLength = getTelegramLength;
                ExpectedAnswerLength = expectedAnswer;
                Request = telegram;
                Response = null;
                Confirmation = confirmation;
                WaitForResponse = waitForResponse;
                Comment = comment;
                Error = "";
                Exception = null;
                // Index is taken from the shared counter after the increment's old value, so the
                // first command ever built gets 0.
                Index = INDEX++;

                // Default pause of 20 ms between writing the request and starting to wait for the
                // reply, applied by Send.
                WaitAfterExecution = 20;
            }

            /// <summary>
            /// Returns the reply length if it is already known to be in data, otherwise 0. With a
            /// fixed length, 0 also means fewer than ExpectedAnswerLength bytes after offset, or
            /// null data, because the lifted comparison with null is false. Example:
            /// ExpectedAnswerLength 6, 10 bytes, offset 5 gives 5 bytes left, so 0.
            /// </summary>
            public int CheckAnswerForTelegram(byte[] data, int offset = 0)
            {
                int ndxFirstByte = 0;
                if (0 < ExpectedAnswerLength)
                {
                    if (ExpectedAnswerLength <= (data?.Length - offset))
                    {
                        ndxFirstByte = ExpectedAnswerLength;
                    }
                }
                else
                {
                    if (GetTelegramLength != null)
                    {
                        // The delegate's result is returned as it is, so a negative "need more
                        // bytes" value from it passes through unchanged.
                        ndxFirstByte = GetTelegramLength(data, offset);
                    }
                }
                return ndxFirstByte;
            } // CheckAnswerForTelegram
        } // Command

        #region From Interface

        /// <summary>
        /// Callbacks to log information, error, and exception messages.
        /// </summary>
        public LogDelegates.Information LogInfo { get; set; }
        /// <summary>
        /// Filled only from the constructor's arguments; SetSerialCallbacks sets the handlers on
        /// Serial, not these.
        /// </summary>
        public LogDelegates.Error LogError { get; set; }
        public LogDelegates.Exception LogException { get; set; }
        public LogDelegates.Binary LogCommand { get; set; }

        /// <summary>
        /// Object to handler our serial communication channel.
        /// </summary>
        [XmlIgnore]
        public SerialCOM Serial { get; private set; }

        /// <summary>
        /// Value TRUE means don't close serial connection after data has been sent.
        /// This is usefull, if you want to start a device.
        /// </summary>
        [XmlIgnore]
        public bool KeepAlive { get; set; }

        #endregion // From Interface

        /// <summary>
        /// String to describe last error occured.
        /// </summary>
        [XmlIgnore]
        public string LastErrorMessage { get; protected set; } = "";

        /// <summary>
        /// Object to store last exception occured.
        /// </summary>
        [XmlIgnore]
        public System.Exception LastException { get; protected set; } = null;

        /// <summary>
        /// Communication.Command to be executed by Communication.Send function.
        /// </summary>
        [XmlIgnore]
        internal byte[] Request { get; private set; }

        /// <summary>
        /// Response of one command.
        /// </summary>
        [XmlIgnore]
        internal byte[] Response { get; private set; }

        /// <summary>
        /// Here we take the instance variable command from our caller for any
        /// communication function, so we can access it from NotifyDataReady
        /// since it is call by SerialPort.NewDataReceived.
        /// </summary>
        [XmlIgnore]
        internal Command ActiveCommand { get; private set; }

        /// <summary>
        /// This value is used to detect the end of a write procedure. We wait
        /// until we don't get new data for this time frame.
        /// </summary>
        public static int MaxInactivityTime { get; set; } = 500;

        /// <summary>
        /// Default value is one second.
        /// That we wait max. this amount of time till all answer data has been received.
        /// </summary>
        public static int MaxWaitForAnswer { get; private set; } = 1000;

        /// <summary>
        /// A new data set has been received. We use the command to get we to know, how many
        /// bytes are contained in the telegram.
        /// So we can tell the serial port to remove the telegram from it's internal
        /// receive buffer.
        /// </summary>
        internal int On_DataReceived(byte[] buffer, int firstNewByte)
        {
            int ndx = -1;
            // The length is worked out from ActiveCommand, not from firstNewByte; with no command
            // waiting this returns -1.
            ndx = GetTelegramLength(buffer, ActiveCommand);
            return ndx;
        } // On_DataReceived

        /// <summary>
        /// Constructor of communication object. This will be called by CAN.Functions below the
        /// coammand table of this instrument.
        /// </summary>
        public Communication(LogDelegates.Information logInfo,
                             LogDelegates.Error logError,
                             LogDelegates.Exception logException,
                             LogDelegates.Binary logCommand)
        {
            // The serial layer calls back into On_DataReceived to learn how many bytes make up one
            // telegram in its receive buffer.
            Serial = new SerialCOM(new Data.TelegramHandler(On_DataReceived),
                                   logInfo,
                                   logError,
                                   logException,
                                   logCommand);

            KeepAlive = false;

            if (logInfo != null)
            {
                LogInfo += logInfo;
            }

            if (logError != null)
            {
                LogError += logError;
            }

            if (logException != null)
            {
                LogException += logException;
            }

            if (logCommand != null)
            {
                LogCommand += logCommand;
            }
        } // _ctor

        /// <summary>
        /// Setup a set of log delegates.
        /// </summary>
        public void SetSerialCallbacks(LogDelegates.Information logInfo,
                                       LogDelegates.Method logMethod,
                                       LogDelegates.Error logError,
                                       LogDelegates.Exception logException,
                                       LogDelegates.Binary logBinary)
        {
            // A handler is added only when that slot on Serial is still empty, so calling this
            // again does not add a second handler.
            if (Serial.LogInfo == null && logInfo != null)
            {
                Serial.LogInfo += logInfo;
            }

            if (Serial.LogError == null && logError != null)
            {
                Serial.LogError += logError;
            }

            if (Serial.LogException == null && logException != null)
            {
                Serial.LogException += logException;
            }

            // Received data is logged through the same information callback as other messages.
            if (Serial.LogReceive == null && logInfo != null)
            {
                Serial.LogReceive += logInfo;
            }

            if (Serial.LogCommand == null && logBinary != null)
            {
                Serial.LogCommand += logBinary;
            }
        } // SetSerialCallbacks

        /// <summary>
        /// Convert a byte to hex string.
        /// </summary>
        /// <param name="data">The byte to be converted.</param>
        /// <returns>A string with a converted binary value.</returns>
        public static string ToHex(byte data)
        {
            return String.Format("0x{0:X}", data);
        } // ToHex

        /// <summary>
        /// Convert a byte array to hex string.
        /// </summary>
        /// <param name="data">Binary data</param>
        /// <returns>Hex representation of a byte array.</returns>
        public static string ToHex(byte[] data)
        {
            return ToHex(data, 0, (data != null) ? data.Length : 0);
        } // ToHex

        /// <summary>
        /// Convert a byte array to hex string.
        /// </summary>
        /// <param name="data">Binary data</param>
        /// <returns>Hex representation of a byte array.</returns>
        public static string ToHex(byte[] data, int startIndex, int length)
        {
            if (data == null)
            {
                return "";
            }
            else
            {
                int start = Math.Max(0, startIndex);
                // A negative length means the rest of the array; otherwise the length is clipped to
                // the bytes left after start. Example: 8 bytes, startIndex 5, length 10 gives len 3.
                int len = (length < 0) ? data.Length - start : Math.Min(data.Length - start, length);

                // The data != null branch always holds here, so "NULL" is never returned; an empty
                // array gives "".
                return (data != null)
                    ? ((0 < data.Length) ? BitConverter.ToString(data, start, len).Replace("-", " ") : "")
                    : "NULL";
            }
        } // ToHex

        public string GetDebugInfo(byte indent, byte width)
        {
            string txt = "";
            string spaces = new string(' ', indent);
            // Nested items are indented one width further than this object's own lines.
            indent += width;

            txt += string.Format("{0}{1}         = {2}\n", spaces, nameof(KeepAlive), KeepAlive);
            txt += spaces + "Request           = [" + ToHex(Request) + "]\n";
            txt += spaces + "Response          = [" + ToHex(Response) + "]\n";
            txt += spaces + "LastErrorMessage  = " + LastErrorMessage + "\n";
            txt += spaces + "LastException     = " + LastException?.Message + "\n";

            if (Serial == null)
            {
                txt += spaces + "Serial            = NULL";
            }
            else
            {
                txt += spaces + "Serial {\n" + Serial.GetDebugInfo(indent, width) + "\n" + spaces + "}";
            }

            return txt;
        } // GetDebugInfo

        /// <summary>
        /// We close a serial connection and we open it again with given setup. This should normally be used during initialization.
        /// </summary>
        /// <param name="port">Number of serial port to be opened, e.g. 0 for Port "COM0".</param>
        /// <param name="speed">Baudrate to be used, e.g. 9600.</param>
        internal bool UseSerialPort(int port, int speed)
        {
            bool bSucess = false;

            // Be sure to use a sane value.
            if (255 < port)
            {
                // Upper bound only; negative numbers are caught below because they are never among
                // the available ports.
                LastErrorMessage = string.Format("Serial port number must be in range [0-255]; {0} is not allowed.", port);
                return false;
            }

            List<int> avail = SerialCOM.AvailablePorts();

            if (avail?.Contains(port) == true)
            {
                if (Serial != null)
                {
                    // Just to be sure.
                    Serial.Close();

                    // The port is opened once with the new settings and closed again, so the
                    // result only tells whether this setup can be opened; Send opens it again
                    // later.
                    bSucess = Serial.Open((byte)port, SerialCOM.ToEnumBaudrates(speed));

                    Serial.Close();
                }
            }
            else
            {
                if (avail != null)
                {
                    // Sorted so the message lists the ports in rising order.
                    avail.Sort();
                    LastErrorMessage = "Serial port number must be one of " + string.Join(", ", avail) + ".";
                }
                else
                {
                    LastErrorMessage = "There are no serial ports available on this system.";
                }
            }

            return bSucess;
        } // UseSerialPort

        /// <summary>
        /// Specify a serial port to be used.
        /// </summary>
        /// <param name="portName">Name of the port to be used, e.g. 'COM3'.</param>
        /// <param name="speed">Serial speed in baud.</param>
        internal bool UseSerialPort(string portName, int speed)
        {
            bool bSuccess = false;

            // We accept a valid serial port name only.
            int nPort;

            // The first run of digits in the name is taken as the port number, e.g. "COM3" gives
            // 3; a name with no digits makes TryParse fail and returns false.
            if (int.TryParse(System.Text.RegularExpressions.Regex.Match(portName, "\\d+").Value, out nPort))
            {
                bSuccess = UseSerialPort(nPort, speed);
            }

            return bSuccess;
        } // UseSerialPort

        /// <summary>
        /// The application is about to terminate. We are called by the our own class and also
        /// by derived application's instance method like Bus.Shutdown. We cancel our executor thread, etc. here.
        /// </summary>
        internal void Shutdown()
        {
            // Give a shutdown message to the outside world.
            LogInfo?.Invoke("Terminating serial communication device(s).", "Shutting down all communication channels");

            // Serial port read and write loop controlled by this variable.
            SerialCOM.ShutdownActive = true;
        } // Shutdown

        /// <summary>
        /// Establish communication to our slave.
        /// </summary>
        internal bool Open()
        {
            bool bSuccess = false;

            if (Serial == null)
            {
                LastErrorMessage = "Can't start communication, because it has not been specified which one to use.";
                LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod());
            }
            else
            {
                bSuccess = Serial.Open();
            }

            return bSuccess;
        } // Open

        /// <summary>
        /// Terminate communication to our slave.
        /// </summary>
        internal bool Close()
        {
            bool bSuccess = false;

            if (Serial == null)
            {
                LogInfo?.Invoke("Can't stop communication, because Serial is NULL.", MethodBase.GetCurrentMethod().Name);
            }
            else
            {
                // Serial is not null in this branch, so the ?? fallback is never used.
                bSuccess = Serial?.Close() ?? true;
            }

            return bSuccess;
        } // Close

        /// <summary>
        /// Send a given command to the instrument and wait for an answer for the given time.
        /// The serial channel is opened, telegram is sent and channel is closed immediatley
        /// after response has been received, unless this.KeepAlive is set TRUE.
        /// </summary>
        /// <param name="command">Command to be executed </param>
        internal bool Send(Command command)
        {
            bool bSuccess = false;

            // Frame 0 is this method, so mb.Name is always "Send"; it is used only as log text.
            MethodBase mb = (new StackTrace()).GetFrame(0).GetMethod();
            int id = Thread.CurrentThread.ManagedThreadId;
            string txt = string.Format("[Thread {0:D2}] - ({1})", id, mb.Name);

            // Only one reply may be outstanding, because On_DataReceived and Receive both read
            // ActiveCommand.
            if (ActiveCommand != null)
            {
                LastErrorMessage = string.Format("Outstanding answer for request {0}, so we can not send command {1}.", ActiveCommand.Index, command?.Index);
                LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod());
            }
            else
            {
                if (command != null)
                {
                    if (Serial != null)
                    {
                        // Opens the port on demand; after the command the port is closed again
                        // unless KeepAlive is set.
                        if (Serial.IsOpen || Serial.Open())
                        {
                            EventWaitHandle eventResultReady = null;

                            if (command.WaitForResponse)
                            {
                                eventResultReady = new EventWaitHandle(false, EventResetMode.AutoReset);
                                // ActiveCommand must be set before Serial.Send, so that a reply
                                // arriving during the write is already measured against this
                                // command.
                                ActiveCommand = command;
                            }
                            else
                            {
                                ActiveCommand = null;
                            }

                            // Here we explicitly need our own Request array, because there might be several concurrent jobs.
                            // Timing will take care about ensuring that our request is checked by the serial port class.
                            bSuccess = Serial.Send(Request = command.Request, eventResultReady);

                            if (0 < command.WaitAfterExecution)
                            {
                                LogInfo?.Invoke(string.Format("{0} Wait for {1} ms after writing to device.",
                                                              txt,
                                                              command.WaitAfterExecution), "");
                                // Blocks the calling thread; for the executor this delays every
                                // queued command behind it.
                                Thread.Sleep(command.WaitAfterExecution);
                            }

                            if (command.WaitForResponse)
                            {
                                LogInfo?.Invoke(txt + " Reading from device.", "");
                                // The result of Serial.Send is replaced here, so for commands that
                                // wait, a failed write counts only through the reply.
                                bSuccess = Receive(eventResultReady);
                                // Cleared whatever Receive returns, so the next command is not
                                // refused as outstanding.
                                ActiveCommand = null;
                            }

                            if (!KeepAlive)
                            {
                                Serial.Close();
                            }
                        }
                        else
                        {
                            LastErrorMessage = "Can't open communication channel.";
                            if (!string.IsNullOrEmpty(Serial.LastErrorMessage))
                            {
                                LastErrorMessage += " " + Serial.LastErrorMessage;
                            }
                        }
                    }
                    else
                    {
                        LastErrorMessage = "Can't send data, because Serial is NULL";
                        LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod());
                    }
                }
                else
                {
                    LastErrorMessage = "Can't send data, because command is NULL.";
                    LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod());
                }
            }

            return bSuccess;
        } // Send

        /// <summary>
        /// Wait for confirmation event, then read all available bytes.
        /// </summary>
        internal bool Receive(EventWaitHandle signalResponse)
        {
            bool bSuccess = false;
            bool bNotTimedOut = false;

            if (Serial == null)
            {
                LogError?.Invoke("Can't receive data, because Serial is NULL", MethodBase.GetCurrentMethod());
                return bSuccess;
            }

            if (signalResponse != null)
            {
                int nWaitPeriod = 0;

                // Waits in steps of MaxInactivityTime until the event fires or about
                // MaxWaitForAnswer has passed. With 500 and 1000 that is at most two waits, 1000
                // ms; if MaxInactivityTime is 0 or less the count never grows and the loop runs
                // until the event fires.
                do
                {
                    bNotTimedOut = signalResponse.WaitOne(MaxInactivityTime);
                    nWaitPeriod += MaxInactivityTime;

                } while (!bNotTimedOut && nWaitPeriod < MaxWaitForAnswer);
            }

            // A null handle leaves bNotTimedOut false, so no reply is read and an error is logged.
            if (bNotTimedOut)
            {
                byte[] answer = Serial.GetReceiveBuffer();
                int ndx = GetTelegramLength(answer, ActiveCommand);

                // A reply is stored only when the buffer holds at least the computed length; a -1
                // length passes this check.
                if (!(ndx > answer.Length))
                {
                    ActiveCommand.Response = Response = BaseLibrary.Array.SubArray(answer, 0, ndx);
                }

                // Removes the telegram's bytes from the serial buffer, so the next reply starts at
                // index 0; its result becomes the result of the whole receive.
                bSuccess = Serial.TakeFromBuffer(ndx);
            } // if
            else
            {
                LogError?.Invoke(string.Format("Didn't receive data, while waiting {0} ms.", MaxWaitForAnswer), MethodBase.GetCurrentMethod());
            }

            return bSuccess;
        } // Receive

        /// <summary>
        /// Analyse a byte buffer and determin how many bytes the telegram contains.
        /// </summary>
        /// <param name="buffer">The buffer containing a serial port receive bufer.</param>
        /// <param name="command">A command, which needs to be known to calculate the length of a response telegram</param>
        /// <returns>Actually number of found byte in telegram. -1 indicates that there are more bytes to be read.</returns>
        internal int GetTelegramLength(byte[] buffer, Command command)
        {
            int ndx = -1;

            if (command != null)
            {
                // A fixed answer length takes priority over the delegate.
                if (0 < command.ExpectedAnswerLength)
                {
                    // No need to to a check, since we've already done this prio to call of NewDataReceived.
                    ndx = command.ExpectedAnswerLength;
                }
                else
                {
                    if (command.GetTelegramLength != null)
                    {
                        // Called with its default offset of 0, so the telegram is taken to start
                        // at the start of the buffer.
                        ndx = command.GetTelegramLength(buffer);
                    }
                }
            }

            return ndx;
        } // GetTelegramLength
    } // Communication
} // BinaryCommands
