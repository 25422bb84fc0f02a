using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Device;
using DeviceDriver;
using PluginInterface;
using SyvoVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SyvoVel plug-in and the host's point-to-point ASCII search (Device) against the meter
    /// stand-in's AmfloMAG (stubs/meter/amflomag.py), behind the licence check (SentinelLDK Dongle).
    /// </summary>
    public class SyvoVelTests : IDisposable
    {
        private const int PORT = 45;
        private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(SyvoVelTests).Assembly.CodeBase).LocalPath), "..", ".."));
        private readonly Process _prcMeter;
        private readonly RecordingHost _rhsHost = new RecordingHost();
        private readonly Form _frmHost = new Form();
        private readonly StringWriter _swConsole = new StringWriter();
        private readonly TextWriter _twConsole = Console.Out;
        // the host's settings, loaded by the search, set the thread's cultures
        private readonly System.Globalization.CultureInfo _cinCulture = Thread.CurrentThread.CurrentCulture, _cinUICulture = Thread.CurrentThread.CurrentUICulture;

        public SyvoVelTests()
        {
            // the meter stand-in's AmfloMAG (stubs/meter/amflomag.json) on COM45 in the working folder
            _prcMeter = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "meter", "meter.py") + "\" --port COM" + PORT + " --data \"" + Path.Combine(Root, "stubs", "meter", "amflomag.json") + "\"")
            {
                WorkingDirectory = Environment.CurrentDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            _prcMeter.ErrorDataReceived += (s, e) => { };
            _prcMeter.BeginErrorReadLine();
            _prcMeter.StandardOutput.ReadLineAsync().Wait(10000);
            // fails here, not in a modal "could not open" box, without the preload library
            // (LD_PRELOAD=stubs/meter/libptyfix.so) that lets Mono open the link 8E1
            using (SerialPort probe = new SerialPort("COM" + PORT, 38400, Parity.Even, 8, StopBits.One))
            {
                probe.Open();
            }
            Console.SetOut(_swConsole);
            _frmHost.Size = new Size(800, 500);
            _frmHost.Show();
        }

        public void Dispose()
        {
            Console.SetOut(_twConsole);
            Thread.CurrentThread.CurrentCulture = _cinCulture;
            Thread.CurrentThread.CurrentUICulture = _cinUICulture;
            _frmHost.Close();
            try { _prcMeter.Kill(); } catch (Exception) { }
            _prcMeter.WaitForExit(2000);
        }

        /// <summary>
        /// The plug-in as the host shows and connects it.
        /// </summary>
        private AmfloMAGBasic connect()
        {
            AmfloMAGBasic plugin = new AmfloMAGBasic();
            plugin.Host = _rhsHost;
            _frmHost.Controls.Clear();
            _frmHost.Controls.Add(plugin);
            plugin.Initialize(1, 0, "COM" + PORT, 38400, 0, 0, 0, "X0", "AMT");
            plugin.connect();
            return plugin;
        }

        private static T find<T>(Control owner, string name) where T : Control
        {
            return (T)owner.Controls.Find(name, true).Single();
        }

        private static IEnumerable<Control> all(Control owner)
        {
            foreach (Control child in owner.Controls)
            {
                yield return child;
                foreach (Control grandchild in all(child))
                    yield return grandchild;
            }
        }

        private static ToolStripItem tool(Control owner, string name)
        {
            return owner.Controls.OfType<ToolStrip>().Single().Items[name];
        }

        /// <summary>
        /// Lets the windows work until the condition holds or the time is up.
        /// </summary>
        private static bool waitFor(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Answers the next modal dialog the condition picks.
        /// </summary>
        private static void onDialog(Func<Form, bool> answer)
        {
            System.Windows.Forms.Timer tmrDialog = new System.Windows.Forms.Timer();
            tmrDialog.Interval = 100;
            tmrDialog.Tick += (s, e) =>
            {
                foreach (Form frmOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    if (answer(frmOpen))
                    {
                        tmrDialog.Stop();
                        return;
                    }
                }
            };
            tmrDialog.Start();
        }

        // The point-to-point ASCII search finds the AmfloMAG (maker AMT, version X0), and
        // the driver chosen for it is the SyvoVel plug-in.
        [Fact]
        public void AsciiSearchFindsAmfloMAGAndLoadsSyvoVel()
        {
            string strPlugins = Path.Combine(Path.GetTempPath(), "syvovel" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strPlugins, "SyvoVel"));
            File.Copy(Path.Combine(Root, "bin", "plugins", "SyvoVel", "SyvoVel.dll"), Path.Combine(strPlugins, "SyvoVel", "SyvoVel.dll"));
            DeviceDriverManager drivers = new DeviceDriverManager();
            drivers.DeviceDriverCtrl = new DeviceDriverCtrl();
            drivers.DeviceDriverPath = strPlugins;
            drivers.LoadDeviceDrivers();

            DeviceManager manager = new DeviceManager();
            manager.loadConfiguration(strPlugins + Path.DirectorySeparatorChar);
            manager.ConnectionSettings.ComPort = PORT;
            SearchControl search = new SearchControl();
            manager.SearchControl = search;
            search.radioMBus.Checked = false;
            search.radioASCII.Checked = true;
            DeviceListCtrl list = new DeviceListCtrl();
            manager.DeviceListCtrl = list;
            manager.AvailableDeviceDrivers = drivers.AvilableDeviceDrivers;

            // a search that never ends would hang the test in its progress dialog: close it after 60 s
            System.Windows.Forms.Timer tmrWatchdog = new System.Windows.Forms.Timer { Interval = 60000 };
            tmrWatchdog.Tick += (s, e) => { tmrWatchdog.Stop(); Application.OpenForms.OfType<SearchProgress>().ToList().ForEach(f => f.Close()); };
            tmrWatchdog.Start();
            manager.DeviceSearch();
            tmrWatchdog.Stop();

            DeviceData found = Assert.Single(list.Devices);
            Assert.Equal("AMT", found.ManufacturerCode);
            Assert.Equal("X0", found.Version);
            Assert.Equal("AmfloMAG Basic/Smart", found.DeviceName);
            PluginControl ctrl = drivers.LoadDeviceDriver(found.ManufacturerCode, found.Version);
            Assert.Equal("SyvoVel.AmfloMAGBasic", ctrl.GetType().FullName);
        }

        // Connect reads the version and the parameters and shows them; only the pulse
        // value is open to edit.
        [Fact]
        public void ConnectReadsAndShowsParameters()
        {
            AmfloMAGBasic plugin = connect();

            Assert.Equal("AMFLO MAG Smart", find<Label>(plugin, "uiTitle").Text);
            Assert.Equal("2.10", find<TextBox>(plugin, "uiVersion").Text);
            Assert.Equal("7654321", find<TextBox>(plugin, "uiSN").Text);
            Assert.Equal("80", find<TextBox>(plugin, "uiDN").Text);
            Assert.Equal("1.2500", find<TextBox>(plugin, "uiGain").Text);
            Assert.Equal("100", find<TextBox>(plugin, "uiPulseValue").Text);
            Assert.True(find<CheckBox>(plugin, "uiFlowDirection").Checked);
            Assert.True(find<TextBox>(plugin, "uiPulseValue").Enabled);
            Assert.False(find<TextBox>(plugin, "uiDN").Enabled);
            Assert.Empty(_rhsHost.Errors);
        }

        // An edited parameter is written to the meter and read back changed.
        [Fact]
        public void EditedPulseValueIsWrittenAndReadBack()
        {
            AmfloMAGBasic plugin = connect();
            TextBox pulse = find<TextBox>(plugin, "uiPulseValue");
            pulse.Text = "250";
            Assert.Equal(Color.LightSalmon, pulse.BackColor);

            find<Button>(plugin, "uiWrite").PerformClick();

            Assert.True(waitFor(() => pulse.BackColor != Color.LightSalmon, 40000));
            Assert.Equal("250", find<TextBox>(connect(), "uiPulseValue").Text);
            Assert.Empty(_rhsHost.Errors);
        }

        // The linearisation table is read from the meter and shown.
        [Fact]
        public void LinearisationTableIsReadAndShown()
        {
            AmfloMAGBasic plugin = connect();

            tool(plugin, "uiLinTable").PerformClick();

            ListView table = find<ListView>(plugin, "uiLinearization");
            Assert.True(table.Visible);
            Assert.Equal(new[] { "0 0.200 1.0300", "1 0.800 1.0100", "2 2.000 1.0000" },
                table.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
        }

        // The flow chart draws the values the meter streams, and stops with them.
        [Fact]
        public void FlowChartDrawsStreamedValuesAndStops()
        {
            AmfloMAGBasic plugin = connect();
            Chart chart = find<Chart>(plugin, "uiChart");

            tool(plugin, "uiFlowChart_Toggle").PerformClick();
            Assert.False(find<Button>(plugin, "uiWrite").Enabled);
            Assert.True(waitFor(() => chart.Series[0].Points.Count >= 5, 20000));
            Assert.InRange(chart.Series[0].Points.Average(p => p.YValue), 40, 60);

            tool(plugin, "uiFlowChart_Toggle").PerformClick();
            waitFor(() => false, 500);
            int count = chart.Series[0].Points.Count;
            waitFor(() => false, 1000);
            Assert.Equal(count, chart.Series[0].Points.Count);
            Assert.True(find<Button>(plugin, "uiWrite").Enabled);
        }

        // The CSV export writes the parameters and the linearisation table to a file.
        [Fact]
        public void CsvExportWritesParametersToFile()
        {
            AmfloMAGBasic plugin = connect();
            string strFile = Path.Combine(Path.GetTempPath(), "syvovel" + Guid.NewGuid().ToString("N") + ".csv");
            // Mono's file dialog starts in its last folder or on the desktop, which must exist.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            onDialog(f =>
            {
                ComboBox name = all(f).OfType<ComboBox>().FirstOrDefault(c => c.Text.EndsWith(".csv"));
                if (name == null)
                    return false;
                name.Text = strFile;
                ((IButtonControl)f.AcceptButton).PerformClick();
                return true;
            });
            onDialog(f =>
            {
                if (!(f is ExportData))
                    return false;
                find<RadioButton>(f, "uiComma").Checked = true;
                ((IButtonControl)f.AcceptButton).PerformClick();
                return true;
            });

            tool(plugin, "uiExport").PerformClick();

            string[] lines = File.ReadAllLines(strFile);
            File.Delete(strFile);
            Assert.Equal("AMFLO MAG Smart", lines[1]);
            Assert.StartsWith("7654321,80,1", lines[3]);
            Assert.Contains("0,0.200,1.0300", lines);
            Assert.Contains("2,2.000,1.0000", lines);
        }

        // The service code dialog refuses a wrong code: the service fields stay locked.
        [Fact]
        public void ServiceCodeRefusesWrongCode()
        {
            AmfloMAGBasic plugin = connect();
            onDialog(f =>
            {
                if (!(f is ServiceCode))
                    return false;
                find<TextBox>(f, "uiCode").Text = "1234";
                find<Button>(f, "uiOK").PerformClick();
                return true;
            });

            tool(plugin, "uiService").PerformClick();

            Assert.False(find<TextBox>(plugin, "uiGain").Enabled);
            Assert.False(find<TextBox>(plugin, "uiOffset").Enabled);
        }

        // The right service code opens gain, offset and cut-off while no mode was raised yet.
        [Fact]
        public void ServiceCodeOpensServiceFields()
        {
            AmfloMAGBasic plugin = connect();
            onDialog(f =>
            {
                if (!(f is ServiceCode))
                    return false;
                find<TextBox>(f, "uiCode").Text = AmfloMAGBasic.ServicePassword;
                find<Button>(f, "uiOK").PerformClick();
                return true;
            });

            tool(plugin, "uiService").PerformClick();

            Assert.True(find<TextBox>(plugin, "uiGain").Enabled);
            Assert.True(find<TextBox>(plugin, "uiCutOff").Enabled);
            Assert.False(find<TextBox>(plugin, "uiDN").Enabled);
        }

        // Without a dongle no licence is found: Unlock stays hidden and locked, Admin mode
        // never comes, and the licence check says why.
        [Fact]
        public void UnlockAndAdminStayLockedWithoutDongle()
        {
            AmfloMAGBasic plugin = connect();

            Assert.Null(Dongle.IniDataLoader.GetLicenseData());
            Assert.False(Dongle.IniDataLoader.IsKeyValid(new AppINI { Company = "Company", ID = 1 }));
            Assert.Contains("Failed login to Sentinel LDK Key", _swConsole.ToString());
            RecordingHost.Call(plugin, "SyvoVel_KeyUp", plugin, new KeyEventArgs(Keys.F5));
            Assert.False(tool(plugin, "uiUnlock").Visible);

            RecordingHost.Call(plugin, "uiUnlock_Click", plugin, EventArgs.Empty);
            for (int i = 0; i < 4; i++)
            {
                RecordingHost.Call(plugin, "uiTitle_DoubleClick", plugin, EventArgs.Empty);
            }
            Assert.False(find<TextBox>(plugin, "uiSN").Enabled);
            Assert.False(find<TextBox>(plugin, "uiDN").Enabled);
            Assert.False(find<TextBox>(plugin, "uiFilter").Visible);
            Assert.False(find<Label>(plugin, "uiModifiedByMode").Visible);
        }
    }
}
