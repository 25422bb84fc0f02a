/*
 * Sends request telegrams to a serial device through one SerialComPort and collects the answers,
 * one exchange at a time. Synchronous and flush-first requests run at once on the calling thread.
 * Asynchronous ones go into a mutex-guarded queue, and an executor thread works through that queue
 * in order. For each finished command the executor adds it to a result list, sets its wait handle
 * and calls its callback. Both paths end in Execute(Command), which locks the port, installs the
 * command's telegram-length rule for the duration of the send and stores response, error and
 * exception on the command. Each constructor calls Initialize to build these parts, FetchResult
 * later matches results by Index, and the static ShutdownActive flag stops every waiting loop of
 * all instances until an Initialize clears it again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO.Ports;
using System.Threading;
using static Communication.ComPort;
using System.Diagnostics;
using System.Linq;

using BaseLibrary;

using static BaseLibrary.LogDelegates;
using static BaseLibrary.Data;
using static BaseLibrary.Byte;

namespace BusLibrary
{
    /// <summary>
    /// Each instance owns one port, one executor thread, and the queue and result list that callers
    /// and that thread share under CommandListAccess; every logging delegate is optional and is
    /// only ever called through a null-conditional invoke.
    /// </summary>
    public class Communicator : IDisposable, IBinaryConnection
    {
        #region ----- Logging -----

        #region ----- Static -----

        /// <summary>
        /// Used by the static Shutdown and by Initialize when it cancels a shutdown;
        /// InitializeStatic fills these only while they are still null.
        /// </summary>
        public static Information LogStaticInfo { get; set; }
        public static Error LogStaticError { get; set; }
        public static LogDelegates.Exception LogStaticException { get; set; }

        #endregion ----- Static -----


        #region ----- Instance -----

        /// <summary>
        /// Used by the executor thread and the command methods; Initialize also reports its own
        /// exceptions through LogException, which is null during construction unless set
        /// beforehand.
        /// </summary>
        public Information LogInfo { get; set; }
        public Error LogError { get; set; }
        public LogDelegates.Exception LogException { get; set; }

        #endregion ----- Instance -----


        #endregion ----- Logging -----


        #region ----- Internals -----


        #region ----- Command -----

        /// <summary>
        /// One request/response exchange: a private copy of the bytes to send, the timing and
        /// length rules for the answer, and, once run, the response, error and exception stored
        /// through Executed.
        /// </summary>
        public class Command
        {
            #region ----- Variables -----


            /// <summary>
            /// Shared by every Command of every Communicator, so each new command in the process
            /// takes the next number; FetchResult finds a command's entry in the result list by
            /// this Index.
            /// </summary>
            private static int INDEX = 0;


            #endregion ----- Variables -----


            #region ----- Properties -----


            public byte[] Request { get; set; } = null;
            public EnumRequestType RequestType { get; set; } = EnumRequestType.Synchron;
            public string Comment { get; set; } = "";
            /// <summary>
            /// Handed to SerialComPort.Send as the answer wait in ms; the Execute factory puts
            /// MaxWaitForAnswer here when the caller passes a negative wait.
            /// </summary>
            public int WaitForResponse { get; set; } = 0;
            /// <summary>
            /// Handed to Send together with WaitForResponse; the Request methods fill it from
            /// waitAfterExecution.
            /// </summary>
            public int WaitAfterAction { get; set; } = 0;
            /// <summary>
            /// Installed on the port for the time of one exchange; when ExpectedAnswerLength is
            /// positive the constructor points it at ExpectedLength instead of the caller's
            /// handler.
            /// </summary>
            public TelegramHandler GetTelegramLength { get; set; } = null;
            public ExecutedHandler On_Executed { get; set; } = null;
            /// <summary>
            /// -1 switches off the length check in Execute(Command); 0 or more must equal the
            /// received length, so 0 accepts only an empty response.
            /// </summary>
            public int ExpectedAnswerLength { get; set; } = -1;

            public int Index { get; protected set; } = -1;
            /// <summary>
            /// Written only through Executed; it stays null when the port returned no answer.
            /// </summary>
            public byte[] Response { get; protected set; } = null;
            /// <summary>
            /// Exists only for asynchronous commands; a null value here tells FetchResult to skip
            /// waiting on it and go straight to polling the result list.
            /// </summary>
            public EventWaitHandle ReadyToProceed { get; protected set; } = null;
            public string Error { get; internal set; } = "";
            public System.Exception Exception { get; internal set; } = null;


            #endregion ----- Properties -----


            #region ----- Methods -----


            /// <summary>
            /// The answer length comes from the given handler; ExpectedAnswerLength stays -1, so no
            /// length check runs and no callback is attached.
            /// </summary>
            public Command( byte[] request, EnumRequestType requestType, string comment, int waitForResponse, int waitAfterAction, TelegramHandler getTelegramLength )
                : this(request, requestType, comment, waitForResponse, waitAfterAction, -1, getTelegramLength, null)
            { }
            /// <summary>
            /// Fixed-length variant without a callback; a positive expectedAnswerLength also
            /// becomes the telegram length through ExpectedLength.
            /// </summary>
            public Command( byte[] request, EnumRequestType requestType, string comment, int waitForResponse, int waitAfterAction, int expectedAnswerLength )
                : this(request, requestType, comment, waitForResponse, waitAfterAction, expectedAnswerLength, null, null)
            { }
            public Command( byte[] request, EnumRequestType requestType, string comment, int waitForResponse, int waitAfterAction, int expectedAnswerLength, TelegramHandler getTelegramLength, ExecutedHandler executedHandler )
            {
                // The request is copied, so later changes to the caller's array don't change what
                // is sent; a null request throws here, which is why the Execute factory checks for
                // null first.
                Request = new byte[request.Length];
                System.Array.Copy(request, Request, request.Length);
                RequestType = requestType;
                Comment = comment;
                WaitForResponse = waitForResponse;
                WaitAfterAction = waitAfterAction;
                ExpectedAnswerLength = expectedAnswerLength;
                // Example: expectedAnswerLength 6 installs ExpectedLength, which answers 6 for any
                // data; 0 or -1 keeps getTelegramLength, which may itself be null.
                GetTelegramLength = 0 < expectedAnswerLength ? ExpectedLength : getTelegramLength;
                On_Executed = executedHandler;
                // Post-increment: the first Command created gets Index 0 and the next gets 1,
                // counted across all Communicator instances.
                Index = INDEX++;
                Response = null;
                // Starts non-signaled; auto-reset, so a single successful WaitOne consumes the
                // signal the executor sets.
                ReadyToProceed = EnumRequestType.Asynchron == requestType ? new EventWaitHandle(false, System.Threading.EventResetMode.AutoReset) : null;
                Error = "";
                Exception = null;
            }
            /// <summary>
            /// Stores the outcome only while no response is stored yet. AddCommand calls this with
            /// a null response when it queues a command, so the executor's later call still
            /// overwrites it. Once a non-null response is stored, further calls change nothing.
            /// </summary>
            internal void Executed( byte[] response, string error, System.Exception exception )
            {
                if (null == Response)
                {
                    Response = response;
                    Error = error;
                    Exception = exception;
                }
            }


            /// <summary>
            /// For debugging purposes: print value of each property to hang
            /// </summary>
            /// <param name="indent">Number of leading blanks for each line</param>
            /// <param name="width">Width of left colum</param>
            /// <returns>String with debug info</returns>
            public string GetDebugInfo( byte indent = 0, byte width = 0 )
            {
                string result = "";
                string ws = new String(' ', indent);
                indent += width;

                result += ws + "Request          = [" + (null == Request ? "NULL" : Request.ToHex()) + "]\n";
                result += string.Format("{0}{1}      = {2}\n", ws, nameof(RequestType), RequestType);
                result += ws + "Comment          = '" + Comment + "'\n";
                result += string.Format("{0}{1}  = {2} ms\n", ws, nameof(WaitForResponse), WaitForResponse);
                result += string.Format("{0}{1}  = {2} ms\n", ws, nameof(WaitAfterAction), WaitAfterAction);
                result += ws + "TelegramLength   = '" + (null == GetTelegramLength ? "NULL" : GetTelegramLength.Method.Name) + "'\n";
                result += ws + "ExecutedHandler  = '" + (null == On_Executed ? "NULL" : On_Executed.Method.Name) + "'\n";
                result += string.Format("{0}{1}            = {2}\n", ws, nameof(Index), Index);
                result += ws + "Response         = [" + (null == Response ? "NULL" : Response.ToHex()) + "]\n";
                // WaitOne(0) on the auto-reset event consumes a pending signal, so Set puts it
                // back at once. An unsignaled event fails WaitOne, the short-circuit skips Set,
                // and the state is left as it was.
                result += ws + "ReadyToProceed   = " + (null == ReadyToProceed ? "NULL" : (ReadyToProceed.WaitOne(0) && ReadyToProceed.Set() ? "" : "not ") + "signaled") + "\n";
                result += ws + "Error            = " + (string.IsNullOrEmpty(Error) ? "None" : "'" + Error + "'") + "\n";
                result += ws + "Exception        = " + (null == Exception ? "None" : "'" + Exception.Message + "'");
                return result;
            }


            /// <summary>
            /// Used as the TelegramHandler of fixed-length commands: it ignores data and offset and
            /// always returns ExpectedAnswerLength.
            /// </summary>
            public int ExpectedLength( byte[] data, int offset = 0 )
            {
                return ExpectedAnswerLength;
            }


            #endregion ----- Methods -----


            #region ----- Enumeration -----

            /// <summary>
            /// Synchron and FlushBeforeStart run on the calling thread; FlushBeforeStart also
            /// flushes the port before sending; Asynchron is queued for the executor thread.
            /// </summary>
            public enum EnumRequestType { Synchron = 0, Asynchron = 1, FlushBeforeStart = 2 };
            /// <summary>
            /// Invoked only by the executor thread, after a queued command has run and its
            /// ReadyToProceed has been set.
            /// </summary>
            public delegate void ExecutedHandler( Command command );


            #endregion ----- Enumeration -----


            #region ----- Delegates -----


            public static TelegramHandler GetLengthFromFraction;


            #endregion ----- Delegates -----
        }


        #endregion ----- Command -----


        #region ----- Static -----

        /// <summary>
        /// Static, so setting it stops the loops of every Communicator at once; Shutdown sets it,
        /// and Initialize of any instance clears it again.
        /// </summary>
        public static bool ShutdownActive { get; set; } = false;
        public static string LastErrorMessageStatic { get; protected set; } = "";
        public static System.Exception LastExceptionStatic { get; protected set; } = null;

        /// <summary>
        /// Each static logger is assigned only while still null, so the first non-null value stays
        /// in place through later calls.
        /// </summary>
        public static void InitializeStatic( Information logInfo, Error logError, LogDelegates.Exception logException )
        {
            if (null == LogStaticInfo)
            {
                LogStaticInfo = logInfo;
            }

            if (null == LogStaticError)
            {
                LogStaticError = logError;
            }

            if (null == LogStaticException)
            {
                LogStaticException = logException;
            }
        }


        /// <summary>
        /// Raises the shutdown flags and gives a live executor up to 20000 ms to leave its loop
        /// before aborting it; a null or finished executor only has its state logged.
        /// </summary>
        protected static void Shutdown( Thread executor )
        {
            // Frame 0 of a fresh StackTrace is this method itself; it only feeds the type and
            // method name into the log prefix.
            MethodBase methodBase = new StackTrace().GetFrame(0).GetMethod();
            Thread currentThread = Thread.CurrentThread;
            int threadID = currentThread.ManagedThreadId;
            string logPrefix = string.Format("[Thread {0:D2}] - ({1}.{2})", threadID, methodBase.DeclaringType.Name, methodBase.Name);

            // Read before the flags are raised, so both the log line and the decision to join
            // reflect the state on entry.
            bool isAlive = executor?.IsAlive ?? false;
            LogStaticInfo?.Invoke($"{logPrefix} Executor is {(isAlive ? "alive" : "not active")}.", "", methodBase, currentThread);

            // Set internal flag => get out from any loop
            SerialComPort.ShutdownActive = ShutdownActive = true;

            if (isAlive)
            {
                bool joined = false;

                int maxWaitForFinalShutdown = 20000;
                LogStaticInfo?.Invoke($"{logPrefix} Now waiting for executor to join within {maxWaitForFinalShutdown} ms.", "", methodBase, currentThread);
                // Join returns false on timeout; the executor's own event and mutex waits check
                // ShutdownActive again after each MaxInactivityTime slice, so the flag set just
                // above ends those waits.
                joined = executor.Join(maxWaitForFinalShutdown);

                if (false == joined)
                {
                    LogStaticInfo?.Invoke($"{logPrefix} Executor didn't join within {maxWaitForFinalShutdown} ms - now killing it ...", "", methodBase, currentThread);
                    executor.Abort();
                    isAlive = executor?.IsAlive ?? false;
                    LogStaticInfo?.Invoke(logPrefix + " After calling Abort() executor is " + (isAlive ? "alive" : "not active") + ".", "", methodBase, currentThread);
                }
            }
        }

        #endregion ----- Static -----


        #region ----- Instance -----


        #region ----- Properties -----


        /// <summary>
        /// Created by Initialize but started only by AddCommand, when the first asynchronous
        /// command is queued.
        /// </summary>
        protected Thread Executor { get; set; } = null;

        /// <summary>
        /// Guards both CommandList and ResultList; every holder waits for it in MaxInactivityTime
        /// slices and releases it before its next wait.
        /// </summary>
        protected Mutex CommandListAccess { get; set; } = null;
        /// <summary>
        /// Asynchronous commands waiting for the executor, in arrival order.
        /// </summary>
        protected Queue<Command> CommandList { get; set; } = null;
        /// <summary>
        /// Commands the executor has finished, kept until FetchResult removes them by Index.
        /// </summary>
        protected List<Command> ResultList { get; set; } = null;

        /// <summary>
        /// Auto-reset and set once per enqueue; several Sets before the executor waits merge into
        /// one signal, which the executor's elements count makes up for.
        /// </summary>
        protected EventWaitHandle NewCommandEntry { get; set; } = null;

        /// <summary>
        /// Null when Initialize got neither a SerialPort nor a positive port number and baud rate;
        /// the send paths check for that before touching it.
        /// </summary>
        protected internal SerialComPort Port { internal get; set; } = null;


        #endregion ----- Properties -----

        #endregion ----- Instance -----


        #endregion ----- Internals -----


        #region ----- Interface -----


        #region ----- Static -----

        /// <summary>
        /// Builds a new map on every read from SerialComPort.AvailablePorts, keyed by the port
        /// number cast to byte, with a label such as "COM 3" for port 3.
        /// </summary>
        public static Dictionary<byte, string> SerialPorts
        {
            get
            {
                Dictionary<byte, string> ports = new Dictionary<byte, string>();

                List<int> availablePorts = SerialComPort.AvailablePorts();
                foreach (int port in availablePorts)
                {
                    ports.Add((byte)port, $"COM {port}");
                }

                return ports;
            }
        }


        /// <summary>
        /// Forwards to SerialComPort for the given port number.
        /// </summary>
        public static List<EnumBaudrates> PortSpeedModes( byte nr )
        {
            return SerialComPort.AvailableSpeedModes(nr);
        }


        #endregion ----- Static -----


        #region ----- Instance -----


        #region ----- Properties -----


        /// <summary>
        /// Slice length in ms for every event and mutex wait in this class, so a waiting thread
        /// checks ShutdownActive again at least this often.
        /// </summary>
        public int MaxInactivityTime { get; set; } = 500;
        /// <summary>
        /// Default answer wait in ms, used when a caller passes a negative maxWaitForAnswer.
        /// </summary>
        public int MaxWaitForAnswer { get; set; } = 1000;
        public bool IsOnline => Port?.IsOpen ?? false;
        public bool KeepAlive => Port?.KeepAlive ?? false;

        /// <summary>
        /// Cleared at the start of Open, Close and the Request overloads and set on failure;
        /// Execute(Command), AddCommand and FetchResult also write it for null arguments.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = "";
        public System.Exception LastException { get; protected set; } = null;


        #endregion ----- Properties -----


        #region ----- Constructors -----


        /// <summary>
        /// Port 0 and baud 0 make Initialize create no port, so the instance stays offline until
        /// Initialize is called again with real values.
        /// </summary>
        public Communicator() : this(0, 0) { }
        /// <summary>
        /// Forwards to the byte/uint overload by casting both arguments.
        /// </summary>
        public Communicator( int portNr, int baud ) : this((byte)portNr, (uint)baud) { }
        public Communicator( byte portNr, uint baud )
        {
            Initialize(null, portNr, baud, false);
        }
        /// <summary>
        /// Wraps an existing SerialPort instead of opening one by number; keepAlive is passed on to
        /// the wrapper.
        /// </summary>
        public Communicator( SerialPort serialPort, bool keepAlive )
        {
            Initialize(serialPort, 0, 0, keepAlive);
        }


        #endregion ----- Constructors -----


        #region ----- Methods -----


        public bool Initialize( byte portNr, uint baud, bool keepAlive = false )
        {
            return Initialize(null, portNr, baud, keepAlive);
        }
        /// <summary>
        /// Rebuilds every part of the instance: a new, unstarted executor thread, a fresh mutex,
        /// queue, result list and event, and a new port. It returns false only when one of these
        /// steps throws.
        /// </summary>
        public bool Initialize( SerialPort serialPort, byte portNr, uint baud, bool keepAlive = false )
        {
            bool result = false;
            Thread currentThread = Thread.CurrentThread;
            int threadID = currentThread.ManagedThreadId;
            MethodBase methodBase = MethodBase.GetCurrentMethod();

            try
            {
                // ----- Thread -----
                if (null == Executor)
                {
                    Executor = new Thread(ThreadEntryPoint_Executor);
                }
                else
                {
                    // A started thread can't be started again, so a second Initialize replaces
                    // it once it has ended.
                    if (Executor.IsAlive)
                    {
                        // A running executor gets 2000 ms to end and is aborted after that,
                        // because a new thread object replaces it in either case.
                        bool joined = Executor.Join(2000);
                        if (false == joined)
                        {
                            Executor.Abort();
                        }
                    }
                    Executor = new Thread(ThreadEntryPoint_Executor);
                }

                // Clear shutdown flag from earlier uses!
                if (ShutdownActive)
                {
                    string method = $"{nameof(Communicator)}.{methodBase.Name}({portNr}, {baud})";
                    LogStaticInfo?.Invoke($"Called {method} -> cancel shutdown for Communicator.", null, methodBase, currentThread);
                    // ShutdownActive is static, so clearing it here also lets the loops of other
                    // instances run again.
                    ShutdownActive = false;
                }


                // Dispose port if instance was not new
                if (null != Port)
                {
                    // The previous port is closed before a new one is created below.
                    Port.Close();
                }

                // Create helper objects
                CommandListAccess = new Mutex();
                // Replacing the queue also drops any commands still waiting from an earlier use.
                CommandList = new Queue<Command>();
                ResultList = new List<Command>();
                NewCommandEntry = new EventWaitHandle(false, EventResetMode.AutoReset);

                // Create serial port
                Port = null;
                // A given SerialPort wins over portNr and baud; with neither, Port stays null, and
                // Open and Close then report that in LastErrorMessage.
                if (null != serialPort)
                {
                    Port = new SerialComPort(serialPort) { KeepAlive = keepAlive };
                }
                else if (0 < portNr && 0 < baud)
                {
                    Port = new SerialComPort(portNr, baud) { KeepAlive = keepAlive };
                }

                result = true;
            }
            catch (System.Exception ex)
            {
                // Any failure while building the parts is logged through the instance logger and
                // leaves the result false.
                LogException?.Invoke(ex, methodBase, currentThread, "Starting command execution thread");
            }

            return result;
        }


        /// <summary>
        /// Disposing closes the port while no shutdown blocks it, then shuts the executor down
        /// through the static flags and releases the mutex and event handles.
        /// </summary>
        public void Dispose()
        {
            MethodBase methodBase = new StackTrace().GetFrame(0).GetMethod();
            Thread currentThread = Thread.CurrentThread;
            int threadID = currentThread.ManagedThreadId;
            string logPrefix = string.Format("[Thread {0:D2}] - ({1}.{2})", threadID, methodBase.DeclaringType.Name, methodBase.Name);

            LogInfo?.Invoke(logPrefix + " Communicator instance is about being disposed.", "", methodBase, currentThread);

            // Close runs before Shutdown raises the flag, and its result is ignored.
            Close();
            // Sets the static flag, which also ends the waits of any other Communicator in the
            // process until some Initialize clears it.
            Shutdown();
            // The handles are released only after Shutdown has returned.
            CommandListAccess?.Dispose();
            NewCommandEntry?.Dispose();
        }


        /// <summary>
        /// For debugging purposes: print state of the communicator and its port
        /// </summary>
        /// <param name="indent">Number of leading blanks for each line</param>
        /// <param name="width">Width of left colum</param>
        /// <returns>String with debug info</returns>
        public string GetDebugInfo( byte indent, byte width )
        {
            string result = "";
            string ws = new String(' ', indent);
            // The widened indent is passed on to the port's own debug text.
            indent += width;

            // Any thread that is not alive shows as "Not started", including one that has already
            // ended.
            result += ws + "Executor         = " + ((Executor?.IsAlive ?? false) ? "Running" : "Not started") + "\n";
            result += string.Format("{0}{1}      = {2} commands\n", ws, nameof(CommandList), CommandList?.Count);
            result += string.Format("{0}{1}       = {2} results\n", ws, nameof(ResultList), ResultList?.Count);
            result += ws + "LastErrorMessage = " + LastErrorMessage + "\n";
            result += ws + "LastException    = " + LastException?.Message + "\n";
            if (null == Port)
            {
                result += ws + "SerialComPort  = NULL";
            }
            else
            {
                result += ws + "SerialComPort {\n" + Port.GetDebugInfo(indent, width) + "\n" + ws + "}";
            }
            return result;
        }


        /// <summary>
        /// Calls the static Shutdown with this instance's executor; the flags it raises are static
        /// and stay set until a later Initialize.
        /// </summary>
        public void Shutdown()
        {
            MethodBase methodBase = new StackTrace().GetFrame(0).GetMethod();
            Thread currentThread = Thread.CurrentThread;
            int threadID = currentThread.ManagedThreadId;
            string logPrefix = string.Format("[Thread {0:D2}] - ({1}.{2})", threadID, methodBase.DeclaringType.Name, methodBase.Name);

            LogInfo?.Invoke(logPrefix + " Canceling all outstanding commands - Terminating all communication.", "", methodBase, currentThread);

            Shutdown(Executor);
        }


        /// <summary>
        /// Opens the port only if it is closed and returns IsOnline, so the result reflects the
        /// port's actual state afterwards. An exception is stored in LastException and gives false.
        /// </summary>
        public bool Open()
        {
            bool result = false;

            try
            {
                LastErrorMessage = "";
                LastException = null;

                if (null != Port)
                {
                    // Open port only, if not allready open
                    if (false == Port.IsOpen)
                    {
                        Port?.Open();
                    }
                    result = IsOnline;
                }
                else
                {
                    LastErrorMessage = $"Can't open port, because {nameof(Port)}({nameof(SerialComPort)}) is NULL.";
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
            }

            return result;
        }


        /// <summary>
        /// Returns true whenever a port exists, whether or not it was open; a null Port gives false
        /// with a message, and an exception while closing gives false with LastException set.
        /// </summary>
        public bool Close()
        {
            bool result = false;

            try
            {
                LastErrorMessage = "";
                LastException = null;

                if (null != Port)
                {
                    // Close port only, when open
                    if (Port.IsOpen)
                    {
                        Port?.Close();
                    }
                    result = true;
                }
                else
                {
                    LastErrorMessage = $"Can't close port, because {nameof(Port)}({nameof(SerialComPort)}) is NULL.";
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
            }

            return result;
        }


        /// <summary>
        /// Sends the telegram and compares the response byte by byte with expectedAnswer. A null or
        /// empty expectedAnswer gives an expected length of 0, so Execute(Command) records an error
        /// for any non-empty response and the request fails.
        /// </summary>
        public bool Request( byte[] telegram, byte[] expectedAnswer, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            bool result = false;

            try
            {
                LastErrorMessage = "";
                LastException = null;

                byte[] response = null;
                int expectedAnswerLength = null == expectedAnswer ? 0 : expectedAnswer.Length;

                result = Request(telegram, expectedAnswerLength, out response, comment, maxWaitForAnswer, waitAfterExecution);
                // The byte comparison runs only when the exchange succeeded and at least one byte
                // is expected.
                if (result && 0 < expectedAnswerLength)
                {
                    if (response.Length != expectedAnswerLength)
                    {
                        result = false;
                        LastErrorMessage = $"Response didn't match expectation : {response.Length}(response) versus {expectedAnswerLength}(expected) bytes.";
                    }
                    else
                    {
                        // Example: expected [01 02] and received [01 03]: index 0 matches, index 1
                        // differs, so the method returns false and LastErrorMessage names index 1.
                        for (int i = 0; i < expectedAnswerLength; i++)
                        {
                            if (response[i] != expectedAnswer[i])
                            {
                                result = false;
                                LastErrorMessage = $"Response didn't match expectation : response[{i}] = {SerialComPort.ToHex(response, i, 1)} versus expectation[{i}] = {SerialComPort.ToHex(expectedAnswer, i, 1)}.";
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
            }

            return result;
        }
        /// <summary>
        /// Runs a synchronous command on the calling thread. It returns true only when a response
        /// exists and the command has neither an error nor an exception. On failure
        /// LastErrorMessage holds the request in hex, the comment, the command's error and the
        /// exception message, and LastException takes the command's exception.
        /// </summary>
        public bool Request( byte[] telegram, int expectedAnswerLength, out byte[] response, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            bool result = false;
            response = null;

            try
            {
                LastErrorMessage = "";
                LastException = null;

                if (null != Port)
                {
                    // Create new command: use synchron / blocking command execution
                    Command cmd = null;
                    Command.EnumRequestType requestType = Command.EnumRequestType.Synchron;
                    // The Execute factory replaces a negative maxWaitForAnswer with
                    // MaxWaitForAnswer, but on this fixed-length path a 0 is passed on unchanged
                    // as the answer wait.
                    cmd = Execute(telegram, requestType, comment, expectedAnswerLength, maxWaitForAnswer, waitAfterExecution);
                    if (null != cmd?.Response && string.IsNullOrEmpty(cmd.Error) && null == cmd?.Exception)
                    {
                        response = cmd.Response;
                        result = true;
                    }
                    else
                    {
                        LastErrorMessage = $"Request [{SerialComPort.ToHex(telegram)}] ({comment}) failed: ";
                        // cmd is null when Execute(Command) returned false, which leaves only the
                        // generic text.
                        if (string.IsNullOrEmpty(cmd?.Error))
                        {
                            LastErrorMessage += "no details available";
                        }
                        else
                        {
                            LastErrorMessage += cmd.Error;
                        }
                        if (null != cmd?.Exception)
                        {
                            LastErrorMessage += ", Exception = " + cmd.Exception.Message;
                        }
                        LastException = cmd?.Exception;
                    }
                }
                else
                {
                    LastErrorMessage = $"Can't send data, because {nameof(Port)}({nameof(SerialComPort)}) is NULL.";
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
            }

            return result;
        }
        /// <summary>
        /// Sends a request and waits for the response of the slave device.
        /// </summary>
        /// <remarks>
        /// - Only the command execution thread is allowed to communicate via <see cref="Port"/> (just for thread safety).<br/>
        ///   Though the being blocked call is executed by the calling thread and not by the command execution thread.<br/>
        /// - If you don't want the calling thread to be blocked - but all your data can be handled by some callback
        ///   function, you can use <see cref="Execute(byte[], string, TelegramHandler, Command.ExecutedHandler, int, int)"/> to achieve your goal.<br/>
        /// - After contructing a request it is quite difficult and error prone to check to correct assembly of the command by yourself.<br/>
        ///   For testing it is recommended to check the telegram, which is shown in the debugger tap while selecting a message.<br/>
        ///   If there is the slightest error, the endpoint of the communication, sitting at the end of the wire, will not respond anymore.<br/>
        /// - Another hint how to figure out, that the assembly of your message is correct, comes from a number of attempts while waiting for a response.<br/>
        ///   The method will return <b>false</b> after the endpoint didn't respond N times while waiting for a message.<br/>
        /// </remarks>
        /// <param name="telegram">Command, which is being sent</param>
        /// <param name="expectedAnswerLength">Expected length of response</param>
        /// <param name="response">Response, if anything is received</param>
        /// <param name="comment">Additional comment - only for debugging</param>
        /// <param name="maxWaitForAnswer">
        /// How long will the execution wait for the next response?<br/>
        /// (If this value is set to <b>ZERO</b>, no synchronisation for any answer will run at all.)
        /// </param>
        /// <param name="waitAfterExecution">Minimum time in ms until next command will be executed</param>
        /// <returns>Was the request successful?</returns>
        public bool Request( byte[] telegram, TelegramHandler getTelegramLength, out byte[] response, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            bool result = false;
            response = null;

            try
            {
                LastErrorMessage = "";
                LastException = null;

                if (null != Port)
                {
                    // Create new command: use synchron / blocking command execution
                    Command cmd = null;
                    Command.EnumRequestType requestType = Command.EnumRequestType.Synchron;
                    // On this handler path a maxWaitForAnswer of 0 or below ends up as
                    // MaxWaitForAnswer, because the Execute factory keeps only positive waits when
                    // a length handler is given.
                    cmd = Execute(telegram, requestType, comment, getTelegramLength, maxWaitForAnswer, waitAfterExecution);
                    if (null != cmd?.Response && string.IsNullOrEmpty(cmd.Error) && null == cmd?.Exception)
                    {
                        response = cmd.Response;
                        result = true;
                    }
                    else
                    {
                        LastErrorMessage = $"Request [{SerialComPort.ToHex(telegram)}] ({comment}) failed: ";
                        if (string.IsNullOrEmpty(cmd?.Error))
                        {
                            LastErrorMessage += "no details available";
                        }
                        else
                        {
                            LastErrorMessage += cmd.Error;
                        }
                        if (null != cmd?.Exception)
                        {
                            LastErrorMessage += ", Exception = " + cmd.Exception.Message;
                        }
                        LastException = cmd?.Exception;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
            }

            return result;
        }


        /// <summary>
        /// Copies loggers onto the current port only; nothing is kept on the Communicator, so
        /// loggers set here are lost when Initialize replaces the port.
        /// </summary>
        public void LogPort( Information logInformation, Error logError, LogDelegates.Exception logException, Text logText, LogDelegates.Binary logData, Information logConcurrency, Information logReceive )
        {
            if (null != Port)
            {
                if (null != logInformation) Port.LogInfo = logInformation;
                if (null != logError) Port.LogError = logError;
                if (null != logException) Port.LogException = logException;
                if (null != logText) Port.LogText = logText;
                if (null != logData) Port.LogData = logData;
                if (null != logInformation) Port.LogConcurrency = logConcurrency;
                if (null != logInformation) Port.LogReceive = logReceive;
            }
        }

        #endregion ----- Methods -----


        #region ----- Command execution thread -----

        /// <summary>
        /// Constant loop on queue for sending/receiving data packages in order of incoming Commands.<br/>
        /// If this loop is not running <see cref="Port"/> could be accessed by concurrent instances at the same time.<br/>
        /// This will lead to collision of both outgoing data streams and finally to exception: device may not respond at all.
        /// </summary>
        private void ThreadEntryPoint_Executor()
        {
            Thread currentThread = Thread.CurrentThread;
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            int threadID = currentThread.ManagedThreadId;
            currentThread.Name = "Executor";
            string logPrefix = string.Format("[Thread {0:D2}] -", threadID);

            // True only while this thread holds CommandListAccess; the finally block uses it to
            // release the mutex if an exception leaves the loop.
            bool releaseRequired = false;
            try
            {
                logPrefix = string.Format("[Thread {0:D2}] -", threadID);
                LogInfo?.Invoke(logPrefix + " " + currentThread.Name + " starts working.", null, methodBase, currentThread);
                // Without the list and mutex from Initialize the thread ends at once.
                if (null != CommandList && null != CommandListAccess)
                {
                    // Number of commands left in the queue after the last dequeue, or -1 when the
                    // last look found the queue empty; it starts at -1 so that the first pass
                    // takes the mutex without waiting for a signal.
                    int elements = -1;
                    Command command = null;

                    while (false == ShutdownActive)
                    {
                        command = null;
                        // The order of the three tests matters. With commands left (elements > 0)
                        // the event wait is skipped. With elements at 0 only a signal lets the
                        // thread in. With -1 the thread waits up to MaxInactivityTime and checks
                        // the list even on timeout. Example: three queued commands give elements
                        // 2, 1 and 0 on three passes with no waiting, then the thread waits for
                        // the next signal.
                        if ((0 < elements) || NewCommandEntry.WaitOne(MaxInactivityTime) || (elements < 0))
                        {
                            // A new command has been added to the list --> Execute immediately / do not wait for timeout

                            // If there is no next command in the list (timeout or new command):
                            // Be sure to have access to command list, before consuming information of another thread.
                            // A timeout while waiting for the mutex halts the command execution for the next loop
                            // specified by MaxInactivityTime.

                            while ((false == releaseRequired) && (false == ShutdownActive))
                            {
                                releaseRequired = CommandListAccess.WaitOne(MaxInactivityTime);
                            }
                        }


                        if (releaseRequired)
                        {
                            // Release access rigth to command list

                            // No we are about to modify the list.
                            // If there is another command in the list: store command and remember number of commands left
                            elements = CommandList.Count;
                            if (0 < elements)
                            {
                                command = CommandList.Dequeue();
                            }

                            // Access done for a while ...
                            CommandListAccess.ReleaseMutex();
                            releaseRequired = false;
                            // After the decrement, elements is the number still queued, or -1 if
                            // the queue was empty; this value steers the wait at the top of the
                            // loop.
                            elements--;
                        }


                        // If there is a command to execute .. begin to do the command thing!
                        if ((null != command) && (false == ShutdownActive))
                        {
                            // Send message to device and get response if required.
                            // Some commands do have no answer. But don't care - this 'Execute' will run till timeout.

                            bool executed = Execute(command);
                            // Built before the result is handed over, then extended below only
                            // when LogInfo is set.
                            string debugInfo = $"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Command {command.Index}";

                            // Either place command to command result queue or wake up the thread,
                            // that is waiting for direct execution.

                            // Be sure to have access to command list, before storing result of command execution.
                            // A timeout while waiting for the mutex stores/removes the result in the next loop
                            // specified by MaxInactivityTime.
                            while ((false == releaseRequired) && (false == ShutdownActive))
                            {
                                releaseRequired = CommandListAccess.WaitOne(MaxInactivityTime);
                            }
                            // The command is filed before the event below is set, so a FetchResult
                            // woken by that event already finds it; if a shutdown cut the mutex
                            // wait short, the command is never filed and FetchResult cannot find
                            // it.
                            if (releaseRequired)
                            {
                                // No we are about to modify the list.
                                // Add processed command to the result list for the case that the command has
                                // been executed asynchronously.
                                ResultList.Add(command);

                                // Access done for a while ...
                                CommandListAccess.ReleaseMutex();
                                releaseRequired = false;
                            }
                            // Signal, that either command is complete or result is available for the synchronous version
                            command.ReadyToProceed?.Set();

                            // Check if there is an 'OnExecuted' component and call it
                            command.On_Executed?.Invoke(command);

                            // Log after result is passed to initial caller
                            if (null != LogInfo)
                            {
                                // Comment, sent and received byte counts, response hex and error
                                // are appended in that order, with the plural only for counts
                                // other than 1, e.g. "Command 7 (status), sent 3 bytes, received 1
                                // byte".
                                if (false == string.IsNullOrEmpty(command.Comment))
                                {
                                    debugInfo += $" ({command.Comment})";
                                }
                                if (executed && command.Request?.Length > 0)
                                {
                                    int packageLength = command.Request.Length;
                                    debugInfo += $", sent {packageLength} byte{(1 != packageLength ? "s" : "")}";
                                }
                                if (command.Response?.Length > 0)
                                {
                                    int packageLength = command.Response.Length;
                                    debugInfo += $", received {packageLength} byte{(1 != packageLength ? "s" : "")}";
                                    debugInfo += $": [{SerialComPort.ToHex(command.Response)}]";
                                }
                                if (false == executed)
                                {
                                    debugInfo += $", error = ";
                                    if (string.IsNullOrEmpty(command.Error))
                                    {
                                        debugInfo += $"No details available.";
                                    }
                                    else
                                    {
                                        debugInfo += $"\"{command.Error}\"";
                                    }
                                }
                                LogInfo?.Invoke(debugInfo, "", methodBase, currentThread);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception is logged and ends the loop, and with it the thread.
                LogException?.Invoke(ex, methodBase, currentThread, "Working on command list");
            }
            finally
            {
                // Releases the mutex only if this thread still owns it, because ReleaseMutex on a
                // mutex the thread doesn't own throws.
                if (releaseRequired)
                {
                    CommandListAccess.ReleaseMutex();
                }
            }

            LogInfo?.Invoke($"{logPrefix} {currentThread.Name} terminates now.", "", methodBase, currentThread);
        }
        /// <summary>
        /// Runs one command on the current thread, either a synchronous caller or the executor, and
        /// stores the outcome on the command through Executed. It returns true once the port
        /// exchange returned without throwing, even when the answer is missing or has the wrong
        /// length; those cases show only in the command's Error. A null command, a null Port or an
        /// exception gives false.
        /// </summary>
        protected bool Execute(Command command)
        {
            bool result = false;
            Thread currentThread = Thread.CurrentThread;
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            int threadID = currentThread.ManagedThreadId;

            try
            {
                string logPrefix = string.Format("[Thread {0:D2}] -", threadID);
                if (null != command)
                {
                    byte[] response = null;
                    string error = "";
                    System.Exception exception = null;
                    if (null != Port)
                    {
                        // Set temporary telegram length handler, if specified by command
                        bool handlerWasOverWritten = null != command.GetTelegramLength;
                        TelegramHandler telegramHandler = null;

                        LogInfo?.Invoke($"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Executing job #{command?.Index}.", "", methodBase, currentThread);

                        // Synchronous requests run on the calling thread and queued ones on the executor, so
                        // one command at a time holds the port and its length handler.
                        lock (Port)
                        {
                            // The port's own handler is saved and restored inside the lock, so no
                            // other exchange runs with this command's length rule.
                            if (handlerWasOverWritten)
                            {
                                telegramHandler = Port.GetTelegramLength;
                                Port.GetTelegramLength = command.GetTelegramLength;
                            }

                            // Debug ...
                            LogInfo?.Invoke(command.GetDebugInfo(2, 2), "Debug Output", methodBase, currentThread);


                            // Port is allowed to open AND close the port - watch out for multiple opening/closing procedures
                            // in case of KeepAlive == false

                            // FlushBeforeStart: drop what is waiting in the input before sending.
                            if (Command.EnumRequestType.FlushBeforeStart == command.RequestType)
                            {
                                Port.Flush();
                            }
                            // Passes WaitAfterAction and then WaitForResponse, in that order, to
                            // Send.
                            response = Port.Send(command.Request, command.WaitAfterAction, command.WaitForResponse);

                            // Restore telegram length handler to standard behaviour
                            if (handlerWasOverWritten)
                            {
                                Port.GetTelegramLength = telegramHandler;
                            }
                        }

                        // Reaching this line means Send returned without throwing; whether the
                        // answer can be used is decided below and stored only on the command.
                        result = true;

                        if (null != response)
                        {
                            // An ExpectedAnswerLength of -1 turns this length check off; 0 or more
                            // makes it compare against the length of the response received.
                            bool answerLengthDidntMatch = 0 <= command.ExpectedAnswerLength && command.ExpectedAnswerLength != response?.Length;
                            // Example: ExpectedAnswerLength 4 and a 3-byte response produce the
                            // message naming 4 and 3 bytes.
                            if (answerLengthDidntMatch)
                            {
                                string errMsg;
                                if (null != response)
                                {
                                    errMsg = $"Expected response length ({command.ExpectedAnswerLength} bytes) doesn't match that of data received ({response.Length} bytes).";
                                }
                                else
                                {
                                    errMsg = "Response is NULL.";
                                }
                                if (string.IsNullOrEmpty(error))
                                {
                                    error = errMsg;
                                }
                                else
                                {
                                    error = " " + errMsg;
                                }
                            }
                        }
                        else
                        {
                            // With no response, the port's last error and exception become the
                            // command's, so callers can see why Send returned nothing.
                            error = Port.LastErrorMessage;
                            exception = Port.LastException;
                        }
                    }
                    else
                    {
                        error = "No communication available";
                    }
                    // Reached on every path with a non-null command that did not throw, so Error
                    // is written even when it is empty.
                    command.Executed(response, error, exception);

                    // Debug ...
                    LogInfo?.Invoke(command.GetDebugInfo(2, 2), "Debug Output", methodBase, currentThread);
                }
                else
                {
                    LastErrorMessage = $"Can't send command, because it is NULL.";
                    LogError?.Invoke($"{logPrefix} {LastErrorMessage}", methodBase, currentThread);
                }
            }
            catch (System.Exception ex)
            {
                LogException?.Invoke(ex, methodBase, currentThread, $"Executing job {command?.Index}");
            }

            return result;
        }
        /// <summary>
        /// Queues an asynchronous command under the mutex, starts the executor on first use and
        /// signals it, then returns whether the executor is alive. If ShutdownActive is set before
        /// the mutex is obtained, nothing is queued and the result is false.
        /// </summary>
        protected bool AddCommand(Command command)
        {
            bool result = false;
            Thread currentThread = Thread.CurrentThread;
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            int threadID = currentThread.ManagedThreadId;
            bool releaseRequired = false;

            try
            {
                string logPrefix = string.Format("[Thread {0:D2}] -", threadID);
                if (null != command)
                {
                    byte[] response = null;
                    string error = "";
                    System.Exception exception = null;
                    if (null != CommandList && null != CommandListAccess && null != Executor)
                    {
                        LogInfo?.Invoke($"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Adding job {command?.Index} to list.", "", methodBase, currentThread);

                        while ((false == releaseRequired) && (false == ShutdownActive))
                        {
                            releaseRequired = CommandListAccess.WaitOne(MaxInactivityTime);
                        }
                        if (releaseRequired)
                        {
                            CommandList.Enqueue(command);

                            // The thread created by Initialize is started here, on the first
                            // queued command.
                            if (false == (Executor?.IsAlive ?? false))
                            {
                                Executor.Start();
                            }

                            // Signals Executor that there is a new command entry
                            NewCommandEntry?.Set();

                            result = Executor?.IsAlive ?? false;
                        }
                    }
                    else
                    {
                        error = "Communicator instance has not been initialized.";
                    }
                    // Also runs on success with an empty error, which resets Error and Exception
                    // while Response is still null; the executor's later Executed call then
                    // records the real outcome.
                    command.Executed(response, error, exception);
                }
                else
                {
                    LastErrorMessage = $"Can't send command, because it is NULL.";
                    LogError?.Invoke($"{logPrefix} {LastErrorMessage}", methodBase, currentThread);
                }
            }
            catch (System.Exception ex)
            {
                LogException?.Invoke(ex, methodBase, currentThread, $"Adding job {command?.Index} to list.");
            }
            finally
            {
                // Covers an exception thrown while the mutex is held, such as one from starting
                // the thread.
                if (releaseRequired)
                {
                    CommandListAccess.ReleaseMutex();
                }
            }

            return result;
        }

        #endregion ----- Command execution thread -----


        #region ----- public access -----


        #region ----- Direct Commands -----


        /// <summary>
        /// Runs or queues a command with a fixed expected answer length and no callback.
        /// </summary>
        public Command Execute( byte[] request, Command.EnumRequestType requestType, string comment, int expectedAnswerLength, int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            return Execute(request, comment, requestType, expectedAnswerLength, null, null, maxWaitForAnswer, waitAfterExecution);
        }
        /// <summary>
        /// The answer length comes from getTelegramLength; -1 turns off the length check.
        /// </summary>
        public Command Execute( byte[] request, Command.EnumRequestType requestType, string comment, TelegramHandler getTelegramLength, int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            return Execute(request, comment, requestType, -1, getTelegramLength, null, maxWaitForAnswer, waitAfterExecution);
        }
        /// <summary>
        /// Always asynchronous: the command is queued, and executedHandler runs on the executor
        /// thread after the command's event has been set.
        /// </summary>
        public Command Execute( byte[] request, string comment, TelegramHandler getTelegramLength, Command.ExecutedHandler executedHandler, int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            return Execute(request, comment, Command.EnumRequestType.Asynchron, -1, getTelegramLength, executedHandler, maxWaitForAnswer, waitAfterExecution);
        }


        #endregion ----- Direct Commands -----


        #region ----- Command-Queue -----


        /// <summary>
        /// A negative maxWaitForAnswer becomes MaxWaitForAnswer. After that, Synchron and
        /// FlushBeforeStart commands run at once on the caller's thread, while Asynchron ones are
        /// queued. The command is returned only if it ran or was queued; otherwise the result is
        /// null, including for a null request or an unknown type, whose exception is caught and
        /// logged.
        /// </summary>
        public Command Execute( byte[] request, string comment, Command.EnumRequestType requestType, int expectedAnswerLength, TelegramHandler getTelegramLength, Command.ExecutedHandler executedHandler, int maxWaitForAnswer = -1, int waitAfterExecution = 0 )
        {
            Command command = null;
            Thread currentThread = Thread.CurrentThread;
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            int threadID = currentThread.ManagedThreadId;
            try
            {
                string logPrefix = string.Format("[Thread {0:D2}] -", threadID);
                if (null != request)
                {
                    if (maxWaitForAnswer < 0)
                    {
                        maxWaitForAnswer = MaxWaitForAnswer;
                        LogInfo?.Invoke($"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Using default value for {nameof(maxWaitForAnswer)}: {maxWaitForAnswer} ms.", "", methodBase, currentThread);
                    }

                    switch (requestType)
                    {
                        case Command.EnumRequestType.Synchron:
                        case Command.EnumRequestType.FlushBeforeStart:

                            LogInfo?.Invoke(logPrefix + " (" + methodBase.DeclaringType.Name + "." + methodBase.Name + ") Executing job (comment='" + comment + "') immediately.", "", methodBase, currentThread);

                            Command result = null;
                            if (null != getTelegramLength)
                            {
                                // Here a wait of 0 becomes MaxWaitForAnswer, while the
                                // fixed-length branch below keeps 0.
                                result = new Command(request, requestType, comment, 0 < maxWaitForAnswer ? maxWaitForAnswer : MaxWaitForAnswer, waitAfterExecution, getTelegramLength);
                            }
                            else
                            {
                                // The callback is stored, but only the executor thread invokes
                                // On_Executed, so it does not run for a command executed here.
                                result = new Command(request, requestType, comment, maxWaitForAnswer, waitAfterExecution, expectedAnswerLength, null, executedHandler);
                            }
                            // On false the command is dropped and null returned; true can still
                            // come with an Error, which callers such as Request check.
                            if (Execute(result))
                            {
                                command = result;
                            }
                            break;

                        case Command.EnumRequestType.Asynchron:

                            LogInfo?.Invoke(logPrefix + " (" + methodBase.DeclaringType.Name + "." + methodBase.Name + ") Adding new job (comment='" + comment + "') to list.", "", methodBase, currentThread);

                            Command cmd = null;
                            if (null != getTelegramLength)
                            {
                                cmd = new Command(request, requestType, comment, 0 < maxWaitForAnswer ? maxWaitForAnswer : MaxWaitForAnswer, waitAfterExecution, -1, getTelegramLength, executedHandler);
                            }
                            else
                            {
                                cmd = new Command(request, requestType, comment, 0 < maxWaitForAnswer ? maxWaitForAnswer : MaxWaitForAnswer, waitAfterExecution, expectedAnswerLength, null, executedHandler);
                            }
                            // The queued command is returned at once; the caller gets its outcome
                            // through FetchResult or through executedHandler.
                            if (AddCommand(cmd))
                            {
                                command = cmd;
                            }
                            break;

                        // Caught below, so an unknown request type only yields null and a log
                        // entry.
                        default: throw new ArgumentOutOfRangeException(nameof(requestType), requestType, null);
                    }
                }
                else
                {
                    LastErrorMessage = $"Can't execute command, because it is NULL.";
                    LogError?.Invoke($"{logPrefix} {LastErrorMessage}", methodBase, currentThread);
                }
            }
            catch (System.Exception ex)
            {
                LogException?.Invoke(ex, methodBase, currentThread, $"Adding new job to list.");
            }

            return command;
        }


        /// <summary>
        /// Blocks until the executor has filed the given command in ResultList, then removes that
        /// entry, matched by Index, and returns it. The result is null if ShutdownActive is set
        /// first or the instance has no result list. Because the entry is removed and the
        /// auto-reset event consumed, each result can be fetched only once; the object returned is
        /// the same instance that was queued.
        /// </summary>
        public Command FetchResult( Command command )
        {
            Command result = null;
            Thread currentThread = Thread.CurrentThread;
            MethodBase methodBase = MethodBase.GetCurrentMethod();
            int threadID = currentThread.ManagedThreadId;
            bool releaseRequired = false;
            try
            {
                string logPrefix = string.Format("[Thread {0:D2}] -", threadID);
                if (null != command)
                {
                    if (null != ResultList && null != CommandListAccess)
                    {
                        // Only queued commands own an event; for any other command the loop skips
                        // the event and polls ResultList under the mutex.
                        bool asynchron = (null != command.ReadyToProceed) && (Command.EnumRequestType.Asynchron == command.RequestType);
                        LogInfo?.Invoke(asynchron
                            ? $"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Waiting for job {command?.Index} to signal completion."
                            : $"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Wait until result for job {command?.Index} is available.", "", methodBase, currentThread);

                        while ((null == result) && (false == ShutdownActive))
                        {
                            bool waiting = false;

                            if (asynchron)
                            {
                                while ((false == waiting) && (false == ShutdownActive))
                                {
                                    // Consumes the auto-reset signal the executor sets after
                                    // filing the command.
                                    waiting = command.ReadyToProceed.WaitOne(MaxInactivityTime);
                                }
                                if (waiting)
                                {
                                    LogInfo?.Invoke($"{logPrefix} ({methodBase.DeclaringType.Name}.{methodBase.Name}) Job {command?.Index} signaled completion.", null, methodBase, currentThread);
                                }
                            }
                            if ((false == asynchron) || waiting)
                            {
                                while ((false == releaseRequired) && (false == ShutdownActive))
                                {
                                    releaseRequired = CommandListAccess.WaitOne(MaxInactivityTime);
                                }
                                waiting = releaseRequired;
                            }

                            // On both paths ResultList is searched holding the mutex, because the
                            // executor may add results of further commands meanwhile.
                            if (waiting)
                            {
                                // Look for command to get results for
                                var found = ResultList
                                    .Where(cmd => cmd.Index == command.Index);
                                // The Where query is lazy, so Count and First each scan ResultList
                                // again; the mutex held here keeps the list unchanged between the
                                // two scans.
                                if (0 < found?.Count())
                                {
                                    result = found.First();

                                    // Clean up result queue from empty results
                                    ResultList.Remove(result);
                                }
                            }
                            // Released at the end of each pass, so the executor can file results
                            // while this loop waits again.
                            if (releaseRequired)
                            {
                                CommandListAccess.ReleaseMutex();
                                releaseRequired = false;
                            }
                        }
                    }
                    else
                    {
                        LastErrorMessage = $"Communicator instance has not been initialized.";
                        LogError?.Invoke($"{logPrefix} {LastErrorMessage}", methodBase, currentThread);
                    }
                }
                else
                {
                    LastErrorMessage = $"Can't fetch result for command, because it is NULL.";
                    LogError?.Invoke($"{logPrefix} {LastErrorMessage}", methodBase, currentThread);
                }
            }
            catch (System.Exception ex)
            {
                LogException?.Invoke(ex, methodBase, currentThread, $"Wait until result for job {command?.Index} is available.");
            }
            finally
            {
                // Covers an exception thrown while the mutex is held during the search.
                if (releaseRequired)
                {
                    CommandListAccess.ReleaseMutex();
                }
            }

            return result;
        }


        #endregion ----- Command-Queue -----


        #endregion ----- public access -----


        #endregion ----- Instance -----


        #endregion ----- Interface -----
    }
}
