using System.Collections.Generic;

namespace ZALRERA.MBus
{
    /// <summary>
    /// This is the only class you should need to communicate with M-Bus devices. 
    /// </summary>
    public class MBusFnc : System.IDisposable
    {
        /// <summary>
        /// Name of the Process in the task manager that MBusRac creates.
        /// </summary>
        public static readonly string ProcessName = "MBusRac";

        /// <summary>
        /// Holds the MBus connection.
        /// </summary>
        private MBUSRACXCTRLLib.MBusRacX _mbus = null;
        
        /// <summary>
        /// Com Port to be used.
        /// </summary>
        private int _comport;

        /// <summary>
        /// Baudrate to be used.
        /// </summary>
        private int _baudrate;
        
        /// <summary>
        /// Offset to the actual answer-timeout.
        /// </summary>
        private int _timeoutOffset;

        /// <summary>
        /// The User can implement his own message output by specifying a delegate function.
        /// </summary>
        public class EventLogger
        {
            /// <summary>
            /// Output for information, warning or error
            /// </summary>
            /// <param name="text"></param>
            /// <param name="type"></param>
            public delegate void LogOutputEventHandler(string text, Type type);
            
            /// <summary>
            /// Is invoked when a new is log entry is made.
            /// </summary>
            public event LogOutputEventHandler LogOutput;

            /// <summary>
            /// Holds the last error.
            /// </summary>
            public string LastError { get; private set; }

            /// <summary>
            /// Counts the number of errors in the log.
            /// </summary>
            public int LogNumErrors { get; private set; }

            /// <summary>
            /// Counts the number of warnings in the log.
            /// </summary>
            public int LogNumWarnings { get; private set; }

            /// <summary>
            /// ERROR also sets LastError and always gets a timestamp. WARNING only increases a
            /// counter, and INFO changes no state.
            /// </summary>
            public enum Type
            {
                INFO,
                WARNING,
                ERROR
            }

            public EventLogger()
            {
                LastError = "";
                LogNumErrors = 0;
                LogNumWarnings = 0;
            }


            /// <summary>
            /// Invoke a log entry.
            /// </summary>
            /// <param name="text"></param>
            /// <param name="type"></param>
            public void Add(string text, Type type = Type.INFO, bool appendTime = false)
            {
                // Counters and LastError update even when no handler is attached, so they count
                // every call since construction.
                if (type == Type.ERROR)
                {
                    LastError = text;
                    LogNumErrors += 1;
                }
                else if (type == Type.WARNING)
                    LogNumWarnings += 1;
                // Error entries always carry the local time, whatever appendTime says, and every
                // entry ends with a newline.
                if (LogOutput != null)
                    if (appendTime || type == Type.ERROR)
                        LogOutput(System.DateTime.Now.ToString() + " " + text + System.Environment.NewLine, type);
                    else
                        LogOutput(text + System.Environment.NewLine, type);
            }
        }


        /// <summary>
        /// Kills all processes that have a name equal to the ProcessName constant. This is required to ensure a correct connection.
        /// </summary>
        /// <returns>Number of running MBusRac processes.</returns>
        public static int KillMBusRac()
        {
            int count = 0;
            // Matches by substring, so any process whose name merely contains ProcessName is
            // killed too. The count is the number killed. Process.Kill throws if a process cannot
            // be ended, which propagates and leaves later matches running.
            foreach (var prc in System.Diagnostics.Process.GetProcesses())
                if (prc.ProcessName.Contains(ProcessName))
                {
                    prc.Kill();
                    count += 1;
                }
            return count;
        }


        /// <summary>
        /// Logger for output and debugging.
        /// </summary>
        public EventLogger Log { get; private set; }

        /// <summary>
        /// Is set to true if the connection to the external device is open.
        /// </summary>
        public bool IsConnected { 
            get {
                // Before Connect and after Disconnect, _mbus is null. The access then throws, the
                // catch logs LastErrorMessage as an error, and the property reads false.
                try
                {
                    return _mbus.APPIsComOpen == 0;           // -> returns 0 if connected
                }
                catch (System.Exception)
                {
                    Log.Add(LastErrorMessage, EventLogger.Type.ERROR);
                    return false;
                }
            } 
        }

