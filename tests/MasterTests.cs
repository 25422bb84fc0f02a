/*
 * Integration tests that run the page handler, the export wizard and the plug-in against a Python
 * meter script that answers on a link file inside a fresh temp folder. xUnit builds a new instance
 * for each test. The constructor refreshes the native connection library beside the shadow-copied
 * assembly, starts the script and waits for its "ready" line; Dispose kills the script and deletes
 * the folder. Page-handler tests call connect and read through row, while plug-in tests build a
 * Host form through plugin and pick rows through choose and shown. Modal dialogs are answered by a
 * timer that onDialog arms before the click that opens them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IData;
using MatrixAdministrator;
using MyPage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// VELNEFEN master (VELNEFENMaster, DataExportCSV, DataExportWizzard, MatrixAdministrator, MyPage) against the meter stand-in's VELNEFEN master
    /// (stubs/meter/velnefenmaster.py) through the DeviceConnection stand-in.
    /// The DeviceConnection stand-in holds one connection per process: the classes using it share
    /// the collection "DeviceConnection", so they do not run at the same time.
    /// </summary>
    [Collection("DeviceConnection")]
    public class MasterTests : IDisposable
    {
        /// <summary>
        /// Unique per test through a GUID. It holds the link file, CSV exports, macro and clone
        /// files, and Dispose removes it with all contents.
        /// </summary>
        private readonly string _strFolder;
        /// <summary>
        /// The page handler gets this path as its COM port. The script is started with the same
        /// port name and folder, so both ends meet on this file.
        /// </summary>
        private readonly string _strLink;
        /// <summary>
        /// The script's process. Its stdout and stderr are read asynchronously from the constructor
        /// onward.
        /// </summary>
        private readonly Process _prcMeter;
        /// <summary>
        /// Collects the CommunicationError events of every handler that connect builds in this
        /// test. Most tests assert it empty after their steps.
        /// </summary>
        private readonly List<CommunicationErrorArgument> _arlErrors = new List<CommunicationErrorArgument>();

        /// <summary>
        /// Starts one meter script per test and blocks until it answers, so each test body can
        /// connect at once.
        /// </summary>
        public MasterTests()
        {
            // CodeBase gives the build folder, not the shadow-copy folder; two levels up from it
            // is the project root holding bin and stubs.
            string strBin = Path.GetDirectoryName(new Uri(typeof(MasterTests).Assembly.CodeBase).LocalPath);
            string strRoot = Path.GetFullPath(Path.Combine(strBin, "..", ".."));
            // Mono looks for the native DeviceConnection stand-in beside the assembly that imports it,
            // here its shadow copy (a copy from an older build is replaced).
            string strNative = Path.Combine(Path.GetDirectoryName(typeof(PageHandler).Assembly.Location), "libDeviceConnection.so");
            string strBuilt = Path.Combine(strRoot, "bin", "libDeviceConnection.so");
            // A copy is made whenever the two timestamps differ. A missing shadow copy reads as a
            // fixed placeholder time, so that case is copied too.
            if (File.GetLastWriteTimeUtc(strNative) != File.GetLastWriteTimeUtc(strBuilt))
            {
                File.Copy(strBuilt, strNative, true);
            }
            // The "N" format gives 32 hex digits with no hyphens, so the folder name is a plain
            // file name.
            _strFolder = Path.Combine(Path.GetTempPath(), "master" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_strFolder);
            _strLink = Path.Combine(_strFolder, "COM7");
            // the meter stand-in's line with only the VELNEFEN master of meters.json (primary 15, secondary 40506070)
            _prcMeter = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(strRoot, "stubs", "meter", "meter.py") + "\" --port COM7 --dir \"" + _strFolder + "\" --only 40506070")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            });
            // Reading and discarding stderr keeps the script from stalling on a full pipe; the
            // empty handler only drains it.
            _prcMeter.ErrorDataReceived += delegate { };
            _prcMeter.BeginErrorReadLine();
            // the stand-in says "ready" once its line answers
            ManualResetEvent mreReady = new ManualResetEvent(false);
            // The handler is attached before BeginOutputReadLine, so the ready line cannot arrive
            // unseen. e.Data is null at the end of the stream and is ignored.
            _prcMeter.OutputDataReceived += (o, e) => { if (e.Data != null && e.Data.StartsWith("ready")) mreReady.Set(); };
            _prcMeter.BeginOutputReadLine();
            // Bounded at 30 s; if the script never reports ready, the constructor assertion fails
            // the test.
            Assert.True(mreReady.WaitOne(30000), "meter stand-in did not start");
        }

        /// <summary>
        /// Cleanup that never throws: Kill fails if the script has already exited, and a locked
        /// folder is left behind rather than failing the test.
        /// </summary>
        public void Dispose()
        {
            try { _prcMeter.Kill(); } catch (Exception) { }
            // Waits at most 2 s so the script has released its files before the folder is deleted.
            _prcMeter.WaitForExit(2000);
            try { Directory.Delete(_strFolder, true); } catch (Exception) { }
        }

        /// <summary>
        /// Builds a page handler that matches the script's meter: 2400 baud, primary address 15,
        /// secondary 40506070.
        /// </summary>
        private PageHandler connect()
        {
            PageHandler pghHandler = new PageHandler();
            pghHandler.ConnectionCategory = 0;
            pghHandler.ConnectionType = 1;
            pghHandler.COMPort = _strLink;
            pghHandler.Baudrate = 2400;
            // as the host's connection settings give it: more time for the answers on a busy machine
            pghHandler.TimeoutOffset = 1000;
            pghHandler.PrimaryAddress = 15;
            pghHandler.SecondaryAddress = 40506070;
            // Attached before connect, so errors raised while connecting are recorded as well.
            pghHandler.CommunicationError += e => _arlErrors.Add(e);
            pghHandler.connect();
            return pghHandler;
        }

        private static Control find(Control ctrParent, string strName)
        {
            // Searches all descendants. Indexing [0] throws when no control has the name, which
            // fails the test at that step.
            return ctrParent.Controls.Find(strName, true)[0];
        }

        // The page handler reads the matrices, a matrix's rows and a row's pages; each page shows its values in its control,
        // a page that cannot be read its error.
        [Fact]
        public void PageHandlerReadsMatrixRowsAndPagesIntoTheirControls()
        {
            PageHandler pghHandler = connect();
            // Initialised because ref arguments must be definitely assigned; getMatrixInformation
            // overwrites all four.
            int intMaxColumns = 0, intMaxRows = 0;
            string[] strMatrices = null;
            Version vsnVersion = null;
            using (Progress.CalculatedProgress cplProgress = new Progress.CalculatedProgress(false))
            {
                pghHandler.getMatrixInformation(ref intMaxColumns, ref intMaxRows, ref strMatrices, ref vsnVersion, cplProgress);
                Assert.Equal(6, intMaxColumns);
                Assert.Equal(6, intMaxRows);
                Assert.Equal(new[] { "Meter readings", "Settings" }, strMatrices);
                Assert.Equal(new Version(1, 2, 0), vsnVersion);

                // Matrix 1, rows 0 through intMaxRows - 1 = 5. OfType keeps only the InfoPage
                // entries, so rows without one do not appear in the name list.
                List<IPage> arlRows = pghHandler.getColumnPages(1, 0, 0, 0, intMaxRows - 1, cplProgress);
                Assert.Equal(new[] { "Energy", "Flow", "Dates" }, arlRows.OfType<InfoPage>().Select(p => p.Identifier));

                // Matrix 1, channel 0, row 0, columns 1 to 5. Index 0 is column 1 (Energy), and
                // index 2 is column 3, which has no page and comes back as NoPage.
                List<IPage> arlPages = pghHandler.getRowPages(1, 0, 0, 1, intMaxColumns - 1, cplProgress);
                MeterPage mtpEnergy = Assert.IsType<MeterPage>(arlPages[0]);
                Assert.Equal("00012345", find(mtpEnergy.Control, "tbxValue").Text);
                Assert.Equal("kWh", find(mtpEnergy.Control, "lblUnit").Text);
                Assert.Equal("Energy", find(mtpEnergy.Control, "lblAssistanceText").Text);
                Assert.IsType<MeterPage>(arlPages[1]);
                Assert.IsType<NoPage>(arlPages[2]);

                // Matrix 2, channel 1, row 1, columns 1 to 3. The first page reports two channels.
                List<IPage> arlSettings = pghHandler.getRowPages(2, 1, 1, 1, 3, cplProgress);
                Assert.Equal("Pulse", find(arlSettings[0].Control, "tbxValue").Text);
                Assert.Equal(2, ((ValidPage)arlSettings[0]).NumberOfChannels);
            }
            // Disconnecting before loadPage is what makes that read fail. _arlErrors is checked
            // before it, so the failure below is not counted.
            pghHandler.disconnect();
            Assert.Empty(_arlErrors);

            // a page that cannot be read shows the page error
            NoPage nopError = Assert.IsType<NoPage>(pghHandler.loadPage(1, 0, 1, 0));
            Assert.NotNull(nopError.Exception);
            // The NoPage carries the exception and shows the localised "pageerror" text in its
            // label.
            Assert.Equal(GalvoRix.ResourceFormatter.CreateInstance().getString("pageerror"), find(nopError.Control, "lblLabel").Text);
        }
        /// <summary>
        /// Reads one row's pages with a throwaway progress object. Arguments are matrix, channel,
        /// row, first and last column.
        /// </summary>
        private static List<IPage> row(PageHandler pghHandler, int intMatrix, int intChannel, int intRow, int intFirst, int intLast)
        {
            using (Progress.CalculatedProgress cplProgress = new Progress.CalculatedProgress(false))
            {
                return pghHandler.getRowPages(intMatrix, intChannel, intRow, intFirst, intLast, cplProgress);
            }
        }

        // The write path of the plug-in: a page's WritePage goes to the page handler's writePage.
        private static void writeThrough(PageHandler pghHandler, IPage pgePage)
        {
            // Of the event's arguments only channel, write row, write column and data reach
            // writePage; the callback, matrix and read coordinates are dropped.
            pgePage.WritePage += (cb, m, ch, rr, rc, wr, wc, data) => pghHandler.writePage(ch, wr, wc, data);
        }

        // A page written through the page handler reads back changed; the lock-level rule hides editing.
        [Fact]
        public void WrittenPageReadsBackAndLockLevelHidesEditing()
        {
            PageHandler pghHandler = connect();
            // Matrix 2, channel 0, row 2, columns 1 to 5. So index 0 is column 1 (language), index
            // 2 is column 3 (averaging) and index 4 is column 5 (tag).
            List<IPage> arlPages = row(pghHandler, 2, 0, 2, 1, 5);
            NumberPage nmpAveraging = Assert.IsType<NumberPage>(arlPages[2]);
            writeThrough(pghHandler, nmpAveraging);
            nmpAveraging.writeData("75");
            // the limits 1..60 of the page clamp the value before it is written
            Assert.Equal(60, ((NumberPage)row(pghHandler, 2, 0, 2, 3, 3)[0]).Value);

            ListPage lspLanguage = Assert.IsType<ListPage>(arlPages[0]);
            writeThrough(pghHandler, lspLanguage);
            // List index 2 selects the third entry; the reread header shows it was stored.
            lspLanguage.writeData(2);
            Assert.Equal("Francais", ((ListPage)row(pghHandler, 2, 0, 2, 1, 1)[0]).getHeader(""));

            TextPage txpTag = Assert.IsType<TextPage>(arlPages[4]);
            writeThrough(pghHandler, txpTag);
            txpTag.writeData(new[] { "Building", "Floor 2" });
            Assert.Equal(new[] { "Building", "Floor 2" }, ((TextPage)row(pghHandler, 2, 0, 2, 5, 5)[0]).Text);
            Assert.Empty(_arlErrors);

            // Averaging (lock 3) may be edited at the meter's current lock level 2, the service code (lock 1) not.
            using (Form frmHost = new Form())
            {
                // Visible only reports true once the control sits in a shown form, so both pages
                // are hosted before checking btnEdit.
                frmHost.Controls.Add(arlPages[2].Control);
                // Moved down so the two page controls in the same form do not overlap.
                arlPages[3].Control.Top = 40;
                frmHost.Controls.Add(arlPages[3].Control);
                frmHost.Show();
                Assert.True(find(arlPages[2].Control, "btnEdit").Visible);
                Assert.False(find(arlPages[3].Control, "btnEdit").Visible);
            }
            pghHandler.disconnect();
        }

        /// <summary>
        /// Runs the export wizard through its three steps and returns the written file. The file
        /// name differs by mode, so a second call does not overwrite the first file.
        /// </summary>
        private string export(string strSeparator, bool bolRowBased)
        {
            PageHandler pghHandler = connect();
            string strFile = Path.Combine(_strFolder, "export" + (bolRowBased ? "row" : "logger") + ".csv");
            // The matrix names and 6, 6 match what getMatrixInformation reports for this meter
            // (columns and rows).
            using (DataExportWizzard.ExportWizzard dewWizzard = new DataExportWizzard.ExportWizzard(pghHandler, new[] { "Meter readings", "Settings" }, 6, 6))
            {
                dewWizzard.Show();
                // step 1: matrix 1 (listed first) and its rows 0 and 1
                CheckedListBox clbRows = (CheckedListBox)find(dewWizzard, "clbRows");
                clbRows.SetItemChecked(0, true);
                clbRows.SetItemChecked(1, true);
                Button btnNext = (Button)find(dewWizzard, "btnNext");
                btnNext.PerformClick();
                // step 2: the CSV format and the file
                find(dewWizzard, "tbxFilePath").Text = strFile;
                // Setting the path must enable Next; otherwise the second click would do nothing
                // and the file would never be written.
                Assert.True(btnNext.Enabled);
                btnNext.PerformClick();
                // step 3: the CSV settings
                find(dewWizzard, "cmbSeparator").Text = strSeparator;
                ((RadioButton)find(dewWizzard, bolRowBased ? "rdbRowBased" : "rdbLogger")).Checked = true;
                // The third Next finishes the export. The file is complete when the using block
                // disposes the wizard, and it is read after disconnect.
                btnNext.PerformClick();
            }
            pghHandler.disconnect();
            return File.ReadAllText(strFile);
        }

        // The export wizard writes the chosen rows to a CSV file, row-based and as logger, with the chosen separator.
        [Fact]
        public void ExportWizardWritesRowBasedAndLoggerCsv()
        {
            string strRowBased = export(";", true);
            Assert.StartsWith("VELNEFEN master;;Autarc 2.1;;", strRowBased);
            Assert.Contains("E1;Energy;+00012345.678;kWh;", strRowBased);
            Assert.Contains("Q2;Flow;7.25;m3/h;", strRowBased);

            // "TAB" is the combo text for the tab separator, so the logger file is split by \t
            // characters.
            string strLogger = export("TAB", false);
            Assert.StartsWith("VELNEFEN master\t\tAutarc 2.1\t", strLogger);
            Assert.Contains("E1 (kWh)\tV1 (m3)\t", strLogger);
            Assert.Contains("Energy (E1)\t+00012345.678\tkWh\t", strLogger);
            Assert.Empty(_arlErrors);
        }

        /// <summary>
        /// Starts background work on the page handler and waits for its WorkFinishedEvent. It fails
        /// on timeout or error and returns the event's sender as the result.
        /// </summary>
        private static object waitForWork(PageHandler pghHandler, Action actWork)
        {
            object objResult = null;
            Exception excError = null;
            using (ManualResetEvent mreDone = new ManualResetEvent(false))
            {
                WorkFinishedEventHandle wfhDone = (o, e) => { objResult = o; excError = e; mreDone.Set(); };
                pghHandler.WorkFinishedEvent += wfhDone;
                // The handler is attached before the work starts, so a fast finish is not missed.
                actWork();
                // RunWorkerCompleted comes through the message loop of the thread that started the work.
                for (int i = 0; i < 600 && !mreDone.WaitOne(50); i++)
                {
                    Application.DoEvents();
                }
                // WaitOne(0) checks without waiting. A timeout fails here, while the handler is
                // still attached.
                Assert.True(mreDone.WaitOne(0));
                pghHandler.WorkFinishedEvent -= wfhDone;
            }
            Assert.Null(excError);
            return objResult;
        }

        // A recorded macro (.pmf) plays back; a clone file of the device writes back onto the meter.
        [Fact]
        public void MacroPlaysBackAndCloneFileWritesBackOntoTheMeter()
        {
            PageHandler pghHandler = connect();
            string strMacro = Path.Combine(_strFolder, "40506070.pmf");
            pghHandler.startRecord();
            // Channel 0, write row 10, column 3 is the page shown at matrix 2, row 2, column 3, as
            // the readback below confirms.
            pghHandler.writePage(0, 10, 3, System.Text.Encoding.ASCII.GetBytes("30;"));
            pghHandler.stopRecord(strMacro);
            // Written after stopRecord, so it is not in the macro. The value 40 shows the macro
            // has something to undo.
            pghHandler.writePage(0, 10, 3, System.Text.Encoding.ASCII.GetBytes("40;"));
            Assert.Equal(40, ((NumberPage)row(pghHandler, 2, 0, 2, 3, 3)[0]).Value);
            // An empty result with 50 as the delay argument; the value back at 30 shows the
            // recorded write was replayed.
            Assert.Empty(pghHandler.executeMacro(strMacro, 50, null));
            Assert.Equal(30, ((NumberPage)row(pghHandler, 2, 0, 2, 3, 3)[0]).Value);

            string strClone = Path.Combine(_strFolder, "clone.xml");
            // Column 0 of matrix 2, row 2 is the only row handed to the clone file.
            List<ValidPage> arlRows = new List<ValidPage> { (ValidPage)row(pghHandler, 2, 0, 2, 0, 0)[0] };
            Assert.Equal(0, waitForWork(pghHandler, () => pghHandler.createCloneFile(strClone, arlRows, 6, 0)));
            // Both pages are changed after the file is written: column 3 to 45 and column 1 (the
            // list) to element 0.
            pghHandler.writePage(0, 10, 3, System.Text.Encoding.ASCII.GetBytes("45;"));
            pghHandler.writePage(0, 10, 1, System.Text.Encoding.ASCII.GetBytes("0;"));
            // Restoring from the file must bring back 30 and list element 1, the values held when
            // the clone file was made.
            Assert.Empty((List<ValidPage>)waitForWork(pghHandler, () => pghHandler.createCloneDevice(strClone, 1, 0)));
            List<IPage> arlPages = row(pghHandler, 2, 0, 2, 1, 3);
            Assert.Equal(30, ((NumberPage)arlPages[2]).Value);
            Assert.Equal(1, ((ListPage)arlPages[0]).CurrentElement);
            pghHandler.disconnect();
            Assert.Empty(_arlErrors);
        }

        // The page handler changes the meter's primary address and talks to it there.
        [Fact]
        public void PageHandlerChangesThePrimaryAddress()
        {
            PageHandler pghHandler = connect();
            // After the change the handler's PrimaryAddress is 7, so the following loadPage
            // already talks to the meter at its new address.
            pghHandler.changeActivePrimaryAddress(7, "ChangePrimaryAddress");
            Assert.Empty(_arlErrors);
            Assert.Equal(7, pghHandler.PrimaryAddress);
            // Channel 0, row 9, column 1 is the index page holding the primary address; it reads
            // back 7.
            IndexPage idpAddress = Assert.IsType<IndexPage>(pghHandler.loadPage(0, 0, 9, 1));
            Assert.Equal(7, idpAddress.Value);
            pghHandler.disconnect();
        }
        // ---- the plug-in (VELNEFENMaster) --------------------------------------------------------------

        private class Host : Form, PluginInterface.IPluginHost
        {
            public List<string> Errors = new List<string>();
            public List<int[]> Changes = new List<int[]>();
            public void Error(int intErrorCode, string strErrorMessage, PluginInterface.IPlugin Plugin) { Errors.Add(intErrorCode + ": " + strErrorMessage); }
            public void MeterChanged(int intOldPrimaryAddress, int intOldSecondaryAddress, string strOldManufacturerCode, string strOldVersion, int intNewPrimaryAddress, int intNewSecondaryAddress, string strNewManufacturerCode, string strNewVersion)
            {
                Changes.Add(new[] { intOldPrimaryAddress, intOldSecondaryAddress, intNewPrimaryAddress, intNewSecondaryAddress });
            }
            public void LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer) { }
            public PluginInterface.PluginControl Plugin;

            // as the host does when it lets a meter go: the plug-in disconnects first
            protected override void Dispose(bool disposing)
            {
                // Disconnecting before the base dispose releases the meter link while the plug-in
                // control still exists.
                if (disposing && Plugin != null) Plugin.disconnect();
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Reads a private instance field by reflection. A wrong name yields a null FieldInfo, and
        /// the NullReferenceException fails the test.
        /// </summary>
        private static T member<T>(object objOwner, string strName)
        {
            return (T)objOwner.GetType().GetField(strName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(objOwner);
        }

        // Runs actDialog on the first shown form that matches, while the code under test waits in its modal loop.
        private static void onDialog(Func<Form, bool> fncMatch, Action<Form> actDialog)
        {
            // A WinForms timer ticks on this thread's message loop, which a modal dialog keeps
            // pumping, so the handler runs while ShowDialog waits.
            System.Windows.Forms.Timer tmrWatch = new System.Windows.Forms.Timer();
            tmrWatch.Interval = 200;
            int intTicks = 0;
            tmrWatch.Tick += delegate
            {
                // LastOrDefault picks the most recently opened visible form that matches.
                Form frmDialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && fncMatch(f));
                if (frmDialog != null)
                {
                    // Stopped before actDialog, so a handler that pumps messages or opens further
                    // dialogs cannot run a second time.
                    tmrWatch.Stop();
                    actDialog(frmDialog);
                }
                else if (++intTicks > 150)
                {
                    // no such dialog within 30 s: cancel whatever modal dialog waits, so the test fails instead of hanging
                    tmrWatch.Stop();
                    Form frmOther = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (frmOther != null) frmOther.DialogResult = DialogResult.Cancel;
                }
            };
            tmrWatch.Start();
        }

        private static Button button(Control ctrParent, string strText)
        {
            // Ignores the & mnemonic markers in button texts. First throws when no button matches.
            return all(ctrParent).OfType<Button>().First(b => b.Text.Replace("&", "") == strText);
        }

        /// <summary>
        /// Walks all descendants depth-first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> all(Control ctrParent)
        {
            foreach (Control ctrChild in ctrParent.Controls)
            {
                yield return ctrChild;
                foreach (Control ctrGrandChild in all(ctrChild))
                {
                    yield return ctrGrandChild;
                }
            }
        }

        /// <summary>
        /// Pumps messages until the condition holds, for at most 300 × 50 ms = 15 s. The final
        /// check fails the test on timeout.
        /// </summary>
        private static void pump(Func<bool> fncDone)
        {
            for (int i = 0; i < 300 && !fncDone(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(fncDone());
        }

        /// <summary>
        /// Hosts the plug-in as the host application does. Host and Plugin are linked first so
        /// Dispose can disconnect it, and the form is shown before Initialize.
        /// </summary>
        private VELNEFENMaster.VELNEFENMaster plugin(Host hstHost)
        {
            VELNEFENMaster.VELNEFENMaster vnmPlugin = new VELNEFENMaster.VELNEFENMaster();
            vnmPlugin.Host = hstHost;
            hstHost.Plugin = vnmPlugin;
            hstHost.Size = new System.Drawing.Size(840, 620);
            hstHost.Controls.Add(vnmPlugin);
            hstHost.Show();
            // The same settings as connect: link path, 2400 baud, 1000 timeout offset, addresses
            // 15 and 40506070, with "D5" and "AMT" as in the driver lookup.
            vnmPlugin.Initialize(0, 1, _strLink, 2400, 1000, 15, 40506070, "D5", "AMT");
            vnmPlugin.connect();
            return vnmPlugin;
        }

        // Chooses matrix (0-based) and row in the navigator as a click does; returns the shown page controls.
        private static List<IPage> choose(VELNEFENMaster.VELNEFENMaster vnmPlugin, int intMatrix, int intRow)
        {
            // Selecting the matrix node first and then its child mirrors two clicks. Row nodes are
            // found by their Name key, which is the row number as text.
            TreeView trvNavigator = (TreeView)find(vnmPlugin, "trvMatrices");
            trvNavigator.SelectedNode = trvNavigator.Nodes[intMatrix];
            trvNavigator.SelectedNode = trvNavigator.Nodes[intMatrix].Nodes.Find(intRow.ToString(), false)[0];
            return shown(vnmPlugin);
        }

        private static List<IPage> shown(VELNEFENMaster.VELNEFENMaster vnmPlugin)
        {
            // in the order the user sees them, top to bottom
            return all(find(vnmPlugin, "_rpvColumnNavigator")).OfType<IControl>().OrderBy(c => ((Control)c).Top).Select(c => c.PageData).ToList();
        }

        // The host's driver list gives VELNEFENMaster for AMT/D5; the navigator shows matrices and rows; a row shows its pages per channel.
        [Fact]
        public void HostLoadsPluginAndNavigatorShowsMatricesRowsAndChannelPages()
        {
            string strBin = Path.GetDirectoryName(new Uri(typeof(MasterTests).Assembly.CodeBase).LocalPath);
            // Loads the drivers from bin/plugins and asks for the one registered for AMT and D5,
            // the codes plugin passes to Initialize.
            DeviceDriver.DeviceDriverManager ddmManager = new DeviceDriver.DeviceDriverManager();
            ddmManager.DeviceDriverCtrl = new DeviceDriver.DeviceDriverCtrl();
            ddmManager.DeviceDriverPath = Path.Combine(strBin, "..", "..", "bin", "plugins");
            ddmManager.LoadDeviceDrivers();
            Assert.Equal("VELNEFENMaster.VELNEFENMaster", ddmManager.LoadDeviceDriver("AMT", "D5").GetType().FullName);

            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                TreeView trvNavigator = (TreeView)find(vnmPlugin, "trvMatrices");
                Assert.Equal(new[] { "Meter readings", "Settings" }, trvNavigator.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // choose is 0-based, so matrix 0 here is what the page handler calls matrix 1. Row
                // 1 is Flow, showing a single float page.
                List<IPage> arlPages = choose(vnmPlugin, 0, 1);
                Assert.Equal(new[] { "Energy", "Flow", "Dates" }, trvNavigator.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("12.5", ((FloatPage)arlPages.Single()).CurrentValue);
                Assert.Equal("Meter readings: Flow", find(vnmPlugin, "lblCaption").Text);
                ComboBox cmbChannel = (ComboBox)find(vnmPlugin, "cmbChannel");
                Assert.Equal(2, cmbChannel.Items.Count);
                // Switching to the second channel reloads the shown pages, so shown is read again
                // rather than reusing arlPages.
                cmbChannel.SelectedIndex = 1;
                Assert.Equal("7.25", ((FloatPage)shown(vnmPlugin).Single()).CurrentValue);
                Assert.Equal("7.25", find(shown(vnmPlugin).Single().Control, "tbxValue").Text);
                Assert.Empty(hstHost.Errors);
            }
        }

        // A written page reads back; a verification page asks first (seal warning); matrices are added and deleted.
        [Fact]
        public void PluginWritesPagesWithSealWarningAndAddsAndDeletesMatrices()
        {
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                // Settings, row 2: the same row as the page handler's matrix 2, row 2, where index
                // 2 is the averaging page.
                List<IPage> arlPages = choose(vnmPlugin, 1, 2);
                ((NumberPage)arlPages[2]).writeData("20");
                Assert.Equal(20, ((NumberPage)shown(vnmPlugin)[2]).Value);

                string strWarning = null;
                // Armed before the write, since the seal question is modal. It keeps the first
                // text containing "seal", or else the form title, and answers Yes.
                onDialog(f => f.GetType().Name == "MessageBoxForm", f => { strWarning = all(f).Select(c => c.Text).FirstOrDefault(t => t.Contains("seal")) ?? f.Text; button(f, "Yes").PerformClick(); });
                ((MeterPage)choose(vnmPlugin, 0, 0)[0]).writeData("4711");
                Assert.NotNull(strWarning);
                Assert.Equal("4711", ((MeterPage)shown(vnmPlugin)[0]).MeterReading);

                ((TextPage)choose(vnmPlugin, 1, 3)[0]).writeData(new[] { "Extra" });
                TreeView trvNavigator = (TreeView)find(vnmPlugin, "trvMatrices");
                Assert.Equal(new[] { "Meter readings", "Settings", "Extra" }, trvNavigator.Nodes.Cast<TreeNode>().Select(n => n.Text));
                ((ListPage)choose(vnmPlugin, 1, 3)[1]).writeData(0);
                Assert.Equal(new[] { "Settings", "Extra" }, trvNavigator.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Empty(hstHost.Errors);
            }
        }

        // Export opens the wizard, which writes the CSV file.
        [Fact]
        public void PluginExportOpensWizardThatWritesCsv()
        {
            string strFile = Path.Combine(_strFolder, "plugin.csv");
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                // The same three wizard steps as export, but only row 1 is checked and the
                // separator is left at its default. The ";" in the expected line shows that
                // default.
                onDialog(f => f is DataExportWizzard.ExportWizzard, f =>
                {
                    ((CheckedListBox)find(f, "clbRows")).SetItemChecked(1, true);
                    Button btnNext = (Button)find(f, "btnNext");
                    btnNext.PerformClick();
                    find(f, "tbxFilePath").Text = strFile;
                    btnNext.PerformClick();
                    btnNext.PerformClick();
                });
                member<ToolStripButton>(vnmPlugin, "tsbExport").PerformClick();
                Assert.Empty(hstHost.Errors);
            }
            Assert.Contains("Q1;Flow;12.5;m3/h;", File.ReadAllText(strFile));
        }

        // The primary address changes through the dialog, and the host is told old and new address.
        [Fact]
        public void PluginChangesPrimaryAddressAndTellsTheHost()
        {
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                // Enters 9 and saves. The host must see exactly one change, 15 to 9, with the
                // secondary address unchanged.
                onDialog(f => f is GalvoRix.ChangeAddress, f => { ((GalvoRix.ChangeAddress)f).PrimaryAddress = 9; button(f, "Save").PerformClick(); });
                member<ToolStripButton>(vnmPlugin, "tsbChangeAddress").PerformClick();
                Assert.Equal(new[] { 15, 40506070, 9, 40506070 }, Assert.Single(hstHost.Changes));
                Assert.Equal(9, member<PageHandler>(vnmPlugin, "_pghPageHandler").PrimaryAddress);
                // Settings row 0 is the index page holding the primary address; it now reads 9.
                Assert.Equal(9, ((IndexPage)choose(vnmPlugin, 1, 0)[0]).Value);
                Assert.Empty(hstHost.Errors);
            }
        }

        // The main-screen editor takes a page dropped on a tab slot and saves the link page.
        [Fact]
        public void MainScreenTakesDroppedPageAndSavesLinkPage()
        {
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                // The toolbar click creates the editor in _mscEditMainScreen; its selected tab's
                // first slot starts out holding the page "DD".
                member<ToolStripButton>(vnmPlugin, "tsbMainScreen").PerformClick();
                VELNEFENMaster.MainScreen mscScreen = member<VELNEFENMaster.MainScreen>(vnmPlugin, "_mscEditMainScreen");
                TabControl tbcTabs = (TabControl)find(mscScreen, "tbcMainScreen");
                Assert.Equal("DD", ((ValidPage)((IControl)tbcTabs.SelectedTab.Controls[0]).PageData).Identifier);

                // the user drags the energy page (matrix 1, row 0, column 1) onto the first slot of tab 2
                MeterPage mtpEnergy = (MeterPage)choose(vnmPlugin, 0, 0)[0];
                // The slot's location is converted to screen coordinates, and 5 px inward puts the
                // drop point inside the slot.
                System.Drawing.Point pntSlot = tbcTabs.SelectedTab.PointToScreen(tbcTabs.SelectedTab.Controls[0].Location);
                mtpEnergy.dragAndDropPage(pntSlot.X + 5, pntSlot.Y + 5);
                Assert.Equal("E1", ((ValidPage)((IControl)tbcTabs.SelectedTab.Controls[0]).PageData).Identifier);

                button(mscScreen, "Save").PerformClick();
                // DoEvents lets the save finish closing the editor, after which the plug-in clears
                // its field.
                Application.DoEvents();
                Assert.Null(member<VELNEFENMaster.MainScreen>(vnmPlugin, "_mscEditMainScreen"));
                // Channel 0, row 12, column 1 is the saved link page. It holds 16 links of 8
                // characters each.
                LinkPage lnpLink = (LinkPage)member<PageHandler>(vnmPlugin, "_pghPageHandler").loadPage(0, 0, 12, 1);
                Assert.Equal("01010000", lnpLink.Elements[4]);
                Assert.Equal(16, lnpLink.Elements.Length);
                Assert.Empty(hstHost.Errors);
            }
        }

        // Record a write, stop into a .pmf file, play it from the macro list with a delay; the list shows the result.
        [Fact]
        public void MacroIsRecordedStoppedAndPlayedFromTheList()
        {
            string strMacro = Path.Combine(_strFolder, "40506070.pmf");
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                member<ToolStripButton>(vnmPlugin, "tsbStartRecord").PerformClick();
                ((NumberPage)choose(vnmPlugin, 1, 2)[2]).writeData("33");
                // The save dialog is recognised by a combo box preset to the secondary address
                // plus ".pmf". Replacing that text with a full path puts the file in the test
                // folder.
                onDialog(f => all(f).OfType<ComboBox>().Any(c => c.Text == "40506070.pmf"), f =>
                {
                    all(f).OfType<ComboBox>().First(c => c.Text == "40506070.pmf").Text = strMacro;
                    button(f, "Save").PerformClick();
                });
                member<ToolStripButton>(vnmPlugin, "tsbStopRecord").PerformClick();
                Assert.True(File.Exists(strMacro));
                ((NumberPage)shown(vnmPlugin)[2]).writeData("44");

                VELNEFENMaster.MacroResult macResult = null;
                onDialog(f => f is VELNEFENMaster.PageMacroList, f =>
                {
                    GUIControls.FileExplorer fepExplorer = (GUIControls.FileExplorer)find(f, "fepMacroFileExplorer");
                    // The explorer must point at the test folder before the macro file can be
                    // picked and loaded.
                    fepExplorer.Folder = _strFolder;
                    ListView lvwFiles = (ListView)find(fepExplorer, "lvwFiles");
                    lvwFiles.Items.Cast<ListViewItem>().First(i => i.Text == "40506070.pmf").Selected = true;
                    ((Button)find(fepExplorer, "btnLoad")).PerformClick();
                    ((NumericUpDown)find(f, "nudTimeout")).Value = 200;
                    button(f, "Start").PerformClick();
                    // The result control is captured before Close so its final image can be
                    // checked after the dialog is gone.
                    macResult = all(f).OfType<VELNEFENMaster.MacroResult>().Single();
                    button(f, "Close").PerformClick();
                });
                member<ToolStripButton>(vnmPlugin, "tsbPlayRecord").PerformClick();
                Assert.Equal(VELNEFENMaster.MacroResult.Graphics.Ready, macResult.DisplayImage);
                Assert.Equal(33, ((NumberPage)choose(vnmPlugin, 1, 2)[2]).Value);
                Assert.Empty(hstHost.Errors);
            }
        }

        // The connection diagram goes to the printer chosen in the print dialog (here the CUPS PDF file printer).
        [Fact]
        public void ConnectionDiagramIsPrintedToTheFilePrinter()
        {
            // The PDF folder in the home directory is where the CUPS PDF printer writes. Counting
            // its files first tells a new file apart from older ones.
            string strPdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
            int intBefore = Directory.Exists(strPdf) ? Directory.GetFiles(strPdf).Length : 0;
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                Assert.True(member<ToolStripButton>(vnmPlugin, "tsbConnectionSchema").Enabled);
                // The print dialog is recognised by its "Print to file" check box, and OK prints
                // to the default printer.
                onDialog(f => all(f).OfType<CheckBox>().Any(c => c.Text.Replace("&", "") == "Print to file"), f => button(f, "OK").PerformClick());
                member<ToolStripButton>(vnmPlugin, "tsbConnectionSchema").PerformClick();
                Assert.Empty(hstHost.Errors);
            }
            // The file appears asynchronously after printing, so the count is polled for up to 15
            // s.
            pump(() => Directory.Exists(strPdf) && Directory.GetFiles(strPdf).Length > intBefore);
        }

        // The clone dialog writes the device to a clone file and the file back onto the meter.
        [Fact]
        public void CloneDialogClonesDeviceToFileAndBack()
        {
            string strClone = Path.Combine(_strFolder, "clone.xml");
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                PageHandler pghHandler = member<PageHandler>(vnmPlugin, "_pghPageHandler");
                using (VELNEFENMaster.CloneDevice cldClone = new VELNEFENMaster.CloneDevice(pghHandler, 6, new[] { "Meter readings", "Settings" }))
                {
                    cldClone.Show();
                    Button btnStart = button(cldClone, "Start");
                    find(cldClone, "tbxFile").Text = strClone;
                    ((NumericUpDown)find(cldClone, "nudTimeout")).Value = 0;
                    // The first run clones the device to the file. Start stays disabled while the
                    // work runs, and re-enabled marks its end.
                    btnStart.PerformClick();
                    pump(() => btnStart.Enabled);
                    Assert.Equal("Error: 0", find(cldClone, "lblState").Text);

                    ((NumberPage)choose(vnmPlugin, 1, 2)[2]).writeData("55");
                    ((RadioButton)find(cldClone, "rdbToDevice")).Checked = true;
                    btnStart.PerformClick();
                    pump(() => btnStart.Enabled);
                    Assert.Equal("Error: 0", find(cldClone, "lblState").Text);
                }
                Assert.Equal(10, ((NumberPage)choose(vnmPlugin, 1, 2)[2]).Value);
                Assert.Empty(hstHost.Errors);
            }
        }

        // Without licence data calibration stays hidden; behind the check, the calibration commands reach the meter.
        [Fact]
        public void CalibrationHiddenWithoutLicenceAndItsCommandsWorkBehindIt()
        {
            using (Host hstHost = new Host())
            {
                VELNEFENMaster.VELNEFENMaster vnmPlugin = plugin(hstHost);
                // No licence data is loaded, so the ini field stays null and the verification
                // button is not available.
                Assert.Null(member<PluginInterface.AppINI>(vnmPlugin, "_aiiIni"));
                Assert.False(member<ToolStripButton>(vnmPlugin, "tsbVerification").Available);

                PageHandler pghHandler = member<PageHandler>(vnmPlugin, "_pghPageHandler");
                // The handler's calibration calls are made directly, bypassing the hidden button.
                // The text page at channel 0, row 11, column 8 is then read to check they reached
                // the meter.
                pghHandler.calibration("2026", "2031", 4711);
                pghHandler.calibration(1f, 1.01f, 2f, 1.98f);
                Assert.Equal("3132", ((TextPage)pghHandler.loadPage(0, 0, 11, 8)).Text[0]);
                Assert.Empty(hstHost.Errors);
            }
        }
        // A clone file that is missing ends the clone work with an error the dialog can show, instead of a crash.
        [Fact]
        public void CloneFromMissingFileReportsFileNotFound()
        {
            // waitForWork is not used here because it asserts that no error occurred.
            PageHandler pghHandler = connect();
            Exception excError = null;
            bool bolDone = false;
            // The handler records the exception; bolDone ends the pump once the work reports back.
            pghHandler.WorkFinishedEvent += (o, e) => { excError = e; bolDone = true; };
            pghHandler.createCloneDevice(Path.Combine(_strFolder, "missing.xml"), 1, 0);
            pump(() => bolDone);
            Assert.IsType<FileNotFoundException>(excError);
            pghHandler.disconnect();
        }

        // A link written with short coordinates is sent padded to its 8 characters, never longer.
        [Fact]
        public void LinkPageSendsEachLinkAsEightCharacters()
        {
            byte[] btyTelegram = System.Text.Encoding.ASCII.GetBytes("9;3;2;0;0;1;C;1;C;0;1;0;MS;01010000\u00A202020000;");
            // Puts the raw separator byte 0xA2 back at index 35 so the factory sees two links.
            btyTelegram[35] = 0xA2;
            LinkPage lnpLink = Assert.IsType<LinkPage>(MyPageFactory.getPage(btyTelegram));
            Assert.Equal(new[] { "01010000", "02020000" }, lnpLink.Elements);
            byte[] btySent = null;
            lnpLink.WritePage += (cb, m, ch, rr, rc, wr, wc, data) => btySent = data;
            // The two-character coordinates in "0102" are sent padded with zeros to 8 characters
            // as the second link.
            lnpLink.writeData(1, "0102");
            Assert.Equal("01010000\u00A201020000;", System.Text.Encoding.GetEncoding(28591).GetString(btySent));
        }
    }
}
