using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;

using System.Globalization;                 // NumberFormatInfo
using System.Text.RegularExpressions;       // Regex
using System.Threading;                     // Thread, Semaphore

using System.ComponentModel;                // BackgroundWorker

namespace SyvoVel
{
    /// <summary>
    /// the communication handling
    /// </summary>
    public class AmfloMAG
    {
        /// <summary>
        /// the device type this plugin is for
        /// </summary>
        internal static string DeviceTypeName = "AmfloMAG Basic/Smart";

        /// <summary>
        /// predefined error codes
        /// </summary>
        public enum EnumErrorCodes
        {
            /// <summary>
            /// reading data from the serial port
            /// </summary>
            SerialPort_Read = 100,
            /// <summary>
            /// writing data to the serial port
            /// </summary>
            SerialPort_Write = 101,
            /// <summary>
            /// stopping the flow chart
            /// </summary>
            FlowChart_Stop = 102
        }

        /// <summary>
        /// object to lock the serial port while accessing it
        /// </summary>
        internal static Semaphore SerialPortLock = new Semaphore(1, 1);

        /// <summary>
        /// object to lock the serial port while accessing it
        /// </summary>
        internal static Semaphore SerialReadLock = new Semaphore(1, 1);

        /// <summary>
        /// an index variable to be able to recognize SerialPort accesses
        /// </summary>
        static int SerialPortAccessIndex = 0;

        /// <summary>
        /// the GUI wrapper object
        /// </summary>
        AmfloMAG_GUI GUI { get; set; }

        /// <summary>
        /// text of last exception
        /// </summary>
        internal string LastError { get; set; }

        /// <summary>
        /// the used device's name
        /// </summary>
        internal string DeviceName { get; set; }

        /// <summary>
        /// the used serial port
        /// </summary>
        internal SerialPort MySerialPort;

        /// <summary>
        /// all data read from the serial port
        /// </summary>
        internal string SerialPortData
        {
            // If the lock is not taken within one second, the getter returns an empty string and
            // the setter drops the value, so callers can lose data under contention rather than
            // block.
            get
            {
                string value = "";
                if (SerialPortLock.WaitOne(1000))
                {
                    value = m_SerialPortData;
                    SerialPortLock.Release();
                }
                return value;
            }
            set
            {
                if (SerialPortLock.WaitOne(1000))
                {
                    m_SerialPortData = value;
                    SerialPortLock.Release();
                }
            }
        }

        /// <summary>
        /// the handlers registered with MySerialPort.DataReceived, which Mono never raises:
        /// PollSerialPort calls them while data wait in the port
        /// </summary>
        SerialDataReceivedEventHandler PollHandler;

        /// <summary>
        /// backing field for SerialPortData
        /// </summary>
        internal string m_SerialPortData = "";

        /// <summary>
        /// baudrate to be used
        /// </summary>
        internal int Baudrate { get; set; }

        /// <summary>
        /// the serial port in use
        /// </summary>
        internal string PortName { get; set; }
 
        /// <summary>
        /// the device's serial number
        /// </summary>
        internal uint SerialNumber { get; set; }

        /// <summary>
        /// the device's nominal diameter
        /// </summary>
        internal uint DN { get; set; }

        /// <summary>
        /// the device's gain value
        /// </summary>
        internal decimal Gain { get; set; }

        /// <summary>
        /// the device's offset value
        /// </summary>
        internal int Offset { get; set; }

        /// <summary>
        /// the device's pulse value
        /// </summary>
        internal uint PulseValue { get; set; }

        /// <summary>
        /// the device's cutoff value
        /// </summary>
        internal int Cutoff { get; set; }

        /// <summary>
        /// the device's version
        /// </summary>
        internal string Version { get; set; }

        /// <summary>
        /// the device's magic number
        /// </summary>
        internal string FredsMagicNumber { get; set; }

        /// <summary>
        /// the device's filter
        /// </summary>
        internal int Filter { get; set; }

        /// <summary>
        /// the device's flow direction
        /// </summary>
        internal bool FlowForeward { get; set; }

        /// <summary>
        /// possible modes to access the data
        /// </summary>
        public enum EnumAccessMode
        {
            /// <summary>
            /// no mode raised by a code yet (the start mode)
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// the normal mode allows read only
            /// </summary>
            Normal = 0,
            /// <summary>
            /// the service mode allows some data to be modified
            /// </summary>
            Service = 8,
            /// <summary>
            /// th admin mode allow access to all data
            /// </summary>
            Admin = 9
        }

        /// <summary>
        /// the active mode the data can be accessed with
        /// </summary>
        internal EnumAccessMode Mode { get; set; }

        /// <summary>
        /// the mode detected from the serial number
        /// </summary>
        internal EnumAccessMode ModeDetected { get; set; }

        /// <summary>
        /// is a USB Dongle plugged in?
        /// </summary>
        internal bool DonglePluggedIn { get; set; }

