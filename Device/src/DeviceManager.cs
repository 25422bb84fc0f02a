/*
 * Keeps the in-memory list of found meters and drives everything around it: loading and saving
 * settings, running searches on a BackgroundWorker, sending single commands to a meter, and saving
 * or loading the list as XML. A search takes either the MBus path, which hands the port settings
 * to an IDevice chosen by connection category, or a point-to-point ASCII query on a SerialPort.
 * Both paths report each found meter through ProgressChanged into saveMeter, which names it from a
 * matching driver plugin and adds it unless an equal entry exists. The same DeviceData list object
 * is shared with the list control and every IDevice, so it is only changed in place.
 * loadConfiguration has to run before SearchControl is set or any command or search starts, since
 * those read the loaded settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using AMBUSWinIILanguage;
using DeviceDriver;

namespace Device
{
    public class DeviceManager
    {
        #region Varibales, Attributes and Properties

        /// <summary>
        /// Opened only by the ASCII search and kept between searches; the same instance is
        /// reconfigured on each run.
        /// </summary>
        private SerialPort MySerialPort;

        /// <summary>
        /// The one list of found meters; the list control and each IDevice receive this same
        /// object, so loading replaces its contents rather than the reference.
        /// </summary>
        private List<DeviceData> DeviceData { get; set; } = new List<DeviceData>(10);

        /// <summary>
        /// Driver plugins used to name meters by manufacturer code and version byte; while this is
        /// null, saveMeter leaves every name as "-".
        /// </summary>
        private List<PluginInfo> DeviceDrivers { get; set; }

        private ConnectionSettings ConnectionConfig { get; set; }

        private SearchConditionSettings SearchConfig { get; set; }

        /// <summary>
        /// Created with the manager, so it already exists when loadConfiguration hands it the
        /// connection settings.
        /// </summary>
        private Connection ConnectionCtrl = new Connection();

        /// <summary>
        /// Current search worker; each DeviceSearch cancels and disposes the previous one before
        /// replacing it.
        /// </summary>
        private BackgroundWorker ThreadSearch { get; set; }

        private DeviceListCtrl DeviceControls { get; set; }

        private SearchControl SearchCtrl { get; set; }

        private SearchProgress ProgressBar { get; set; }

        /// <summary>
        /// Text collected from the serial port during an ASCII search; appended by the DataReceived
        /// handler and read by the polling loop in the worker.
        /// </summary>
        private string SerialPortData = "";

        /// <summary>
        /// Event will be thrown, if a device has been selected and its device driver has to be loaded.
        /// </summary>
        public event LoadNewDeviceDriverHandle LoadDeviceDriver;

        /// <summary>
        /// Enabled connection to amfindit via serial port, or via infrared port.
        /// </summary>
        public ConnectionSettings ConnectionSettings
        {
            get { return ConnectionConfig; }
        }

        /// <summary>
        /// Holds the search conditions.
        /// </summary>
        public SearchConditionSettings SearchConditions
        {
            get { return SearchConfig; }
        }

        /// <summary>
        /// Holds all available device drivers.
        /// </summary>
        public List<PluginInfo> AvailableDeviceDrivers
        {
            set
            {
                DeviceDrivers = value;
                // Re-derives the names of meters already in the list, so a changed driver set
                // takes effect without a new search.
                updateDeviceList();
            }
        }

        /// <summary>
        /// Holds all meters which were found.
        /// </summary>
        public DeviceListCtrl DeviceListCtrl
        {
            // Assigning a new control detaches and disposes the previous one first.
            set { initialiseDeviceList(value); }
        }

        /// <summary>
        /// Control with the search looks and buttons.
        /// </summary>
        public SearchControl SearchControl
        {
            // Pushes the current search settings into the control; SearchConfig is null until
            // loadConfiguration runs, so the control would receive null if this is set earlier.
            set { SearchCtrl = value; SearchCtrl.Settings = this.SearchConfig; }
        }

        /// <summary>
        /// Control with the connection looks and buttons.
        /// </summary>
        public Connection ConnectionControl { get { ConnectionCtrl.updateGUI(); return this.ConnectionCtrl; } }
        #endregion

        #region initialise and delete meter list

        /// <summary>
        /// Connects all needed events with the list and control.
        /// </summary>
        /// <param name="dvlDeviceListCtrlControl"></param>
        private void initialiseDeviceList(DeviceListCtrl dvlDeviceListCtrlControl)
        {
            // Unhooks the earlier control's events before disposing it, so a replaced control no
            // longer calls back into this manager.
            if (this.DeviceControls != null)
            {
                this.DeviceControls.On_LoadDeviceList -= On_LoadDeviceList;
                this.DeviceControls.On_SaveDeviceList -= On_SaveDeviceList;
                this.DeviceControls.On_DeviceSelected -= On_DeviceSelected;
                this.DeviceControls.Dispose();
                this.DeviceControls = null;
            }

            this.DeviceControls = dvlDeviceListCtrlControl;
            // Hands over the list by reference, so meters added or loaded later reach the control
            // without reassigning Devices.
            this.DeviceControls.Devices = DeviceData;
            this.DeviceControls.On_LoadDeviceList += On_LoadDeviceList;
            this.DeviceControls.On_SaveDeviceList += On_SaveDeviceList;
            this.DeviceControls.On_DeviceSelected += On_DeviceSelected;
        }

        /// <summary>
        /// Creates the directory if needed, then reads the three settings files; loadObject returns
        /// a new default instance for a missing or unreadable file, so each setting has a value
        /// even on first start. strPath is joined to each file name by plain concatenation, so it
        /// must end with a directory separator for the files to be read from inside that directory.
        /// </summary>
        public void loadConfiguration(string strPath)
        {
            if (!Directory.Exists(strPath))
            {
                System.IO.Directory.CreateDirectory(strPath);
            }
            //load condition settings
            this.ConnectionConfig = (ConnectionSettings)loadObject(strPath + "ConnectionSettings.ini", typeof(ConnectionSettings));
            this.SearchConfig = (SearchConditionSettings)loadObject(strPath + "SearchConditions.ini", typeof(SearchConditionSettings));
            CultureSettings culSettigns = (CultureSettings)loadObject(strPath + "CultureSettings.ini", typeof(CultureSettings));
            this.ConnectionCtrl.ConnectionSettings = this.ConnectionConfig;

            //set language
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culSettigns.Name);
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture(culSettigns.Name);
        }

        /// <summary>
        /// Writes the settings back with BinaryFormatter; the stored culture is the thread's
        /// CurrentCulture name, which on the next load sets both CurrentCulture and
        /// CurrentUICulture. Write errors are not caught here.
        /// </summary>
        public void saveConfiguration(string strPath)
        {
            CultureSettings cltSettings = new CultureSettings();
            cltSettings.Name = Thread.CurrentThread.CurrentCulture.Name;

            saveObejct(Path.Combine(strPath, "ConnectionSettings.ini"), this.ConnectionConfig);
            saveObejct(Path.Combine(strPath, "SearchConditions.ini"), this.SearchConfig);
            saveObejct(Path.Combine(strPath, "CultureSettings.ini"), cltSettings);
        }
        #endregion

        #region Search Meter

        /// <summary>
        /// Search a device in MBus way. Is the device answering, the default version will be used, is not the device availabe.
        /// </summary>
        public void DeviceSearch()
        {
            // Stops an earlier search first; when it is still running this blocks the calling
            // thread for the 500 ms wait.
            cancelThread(this.ThreadSearch, 500);
            this.ThreadSearch = new BackgroundWorker();
            {
                // Both paths deliver found meters through ReportProgress, which BackgroundWorker
                // refuses with an exception unless this flag is set.
                this.ThreadSearch.WorkerReportsProgress = true;
                // Only the MBus path can be cancelled; the ASCII query ends by its own 3 second
                // timeout.
                this.ThreadSearch.WorkerSupportsCancellation = this.SearchCtrl.radioMBus.Checked || this.SearchConfig.ConnectionType != 0;

                //check if ascii search here so don't need to update the gui later (ASCII is a point-to-point choice only)
                if (this.SearchCtrl.radioMBus.Checked || this.SearchConfig.ConnectionType != 0)
                {
                    this.ThreadSearch.DoWork += Thread_EntryPoint_MBus_Search;
                    this.ThreadSearch.ProgressChanged += MBus_ProgressChanged;
                    this.ThreadSearch.RunWorkerCompleted += MBus_RunWorkerCompleted;

                    // Arguments are packed by EnumSearchArguments index and unpacked with the same
                    // indices and casts in Thread_EntryPoint_MBus_Search, so the types must match:
                    // ints for the primary range and the secondary end, a byte array for the
                    // secondary start pattern, a bool for backward.
                    object[] objArguments = new object[5];
                    objArguments[(int)EnumSearchArguments.PriAddrStart] = this.SearchCtrl.PrimarySearchAddressStart;
                    objArguments[(int)EnumSearchArguments.PriAddrEnd] = this.SearchCtrl.PrimarySearchAddressEnd;
                    objArguments[(int)EnumSearchArguments.SecAddress] = this.SearchCtrl.SecondarySearchAddressStart;
                    objArguments[(int)EnumSearchArguments.SecAddrEnd] = this.SearchCtrl.SecondarySearchAddressEnd;
                    objArguments[(int)EnumSearchArguments.BackwardSearch] = this.SearchCtrl.BackwardSearch;
                    // The worker starts before the modal dialog opens, so the search runs while
                    // ShowDialog blocks below.
                    ThreadSearch.RunWorkerAsync(objArguments);
                }
                else
                {
                    this.ThreadSearch.DoWork += Thread_EntryPoint_ASCII_Search;
                    this.ThreadSearch.ProgressChanged += ASCII_ProgressChanged;
                    this.ThreadSearch.RunWorkerCompleted += ASCII_RunWorkerCompleted;
                    ThreadSearch.RunWorkerAsync();
                }
            }

            //open a message box with progress
            this.ProgressBar = new SearchProgress();
            this.ProgressBar.CancelSearch += Progress_CancelSearch;
            // ShowDialog blocks until the dialog is closed by a RunWorkerCompleted handler or by
            // Progress_CancelSearch; those handlers run on this UI thread because the worker
            // raises its events through the WinForms synchronization context.
            this.ProgressBar.ShowDialog();
        }

        /// <summary>
        /// Applies an edit from the list control: every entry whose primary address, secondary
        /// address and version equal the old values takes the new ones, and the last such entry is
        /// shown as selected. With no match, displayDeviceList receives null.
        /// </summary>
        public void On_DeviceSelected(int intOldPrimaryAddress, int intOldSecondaryAddress, string strOldManufacturerCode, string strOldVersion,
                                      int intNewPrimaryAddress, int intNewSecondaryAddress, string strNewManufacturerCode, string strNewVersion)
        {
            DeviceData dtaSelectedDevice = null;
            foreach (DeviceData dtaCurrentDevice in this.DeviceData)
            {
                if (dtaCurrentDevice.PrimaryAddress == intOldPrimaryAddress &&
                    dtaCurrentDevice.SecondaryAddress == intOldSecondaryAddress &&
                    dtaCurrentDevice.Version == strOldVersion)
                {
                    dtaCurrentDevice.PrimaryAddress = intNewPrimaryAddress;
                    dtaCurrentDevice.SecondaryAddress = intNewSecondaryAddress;
                    dtaCurrentDevice.Version = strNewVersion;

                    dtaSelectedDevice = dtaCurrentDevice;
                }
            }
            DeviceControls.displayDeviceList(dtaSelectedDevice);
        }

        /// <summary>
        /// Returns the last list entry with the given primary and secondary address, or a new
        /// DeviceData when none matches, and sets Version to "00" in both cases; a list entry is
        /// changed in place, so the list keeps that version.
        /// </summary>
        public DeviceData LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer)
        {
            DeviceData dvcDevice = null;
            foreach (DeviceData dtaCurrentDevice in this.DeviceData)
            {
                if (dtaCurrentDevice.PrimaryAddress == intPrimaryAddress &&
                    dtaCurrentDevice.SecondaryAddress == intSecondaryAddress)
                {
                    dvcDevice = dtaCurrentDevice;
                }
            }

            //take default values if not taken from list
            if (dvcDevice == null)
            {
                dvcDevice = new DeviceData();
            }
            dvcDevice.Version = "00";
            return dvcDevice;
        }
        #endregion

        #region Meter Settings

        /// <summary>
        /// Each command builds a fresh interface from the connection category and passes the full
        /// port settings; a false return is shown as the localized connection error and nothing is
        /// thrown to the caller.
        /// </summary>
        public void setDate(int intPrimaryAddress, DateTime dttDate)
        {
            IDevice Interface = GetCommunicationInterface(this.ConnectionConfig.ConnectionCategory);
            if (!Interface.SetDate(this.ConnectionConfig.ComPort,
                                     this.ConnectionConfig.Baudrate,
                                     this.ConnectionConfig.TimeoutOffset,
                                     this.ConnectionConfig.UseFIFO,
                                     intPrimaryAddress,
                                     dttDate))
            {
                MessageBox.Show(ResourceFormatter.CreateInstance().getString("connectionerror"), "DeviceManager - setDate", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same pattern as setDate, with the billing date number passed through to select which
        /// billing date is written.
        /// </summary>
        public void setBillingDate(int intPrimaryAddress, int intBillingDateNumber, DateTime dttDate)
        {
            IDevice Interface = GetCommunicationInterface(this.ConnectionConfig.ConnectionCategory);
            if (!Interface.SetBillingDate(this.ConnectionConfig.ComPort,
                                            this.ConnectionConfig.Baudrate,
                                            this.ConnectionConfig.TimeoutOffset,
                                            this.ConnectionConfig.UseFIFO,
                                            intPrimaryAddress,
                                            intBillingDateNumber,
                                            dttDate))
            {
                MessageBox.Show(ResourceFormatter.CreateInstance().getString("connectionerror"), "DeviceManager - setBillingDate", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// intNewBaudrate is the rate to set on the meter; the configured Baudrate is still the
        /// rate used to reach it.
        /// </summary>
        public void setBaudrate(int intPrimaryAddress, int intNewBaudrate)
        {
            IDevice Interface = GetCommunicationInterface(this.ConnectionConfig.ConnectionCategory);
            if (!Interface.SetBaudrate(this.ConnectionConfig.ComPort,
                                          this.ConnectionConfig.Baudrate,
                                          this.ConnectionConfig.TimeoutOffset,
                                          this.ConnectionConfig.UseFIFO,
                                          intPrimaryAddress,
                                          intNewBaudrate))
            {
                MessageBox.Show(ResourceFormatter.CreateInstance().getString("connectionerror"), "DeviceManager - setBaudrate", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same pattern as setDate; only the primary address is needed for the reset.
        /// </summary>
        public void appReset(int intPrimaryAddress)
        {
            IDevice Interface = GetCommunicationInterface(this.ConnectionConfig.ConnectionCategory);
            if (!Interface.ApplicationReset(this.ConnectionConfig.ComPort,
                                              this.ConnectionConfig.Baudrate,
                                              this.ConnectionConfig.TimeoutOffset,
                                              this.ConnectionConfig.UseFIFO,
                                              intPrimaryAddress))
            {
                MessageBox.Show(ResourceFormatter.CreateInstance().getString("connectionerror"), "DeviceManager - appReset", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
        #region MBus Thread

        /// <summary>
        /// Runs on the worker thread and passes the worker and the DoWork arguments through to the
        /// IDevice; MBus_RunWorkerCompleted later reads args.Result as a bool, so the search call
        /// has to leave one there.
        /// </summary>
        private void Thread_EntryPoint_MBus_Search(object sender, DoWorkEventArgs args)
        {
            BackgroundWorker dvcWorkerd = (sender as BackgroundWorker);
            IDevice Interface = GetCommunicationInterface(this.ConnectionConfig.ConnectionCategory);

            object[] objArguments = (object[])args.Argument;
            // ConnectionType 2 selects the secondary search; any other value runs the primary
            // search over the start to end range.
            if (this.SearchConfig.ConnectionType == 2)//secondary
            {
                Interface.SecondarySearch(dvcWorkerd,
                                            args,
                                            this.ConnectionConfig.ComPort,
                                            this.ConnectionConfig.Baudrate,
                                            this.ConnectionConfig.TimeoutOffset,
                                            this.ConnectionConfig.UseFIFO,
                                            (byte[])objArguments[(int)EnumSearchArguments.SecAddress],
                                            (int)objArguments[(int)EnumSearchArguments.SecAddrEnd],
                                            (bool)objArguments[(int)EnumSearchArguments.BackwardSearch]);
            }
            else//primary
            {
                Interface.PrimarySearch(dvcWorkerd,
                                          args,
                                          this.ConnectionConfig.ComPort,
                                          this.ConnectionConfig.Baudrate,
                                          this.ConnectionConfig.TimeoutOffset,
                                          this.ConnectionConfig.UseFIFO,
                                          (int)objArguments[(int)EnumSearchArguments.PriAddrStart],
                                          (int)objArguments[(int)EnumSearchArguments.PriAddrEnd]);
            }
        }

        private void MBus_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread; progress reports that carry no DeviceData are ignored.
            if (e.UserState is DeviceData)
            {
                DeviceData dvcNewMeter = e.UserState as DeviceData;
                saveMeter(dvcNewMeter);
            }
        }

        /// <summary>
        /// Closes the progress dialog unless Progress_CancelSearch already did and set ProgressBar
        /// to null; a cancelled run shows no error.
        /// </summary>
        private void MBus_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.ProgressBar != null)
            {
                this.ProgressBar.stopTimer();
                this.ProgressBar.CancelSearch -= Progress_CancelSearch;
                this.ProgressBar.Close();
                this.ProgressBar.Dispose();
                this.ProgressBar = null;
            }
            if (!e.Cancelled)
            {
                // e.Result is cast to bool, so the search has to have stored a bool; false shows
                // the localized connection error.
                if (!(bool)e.Result)
                {
                    MessageBox.Show(ResourceFormatter.CreateInstance().getString("connectionerror"), "DeviceManager - MBus_RunWorkerCompleted", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
        #region ASCII Thread

        private void MySerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Reads at most ReadBufferSize bytes of what is waiting and appends them decoded as
            // ASCII. Also called directly from the polling loop with null event args, which this
            // method does not read.
            byte[] recData = new byte[this.MySerialPort.ReadBufferSize];
            int ret = this.MySerialPort.Read(recData, 0, recData.Length);

            SerialPortData += Encoding.ASCII.GetString(recData, 0, ret);
        }

        private void Thread_EntryPoint_ASCII_Search(object sender, DoWorkEventArgs args)
        {
            BackgroundWorker dvcWorkerd = (sender as BackgroundWorker);
            IDevice Interface = GetCommunicationInterface(this.ConnectionConfig.ConnectionCategory);

            // The port object is reused across searches; only its settings are reapplied each
            // time.
            if (this.MySerialPort == null)
            {
                this.MySerialPort = new SerialPort();
            }
            try
            {
                this.MySerialPort.BaudRate = this.ConnectionConfig.Baudrate;
                this.MySerialPort.DataBits = 8;
                this.MySerialPort.Handshake = Handshake.None;
                // Frame format is 8 data bits, even parity, one stop bit and no handshake; ComPort
                // is a number, so 3 becomes the name "COM3".
                this.MySerialPort.Parity = Parity.Even;
                this.MySerialPort.PortName = $"COM{this.ConnectionConfig.ComPort}";
                this.MySerialPort.StopBits = StopBits.One;

                // Subscribed on every run; it is removed again only at the end of the run together
                // with closing the port.
                this.MySerialPort.DataReceived += MySerialPort_DataReceived;

                if (!this.MySerialPort.IsOpen)
                {
                    this.MySerialPort.Open();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Could not open COM port!", "DeviceManager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            int intReadTimeOut = 20;
            // Cleared before sending, so only the reply to this query is examined.
            this.SerialPortData = "";
            // The query is a single '?' character.
            this.MySerialPort.Write(new char[] { '?' }, 0, 1);
            Thread.Sleep(intReadTimeOut);

            // The reply is awaited in 20 ms steps for up to 3000 ms, at most 150 polls, and the
            // loop ends as soon as the marker text appears.
            int intTimeout = 3000;
            while (this.SerialPortData.Contains("Dradatia") == false && intTimeout > 0)
            {
                Thread.Sleep(intReadTimeOut);
                intTimeout -= intReadTimeOut;
                // Mono never raises DataReceived: read what waits in the port
                if (this.MySerialPort.BytesToRead > 0)
                {
                    MySerialPort_DataReceived(this.MySerialPort, null);
                }
            }

            if (this.SerialPortData.Contains("Dradatia"))
            {
                // Only the text before the marker is used. The regex takes the first run that
                // starts with a letter and continues with letters and spaces, so "12 Heat Meter
                // 3Dradatia" gives "Heat Meter " with its trailing space.
                string strResult = this.SerialPortData.Substring(0, this.SerialPortData.IndexOf("Dradatia"));

                DeviceData dvcDevice = new DeviceData();
                Match m = Regex.Match(strResult, @"(?<device>[A-Za-z][A-Za-z ]*)", RegexOptions.Singleline);
                if (m.Success && m.Groups.Count > 0)
                {
                    dvcDevice.DeviceName = m.Groups["device"].Value;
                    dvcDevice.Version = "X0";
                }
                // The meter is reported even without a name match; saveMeter then replaces
                // DeviceName with "-" unless a driver plugin matches it.
                dvcWorkerd.ReportProgress(0, dvcDevice);
            }

            if (this.MySerialPort.IsOpen)
            {
                this.MySerialPort.DataReceived -= MySerialPort_DataReceived;
                this.MySerialPort.Close();
            }
        }

        private void ASCII_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState is DeviceData)
            {
                DeviceData dvcNewMeter = e.UserState as DeviceData;
                saveMeter(dvcNewMeter);
            }
        }

        /// <summary>
        /// The ASCII path sets no result and cannot be cancelled, so only the dialog is torn down.
        /// </summary>
        private void ASCII_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.ProgressBar != null)
            {
                this.ProgressBar.stopTimer();
                this.ProgressBar.CancelSearch -= Progress_CancelSearch;
                this.ProgressBar.Close();
                this.ProgressBar.Dispose();
                this.ProgressBar = null;
            }
        }

        #endregion

        /// <summary>
        /// Runs on the UI thread when the user cancels; after this ProgressBar is null, so the
        /// later RunWorkerCompleted handler skips its own dialog teardown.
        /// </summary>
        private void Progress_CancelSearch()
        {
            this.ProgressBar.stopTimer();
            cancelThread(this.ThreadSearch, 500);
            this.ProgressBar.CancelSearch -= Progress_CancelSearch;
            this.ProgressBar.Close();
            this.ProgressBar.Dispose();
            this.ProgressBar = null;
        }

        #region Save available meters

        /// <summary>
        /// Cancel a thread, wait amount of time and destroy it.
        /// </summary>
        /// <param name="bgwThreadToStop">BackgroundWorder to stop</param>
        /// <param name="intTimeToWaitInMilliSeconds">wait until background worker should be destroyed</param>
        private void cancelThread(BackgroundWorker bgwThreadToStop, int intTimeToWaitInMilliSeconds)
        {
            if (bgwThreadToStop != null)
            {
                if (bgwThreadToStop.IsBusy)
                {
                    // CancelAsync only sets CancellationPending; the fixed sleep leaves the worker
                    // time to see it before Dispose, and blocks the calling thread meanwhile.
                    bgwThreadToStop.CancelAsync();
                    Thread.Sleep(intTimeToWaitInMilliSeconds);
                }

                bgwThreadToStop.Dispose();
                bgwThreadToStop = null;
            }
        }

        /// <summary>
        /// Save the meter. The device name will be taken from the matching plugin.
        /// </summary>
        /// <param name="mtrNewMeter"></param>
        private void saveMeter(DeviceData mtrNewMeter)
        {
            // The name always starts as "-" and is replaced only by a matching plugin, so a name
            // set by the search is discarded when none matches.
            mtrNewMeter.DeviceName = "-";
            bool bNotAdd = false;

            if (this.DeviceDrivers != null)
            {
                foreach (PluginInfo pinPlugin in this.DeviceDrivers)
                {
                    bool isManuSupported = false;
                    // The meter's code is upper-cased. A plugin code containing commas is
                    // upper-cased and split, so "abc,DEF" matches a meter code "def"; a single
                    // plugin code is compared as stored and matches only if it is already upper
                    // case.
                    string code = mtrNewMeter?.ManufacturerCode.ToUpper();
                    string pinManuCode = pinPlugin.ManufacturerCode;
                    if (!string.IsNullOrEmpty(code))
                    {
                        if (pinManuCode.Contains(","))
                        {
                            string[] manufacturers = pinManuCode.ToUpper().Split(',');
                            foreach (string manufacturer in manufacturers)
                            {
                                isManuSupported = !string.IsNullOrEmpty(manufacturer) && manufacturer.Equals(code);
                                if (isManuSupported)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isManuSupported = !string.IsNullOrEmpty(pinManuCode) && pinManuCode.Equals(code);
                        }
                    }
                    // The loop over plugins continues after a match, so the last plugin matching
                    // both manufacturer and version gives the name.
                    if (isManuSupported)
                    {
                        foreach (string strVersion in pinPlugin.VersionBytes)
                        {
                            if (mtrNewMeter.Version == strVersion)
                            {
                                mtrNewMeter.DeviceName = pinPlugin.DeviceName;
                                break;
                            }
                        }
                    }
                }
            }

            // Duplicates are found with DeviceData.Equals; when an equal entry exists the new
            // object is dropped, but the control is refreshed either way.
            foreach (DeviceData mtrMeter in this.DeviceData)
            {
                if (mtrNewMeter.Equals(mtrMeter))
                {
                    bNotAdd = true;
                }
            }

            if (!bNotAdd)
            {
                // The meter object itself is stored, so later edits through On_DeviceSelected
                // change this same instance.
                DeviceData.Add(mtrNewMeter);
            }
            this.DeviceControls.Refresh();
        }
        #endregion

        #region Save and load device list

        /// <summary>
        /// Writes the whole list as XML, replacing any existing file; exceptions reach the caller
        /// after the stream is closed.
        /// </summary>
        private void On_SaveDeviceList(string strPath)
        {
            Stream streamOut = null;
            try
            {
                streamOut = File.Open(strPath, FileMode.Create);
                if (streamOut != null)
                {
                    XmlSerializer xsrlrSerializerOut = new XmlSerializer(typeof(List<DeviceData>));
                    xsrlrSerializerOut.Serialize(streamOut, this.DeviceData);
                }
            }
            finally
            {
                if (streamOut != null)
                {
                    streamOut.Close();
                }
            }
        }

        private void On_LoadDeviceList(string strPath)
        {
            Stream streamIn = null;
            try
            {
                streamIn = File.Open(strPath, FileMode.Open);
                if (streamIn != null)
                {
                    XmlSerializer xsrlrSerializerIn = new XmlSerializer(typeof(List<DeviceData>));
                    List<DeviceData> lstMeter = (List<DeviceData>)xsrlrSerializerIn.Deserialize(streamIn);

                    // The list is emptied only after deserialization succeeded and is refilled in
                    // place, so the control and interfaces holding this list object see the loaded
                    // meters; a failed read leaves the old list untouched.
                    DeviceData.Clear();
                    foreach (DeviceData mtrMeter in lstMeter)
                    {
                        DeviceData.Add(mtrMeter);
                    }
                }
            }
            finally
            {
                if (streamIn != null)
                {
                    streamIn.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Index will be send from selected DeviceData. DeviceData is an Address if it has been found by the search.
        /// </summary>
        /// <param name="index"></param>
        private void On_DeviceSelected(int index)
        {
            DeviceData selectedDevice = null;
            if (index >= 0 && index < DeviceData.Count)
            {
                selectedDevice = this.DeviceData[index];
            }

            // In secondary-address mode a meter with a negative secondary address is refused with
            // an error and no driver is loaded.
            if (selectedDevice != null && selectedDevice.SecondaryAddress < 0 && this.SearchConfig.ConnectionType == 2)
            {
                ResourceFormatter rsfResources = ResourceFormatter.CreateInstance();
                MessageBox.Show(rsfResources.getString("secerror"), rsfResources.getString("error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                LoadDeviceDriver(selectedDevice);
            }
        }

        /// <summary>
        /// If the list has been changed, the device names have to be updated
        /// </summary>
        private void updateDeviceList()
        {
            // Same naming rule as saveMeter but with a plain, case-sensitive comparison of the
            // whole manufacturer code, so a comma list in a plugin matches only a meter code equal
            // to the whole list; the last matching plugin wins. The control is not refreshed here.
            if (this.DeviceData != null && this.DeviceData.Count > 0)
            {
                foreach (DeviceData dtaData in this.DeviceData)
                {
                    dtaData.DeviceName = "-";
                    foreach (PluginInfo plgPlugin in this.DeviceDrivers)
                    {
                        if (dtaData.ManufacturerCode == plgPlugin.ManufacturerCode)
                        {
                            foreach (string strVersion in plgPlugin.VersionBytes)
                            {
                                if (dtaData.Version == strVersion)
                                {
                                    dtaData.DeviceName = plgPlugin.DeviceName;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the current communication interface
        /// </summary>
        /// <param name="intConnectionCategory"></param>
        /// <returns></returns>
        private IDevice GetCommunicationInterface(int intConnectionCategory)
        {
            // Category 0 gives the serial interface, 1 the infrared one, and any other value falls
            // back to serial; both receive the shared meter list.
            IDevice DeviceCom = null;
            switch (intConnectionCategory)
            {
                case 0://serial
                    DeviceCom = new SerialInterface(this.DeviceData);
                    break;
                case 1://infrared
                    DeviceCom = new InfraredInterface(this.DeviceData);
                    break;
                default:
                    DeviceCom = new SerialInterface(this.DeviceData);
                    break;
            }
            return DeviceCom;
        }

        #region IO functions

        /// <summary>
        /// Starts from a new default instance, so a missing or unreadable file yields defaults and
        /// any deserialization exception is swallowed; the type needs a public parameterless
        /// constructor for Activator.CreateInstance.
        /// </summary>
        private object loadObject(string strFilePath, Type tpyType)
        {
            object objObject = Activator.CreateInstance(tpyType);
            if (File.Exists(strFilePath))
            {
                FileStream fleStream = null;
                IFormatter ifrtFormatter = new BinaryFormatter();
                try
                {
                    fleStream = File.Open(strFilePath, FileMode.Open, FileAccess.Read);
                    objObject = ifrtFormatter.Deserialize(fleStream);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fleStream != null)
                    {
                        fleStream.Close();
                    }
                }
            }
            return objObject;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file; exceptions are not caught, but the stream is
        /// closed before they leave.
        /// </summary>
        private void saveObejct(string strFilePath, object objObject)
        {
            FileStream fleStream = null;
            IFormatter ifrtFormatter = new BinaryFormatter();
            try
            {
                fleStream = File.Open(strFilePath, FileMode.Create, FileAccess.Write);
                ifrtFormatter.Serialize(fleStream, objObject);
            }
            finally
            {
                if (fleStream != null)
                {
                    fleStream.Close();
                }
            }
        }
        #endregion
    }
}
