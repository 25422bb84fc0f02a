using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AmbusIS;
using PluginInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the meter stand-in (stubs/meter/meter.py) with one meter of its data file on a COM
    /// link in the working folder, where MBusRacX opens "COM" + port.
    /// </summary>
    internal sealed class MeterFamily : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(MeterFamily).Assembly.CodeBase).LocalPath), "..", ".."));
        private readonly Process _prcMeter;
        private readonly string _strLink;

        public MeterFamily(int intPort, string strSecondary)
        {
            _strLink = Path.Combine(Environment.CurrentDirectory, "COM" + intPort);
            _prcMeter = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "meter", "meter.py") + "\" --port COM" + intPort + " --only " + strSecondary)
            {
                WorkingDirectory = Environment.CurrentDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            _prcMeter.ErrorDataReceived += (s, e) => { };
            _prcMeter.BeginErrorReadLine();
            // the stand-in prints "ready <link>" once the link is there
            Task<string> tskReady = _prcMeter.StandardOutput.ReadLineAsync();
            tskReady.Wait(10000);
        }

        public void Dispose()
        {
            // Kill is wrapped because the process may already have ended; the wait then gives it
            // up to 2 s before its files are removed.
            try { _prcMeter.Kill(); } catch (Exception) { }
            _prcMeter.WaitForExit(2000);
            try { File.Delete(_strLink); File.Delete(_strLink + ".state.json"); } catch (Exception) { }
        }
    }

    /// <summary>
    /// The host side a plug-in reports to.
    /// </summary>
    internal sealed class RecordingHost : IPluginHost
    {
        /// <summary>
        /// Every Error call adds "code: message". Tests join the list and compare it with "", so
        /// any error fails with its text shown.
        /// </summary>
        public readonly List<string> Errors = new List<string>();
        /// <summary>
        /// Each entry holds the old primary, old secondary, new primary and new secondary address;
        /// manufacturer and version are dropped.
        /// </summary>
        public readonly List<int[]> Changes = new List<int[]>();

        public void Error(int intErrorCode, string strErrorMessage, IPlugin Plugin)
        {
            Errors.Add(intErrorCode + ": " + strErrorMessage);
        }

        public void MeterChanged(int intOldPrimaryAddress, int intOldSecondaryAddress, string strOldManufacturerCode, string strOldVersion, int intNewPrimaryAddress, int intNewSecondaryAddress, string strNewManufacturerCode, string strNewVersion)
        {
            Changes.Add(new[] { intOldPrimaryAddress, intOldSecondaryAddress, intNewPrimaryAddress, intNewSecondaryAddress });
        }

        public void LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer)
        {
        }

        /// <summary>
        /// Accepts the next modal dialog the test opens: edit lets the test fill it first.
        /// </summary>
        public static void AcceptNextDialog(Func<Form, bool> fncEdit)
        {
            // A Windows Forms timer ticks on the thread that runs the message loop, and a modal
            // dialog runs its own loop. So this timer fires while the call that opened the dialog
            // is still blocked.
            System.Windows.Forms.Timer tmrDialog = new System.Windows.Forms.Timer();
            tmrDialog.Interval = 100;
            tmrDialog.Tick += (s, e) =>
            {
                // ToList copies the open forms first, since accepting a dialog closes it and
                // changes OpenForms during the loop.
                foreach (Form frmOpen in Application.OpenForms.Cast<Form>().ToList())
                {
                    // only dialogs of this test's own thread: test classes run side by side
                    if (frmOpen.Modal && !frmOpen.InvokeRequired && fncEdit(frmOpen))
                    {
                        // Stopped before accepting, so one call accepts one dialog; a form the
                        // edit function rejects leaves the timer polling every 100 ms.
                        tmrDialog.Stop();
                        // The accept button's own click handler runs, as a user's click would;
                        // without one, setting DialogResult closes the modal dialog with OK.
                        if (frmOpen.AcceptButton != null)
                            frmOpen.AcceptButton.PerformClick();
                        else
                            frmOpen.DialogResult = DialogResult.OK;
                        return;
                    }
                }
            };
            tmrDialog.Start();
        }

        /// <summary>
        /// Reads an instance field, public or not, by name. A wrong name makes GetField return null
        /// and so throws a NullReferenceException; a wrong T throws an InvalidCastException.
        /// </summary>
        public static T Field<T>(object objOwner, string strName)
        {
            return (T)objOwner.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(objOwner);
        }

        /// <summary>
        /// Invokes an instance method by name. An exception thrown inside comes out wrapped in
        /// TargetInvocationException, and a name with overloads makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        public static object Call(object objOwner, string strName, params object[] objArgs)
        {
            return objOwner.GetType().GetMethod(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(objOwner, objArgs);
        }
    }

    /// <summary>
    /// aquadata plug-in and AmbusIS communicator against the meter stand-in
    /// (stubs/meter/aquadata.py, ambusis.py).
    /// </summary>
    [Collection("MBusRacX plug-ins")]
    public class AquadataTests : IDisposable
    {
        private const int PORT = 31;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the thread's
        /// culture before it is set to en-US; Dispose puts it back.
        /// </summary>
        private readonly System.Globalization.CultureInfo _cinCulture = Thread.CurrentThread.CurrentCulture;
        private readonly MeterFamily _mtfMeter = new MeterFamily(PORT, "30405060");
        private readonly RecordingHost _rhsHost = new RecordingHost();
        private readonly aquadataPlugin.aquadata _aqdPlugin = new aquadataPlugin.aquadata();
        private readonly Form _frmHost = new Form();

        public AquadataTests()
        {
            // as the host does when it loads its settings (Device DeviceManager)
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            _aqdPlugin.Host = _rhsHost;
            // the host shows the plug-in in its window before it initializes it
            _frmHost.Controls.Add(_aqdPlugin);
            _frmHost.Show();
            // Initialize reads the meter: the read test asserts on controls without any further
            // call. The 3 and 30405060 come back as the old addresses in the change the write test
            // expects.
            _aqdPlugin.Initialize(0, 1, "COM" + PORT, 2400, 500, 3, 30405060, "01", "AQD");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _cinCulture;
            _frmHost.Dispose();
            _mtfMeter.Dispose();
        }

        private string text(string strControl)
        {
            return RecordingHost.Field<Control>(_aqdPlugin, strControl).Text;
        }

        private void setText(string strControl, string strText)
        {
            RecordingHost.Field<Control>(_aqdPlugin, strControl).Text = strText;
        }

        private aquadataPlugin.AquadataContainer device()
        {
            // The plug-in's private container of the values last read or written; tests check it
            // for typed values rather than control text.
            return RecordingHost.Field<aquadataPlugin.AquadataContainer>(_aqdPlugin, "_aquadataDeviceParameters");
        }

        // Reading shows device data, status flags and the 12-month logger.
        [Fact]
        public void ReadShowsDeviceDataStatusFlagsAndTwelveMonthLogger()
        {
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            Assert.Equal("12345", text("txtFabricationNumber"));
            Assert.Equal("AQD", text("txtMbusManufacturer"));
            Assert.Equal("30405060", text("txtMbusSecondary"));
            // The status byte is shown as eight bits; its two set bits go with the two flags
            // asserted true below.
            Assert.Equal("01000100", text("txtStatusByte"));
            Assert.True(device().Manipulation);
            Assert.True(device().BatterieLow);
            Assert.False(device().Gerätefehler);
            // a set flag and a clear one look different
            Assert.NotEqual(((System.Drawing.Bitmap)RecordingHost.Field<PictureBox>(_aqdPlugin, "pcbStatusManipulation").Image).GetPixel(6, 6),
                ((System.Drawing.Bitmap)RecordingHost.Field<PictureBox>(_aqdPlugin, "pcbStatusDeviceError").Image).GetPixel(6, 6));
            // One row per logger entry. Twelve distinct texts in column 1 show that each entry
            // holds its own value rather than one value repeated.
            ListView lsvLogger = RecordingHost.Field<ListView>(_aqdPlugin, "lsvVorwerte");
            Assert.Equal(12, lsvLogger.Items.Count);
            Assert.Equal(12, lsvLogger.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).Distinct().Count());
        }

        // Addresses, medium, due date, pulse value and reading are written, read back,
        // and the host's list follows the address change.
        [Fact]
        public void WrittenParametersReadBackAndHostFollowsTheAddress()
        {
            // Today has no time part, so the DateTime read back can compare equal.
            DateTime dtmDue = DateTime.Today.AddMonths(3);
            setText("txtMbusPrimary", "17");
            setText("txtMbusSecondary", "11223344");
            RecordingHost.Field<ComboBox>(_aqdPlugin, "cboMedium").SelectedValue = "22";
            RecordingHost.Field<DateTimePicker>(_aqdPlugin, "dtpNextDueDay").Value = dtmDue;
            setText("txtOutputImpulse", "25");
            // Under the en-US culture the constructor set, this gives "654.321"; the container
            // then holds 654321, the reading in thousandths.
            setText("txtMeterIndex", (654.321).ToString());
            // The write button's handler is called directly, with the test as sender.
            RecordingHost.Call(_aqdPlugin, "btnWriteParameters_Click", this, EventArgs.Empty);

            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            Assert.Equal(17, device().MBusAdresse);
            Assert.Equal(11223344, device().MbusSekundaeradresse);
            Assert.Equal(22, device().MbusMedium);
            Assert.Equal(dtmDue, device().StichtagNächster);
            Assert.Equal(25, device().Impulswert);
            Assert.Equal(654321, device().Zaehlerstand);
            // Exactly one change: from primary 3 and secondary 30405060 to 17 and 11223344.
            Assert.Equal(new[] { 3, 30405060, 17, 11223344 }, Assert.Single(_rhsHost.Changes));

            // a meter that doesn't answer its secondary address fails the write
            _aqdPlugin.ConnectionType = 2;
            // The container and the text box are both set to 99999999. The reflective call wraps
            // the exception the write throws, and ThrowsAny accepts any derived type.
            device().MbusSekundaeradresse = 99999999;
            setText("txtMbusSecondary", "99999999");
            Assert.ThrowsAny<Exception>(() => RecordingHost.Call(_aqdPlugin, "writeDeviceParameters"));
        }

        // The meter clock is set to the system's standard time.
        [Fact]
        public void SystemTimeButtonSetsTheMeterClock()
        {
            // Rounding to whole minutes and requiring non-zero means the clocks differ by at least
            // half a minute before the button, so the later check cannot pass by chance.
            Assert.NotEqual(0, Math.Round(device().SystemWinterzeit.Subtract(device().DatumUhrzeit).TotalMinutes));
            RecordingHost.Call(_aqdPlugin, "btnParametrizeSystemtime_Click", this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            // After the button, the meter clock is within ±2.5 minutes of the system's standard
            // time.
            Assert.InRange(device().SystemWinterzeit.Subtract(device().DatumUhrzeit).TotalMinutes, -2.5, 2.5);
        }

        // The write-protect bit is set; afterwards reading, due date and pulse value stay.
        [Fact]
        public void WriteProtectionLocksTheMeter()
        {
            // The protect handler runs first and then the read handler, so the flag and the
            // enabled states come from a fresh read.
            RecordingHost.Call(_aqdPlugin, "btnSetProtection_Click", this, EventArgs.Empty);
            RecordingHost.Call(_aqdPlugin, "btnReadParameters_Click", this, EventArgs.Empty);
            Assert.True(device().Sperrbit);
            Assert.False(RecordingHost.Field<Control>(_aqdPlugin, "txtMeterIndex").Enabled);
            Assert.False(RecordingHost.Field<Control>(_aqdPlugin, "btnParametrizeSystemtime").Enabled);

            // The reading is taken before the write. 1.5 is then offered as the new reading, but
            // the protected meter keeps the old value and no error is reported.
            int intReading = device().Zaehlerstand;
            setText("txtMeterIndex", (1.5).ToString());
            RecordingHost.Call(_aqdPlugin, "btnWriteParameters_Click", this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            Assert.Equal(intReading, device().Zaehlerstand);
        }

        // The text report is exported to a file.
        [Fact]
        public void ExportWritesTheTextReport()
        {
            // A fresh folder per run, so the expected file can only have come from this export.
            string strFolder = Path.Combine(Path.GetTempPath(), "aquadata" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            // The name holds the fabrication number and secondary address read at start-up; it is
            // the name the export proposes, since the dialog is accepted unchanged.
            string strFile = Path.Combine(strFolder, "aquadata_12345_30405060.txt");
            RecordingHost.Field<SaveFileDialog>(_aqdPlugin, "saveExportFileDialog").InitialDirectory = strFolder;
            // Accepts whichever modal dialog of this thread opens first, here the save dialog,
            // without editing it.
            RecordingHost.AcceptNextDialog(f => true);
            RecordingHost.Call(_aqdPlugin, "btnExportParameterInformation_Click", this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            string strReport = File.ReadAllText(strFile);
            // The folder is deleted before the asserts, so a failing assert leaves nothing behind.
            Directory.Delete(strFolder, true);
            Assert.Contains("12345", strReport);
            Assert.Contains("30405060", strReport);
            // Counts lines made of a tab, a two-character index (space-padded below ten), a tab
            // and text ending in m3. For example, "\t 3\t...m3" matches but "\t20\t...m3" does
            // not; twelve such lines are expected.
            Assert.Equal(12, System.Text.RegularExpressions.Regex.Matches(strReport, @"^\t[ 1]\d\t.*m3\s*$", System.Text.RegularExpressions.RegexOptions.Multiline).Count);
        }

        /// <summary>
        /// Counts nextStep calls; the value properties can be set by the communicator but are not
        /// checked here.
        /// </summary>
        private sealed class Steps : IProgress
        {
            public int StartValue { get; set; }
            public int EndValue { get; set; }
            public int StepValue { get; set; }
            public int Count;
            public void nextStep() { Count++; }
        }

        // The AMBUS IS communicator reads all parameters and writes medium, reading and
        // primary address.
        [Fact]
        public void AmbusISCommunicatorReadsAndWritesTheMeter()
        {
            using (new MeterFamily(32, "60708090"))
            {
                AmbusISCommunicator aicCommunicator = new AmbusISCommunicator("COM32", 2400, 1, 500);
                Steps stpProgress = new Steps();
                AmbusISContainer aicDevice = aicCommunicator.readParameters(7, 60708090, stpProgress);
                // The count after one read; the later reads below keep adding to it.
                Assert.Equal(10, stpProgress.Count);
                Assert.Equal("63", aicDevice.Versionbyte);
                Assert.Equal("AMT", aicDevice.Herstellerkennung);
                Assert.Equal(60708090, aicDevice.Seriennummer);
                Assert.Equal(18, aicDevice.FirmwareVersion);
                Assert.Equal(7, aicDevice.Medium);
                Assert.Equal(4711, aicDevice.Zaehlerstand);
                Assert.Equal(1, aicDevice.Impulswert);
                Assert.StartsWith("Cellar", aicDevice.Messtellenbezeichnung.Trim());
                Assert.False(aicDevice.Sperrbit);

                // A second read gives a separate container to change, while aicDevice keeps the
                // values read before; writeParameter receives both.
                AmbusISContainer aicWrite = aicCommunicator.readParameters(7, 60708090, stpProgress);
                aicWrite.Medium = 6;
                aicWrite.Zaehlerstand = 5000;
                aicWrite.MBusAdresse = 12;
                aicCommunicator.writeParameter(aicWrite, aicDevice, stpProgress);
                // The meter is read at primary 12 now; an answer there shows the address write
                // took effect.
                AmbusISContainer aicRead = aicCommunicator.readParameters(12, 60708090, stpProgress);
                Assert.Equal(12, aicRead.MBusAdresse);
                Assert.Equal(6, aicRead.Medium);
                Assert.Equal(5000, aicRead.Zaehlerstand);
            }
        }
    }
}
