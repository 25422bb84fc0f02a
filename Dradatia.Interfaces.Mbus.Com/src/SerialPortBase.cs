/*
 * Abstract base for serial channels built on System.IO.Ports.SerialPort. Every constructor runs
 * init, which creates a hidden Form on the calling thread and starts a background poller before
 * the port is opened. Once the port is open, the poller drains it into a shared byte queue, strips
 * echoes of sent bytes when asked, and raises DataReceived through the Form. Write spaces bytes
 * and messages by the configured gaps using shared timer variables, logs and counts them, and
 * raises DataSent the same way. Readers take and clear the queue with ReadExistingAsBytes.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.Windows.Forms;
using System.Collections.Generic;
using Dradatia.Interfaces.Mbus.Com;

namespace Dradatia.Interfaces.Mbus.Com
{
    public abstract class SerialPortBase : ICommChannel, IDisposable
    {
        // The main control for communicating through the RS-232 port
        protected SerialPort _SerialPort;
        /// <summary>
        /// Hidden Form used only for its handle. BeginInvoke on it moves event raising to the
        /// thread that constructed this object, which must pump Windows messages for the events to
        /// arrive.
        /// </summary>
        private Form _Sync;

        // Events we want to give the user access to
        private EventHandler<ErrorReceivedEventArgs> _ErrorReceived;
        private EventHandler<PinChangedEventArgs> _PinChanged;
        private EventHandler<DataEventArgs> _DataReceived;
        private EventHandler<DataEventArgs> _DataSent;
        private EventHandler<ConnectionStateChangingEventArgs> _ConnectionStateChanging;

        public abstract enuConnectionState ConnectionState
        {
            get;
        }

        /// <summary>
        /// Explicit ICommChannel view of Parity that maps each enuParity value to the SerialPort
        /// value of the same name; any value outside the five cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        enuParity ICommChannel.Parity
        {
            get
            {
                switch (this.Parity)
                {
                    case System.IO.Ports.Parity.None:
                        return enuParity.None;
                    case System.IO.Ports.Parity.Odd:
                        return enuParity.Odd;
                    case System.IO.Ports.Parity.Even:
                        return enuParity.Even;
                    case System.IO.Ports.Parity.Mark:
                        return enuParity.Mark;
                    case System.IO.Ports.Parity.Space:
                        return enuParity.Space;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                switch (value)
                {
                    case enuParity.Even:
                        this.Parity = System.IO.Ports.Parity.Even;
                        break;
                    case enuParity.Odd:
                        this.Parity = System.IO.Ports.Parity.Odd;
                        break;
                    case enuParity.None:
                        this.Parity = System.IO.Ports.Parity.None;
                        break;
                    case enuParity.Space:
                        this.Parity = System.IO.Ports.Parity.Space;
                        break;
                    case enuParity.Mark:
                        this.Parity = System.IO.Ports.Parity.Mark;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value", value, null);
                }
            }
        }
        public bool MessageBlockWriteMode { get; set; }

        #region Events

        #region "Propertys"

        /// <summary>
        /// Both read from the byte logger, which this class fills only while LoggingEnabled is
        /// true.
        /// </summary>
        public string getLastSendSequenceString
        {
            get { return _CommLogger.getLastSendSequenceString(); }
        }

        public string getLastResponseSequenceString
        {
            get { return _CommLogger.getLastResponseSequenceString(); }
        }

        /// <summary>
        /// Counted only while ByteCountingEnabled is true, which it is from the start.
        /// </summary>
        public long BytesReceived
        {
            get { return _lngBytesReceived; }
        }

        public long BytesSent
        {
            get { return _lngBytesSent; }
        }

        public bool LoggingEnabled
        {
            get { return _blnLoggingEnabled; }
            set { _blnLoggingEnabled = value; }
        }

        public bool ByteCountingEnabled
        {
            get { return _blnByteCountingEnabled; }
            set { _blnByteCountingEnabled = value; }
        }

        public bool AutoResetSendTimers
        {
            get { return _blnAutoResetSendTimers; }
            set { _blnAutoResetSendTimers = value; }
        }

        public enuSuppressEcho SuppressEcho
        {
            get { return _SuppressEcho; }
            set { _SuppressEcho = value; }
        }

        public long MinimalTimeBeforeResponding
        {
            get { return _lngMinimalTimeBeforeResponding; }
            set { _lngMinimalTimeBeforeResponding = value; }
        }

        public long MinimalTimeBeforeNewMessageSending
        {
            get { return _lngMinimalTimeBeforeNewMessageSending; }
            set { _lngMinimalTimeBeforeNewMessageSending = value; }
        }

        public long MinimalTimeBeforeNewCharacterSending
        {
            get { return _lngMinimalTimeBeforeNewCharacterSending; }
            set { _lngMinimalTimeBeforeNewCharacterSending = value; }
        }

        #endregion

        // Event handler for an Error event
        public event EventHandler<ErrorReceivedEventArgs> ErrorReceived
        {
            add { _ErrorReceived += value; }
            remove { _ErrorReceived -= value; }
        }

        // Event handler for a PinChange event
        public event EventHandler<PinChangedEventArgs> PinChanged
        {
            add { _PinChanged += value; }
            remove { _PinChanged -= value; }
        }

        // Event handler for a DataReceived event
        public event EventHandler<DataEventArgs> DataReceived
        {
            add { _DataReceived += value; }
            remove { _DataReceived -= value; }
        }

        // Event handler for a DataSent event
        public event EventHandler<DataEventArgs> DataSent
        {
            add { _DataSent += value; }
            remove { _DataSent -= value; }
        }

        // Add event handler for ConnectionStateChanging
        public event EventHandler<ConnectionStateChangingEventArgs> ConnectionStateChanging
        {
            add { _ConnectionStateChanging += value; }
            remove { _ConnectionStateChanging -= value; }
        }

        // When the port fires an serial error event, fire our event that passes it along
        private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            ErrorReceivedEventArgs Temp = new ErrorReceivedEventArgs();
            // SerialPort's error kind is passed on as enuError by its numeric value.
            Temp.EventType = (enuError)e.EventType;

            if (this._ErrorReceived != null)
                this._ErrorReceived(sender, Temp);
        }

        // When the port fires an pin changed event, fire our event that passes it along
        private void OnPinChanged(object sender, SerialPinChangedEventArgs e)
        {
            PinChangedEventArgs Temp = new PinChangedEventArgs();
            Temp.EventType = (enuPinChange)e.EventType;

            if (this._PinChanged != null)
                this._PinChanged(sender, Temp);
        }

        // Passes received data on to our subscribers on the thread of the synchronisation form
        private void OnDataReceived(object sender, DataEventArgs e)
        {
            // Called on the poller thread, this posts itself to the Form's thread and returns at
            // once. The second call raises the event and stamps the time that the poller compares
            // against its threshold.
            if (_Sync.InvokeRequired)
                _Sync.BeginInvoke(new SerialPortDataTransmittedEventHandler(OnDataReceived), new object[2] { sender, e });
            else
            {
                _intTimeWhenLastDataReceivedEvent = TickCounter.GetTicks();

                if (this._DataReceived != null) this._DataReceived(sender, e);
            }
        }

        public virtual enuCommDeviceType CommDeviceType
        {
            get { return enuCommDeviceType.ComPort; }
        }

        /// <summary>
        /// Uses the same marshalling as OnDataReceived, so DataSent is raised on the Form's thread
        /// after Write has finished writing.
        /// </summary>
        protected void OnDataSent(object sender, DataEventArgs e)
        {
            if (_Sync.InvokeRequired)
                _Sync.BeginInvoke(new SerialPortDataTransmittedEventHandler(OnDataSent), new object[2] { sender, e });
            else
            {
                if (this._DataSent != null) this._DataSent(sender, e);
            }

        }

        #endregion

        #region "Private Fields"
        /// <summary>
        /// Shared timestamps of the last received character, last sent character and last sent
        /// message. The poller and Write update them, and the three wait methods read them.
        /// </summary>
        private synchronisedTimerVariables _TimerVariables = new synchronisedTimerVariables();
        private BidirectionalByteLogger _CommLogger = new BidirectionalByteLogger();

        private long _lngBytesReceived = 0;
        private long _lngBytesSent = 0;

        private bool _blnLoggingEnabled = false;
        private bool _blnByteCountingEnabled = true;

        /// <summary>
        /// Tick of the last DataReceived raised; it is set on the Form's thread and read by the
        /// poller.
        /// </summary>
        private long _intTimeWhenLastDataReceivedEvent = TickCounter.GetTicks();

        protected long _lngLastWritten = 0;

        /// <summary>
        /// Bytes written while echo suppression is on, kept in send order for matching against the
        /// start of the received queue.
        /// </summary>
        private Queue<byte> _EchoLogger = new Queue<byte>();
        private Thread _thrPollingReader = null;
        /// <summary>
        /// Starts true; enablePollingReader clears it, and Dispose sets it again to end the poller
        /// loop.
        /// </summary>
        private bool _abortWorkerThread = true;
        /// <summary>
        /// Received bytes not yet read, used by the poller, suppressEcho and ReadExistingAsBytes
        /// under a lock on the queue. When both locks are held, this one is taken before
        /// _EchoLogger.
        /// </summary>
        private Queue<byte> _messagePump = new Queue<byte>(2000);

        private bool _blnAutoResetSendTimers = false;

        private enuSuppressEcho _SuppressEcho = enuSuppressEcho.OFF;
        /// <summary>
        /// Default gaps in ticks: 300 after the last received byte before answering, none between
        /// messages, and 35 between sent characters.
        /// </summary>
        private long _lngMinimalTimeBeforeResponding = 300;
        private long _lngMinimalTimeBeforeNewMessageSending = 0;
        private long _lngMinimalTimeBeforeNewCharacterSending = 35;

        /// <summary>
        /// Pause between reads while gathering, and the age of the last DataReceived beyond which
        /// gathering stops early; both are exposed as the two MaxTime properties.
        /// </summary>
        private int _intMaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent = 15;
        private int _intTimeThresholdBeforeSendingDataReceivedEvent = 100;

        #endregion


        #region "Methods"

        // Initialize the serial port with user settings.
        protected SerialPortBase()
        {
            // Initialize the _SerialPort object
            _SerialPort = new SerialPort();

            init();
        }

        protected SerialPortBase(string portName)
        {
            // Initialize the _SerialPort object
            _SerialPort = new SerialPort(portName);

            init();
        }

        protected SerialPortBase(SerialPort port)
        {
            // Initialize the _SerialPort object
            _SerialPort = port;

            init();
        }

        public String ChannelName
        {
            get { return this._SerialPort.PortName; }
            set { this._SerialPort.PortName = value; }
        }

        private void init()
        {
            _Sync = new Form();
            // Touching Handle creates the window handle on this thread; without it InvokeRequired
            // stays false and the events could not be marshalled.
            var c = _Sync.Handle;
            if (!_Sync.IsHandleCreated)
                throw new Exception("_Sync-Object Handle could not be created.");

            // The poller starts before any port settings are made and idles until IsOpen becomes
            // true.
            this.enablePollingReader();

            // Configure the serial port with our user settings
            _SerialPort.WriteTimeout = 2000;
            
            // Port errors and pin changes are forwarded directly on the port's own event thread,
            // not through _Sync.
            _SerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(OnErrorReceived);
            _SerialPort.PinChanged += new SerialPinChangedEventHandler(OnPinChanged);
        }



        private void enablePollingReader()
        {
            // Only one poller runs per instance. Dispose and the poller's exception handler clear
            // the field so that Open can start another.
            if (_thrPollingReader != null) throw new ApplicationException("Listener Loop already running");
            //Create Thread for Listener
            Thread Thread = new Thread(new ThreadStart(this.PollingReader));
            this._abortWorkerThread = false;
            Thread.Name = String.Format("SerialPoller of {0} ({1})", System.Threading.Thread.CurrentThread.Name, Thread.ManagedThreadId);
            Thread.IsBackground = true;
            Thread.Priority = ThreadPriority.AboveNormal;
            this._thrPollingReader = Thread;
            Thread.Start();
            System.Threading.Thread.Sleep(1);//Start Thread to get the new name
        }

        #region "Open/Close"
        /// <summary>
        /// Gets whether the ComPort is open
        /// </summary>
        /// <value></value>
        public virtual bool IsOpen
        {
            get { return _SerialPort.IsOpen; }
        }

        public virtual int BaudRate
        {
            get { return _SerialPort.BaudRate; }
            set
            {
                try
                {
                    // Waits out the character gap since the last sent byte before the rate is
                    // changed.
                    WaitForMinimalNewCharacterSendTime();
                    _SerialPort.BaudRate = value;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
            }
        }

        public Parity Parity
        {
            get { return _SerialPort.Parity; }
            set { _SerialPort.Parity = value; }
        }

        public StopBits StopBits
        {
            get { return _SerialPort.StopBits; }
            set { _SerialPort.StopBits = value; }
        }

        public virtual void Open()
        {
            try
            {
                // Restarts the poller if Dispose removed it or it stopped on an exception.
                if (_thrPollingReader == null)
                {
                    enablePollingReader();
                }
                if (!_SerialPort.IsOpen)
                {
                    _SerialPort.Open();
                }
            }
            catch (Exception e)
            {
                // Failures are only written to the console; callers learn the outcome from IsOpen.
                Console.WriteLine("SerialPortBase.Open: Exception - {0}", e.Message);
            }
        }

        public virtual void Close()
        {
        }

        public virtual void Dispose()
        {
            // The poller sees the flag within one pass. Join waits up to 500 ms, then the port is
            // disposed and the call sleeps another 500 ms.
            _abortWorkerThread = true;
            if (_thrPollingReader != null) _thrPollingReader.Join(500);
            _thrPollingReader = null;
            if (_SerialPort != null) _SerialPort.Dispose();
            System.Threading.Thread.Sleep(500);
        }

        public Boolean DtrEnable
        {
            get { return _SerialPort.DtrEnable; }
            set { _SerialPort.DtrEnable = value; }
        }

        public Boolean RtsEnable
        {
            get { return _SerialPort.RtsEnable; }
            set { _SerialPort.RtsEnable = value; }
        }


        #endregion

        #region "write"
        public virtual void Write(iMessage msg)
        {
            byte[] data = msg.ToBytes();

            if (_SuppressEcho != enuSuppressEcho.OFF)
            {
                // Queued before any waiting or sending, so an echo that arrives while later bytes
                // are still going out can already be matched.
                lock (_EchoLogger)
                {
                    foreach (var b in data)
                        _EchoLogger.Enqueue(b);
                }
            }

            // Both waits run before the first byte: first the gap after the last received byte,
            // then the gap after the previous message.
            WaitForMinimalResponseTime();
            WaitForMinimalNewSendTime();

            if (MessageBlockWriteMode)
            {
                // The body runs once: it writes the whole array in one call and then moves pos
                // past the end.
                for (int pos = 0; pos < data.Length; pos++)
                {
                    WaitForMinimalNewCharacterSendTime();
                    _SerialPort.Write(data, pos, data.Length);

                    long currentTimeTick = 0;
                    // With AutoResetSendTimers off the sent timers are not reset here. Later gap
                    // waits then measure from an older stamp, and the log uses the current tick.
                    if (_blnAutoResetSendTimers)
                    {
                        _TimerVariables.resetLastCharacterSentTimer();
                        currentTimeTick = _TimerVariables.TimeWhenLastCharacterSent;
                    }
                    else
                    {
                        currentTimeTick = TickCounter.GetTicks();
                    }

                    if (_blnLoggingEnabled) _CommLogger.LogSentBytes(data, currentTimeTick);
                    if (_blnByteCountingEnabled) _lngBytesSent += data.Length;
                    pos += data.Length;
                }
            }
            else
            {
                for (int pos = 0; pos < data.Length; pos++)
                {
                    // In byte mode each byte waits for the character gap. With auto reset on and a
                    // gap of 35, three bytes span at least 70 ms from first to last.
                    WaitForMinimalNewCharacterSendTime();
                    _SerialPort.Write(data, pos, 1);

                    long currentTimeTick = 0;
                    if (_blnAutoResetSendTimers)
                    {
                        _TimerVariables.resetLastCharacterSentTimer();
                        currentTimeTick = _TimerVariables.TimeWhenLastCharacterSent;
                    }
                    else
                    {
                        currentTimeTick = TickCounter.GetTicks();
                    }

                    if (_blnLoggingEnabled) _CommLogger.LogSentByte(data[pos], currentTimeTick);
                    if (_blnByteCountingEnabled) _lngBytesSent += 1;
                }
            }


            if (_blnAutoResetSendTimers)
            {
                // Stamps the end of this message for WaitForMinimalNewSendTime on the next call.
                _TimerVariables.resetLastMessageSentTimer();
            }

            OnDataSent(this, new DataEventArgs(data));
        }

        protected void WaitForMinimalNewCharacterSendTime()
        {
            // Counts ticks since the last sent character and sleeps any shortfall as milliseconds,
            // so 10 elapsed against 35 sleeps 25 ms.
            long respondTimeLeft = TickCounter.GetTicks() - _TimerVariables.TimeWhenLastCharacterSent;
            if (respondTimeLeft < _lngMinimalTimeBeforeNewCharacterSending)
            {
                Thread.Sleep((int)(_lngMinimalTimeBeforeNewCharacterSending - respondTimeLeft));
            }
        }

        protected void WaitForMinimalNewSendTime()
        {
            long respondTimeLeft = TickCounter.GetTicks() - _TimerVariables.TimeWhenLastMessageSent;
            if (respondTimeLeft < _lngMinimalTimeBeforeNewMessageSending)
            {
                Thread.Sleep((int)(_lngMinimalTimeBeforeNewMessageSending - respondTimeLeft));
            }
        }

        protected void WaitForMinimalResponseTime()
        {
            // With the default of 300, an answer written 120 ticks after the last received byte
            // first sleeps 180 ms.
            long respondTimeLeft = TickCounter.GetTicks() - _TimerVariables.TimeWhenLastCharacterReceived;
            if (respondTimeLeft < _lngMinimalTimeBeforeResponding)
            {
                Thread.Sleep((int)(_lngMinimalTimeBeforeResponding - respondTimeLeft));
            }
        }

        #endregion

        #region "receive"
        public virtual byte[] ReadExistingAsBytes()
        {
            byte[] data;
            lock (_messagePump)
            {
                // Taking and clearing happen under one lock, so bytes that arrive meanwhile stay
                // for the next call. An empty queue yields an empty array.
                data = _messagePump.ToArray();
                _messagePump.Clear();
            }
            return data;
        }

        public virtual string ReadExistingAsString()
        {
            return Encoding.UTF8.GetString(ReadExistingAsBytes());
        }

        public int MaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent
        {
            get { return _intMaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent; }
            set { _intMaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent = value; }
        }

        public int MaxTimeToWaitBeforeSendingDataReceivedEvent
        {
            get { return _intTimeThresholdBeforeSendingDataReceivedEvent; }
            set { _intTimeThresholdBeforeSendingDataReceivedEvent = value; }
        }

        // This method will be called when there is data waiting in the port's buffer
        // Non event driven reader (see http://blogs.msdn.com/bclteam/archive/2006/10/10/Why-Can_0027t-SerialPort.DataReceived-Just-Be-Simple_3F00_-_2200_One-Stop-Shopping_2200_-Serial-IO-versus-Events-_1320_Async-IO_2F00_Threads_1320_-Nagle_2700_s-Algorithm_1320_and-Other-Best-Practices-for-Serial_1320_.aspx)
        private void PollingReader()
        {
            int messagePumpSize = 0;
            int bufferSize = 0;
            int bufferProcessed = 0;
            try
            {
                Console.WriteLine("!!! '{0}' started.", System.Threading.Thread.CurrentThread.Name);

                // Each pass works only while the port is open. It gathers bytes, removes echo, and
                // raises DataReceived when the pass brought bytes and something is left, then
                // sleeps 20 ms.
                while (!_abortWorkerThread)
                {
                    if (_SerialPort.IsOpen)
                    {
                        int newBytes = 0;
                        do
                        {
                            // Reads exactly what the port reports as waiting; a shorter read only
                            // writes the debug line.
                            bufferSize = _SerialPort.BytesToRead;
                            if (bufferSize > 0)
                            {
                                byte[] buffer = new byte[bufferSize];
                                bufferProcessed = _SerialPort.Read(buffer, 0, bufferSize);
                                if (bufferSize > bufferProcessed) System.Diagnostics.Debug.WriteLine("Strange behaviour");
                                newBytes += bufferProcessed;

                                _TimerVariables.resetLastCharacterReceivedTimer();
                                lock (_messagePump)
                                {
                                    for (int pos = 0; pos < bufferProcessed; pos++)
                                    {
                                        _messagePump.Enqueue(buffer[pos]);
                                        if (_blnLoggingEnabled) _CommLogger.LogReveivedByte(buffer[pos], _TimerVariables.TimeWhenLastCharacterReceived);
                                    }
                                }

                                // Once more than MaxTimeToWaitBeforeSendingDataReceivedEvent (100)
                                // has passed since the last event, gathering stops after this
                                // chunk so the event is not delayed further.
                                if (TickCounter.GetTicks() - _intTimeWhenLastDataReceivedEvent > _intTimeThresholdBeforeSendingDataReceivedEvent)
                                {
                                    break;
                                }
                            }
                            // The pause lets bytes that are still arriving join this pass; the
                            // loop repeats while the port has more to read.
                            Thread.Sleep(_intMaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent);
                        } while (_SerialPort.BytesToRead > 0);

                        lock (_messagePump)
                        {
                            // suppressEcho runs under this lock and may dequeue matched bytes from
                            // the queue.
                            if (_messagePump.Count > 0)
                                if (_SuppressEcho != enuSuppressEcho.OFF)
                                    suppressEcho();

                            messagePumpSize = _messagePump.Count;
                        }

                        // A pass that only brought echo, with nothing else queued, raises no event
                        // and adds nothing to BytesReceived.
                        if (messagePumpSize > 0 && newBytes > 0)
                        {

                            // Only the bytes read from the port in this pass are counted.
                            if (this._blnByteCountingEnabled) _lngBytesReceived += newBytes;

                            byte[] receivedData;
                            lock (_messagePump)
                            {
                                // The event carries the whole queue, including bytes already
                                // reported but not yet taken with ReadExistingAsBytes, because
                                // ToArray does not clear it.
                                receivedData = _messagePump.ToArray();
                            }
                            OnDataReceived(this, new DataEventArgs(receivedData));
                        }
                    }
                    Thread.Sleep(20);
                }
            }
            catch (Exception e)
            {
                // Any exception ends the poller; the thread field is cleared so Open restarts it.
                Console.WriteLine("!!! {0} quit because of Exception: \r\n\r\n{1}", System.Threading.Thread.CurrentThread.Name, e.Message);
                if (_thrPollingReader == System.Threading.Thread.CurrentThread) _thrPollingReader = null;
            }
        }

        /// <summary>
        /// Compares the sent-byte queue with the start of the received queue and removes the
        /// matching prefix from both. If sent 10 5B 16 meets received 10 5B 16 E5, three bytes
        /// leave both queues and E5 stays. If only 10 5B arrived, two are removed and 16 waits to
        /// match the next pass. An empty echo queue gives nothing to compare and removes nothing.
        /// </summary>
        private void suppressEcho()
        {
            lock (_EchoLogger)
            {
                byte[] echoArray = _EchoLogger.ToArray();
                byte[] receivedArray = _messagePump.ToArray();

                int lengthArray = Math.Min(echoArray.Length, receivedArray.Length);
                int pos;
                bool isMessageForeign = false;
                for (pos = 0; pos < lengthArray; pos++)
                {
                    if (echoArray[pos] != receivedArray[pos])
                    {
                        break;
                    }
                }

                // AUTO marks any mismatch as foreign data: the echo queue is dropped and nothing
                // is removed.
                if ((pos < lengthArray) && (_SuppressEcho == enuSuppressEcho.AUTO))
                {
                    _EchoLogger.Clear();
                    isMessageForeign = true;
                }

                // In the other non-OFF modes a mismatch still removes the matched prefix; received
                // 10 99 against sent 10 5B removes one byte from each queue.
                if ((_SuppressEcho != enuSuppressEcho.OFF) & (!isMessageForeign))
                {
                    for (int i = 0; i < pos; i++)
                    {
                        _EchoLogger.Dequeue();
                        _messagePump.Dequeue();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the byte size of the serial port.
        /// </summary>
        public int DataBits
        {
            get { return _SerialPort.DataBits; }
            set { _SerialPort.DataBits = value; }
        }

        public bool CtsHolding
        {
            get { return _SerialPort.CtsHolding; }
        }

        /// <summary>
        /// Gets a value indicating the state of the Carrier Detect signal for the current serial port.
        /// </summary>
        public bool CDHolding
        {
            get { return _SerialPort.CDHolding; }
        }

        public bool DiscardNull
        {
            get { return _SerialPort.DiscardNull; }
            set { _SerialPort.DiscardNull = value; }
        }

        public void saveCommLog(string Path)
        {
            _CommLogger.SaveToFile(Path);
        }

        public static long calculateMilisecondsRequiredToSendByte(int Baudrate, int Databit, int StartBit, int StopBit, int ParityBit)
        {
            // Bits per character times 1000, divided by the rate in integer division: 1+8+1+1 = 11
            // bits at 300 baud gives 11000/300 = 36 ms. A rate of 0 throws DivideByZeroException.
            return (1000 * (StartBit + Databit + ParityBit + StopBit)) / Baudrate;
        }
        #endregion

        #region ICommChannel Members


        public void SaveCommLog(String path)
        {
            // Interface entry point that writes the log through the same path as saveCommLog.
            saveCommLog(path);
        }

        #endregion
    }
}
