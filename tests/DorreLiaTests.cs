using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Device;
using DeviceDriver;
using DorreLia;
using IPageData;
using MySmartPage;
using PluginInterface;
using Progress;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DorreLia plug-in with MySmartPage and Progress, and the infrared search
    /// (Device), against the meter stand-in's Valritix MAG Smart (stubs/meter/dorrelia.py) through
    /// the DeviceConnection and IrDASearch stand-ins (stubs/DeviceConnection).
    /// </summary>
    [Collection("DeviceConnection")]
    public class DorreLiaTests : IDisposable
    {
        /// <summary>
        /// The plug-in's host as the plug-in sees it: a form that takes errors and meter changes.
        /// </summary>
        private class Host : Form, IPluginHost
        {
            /// <summary>
            /// Each reported error as "code: message"; tests expect it empty or with a single
            /// entry.
            /// </summary>
            public List<string> Errors = new List<string>();
            /// <summary>
            /// Per reported change: old primary, old secondary, new primary and new secondary
            /// address.
            /// </summary>
            public List<int[]> Changes = new List<int[]>();

            public void Error(int intErrorCode, string strErrorMessage, IPlugin Plugin) { Errors.Add(intErrorCode + ": " + strErrorMessage); }

            public void MeterChanged(int intOldPrimaryAddress, int intOldSecondaryAddress, string strOldManufacturerCode, string strOldVersion, int intNewPrimaryAddress, int intNewSecondaryAddress, string strNewManufacturerCode, string strNewVersion)
            {
                Changes.Add(new[] { intOldPrimaryAddress, intOldSecondaryAddress, intNewPrimaryAddress, intNewSecondaryAddress });
            }

            public void LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer) { }
        }

        private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(DorreLiaTests).Assembly.CodeBase).LocalPath), "..", ".."));
        /// <summary>
        /// A fresh temporary folder per test instance for meter links, the macro and export files;
        /// Dispose deletes it.
        /// </summary>
        private readonly string _strFolder = Path.Combine(Path.GetTempPath(), "dorrelia" + Guid.NewGuid().ToString("N"));
        private readonly List<Process> _arlMeters = new List<Process>();
        private readonly List<string> _arlLinks = new List<string>();
        private Host _hstHost;

        public DorreLiaTests()
        {
            Directory.CreateDirectory(_strFolder);
            // Mono looks for the native stand-ins beside the assembly that imports them, here its
            // shadow copy.
            foreach (Assembly asm in new[] { typeof(ControlDorreLia).Assembly, typeof(InfraredInterface).Assembly })
            {
                // Four checks in all: both libraries beside both assemblies.
                foreach (string strLib in new[] { "libDeviceConnection.so", "libIrDASearch.so" })
                {
                    // The shadow copy folder outlives a run: a copy from an older build is replaced.
                    string strNative = Path.Combine(Path.GetDirectoryName(asm.Location), strLib);
                    string strBuilt = Path.Combine(Root, "bin", strLib);
                    // Copied whenever the times differ in either direction. A missing copy also
                    // differs, since GetLastWriteTimeUtc gives a fixed 1601 time for a file that
                    // does not exist.
                    if (File.GetLastWriteTimeUtc(strNative) != File.GetLastWriteTimeUtc(strBuilt))
                        File.Copy(strBuilt, strNative, true);
                }
            }
        }

        public void Dispose()
        {
            // The host form goes first, which also disposes the plug-in it holds, before the
            // meters it talks to are ended.
            if (_hstHost != null)
                _hstHost.Dispose();
            foreach (Process prcMeter in _arlMeters)
            {
                try { prcMeter.Kill(); } catch (Exception) { }
                prcMeter.WaitForExit(2000);
            }
            foreach (string strLink in _arlLinks)
                File.Delete(strLink);
            try { Directory.Delete(_strFolder, true); } catch (Exception) { }
        }

        private string startMeter(string strLink, string strArguments)
        {
            return startMeter(_strFolder, strLink, strArguments);
        }

        private string startMeter(string strFolder, string strLink, string strArguments)
        {
            // Runs dorrelia.py with the link name and meter arguments in the given folder. The
            // process is listed before the wait, so Dispose ends it even if the link never
            // appears.
            _arlMeters.Add(Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "meter", "dorrelia.py") + "\" " + strLink + " " + strArguments)
            {
                WorkingDirectory = strFolder,
                UseShellExecute = false
            }));
            string strPath = Path.Combine(strFolder, strLink);
            _arlLinks.Add(strPath);
            // Polls up to 100 times at 50 ms, about 5 s; the path is returned whether the link
            // exists or not.
            for (int i = 0; i < 100 && !File.Exists(strPath); i++)
                Thread.Sleep(50);
            return strPath;
        }

        /// <summary>
        /// Starts a meter at primary address 1, secondary 22334455 and connects the plug-in to it
        /// as the host does (Initialize, then connect).
        /// </summary>
        private PluginControl connect(PluginControl plugin)
        {
            // The meter addresses given here match the 1 and 22334455 passed to Initialize below.
            string strLink = startMeter("COM7", "primary=1 secondary=22334455");
            _hstHost = new Host();
            _hstHost.Size = new System.Drawing.Size(800, 500);
            plugin.Host = _hstHost;
            plugin.Dock = DockStyle.Fill;
            _hstHost.Controls.Add(plugin);
            _hstHost.Show();
            // Initialize gets the full link path rather than "COM7"; "E0" and "AMT" are the same
            // pair the driver test loads its driver with.
            plugin.Initialize(0, 1, strLink, 2400, 0, 1, 22334455, "E0", "AMT");
            plugin.connect();
            // Lets the shown form handle what connect queued before the test looks at it.
            Application.DoEvents();
            return plugin;
        }

        private static T find<T>(Control ctrParent) where T : Control
        {
            foreach (Control ctrChild in ctrParent.Controls)
            {
                // Depth-first: a child's descendants are searched before its next sibling, so the
                // first match in control order wins; null when none matches.
                T found = ctrChild as T ?? find<T>(ctrChild);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Selects a page in the page menu; the plug-in loads its row into the panel.
        /// </summary>
        private static Panel open(ControlDorreLia plugin, string strIdentifier)
        {
            ListView lvwMenu = find<ListView>(plugin);
            // First throws when no menu item has that text.
            lvwMenu.Items.Cast<ListViewItem>().First(i => i.Text == strIdentifier).Selected = true;
            Application.DoEvents();
            // Find with true searches all descendants by Name; indexing [0] throws if no control
            // is named PanelPages.
            return (Panel)plugin.Controls.Find("PanelPages", true)[0];
        }

        private static T pageControl<T>(Panel pnlPages, string strIdentifier) where T : PageControl
        {
            // Matches on the page's Identifier; First throws if the panel holds no such page.
            return pnlPages.Controls.OfType<T>().First(c => c.Page.Identifier == strIdentifier);
        }

        private static object call(object obj, string strMethod, params object[] args)
        {
            // Picks the first method with that name and argument count without comparing types.
            // Arguments must therefore already have the parameters' exact types, as the uint
            // values in the export test do.
            return obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == strMethod && m.GetParameters().Length == args.Length).Invoke(obj, args);
        }

        private static object field(object obj, string strField)
        {
            // Non-public instance fields only; a public field is not found.
            return obj.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        /// <summary>
        /// Types a value into a page control's text box and commits it with Enter.
        /// </summary>
        private static void enter(PageControl ctrPage, string strValue)
        {
            // The first TextBox inside the page control, in find's order.
            TextBox tbxValue = find<TextBox>(ctrPage);
            tbxValue.Text = strValue;
            // The commit handler is called as Enter would call it, and the events then let the
            // control show the result.
            call(ctrPage, "tbxPageControlValue_Commit", tbxValue, EventArgs.Empty);
            Application.DoEvents();
        }

        // The infrared search finds the meters the stand-in offers on its infrared link.
        [Fact]
        public void InfraredSearchFindsTheMetersOnTheInfraredLink()
        {
            // The infrared links are found in the working folder.
            startMeter(Environment.CurrentDirectory, "IrDA1", "primary=3 secondary=11112222");
            startMeter(Environment.CurrentDirectory, "IrDA2", "primary=4 secondary=33334444");
            // Filled from ProgressChanged: each meter found arrives as a DeviceData in UserState.
            List<DeviceData> arlFound = new List<DeviceData>();
            BackgroundWorker bgwWorker = new BackgroundWorker { WorkerReportsProgress = true };
            bgwWorker.ProgressChanged += (s, e) => arlFound.Add((DeviceData)e.UserState);
            DoWorkEventArgs args = new DoWorkEventArgs(null);
            // Called directly rather than through RunWorkerAsync, so the search runs on the test
            // thread and leaves its result in args.
            new InfraredInterface(new List<DeviceData>()).PrimarySearch(bgwWorker, args, 1, 2400, 0, true, 0, 5);

            Assert.True((bool)args.Result);
            // Each entry reads primary, secondary, manufacturer, version; both meters are found in
            // link order, with the addresses they were started with.
            Assert.Equal(new[] { "3 11112222 AMT E0", "4 33334444 AMT E0" },
                arlFound.Select(d => d.PrimaryAddress + " " + d.SecondaryAddress + " " + d.ManufacturerCode + " " + d.Version).ToArray());
        }

        // The host's driver manager loads DorreLia for the AMT/E0 meter; the page menu
        // lists the matrix pages and each page shows its values.
        [Fact]
        public void HostLoadsDorreLiaAndThePagesShowTheirValues()
        {
            // Loads the drivers from bin/plugins under Root, then picks one for manufacturer AMT
            // and version E0.
            DeviceDriverManager manager = new DeviceDriverManager();
            manager.DeviceDriverCtrl = new DeviceDriverCtrl();
            manager.DeviceDriverPath = Path.Combine(Root, "bin", "plugins");
            manager.LoadDeviceDrivers();
            PluginControl plugin = connect(manager.LoadDeviceDriver("AMT", "E0"));

            Assert.Equal("DorreLia.ControlDorreLia", plugin.GetType().FullName);
            Assert.Empty(_hstHost.Errors);
            Assert.Equal(new[] { "Meter data", "Date and time", "Billing date", "Settings", "Service", "MEMORY", "Version", "M-Bus" },
                find<ListView>(plugin).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());

            // Item 3 is Settings in the list above; its panel gets one control per page, in this
            // order.
            find<ListView>(plugin).Items[3].Selected = true;
            Application.DoEvents();
            Control pnlPages = plugin.Controls.Find("PanelPages", true)[0];
            Assert.Equal(new[] { "ListPageControl", "FloatPageControl", "ShortFloatPageControl", "UnitListPageControl", "ExtendetListPageControl" },
                pnlPages.Controls.Cast<Control>().Select(c => c.GetType().Name).ToArray());
            // Controls[1] is the FloatPageControl, showing 1.0; Controls[3] is the unit list,
            // showing m3/h.
            Assert.Equal("1.0", find<TextBox>(pnlPages.Controls[1]).Text);
            Assert.Equal("m3/h", find<ComboBox>(pnlPages.Controls[3]).Text);
        }

        // A page value is changed and written and reads back changed; a page above the
        // current lock level cannot be changed.
        [Fact]
        public void PageValueIsWrittenAndReadBackButNotAboveTheLockLevel()
        {
            ControlDorreLia plugin = (ControlDorreLia)connect(new ControlDorreLia());

            Panel pnlPages = open(plugin, "Settings");
            // Written through the commit handler; the page's current value then holds 2.5.
            enter(pageControl<FloatPageControl>(pnlPages, "Pulse value"), "2.5");
            Assert.Equal("2.5", ((FloatPage)pageControl<FloatPageControl>(pnlPages, "Pulse value").Page).strCurrentValue);

            FloatPageControl ctrLocked = pageControl<FloatPageControl>(open(plugin, "Service"), "Calibration factor");
            enter(ctrLocked, "1.1");
            // Calibration factor lies above the current lock level. 1.1 is refused and the box
            // shows 1.002 again, and the reopened page reads the same, so the meter kept its
            // value.
            Assert.Equal("1.002", find<TextBox>(ctrLocked).Text);
            Assert.Equal("1.002", ((FloatPage)pageControl<FloatPageControl>(open(plugin, "Service"), "Calibration factor").Page).strCurrentValue);

            IndexPageControl ctrMemory = pageControl<IndexPageControl>(open(plugin, "MEMORY"), "Memory");
            // An index past the end falls back to 2, the last of the memory indices 0, 1 and 2
            // that the export lists.
            enter(ctrMemory, "99999999999");
            Assert.Equal("2", find<TextBox>(ctrMemory).Text);
        }

        // Setting the primary address and the secondary address is reported to the
        // host, and the meter answers at its new addresses.
        [Fact]
        public void AddressChangesAreReportedToTheHost()
        {
            ControlDorreLia plugin = (ControlDorreLia)connect(new ControlDorreLia());

            enter(pageControl<IndexPageControl>(open(plugin, "M-Bus"), "Primary address"), "9");
            enter(pageControl<NumberPageControl>(open(plugin, "M-Bus"), "Secondary address"), "55667788");

            // One change per write: primary 1 to 9 with the secondary unchanged, then secondary
            // 22334455 to 55667788 at primary 9.
            Assert.Equal(new[] { "1 22334455 9 22334455", "9 22334455 9 55667788" }, _hstHost.Changes.Select(c => string.Join(" ", c)).ToArray());
            // Reopening the page reads it again from the meter at its new addresses.
            Panel pnlPages = open(plugin, "M-Bus");
            Assert.Equal(9, ((IndexPage)pageControl<IndexPageControl>(pnlPages, "Primary address").Page).intValue);
            Assert.Equal(55667788, ((NumberPage)pageControl<NumberPageControl>(pnlPages, "Secondary address").Page).intValue);
        }

        // A macro of writes is recorded, stopped and saved, and replayed onto the meter.
        [Fact]
        public void RecordedMacroIsSavedAndReplayed()
        {
            ControlDorreLia plugin = (ControlDorreLia)connect(new ControlDorreLia());
            string strMacro = Path.Combine(_strFolder, "macro.xml");
            // The plug-in's private device object; its Record property and macro file methods are
            // used directly.
            object dvcDevice = field(plugin, "m_Device");

            // Recording starts as the record button starts it, here with a null sender.
            call(plugin, "BtnRecord_Click", null, EventArgs.Empty);
            enter(pageControl<FloatPageControl>(open(plugin, "Settings"), "Pulse value"), "3.5");
            enter(pageControl<ShortFloatPageControl>(open(plugin, "Settings"), "Low flow"), "1.5");
            // Recording stops through the Record property after the two writes; WriteRecords
            // returns the number saved, 2.
            dvcDevice.GetType().GetProperty("Record").SetValue(dvcDevice, false);
            Assert.Equal(2, call(dvcDevice, "WriteRecords", strMacro));

            // Pulse value is moved away from 3.5, so only a replay can bring 3.5 back.
            enter(pageControl<FloatPageControl>(open(plugin, "Settings"), "Pulse value"), "1");
            // as the play button does after its file dialog
            Assert.Equal(2, call(dvcDevice, "ReadRecords", strMacro));
            // LoadPage is called as after the play button's replay, before the page is reopened.
            call(plugin, "LoadPage");
            Panel pnlPages = open(plugin, "Settings");
            Assert.Equal("3.5", ((FloatPage)pageControl<FloatPageControl>(pnlPages, "Pulse value").Page).strCurrentValue);
            Assert.Equal("1.5", ((ShortFloatPage)pageControl<ShortFloatPageControl>(pnlPages, "Low flow").Page).strCurrentValue);
        }

        // The checked pages are exported as CSV, the MEMORY page once per memory index.
        [Fact]
        public void CheckedPagesAreExportedAsCsv()
        {
            ControlDorreLia plugin = (ControlDorreLia)connect(new ControlDorreLia());
            string strFile = Path.Combine(_strFolder, "export.csv");
            // The export takes a progress form; its sub-range end is set to 100 before use, and
            // the form is closed after the writer.
            CalculatedProgress progress = new CalculatedProgress(false);
            progress.SubProgressEndValue = 100;
            ListView lvwMenu = find<ListView>(plugin);
            using (StreamWriter sw = new StreamWriter(strFile))
            {
                // Row 0 is Meter data and row 5 is MEMORY, in the menu order.
                foreach (int intRow in new[] { 0, 5 })
                {
                    ValidPage page = (ValidPage)lvwMenu.Items[intRow].Tag;
                    // The row and 1 are passed as uint: the reflective call matches by count only,
                    // and Invoke does not convert an int to uint.
                    object[] args = { sw, page.Identifier, (uint)page.Row, 1u, plugin.MaxColumns, progress };
                    call(plugin, "ExportPage", args);
                }
            }
            progress.Close();

            Assert.Null(plugin.LastError);
            // Each page starts with an empty line and its name. MEMORY writes one row per value,
            // with one column per index 0, 1 and 2.
            Assert.Equal(new[] { "", "Meter data", "Volume;00012345678;m3", "Volume reverse;00000012045;m3", "Flow rate;12.5;m3/h", "Status;OK",
                "", "MEMORY", "Memory;0;1;2", "Date;31.12.2025;31.12.2024;31.12.2023", "Volume;00010500000 m3;00008200000 m3;00005100000 m3" },
                File.ReadAllLines(strFile));
        }

        // A meter that does not answer: connect reports the DeviceConnection error to the host.
        [Fact]
        public void ConnectWithoutMeterReportsTheDeviceConnectionError()
        {
            ControlDorreLia plugin = (ControlDorreLia)connect(new ControlDorreLia());
            // Initialized again on the same link, with 99 where 1 was, so no meter answers there;
            // then reconnected.
            plugin.Initialize(0, 1, Path.Combine(_strFolder, "COM7"), 2400, 0, 99, 22334455, "E0", "AMT");
            plugin.disconnect();
            plugin.connect();

            // Single shows that the first connect reported nothing and the second exactly one
            // error, carrying code 13007.
            Assert.Contains("13007: No answer received from the device", Assert.Single(_hstHost.Errors));
        }

        // The host's Cancel in the connection dialog disconnects and connects the same plug-in:
        // it stays usable and lists its pages once.
        [Fact]
        public void ReconnectAfterDisconnectListsThePagesOnce()
        {
            ControlDorreLia plugin = (ControlDorreLia)connect(new ControlDorreLia());
            plugin.disconnect();
            plugin.connect();

            Assert.False(plugin.IsDisposed);
            // Eight items, as after the first connect, so the pages were not added a second time.
            Assert.Equal(8, find<ListView>(plugin).Items.Count);
            Assert.Equal("1.0", find<TextBox>(pageControl<FloatPageControl>(open(plugin, "Settings"), "Pulse value")).Text);
        }

        // A unit list choice beyond the last element is clamped to the last one.
        [Fact]
        public void UnitListChoiceIsClampedToTheLastElement()
        {
            // Fields are ASCII separated by ';'. The two unit names are split by byte 0xA2,
            // written where the '|' stood.
            byte[] btyTelegram = System.Text.Encoding.ASCII.GetBytes("2;1;1;4;3;Flow unit;m3/h|l/s;0;");
            btyTelegram[Array.IndexOf(btyTelegram, (byte)'|')] = 0xA2;
            UnitListPage page = new UnitListPage(btyTelegram);
            // Two elements have indices 0 and 1, so a choice of 5 comes back as 1, and the M-Bus
            // data then carries "1;".
            Assert.Equal(1, page.checkDataCorectness(5));
            Assert.Equal("1;", page.getMBusData());
        }

        // The progress form shows while the pages are read.
        [Fact]
        public void ProgressFormShowsWhilePagesAreRead()
        {
            ControlDorreLia plugin = new ControlDorreLia();
            int intShown = 0;
            bool bolRunning = true;
            // Polls every 20 ms from another thread while connect and open run on the test thread.
            // It keeps the largest sub-progress value seen while the form was visible.
            Thread thrWatch = new Thread(() =>
            {
                while (bolRunning)
                {
                    CalculatedProgress progress = plugin.ProgressBar;
                    if (progress != null && progress.Visible)
                        intShown = Math.Max(intShown, progress.SubProgressActualValue);
                    Thread.Sleep(20);
                }
            });
            thrWatch.Start();
            connect(plugin);
            open(plugin, "Settings");
            // Ends the loop; Join waits at most 2 s for the thread to see it.
            bolRunning = false;
            thrWatch.Join(2000);

            // At least 3 means the form was seen part way through the reads; afterwards the
            // plug-in no longer holds it.
            Assert.True(intShown >= 3, "progress seen at " + intShown);
            Assert.Null(plugin.ProgressBar);
        }
    }
}
