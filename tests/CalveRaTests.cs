using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalveRa;
using Newtonsoft.Json.Linq;
using VelnefenLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CalveRa, the Velnefen ST service tool, through its own forms, Program and Coordinator
    /// against the meter stand-in's Velnefen ST (stubs/meter/velnefenst.py, alone of
    /// stubs/meter/meters.json), linked as COM61 in the working folder. Settings go to a file of
    /// the test's own. The forms are worked through their own click handlers, as their buttons do.
    /// </summary>
    [Collection("BusLibrary Communicator")]
    public class CalveRaTests
    {
        private const byte PORT = 61;
        private const byte NO_METER_PORT = 60;
        private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(CalveRaTests).Assembly.CodeBase).LocalPath), "..", ".."));

        /// <summary>The stand-in with the Velnefen ST on COM61.</summary>
        private sealed class Meter : IDisposable
        {
            private readonly Process _process;
            private DateTime _lastFrame = DateTime.Now;

            public Meter()
            {
                var start = new ProcessStartInfo("python3", $"\"{Path.Combine(Root, "stubs", "meter", "meter.py")}\" --port COM{PORT} --dir \"{Environment.CurrentDirectory}\" --only 30012345")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                _process = Process.Start(start);
                _process.ErrorDataReceived += (sender, e) => _lastFrame = DateTime.Now;
                _process.BeginErrorReadLine();
                Task<string> ready = _process.StandardOutput.ReadLineAsync();
                Assert.True(ready.Wait(10000) && (ready.Result ?? "").StartsWith("ready"), "meter stand-in did not start");
            }

            /// <summary>Waits until the background reads have ended (no frame for 1.5 s), running the forms' messages.</summary>
            public void WaitQuiet()
            {
                var watch = Stopwatch.StartNew();
                while ((DateTime.Now - _lastFrame).TotalMilliseconds < 1500 && watch.ElapsedMilliseconds < 60000)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Application.DoEvents();
            }

            /// <summary>The meter as the stand-in keeps it.</summary>
            public JObject State => (JObject)JObject.Parse(File.ReadAllText($"COM{PORT}.state.json"))["meters"][0];

            public void Dispose()
            {
                try { _process.Kill(); } catch (Exception) { }
                _process.WaitForExit(2000);
                foreach (string file in new[] { $"COM{PORT}", $"COM{PORT}.state.json" })
                    try { File.Delete(file); } catch (Exception) { }
            }
        }

        /// <summary>"Run Program": the service tool as Main builds it, connected on the settings.</summary>
        private sealed class ServiceTool : IDisposable
        {
            public Meter Meter { get; } = new Meter();
            public FormVelnefenST Form { get; } = new FormVelnefenST();
            public VelnefenSTControl View => Form.View;

            public ServiceTool(Settings settings, bool show = false)
            {
                if (show) { Form.Show(); }
                var coordinator = new Coordinator(View);
                Assert.True(Program.Initialize(coordinator, settings));
                coordinator.Connect();
                Meter.WaitQuiet();
            }

            public void Dispose()
            {
                Form.Dispose();
                Meter.Dispose();
            }
        }

        private static Settings OnPort(byte port)
        {
            Settings.FileName = Path.Combine(Environment.CurrentDirectory, "CalveRaTests.settings.xml");
            File.Delete(Settings.FileName);
            Settings settings = Settings.Load();
            settings.COM.Port = port;
            return settings;
        }

        private static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>The test dialog's log, once the messages posted to it have been shown.</summary>
        private static string Messages(FormTestCOM dialog)
        {
            for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
            return Get<TextBox>(dialog, "uiMessages").Text;
        }

        /// <summary>Runs a click handler of a form or control, as its button does.</summary>
        private static void Click(object control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { control, EventArgs.Empty });
        }

        /// <summary>Raises an event of the view, as its dialogs do.</summary>
        internal static void Raise(VelnefenSTControl view, string name, params object[] args)
        {
            ((Delegate)typeof(VelnefenSTControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).DynamicInvoke(args);
        }

        /// <summary>Runs open, which shows a modal dialog T, and act on that dialog while it is open.</summary>
        private static void WithDialog<T>(Action open, Action<T> act) where T : Form
        {
            Exception failure = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (null != dialog)
                {
                    timer.Stop();
                    try { act(dialog); } catch (Exception ex) { failure = ex; dialog.Close(); }
                }
            };
            timer.Start();
            open();
            timer.Dispose();
            if (null != failure) { throw failure; }
        }

        private static void Within(int seconds, Action action)
        {
            // Mono's WindowsFormsSynchronizationContext hands every post (BackgroundWorker results) to the
            // thread that made the process's first control: make that here, on the test thread, not below.
            new Control().Dispose();
            Task task = Task.Run(action);
            Assert.True(task.Wait(seconds * 1000), "hangs");
            task.GetAwaiter().GetResult();
        }

        // The test dialog sends SND_NKE and shows the meter's answer.
        [Fact]
        public void TestDialogSendsNKEAndShowsAnswer()
        {
            Within(60, () =>
            {
                using (new Meter())
                {
                    Settings settings = OnPort(PORT);
                    var dialog = new FormTestCOM(settings, Program.GetAddress(settings));
                    dialog.Show();
                    Click(dialog, "uiSendNKE_Click");
                    string messages = Messages(dialog);
                    dialog.Close();
                    Assert.Contains("[10 40 FE 3E 16]", messages);
                    Assert.Contains("Received 1 byte from COM61 : [E5]", messages);
                }
            });
        }

        // No meter: the test dialog shows the failure.
        [Fact]
        public void TestDialogShowsFailureWithoutMeter()
        {
            Within(60, () =>
            {
                var dialog = new FormTestCOM(OnPort(NO_METER_PORT), 254);
                dialog.Show();
                Click(dialog, "uiSendNKE_Click");
                string messages = Messages(dialog);
                dialog.Close();
                Assert.Contains(">>> Exception <<<", messages);
                Assert.DoesNotContain("[E5]", messages);
            });
        }

        // Port, speed and primary addressing are chosen, "Test Connection" tests them, and they are kept.
        [Fact]
        public void SettingsAreTestedAndKept()
        {
            Within(60, () =>
            {
                using (var meter = new Meter())
                {
                    Settings settings = OnPort(1);
                    var dialog = new FormTestCOM(settings, Program.GetAddress(settings));
                    dialog.Show();
                    WithDialog<FormCOM>(() => Click(dialog, "uiSettings_Click"), settingsDialog =>
                    {
                        ListBox ports = Get<ListBox>(settingsDialog, "uiPorts");
                        ports.SelectedItem = ports.Items.Cast<FormCOM.ListBoxItem>().First(item => $"COM{PORT}" == item.Text);
                        Get<ListBox>(settingsDialog, "uiSpeed").SelectedIndex = 0;
                        Get<RadioButton>(settingsDialog, "uiAddressingPrimary").Checked = true;
                        Get<NumericUpDown>(settingsDialog, "uiMBusPrimaryAddress").Value = 11;
                        Click(settingsDialog, "uiTest_Click");
                    });
                    Assert.Equal($"COM{PORT}", Get<Label>(dialog, "uiPort").Text);
                    string messages = Messages(dialog);
                    dialog.Close();
                    Assert.Contains("[10 40 0B 4B 16]", messages);
                    Assert.Contains("[E5]", messages);

                    Assert.True(settings.Save());
                    Settings kept = Settings.Load();
                    Assert.Equal(PORT, kept.COM.Port);
                    Assert.Equal(2400u, kept.COM.Speed);
                    Assert.Equal(MBus.EnumConnectionType.Primary, kept.MBus.Addressing);
                    Assert.Equal(11, kept.MBus.Primary);
                }
            });
        }

        // Run Program opens the service tool, which reads the device info and categories through the Coordinator.
        [Fact]
        public void RunProgramReadsDeviceInfoAndCategories()
        {
            Within(120, () =>
            {
                using (var tool = new ServiceTool(OnPort(PORT)))
                {
                    VelnefenSTControl view = tool.View;
                    Assert.Equal("30012345", view.uiSerialNumber.Text);
                    Assert.Equal("3.1.12", view.uiFirmware.Text);
                    Assert.Equal("Boiler room", view.uiScratchpad.Text);
                    Assert.Equal("User", view.uiAccess.Text);
                    Assert.True(view.UsePointToPointAddress);
                    Assert.Equal(18, view.uiCategories.Items.Count);
                    Assert.Equal("07 Inputs", view.uiCategories.Items.Cast<ListViewItem>().First(i => 7 == (byte)i.Tag).Text);
                }
            });
        }

        // Kept secondary addressing: the Coordinator opens the link by the secondary address.
        [Fact]
        public void RunProgramBySecondaryAddress()
        {
            Within(120, () =>
            {
                Settings settings = OnPort(PORT);
                settings.MBus.Addressing = MBus.EnumConnectionType.Secondary;
                settings.MBus.Secondary = 30012345;
                using (var tool = new ServiceTool(settings))
                {
                    Assert.Equal("30012345", tool.View.uiSerialNumber.Text);
                    Assert.True(tool.View.UseSecondaryAddress);
                    Assert.Equal(MBus.EnumConnectionType.Secondary, VelnefenSTLibrary.DeviceInFocus.Addressing);
                }
            });
        }

        // Logger select and CSV export, counter reset, unlock refused, debug info, dispose requests.
        [Fact]
        public void CoordinatorHandlersWork()
        {
            Within(180, () =>
            {
                using (var tool = new ServiceTool(OnPort(PORT)))
                {
                    VelnefenSTControl view = tool.View;
                    view.LogIsActive = true;

                    view.uiCurrentLoggerIndex.Value = 3;
                    Click(view, "uiSelectLoggerIndex_Click");
                    Assert.DoesNotContain("Select logger record #3 failed", view.uiMessages.Text);

                    string file = Path.Combine(Environment.CurrentDirectory, "CalveRaTests.csv");
                    File.Delete(file);
                    Raise(view, "On_ExportLogger", view, 1, 2, file, ";", (Handler_SetInteger)view.On_LoggerIndexChanged);
                    string[] lines = File.ReadAllLines(file);
                    Assert.StartsWith("Index;", lines[0]);
                    Assert.StartsWith("2;", lines.Last());

                    // The counter reset takes the Production level (the view's buttons are behind the dongle check).
                    view.uiLockLevelService.Checked = true;
                    Click(view, "uiEditLockLevel_Click");
                    view.uiLockLevelProgram.Checked = true;
                    Click(view, "uiEditLockLevel_Click");
                    view.uiLockLevelProduction.Checked = true;
                    Click(view, "uiEditLockLevel_Click");
                    Click(view, "uiCounterReset_Click");
                    Assert.Equal("0", (string)tool.Meter.State["cells"]["0,1"][3][0]);

                    // No password is known to the view: the device refuses, the view is back at Service.
                    Click(view, "uiUnlock_Click");
                    Assert.Contains("Reset broken seal alarm failed", view.uiMessages.Text);
                    Assert.Equal("Service", view.uiAccess.Text);

                    Click(view, "uiDebugInfo_Click");
                    Assert.Contains("Counter reset", view.uiDebug.Text);

                    Click(view, "uiDisposeRequests_Click");
                    Click(view, "uiStateInfo_Click");
                    Assert.Contains("WaitingForAnswer = 0 items", view.uiMessages.Text);
                }
            });
        }

        // The log panel shows, clears and pauses; About opens.
        [Fact]
        public void LogPanelAndAbout()
        {
            Within(120, () =>
            {
                using (var tool = new ServiceTool(OnPort(PORT), true))
                {
                    FormVelnefenST form = tool.Form;
                    VelnefenSTControl view = tool.View;

                    Get<ToolStripMenuItem>(form, "uiMenuLog_Show").Checked = true;
                    Click(form, "showToolStripMenuItem_Click");
                    view.uiTabContainer.SelectedTab = view.uiTabLog;
                    Assert.True(view.uiMessages.Visible);

                    Get<ToolStripMenuItem>(form, "uiMenuLog_Active").Checked = true;
                    Click(form, "uiMenuLog_Active_Click");
                    Click(view, "uiRefresh_Click");
                    tool.Meter.WaitQuiet();
                    Assert.NotEqual("", view.uiMessages.Text);

                    Click(form, "uiMenuLog_Clear_Click");
                    Application.DoEvents();
                    Assert.Equal("", view.uiMessages.Text);

                    Get<ToolStripMenuItem>(form, "uiMenuLog_Active").Checked = false;
                    Click(form, "uiMenuLog_Active_Click");
                    Click(view, "uiRefresh_Click");
                    tool.Meter.WaitQuiet();
                    Assert.Equal("", view.uiMessages.Text);

                    WithDialog<DlgAbout>(() => Click(form, "uiMenuInfo_About_Click"), about =>
                    {
                        Assert.EndsWith(" - About", about.Text);
                        about.Close();
                    });
                }
            });
        }
    }
}
