/*
 * xUnit tests that drive the AquaReader plug-in on a shown form against a meter simulator process
 * on port 33 with secondary address 90807060. The constructor fixes the culture, puts
 * AquaReader.xml beside the assembly, initializes and connects the plug-in, and Dispose undoes
 * this in reverse. The tests reach private fields and click handlers through RecordingHost.Field
 * and RecordingHost.Call. Each modal dialog is answered by a callback registered with
 * RecordingHost.AcceptNextDialog before the call that opens it. Results are read from the host's
 * Errors and Changes lists and from the plug-in's data points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AquaReader;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AquaReader plug-in against the meter stand-in's AquaReader (stubs/meter/aquareader.py).
    /// </summary>
    // Runs apart from AquadataTests: both open modal dialogs, which Mono's WinForms keeps apart by thread badly.
    [Collection("MBusRacX plug-ins")]
    public class AquaReaderTests : IDisposable
    {
        /// <summary>
        /// The same number names the simulator's port and the "COM" + PORT passed to Initialize, so
        /// the two must match.
        /// </summary>
        private const int PORT = 33;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the culture from
        /// before the constructor sets en-US, and Dispose restores it.
        /// </summary>
        private readonly System.Globalization.CultureInfo _cinCulture = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// The meter starts as a field initializer, so it is up before the constructor connects the
        /// plug-in.
        /// </summary>
        private readonly MeterFamily _mtfMeter = new MeterFamily(PORT, "90807060");
        private readonly RecordingHost _rhsHost = new RecordingHost();
        private readonly Form _frmHost = new Form();
        private readonly AquaReader.AquaReader _aqrPlugin;

        public AquaReaderTests()
        {
            // A fixed culture keeps expected strings such as "98.765" and "2400" independent of
            // the machine's number format.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            // The plug-in reads AquaReader.xml beside its assembly, here the test run's shadow copy.
            string strXml = Path.Combine(Path.GetDirectoryName(typeof(AquaReader.AquaReader).Assembly.Location), "AquaReader.xml");
            // The XML is copied only when absent; the overwrite flag matters only if the file
            // appears between the check and the copy.
            if (!File.Exists(strXml))
                File.Copy(Path.Combine(MeterFamily.Root, "bin", "plugins", "AquaReader", "AquaReader.xml"), strXml, true);
            _aqrPlugin = new AquaReader.AquaReader();
            _aqrPlugin.Host = _rhsHost;
            _frmHost.Controls.Add(_aqrPlugin);
            _frmHost.Show();
            // 9 and 90807060 are the primary and secondary addresses that later asserts expect,
            // and 2400 is the speed read back as BusSpeed.
            _aqrPlugin.Initialize(0, 1, "COM" + PORT, 2400, 500, 9, 90807060, "01", "AQR");
            _aqrPlugin.connect();
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _cinCulture;
            _frmHost.Dispose();
            _mtfMeter.Dispose();
        }

        /// <summary>
        /// The private field is read again on each call, so asserts see whatever data object the
        /// plug-in holds now.
        /// </summary>
        private AquaReaderData data()
        {
            return RecordingHost.Field<AquaReaderData>(_aqrPlugin, "_ardDeviceData");
        }

        private AquaReaderAdministrator device()
        {
            return RecordingHost.Field<AquaReaderAdministrator>(_aqrPlugin, "_araDevice");
        }

        /// <summary>
        /// Single throws when the name is missing or appears twice, which fails the test.
        /// </summary>
        private static DataPoint point(AquaReaderProtocol arpProtocol, string strName)
        {
            return arpProtocol.DataPointList.Single(d => d.Name == strName);
        }

        private static Control valueControl(DataPoint dtpPoint)
        {
            // Takes the first child that is visible and is a TextBox, ComboBox or DateTimePicker;
            // First throws if there is none.
            return dtpPoint.DataPointControl.Controls.Cast<Control>().First(c => c.Visible && (c is TextBox || c is ComboBox || c is DateTimePicker));
        }

        private static string value(AquaReaderProtocol arpProtocol, string strName)
        {
            return valueControl(point(arpProtocol, strName)).Text;
        }

        private static void enterPassword(string strPassword)
        {
            // The callback returns false for any other form, and Single requires exactly one
            // TextBox on the password dialog.
            RecordingHost.AcceptNextDialog(f =>
            {
                if (!(f is EnterPassword)) return false;
                f.Controls.OfType<TextBox>().Single().Text = strPassword;
                return true;
            });
        }

        private void selectTab(string strTab)
        {
            TabControl tbcProtocol = RecordingHost.Field<TabControl>(_aqrPlugin, "tbcProtocol");
            TabPage tbpTab = RecordingHost.Field<TabPage>(_aqrPlugin, strTab);
            if (tbcProtocol.SelectedTab == tbpTab)
                // selecting the tab already shown raises no SelectedIndexChanged: reload as connect() does
                RecordingHost.Call(_aqrPlugin, "tbcProtocol_SelectedIndexChanged", tbcProtocol, EventArgs.Empty);
            else
                tbcProtocol.SelectedTab = tbpTab;
        }

        /// <summary>
        /// A progress sink that ignores everything, for direct loadProtocolData calls that have no
        /// dialog.
        /// </summary>
        private sealed class Steps : IProgressBar
        {
            public int StartValue { set { } }
            public int EndValue { set { } }
            public int StepValue { set { } }
            public void resetProgress() { }
            public void nextStep() { }
        }

        // The Standard tab shows its values; with the service password the Service tab
        // shows its values; a wrong password is refused.
        [Fact]
        public void StandardAndServiceTabsShowValuesAndWrongPasswordIsRefused()
        {
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            Assert.Equal("98.765", value(data().StandardProtocol, "MeterReading"));
            Assert.Equal("90807060", value(data().StandardProtocol, "SecondaryAddress"));
            Assert.Equal("60", value(data().StandardProtocol, "ReadingInterval"));
            // The date is compared through a fixed format string, so the picker's display format
            // does not matter.
            Assert.Equal("31.12.2026", ((DateTimePicker)valueControl(point(data().StandardProtocol, "DueDate"))).Value.ToString("dd.MM.yyyy"));

            enterPassword("service");
            selectTab("tbpService");
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            Assert.Equal("17", value(data().ServiceProtocol, "FirmwareVersion"));
            Assert.Equal("2400", value(data().ServiceProtocol, "Baudrate"));

            _aqrPlugin.disconnect();
            // After disconnect, the Service tab is loaded again with a wrong password; exactly one
            // error, starting with "10: ", is expected.
            enterPassword("wrong");
            selectTab("tbpService");
            Assert.StartsWith("10: ", Assert.Single(_rhsHost.Errors));
            // Calling the device directly shows that the meter itself refuses the wrong password,
            // apart from the UI.
            Assert.False(device().loadProtocolData(9, 90807060, data().ServiceProtocol, 2, "wrong", new Steps()));
        }

        // Values are changed and saved, and read back changed.
        [Fact]
        public void SavedValuesReadBackChanged()
        {
            valueControl(point(data().StandardProtocol, "SecondaryAddress")).Text = "11223344";
            ((DateTimePicker)valueControl(point(data().StandardProtocol, "DueDate"))).Value = new DateTime(2027, 6, 30);
            ((ComboBox)valueControl(point(data().StandardProtocol, "ReadingInterval"))).SelectedItem = "1440";
            // Saving opens the password dialog, so its answer is registered first.
            enterPassword("service");
            RecordingHost.Call(_aqrPlugin, "btnSave_Click", this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            // A Changes entry reads as old primary, old secondary, new primary, new secondary: 9
            // and 90807060 become 9 and 11223344.
            Assert.Equal(new[] { 9, 90807060, 9, 11223344 }, Assert.Single(_rhsHost.Changes));

            // Reselecting the tab reloads the values, so the asserts below check what was written.
            selectTab("tbpStandard");
            Assert.Equal("11223344", value(data().StandardProtocol, "SecondaryAddress"));
            Assert.Equal("1440", value(data().StandardProtocol, "ReadingInterval"));
            Assert.Equal("30.06.2027", ((DateTimePicker)valueControl(point(data().StandardProtocol, "DueDate"))).Value.ToString("dd.MM.yyyy"));
        }

        // The CSV export writes the values to a file.
        [Fact]
        public void CsvExportWritesTheValues()
        {
            // A GUID in the name keeps parallel or repeated runs from sharing a file.
            string strFile = Path.Combine(Path.GetTempPath(), "aquareader" + Guid.NewGuid().ToString("N") + ".csv");
            enterPassword("service");
            RecordingHost.AcceptNextDialog(f =>
            {
                if (!(f is ExportConfiguration)) return false;
                // The target path goes into the export dialog's SaveFileDialog field, so no file
                // chooser needs an answer.
                RecordingHost.Field<SaveFileDialog>(f, "_sfdFileChooser").FileName = strFile;
                return true;
            });
            RecordingHost.Call(_aqrPlugin, "tsbExport_Click", this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            string[] strLines = File.ReadAllLines(strFile);
            File.Delete(strFile);
            // Lines are name;value;unit, and a point without a unit ends with an empty field after
            // the last semicolon.
            Assert.Equal("Fluid;Water", strLines[0]);
            Assert.Contains("Meter reading;98.765;m^3", strLines);
            Assert.Contains("Secondary address;90807060;", strLines);
            Assert.Contains("Firmware version;17;", strLines);
        }

        // Change primary address, baud rate and password, and reset: each reaches the
        // meter, and the host follows the address.
        [Fact]
        public void AddressBaudratePasswordAndResetReachTheMeter()
        {
            RecordingHost.AcceptNextDialog(f =>
            {
                if (!(f is GalvoRix.ChangeAddress)) return false;
                ((GalvoRix.ChangeAddress)f).PrimaryAddress = 15;
                return true;
            });
            RecordingHost.Call(_aqrPlugin, "tsbChangePrim_Click", this, EventArgs.Empty);
            // The host follows the address: 9 becomes 15, and the secondary address stays
            // 90807060.
            Assert.Equal(new[] { 9, 90807060, 15, 90807060 }, Assert.Single(_rhsHost.Changes));
            Assert.Equal(15, device().DevicePrimaryAddress);

            RecordingHost.AcceptNextDialog(f =>
            {
                if (!(f is ChangeBaudrate)) return false;
                ((ChangeBaudrate)f).Baudrate = 9600;
                return true;
            });
            RecordingHost.Call(_aqrPlugin, "tsbChangeBaudrate_Click", this, EventArgs.Empty);
            // BusSpeed is unsigned, hence 9600u.
            Assert.Equal(9600u, device().BusSpeed);

            RecordingHost.AcceptNextDialog(f =>
            {
                if (!(f is ChangePassword)) return false;
                RecordingHost.Field<TextBox>(f, "tbxOldPassword").Text = "service";
                RecordingHost.Field<TextBox>(f, "tbxNewPassword1").Text = "secret";
                RecordingHost.Field<TextBox>(f, "tbxNewPassword2").Text = "secret";
                // This callback sets DialogResult itself, unlike the other dialog callbacks here.
                f.DialogResult = DialogResult.OK;
                return true;
            });
            RecordingHost.Call(_aqrPlugin, "tsbChangePWD_Click", this, EventArgs.Empty);

            RecordingHost.AcceptNextDialog(f =>
            {
                if (!(f is ResetDevice)) return false;
                RecordingHost.Field<TextBox>(f, "tbxPassword").Text = "secret";
                return true;
            });
            RecordingHost.Call(_aqrPlugin, "tsbResetDevice_Click", this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));

            // After the password change, "service" is refused and "secret" accepted, now at
            // primary address 15.
            Assert.False(device().loadProtocolData(15, 90807060, data().ServiceProtocol, 2, "service", new Steps()));
            Assert.True(device().loadProtocolData(15, 90807060, data().ServiceProtocol, 2, "secret", new Steps()));
            Assert.Equal("9600", value(data().ServiceProtocol, "Baudrate"));
            Assert.True(device().loadProtocolData(15, 90807060, data().StandardProtocol, 3, "", new Steps()));
            // After the reset, the error code exports as all zeros.
            Assert.Equal("Error code;00000000;0;0;", point(data().StandardProtocol, "ErrorCode").ToExportString(";"));
            // The test expects this call to succeed while BusSpeed reads 2400 afterwards, not 9600
            // or 57600.
            Assert.True(device().changeBaudrate(15, 90807060, 57600));
            Assert.Equal(2400u, device().BusSpeed);
        }

        // Takes a picture through the camera button, saves it as PNG and raw .dat while the
        // dialog is open, and returns the saved picture.
        private Bitmap picture(string strButton, int intCamera, string strDat)
        {
            string strPng = Path.ChangeExtension(strDat, ".png");
            // A Forms timer ticks on the UI thread, and the modal camera dialog's message loop
            // keeps running it while Call below blocks.
            System.Windows.Forms.Timer tmrSave = new System.Windows.Forms.Timer();
            // After 60 s the picture is saved even if btnSaveRaw never became enabled.
            DateTime dtmLimit = DateTime.Now.AddSeconds(60);
            tmrSave.Interval = 200;
            tmrSave.Tick += (s, e) =>
            {
                CameraPicture cpcDialog = Application.OpenForms.OfType<CameraPicture>().FirstOrDefault();
                // The timer waits for the dialog to exist and for btnSaveRaw to be enabled before
                // saving.
                if (cpcDialog != null && (RecordingHost.Field<Button>(cpcDialog, "btnSaveRaw").Enabled || DateTime.Now > dtmLimit))
                {
                    tmrSave.Stop();
                    // The dialog's ReadOutEvent delegate is invoked with both save event types,
                    // writing the PNG and then the .dat.
                    ReadOutEventHandle rehSave = RecordingHost.Field<ReadOutEventHandle>(cpcDialog, "ReadOutEvent");
                    rehSave(ReadOutPictureEventType.SavePicture, strPng);
                    rehSave(ReadOutPictureEventType.SaveRawPictureFile, strDat);
                    // Setting DialogResult closes the modal dialog, so the Call below returns.
                    cpcDialog.DialogResult = DialogResult.Cancel;
                }
            };
            tmrSave.Start();
            RecordingHost.Call(_aqrPlugin, strButton, this, EventArgs.Empty);
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
            // new Bitmap(bmpSaved) makes an in-memory copy that outlives disposing the bitmap read
            // from the file.
            using (Bitmap bmpSaved = new Bitmap(strPng))
            {
                File.Delete(strPng);
                return new Bitmap(bmpSaved);
            }
        }

        // Camera 1 and camera 2 pictures are fetched, shown, and saved as PNG and .dat.
        [Fact]
        public void CameraPicturesAreFetchedAndSaved()
        {
            string strDat = Path.Combine(Path.GetTempPath(), "aquareader" + Guid.NewGuid().ToString("N") + ".dat");
            enterPassword("service");
            Bitmap bmpCamera1 = picture("tsbCamera1_Click", 1, strDat);
            Assert.Equal(new Size(21, 16), bmpCamera1.Size);
            byte[] btyDat = File.ReadAllBytes(strDat);
            // As asserted, the .dat starts with '<', then int32 16 at offset 1 and int32 21 at
            // offset 5, matching the 21 x 16 picture.
            Assert.Equal((byte)'<', btyDat[0]);
            Assert.Equal(16, BitConverter.ToInt32(btyDat, 1));
            Assert.Equal(21, BitConverter.ToInt32(btyDat, 5));
            // The text checked here starts at offset 9 + 16 * 20 = 329.
            Assert.StartsWith("CAM1;", System.Text.Encoding.ASCII.GetString(btyDat, 9 + 16 * 20, btyDat.Length - 9 - 16 * 20));

            // The same .dat path is written again, replacing camera 1's file.
            Bitmap bmpCamera2 = picture("tsbCamera2_Click", 2, strDat);
            Assert.Equal(new Size(21, 16), bmpCamera2.Size);
            // A differing pixel at (3, 3) shows that the two cameras gave different pictures.
            Assert.NotEqual(bmpCamera1.GetPixel(3, 3), bmpCamera2.GetPixel(3, 3));
            btyDat = File.ReadAllBytes(strDat);
            File.Delete(strDat);
            Assert.StartsWith("CAM2;", System.Text.Encoding.ASCII.GetString(btyDat, 9 + 16 * 20, btyDat.Length - 9 - 16 * 20));
        }
    }
}