        private string m_LastError = "";

        /// <summary>
        /// Holds a pointer to a LL Matrix object.
        /// </summary>
        public LLMatrixParser Matrix { get; set; }

        /// <summary>
        /// The target address of the communication.
        /// </summary>
        public int Address { get; set; }

        /// <summary>
        /// Constructor: Initiates all local variables.
        /// </summary>
        public MBusFnc()
        {
            _mbus = null;
            Matrix = new LLMatrixParser(this, null, 0);
            Log = new EventLogger();
        }


        /// <summary>
        /// Destructor
        /// </summary>
        ~MBusFnc()
        {
            // This runs on the finalizer thread, so COMClose may be called from there if the owner
            // never disposed.
            Dispose();
        }


        /// <summary>
        /// Closes every connection so that the application can be terminated properly.
        /// </summary>
        public void Dispose()
        {
            // _mbus is cleared only after COMClose returns. If it throws, the reference is kept
            // and the error is logged instead of rethrown. Calling Dispose again after a success
            // does nothing further with the port.
            if (_mbus != null)
            {
                try
                {
                    _mbus.COMClose();
                    System.GC.SuppressFinalize(_mbus);
                    _mbus = null;
                }
                catch (System.Exception)
                {
                    Log.Add(LastErrorMessage, EventLogger.Type.ERROR);
                }
            }
            System.GC.SuppressFinalize(this);
        }
        
        
        /// <summary>
        /// Establish an MBus Connection.
        /// </summary>
        /// <param name="comport"></param>
        /// <param name="baudrate"></param>
        /// <param name="timeoutOffset"></param>
        /// <returns></returns>
        private bool connectMbusRac(int comport, int baudrate, int timeoutOffset)
        {
            // Returns false without touching any setting when a port is already open on this
            // object.
            if(!IsConnected)
            {
                // These are assigned before APPInitCom opens the port. Only timeoutOffset comes
                // from the caller; the rest are fixed here.
                _mbus.COMTimeoutOffset = timeoutOffset;
                _mbus.COMTimeout = 330;
                _mbus.COMTimeoutByte = 50;
                _mbus.COMDeadtime = 11;
                _mbus.COMRetries = 3;

                _mbus.APPInitCom(comport, baudrate);
                
                // DTR and RTS are raised only once the open is confirmed. A failed open returns
                // false with both untouched.
                if(IsConnected)
                {
                    _mbus.COMSetDTR();
                    _mbus.COMSetRTS();
                    return true;
                }
            }
            return false;
        }

        public string LastErrorMessage
        {
            get { return m_LastError; }
            internal set { m_LastError = value; }
        }


        /// <summary>
        /// M-Bus Device connection. 
        /// </summary>
        /// <param name="comport"></param>
        /// <param name="baudrate"></param>
        /// <param name="address"></param>
        /// <param name="timeoutOffset">OPTIONAL Allows the User to add some additional delay to allow for a more stable connection.</param>
        /// <returns></returns>
        public bool Connect(int comport, int baudrate, int address, int timeoutOffset = 500)
        {
            Log.Add("Connecting: COM" + comport.ToString() + ", " + baudrate.ToString() + "bd, " + address.ToString(), EventLogger.Type.INFO);
            // Each call builds a new COM object in _mbus, so a connection must go through this
            // method before any request.
            try
            {
                // Release a port that is still open on this object before building a new one.
                if (_mbus != null && IsConnected)
                    _mbus.APPCloseCom();
                // COM Object Factory
                _mbus = new MBUSRACXCTRLLib.MBusRacX();
            }
            catch (System.Exception)
            {
                // The catch logs LastErrorMessage, not the caught exception, so this entry shows
                // whatever message was last stored.
                Log.Add(LastErrorMessage, EventLogger.Type.ERROR);
                Log.Add("Failed to initialize MBusRac.", EventLogger.Type.ERROR);
                return false;
            }

            if (!connectMbusRac(comport, baudrate, timeoutOffset))
            {
                Log.Add("Failed to connect on port: COM" + comport.ToString(), EventLogger.Type.ERROR);
                return false;
            }

            Log.Add("CONNECTED", EventLogger.Type.INFO, true);
            // Port, rate, offset and Address are stored only after a successful open, so a failed
            // call keeps the values of the last good connection. ChangeBaudrate and the Disconnect
            // warning read these.
            _comport = comport;
            _baudrate = baudrate;
            _timeoutOffset = timeoutOffset;
            Address = address;
            return IsConnected;
        }