        /// <summary>
        /// possible items requestable from the device
        /// </summary>
        public enum EnumReadData
        {
            /// <summary>
            /// read the version string from the device
            /// </summary>
            DeviceVersion = 0,
            /// <summary>
            /// read the parameter data from the device
            /// </summary>
            DeviceParameter = 1,
            /// <summary>
            /// read the linearization data from the device
            /// </summary>
            LinearizationTable = 2,
            /// <summary>
            /// retrieve flow chart data from the device
            /// </summary>
            FlowChartData = 3
        }

        /// <summary>
        /// possible items containable in the device paramter data
        /// </summary>
        public enum EnumParameter
        {
            /// <summary>
            /// the device's serial number
            /// </summary>
            SerialNumber = 0,
            /// <summary>
            /// the device's nominal diameter
            /// </summary>
            DN = 1,
            /// <summary>
            /// the device's gain value
            /// </summary>
            Gain = 2,
            /// <summary>
            /// the device's offset value
            /// </summary>
            Offset = 3,
            /// <summary>
            /// the device's pulse value
            /// </summary>
            PulseValue = 4,
            /// <summary>
            /// the device's cutoff value
            /// </summary>
            Cutoff = 5,
            /// <summary>
            /// the device's version
            /// </summary>
            Version = 6,
            /// <summary>
            /// the device's magic number
            /// </summary>
            FredsMagicNumber = 7,
            /// <summary>
            /// the device's filter
            /// </summary>
            Filter = 8,
            /// <summary>
            /// the device's flow direction
            /// </summary>
            FlowForeward = 9
        }

        /// <summary>
        /// is there a linearization table to be uploaded to the device?
        /// </summary>
        internal Dictionary<decimal, decimal> LinearizationTable { get; set; }

        /// <summary>
        /// an object to wait for processing of write requests to be finished
        /// </summary>
        Semaphore WriteDataLock { get; set; }

        /// <summary>
        /// AmfloMAG Constructor
        /// </summary>
        /// <param name="gui">The GUI wrapper object</param>
        public AmfloMAG(AmfloMAG_GUI gui)
        {
            // Initialize() clears GUI as well, so GUI is assigned only after it runs.
            Initialize();

            GUI = gui;

            Thread poll = new Thread(PollSerialPort);
            poll.IsBackground = true;
            poll.Start();
        }

        /// <summary>
        /// calls the DataReceived handlers whenever the open serial port holds data
        /// </summary>
        private void PollSerialPort()
        {
            while (true)
            {
                try
                {
                    SerialPort port = MySerialPort;
                    SerialDataReceivedEventHandler handler = PollHandler;
                    if (port != null && handler != null && port.IsOpen && 0 < port.BytesToRead)
                    {
                        handler(port, null);
                        continue;
                    }
                }
                catch (Exception)
                {
                }
                Thread.Sleep(20);
            }
        }
        
        /// <summary>
        /// all initialization steps to be made
        /// </summary>
        private void Initialize()
        {
            GUI = null;

            LastError = "";

            MySerialPort = null;

            m_SerialPortData = "";
            Baudrate = 38400;
            PortName = "COM1";
            DeviceName = "unknown";
            SerialNumber = 0;
            DN = 0;
            Gain = 0;
            Offset = 0;
            PulseValue = 0;
            Cutoff = 0;
            Version = "";
            FredsMagicNumber = "0";
            Filter = 0;
            FlowForeward = true;
            Mode = EnumAccessMode.Normal;
            ModeDetected = EnumAccessMode.Normal;
            DonglePluggedIn = false;
            LinearizationTable = new Dictionary<decimal, decimal>();

            WriteDataLock = new Semaphore(1, 1);
        }

        #region SerialPort connect & disconnect

        /// <summary>
        /// DataReceived event handler usually setup
        /// when opening the serial port
        /// </summary>
        /// <param name="sender">the sender of the data</param>
        /// <param name="e">the data received from the sender</param>
        private void MySerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialReadLock keeps this handler from running at the same time as
            // OpenCOM/CloseCOM/FlowChart_Stop, which hold it while they change the port.
            // SerialPortData's own accessor also takes SerialPortLock for each get and set.
            bool taken = false;
            if (taken = SerialReadLock.WaitOne(1000))
            {
                try
                {
                    if (MySerialPort.IsOpen)
                    {
                        byte[] buffer = new byte[MySerialPort.ReadBufferSize];
                        int readBytes = 0;
                        readBytes = MySerialPort.Read(buffer, 0, buffer.Length);
                        if (0 < readBytes)
                        {
                            string received = Encoding.ASCII.GetString(buffer, 0, readBytes);
                            SerialPortData += received;
                        }
                    }
                }
                catch (Exception exc)
                {
                    GUI.PluginError((int)EnumErrorCodes.SerialPort_Read,
                        string.Format("Exception while reading data from [{0}].\r\n\r\n{1}\r\n",
                        PortName, exc.ToString()));
                }
                finally
                {
                    if (taken)
                    {
                        SerialReadLock.Release();
                    }
                }
            }
        }

