using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Device;
using DeviceDriver;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One M-Bus line: the meter stand-in (stubs/meter/meter.py) with some meters of its data file,
    /// linked as COM&lt;port&gt; in the working folder, where MBusRacX opens "COM" + port. Mono's
    /// SerialPort only opens it with stubs/meter/libptyfix.so in LD_PRELOAD of the test process.
    /// </summary>
    internal sealed class MBusLine : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(MBusLine).Assembly.CodeBase).LocalPath), "..", ".."));
        public const string METERS = "12345678,12349001,31000015";
        private readonly Process _prcMeter;
        private readonly string _strLink;

        public MBusLine(int intPort, string strMeters)
        {
            Assert.True((Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains("libptyfix"), "LD_PRELOAD must name stubs/meter/libptyfix.so (make -C stubs/meter)");
            _strLink = Path.Combine(Environment.CurrentDirectory, "COM" + intPort);
            _prcMeter = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "meter", "meter.py") + "\" --port COM" + intPort + " --dir \"" + Environment.CurrentDirectory + "\" --only " + strMeters)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            _prcMeter.ErrorDataReceived += (s, e) => { };
            _prcMeter.BeginErrorReadLine();
            Task<string> tskReady = _prcMeter.StandardOutput.ReadLineAsync();
            Assert.True(tskReady.Wait(10000), "meter stand-in did not start");
        }

        /// <summary>The stand-in's state file (JSON) as text.</summary>
        public string State
        {
            get { return File.ReadAllText(_strLink + ".state.json"); }
        }

        public void Dispose()
        {
            try { _prcMeter.Kill(); } catch (Exception) { }
            _prcMeter.WaitForExit(2000);
            try { File.Delete(_strLink); File.Delete(_strLink + ".state.json"); } catch (Exception) { }
        }
    }

    /// <summary>
    /// The M-Bus jobs of the host (Device DeviceManager, SerialInterface, DeviceListCtrl; AMBUSWinII form;
    /// Default plug-in) through the MBusRacX replacement against the meter stand-in.
    /// </summary>
    public class MBusTests
    {
        private static string NewTempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "MBusTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path + Path.DirectorySeparatorChar;
        }

        private static T Field<T>(object objOwner, string strName)
        {
            Type type = objOwner.GetType();
            FieldInfo field = null;
            while (field == null && type != null)
            {
                field = type.GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                type = type.BaseType;
            }
            return (T)field.GetValue(objOwner);
        }

        /// <summary>Raises a control's event as its menu handler does (the file dialog is the user's part).</summary>
        private static void Raise(object objOwner, string strEvent, params object[] objArgs)
        {
            Field<Delegate>(objOwner, strEvent).DynamicInvoke(objArgs);
        }

        /// <summary>A DeviceManager as the host sets it up, on the given port.</summary>
        private static DeviceManager NewManager(int intPort, out DeviceListCtrl dlcList)
        {
            DeviceManager dm = new DeviceManager();
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            dm.loadConfiguration(NewTempFolder());
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            dm.ConnectionSettings.ComPort = intPort;
            dm.ConnectionSettings.TimeoutOffset = 0;
            dlcList = new DeviceListCtrl();
            dm.DeviceListCtrl = dlcList;
            dm.AvailableDeviceDrivers = new List<PluginInfo>();
            return dm;
        }

        private static void Search(DeviceManager dm)
        {
            // the setter loads the search screen from the settings, as the host does at start
            dm.SearchControl = new SearchControl();
            OnUiContext(dm.DeviceSearch);
        }

        /// <summary>Runs a step on this thread as the host's UI thread: the search worker reports back
        /// through the WinForms context (xunit's own context would hand it to another thread).</summary>
        private static void OnUiContext(Action actStep)
        {
            SynchronizationContext sctPrevious = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // a dialog nobody closes would hang the test: close this thread's dialogs after 2 minutes
            System.Windows.Forms.Timer tmrWatchdog = new System.Windows.Forms.Timer { Interval = 120000 };
            tmrWatchdog.Tick += (s, e) =>
            {
                foreach (Form frmOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !f.InvokeRequired).ToList())
                    frmOpen.DialogResult = DialogResult.Cancel;
            };
            tmrWatchdog.Start();
            try { actStep(); }
            finally
            {
                tmrWatchdog.Stop();
                SynchronizationContext.SetSynchronizationContext(sctPrevious);
            }
        }

        private static List<DeviceData> SecondarySearch(int intPort, byte[] btyStart, int intEnd, bool bolBackward)
        {
            SerialInterface sifLine = new SerialInterface(null);
            sifLine.Retries = 0;
            List<DeviceData> lstFound = new List<DeviceData>();
            BackgroundWorker bgwSearch = new BackgroundWorker { WorkerReportsProgress = true };
            bgwSearch.DoWork += (s, e) => sifLine.SecondarySearch(bgwSearch, e, intPort, 2400, 0, false, btyStart, intEnd, bolBackward);
            bgwSearch.ProgressChanged += (s, e) => { lock (lstFound) lstFound.Add((DeviceData)e.UserState); };
            bool bolDone = false;
            bgwSearch.RunWorkerCompleted += (s, e) => bolDone = true;
            SynchronizationContext sctPrevious = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            bgwSearch.RunWorkerAsync();
            SynchronizationContext.SetSynchronizationContext(sctPrevious);
            Stopwatch sw = Stopwatch.StartNew();
            while (!bolDone && sw.ElapsedMilliseconds < 120000) Thread.Sleep(50);
            Assert.True(bolDone, "secondary search did not end");
            lock (lstFound) return lstFound.ToList();
        }

        // Primary search of a range and of a single address lists the meters there with
        // address, maker and version; an empty range adds none; Cancel ends a long search.
        [Fact]
        public void PrimarySearchListsMetersAndCancelStopsIt()
        {
            using (new MBusLine(21, MBusLine.METERS))
            {
                DeviceListCtrl dlcList;
                DeviceManager dm = NewManager(21, out dlcList);
                dm.SearchConditions.ConnectionType = 1;
                dm.SearchConditions.PrimarySearchSingleDevice = false;
                dm.SearchConditions.PrimarySearchRangeLowerLimit = 4;
                dm.SearchConditions.PrimarySearchRangeUpperLimit = 6;
                Search(dm);
                DeviceData ddtFound = Assert.Single(dlcList.Devices);
                Assert.Equal(5, ddtFound.PrimaryAddress);
                Assert.Equal(12349001, ddtFound.SecondaryAddress);
                Assert.Equal("ABC", ddtFound.ManufacturerCode);
                Assert.Equal("01", ddtFound.Version);

                dm.SearchConditions.PrimarySearchSingleDevice = true;
                dm.SearchConditions.PrimarySearchSingleDeviceValue = 1;
                Search(dm);
                Assert.Equal(new[] { 5, 1 }, dlcList.Devices.Select(d => d.PrimaryAddress));
                Assert.Equal("AMT", dlcList.Devices[1].ManufacturerCode);
                Assert.Equal("62", dlcList.Devices[1].Version);

                dm.SearchConditions.PrimarySearchSingleDevice = false;
                dm.SearchConditions.PrimarySearchRangeLowerLimit = 2;
                dm.SearchConditions.PrimarySearchRangeUpperLimit = 3;
                Search(dm);
                Assert.Equal(2, dlcList.Devices.Count);

                // whole range, Cancel on the progress dialog after 2.5 s
                dm.SearchConditions.PrimarySearchRangeLowerLimit = 0;
                dm.SearchConditions.PrimarySearchRangeUpperLimit = 250;
                System.Windows.Forms.Timer tmrCancel = new System.Windows.Forms.Timer { Interval = 2500 };
                tmrCancel.Tick += (s, e) =>
                {
                    tmrCancel.Stop();
                    SearchProgress spgOpen = Application.OpenForms.OfType<SearchProgress>().FirstOrDefault(f => !f.InvokeRequired);
                    if (spgOpen != null) Field<Button>(spgOpen, "btnCancel").PerformClick();
                };
                tmrCancel.Start();
                Stopwatch sw = Stopwatch.StartNew();
                Search(dm);
                Assert.True(sw.ElapsedMilliseconds < 10000, "search not cancelled");
                // the search thread ends after its current address and closes the port
                Thread.Sleep(5000);
            }
        }

        // Secondary search, explicit address and wildcard search: every meter once,
        // the collisions of meters sharing digits resolved.
        [Fact]
        public void SecondarySearchFindsEachMeterOnce()
        {
            using (new MBusLine(22, MBusLine.METERS))
            {
                DeviceData ddtExplicit = Assert.Single(SecondarySearch(22, new byte[] { 1, 2, 3, 4, 9, 0, 0, 1 }, 12349001, false));
                Assert.Equal(5, ddtExplicit.PrimaryAddress);
                Assert.Equal("ABC", ddtExplicit.ManufacturerCode);

                // seven wildcards, first digit counted up: 12345678 and 12349001 collide four times
                List<DeviceData> lstAll = SecondarySearch(22, new byte[] { 0, 15, 15, 15, 15, 15, 15, 15 }, 99999999, false);
                Assert.Equal(new[] { 12345678, 12349001, 31000015 }, lstAll.Select(d => d.SecondaryAddress).OrderBy(a => a));
            }
        }

        // Point-to-point M-Bus (address 254) finds the single meter on the line.
        [Fact]
        public void PointToPointSearchFindsTheSingleMeter()
        {
            using (new MBusLine(23, "31000015"))
            {
                DeviceListCtrl dlcList;
                DeviceManager dm = NewManager(23, out dlcList);
                dm.SearchConditions.ConnectionType = 0;
                dm.SearchConditions.PointToPoint_MBus = true;
                Search(dm);
                DeviceData ddtFound = Assert.Single(dlcList.Devices);
                Assert.Equal(10, ddtFound.PrimaryAddress);
                Assert.Equal(31000015, ddtFound.SecondaryAddress);
                Assert.Equal("EMU", ddtFound.ManufacturerCode);
            }
        }

        // Broadcasts to 0xFF: date, billing dates 1 and 2 show in a later read; the new
        // baud rate and the application reset show in the stand-in's state.
        [Fact]
        public void BroadcastsReachEveryMeter()
        {
            using (MBusLine mblLine = new MBusLine(24, MBusLine.METERS))
            {
                DeviceListCtrl dlcList;
                DeviceManager dm = NewManager(24, out dlcList);
                dm.setDate(0xFF, new DateTime(2027, 3, 4, 5, 6, 0));
                dm.setBillingDate(0xFF, 1, new DateTime(2027, 5, 15));
                dm.setBillingDate(0xFF, 2, new DateTime(2027, 6, 16));

                dm.SearchConditions.ConnectionType = 1;
                dm.SearchConditions.PrimarySearchSingleDevice = true;
                dm.SearchConditions.PrimarySearchSingleDeviceValue = 5;
                Search(dm);
                List<string> lstValues = Assert.Single(dlcList.Devices).DataPointList.Select(p => p.Value).ToList();
                Assert.Contains("04.03.2027 05:06", lstValues);
                Assert.Contains("15.05.2027", lstValues);
                Assert.Contains("16.06.2027", lstValues);

                dm.appReset(0xFF);
                dm.setBaudrate(0xFF, 9600);
                Thread.Sleep(300);
                string strState = mblLine.State;
                Assert.Equal(new[] { "9600", "9600", "9600" }, Regex.Matches(strState, "\"baud\": (\\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
                Assert.Equal(new[] { "1", "1", "1" }, Regex.Matches(strState, "\"resets\": (\\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
            }
        }

        // The device list saved as XML comes back in a new manager (after a restart).
        [Fact]
        public void DeviceListSurvivesSaveAndLoad()
        {
            string strFile = NewTempFolder() + "devices.xml";
            using (new MBusLine(25, MBusLine.METERS))
            {
                DeviceListCtrl dlcList;
                DeviceManager dm = NewManager(25, out dlcList);
                dm.SearchConditions.ConnectionType = 1;
                dm.SearchConditions.PrimarySearchSingleDevice = true;
                dm.SearchConditions.PrimarySearchSingleDeviceValue = 10;
                Search(dm);
                Assert.Single(dlcList.Devices);
                Raise(dlcList, "On_SaveDeviceList", strFile);
            }

            DeviceListCtrl dlcLoaded;
            NewManager(25, out dlcLoaded);
            Raise(dlcLoaded, "On_LoadDeviceList", strFile);
            DeviceData ddtLoaded = Assert.Single(dlcLoaded.Devices);
            Assert.Equal(10, ddtLoaded.PrimaryAddress);
            Assert.Equal(31000015, ddtLoaded.SecondaryAddress);
            Assert.Equal("EMU", ddtLoaded.ManufacturerCode);
            Assert.Equal("10", ddtLoaded.Version);
        }

        /// <summary>The host's main form (AMBUSWinII, loaded from bin/) with the plug-ins of bin/plugins, its settings in a
        /// new folder and the connection on the given port.</summary>
        private static Form NewHost(int intPort, int intConnectionType)
        {
            Type typHost = Assembly.LoadFrom(Path.Combine(MBusLine.Root, "bin", "AMBUSWinII.exe")).GetType("AMBUSWinII.AMBUSWinII");
            typHost.GetField("DEVICEDRIVERPATH", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(MBusLine.Root, "bin", "plugins"));
            typHost.GetField("CONFIGPATH", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, NewTempFolder());
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            Form frmHost = (Form)Activator.CreateInstance(typHost);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            DeviceManager dm = Field<DeviceManager>(frmHost, "DeviceManager");
            dm.ConnectionSettings.ComPort = intPort;
            dm.ConnectionSettings.TimeoutOffset = 0;
            dm.SearchConditions.ConnectionType = intConnectionType;
            dm.SearchConditions.PrimarySearchSingleDevice = true;
            return frmHost;
        }

        /// <summary>Searches one primary address with the host's search screen, then chooses the first meter in its list.</summary>
        private static void SearchAndChoose(Form frmHost, int intPrimary)
        {
            DeviceManager dm = Field<DeviceManager>(frmHost, "DeviceManager");
            dm.SearchConditions.PrimarySearchSingleDeviceValue = intPrimary;
            dm.SearchControl = Field<SearchControl>(frmHost, "uiSearch");
            OnUiContext(dm.DeviceSearch);
            Raise(Field<DeviceListCtrl>(frmHost, "uiDeviceList"), "On_DeviceSelected", 0);
        }

        // Choosing a meter loads the Default plug-in (no other claims it), connects and the
        // status says connected; a meter that does not answer leaves the error in the status, also when
        // the plug-in reports it from Initialize.
        [Fact]
        public void ChoosingAMeterConnectsItsPluginAndASilentOneShowsTheError()
        {
            using (new MBusLine(26, MBusLine.METERS))
            {
                Form frmHost = NewHost(26, 1);
                DeviceDriverCtrl ddcState = Field<DeviceDriverCtrl>(frmHost, "uiDeviceDrivers");
                SearchAndChoose(frmHost, 1);
                Assert.Equal("Default.DefaultPlugin", Field<object>(frmHost, "ActivePlugin").GetType().FullName);
                Assert.Equal(DeviceDriverInfoState.CONNECTED, ddcState.State);

                // the same meter, but the list says it answers at 99
                Field<DeviceListCtrl>(frmHost, "uiDeviceList").Devices[0].PrimaryAddress = 99;
                Raise(Field<DeviceListCtrl>(frmHost, "uiDeviceList"), "On_DeviceSelected", 0);
                Assert.Equal(DeviceDriverInfoState.ERROR, ddcState.State);

                // aquadata reads in Initialize: its error from a silent meter stays shown
                Field<DeviceListCtrl>(frmHost, "uiDeviceList").Devices[0].ManufacturerCode = "AQD";
                Field<DeviceListCtrl>(frmHost, "uiDeviceList").Devices[0].Version = "01";
                Raise(Field<DeviceListCtrl>(frmHost, "uiDeviceList"), "On_DeviceSelected", 0);
                Assert.Equal("aquadataPlugin.aquadata", Field<object>(frmHost, "ActivePlugin").GetType().FullName);
                Assert.Equal(DeviceDriverInfoState.ERROR, ddcState.State);
                frmHost.Dispose();
            }
        }

        // The Default plug-in lists the standard telegram's records with values and units,
        // changes the primary address (the meter answers there only, the host's list follows)
        // and exports the list as text.
        [Fact]
        public void DefaultPluginReadsChangesAddressAndExports()
        {
            using (MBusLine mblLine = new MBusLine(27, MBusLine.METERS))
            {
                Form frmHost = NewHost(27, 1);
                SearchAndChoose(frmHost, 5);
                Control ctlPlugin = Field<Control>(frmHost, "ActivePlugin");
                ListView livRecords = Field<ListView>(ctlPlugin, "livStandartTelegram");
                List<string[]> lstRows = livRecords.Items.Cast<ListViewItem>().Select(i => new[] { i.SubItems[0].Text, i.SubItems[1].Text, i.SubItems[2].Text }).ToList();
                Assert.Contains(lstRows, r => r[0].Contains("Energy") && r[1] == "4711" && r[2] == "[kWh]");
                Assert.Contains(lstRows, r => r[0].Contains("Flow temperature") && r[1] == "70.2" && r[2] == "[°C]");

                // the edit dialog: new address 7
                System.Windows.Forms.Timer tmrDialog = new System.Windows.Forms.Timer { Interval = 100 };
                tmrDialog.Tick += (s, e) =>
                {
                    Form frmEdit = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "EditValue" && f.Modal && !f.InvokeRequired);
                    if (frmEdit == null) return;
                    tmrDialog.Stop();
                    Field<NumericUpDown>(frmEdit, "nudNewValue").Value = 7;
                    Field<Button>(frmEdit, "btnParametrise").PerformClick();
                };
                tmrDialog.Start();
                OnUiContext(() => ctlPlugin.GetType().GetMethod("btnEdit_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctlPlugin, new object[] { null, EventArgs.Empty }));
                Assert.Contains("\"primary\": 7", mblLine.State);
                Assert.Equal(7, Field<DeviceListCtrl>(frmHost, "uiDeviceList").Devices[0].PrimaryAddress);
                Assert.Equal(DeviceDriverInfoState.CONNECTED, Field<DeviceDriverCtrl>(frmHost, "uiDeviceDrivers").State);

                SerialInterface sifLine = new SerialInterface(null) { Retries = 0 };
                Assert.Empty(PrimarySearch(sifLine, 27, 5));
                Assert.Equal(12349001, Assert.Single(PrimarySearch(sifLine, 27, 7)).SecondaryAddress);

                // export: the save dialog gets a file name in a new folder
                string strFile = NewTempFolder() + "export.txt";
                tmrDialog = new System.Windows.Forms.Timer { Interval = 100 };
                tmrDialog.Tick += (s, e) =>
                {
                    Form frmSave = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f != frmHost && !f.InvokeRequired);
                    if (frmSave == null) return;
                    tmrDialog.Stop();
                    ComboBox cbxName = AllControls(frmSave).OfType<ComboBox>().First(c => c.Text.EndsWith(".txt"));
                    cbxName.Text = strFile;
                    frmSave.AcceptButton.PerformClick();
                };
                tmrDialog.Start();
                OnUiContext(() => ctlPlugin.GetType().GetMethod("tsbExport_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctlPlugin, new object[] { null, EventArgs.Empty }));
                string[] strLines = File.ReadAllLines(strFile);
                Assert.Contains(strLines, l => l.EndsWith("\t7"));
                Assert.Contains(strLines, l => l.Contains("Energy") && l.Contains("\t4711\t[kWh]"));
                frmHost.Dispose();
            }
        }

        private static IEnumerable<Control> AllControls(Control ctlParent)
        {
            foreach (Control ctlChild in ctlParent.Controls)
            {
                yield return ctlChild;
                foreach (Control ctlInner in AllControls(ctlChild)) yield return ctlInner;
            }
        }

        private static List<DeviceData> PrimarySearch(SerialInterface sifLine, int intPort, int intAddress)
        {
            List<DeviceData> lstFound = new List<DeviceData>();
            BackgroundWorker bgwSearch = new BackgroundWorker { WorkerReportsProgress = true };
            bgwSearch.ProgressChanged += (s, e) => { lock (lstFound) lstFound.Add((DeviceData)e.UserState); };
            bool bolDone = false;
            bgwSearch.DoWork += (s, e) => sifLine.PrimarySearch(bgwSearch, e, intPort, 2400, 0, false, intAddress, intAddress);
            bgwSearch.RunWorkerCompleted += (s, e) => bolDone = true;
            SynchronizationContext sctPrevious = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            bgwSearch.RunWorkerAsync();
            SynchronizationContext.SetSynchronizationContext(sctPrevious);
            Stopwatch sw = Stopwatch.StartNew();
            while (!bolDone && sw.ElapsedMilliseconds < 30000) Thread.Sleep(50);
            lock (lstFound) return lstFound.ToList();
        }
    }
}
