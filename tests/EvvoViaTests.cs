/*
 * Drives the EvvoVia plug-in control, hosted in a shown WinForms form, against a ZALRERA meter on
 * port 51, and checks tab reads, event and data loggers, writes, address changes, lock levels,
 * export and clipboard. xUnit builds a new instance for each test, so every test starts from a
 * fresh connection: the constructor hosts the control, then calls Initialize and connect. Dispose
 * undoes the culture and releases the form and the meter. Private fields and handlers are reached
 * by name through RecordingHost. Every action that starts work on the static EvvoViaControl.Worker
 * must be followed by waitIdle before asserting.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvvoVia;
using ZALRERA.MBus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// EvvoVia plug-in through ZALRERA.MBus and the MBusRacX stand-in, against the meter
    /// stand-in's ZALRERA meter (stubs/meter/zalrera.py, primary address 20, secondary 24681357).
    /// </summary>
    [Collection("MBusRacX plug-ins")]
    public class EvvoViaTests : IDisposable
    {
        /// <summary>
        /// The same number feeds both the meter line and the "COM" + PORT name given to Initialize,
        /// so the two always meet on one port.
        /// </summary>
        private const int PORT = 51;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the thread's
        /// culture before it is switched to en-US; Dispose puts it back.
        /// </summary>
        private readonly System.Globalization.CultureInfo _cinCulture = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Its secondary address matches the 24681357 passed to Initialize and expected from
        /// pageMbusSec.
        /// </summary>
        private readonly MeterFamily _mtfMeter = new MeterFamily(PORT, "24681357");
        /// <summary>
        /// Collects the Errors and Changes that the tests assert on.
        /// </summary>
        private readonly RecordingHost _rhsHost = new RecordingHost();
        private readonly EvvoViaControl _evcPlugin = new EvvoViaControl();
        private readonly Form _frmHost = new Form();

        public EvvoViaTests()
        {
            // The expected strings such as "1.234" and "12.5" assume a '.' decimal separator.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            _evcPlugin.Host = _rhsHost;
            _evcPlugin.Dock = DockStyle.Fill;
            _frmHost.Size = new System.Drawing.Size(620, 560);
            _frmHost.Controls.Add(_evcPlugin);
            _frmHost.Show();
            // as the host does: Initialize, then connect; connect reads the Info tab
            _evcPlugin.Initialize(0, 1, "COM" + PORT, 2400, 0, 20, 24681357, "40", "ZAL");
            _evcPlugin.connect();
        }

        /// <summary>
        /// Disposing the form also disposes the plug-in control it contains, so only the form and
        /// the meter need releasing.
        /// </summary>
        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _cinCulture;
            _frmHost.Dispose();
            _mtfMeter.Dispose();
        }

        /// <summary>
        /// The name must match the private field exactly, e.g. "tabControl" or "pageFW".
        /// </summary>
        private T field<T>(string strName)
        {
            return RecordingHost.Field<T>(_evcPlugin, strName);
        }

        /// <summary>
        /// Invokes the private event handler as a click would, with a null sender, then waits so
        /// that asserts see the finished job.
        /// </summary>
        private void click(string strHandler)
        {
            RecordingHost.Call(_evcPlugin, strHandler, null, EventArgs.Empty);
            waitIdle();
        }

        /// <summary>
        /// Pumps the window messages until the worker's job has ended.
        /// </summary>
        private static void waitIdle()
        {
            // Waits at most 90 seconds. DoEvents keeps the message loop running, so work the job
            // hands back to this thread can complete.
            DateTime dtmEnd = DateTime.Now.AddSeconds(90);
            // A do-while pumps at least once, even when the worker has already finished.
            do
            {
                Application.DoEvents();
                Thread.Sleep(20);
            } while (EvvoViaControl.Worker.IsBusy && DateTime.Now < dtmEnd);
            // One more pump handles messages posted as the job ended, such as grid or status
            // updates.
            Application.DoEvents();
            // On timeout the test fails here with a clear message rather than on a later value.
            Assert.False(EvvoViaControl.Worker.IsBusy, "worker still busy");
        }

        private void selectTab(int intIndex)
        {
            // Selecting a tab starts the reads of its pages, hence the wait.
            field<TabControl>("tabControl").SelectedIndex = intIndex;
            waitIdle();
        }

        private string value(string strPage)
        {
            return field<PageBase>(strPage).Value;
        }

        // Each tab (Info, Communication, Reading) reads all its pages and shows their values.
        [Fact]
        public void EachTabReadsAllItsPages()
        {
            Assert.Equal("4.02", value("pageFW"));
            Assert.Equal("24681357", value("pageSerialNumber"));
            Assert.Equal("ZAL-01", value("pageDeviceName"));
            Assert.Equal("None", value("pageStatus"));
            Assert.Equal("1.07", value("pageDispFW"));
            // A tab's Tag is true once that tab has been read. The Info tab has been read by
            // connect alone, with no selectTab.
            Assert.True((bool)field<TabControl>("tabControl").TabPages[0].Tag);

            selectTab(1);
            Assert.Equal("20", value("pageMbusPrim"));
            Assert.Equal("24681357", value("pageMbusSec"));
            Assert.Equal("2400", value("pageBaudrate"));
            Assert.Equal("-30", value("pageWirelessStrength"));
            Assert.Equal("120", value("pageWirelessInterval"));
            Assert.Equal("19", value("pageWirelessExtraDP"));

            selectTab(2);
            Assert.Equal("12345", value("pageEnergy"));
            // the volume with its overflow page added
            Assert.Equal("101234", value("pageVolume"));
            Assert.Equal("8760", value("pageRuntime"));
            Assert.Equal("12", value("pageRuntimeError"));
            Assert.Equal("1.234", value("pageFlow"));
            Assert.Equal("12.5", value("pagePower"));
            float fltValue;
            // After all the reads, the matrix holds no value for "Energy Pos".
            Assert.False(EvvoViaControl.MBus.Matrix.GetValue("Energy Pos", out fltValue));
            Assert.True((bool)field<TabControl>("tabControl").TabPages[2].Tag);
            // Joining the errors and comparing them with "" puts any error text into the failure
            // message.
            Assert.Equal("", string.Join("\n", _rhsHost.Errors));
        }

        // The event log reads and lists the events.
        [Fact]
        public void EventLogListsTheEvents()
        {
            click("btnUpdateEventLogger_Click");
            DataGridView dgvEvents = field<DataGridView>("tableEventLogger");
            // Column 1 holds the event names, newest first; column 0 holds the time stamp checked
            // below.
            Assert.Equal(new[] { "STARTUP", "TIME_CHANGE", "ALL_ERROR_START", "ALL_ERROR_STOP", "LOW_BATTERY", "30" },
                dgvEvents.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray());
            Assert.Equal("01.12.2026 08:00", dgvEvents.Rows[0].Cells[0].Value);
        }

        // The data logger reads hourly, daily and monthly records.
        [Fact]
        public void DataLoggerReadsHourlyDailyAndMonthlyRecords()
        {
            DataGridView dgvLogger = field<DataGridView>("tableLogger");
            // Each pair is a radio button and the row count it must produce: 6 hourly, 4 daily, 3
            // monthly.
            foreach (var kind in new[] { Tuple.Create("rbHourly", 6), Tuple.Create("rbDaily", 4), Tuple.Create("rbMonthly", 3) })
            {
                field<RadioButton>(kind.Item1).Checked = true;
                click("btnUpdateLogger_Click");
                Assert.Equal(kind.Item2, dgvLogger.Rows.Count);
            }
            // time, E+, E-, V, flow, power, T cold, T hot, dT
            DataGridViewRow dgrNewest = dgvLogger.Rows[0];
            // The row is the newest record of the monthly read, the last one in the loop. Skip(1)
            // drops the time column.
            Assert.Equal(new[] { "12345", "0", "1234.567", "1.234", "12.5", "45.10", "70.20", "25.10" },
                dgrNewest.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => (string)c.Value).ToArray());
        }

        // A value is edited and written, and reads back changed.
        [Fact]
        public void EditedValueIsWrittenAndReadsBackChanged()
        {
            PageBase pgbName = field<PageBase>("pageDeviceName");
            pgbName.Value = "HALL-7";
            pgbName.Write();
            waitIdle();
            // Clearing the value first proves that Read fetched "HALL-7" from the meter, not the
            // text left in the page.
            pgbName.Value = "";
            Assert.True(pgbName.Read());
            Assert.Equal("HALL-7", pgbName.Value);

            string strDate, strTime;
            Assert.True(LLMatrixParser.DatePage.generateMBusString(new DateTime(2025, 12, 24, 15, 5, 0), out strDate));
            Assert.True(LLMatrixParser.TimePage.generateMBusString(new DateTime(2025, 12, 24, 15, 5, 0), out strTime));
            // The date page writes day.month.two-digit-year and the time page writes
            // hours:minutes, each ending in ';'.
            Assert.Equal(("24.12.25;", "15:05;"), (strDate, strTime));
        }

        // The primary address is changed, and the host's list follows.
        [Fact]
        public void PrimaryAddressChangesAndHostFollows()
        {
            selectTab(1);
            // Answers the next dialog by typing 21 into its tbxNewValue box and accepting it.
            RecordingHost.AcceptNextDialog(frm =>
            {
                ((TextBox)frm.Controls.Find("tbxNewValue", true)[0]).Text = "21";
                return true;
            });
            click("btnSetPrimAddr_Click");
            // The single change lists the old primary and secondary addresses, then the new ones:
            // 20 to 21, with the secondary unchanged.
            Assert.Equal(new[] { 20, 24681357, 21, 24681357 }, Assert.Single(_rhsHost.Changes));
            Assert.Equal(21, EvvoViaControl.MBus.Address);
            PageBase pgbPrim = field<PageBase>("pageMbusPrim");
            // Setting "0" before Read shows that 21 came from the meter at its new address.
            pgbPrim.Value = "0";
            Assert.True(pgbPrim.Read());
            Assert.Equal("21", pgbPrim.Value);
        }

        // The Service lock level is switched on and off.
        [Fact]
        public void ServiceLockLevelSwitchesOnAndOff()
        {
            PageBase pgbDeltaTMin = field<PageBase>("pageDeltaTMin");
            // The handler toggles Service mode; the button's Checked state shows which level is
            // active.
            click("btnSetService_Click");
            Assert.True(field<ToolStripButton>("btnSetService").Checked);
            Assert.True(pgbDeltaTMin.Read());
            Assert.Equal(llLockLevel.ServiceMode, EvvoViaControl.MBus.Matrix.CurrentLockLevel);
            pgbDeltaTMin.Value = "1.5";
            pgbDeltaTMin.Write();
            waitIdle();
            Assert.True(pgbDeltaTMin.Read());
            Assert.Equal("1.5", pgbDeltaTMin.Value);

            click("btnSetService_Click");
            Assert.False(field<ToolStripButton>("btnSetService").Checked);
            pgbDeltaTMin.Value = "2.5";
            // Back in UserMode, writing 2.5 fails, and the read below still returns the 1.5
            // written under Service.
            Assert.False(pgbDeltaTMin.Write(true));
            Assert.True(pgbDeltaTMin.Read());
            Assert.Equal(llLockLevel.UserMode, EvvoViaControl.MBus.Matrix.CurrentLockLevel);
            Assert.Equal("1.5", pgbDeltaTMin.Value);
        }

        // A write the meter refuses (secondary address, Service level needed) leaves the host's
        // list alone.
        [Fact]
        public void RefusedWriteDoesNotChangeTheHostList()
        {
            PageBase pgbSec = field<PageBase>("pageMbusSec");
            pgbSec.Value = "11112222";
            // The meter refuses this write without Service level, so no address change reaches the
            // host.
            Assert.False(pgbSec.Write(true));
            Assert.Empty(_rhsHost.Changes);
        }

        // The export writes parameters, events and logger to the screen and to a file.
        [Fact]
        public void ExportWritesParametersEventsAndLoggerToScreenAndFile()
        {
            // The GUID keeps the file name unique; finally deletes the file even when an assert
            // fails.
            string strFile = Path.Combine(Path.GetTempPath(), "evvovia" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                RecordingHost.AcceptNextDialog(frm =>
                {
                    ExportData expData = (ExportData)frm;
                    expData.ExportFile = strFile;
                    ((CheckBox)frm.Controls.OfType<CheckBox>().Last()).Checked = true;
                    // Daily records are chosen, so the data-log section has 4 lines, as the daily
                    // grid does.
                    expData.ExportDataLogger = (int)SelbeRia.LoggerType.DAILY;
                    return true;
                });
                click("btnExport_Click");
                string strScreen = field<RichTextBox>("tbExportLog").Text;
                Assert.Contains("FW-Version;4.02", strScreen);
                Assert.Contains("EVENT LOG:", strScreen);
                Assert.Contains("01.12.2026 08:00;STARTUP", strScreen);
                Assert.Contains("DATA LOG:", strScreen);
                // Counts the data-log lines, whose time ends in ":00" and whose first value starts
                // with 11 or 12, and expects the 4 daily records.
                Assert.Equal(4, strScreen.Split('\n').Count(l => l.Contains(":00;12") || l.Contains(":00;11")));
                // The box and the file may use different line breaks, so both are compared with
                // every \r and \n removed.
                Assert.Equal(strScreen.Replace("\r", "").Replace("\n", ""), File.ReadAllText(strFile).Replace("\r", "").Replace("\n", ""));
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        // Copy to clipboard.
        [Fact]
        public void CopyPutsTheEventLogOnTheClipboard()
        {
            // The event log is filled first, so the copy has rows to put on the clipboard.
            click("btnUpdateEventLogger_Click");
            click("btnCpyEventLogger_Click");
            // The status bar's first item shows the translated ACT_COPY text once the copy is
            // done.
            Assert.Equal(EvvoViaControl.T("ACT_COPY"), field<StatusStrip>("statusStrip").Items[0].Text);
            Assert.Contains("TIME_CHANGE", Clipboard.GetText());
        }
    }
}