        /// <summary>
        /// Close the connection on the selected COM Port.
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            if (IsConnected)
            {
                // _mbus is dropped after closing, so the next request needs a new Connect, and
                // IsConnected stays false until then.
                _mbus.APPCloseCom();
                _mbus = null;
                Log.Add("DISCONNECTED", EventLogger.Type.INFO, true);
                return true;
            }
            // _comport is the port of the last successful Connect, or 0 if there was none.
            Log.Add("Connection already closed on port: COM" + _comport.ToString(), EventLogger.Type.WARNING);
            return false;
        }


        /// <summary>
        /// Change the com port baud rate.
        /// </summary>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public bool ChangeBaudrate(int baudrate)
        {
            // Reopens on the port and timeout offset stored by Connect. _baudrate changes only if
            // the reopen succeeds.
            if (IsConnected)
                _mbus.APPCloseCom();		// Close connection

            if (connectMbusRac(_comport, baudrate, _timeoutOffset))
            {
                _baudrate = baudrate;
                Log.Add("Changed baudrate to: " + baudrate.ToString(), EventLogger.Type.INFO);
                return true;
            }
            else
            {
                Log.Add("Failed to change communication baud rate: " + baudrate.ToString(), EventLogger.Type.ERROR);
                return false;
            }
        }


        /// <summary>
        /// Blocks the application until the current request is finished.
        /// </summary>
        /// <returns></returns>
        private bool WaitRequestFinished()
        {
            // Status 0xFF means the request is still running. The poll has no upper limit, so a
            // status that stays at 0xFF blocks the caller indefinitely.
            while (_mbus.APPReceiveTest == 0xFF)
                System.Threading.Thread.Sleep(1);       // Wait until current Request is finished
            // The status is read again after the loop. Only 4 counts as failure; every other value
            // is reported as success.
            return _mbus.APPReceiveTest != 4;
        }


