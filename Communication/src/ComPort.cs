/*
 * Wraps one numbered serial port as a Peripheral that sends ASCII text or raw bytes and collects
 * replies that arrive on the serial event thread. Static helpers list port numbers, probe which
 * baud rates the driver accepts and convert between baud enum values and integers. Configure must
 * run before Open or any Request: it creates the SerialPort, hooks On_DataReceived and creates
 * SignalResponse and ReceiveBuffer. A Request that expects a reply sends, then waits on
 * SignalResponse and dequeues a DataRecord under ConcurrencyGuard. On_DataReceived claims
 * ReceivingThread, reads and validates chunks, hands a valid reply to the active request or the
 * queue, then releases the claim and sets the signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using BaseLibrary;
using BitField;

namespace Communication
{
    /// <summary>
    /// The SerialPort instance is created only in Configure, so until then Open fails with a logged
    /// error and Send fails.
    /// </summary>
    public class ComPort : Peripheral
    {
        /// <summary>
        /// Flag view of the driver's settable-baud mask. Each flag reads one bit, at the position
        /// given by the first attribute argument. The positions do not follow the enum order: bit
        /// 16 is BAUD_128K, bit 17 BAUD_115200, bit 18 BAUD_57600, and BAUD_USER reads position 28.
        /// </summary>
        [BitFieldNumberOfBits(28)]
        public struct CommPropBitField : IBitField
        {
            [BitFieldInfo(0, 1)]
            public bool BAUD_075 { get; set; }
            [BitFieldInfo(1, 1)]
            public bool BAUD_110 { get; set; }
            [BitFieldInfo(2, 1)]
            public bool BAUD_134_5 { get; set; }
            [BitFieldInfo(3, 1)]
            public bool BAUD_150 { get; set; }
            [BitFieldInfo(4, 1)]
            public bool BAUD_300 { get; set; }
            [BitFieldInfo(5, 1)]
            public bool BAUD_600 { get; set; }
            [BitFieldInfo(6, 1)]
            public bool BAUD_1200 { get; set; }
            [BitFieldInfo(7, 1)]
            public bool BAUD_1800 { get; set; }
            [BitFieldInfo(8, 1)]
            public bool BAUD_2400 { get; set; }
            [BitFieldInfo(9, 1)]
            public bool BAUD_4800 { get; set; }
            [BitFieldInfo(10, 1)]
            public bool BAUD_7200 { get; set; }
            [BitFieldInfo(11, 1)]
            public bool BAUD_9600 { get; set; }
            [BitFieldInfo(12, 1)]
            public bool BAUD_14400 { get; set; }
            [BitFieldInfo(13, 1)]
            public bool BAUD_19200 { get; set; }
            [BitFieldInfo(14, 1)]
            public bool BAUD_38400 { get; set; }
            [BitFieldInfo(15, 1)]
            public bool BAUD_56K { get; set; }
            [BitFieldInfo(16, 1)]
            public bool BAUD_128K { get; set; }
            [BitFieldInfo(17, 1)]
            public bool BAUD_115200 { get; set; }
            [BitFieldInfo(18, 1)]
            public bool BAUD_57600 { get; set; }
            [BitFieldInfo(28, 1)]
            public bool BAUD_USER { get; set; }
        }
        /// <summary>
        /// Ordinals run 1 to 20 in ascending speed and are not bit positions. INVALID (0) is what
        /// ToEnumBaudrates returns for speeds below 75.
        /// </summary>
        public enum EnumBaudrates
        {
            INVALID = 0,
            BAUD_075 = 1,
            BAUD_110 = 2,
            BAUD_134_5 = 3,
            BAUD_150 = 4,
            BAUD_300 = 5,
            BAUD_600 = 6,
            BAUD_1200 = 7,
            BAUD_1800 = 8,
            BAUD_2400 = 9,
            BAUD_4800 = 10,
            BAUD_7200 = 11,
            BAUD_9600 = 12,
            BAUD_14400 = 13,
            BAUD_19200 = 14,
            BAUD_38400 = 15,
            BAUD_56K = 16,
            BAUD_57600 = 17,
            BAUD_115200 = 18,
            BAUD_128K = 19,
            BAUD_USER = 20
        }
        public enum EnumSerialType : int
        {
            None = 0,
            RS232 = 1,
            BLE = 2
        }
        /// <summary>
        /// COM number used to build the port name "COM{Number}" in Configure.
        /// </summary>
        public byte Number { get; protected set; }
        /// <summary>
        /// Millisecond defaults that Initialize copies into ReadTimeout and WriteTimeout.
        /// </summary>
        public static readonly int READ_TIMEOUT = 100;
        public static readonly int WRITE_TIMEOUT = 100;
        /// <summary>
        /// Used by Configure only when its readTimeout or writeTimeout argument is -1 or less; a
        /// negative value here is clamped to 0 there.
        /// </summary>
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }
        /// <summary>
        /// Null until Configure has created Serial.
        /// </summary>
        public string Port { get => Serial?.PortName; }
        protected SerialPort Serial { get; set; }
        /// <summary>
        /// Per-request validators. The text Request sets IsValidText and nulls IsValidBinary, and
        /// the binary Request does the reverse. On_DataReceived treats incoming bytes as a reply if
        /// either one is set.
        /// </summary>
        protected Func<string, bool> IsValidText{ get; set; }
        protected Func<byte[], bool> IsValidBinary { get; set; }
        /// <summary>
        /// Shared between the reader thread (BufferAdd) and the requesting thread (Dequeue); both
        /// touch it only while holding ConcurrencyGuard.
        /// </summary>
        protected Queue<DataRecord> ReceiveBuffer { get; set; }
        /// <summary>
        /// Raised by a requester on timeout to end the reader loop in On_DataReceived; each
        /// reply-expecting Request resets it to false before waiting.
        /// </summary>
        protected bool StopReceiving { get; set; }
        /// <summary>
        /// True while the reader loop still has data or retries left. A requester reads it to
        /// decide whether a timeout counts as an error.
        /// </summary>
        protected bool Receiving { get; set; }
        /// <summary>
        /// Claim held by the thread currently running On_DataReceived; it is null when no reader is
        /// active.
        /// </summary>
        protected Thread ReceivingThread { get; set; }
        /// <summary>
        /// Takes the first run of digits in each name, so "COM12" becomes 12. A name without any
        /// digit gives an empty match, and int.Parse then throws FormatException to the caller.
        /// </summary>
        public static List<int> AvailablePorts()
        {
            return SerialPort.GetPortNames().Select(port => int.Parse(System.Text.RegularExpressions.Regex.Match(port, @"\d+").Value)).ToList();
        }
        /// <summary>
        /// Opens COM{nr} just long enough to read its settable-baud mask. Any exception, such as a
        /// busy port or a missing internal field, is swallowed. The list is created before the port
        /// is opened, so on failure the result is empty or partial rather than null.
        /// </summary>
        public static List<EnumBaudrates> AvailableSpeedModes(byte nr)
        {
            List<EnumBaudrates> modes = null;
            try
            {
                modes = new List<EnumBaudrates>();
                // The using block disposes the temporary port even when the reflection below
                // throws.
                using(SerialPort sp = new SerialPort($"COM{nr}"))
                {
                    sp.Open();
                    if(sp.IsOpen)
                    {
                        // Reads the non-public commProp field of the port's BaseStream, then the
                        // dwSettableBaud field of that struct. If the runtime's stream type lacks
                        // either field, GetField returns null, and the resulting
                        // NullReferenceException lands in the catch.
                        object dwSettableBaud = sp.BaseStream.GetType().GetField("commProp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(sp.BaseStream).GetType().GetField("dwSettableBaud", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(sp.BaseStream.GetType().GetField("commProp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(sp.BaseStream));
                        // Unboxing needs the field's runtime type to be exactly int; any other
                        // type throws InvalidCastException, which the catch swallows.
                        int brSup = (int)dwSettableBaud;
                        CommPropBitField commPropBF = brSup.CreateBitField<CommPropBitField>();
                        // The adds follow ascending speed rather than bit position, so the result
                        // is ordered like the enum even though 57600 sits above 115200 and 128K in
                        // the mask.
                        if(commPropBF.BAUD_075) modes.Add(EnumBaudrates.BAUD_075);
                        if(commPropBF.BAUD_110) modes.Add(EnumBaudrates.BAUD_110);
                        if(commPropBF.BAUD_134_5) modes.Add(EnumBaudrates.BAUD_134_5);
                        if(commPropBF.BAUD_150) modes.Add(EnumBaudrates.BAUD_150);
                        if(commPropBF.BAUD_300) modes.Add(EnumBaudrates.BAUD_300);
                        if(commPropBF.BAUD_600) modes.Add(EnumBaudrates.BAUD_600);
                        if(commPropBF.BAUD_1200) modes.Add(EnumBaudrates.BAUD_1200);
                        if(commPropBF.BAUD_1800) modes.Add(EnumBaudrates.BAUD_1800);
                        if(commPropBF.BAUD_2400) modes.Add(EnumBaudrates.BAUD_2400);
                        if(commPropBF.BAUD_4800) modes.Add(EnumBaudrates.BAUD_4800);
                        if(commPropBF.BAUD_7200) modes.Add(EnumBaudrates.BAUD_7200);
                        if(commPropBF.BAUD_9600) modes.Add(EnumBaudrates.BAUD_9600);
                        if(commPropBF.BAUD_14400) modes.Add(EnumBaudrates.BAUD_14400);
                        if(commPropBF.BAUD_19200) modes.Add(EnumBaudrates.BAUD_19200);
                        if(commPropBF.BAUD_38400) modes.Add(EnumBaudrates.BAUD_38400);
                        if(commPropBF.BAUD_56K) modes.Add(EnumBaudrates.BAUD_56K);
                        if(commPropBF.BAUD_57600) modes.Add(EnumBaudrates.BAUD_57600);
                        if(commPropBF.BAUD_115200) modes.Add(EnumBaudrates.BAUD_115200);
                        if(commPropBF.BAUD_128K) modes.Add(EnumBaudrates.BAUD_128K);
                        if(commPropBF.BAUD_USER) modes.Add(EnumBaudrates.BAUD_USER);
                        // Closed explicitly before the using block disposes the port.
                        sp.Close();
                    }
                }
            }
            catch(Exception)
            {
            }
            return modes;
        }
        /// <summary>
        /// Rounds down to the highest listed rate not above speed. For example, 100 gives BAUD_075,
        /// 9600 gives BAUD_9600, 20000 gives BAUD_19200, 200000 gives BAUD_128K and 74 gives
        /// INVALID. BAUD_134_5 and BAUD_USER are never produced: 134 and 140 both map to BAUD_110.
        /// </summary>
        public static EnumBaudrates ToEnumBaudrates(int speed)
        {
            EnumBaudrates baud = EnumBaudrates.INVALID;
            // The do/while(false) block lets each break leave at the first threshold above speed,
            // keeping the last rate assigned.
            do
            {
                if(75 > speed)
                    break;
                baud = EnumBaudrates.BAUD_075;
                if(110 > speed)
                    break;
                baud = EnumBaudrates.BAUD_110;
                if(150 > speed)
                    break;
                baud = EnumBaudrates.BAUD_150;
                if(300 > speed)
                    break;
                baud = EnumBaudrates.BAUD_300;
                if(600 > speed)
                    break;
                baud = EnumBaudrates.BAUD_600;
                if(1200 > speed)
                    break;
                baud = EnumBaudrates.BAUD_1200;
                if(1800 > speed)
                    break;
                baud = EnumBaudrates.BAUD_1800;
                if(2400 > speed)
                    break;
                baud = EnumBaudrates.BAUD_2400;
                if(4800 > speed)
                    break;
                baud = EnumBaudrates.BAUD_4800;
                if(7200 > speed)
                    break;
                baud = EnumBaudrates.BAUD_7200;
                if(9600 > speed)
                    break;
                baud = EnumBaudrates.BAUD_9600;
                if(14400 > speed)
                    break;
                baud = EnumBaudrates.BAUD_14400;
                if(19200 > speed)
                    break;
                baud = EnumBaudrates.BAUD_19200;
                if(38400 > speed)
                    break;
                baud = EnumBaudrates.BAUD_38400;
                if(56000 > speed)
                    break;
                baud = EnumBaudrates.BAUD_56K;
                if(57600 > speed)
                    break;
                baud = EnumBaudrates.BAUD_57600;
                if(115200 > speed)
                    break;
                baud = EnumBaudrates.BAUD_115200;
                if(128000 > speed)
                    break;
                baud = EnumBaudrates.BAUD_128K;
            } while(false);
            return baud;
        }
        /// <summary>
        /// Inverse of ToEnumBaudrates for the listed rates. BAUD_134_5, BAUD_USER and INVALID fall
        /// to default and give 0. A round trip rounds down, so ToInt(ToEnumBaudrates(20000)) is
        /// 19200.
        /// </summary>
        public static int ToInt(EnumBaudrates speed)
        {
            int baud = 0;
            switch(speed)
            {
            case EnumBaudrates.BAUD_075:
                baud = 75;
                break;
            case EnumBaudrates.BAUD_110:
                baud = 110;
                break;
            case EnumBaudrates.BAUD_150:
                baud = 150;
                break;
            case EnumBaudrates.BAUD_300:
                baud = 300;
                break;
            case EnumBaudrates.BAUD_600:
                baud = 600;
                break;
            case EnumBaudrates.BAUD_1200:
                baud = 1200;
                break;
            case EnumBaudrates.BAUD_1800:
                baud = 1800;
                break;
            case EnumBaudrates.BAUD_2400:
                baud = 2400;
                break;
            case EnumBaudrates.BAUD_4800:
                baud = 4800;
                break;
            case EnumBaudrates.BAUD_7200:
                baud = 7200;
                break;
            case EnumBaudrates.BAUD_9600:
                baud = 9600;
                break;
            case EnumBaudrates.BAUD_14400:
                baud = 14400;
                break;
            case EnumBaudrates.BAUD_19200:
                baud = 19200;
                break;
            case EnumBaudrates.BAUD_38400:
                baud = 38400;
                break;
            case EnumBaudrates.BAUD_56K:
                baud = 56000;
                break;
            case EnumBaudrates.BAUD_57600:
                baud = 57600;
                break;
            case EnumBaudrates.BAUD_115200:
                baud = 115200;
                break;
            case EnumBaudrates.BAUD_128K:
                baud = 128000;
                break;
            default:
                baud = 0;
                break;
            }
            return baud;
        }
        /// <summary>
        /// Serial is left null here; Configure must run before Open.
        /// </summary>
        internal ComPort(string name, byte number, uint id = 0):base(name, id)
        {
            Number = number;
            Serial = null;
            ReceivingThread = null;
            Initialize();
        }
        /// <summary>
        /// Used by the constructor and by Reset. It closes the port but keeps the Serial object and
        /// its DataReceived subscription, so a later Configure reuses them. Clearing ReceiveBuffer
        /// drops any replies still queued.
        /// </summary>
        private void Initialize()
        {
            Serial?.Close();
            // With 3, the reader loop ends after three consecutive polls that find no bytes.
            MaxReadRetries = 3;
            ReadTimeout = READ_TIMEOUT;
            WriteTimeout = WRITE_TIMEOUT;
            IsValidText = null;
            IsValidBinary = null;
            ReceiveBuffer?.Clear();
            StopReceiving = false;
            Receiving = false;
        }
        public override bool IsOpen
        {
            // False both when the port is closed and when Configure has not run.
            get => Serial?.IsOpen ?? false;
        }
        /// <summary>
        /// Returns true at once if the port is already open. Exceptions from SerialPort.Open, such
        /// as a port held by another process, are logged, and false is returned.
        /// </summary>
        public override bool Open()
        {
            bool isOpen = false;
            try
            {
                if(Serial?.IsOpen ?? false)
                    isOpen = true;
                else
                {
                    if(null == Serial)
                    {
                        string error = "Serial(=NULL) has not been initialized";
                        System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
                        ErrorsAdd(error, method, null);
                    }
                    else
                    {
                        Serial.Open();
                        isOpen = Serial.IsOpen;
                    }
                }
            }
            catch(Exception e)
            {
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), null);
            }
            return isOpen;
        }
        /// <summary>
        /// Reports success when there is nothing to close, including before Configure.
        /// </summary>
        public override bool Close()
        {
            bool closed = false;
            try
            {
                if(Serial?.IsOpen ?? false)
                {
                    Serial.Close();
                    closed = !Serial.IsOpen;
                }
                else
                    closed = true;
            }
            catch(Exception e)
            {
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), null);
            }
            return closed;
        }

        /// <summary>
        /// Send-only text request. Null or empty output becomes a null byte array, which
        /// Send(byte[], string) rejects with false and nothing logged.
        /// </summary>
        protected override bool Request(string output, string topic)
        {
            bool isOk = false;
            try
            {
                // ASCIIEncoding turns characters outside 7-bit ASCII into '?'.
                ASCIIEncoding encoder = new ASCIIEncoding();
                byte[] sendMe = 0 < output?.Length ? encoder?.GetBytes(output) : null ;
                isOk = Send(sendMe, topic);
            }
            catch(Exception e)
            {
                string infos = "output='" + output + "'"
                        + ", topic='" + topic + "'";
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            return isOk;
        }

        /// <summary>
        /// Sends output, then waits for a reply in ReceiveBuffer. The result only reports whether
        /// the send succeeded; the caller checks response for null to see whether a reply came.
        /// wait is the per-wait timeout in milliseconds, and 0 makes each WaitOne a poll that
        /// returns at once.
        /// </summary>
        protected override bool Request(string output, string topic, out string response, out Bool validated, int wait = 0, Func<string, bool> isValid = null)
        {
            bool isOk = false;
            bool isBusy = false;
            response = null;
            validated = Bool.Void;
            try
            {
                ASCIIEncoding encoder = new ASCIIEncoding();
                byte[] sendMe = 0 < output?.Length ? encoder?.GetBytes(output) : null ;
                // Setting the validator before Send ensures the reader treats the first bytes of
                // the reply as a reply and not as unsolicited data.
                IsValidText = isValid;
                IsValidBinary = null;
                isOk = Send(sendMe, topic);
                sendMe = null;
                byte[] receipt = null;
                string infos = null;
                StopReceiving = false;
                if(null != ReceiveBuffer)
                {
                    bool eventSet = SignalResponse.WaitOne(wait);
                    while(!ShutdownActive && null == receipt)
                    {
                        // With no reader running and nothing queued, no reply can arrive, so the
                        // loop leaves instead of waiting again.
                        if(null == ReceivingThread && 1 > ReceiveBuffer.Count)
                        {
                            MessageAdd("ReceivingThread is NULL -> has not been started yet", System.Reflection.MethodBase.GetCurrentMethod());
                            break;
                        }
                        else if(eventSet)
                        {
                            // isBusy records that the guard is held, so the finally block releases
                            // it if Dequeue throws in between. After ReleaseMutex it stays true
                            // only if the release reports failure.
                            isBusy = ConcurrencyGuard?.WaitOne(MaxInactivityTime, true) ?? false;
                            if(isBusy)
                            {
                                DataRecord record = ReceiveBuffer.Dequeue();
                                receipt = record.Data;
                                validated = record.Validated;
                                isBusy = !ConcurrencyGuard.ReleaseMutex(true);
                            }
                        }
                        else
                        {
                            // With no text validator, a timeout asks the reader to stop. The
                            // handler then clears ReceivingThread and sets the signal, so the next
                            // pass either dequeues what it queued or leaves through the no-reader
                            // branch above.
                            if(null == IsValidText)
                                StopReceiving = true;
                            else if((null != ReceivingThread) && !Receiving)
                            {
                                string error = $"Wait timeout ({wait} ms) elapsed and receiving thread didn't set signal.";
                                if(null == infos)
                                {
                                    infos = "output='" + output + "'"
                                        + ", topic='" + topic + "'"
                                        + String.Format(", {0}={1}", nameof(wait), wait);
                                }
                                ErrorsAdd(error, System.Reflection.MethodBase.GetCurrentMethod(), infos);
                                StopReceiving = true;
                            }
                        }
                        // Later wake-ups also require a non-empty queue, so a signal raised after
                        // the reader handed data straight to the request via Take is not treated
                        // as a queued reply.
                        eventSet = SignalResponse.WaitOne(wait) && 0 < ReceiveBuffer.Count;
                    }
                }
                else
                {
                    ErrorsAdd("ReceiveBuffer is NULL", System.Reflection.MethodBase.GetCurrentMethod());
                }
                // The dequeued bytes are decoded as ASCII, matching how the request was encoded.
                if(null != receipt)
                    response = Encoding.ASCII.GetString(receipt);
            }
            catch(Exception e)
            {
                string infos = "output='" + output + "'"
                        + ", topic='" + topic + "'"
                        + String.Format(", {0}={1}", nameof(wait), wait);
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            finally
            {
                if(isBusy)
                {
                    ConcurrencyGuard.ReleaseMutex(true);
                }
            }
            return isOk;
        }
        /// <summary>
        /// Send-only binary request; a null array returns false without a logged error.
        /// </summary>
        protected override bool Request(byte[] output, string topic)
        {
            bool isOk = false;
            try
            {
                isOk = Send(output, topic);
            }
            catch(Exception e)
            {
                string infos = "output=[" + output?.ToHex(" ") + "]"
                        + ", topic='" + topic + "'";
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            return isOk;
        }
        /// <summary>
        /// Binary counterpart of the text Request. A reply can come back two ways: queued in
        /// ReceiveBuffer and returned in response, or taken directly by the active request object.
        /// In the second case the reader sets ActiveRequestId to INVALID_REQUEST_ID, and response
        /// stays null.
        /// </summary>
        protected override bool Request(byte[] output, string topic, out byte[] response, out Bool validated, int wait = 0, Func<byte[], bool> isValid = null)
        {
            bool isOk = false;
            bool isBusy = false;
            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            response = null;
            validated = Bool.Void;
            try
            {
                // Captured before Send so the message below can still name the request after the
                // reader has cleared ActiveRequestId.
                uint procID = ActiveRequestId;
                IsValidText = null;
                IsValidBinary = isValid;
                isOk = Send(output, topic);
                byte[] receipt = null;
                string infos = null;
                StopReceiving = false;
                if(null != SignalResponse)
                {
                    bool eventSet = SignalResponse.WaitOne(wait);
                    while(!ShutdownActive && null == receipt)
                    {
                        if(eventSet)
                        {
                            // The reader resets ActiveRequestId only after a successful Take, so
                            // this is the signal that the request object already holds its result.
                            if(INVALID_REQUEST_ID == ActiveRequestId)
                            {
                                string message = $"Result for '{topic}' (Id='{ID(procID)}') has been set by receiving method";
                                MessageAdd(message, method);
                                break;
                            }
                            isBusy = ConcurrencyGuard?.WaitOne(MaxInactivityTime, true) ?? false;
                            if(isBusy)
                            {
                                // A signal with an empty queue is logged, and the loop waits
                                // again.
                                if(0 < ReceiveBuffer?.Count)
                                {
                                    DataRecord record = ReceiveBuffer.Dequeue();
                                    receipt = record.Data;
                                    validated = record.Validated;
                                    isBusy = !ConcurrencyGuard.ReleaseMutex(true);
                                }
                                else
                                {
                                    string error = "ReceiveBuffer is " + (null == ReceiveBuffer ? "NULL" : "empty, but signal has been set");
                                    ErrorsAdd(error, method);
                                    isBusy = !ConcurrencyGuard.ReleaseMutex(true);
                                }
                            }
                        }
                        else
                        {
                            // No active reader during a timeout means no data has arrived yet, so
                            // the loop stops waiting.
                            if(null == ReceivingThread)
                            {
                                MessageAdd("ReceivingThread is NULL -> has not been started yet", method);
                                break;
                            }
                            else if(null == IsValidBinary)
                            {
                                // No binary validator means no reply is being checked, so a
                                // timeout simply tells the reader to stop.
                                string error = $"Timeout ({wait} ms) elapsed for request '{topic}' and receiving thread didn't set signal -> set {StopReceiving}={StopReceiving}";
                                MessageAdd(error, method);
                                StopReceiving = true;
                            }
                            else if((null != ReceivingThread) && !Receiving)
                            {
                                string error = $"Timeout ({wait} ms) elapsed for request '{topic}' and receiving thread didn't set signal -> set {StopReceiving}={StopReceiving}";
                                if(null == infos)
                                {
                                    infos = "output=[" + output?.ToHex(" ") + "]"
                                        + ", topic='" + topic + "'"
                                        + String.Format(", {0}={1}", nameof(wait), wait);
                                }
                                ErrorsAdd(error, method, infos);
                                StopReceiving = true;
                            }
                        }
                        // Unlike the text variant, this wake-up does not check the queue count;
                        // the empty case is handled by the error branch above.
                        eventSet = SignalResponse.WaitOne(wait);
                    }
                }
                else
                {
                    ErrorsAdd("ReceiveBuffer is NULL", method);
                }
                if(null != receipt)
                    response = receipt;
            }
            catch(Exception e)
            {
                string infos = "output=[" + output?.ToHex(" ") + "]"
                        + ", topic='" + topic + "'"
                        + String.Format(", {0}={1}", nameof(wait), wait);
                ErrorsAdd(e, method, infos);
            }
            finally
            {
                if(isBusy)
                    ConcurrencyGuard.ReleaseMutex(true);
            }
            return isOk;
        }

        /// <summary>
        /// Reinitializes only when the base reset succeeds; Initialize also closes the port.
        /// </summary>
        public override bool Reset()
        {
            bool reset = false;
            if(base.Reset())
            {
                Initialize();
                reset = true;
            }
            return reset;
        }

        /// <summary>
        /// Only allowed while the port is closed. The first successful call creates the SerialPort
        /// for COM{Number} and subscribes On_DataReceived; later calls reuse it, so the handler is
        /// never subscribed twice. For timeouts, -1 or less selects the property value: with
        /// readTimeout = -1 and ReadTimeout = 100, the port gets 100 ms, while readTimeout = 250
        /// gives 250 ms.
        /// </summary>
        public bool Configure(int baud, Parity parity, int sleepBeforeReadAgain, int dataBits = 8, StopBits stopBits = StopBits.One, Handshake handshake = Handshake.None, bool rtsEnable = true, bool dtrEnable = true, int readTimeout = -1, int writeTimeout = -1,  int receivedBytesThreshold = 1)
        {
            bool OK = false;
            try
            {
                // Stored even when the call then fails because the port is open.
                SleepBeforeReadAgain = sleepBeforeReadAgain;

                if(Serial?.IsOpen ?? false)
                {
                    string error = $"ComPort '{Name}' must be closed before reconfiguration";
                    System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
                    string infos = $"{nameof(baud)}={baud}, {nameof(parity)}={parity}, ...";
                    ErrorsAdd(error, method, infos);
                }
                else
                {
                    if(null == Serial)
                    {
                        Serial = new SerialPort($"COM{Number}", baud);
                        Serial.DataReceived += new SerialDataReceivedEventHandler(On_DataReceived);
                    }
                    Serial.BaudRate = baud;
                    Serial.DataBits = dataBits;
                    Serial.StopBits = stopBits;
                    Serial.Parity = parity;
                    Serial.Handshake = handshake;
                    Serial.RtsEnable = rtsEnable;
                    Serial.DtrEnable = dtrEnable;
                    // DataReceived fires once at least this many bytes are waiting in the input
                    // buffer.
                    Serial.ReceivedBytesThreshold = receivedBytesThreshold;
                    Serial.ReadTimeout = -1 >= readTimeout ? Math.Max(0, ReadTimeout) : readTimeout;
                    Serial.WriteTimeout = -1 >= writeTimeout ? Math.Max(0, WriteTimeout) : writeTimeout;
                    // AutoReset means each Set releases one WaitOne and then resets itself, so one
                    // reader pass wakes one waiting pass of a Request.
                    if(null == SignalResponse)
                        SignalResponse = new EventWaitHandle(false, EventResetMode.AutoReset);
                    if(null == ReceiveBuffer)
                        ReceiveBuffer = new Queue<DataRecord>();
                    OK = true;
                }
            }
            catch(Exception e)
            {
                string infos = $"{nameof(baud)}={baud}, {nameof(parity)}={parity}, ...";
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            return OK;
        }
        /// <summary>
        /// Runs on the thread that SerialPort raises DataReceived on. Only one invocation reads at
        /// a time: the first sets ReceivingThread, and any other that finds the claim taken logs an
        /// error and returns without touching the claim or the signal. A reading pass drains the
        /// port in chunks until data stops, retries run out, StopReceiving is set or shutdown
        /// starts.
        /// </summary>
        protected virtual void On_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            System.Reflection.MethodBase method = null;
            Thread current = null;
            string message = "";
            bool cleanBuffer = false;
            string handling = "";
            string request = null;
            string stopError = null;
            try
            {
                method = System.Reflection.MethodBase.GetCurrentMethod();
                current = Thread.CurrentThread;
                request = $"sender='{(sender as SerialPort)?.PortName}'";
                message = "Serial port data handler called";
                if(null == ReceivingThread)
                {
                    ReceivingThread = Thread.CurrentThread;
                    SerialPort port = null;
                    string thName = "COM Reader";
                    bool isSerial = sender is SerialPort;
                    if(isSerial)
                    {
                        // Events from any SerialPort other than this instance's Serial leave port
                        // null, so nothing is read; the claim is still released at the end.
                        isSerial = sender == Serial;
                        if(isSerial)
                        {
                            port = Serial;
                            message += " for port " + port.PortName + ".";
                            thName = port.PortName + " Reader";
                        }
                        else
                        {
                            stopError = "sender (" + (sender as SerialPort).PortName + ") doesn't match this instance ("+ Serial.PortName + ").";
                            ErrorsAdd(stopError, method, request);
                        }
                    }
                    else
                    {
                        stopError = "sender has wrong type '" + sender?.GetType().FullName + "'";
                        ErrorsAdd(stopError, method, request);
                    }
                    // Names the event thread only if it has no name yet, so log lines show "COMn
                    // Reader".
                    if(string.IsNullOrEmpty(current?.Name))
                        Thread.CurrentThread.Name = thName;
                    handling = $"Thread '{current.Name}'(ID={current.ManagedThreadId})";
                    MessageAdd(handling + " " + message, method, request);

                    // The first argument is true for incoming traffic here and false for outgoing
                    // writes in Send.
                    LogCommunication?.Invoke(true, null, 0, 0, message);
                    // Looks up the object of the active request; it is null when none is active.
                    RequestBase busyReq = Request(ActiveRequestId);
                    if(null != busyReq)
                    {
                        stopError = $"Current request '{busyReq.Topic}', Id = {busyReq.Id}";
                        MessageAdd(handling + " " + stopError, method, request);
                    }
                    else
                    {
                        stopError = "Currently no request active";
                        MessageAdd(handling + " " + stopError, method, request);
                    }

                    // A null port, from a rejected sender, gives 0 bytes and leads to the error
                    // branch below.
                    int available = port?.BytesToRead ?? 0;
                    Receiving = isSerial && 0 < available;
                    if(Receiving)
                    {
                        int receivedSum = 0;
                        // At most 256 bytes per read, or less if the port's read buffer is
                        // smaller.
                        byte[] chunk = new byte[Math.Min(256, port.ReadBufferSize)];
                        List<byte> receipt = new List<byte>();
                        int noDataRetries = 0;
                        // The data counts as a reply if there is an active request or either
                        // validator is set. Only when all three are absent is it queued chunk by
                        // chunk without validation.
                        bool isRequest = !((null == busyReq) && (null == IsValidText) && (null == IsValidBinary));
                        Bool validated;
                        string stopped;
                        do
                        {
                            // Zero when nothing is waiting, which counts as an empty poll below.
                            int chunkSize = Math.Min(available, chunk.Length);
                            validated = Bool.Void;
                            if(0 < chunkSize)
                            {
                                // Read may return fewer bytes than asked for; only the returned
                                // count is copied.
                                int readen = port.Read(chunk, 0, chunkSize);
                                if(0 < readen)
                                {
                                    byte[] retreived = new byte[readen];
                                    System.Array.Copy(chunk, 0, retreived, 0, readen);
                                    // receipt accumulates across chunks, so validation always sees
                                    // the whole reply so far. A reply arriving as 3 and then 5
                                    // bytes is checked at 3 bytes, may be judged incomplete, and
                                    // is checked again at 8.
                                    receipt.AddRange(retreived);
                                    receivedSum += readen;
                                    string info = $"Read {readen}/{available} ({receivedSum} in total) byte{(1 != readen ? "s" : "")}";
                                    info += " from " + port.PortName + " : [" + retreived.ToHex(" ") + "]";
                                    MessageAdd(handling + " " +  info, method, request);
                                    if(isRequest)
                                    {
                                        validated = IsValid(receipt, busyReq);
                                        if(validated.Yes)
                                        {
                                            stopError = $"Received valid response of {receipt.Count} byte{(1 != receipt.Count ? "s" : "")}";
                                            // Take gets a separate list, so receipt keeps its
                                            // bytes for the fallback BufferAdd whatever Take does
                                            // with its argument.
                                            List<byte> forward = new List<byte>(receipt);
                                            // With no request object, or when Take declines, the
                                            // reply is queued as validated for the waiting Request
                                            // to dequeue.
                                            if(busyReq?.Take(forward) ?? false)
                                            {
                                                busyReq.Validated = validated;
                                                busyReq.Executed = true;
                                                // Triggers the reset of ActiveRequestId after the
                                                // loop, which the binary Request watches for.
                                                cleanBuffer = true;
                                                stopError += $" for request '{busyReq.Topic}', Id = {busyReq.Id}";
                                            }
                                            else
                                            {
                                                BufferAdd(receipt, Bool.True);
                                                stopError += $" and stored in {ReceiveBuffer}";
                                            }
                                            MessageAdd(handling + " " +  stopError, method, request);
                                            break;
                                        }
                                        else if(validated.No)
                                        {
                                            stopError = "Received invalid/incomplete response -> continue reading";
                                            MessageAdd(handling + " " + stopError, method, request);
                                        }
                                        else if(validated.Virgin)
                                        {
                                            stopError = $"This should never happen: validation returned no result ({validated.Value})";
                                            ErrorsAdd(stopError, method, request);
                                        }
                                    }
                                    else
                                    {
                                        // Unsolicited data is queued per chunk as Undefined, and
                                        // receipt is cleared so each record holds only its own
                                        // chunk. A failed enqueue ends the loop.
                                        if(!BufferAdd(receipt, Bool.Undefined))
                                        {
                                            stopError = "Failed to transfer data received to 'ReceiveBuffer'";
                                            ErrorsAdd(stopError, method, request);
                                            break;
                                        }
                                        receipt.Clear();
                                    }
                                    // The retry count only tracks consecutive empty polls, so any
                                    // successful read restarts it.
                                    noDataRetries = 0;
                                }
                                else
                                {
                                    // Zero bytes read despite a positive count stops the loop
                                    // through StopReceiving.
                                    stopError = $"Read failed although {nameof(available)}={available} -> set {StopReceiving}={StopReceiving}";
                                    ErrorsAdd(stopError, method, request);
                                    StopReceiving = true;
                                }
                            }
                            else
                            {
                                // With MaxReadRetries = 3, empty polls 1 and 2 sleep
                                // SleepBeforeReadAgain ms, and poll 3 logs instead. The loop
                                // condition then ends reading unless bytes arrived meanwhile. With
                                // 0, reading ends after the first empty poll, and a negative value
                                // keeps polling until StopReceiving or shutdown.
                                noDataRetries++;
                                if(0 < MaxReadRetries && !(MaxReadRetries > noDataRetries))
                                {
                                    stopError = $"Finish reading from port after trying {noDataRetries} times in vain to receive data";
                                    ErrorsAdd(stopError, method, request);
                                }
                                else if(0 < SleepBeforeReadAgain)
                                    Thread.Sleep(SleepBeforeReadAgain);
                            }
                            // Re-read after each pass, because more bytes may have arrived during
                            // a read or a sleep.
                            available = port.BytesToRead;
                            Receiving = !ShutdownActive && !StopReceiving 
                            && ( 0 < available || MaxReadRetries < 0 || noDataRetries < MaxReadRetries);
                        }
                        while(Receiving);

                        // Suffix for the log entry saying why reading ended.
                        stopped = "";
                        if(StopReceiving)
                            stopped += ", stopped because StopReceiving is TRUE";
                        if(ShutdownActive)
                            stopped += ", ShutdownActive is TRUE";
                        if(0 < receivedSum)
                        {
                            string info = $"Received {receivedSum} byte{(1 != receivedSum ? "s" : "")}";
                            byte[] output = null;
                            // For a request that was executed and expects a response, its input is
                            // logged next to the received-byte count.
                            if(null != busyReq && busyReq.Executed && !busyReq.NoResponse)
                            {
                                output = (busyReq as Request<byte[]>).Input;
                            }
                            LogCommunication?.Invoke(true, output, 0, output?.Length ?? 0, info + stopped);
                        }
                        else
                        {
                            LogCommunication?.Invoke(true, null, 0, 0, "Received nothing" + stopped);
                        }
                        if(isRequest)
                        {
                            // A request marked NoResponse that was not executed during the loop
                            // still gets whatever was accumulated, possibly nothing, with
                            // validation Undefined; otherwise the bytes are queued.
                            if(null != busyReq && !busyReq.Executed && busyReq.NoResponse)
                            {
                                var reasons = new List<string>();
                                stopError = "STOP - ";
                                if(ShutdownActive)
                                    reasons.Add("Shutdown");
                                if(StopReceiving)
                                    reasons.Add("StopReceiving");
                                if(0 == available)
                                    reasons.Add("(0 == available)");
                                if(!(MaxReadRetries > noDataRetries))
                                    reasons.Add("MaxReadRetries");
                                stopError += string.Join(", ", reasons);
                                stopError += $" : received {receipt.Count} byte{(1 != receipt.Count ? "s" : "")}";
                                if(busyReq?.Take(receipt) ?? false)
                                {
                                    busyReq.Validated = Bool.Undefined;
                                    busyReq.Executed = true;
                                    cleanBuffer = true;
                                    stopError += $" for request '{busyReq.Topic}', Id = {busyReq.Id}";
                                }
                                else
                                {
                                    BufferAdd(receipt, Bool.True);
                                    stopError += $" and stored in {ReceiveBuffer}";
                                }
                                MessageAdd(handling + " " +  stopError, method, request);
                            }
                        }
                        else
                        {
                            busyReq?.Take(receipt);
                            stopError = $"Received unvalidated response of {receivedSum} byte{(1 != receivedSum ? "s" : "")}";
                            MessageAdd(handling + " " +  stopError, method, request);
                        }
                    }
                    else
                    {
                        // Reached when the sender was rejected or the event fired with no bytes to
                        // read.
                        stopError = "COM port handler called, but ";
                        if(null == port)
                            stopError += "cannot handle it, because port is NULL.";
                        else
                            stopError += "no data available to read on port " + port.PortName + ".";
                        ErrorsAdd(stopError, method, request);
                    }
                }
                else
                {
                    // Another invocation holds the claim; this one leaves without reading, and it
                    // neither clears the claim nor sets the signal.
                    stopError = "ReceivingThread is not NULL, what means there is another thread reading from this port.";
                    ErrorsAdd(stopError, method, request);
                }
            }
            catch(Exception exc)
            {
                ErrorsAdd(exc, System.Reflection.MethodBase.GetCurrentMethod(), request);
            }
            // Runs after the catch as well, so a request that already took its data is released as
            // active even if a later step threw.
            if(cleanBuffer)
                ActiveRequestId = Peripheral.INVALID_REQUEST_ID;
            // ReceivingThread is cleared before SignalResponse is set. A requester woken by the
            // signal then already sees that no reader is active. The handler holding the reader
            // claim sets the signal on every exit path, errors included, so a waiting Request is
            // never left blocked until its timeout just because the handler failed.
            if(current == ReceivingThread)
            {
                ReceivingThread = null;
                SignalResponse?.Set();
            }
            // Logged on every exit, including the early ones.
            MessageAdd(handling + " Finished reading incoming data", method, request);
        }
        /// <summary>
        /// A null array yields false without an error entry.
        /// </summary>
        protected bool Send(byte[] output, string topic)
        {
            return null != output? Send(output, 0, output.Length, topic) : false;
        }
        /// <summary>
        /// Writes count bytes starting at offset, as SerialPort.Write does. It requires an open
        /// port, a non-null array and 0 &lt;= offset &lt; count, so a count of 0 is rejected. A
        /// write exceeding WriteTimeout throws TimeoutException, which is logged, and false is
        /// returned. Traffic is logged only after a successful write.
        /// </summary>
        protected bool Send(byte[] output, int offset, int count, string hint)
        {
            bool OK = false;
            try
            {
                if((Serial?.IsOpen ?? false) && output != null && 0 <= offset && offset < count)
                {
                    Serial.Write( output, offset, count);
                    LogCommunication?.Invoke(false, output, offset, count, hint);
                    OK = true;
                }
                else
                {   
                    string gotcha = "no details";
                    System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
                    string infos = "output=[" + output?.ToHex(" ") + "]";
                    infos += ", hint='" + hint + "'";
                    if(null == Serial)
                        gotcha = "Serial(=NULL) has not been initialized";
                    else if(null == output)
                        gotcha = "output is NULL";
                    else
                        gotcha = "Serial is not open";
                    ErrorsAdd(gotcha, method, infos);
                }
            }
            catch(Exception e)
            {
                string infos = "output=[" + output?.ToHex(" ") + "]";
                infos += ", hint='" + hint + "'";
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            return OK;
        }
        /// <summary>
        /// The request's own Validate comes first. Only when it gives a Virgin result does the
        /// check fall back to IsValidBinary on the raw bytes, then IsValidText on their ASCII text,
        /// and otherwise Undefined. Null or empty data returns Void and logs nothing.
        /// </summary>
        protected Bool IsValid(List<byte> data, RequestBase request)
        {
            Bool valid = Bool.Void;
            if(0 < data?.Count)
            {
                Bool requestValid = request?.Validate(data) ?? Bool.Void;
                string evt;
                if(requestValid.Virgin)
                {
                    byte[] serialData = data.ToArray();
                    if(null != IsValidBinary)
                    {
                        valid = IsValidBinary(serialData) ? Bool.True : Bool.False;
                        evt = $"IsValidBinary([{serialData.ToHex(" ")}])";
                    }
                    else if(null != IsValidText)
                    {
                        string text = Encoding.ASCII.GetString(serialData);
                        valid = IsValidText(text) ? Bool.True : Bool.False;
                        evt = $"IsValidText('{text}')";
                    }
                    else
                    {
                        valid = Bool.Undefined;
                        evt = $"No validation for [{serialData.ToHex(" ")}]";
                    }
                }
                else
                {
                    valid = requestValid;
                    evt = "Request validated data";
                }
                string infos = $"{nameof(data)}[{data?.Count} items]";
                infos += $"request='{request?.Topic}'";
                evt += String.Format(" -> {0}={1}", "result", valid.Value);
                MessageAdd(evt, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            return valid;
        }
        /// <summary>
        /// Queues a snapshot of buffer, since ToArray copies the bytes; clearing the caller's list
        /// afterwards does not change the record. The queue is created lazily. If ConcurrencyGuard
        /// is not acquired within MaxInactivityTime, nothing is queued, false is returned, and no
        /// error is logged.
        /// </summary>
        protected bool BufferAdd(List<byte> buffer, Bool validated)
        {
            bool OK = false;
            bool isBusy = false;
            try
            {
                if(0 < buffer?.Count)
                {
                    if(null == ReceiveBuffer)
                        ReceiveBuffer = new Queue<DataRecord>();
                    isBusy = ConcurrencyGuard?.WaitOne(MaxInactivityTime, true) ?? false;
                    if(isBusy)
                    {
                        ReceiveBuffer.Enqueue(new DataRecord(buffer.ToArray(), validated));
                        OK = true;
                    }
                }
                else
                {
                    // Reached for both a null and an empty list.
                    string error = "buffer is NULL";
                    string infos = "buffer=[NULL]";
                    ErrorsAdd(error, System.Reflection.MethodBase.GetCurrentMethod(), infos);
                }
            }
            catch(Exception e)
            {
                string infos = "buffer=[" + buffer?.ToArray().ToHex(" ") + "]";
                ErrorsAdd(e, System.Reflection.MethodBase.GetCurrentMethod(), infos);
            }
            finally
            {
                if(isBusy)
                {
                    ConcurrencyGuard.ReleaseMutex(true);
                }
            }
            return OK;
        }
    }
}
