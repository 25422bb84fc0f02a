/*
 * Builds the clone dialog: direction, matrices, file, lock level and timeout, then Start. Saving
 * gathers matrix information and the info pages of the checked matrices on the UI thread under a
 * progress window, then passes them to createCloneFile. Loading passes the file, the lock level
 * and the timeout to createCloneDevice. Start stays disabled until the page handler's
 * WorkFinishedEvent arrives. Closing the form stops the work and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MatrixAdministrator;
using MyPage;

namespace VELNEFENMaster
{
    /// <summary>
    /// Clones the device: reads every page of the chosen matrices into an XML clone file, or writes
    /// the pages of a clone file (from a lock level on) onto the device. The work runs in the page
    /// handler's background worker; WorkFinishedEvent reports the result.
    /// </summary>
    public class CloneDevice : Form
    {
        private PageHandler _pghPageHandler;
        private int _intMaxColumns;
        /// <summary>
        /// Each name is listed checked; list index i stands for matrix number i + 1.
        /// </summary>
        private string[] _strMatrices;

        private System.ComponentModel.IContainer components;
        private RadioButton rdbToFile;
        private RadioButton rdbToDevice;
        private CheckedListBox clbMatrices;
        private TextBox tbxFile;
        private Button btnChoose;
        private Label lblLocLevel;
        private NumericUpDown nudLocLevel;
        private Label lblTimeout;
        private NumericUpDown nudTimeout;
        private Label lblState;
        private Button btnStart;
        private Button btnClose;

        public CloneDevice(PageHandler pghPageHandler, int intMaxColumns, string[] strMatrices)
        {
            InitializeComponent();
            _pghPageHandler = pghPageHandler;
            _intMaxColumns = intMaxColumns;
            _strMatrices = strMatrices;
            // Removed again in CloneDevice_FormClosing so that finished work no longer reaches
            // this form.
            _pghPageHandler.WorkFinishedEvent += new WorkFinishedEventHandle(PageHandler_WorkFinished);

            GalvoRix.ResourceFormatter rfmFormatter = GalvoRix.ResourceFormatter.CreateInstance();
            Text = rfmFormatter.getString("clone");
            rdbToFile.Text = rfmFormatter.getString("save");
            rdbToDevice.Text = rfmFormatter.getString("load");
            btnChoose.Text = rfmFormatter.getString("choose");
            lblTimeout.Text = rfmFormatter.getString("timeoutdescription");
            btnStart.Text = rfmFormatter.getString("start");
            btnClose.Text = rfmFormatter.getString("close");
            lblLocLevel.Text = "Loclevel";
            if (_strMatrices != null)
            {
                for (int i = 0; i < _strMatrices.Length; i++)
                {
                    clbMatrices.Items.Add(_strMatrices[i], true);
                }
            }
            // This fires rdbToFile_CheckedChanged, so the dialog starts with the matrix list
            // enabled and the lock level disabled.
            rdbToFile.Checked = true;
        }

        /// <summary>
        /// Only rdbToFile is wired. Checking rdbToDevice unchecks it in the same container, which
        /// fires this handler too.
        /// </summary>
        private void rdbToFile_CheckedChanged(object sender, EventArgs e)
        {
            clbMatrices.Enabled = rdbToFile.Checked;
            nudLocLevel.Enabled = !rdbToFile.Checked;
        }

        private void btnChoose_Click(object sender, EventArgs e)
        {
            // A save dialog when writing to a file, an open dialog when loading a file onto the
            // device.
            FileDialog fdlClone = rdbToFile.Checked ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            fdlClone.Filter = "Clone file (*.xml)|*.xml";
            fdlClone.FileName = tbxFile.Text;
            if (fdlClone.ShowDialog() == DialogResult.OK)
            {
                tbxFile.Text = fdlClone.FileName;
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Enabled again only by PageHandler_WorkFinished.
            btnStart.Enabled = false;
            lblState.Text = "...";
            if (rdbToFile.Checked)
            {
                // The clone list holds the info page (column 0) of every row of the chosen
                // matrices; the worker reads all columns and channels of these rows.
                List<ValidPage> arlCloneList = new List<ValidPage>();
                // Seeded with the constructor's count; getMatrixInformation may overwrite it
                // through ref.
                int intMaxColumns = _intMaxColumns;
                int intMaxRows = 0;
                string[] strMatrices = null;
                Version vsnVersion = null;
                Progress.CalculatedProgress cplProgress = new Progress.CalculatedProgress(false);
                try
                {
                    cplProgress.Show();
                    _pghPageHandler.getMatrixInformation(ref intMaxColumns, ref intMaxRows, ref strMatrices, ref vsnVersion, cplProgress);
                    foreach (int intIndex in clbMatrices.CheckedIndices)
                    {
                        // CheckedIndices counts from 0 and matrices from 1, so the first list
                        // entry reads matrix 1.
                        foreach (IData.IPage pgeRow in _pghPageHandler.getColumnPages(intIndex + 1, 0, 0, 0, intMaxRows - 1, cplProgress))
                        {
                            // Pages that are not ValidPage are left out of the clone list.
                            if (pgeRow is ValidPage)
                            {
                                arlCloneList.Add((ValidPage)pgeRow);
                            }
                        }
                    }
                }
                finally
                {
                    // The progress window is closed even if reading the pages throws.
                    cplProgress.Close();
                }
                _pghPageHandler.createCloneFile(tbxFile.Text, arlCloneList, _intMaxColumns, (int)nudTimeout.Value);
            }
            else
            {
                // The lock level ranges from 0 to 255, default 3. The timeout ranges from 0 to
                // 5000 in steps of 10, default 50.
                _pghPageHandler.createCloneDevice(tbxFile.Text, (int)nudLocLevel.Value, (int)nudTimeout.Value);
            }
        }

        /// <summary>
        /// Clone file: the result is the number of read errors, -1 if the file could not be saved.
        /// Clone device: the result is the list of pages that could not be written.
        /// </summary>
        private void PageHandler_WorkFinished(object objError, Exception excException)
        {
            GalvoRix.ResourceFormatter rfmFormatter = GalvoRix.ResourceFormatter.CreateInstance();
            // An exception wins over any result. A page list is shown by its count, and any other
            // result as it is, for example "-1" for a file that could not be saved.
            if (excException != null)
            {
                lblState.Text = rfmFormatter.getString("error") + ": " + excException.Message;
            }
            else if (objError is List<ValidPage>)
            {
                lblState.Text = rfmFormatter.getString("error") + ": " + ((List<ValidPage>)objError).Count.ToString();
            }
            else
            {
                lblState.Text = rfmFormatter.getString("error") + ": " + objError;
            }
            btnStart.Enabled = true;
        }

        private void CloneDevice_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Work is stopped before unsubscribing. The page handler is passed in and is not owned
            // by this form.
            _pghPageHandler.stopWork();
            _pghPageHandler.WorkFinishedEvent -= new WorkFinishedEventHandle(PageHandler_WorkFinished);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.rdbToFile = new RadioButton();
            this.rdbToDevice = new RadioButton();
            this.clbMatrices = new CheckedListBox();
            this.tbxFile = new TextBox();
            this.btnChoose = new Button();
            this.lblLocLevel = new Label();
            this.nudLocLevel = new NumericUpDown();
            this.lblTimeout = new Label();
            this.nudTimeout = new NumericUpDown();
            this.lblState = new Label();
            this.btnStart = new Button();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudLocLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // rdbToFile
            // 
            this.rdbToFile.Location = new System.Drawing.Point(12, 12);
            this.rdbToFile.Name = "rdbToFile";
            this.rdbToFile.Size = new System.Drawing.Size(150, 20);
            this.rdbToFile.TabIndex = 0;
            this.rdbToFile.CheckedChanged += new EventHandler(this.rdbToFile_CheckedChanged);
            // 
            // rdbToDevice
            // 
            this.rdbToDevice.Location = new System.Drawing.Point(170, 12);
            this.rdbToDevice.Name = "rdbToDevice";
            this.rdbToDevice.Size = new System.Drawing.Size(150, 20);
            this.rdbToDevice.TabIndex = 1;
            // 
            // clbMatrices
            // 
            this.clbMatrices.CheckOnClick = true;
            this.clbMatrices.Location = new System.Drawing.Point(12, 38);
            this.clbMatrices.Name = "clbMatrices";
            this.clbMatrices.Size = new System.Drawing.Size(308, 124);
            this.clbMatrices.TabIndex = 2;
            // 
            // tbxFile
            // 
            this.tbxFile.Location = new System.Drawing.Point(12, 170);
            this.tbxFile.Name = "tbxFile";
            this.tbxFile.Size = new System.Drawing.Size(227, 20);
            this.tbxFile.TabIndex = 3;
            // 
            // btnChoose
            // 
            this.btnChoose.Location = new System.Drawing.Point(245, 168);
            this.btnChoose.Name = "btnChoose";
            this.btnChoose.Size = new System.Drawing.Size(75, 23);
            this.btnChoose.TabIndex = 4;
            this.btnChoose.Click += new EventHandler(this.btnChoose_Click);
            // 
            // lblLocLevel
            // 
            this.lblLocLevel.Location = new System.Drawing.Point(12, 200);
            this.lblLocLevel.Name = "lblLocLevel";
            this.lblLocLevel.Size = new System.Drawing.Size(220, 20);
            // 
            // nudLocLevel
            // 
            this.nudLocLevel.Location = new System.Drawing.Point(240, 200);
            this.nudLocLevel.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudLocLevel.Name = "nudLocLevel";
            this.nudLocLevel.Size = new System.Drawing.Size(80, 20);
            this.nudLocLevel.TabIndex = 5;
            this.nudLocLevel.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // lblTimeout
            // 
            this.lblTimeout.Location = new System.Drawing.Point(12, 228);
            this.lblTimeout.Name = "lblTimeout";
            this.lblTimeout.Size = new System.Drawing.Size(220, 20);
            // 
            // nudTimeout
            // 
            this.nudTimeout.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudTimeout.Location = new System.Drawing.Point(240, 228);
            this.nudTimeout.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new System.Drawing.Size(80, 20);
            this.nudTimeout.TabIndex = 6;
            this.nudTimeout.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(12, 256);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(308, 20);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(230, 284);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(90, 23);
            this.btnStart.TabIndex = 7;
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(12, 284);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 23);
            this.btnClose.TabIndex = 8;
            // 
            // CloneDevice
            // 
            this.ClientSize = new System.Drawing.Size(332, 318);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.nudTimeout);
            this.Controls.Add(this.lblTimeout);
            this.Controls.Add(this.nudLocLevel);
            this.Controls.Add(this.lblLocLevel);
            this.Controls.Add(this.btnChoose);
            this.Controls.Add(this.tbxFile);
            this.Controls.Add(this.clbMatrices);
            this.Controls.Add(this.rdbToDevice);
            this.Controls.Add(this.rdbToFile);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloneDevice";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += new FormClosingEventHandler(this.CloneDevice_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.nudLocLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