        /// <summary>
        /// Sends a SND_NKE Request to the selected address.
        /// </summary>
        /// <returns></returns>
        public bool SND_NKE()
        {
            if (IsConnected)
            {
                // Address must be set before the call. False means the port is not open or the
                // request ended with status 4.
                _mbus.APPSNDNKE(Address);       // Only transmit    
                if (WaitRequestFinished())                  // Wait until finished
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Sends a SND_UD Request to the selected address with the specified telegram.
        /// </summary>
        /// <param name="telegram"></param>
        /// <param name="answer">Answer of the Request.</param>
        /// <returns></returns>
        public bool SND_UD(string telegram, out string answer)
        {
            if (IsConnected)
            {
                _mbus.APPSNDUDHex(Address, telegram);     // Transmit and check        
                if (WaitRequestFinished())
                {
                    // answer holds the component's decimal cooked data, and it is empty whenever
                    // false is returned.
                    answer = _mbus.APPRetrieveCookedDataDec;
                    return true;
                }
            }
            answer = "";
            return false;
        }


        /// <summary>
        /// Sends a SND_UD Request with the specified telegram.
        /// </summary>
        /// <param name="telegram"></param>
        /// <returns></returns>
        public bool SND_UD(string telegram)
        {
            string ansTest;
            return SND_UD(telegram, out ansTest);
        }



        /// <summary>
        /// Sends a REQ_UD2 Request.
        /// </summary>
        /// <param name="answer"></param>
        /// <returns></returns>
        public bool REQ_UD2(out string[,] answer)
        {
            List<string> DataIDs = new List<string>();          // Data ID List
            List<string> myList = new List<string>();           // Data List
            string sAnsRAW = "";
            string sAnsCOOKED = "";

            // Every failing path leaves this one-row "error" array in answer.
            answer = new string[,] { { "error", "error" } };

            _mbus.ML2FCBitHandling(Address, 2);
            _mbus.APPREQUD2(Address);   // Only transmit
            if (WaitRequestFinished())
            {
                sAnsRAW = _mbus.APPRetrieveRawDataHex;      // RAW - Data
                sAnsCOOKED = _mbus.APPRetrieveCookedDataDec;   // COOKED-Data
                // Both raw and cooked data must be non-empty. Raw data is used only for this
                // check.
                if (sAnsCOOKED == "" || sAnsRAW == "")  return false;

                try
                {
                    // Example: "h|A|1|B|2" splits into five parts, and i takes 1 and 3, pairing
                    // headers A and B with values 1 and 2. Part 0 is skipped, and a trailing
                    // header without a value is left out by the Length - 1 bound.
                    var sAnswers = sAnsCOOKED.Split('|');
                    for (int i = 1; i < sAnswers.Length - 1; i += 2)
                    {
                        // Keeps each header from character 46 on. A header shorter than 46
                        // characters throws, which the catch turns into false with answer still
                        // the error array.
                        DataIDs.Add(sAnswers[i].Remove(0, 46));    // DataID & Unit
                        myList.Add(sAnswers[i + 1]);          // Data
                    }
                }
                catch (System.Exception)
                {
                    Log.Add(LastErrorMessage, EventLogger.Type.ERROR);
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Column 0 holds the value and column 1 the DataID and unit. With no pairs the result
            // is an empty array and true.
            answer = new string[myList.Count, 2];
            for (int i = 0; i < myList.Count; i++)
            {
                answer[i, 0] = myList[i];          // Data
                answer[i, 1] = DataIDs[i];      // DataID & Unit
            }
            return true;
        }



        #region static helper methods

        /// <summary>
        /// Converts the given DateTime into a 16bit MBusTypeG value.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        protected static ushort getDateInMBusTypeG(int year, int month, int day)
        {
            // Only year % 100 is encoded, so the century is dropped. centuries is 0, so OR-ing it
            // changes nothing. Bits: day 0-4, year low 3 bits 5-7, month 8-11, year high 4 bits
            // 12-15. Example 2024-03-15: day gives 0x000F, month 0x0300, and year 24 = 0b0011000
            // gives 0x0000 and 0x3000, for 0x330F.
            int centuries = 0;
            ushort myYear = (ushort)year;
            myYear = (ushort)(year % 100);        
            ushort resultLow =  (ushort)(      (ushort)((ushort)(centuries | (day & 31))               //Day 5Bit Day-in-Month Values 0-31
                                                | (ushort)(((month << 8) & 3840)))              //Month 4Bit MSB Month-in-Year Values 1-12                
                                                | (ushort)((ushort)((myYear << 5) & 224))       //Year LSB 3Bits of Year (0-99) - Year Bit 0-2 (decimal  0 - 7.)               
                                                | (ushort)((myYear << 9) & 61440));             //Year MSB 4Bits                
            return resultLow;
        }


        /// <summary>
        /// Converts the given DateTime into a 32bit MBusTypeF value.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="intDaylightSaving"></param>
        /// <returns></returns>
        protected static uint getDateInMBusTypeF(int year, int month, int day, int hour, int minute, int intDaylightSaving)
        {
            int centuries = 0;
            // The century is (year - 1900) / 100 in two bits, so only 0 to 3 survive the mask, and
            // only bit 0 of intDaylightSaving is kept. Example 2024-03-15 14:30 without daylight
            // saving: minute 0x001E, hour 0x0E00, century 1 gives 0x2000, so the low word is
            // 0x2E1E and the result is 0x330F2E1E.
            int valueCentury = (year - 1900) / 100;        
            ushort resultLow = (ushort)(  (ushort)((ushort)((ushort)(centuries | (minute & 63)) |         //Minutes  6 bits Minute0-59 Value as binary value 0-59
                                                        (ushort)((hour << 8) & 7936)) |                   //Hour 5bits Hour0-23 Value as binary value 0-23
                                                        (ushort)((ushort)(valueCentury << 13) & 24576)) | //Century 2bits
                                                        (ushort)((ushort)(intDaylightSaving << 15) & 32768));   //Summertime 1 bit Is Daylight Saving time (true or false)

            ushort resultHigh = getDateInMBusTypeG(year, month, day);
            // The two words share no bits, so adding equals OR-ing: the date goes in the high 16
            // bits and the time in the low 16.
            return resultLow + ((uint)resultHigh << 16);
        }
        

        /// <summary>
        /// Reverses a string.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        protected static string ReverseString(string str)
        {
            // Strings of up to two characters come back unchanged, even a single character, which
            // gets no leading zero.
            if (str.Length <= 2)
                return str;

            // If uneven string -> add a leading zero
            if (str.Length / 2 * 2 != str.Length)
                str = "0" + str;

            // Swaps byte order while keeping the digit order inside each pair. "123456" becomes
            // "563412", and "12345" is padded to "012345" and becomes "452301". Characters are
            // cast to byte, so only ASCII input survives unchanged.
            byte[] result = new byte[str.Length];
            int index = 0;
            int sign = 1;
            for (int i = str.Length - 1; i >= 0; i--)
            {
                result[index] = (byte)str[i - sign];
                index++;
                sign = -sign;
            }
            return System.Text.Encoding.ASCII.GetString(result);
        }


        /// <summary>
        /// Parses an int value to an M-Bus formated string.
        /// </summary>
        /// <param name="i"></param>
        /// <param name="digits"></param>
        /// <returns></returns>
        protected static string intToMBus(int i, int digits)
        {
            // Pads with zeros, then keeps the last digits characters, so larger values lose their
            // high digits. Example intToMBus(1234, 6): "001234" becomes "341200". An odd digits
            // value gets one more leading zero from ReverseString.
            int j = 0;
            string zeros = "";
            while (j++ < digits)
                zeros += "0";
            zeros += i.ToString();
            zeros = zeros.Substring(zeros.Length - digits, digits);
            zeros = ReverseString(zeros);

            return zeros;
        }


        /// <summary>
        /// Parses an int value to a hex in M-Bus formatted string.
        /// </summary>
        /// <param name="i"></param>
        /// <param name="digits"></param>
        /// <returns></returns>
        protected static string intToMBusHex(int i, int digits)
        {
            // Works like intToMBus but with hex digits: intToMBusHex(300, 4) gives "012C", then
            // "2C01". A negative i formats as eight hex digits of its two's complement before
            // truncation.
            int j = 0;
            string zeros = "";
            while (j++ < digits)
                zeros += "0";
            zeros += i.ToString("X");
            zeros = zeros.Substring(zeros.Length - digits, digits);
            zeros = ReverseString(zeros);

            return zeros;
        }


        /// <summary>
        /// Converts
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        protected static string stringToMBusHexString(string str)
        {
            // convert every letter to hex
            string strHex = string.Join("",
                        System.Linq.Enumerable.Select<char, string>(
                        str.ToCharArray(),
                        delegate(char c) { return System.Convert.ToString((int)c, 16); }
                    )).ToUpper();

            // reorder every 2 letters and add length in Hex (M-Bus Definition)
            strHex = ReverseString(strHex);
            // Convert.ToString does not pad, so only characters from 0x10 to 0xFF map to exactly
            // one byte. The length prefix keeps its last two hex digits, so it wraps above 255
            // characters. Example "AB": "4142" is reversed to "4241" and prefixed with "02",
            // giving "024241".
            string length = "00" + str.Length.ToString("X");
            return (length.Substring(length.Length - 2, 2) + strHex);
        }

        #endregion


        #region dependent helper methods
        /// <summary>
        /// Calls the MBusRac float2string function. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected string FloatToHex(float value)
        {
            // value.ToString() follows the current culture, so the decimal separator passed to the
            // component depends on the thread's settings.
            return _mbus[value.ToString()];
        }
        #endregion
    }
}
