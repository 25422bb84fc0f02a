using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using VelnefenLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The VelnefenST3 plug-in with VelnefenLibrary's VelnefenSTControl and VelnefenSTController against the
    /// meter stand-in's Velnefen ST III (stubs/meter/velnefenst.py, data VelnefenST3Tests.meters.json),
    /// linked as COM47 in the working folder, where BusLibrary opens "COM" + number. The view is worked
    /// through its own click handlers, as its buttons do.
    /// </summary>
    [Collection("BusLibrary Communicator")]    // Communicator.Shutdown stops every communicator (static flag)
    public class VelnefenST3Tests
    {
        private const int PORT = 47;
        private const int PRIMARY = 7;

        /// <summary>Stand-in, plug-in and view; the plug-in is connected as the host does it.</summary>
        private sealed class Rig : IDisposable
        {
            private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Rig).Assembly.CodeBase).LocalPath), "..", ".."));
            private readonly Process _meter;
            private DateTime _lastFrame = DateTime.Now;

            public VelnefenST3.ControlVelnefenST3 Plugin { get; }
            public VelnefenSTControl View => (VelnefenSTControl)Plugin.Controls[0];
            public VelnefenSTController Controller => (VelnefenSTController)typeof(VelnefenST3.ControlVelnefenST3).GetField("Controller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Plugin);

            public Rig()
            {
                var start = new ProcessStartInfo("python3", $"\"{Path.Combine(Root, "stubs", "meter", "meter.py")}\" --port COM{PORT} --dir \"{Environment.CurrentDirectory}\" --data \"{Path.Combine(Root, "tests", "VelnefenST3Tests.meters.json")}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                _meter = Process.Start(start);
                _meter.ErrorDataReceived += (sender, e) => _lastFrame = DateTime.Now;
                _meter.BeginErrorReadLine();
                Task<string> ready = _meter.StandardOutput.ReadLineAsync();
                Assert.True(ready.Wait(10000) && (ready.Result ?? "").StartsWith("ready"), "meter stand-in did not start");

                Plugin = new VelnefenST3.ControlVelnefenST3();
                Plugin.Initialize(0, 1, $"COM{PORT}", 2400, 0, PRIMARY, 0, "", "AMT");
                Plugin.connect();
                Assert.True(null != Controller.Device, "not connected: " + View.uiMessages.Text);
                WaitQuiet();
            }

            /// <summary>Waits until the background reads of the plug-in have ended (no frame for 1.5 s).</summary>
            public void WaitQuiet()
            {
                var watch = Stopwatch.StartNew();
                while ((DateTime.Now - _lastFrame).TotalMilliseconds < 1500 && watch.ElapsedMilliseconds < 60000)
                {
                    Thread.Sleep(100);
                }
            }

            /// <summary>The meter as the stand-in keeps it.</summary>
            public JObject Meter => (JObject)JObject.Parse(File.ReadAllText($"COM{PORT}.state.json"))["meters"][0];

            public void Dispose()
            {
                Controller?.On_Shutdown();
                try { _meter.Kill(); } catch (Exception) { }
                _meter.WaitForExit(2000);
                foreach (string file in new[] { $"COM{PORT}", $"COM{PORT}.state.json" })
                    try { File.Delete(file); } catch (Exception) { }
            }
        }

        /// <summary>Runs a handler of a view or cell control, as its button or list does.</summary>
        private static void Click(Control control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { control, EventArgs.Empty });
        }

        private static void Within(int seconds, Action<Rig> action)
        {
            new Control().Dispose();    // the process's first control on the test thread (see CalveRaTests.Within)
            Task task = Task.Run(() => { using (var rig = new Rig()) { action(rig); } });
            Assert.True(task.Wait(seconds * 1000), "hangs");
            task.GetAwaiter().GetResult();
        }

        /// <summary>Raises the view's category choice as its list does (Mono's list selects only with a window).</summary>
        private static void ChooseCategory(VelnefenSTControl view, byte row)
        {
            view.uiPageControls.Controls.Clear();
            ((VelnefenSTControl.DelegateByteParameter)typeof(VelnefenSTControl).GetField("On_SelectCategory", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view))(view, row);
        }

        private static void SetLockLevel(VelnefenSTControl view, RadioButton level)
        {
            level.Checked = true;
            Click(view, "uiEditLockLevel_Click");
        }

        // The host's plug-in connects by primary address and shows the device info.
        [Fact]
        public void ConnectShowsDeviceInfo()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                Assert.Equal("30012345", view.uiSerialNumber.Text);
                Assert.Equal("3.1.12", view.uiFirmware.Text);
                Assert.Equal("1.2.0.0", view.uiHardware.Text);
                Assert.Equal("7", view.uiMBusPrimary.Text);
                Assert.Equal("30012345", view.uiMBusSecondary.Text);
                Assert.Equal("Boiler room", view.uiScratchpad.Text);
                Assert.Equal("User", view.uiAccess.Text);
                Assert.Equal(VelnefenLibrary.VelnefenST3.DEVICE_MODEL, view.uiModelName.Text);
                Assert.IsType<VelnefenLibrary.VelnefenST3>(VelnefenSTLibrary.DeviceInFocus);
                Assert.True(view.UsePrimaryAddress);
            });
        }

        // The categories list; a category shows its cells; a cell written at Service level reads back changed.
        [Fact]
        public void CategoryShowsCellsAndWrittenCellReadsBack()
        {
            Within(180, rig =>
            {
                VelnefenSTControl view = rig.View;
                Assert.Equal(18, view.uiCategories.Items.Count);
                Assert.Equal("07 Inputs", view.uiCategories.Items.Cast<ListViewItem>().First(i => 7 == (byte)i.Tag).Text);

                ChooseCategory(view, 0);
                Assert.Equal(new[] { "E", "V", "M" }, view.uiPageControls.Controls.OfType<ControlCounter>().Select(c => c.Identifier));
                Assert.Equal("kWh", view.uiPageControls.Controls.OfType<ControlCounter>().First().Unit);

                SetLockLevel(view, view.uiLockLevelService);
                ChooseCategory(view, 7);
                ControlListValues cell = Assert.Single(view.uiPageControls.Controls.OfType<ControlListValues>());
                Assert.Equal(1, cell.Value);
                cell.Value = 2;
                Click(cell, "uiEdit_Click");

                Assert.Equal(2, Assert.Single(view.uiPageControls.Controls.OfType<ControlListValues>()).Value);
                Assert.Equal("2", (string)rig.Meter["cells"]["7,1"][3][2]);
            });
        }

        // Below a cell's lock level the device refuses the write (no E5): WriteCell fails and the cell stays.
        [Fact]
        public void CellWriteBelowItsLockLevelIsRefused()
        {
            Within(120, rig =>
            {
                VelnefenST device = VelnefenSTLibrary.DeviceInFocus;
                Assert.True(device.ReadPage(7, 1, out PageTypeDefinition.Page page));
                Assert.True(page.SetValue(2));
                Assert.False(device.WriteCell(page));
                Assert.Equal("1", (string)rig.Meter["cells"]["7,1"][3][2]);
            });
        }

        // WM-Bus and LoRa keys are read, written (at Service level, then back) and read back.
        [Fact]
        public void WMBusAndLoRaKeysAreReadAndWritten()
        {
            Within(180, rig =>
            {
                VelnefenSTControl view = rig.View;
                string zeros = string.Join(" ", Enumerable.Repeat("00", 16));
                string key = "01 23 45 67 89 AB CD EF 01 23 45 67 89 AB CD EF";

                Click(view, "uiReadWMBus_Click");
                Assert.Equal(zeros, view.uiCBC_Key.Text);
                view.uiCBC_Key.Text = key;
                Click(view, "uiWriteWMBus_Click");
                Click(view, "uiReadWMBus_Click");
                Assert.Equal(key, view.uiCBC_Key.Text);
                Assert.Equal(key.Replace(" ", ""), (string)rig.Meter["keys"]["wmbus_key"]);

                Click(view, "uiReadLoRa_Click");
                Assert.Equal("00 00 00 00", view.uiDevAddr.Text);
                view.uiAppKey.Text = key;
                view.uiDevAddr.Text = "26 01 1F 42";
                Click(view, "uiWriteLoRa_Click");
                Click(view, "uiReadLoRa_Click");
                Assert.Equal(key, view.uiAppKey.Text);
                Assert.Equal("26 01 1F 42", view.uiDevAddr.Text);
                Assert.Equal("26011F42", (string)rig.Meter["keys"]["lora_devaddr"]);
                Assert.Equal(4, (int)rig.Meter["lock"]);
            });
        }

        // The scratchpad text (code page 850) is set and shows in the device info.
        [Fact]
        public void ScratchpadTextIsSet()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                view.uiMeasuringPoint.Text = "Küche 3";
                Click(view, "uiEditScratchpad_Click");
                Assert.Equal("Küche 3", view.uiScratchpad.Text);
            });
        }

        // Primary and secondary address change; secondary addressing then selects the device by its new address.
        [Fact]
        public void AddressesAndAddressingAreChanged()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                view.uiMBusPrimaryAddress.Value = 12;
                Click(view, "uiEditMBusPrimaryAddress_Click");
                Assert.Equal("12", view.uiMBusPrimary.Text);
                Assert.Equal(12, (int)rig.Meter["primary"]);

                view.uiMBusSecondaryAddress.Value = 30012346;
                Click(view, "uiEditMBusSecondaryAddress_Click");
                Assert.Equal("30012346", view.uiMBusSecondary.Text);

                view.uiAddressingSecondary.Checked = true;
                Click(view, "uiSetAdressing_Click");
                Assert.Equal(MBus.EnumConnectionType.Secondary, VelnefenSTLibrary.DeviceInFocus.Addressing);
                Assert.True(view.UseSecondaryAddress);
                // Read through address 253 after the selection by the new secondary address.
                view.uiSerialNumber.Text = "";
                Click(view, "uiRefresh_Click");
                Assert.Equal("30012345", view.uiSerialNumber.Text);
            });
        }

        // Lock levels Service, Program, Production and User are set, each step as the device allows it.
        [Fact]
        public void LockLevelsAreSet()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                SetLockLevel(view, view.uiLockLevelService);
                Assert.Equal("Service", view.uiAccess.Text);
                SetLockLevel(view, view.uiLockLevelProgram);
                Assert.Equal("Program", view.uiAccess.Text);
                SetLockLevel(view, view.uiLockLevelProduction);
                Assert.Equal("Production", view.uiAccess.Text);
                SetLockLevel(view, view.uiLockLevelUser);
                Assert.Equal("User", view.uiAccess.Text);
                // From User the device refuses Program, so the view's path goes through Service.
                Assert.False(VelnefenSTLibrary.DeviceInFocus.SetAccessLockLevel(PageTypeDefinition.EnumLockLevel.Program));
                SetLockLevel(view, view.uiLockLevelProduction);
                Assert.Equal("Production", view.uiAccess.Text);
            });
        }

        // Service, short and standard telegram types; REQ_UD2 shows the decoded records and the hex.
        [Fact]
        public void TelegramTypesChangeTheReqUD2Answer()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                view.uiTelegramService.Checked = true;
                Click(view, "uiEditTelegramType_Click");
                Click(view, "uiReqUD2_Click");
                Assert.Contains("0A 5A 02 07", view.uiReqUD2Binary.Text);
                Assert.Contains("Flow temperature", view.uiReqUD2Data.Text);

                view.uiTelegramShort.Checked = true;
                Click(view, "uiEditTelegramType_Click");
                Click(view, "uiReqUD2_Click");
                Assert.DoesNotContain("0C 78", view.uiReqUD2Binary.Text);
                Assert.Contains("0C 06 45 23 01 00", view.uiReqUD2Binary.Text);

                view.uiTelegramStandard.Checked = true;
                Click(view, "uiEditTelegramType_Click");
                Click(view, "uiReqUD2_Click");
                Assert.Contains("0C 78 45 23 01 30", view.uiReqUD2Binary.Text);
                Assert.DoesNotContain("0A 5A", view.uiReqUD2Binary.Text);
            });
        }

        // The state info of device and view shows in the log.
        [Fact]
        public void StateInfoShows()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                Click(view, "uiStateInfo_Click");
                Assert.Contains("SerialNumber     = 30012345", view.uiMessages.Text);
                Assert.Contains("Addressing       = Primary", view.uiMessages.Text);
                Assert.Contains("UsePrimaryAddress      = Yes", view.uiMessages.Text);
            });
        }

        // No dongle, so no issuer and no calibration; behind that check the seal telegram sets year and issuer.
        [Fact]
        public void NoDongleKeepsCalibrationLocked()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                Click(view, "uiRefreshDongleState_Click");
                Assert.Equal("", view.uiCalibrationIssuer.Text);
                Assert.False(view.uiLockLevelProgram.Enabled);

                rig.Controller.On_SetCalibration(view, "XYZ", 2026, 6, null);
                Assert.Equal("2024", (string)rig.Meter["cells"]["4,9"][3][2]);
                Assert.Equal("User", view.uiAccess.Text);

                VelnefenST device = VelnefenSTLibrary.DeviceInFocus;
                Assert.True(device.SetAccessLevelProduction(PageTypeDefinition.EnumLockLevel.User), device.LastErrorMessage);
                Assert.True(device.SetCalibration(2026, 6, "XYZ"), device.LastErrorMessage);
                Assert.True(device.ReadCalibrationInfo(), device.LastErrorMessage);
                Assert.Equal("2026", device.Calibration.YearFrom);
                Assert.Equal("XYZ", device.Calibration.IssuerId);
            });
        }

        // Extras' logger Select and Export Data reach the controller: the records land in the CSV file.
        [Fact]
        public void LoggerIsSelectedAndExported()
        {
            Within(120, rig =>
            {
                VelnefenSTControl view = rig.View;
                view.LogIsActive = true;
                string file = Path.Combine(Environment.CurrentDirectory, "VelnefenST3Tests.csv");
                File.Delete(file);
                CalveRaTests.Raise(view, "On_SelectLogger", view, 3);
                CalveRaTests.Raise(view, "On_ExportLogger", view, 1, 2, file, ";", (Handler_SetInteger)view.On_LoggerIndexChanged);
                Assert.DoesNotContain("failed", view.uiMessages.Text);
                string[] lines = File.ReadAllLines(file);
                Assert.StartsWith("Index;", lines[0]);
                Assert.StartsWith("2;", lines.Last());
            });
        }
    }
}