        /// <summary>
        /// DataReceived event handler to be set only during
        /// receiving MAG flow data
        /// </summary>
        /// <param name="sender">the sender of the data</param>
        /// <param name="e">the data received from the sender</param>
        private void MySerialPort_FlowDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            bool taken = false;
            int readBytes = 0;
            string received = "";
            string lines = "";

            // This waits a shorter time than the normal handler. If the lock is not taken within
            // 500 ms, this event's data stays in the driver buffer until a later event reads it.
            if (taken = SerialReadLock.WaitOne(500))
            {
                try
                {
                    if (MySerialPort.IsOpen)
                    {
                        byte[] buffer = new byte[MySerialPort.ReadBufferSize];
                        readBytes = MySerialPort.Read(buffer, 0, buffer.Length);
                        if (0 < readBytes)
                        {
                            received = Encoding.ASCII.GetString(buffer, 0, readBytes);
                            SerialPortData += received;

                            // The buffer is cut just after the last '\n'. Complete lines go to the
                            // chart, and the unfinished tail stays in SerialPortData for the next
                            // event. If no '\n' has arrived, pos is -1: lines stays empty and the
                            // whole buffer is kept.
                            int pos = SerialPortData.LastIndexOf('\n');
                            string s = SerialPortData;
                            if (pos < s.Length)
                            {
                                lines = s.Substring(0, pos + 1);
                                SerialPortData = (pos < SerialPortData.Length) ? s.Substring(pos + 1) : "";
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (taken)
                    {
                        SerialReadLock.Release();
                    }
                }

                // The chart is updated after SerialReadLock has been released, so the GUI call
                // does not hold up the next read event.
                if (0 < readBytes)
                {
                    ReceivedFlowData(lines);
                }
            }
        }
        #endregion

        #region connection handling

        /// <summary>
        /// initializes the serial port
        /// </summary>
        /// <returns>is the serial port ready to be used?</returns>
        internal bool Connect()
        {
            bool ready = false;
            bool taken = false;
            try
            {
                if (taken = SerialPortLock.WaitOne(1000))
                {
                    if (MySerialPort == null)
                    {
                        MySerialPort = new SerialPort();
                    }
                    ready = true;
                }
            }
            catch (Exception exc)
            {
                GUI.PluginError((int)EnumErrorCodes.SerialPort_Read,
                    string.Format("Exception while connecting.\r\n\r\n{0}\r\n",
                    exc.ToString()));
            }
            finally
            {
                if (taken)
                {
                    SerialPortLock.Release();
                }
            }
            return ready;
        }

        /// <summary>
        /// frees the serial port
        /// </summary>
        internal void Disconnect()
        {
            bool taken = false;
            try
            {
                // The port is closed only if SerialPortLock is free right away. While another path
                // holds it, Disconnect does nothing.
                if (MySerialPort.IsOpen)
                {
                    if (taken = SerialPortLock.WaitOne(0))
                    {
                        MySerialPort.DataReceived -= MySerialPort_DataReceived;
                        PollHandler -= MySerialPort_DataReceived;
                        MySerialPort.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                GUI.PluginError((int)EnumErrorCodes.SerialPort_Read,
                    string.Format("Exception while disconnecting.\r\n\r\n{0}\r\n",
                    exc.ToString()));
            }
            finally
            {
                if (taken)
                {
                    SerialPortLock.Release();
                }
            }
        }
        #endregion

        #region Core I/O actions
        /// <summary>
        /// reads dedicated values from the device over serial port
        /// </summary>
        /// <param name="subject">what should be read from the device ?</param>
        /// <returns>has the subject been read successfully?</returns>
        internal bool Read(EnumReadData subject)
        {
            bool read = false;
            try
            {
                switch (subject)
                {
                    case EnumReadData.DeviceVersion:
                        read = GetVersion();
                        break;
                    case EnumReadData.DeviceParameter:
                        read = GetParameter();
                        break;
                    case EnumReadData.LinearizationTable:
                        Dictionary<decimal, decimal> kFaktor;
                        // The stored table is replaced only when at least one entry was read.
                        // After a failed read the old table is kept.
                        if (GetLinearization(out kFaktor))
                        {
                            if (kFaktor != null)
                            {
                                LinearizationTable = kFaktor;
                                read = true;
                            }
                        }
                        break;
                    case EnumReadData.FlowChartData:
                        read = FlowChart_Start(true);
                        break;
                }
            }
            catch (Exception exc)
            {
                string reading = "[unknown]";
                switch (subject)
                {
                    case EnumReadData.DeviceVersion:
                        reading = "device version";
                        break;
                    case EnumReadData.DeviceParameter:
                        reading = "device parameter";
                        break;
                    case EnumReadData.LinearizationTable:
                        reading = "linearization data";
                        break;
                    case EnumReadData.FlowChartData:
                        reading = "flow chart data";
                        break;
                }
                // Read error codes are 1000 plus the subject value, for example 1002 for the
                // linearization table, which keeps them apart from the 100-series codes.
                GUI.PluginError(1000 + (int)subject,
                    string.Format("Exception while reading {0}.\r\n\r\n{1}\r\n", reading, exc.ToString()));
            }
            return read;
        }

        /// <summary>
        /// writes all requested data to the device
        /// </summary>
        /// <param name="items">the items to be written to the device</param>
        /// <returns>is writing successfully requested?</returns>
        internal bool Write(List<string> items)
        {
            bool requested = false;
            bool taken = false;
            try
            {
                // WriteDataLock is held for the whole background write. It is not released here;
                // BackgroundWorker_Write_Function releases it in its finally block, so that is why
                // taken is reset below.
                if (taken = WriteDataLock.WaitOne(500))
                {
                    // A negative count tells the GUI how many progress steps to expect. Each item
                    // that is sent then reports its running count.
                    GUI.ProgressUpdate(-items.Count);

                    object[] args = new object[] { items };
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(BackgroundWorker_Write_Function);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_Write_Completed);
                    worker.RunWorkerAsync(args);

                    requested = true;
                    taken = false;
                }
            }
            catch (Exception exc)
            {
                GUI.PluginError((int)EnumErrorCodes.SerialPort_Read,
                    string.Format("Exception while writing data.\r\n\r\n{0}\r\n",
                    exc.ToString()));
            }
            finally
            {
                if (taken)
                {
                    WriteDataLock.Release();
                }
            }
            return requested;
        }

        /// <summary>
        /// writes the given text to the serial port
        /// </summary>
        /// <param name="text">the text to be written</param>
        /// <returns>has the text been written successfully?</returns>
        internal bool Send(string text)
        {
            bool success = false;
            try
            {
                if (!string.IsNullOrEmpty(text) && MySerialPort.IsOpen)
                {
                    // The first character is followed by a 1 s pause and each later one by 200 ms.
                    // An n-character command therefore takes about 1 + 0.2·(n-1) s, plus 2 s at
                    // the end. For "Wy" that is about 3.2 s.
                    char[] buffer = new char[] { text[0] };
                    int i = 0;

                    int sleep = 1000;

                    MySerialPort.Write(buffer, 0, 1);
                    Thread.Sleep(sleep);

                    for (i = 1; i < text.Length; i++)
                    {
                        buffer[0] = text[i];
                        MySerialPort.Write(buffer, 0, 1);
                        Thread.Sleep(sleep);
                        sleep = 200;
                    }
                    Thread.Sleep(2000);//need to wait since reaction is polynomial
                    // Whatever the device echoed during the send is thrown away, so the next read
                    // starts from an empty buffer.
                    SerialPortData = "";
                    success = true;
                }
            }
            catch (Exception)
            {
            }
            return success;
        }

        /// <summary>
        /// tries to stop the flow chart displayal asynchronously
        /// </summary>
        /// <param name="asynchronous">has FlowChart_Start() already been
        /// called asynchronously?</param>
        /// <returns></returns>
        internal bool FlowChart_Stop(bool asynchronous)
        {
            bool sent = false;
            if (asynchronous)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(BackgroundWorker_FlowChart_Stop_Function);
                worker.RunWorkerAsync();
                sent = true;
            }
            else
            {
                sent = FlowChart_Stop();
            }
            return sent;
        }

        /// <summary>
        /// action to be done in background while writing to the device
        /// </summary>
        /// <param name="sender">who is calling here?</param>
        /// <param name="e">the arguments provided by the caller</param>
        private void BackgroundWorker_Write_Function(object sender, DoWorkEventArgs e)
        {
            int items = 0;
            string text = "";

            try
            {
                object[] args = e.Argument as object[];

                if (OpenCOM(PortName, Baudrate))
                {
                    foreach (string text2write in (args[0] as List<string>))
                    {
                        if (Send(text = text2write))
                        {
                            GUI.ProgressUpdate(++items);
                        }
                        else
                        {
                            GUI.PluginError(1, string.Format("{0} : Failed to write [{1}].", DeviceName, text));
                        }
                    }
                    // "Wy" is sent after every item, even if some items failed.
                    Send("Wy");
                }
                e.Result = items;
            }
            catch (Exception exc)
            {
                GUI.PluginError((int)EnumErrorCodes.SerialPort_Read,
                    string.Format("Exception while writing [{0}].\r\n\r\n{1}\r\n", text, exc.ToString()));
            }
            finally
            {
                // CloseCOM waits for WriteDataLock, which this worker holds since Write(), so the
                // lock is released first and CloseCOM can take it to close the port.
                WriteDataLock.Release();
                CloseCOM("BackgroundWorker_Write_Function (finally)");
            }
        }

        /// <summary>
        /// action to be done in background when writing to the device
        /// has been completed
        /// </summary>
        /// <param name="sender">who is calling here?</param>
        /// <param name="e">the arguments provided by the caller</param>
        private void BackgroundWorker_Write_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result is set only when no exception occurs. After an exception it is null, and
            // zero is reported instead.
            GUI.WritingDone((e.Error == null && e.Result is int) ? (int)e.Result : 0);
        }

        /// <summary>
        /// action to be done in background while starting flow chart displayal
        /// </summary>
        /// <param name="sender">who is calling here?</param>
        /// <param name="e">the arguments provided by the caller</param>
        private void BackgroundWorker_FlowChart_Start_Function(object sender, DoWorkEventArgs e)
        {
            FlowChart_Start();
        }

        /// <summary>
        /// action called by worker and in synchronous mode
        /// </summary>
        /// <returns></returns>
        private bool FlowChart_Start()
        {
            bool started = false;

            try
            {
                if (OpenCOM(PortName, Baudrate, MySerialPort_FlowDataReceived))
                {
                    SerialPortData = "";
                    started = Send("f");
                }
            }
            catch (Exception)
            {
            }

            return started;
        }

        /// <summary>
        /// action to be done in background while stopping flow chart displayal
        /// </summary>
        /// <param name="sender">who is calling here?</param>
        /// <param name="e">the arguments provided by the caller</param>
        private void BackgroundWorker_FlowChart_Stop_Function(object sender, DoWorkEventArgs e)
        {
            FlowChart_Stop();
        }

        /// <summary>
        /// action called by worker and in synchronous mode
        /// </summary>
        /// <returns></returns>
        private bool FlowChart_Stop()
        {
            bool stopped = false;
            bool locked_readdata = false;
            bool locked_serialport = false;
            try
            {
                if (MySerialPort.IsOpen)
                {
                    // Both locks are taken in the same order as in OpenCOM/CloseCOM, read lock
                    // first and then port lock, so the paths cannot deadlock each other.
                    if (locked_readdata = SerialReadLock.WaitOne(1000))
                    {
                        if (locked_serialport = SerialPortLock.WaitOne(1000))
                        {
                            // unregister event triggered by received data
                            MySerialPort.DataReceived -= MySerialPort_FlowDataReceived;
                            PollHandler -= MySerialPort_FlowDataReceived;

                            stopped = Send("?");
                        }
                    }
                }
                else
                {
                    GUI.PluginError((int)EnumErrorCodes.FlowChart_Stop,
                        "Exception while trying to stop reading flow data.\r\n\r\n{0}\r\n");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (locked_serialport)
                {
                    SerialPortLock.Release();
                }
                if (locked_readdata)
                {
                    SerialReadLock.Release();
                }
                // The port is closed with the normal handler left registered. OpenCOM adds its
                // callback each time it opens the port, so the flow handler removed above is not
                // added twice.
                CloseCOM("FlowChart_Stop (finally)", false);
            }
            return stopped;
        }

        #endregion

        #region Internal communication handling

        /// <summary>
        /// opens communication to the device
        /// </summary>
        /// <param name="port">port name to use for communication</param>
        /// <param name="baud">baud rate to be used for communication</param>
        /// <returns>was communication opened successfully?</returns>
        private bool OpenCOM(string port, int baud)
        {
            return OpenCOM(port, baud, MySerialPort_DataReceived);
        }

        /// <summary>
        /// opens communication to the device
        /// </summary>
        /// <param name="port">port name to use for communication</param>
        /// <param name="baud">baud rate to be used for communication</param>
        /// <param name="callback">event handler for data received</param>
        /// <returns>was communication opened successfully?</returns>
        private bool OpenCOM(string port, int baud, SerialDataReceivedEventHandler callback)
        {
            bool success = false;
            bool locked_readdata = false;
            bool locked_serialport = false;

            if (MySerialPort == null)
            {
                MySerialPort = new SerialPort();
            }

            try
            {
                if (locked_readdata = SerialReadLock.WaitOne(1000))
                {
                    if (locked_serialport = SerialPortLock.WaitOne(1000))
                    {
                        // The counter is increased on every open or close that gets both locks.
                        // Nothing shown reads it.
                        ++SerialPortAccessIndex;

                        if (MySerialPort.IsOpen)
                        {
                            success = true;
                        }
                        else
                        {
                            // Settings are applied only while the port is closed. If the port is
                            // already open, its baud rate, port name and handler stay as they are,
                            // and the given callback is not added.
                            MySerialPort.BaudRate = baud;
                            MySerialPort.DataBits = 8;
                            MySerialPort.Handshake = Handshake.None;
                            MySerialPort.Parity = Parity.Even;
                            MySerialPort.PortName = port;
                            MySerialPort.StopBits = StopBits.One;

                            MySerialPort.DataReceived += callback;
                            PollHandler += callback;

                            MySerialPort.Open();
                            success = MySerialPort.IsOpen;
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(GUI.GetTextResource("CouldNotOpenCOM_Port"),
                    DeviceTypeName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (locked_serialport)
                {
                    SerialPortLock.Release();
                }
                if (locked_readdata)
                {
                    SerialReadLock.Release();
                }
            }
            return success;
        }

        /// <summary>
        /// closes communication to the device
        /// </summary>
        /// <param name="calledFrom">the caller</param>
        /// <returns>has communication been terminated?</returns>
        private bool CloseCOM(string calledFrom)
        {
            return CloseCOM(false, calledFrom, true);
        }

        /// <summary>
        /// closes communication to the device
        /// </summary>
        /// <param name="calledFrom">the caller</param>
        /// <param name="unregisterCallback">should the eventhandler be unregistered?</param>
        /// <returns>has communication been terminated?</returns>
        private bool CloseCOM(string calledFrom, bool unregisterCallback)
        {
            return CloseCOM(false, calledFrom, unregisterCallback);
        }

        /// <summary>
        /// closes communication to the device
        /// </summary>
        /// <param name="force">force closing COM port without locking it?</param>
        /// <param name="calledFrom">the caller</param>
        /// <param name="unregisterCallback">should the eventhandler be unregistered?</param>
        /// <returns>has communication been terminated?</returns>
        private bool CloseCOM(bool force, string calledFrom, bool unregisterCallback)
        {
            bool success = false;
            bool locked_readdata = false;
            bool locked_serialport = false;
            bool locked_writedata = false;
            try
            {
                // With force, CloseCOM does not wait for WriteDataLock or SerialPortLock. It still
                // waits for SerialReadLock and releases that one normally.
                if (force || (locked_writedata = WriteDataLock.WaitOne(1000)))
                {
                    if (locked_readdata = SerialReadLock.WaitOne(1000))
                    {
                        if (force || (locked_serialport = SerialPortLock.WaitOne(1000)))
                        {
                            ++SerialPortAccessIndex;

                            if (MySerialPort != null)
                            {
                                // With force, Close() is called even when the port reports itself
                                // as not open.
                                if (MySerialPort.IsOpen | force)
                                {
                                    if (unregisterCallback)
                                    {
                                        // Only the normal handler is removed here. The flow
                                        // handler is removed only in FlowChart_Stop.
                                        MySerialPort.DataReceived -= MySerialPort_DataReceived;
                                        PollHandler -= MySerialPort_DataReceived;
                                    }
                                    MySerialPort.Close();
                                }
                                success = !MySerialPort.IsOpen;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(GUI.GetTextResource("CouldNotCloseCOM_Port"),
                    DeviceTypeName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (!force & locked_serialport)
                {
                    SerialPortLock.Release();
                }
                if (locked_readdata)
                {
                    SerialReadLock.Release();
                }
                if (!force & locked_writedata)
                {
                    WriteDataLock.Release();
                }
            }
            return success;
        }

        /// <summary>
        /// get the version from the device
        /// </summary>
        /// <returns>could the version string be read?</returns>
        private bool GetVersion()
        {
            Version = "";
            try
            {
                if (OpenCOM(PortName, Baudrate))
                {
                    char[] buffer = new char[] { '?' };
                    SerialPortData = "";
                    MySerialPort.Write(buffer, 0, 1);
                    Thread.Sleep(500);
                    // The port is closed after a fixed 500 ms, so any reply that arrives later is
                    // not part of the parse.
                    CloseCOM("GetVersion");
                    if (SerialPortData.Contains("Dradatia"))
                    {
                        // The device name is the first run of letters and spaces found before
                        // "Dradatia" in the reply.
                        Match m = Regex.Match(SerialPortData.Substring(0, SerialPortData.IndexOf("Dradatia")), "(?<device>[A-Za-z][A-Za-z ]*)", RegexOptions.Singleline);
                        if (m.Success && 0 < m.Groups.Count)
                        {
                            DeviceName = m.Groups["device"].Value;
                        }
                        int pos = SerialPortData.IndexOf("Version:");
                        if (0 <= pos)
                        {
                            // The version is the first space-separated word that starts one
                            // character after "Version:".
                            string[] versions = SerialPortData.Substring(pos + "Version:".Length + 1).Split(' ');
                            if (0 < versions.Length)
                            {
                                Version = versions[0];
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseCOM("GetVersion (finally)");
            }
            // Version is cleared at the start, so an empty result means this request failed and
            // does not report an older value.
            return !String.IsNullOrEmpty(Version);
        }

        /// <summary>
        /// gets paramter data from the device
        /// </summary>
        /// <returns>could the parameter be read successfully?</returns>
        private bool GetParameter()
        {
            bool read = false;
            try
            {
                if (OpenCOM(PortName, Baudrate))
                {
                    char[] buffer = new char[] { 'g' };
                    string tags = "";
                    string values = "";
                    SerialPortData = "";
                    MySerialPort.Write(buffer, 0, 1);
                    Thread.Sleep(500);
                    CloseCOM("GetParameter");
                    if (SerialPortData.Contains("- All Parameter -"))
                    {
                        int start = -1;
                        int end = start + 1;

                        int timeout = 5000;
                        char cpos = '{';

                        // The first '{' opens the tag list and the following '}' ends it; the next
                        // '{'/'}' pair holds the values. Both are ';'-separated lists, so tag i
                        // belongs to value i.
                        start = SerialPortData.Substring(end).IndexOf(cpos);
                        while (0 < timeout && end < SerialPortData.Length)
                        {
                            string part = SerialPortData.Substring(end);
                            if (0 < (start))
                            {
                                switch (cpos)
                                {
                                    case '{':
                                        end = start;
                                        cpos = '}';
                                        break;
                                    case '}':
                                        if (string.IsNullOrEmpty(tags))
                                        {
                                            tags = part.Substring(0, start - end);
                                            end = start;
                                            cpos = '{';
                                        }
                                        else if (string.IsNullOrEmpty(values))
                                        {
                                            values = part.Substring(0, start - end);
                                            timeout = 0;
                                        }
                                        break;
                                }
                                if (!string.IsNullOrEmpty(tags) && !string.IsNullOrEmpty(values))
                                {
                                    break;
                                }
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                            // The scan position moves forward by one on every pass, so a reply
                            // with no matching brace ends the loop at the end of the buffer; the
                            // 100 ms sleep only runs while the next brace is still at offset zero.
                            start = end + SerialPortData.Substring(end++).IndexOf(cpos);
                        }
                    }
                    if (!string.IsNullOrEmpty(tags) && !string.IsNullOrEmpty(values))
                    {
                        string[] parameters = tags.Split(';');
                        string[] settings = values.Split(';');

                        int i = 0;
                        // More values than tags is accepted and the extra values are ignored.
                        // Fewer values than tags skips all parsing, and the parameters keep their
                        // old values.
                        if (parameters.Length <= settings.Length)
                        {
                            for (i = 0; i < parameters.Length; i++)
                            {
                                // Only the first letter of each tag picks the property. The tags
                                // E, G, H, Q, R and T are accepted but not stored.
                                switch (parameters[i][0])
                                {
                                    case 'E': break;
                                    case 'G': break;
                                    case 'H': break;
                                    case 'Q': break;
                                    case 'R': break;
                                    case 'T': break;
                                    // The device always sends '.' as the decimal point. It is
                                    // swapped for the UI culture's separator before the parse, so
                                    // "1.25" still parses under a culture that uses ','.
                                    case 'I': Gain = decimal.Parse(settings[i].Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator), CultureInfo.CurrentUICulture); break;
                                    case 'O': Offset = int.Parse(settings[i]); break;
                                    case 'D': DN = uint.Parse(settings[i]); break;
                                    case 'P': PulseValue = uint.Parse(settings[i]); break;
                                    case 'S':
                                        // A serial field of eight or more characters carries the
                                        // access mode in its first digit and the number in the
                                        // next seven. For example "81234567" gives Service mode
                                        // and serial number 1234567. Shorter fields are parsed
                                        // whole and leave ModeDetected as it was.
                                        if (8 <= settings[i].Length)
                                        {
                                            switch (settings[i][0])
                                            {
                                                case '8': ModeDetected = EnumAccessMode.Service; break;
                                                case '9': ModeDetected = EnumAccessMode.Admin; break;
                                                default: ModeDetected = EnumAccessMode.Normal; break;
                                            }
                                            SerialNumber = uint.Parse(settings[i].Substring(1, 7));
                                        }
                                        else
                                        {
                                            SerialNumber = uint.Parse(settings[i]);
                                        }
                                        GUI.SetModifiedHint();
                                        break;
                                    case 'U': Cutoff = int.Parse(settings[i]); break;
                                    case 'F': Filter = int.Parse(settings[i]); break;
                                    case 'C': FredsMagicNumber = settings[i]; break;
                                    // The device sends 0 for forward flow, so any other number
                                    // means reverse.
                                    case 'N': FlowForeward = int.Parse(settings[i]) == 0; break;
                                }
                            }
                            read = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseCOM("GetParameter (finally)");
            }
            return read;
        }

        /// <summary>
        /// reads the linearization table from the device
        /// </summary>
        /// <param name="kFaktor">the table returned holding the flows and
        /// corresponding k-factors</param>
        /// <returns>could the table be read successfully?</returns>
        private bool GetLinearization(out Dictionary<decimal, decimal> kFaktor)
        {
            kFaktor = null;
            try
            {
                if (OpenCOM(PortName, Baudrate))
                {
                    char[] buffer = new char[] { 'L' };
                    SerialPortData = "";
                    MySerialPort.Write(buffer, 0, 1);
                    Thread.Sleep(500);
                    // The 'L' reply only shows the table header. Sending 's' then asks for the
                    // entries, and the buffer is cleared first so only the entry lines get parsed.
                    if (SerialPortData.Contains("Linearizing Table"))
                    {
                        buffer[0] = 's';
                        SerialPortData = "";
                        MySerialPort.Write(buffer, 0, 1);
                        Thread.Sleep(500);
                    }

                    // Closing the port unregisters the DataReceived handler, so nothing more gets
                    // added to SerialPortData. The wait for '}' below therefore depends only on
                    // what has already arrived.
                    CloseCOM("GetLinearization");
                    if (SerialPortData.Contains("{"))
                    {
                        int timeout = 5000;
                        int sleep = 100;
                        int slept = 0;
                        while (slept < timeout && !SerialPortData.Contains("}"))
                        {
                            Thread.Sleep(sleep);
                            slept += sleep;
                        }
                        if (SerialPortData.Contains("}"))
                        {
                            string[] lt = SerialPortData.Split('\n');
                            foreach (string s in lt)
                            {
                                if (s.Contains("Entry"))
                                {
                                    // An entry line is split on ':' and needs at least four
                                    // fields: a label, the entry number, the speed and the factor.
                                    // Only the digits and dots in each field are kept.
                                    string[] fields = s.Split(':');
                                    if (4 <= fields.Length)
                                    {
                                        decimal speed = decimal.MinusOne;
                                        decimal factor = decimal.MinusOne;

                                        Match m;
                                        m = Regex.Match(fields[1], "(?<nr>[0-9]{1,2})", RegexOptions.Singleline);
                                        if (m.Success && 0 < m.Groups.Count)
                                        {
                                            // The entry number is parsed but never stored. A
                                            // number that does not parse still throws and ends the
                                            // whole table read.
                                            int.Parse(m.Groups["nr"].Value);
                                            m = Regex.Match(fields[2], "(?<speed>[0-9.]{1,6})", RegexOptions.Singleline);
                                            if (m.Success && 0 < m.Groups.Count)
                                            {
                                                speed = decimal.Parse(m.Groups["speed"].Value.Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator), CultureInfo.CurrentUICulture);
                                                m = Regex.Match(fields[3], "(?<factor>[0-9.]{1,6})", RegexOptions.Singleline);
                                                if (m.Success && 0 < m.Groups.Count)
                                                {
                                                    factor = decimal.Parse(m.Groups["factor"].Value.Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator), CultureInfo.CurrentUICulture);
                                                    if (kFaktor == null)
                                                    {
                                                        kFaktor = new Dictionary<decimal, decimal>();
                                                    }
                                                    // Add throws on a repeated speed. The catch below
                                                    // then hides the error, and the method returns with
                                                    // the entries read so far.
                                                    kFaktor.Add(speed, factor);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseCOM("GetLinearization (finally)");
            }
            // Success means at least one entry was read. Read() only replaces LinearizationTable
            // when this returns true.
            return (kFaktor != null && 0 < kFaktor.Count);
        }

        /// <summary>
        /// gets flow chart data from the device asynchronously
        /// </summary>
        /// <param name="asynchronous">has FlowChart_Start() already been
        /// called asynchronously?</param>
        /// <returns></returns>
        private bool FlowChart_Start(bool asynchronous)
        {
            bool started = false;
            if (asynchronous)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(BackgroundWorker_FlowChart_Start_Function);
                worker.RunWorkerAsync();
                started = true;
            }
            else
            {
                started = FlowChart_Start();
            }
            return started;
        }

        /// <summary>
        /// handling data received to update flow chart
        /// </summary>
        /// <param name="received">the data received from the device</param>
        private void ReceivedFlowData(string received)
        {
            try
            {
                if (!string.IsNullOrEmpty(received))
                {
                    int pos = received.LastIndexOf('\n');

                    // The cut in the flow handler always ends the text with '\n', so pos is always
                    // set once text is present.
                    if (0 < pos)
                    {
                        // '\r' is turned into a space so that the value regex ignores line
                        // endings. A line that does not parse is skipped without stopping the
                        // rest.
                        string[] lines = received.Replace('\r', ' ').Split('\n');
                        List<double> items = new List<double>();

                        foreach (string line in lines)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(line))
                                {
                                    Match m = Regex.Match(line, "(?<value>[+-]{0,1}[0-9.]{1,20}[E+-]{0,2}[0-9]{1,10})", RegexOptions.Singleline);
                                    if (m.Success && 0 < m.Groups.Count)
                                    {
                                        string value = m.Groups["value"].Value;
                                        items.Add(double.Parse(value, CultureInfo.InvariantCulture));
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        GUI.SetChartData(items);
                    }
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// simpler method to write things with...
        /// </summary>
        /// <param name="text">the text to be output</param>
        void Write(string text)
        {
            // A successful send is followed by reading the parameters again, so the GUI shows what
            // the device actually stored.
            if (Send(text))
            {
                if (Read(EnumReadData.DeviceParameter))
                {
                    GUI.UpdateGUI();
                }
            }
        }

        #endregion

    }
}
