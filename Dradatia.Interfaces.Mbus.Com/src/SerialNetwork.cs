/*
 * Gives a TCP connection the same channel behaviour as the serial port classes. A background
 * thread polls the socket, gathers bytes into a shared queue and optionally strips echoes of sent
 * data. It then raises DataReceived through a hidden Form on the thread that created the object.
 * Write sends a message byte by byte or in one block, spacing the writes by timestamps kept in
 * shared timer variables, and raises DataSent the same way. The socket is connected and the poller
 * started inside the constructor, and readers take and clear the queue with ReadExistingAsBytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace Dradatia.Interfaces.Mbus.Com
{
    public class SerialNetwork : ICommChannel, IDisposable
    {
        /// <summary>
        /// Hidden Form whose handle ties event delivery to the constructing thread; posts made with
        /// BeginInvoke only run once that thread pumps Windows messages.
        /// </summary>
        private Form _Sync;

        private TcpClient Client { get; }
        private bool AbortWorkerThread { get; set; }

        public string Server { get; private set; }
        public short Port { get; private set; }
        /// <summary>
        /// Splits "host:port" at ':', so "meter:4001" gives server "meter" and port 4001. Text
        /// without a colon throws IndexOutOfRangeException, and a port above 32767 does not fit in
        /// short, so short.Parse throws.
        /// </summary>
        public SerialNetwork(string serverPort) : this(serverPort.Split(':')[0], short.Parse(serverPort.Split(':')[1])) { }

        #region PrivateFields
        private synchronisedTimerVariables _TimerVariables = new synchronisedTimerVariables();
        private BidirectionalByteLogger _CommLogger = new BidirectionalByteLogger();

        /// <summary>
        /// Tick of the last DataReceived raised; it is written on the Form's thread and read by the
        /// poller.
        /// </summary>
        private long _intTimeWhenLastDataReceivedEvent = TickCounter.GetTicks();

        private int _intTimeThresholdBeforeSendingDataReceivedEvent = 100;
        /// <summary>
        /// Received bytes waiting to be read, shared by the poller, suppressEcho and
        /// ReadExistingAsBytes under a lock on the queue itself.
        /// </summary>
        private Queue<byte> _messagePump = new Queue<byte>(2000);

        /// <summary>
        /// Bytes written while echo suppression is on, kept in send order for matching against the
        /// start of the received queue.
        /// </summary>
        private Queue<byte> _EchoLogger = new Queue<byte>();
        private Thread _thrPollingReader = null;

        #endregion

        public int MaxTimeToWaitBeforeSendingDataReceivedEvent { get; set; } = 100;

        public int MaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent { get; set; } = 15;

        public long MinimalTimeBeforeResponding { get; set; } = 300;

        public enuSuppressEcho SuppressEcho { get; set; } = enuSuppressEcho.OFF;

        public long MinimalTimeBeforeNewMessageSending { get; set; } = 0;

        public long MinimalTimeBeforeNewCharacterSending { get; set; } = 35;

        public SerialNetwork(string server, short port)
        {
            Server = server;
            Port = port;
            _Sync = new Form();
            // Reading Handle forces the window handle to be created on this thread, which the
            // later BeginInvoke calls require.
            var c = _Sync.Handle;
            if (!_Sync.IsHandleCreated)
                throw new Exception("_Sync-Object Handle could not be created.");

            // This TcpClient constructor connects at once, so an unreachable server throws here
            // and no poller is started.
            Client = new TcpClient(Server, Port);
            EnablePollingReader();
        }

        private void EnablePollingReader()
        {
            // Only one poller runs per instance. Dispose and the poller's own exception handler
            // clear the field so that Open can start a new one.
            if (_thrPollingReader != null) throw new ApplicationException("Listener Loop already running");
            AbortWorkerThread = false;
            var Thread = new Thread(new ThreadStart(PollingReader));
            Thread.Name = string.Format("SerialNetworkPoller of {0} ({1})", System.Threading.Thread.CurrentThread.Name, Thread.ManagedThreadId);
            Thread.IsBackground = true;
            Thread.Priority = System.Threading.ThreadPriority.AboveNormal;
            _thrPollingReader = Thread;
            Thread.Start();
            System.Threading.Thread.Sleep(1);
        }

        private void PollingReader()
        {
            var messagePumpSize = 0;
            var bufferSize = 1024;
            var bufferProcessed = 0;
            NetworkStream ns = null;
            try
            {
                Console.WriteLine("!!! '{0}' started.", System.Threading.Thread.CurrentThread.Name);
                // Each pass works only while the client is connected. It reads everything
                // available and runs echo suppression. It raises DataReceived if the pass brought
                // new bytes and something is still queued, then sleeps 20 ms.
                while (!AbortWorkerThread)
                {
                    if (Client.Connected)
                    {
                        if (ns == null)
                        {
                            // The stream is fetched once and reused for the life of this thread.
                            ns = Client.GetStream();
                        }
                        var newBytes = 0;
                        if (ns.DataAvailable)
                        {
                            do
                            {
                                if (bufferSize > 0)
                                {
                                    byte[] buffer = new byte[bufferSize];
                                    // Reads at most 1024 bytes; any shorter read only writes the
                                    // debug line below.
                                    bufferProcessed = ns.Read(buffer, 0, bufferSize);
                                    if (bufferSize > bufferProcessed) System.Diagnostics.Debug.WriteLine("Strange behaviour");
                                    newBytes += bufferProcessed;

                                    _TimerVariables.resetLastCharacterReceivedTimer();
                                    lock (_messagePump)
                                    {
                                        for (int pos = 0; pos < bufferProcessed; pos++)
                                        {
                                            _messagePump.Enqueue(buffer[pos]);
                                            if (this.LoggingEnabled) _CommLogger.LogReveivedByte(buffer[pos], _TimerVariables.TimeWhenLastCharacterReceived);
                                        }
                                    }

                                    // If more than _intTimeThresholdBeforeSendingDataReceivedEvent
                                    // (100) ticks have passed since the last DataReceived,
                                    // gathering stops after this chunk so the event goes out at
                                    // once.
                                    if (TickCounter.GetTicks() - _intTimeWhenLastDataReceivedEvent > _intTimeThresholdBeforeSendingDataReceivedEvent)
                                    {
                                        break;
                                    }
                                }
                                // Waiting 15 (by default) between reads lets bytes that arrive in
                                // quick succession go out in one event.
                                Thread.Sleep(MaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent);
                            } while (ns.DataAvailable);
                        }

                        // suppressEcho runs while this lock is held and may dequeue from
                        // _messagePump; it takes the _EchoLogger lock second.
                        lock (_messagePump)
                        {
                            if (_messagePump.Count > 0)
                                if (SuppressEcho != enuSuppressEcho.OFF)
                                    suppressEcho();

                            messagePumpSize = _messagePump.Count;
                        }

                        // A pass that only brought echo, with nothing else queued, raises no event
                        // and adds nothing to BytesReceived.
                        if (messagePumpSize > 0 && newBytes > 0)
                        {

                            // Only the bytes read from the socket in this pass are counted.
                            if (this.ByteCountingEnabled) BytesReceived += newBytes;

                            byte[] receivedData;
                            lock (_messagePump)
                            {
                                // The event carries everything still queued, including bytes
                                // already reported but not yet taken with ReadExistingAsBytes,
                                // because ToArray does not clear the queue.
                                receivedData = _messagePump.ToArray();
                            }
                            OnDataReceived(this, new DataEventArgs(receivedData));
                        }
                    }
                    Thread.Sleep(20);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("!!! {0} quit because of Exception: \r\n\r\n{1}", System.Threading.Thread.CurrentThread.Name, e.Message);
                // Clearing the field lets Open start a new poller after a failure.
                if (_thrPollingReader == System.Threading.Thread.CurrentThread) _thrPollingReader = null;
            }
        }

        private void OnDataReceived(object sender, DataEventArgs e)
        {
            // Called from the poller, this posts itself to the Form's thread and returns at once,
            // so subscribers run on the thread that created the object.
            if (_Sync.InvokeRequired)
                _Sync.BeginInvoke(new SerialPortDataTransmittedEventHandler(OnDataReceived), new object[2] { sender, e });
            else
            {
                _intTimeWhenLastDataReceivedEvent = TickCounter.GetTicks();

                DataReceived?.Invoke(sender, e);
            }
        }

        protected void OnDataSent(object sender, DataEventArgs e)
        {
            if (_Sync.InvokeRequired)
                _Sync.BeginInvoke(new SerialPortDataTransmittedEventHandler(OnDataSent), new object[2] { sender, e });
            else
            {
                DataSent?.Invoke(sender, e);
            }
        }

        public bool ByteCountingEnabled { get; set; }
        /// <summary>
        /// Compares the sent-byte queue with the start of the received queue. If sent 10 5B 16
        /// meets received 10 5B 16 E5, three bytes match and leave both queues, and E5 stays. If
        /// only 10 5B arrived, two are removed and 16 waits for the next pass. In AUTO mode a
        /// mismatch empties the echo queue and removes nothing. In other non-OFF modes the matched
        /// prefix is still removed.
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

                if ((pos < lengthArray) && (SuppressEcho == enuSuppressEcho.AUTO))
                {
                    _EchoLogger.Clear();
                    isMessageForeign = true;
                }

                if ((SuppressEcho != enuSuppressEcho.OFF) & (!isMessageForeign))
                {
                    for (int i = 0; i < pos; i++)
                    {
                        _EchoLogger.Dequeue();
                        _messagePump.Dequeue();
                    }
                }
            }
        }


        public void Dispose()
        {
            // The poller sees the flag within one pass. Join waits at most 500 ms, then the client
            // is closed and the call sleeps another 500 ms.
            AbortWorkerThread = true;
            if (_thrPollingReader != null) _thrPollingReader.Join(500);
            _thrPollingReader = null;
            Client?.Close();
            Thread.Sleep(500);
        }

        public bool AutoResetSendTimers { get; set; }

        public int BaudRate { get; set; }

        public long BytesReceived { get; private set; }

        public enuConnectionState ConnectionState
        {
            get;
        }

        public enuCommDeviceType CommDeviceType
        {
            get;
        }

        public System.Boolean IsOpen { get => Client.Connected; }

        public Boolean LoggingEnabled { get; set; }

        public string ChannelName { get; set; }

        public enuParity Parity { get; set; }

        public string ReadExistingAsString()
        {
            return System.Text.Encoding.UTF8.GetString(ReadExistingAsBytes());
        }

        /// <summary>
        /// Takes and clears the whole queue in one locked step, so bytes that arrive meanwhile stay
        /// for the next call. An empty queue yields an empty array.
        /// </summary>
        public byte[] ReadExistingAsBytes()
        {
            byte[] data;
            lock (_messagePump)
            {
                data = _messagePump.ToArray();
                _messagePump.Clear();
            }
            return data;
        }

        protected void WaitForMinimalResponseTime()
        {
            // Measures ticks since the last received byte; any shortfall against
            // MinimalTimeBeforeResponding is slept as milliseconds, so 120 elapsed against 300
            // sleeps 180 ms.
            long respondTimeLeft = TickCounter.GetTicks() - _TimerVariables.TimeWhenLastCharacterReceived;
            if (respondTimeLeft < MinimalTimeBeforeResponding)
            {
                Thread.Sleep((int)(MinimalTimeBeforeResponding - respondTimeLeft));
            }
        }

        protected void WaitForMinimalNewSendTime()
        {
            long respondTimeLeft = TickCounter.GetTicks() - _TimerVariables.TimeWhenLastMessageSent;
            if (respondTimeLeft < MinimalTimeBeforeNewMessageSending)
            {
                Thread.Sleep((int)(MinimalTimeBeforeNewMessageSending - respondTimeLeft));
            }
        }

        public bool MessageBlockWriteMode { get; set; }

        protected void WaitForMinimalNewCharacterSendTime()
        {
            // Gap since the last sent character, 35 by default; it is checked before every byte in
            // byte mode.
            long respondTimeLeft = TickCounter.GetTicks() - _TimerVariables.TimeWhenLastCharacterSent;
            if (respondTimeLeft < MinimalTimeBeforeNewCharacterSending)
            {
                Thread.Sleep((int)(MinimalTimeBeforeNewCharacterSending - respondTimeLeft));
            }
        }

        public void Write(iMessage msg)
        {
            byte[] data = msg.ToBytes();

            if (SuppressEcho != enuSuppressEcho.OFF)
            {
                // Queued before any waiting or sending, so an echo that arrives while later bytes
                // are still going out can already be matched.
                lock (_EchoLogger)
                {
                    foreach (var b in data)
                        _EchoLogger.Enqueue(b);
                }
            }

            WaitForMinimalResponseTime();
            WaitForMinimalNewSendTime();

            if (MessageBlockWriteMode)
            {
                // The body runs once: it writes the whole array and then moves pos past the end.
                for (int pos = 0; pos < data.Length; pos++)
                {
                    WaitForMinimalNewCharacterSendTime();
                    Client?.GetStream()?.Write(data, pos, data.Length);

                    long currentTimeTick = 0;
                    // With AutoResetSendTimers off the sent timers are not reset here. The gap
                    // waits then measure from an older stamp, and the log uses the current tick.
                    if (AutoResetSendTimers)
                    {
                        _TimerVariables.resetLastCharacterSentTimer();
                        currentTimeTick = _TimerVariables.TimeWhenLastCharacterSent;
                    }
                    else
                    {
                        currentTimeTick = TickCounter.GetTicks();
                    }

                    if (this.LoggingEnabled) _CommLogger.LogSentBytes(data, currentTimeTick);
                    if (this.ByteCountingEnabled) BytesSent += data.Length;
                    pos += data.Length;
                }
            }
            else
            {
                for (int pos = 0; pos < data.Length; pos++)
                {
                    WaitForMinimalNewCharacterSendTime();
                    // In byte mode each byte is one socket write after its own gap wait. With auto
                    // reset on and a gap of 35, three bytes span at least 70 ms.
                    Client?.GetStream()?.Write(data, pos, 1);

                    long currentTimeTick = 0;
                    if (AutoResetSendTimers)
                    {
                        _TimerVariables.resetLastCharacterSentTimer();
                        currentTimeTick = _TimerVariables.TimeWhenLastCharacterSent;
                    }
                    else
                    {
                        currentTimeTick = TickCounter.GetTicks();
                    }

                    if (this.LoggingEnabled) _CommLogger.LogSentByte(data[pos], currentTimeTick);
                    if (ByteCountingEnabled) BytesSent++;
                }
            }


            if (AutoResetSendTimers)
            {
                // Stamps the end of this message for WaitForMinimalNewSendTime on the next Write.
                _TimerVariables.resetLastMessageSentTimer();
            }

            OnDataSent(this, new DataEventArgs(data));
        }

        public long BytesSent { get; private set; }

        public void Open()
        {
            try
            {
                // Connect and poller-start failures are written to the console and not rethrown,
                // so callers learn the outcome from IsOpen.
                if (!Client.Connected)
                {
                    Client.Connect(Server, Port);
                }

                if (_thrPollingReader == null)
                {
                    EnablePollingReader();
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("SerialNetwork.Open: Exception - {0}", e.Message);
            }
        }

        public void Close()
        {
            // Only the client is closed; the poller keeps running and idles while Connected is
            // false.
            Client?.Close();
        }

        public void SaveCommLog(String path)
        {
            _CommLogger.SaveToFile(path);
        }

        public event EventHandler<DataEventArgs> DataReceived;
        public event EventHandler<DataEventArgs> DataSent;
        public event EventHandler<ErrorReceivedEventArgs> ErrorReceived;
        public event EventHandler<PinChangedEventArgs> PinChanged;
        public event EventHandler<ConnectionStateChangingEventArgs> ConnectionStateChanging;
    }
}
