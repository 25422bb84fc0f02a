/*
 * A three-step export dialog that swaps one control at a time into pnlStep through showStep, with
 * _intStep holding the current step. Whether btnNext is enabled comes from three places: the row
 * checks on step 1, the CorrectInput and IncorrectInput events of SaveSettings on step 2, and
 * always on step 3. Choosing a matrix reloads the row list and fills _arlRowNumbers, which
 * exportData later uses to turn checked list positions back into row numbers. On Finish, the
 * exporter chosen in step 2 gets the header pages, then the pages of the checked rows, then writes
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IData;
using MatrixAdministrator;
using Progress;

namespace DataExportWizzard
{
    /// <summary>
    /// Export in three steps: 1 choose the matrix and its rows, 2 the format and the file
    /// (SaveSettings), 3 the settings of the chosen format; Finish reads the rows from the device
    /// into the format and saves the file.
    /// </summary>
    public class ExportWizzard : Form
    {
        private PageHandler _pghPageHandler;
        private string[] _strMatrices;
        private int _intMaxRows;
        private int _intMaxColumns;
        /// <summary>
        /// Indexed by SaveSettings.SelectedFormat; the constructor adds only the CSV exporter, so
        /// index 0 is the only entry.
        /// </summary>
        private List<IDataExport> _arlExportFormats;
        private SaveSettings _sstSaveSettings;
        // row number of each entry of the row list
        private List<int> _arlRowNumbers = new List<int>();
        /// <summary>
        /// Ranges from 1 to 3; btnBack and btnNext move it one step at a time, and btnBack is
        /// disabled on step 1.
        /// </summary>
        private int _intStep;

        private System.ComponentModel.IContainer components;
        private Panel pnlChooseData;
        private Label lblCaption;
        private Label lblStep;
        private Label lblMatrix;
        private ComboBox cmbMatrix;
        private Label lblRow;
        private CheckedListBox clbRows;
        private Panel pnlStep;
        private Button btnCancel;
        private Button btnBack;
        private Button btnNext;

        public ExportWizzard(PageHandler pghPageHandler, string[] strMatrices, int intMaxRows, int intMaxColumns)
        {
            InitializeComponent();
            _pghPageHandler = pghPageHandler;
            _strMatrices = strMatrices;
            _intMaxRows = intMaxRows;
            _intMaxColumns = intMaxColumns;

            // One new exporter per wizard, since an exporter keeps the data it collected.
            _arlExportFormats = new List<IDataExport>();
            _arlExportFormats.Add(new DataExportCSV.CSVDataExport());

            _sstSaveSettings = new SaveSettings(_arlExportFormats, _pghPageHandler.SecondaryAddress);
            _sstSaveSettings.Dock = DockStyle.Fill;
            // These two handlers decide btnNext only while step 2 is shown; showStep sets it
            // directly on the other steps.
            _sstSaveSettings.CorrectInput += new ControlSettingsOKHandler(SaveSettings_CorrectInput);
            _sstSaveSettings.IncorrectInput += new ControlSettingsOKHandler(SaveSettings_IncorrectInput);

            GalvoRix.ResourceFormatter lrm = GalvoRix.ResourceFormatter.CreateInstance();
            Text = lrm.getString("exportfile");
            lblCaption.Text = lrm.getString("choosedata");
            lblMatrix.Text = lrm.getString("matrix");
            lblRow.Text = lrm.getString("row");
            btnCancel.Text = lrm.getString("cancel");
            btnBack.Text = lrm.getString("back");

            if (_strMatrices != null)
            {
                cmbMatrix.Items.AddRange(_strMatrices);
            }
            // The step is shown before the matrix is selected, because setting SelectedIndex fires
            // cmbMatrix_SelectedIndexChanged, which loads the rows and then disables btnNext. With
            // no matrices the row list stays empty and btnNext stays disabled.
            showStep(1);
            if (cmbMatrix.Items.Count > 0) cmbMatrix.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows step 1, 2 or 3 and sets the buttons for it.
        /// </summary>
        private void showStep(int intStep)
        {
            GalvoRix.ResourceFormatter lrm = GalvoRix.ResourceFormatter.CreateInstance();
            _intStep = intStep;
            // Clear only detaches the controls, so pnlChooseData, _sstSaveSettings and the
            // configurator keep their state when the user goes back and forth.
            pnlStep.Controls.Clear();
            switch (intStep)
            {
                case 1:
                    pnlStep.Controls.Add(pnlChooseData);
                    btnNext.Enabled = clbRows.CheckedItems.Count > 0;
                    break;
                case 2:
                    // Unlike steps 1 and 3, this step does not set btnNext here; its state is left
                    // to the SaveSettings events.
                    pnlStep.Controls.Add(_sstSaveSettings);
                    _sstSaveSettings.checkCorrectness();
                    break;
                case 3:
                    // Uses the configurator of the format selected in step 2, so changing the
                    // format and coming back shows that format's settings.
                    UserControl uscConfigurator = _arlExportFormats[_sstSaveSettings.SelectedFormat].ConfiguratorControl;
                    uscConfigurator.Dock = DockStyle.Fill;
                    pnlStep.Controls.Add(uscConfigurator);
                    btnNext.Enabled = true;
                    break;
            }
            btnBack.Enabled = intStep > 1;
            // On step 3 the button reads "finish", and btnNext_Click exports instead of advancing.
            btnNext.Text = lrm.getString(intStep < 3 ? "next" : "finish");
        }

        private void SaveSettings_CorrectInput(object objSender)
        {
            btnNext.Enabled = true;
        }

        private void SaveSettings_IncorrectInput(object objSender)
        {
            btnNext.Enabled = false;
        }

        /// <summary>
        /// A new matrix lists its rows by the info page of column 0 (as the row navigator does).
        /// </summary>
        private void cmbMatrix_SelectedIndexChanged(object sender, EventArgs e)
        {
            CalculatedProgress cplProgress = new CalculatedProgress(false);
            try
            {
                cplProgress.Show();
                clbRows.Items.Clear();
                _arlRowNumbers.Clear();
                // The list counts matrices from 0, the device from 1; rows without a page are left out.
                List<IPage> arlRows = _pghPageHandler.getColumnPages(cmbMatrix.SelectedIndex + 1, 0, 0, 0, _intMaxRows - 1, cplProgress);
                for (int i = 0; i < arlRows.Count; i++)
                {
                    if (arlRows[i] is MyPage.ValidPage)
                    {
                        // The position in arlRows is the row number. For example, if row 1 has no
                        // valid page, list entry 1 shows row 2, so the row number is stored next
                        // to each entry.
                        _arlRowNumbers.Add(i);
                        clbRows.Items.Add(i.ToString() + ": " + arlRows[i].getHeader(" "));
                    }
                }
            }
            finally
            {
                cplProgress.Close();
            }
            // The rows were just rebuilt with none checked, so step 1 cannot go on until a row is
            // checked.
            btnNext.Enabled = false;
        }

        private void clbRows_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before CheckedItems changes, so the pending check is added to the
            // count. With one row checked and being unchecked, 1 + (-1) = 0 disables btnNext.
            btnNext.Enabled = clbRows.CheckedItems.Count + (e.NewValue == CheckState.Checked ? 1 : -1) > 0;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            showStep(_intStep - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (_intStep < 3)
            {
                showStep(_intStep + 1);
            }
            else
            {
                // The export runs synchronously. If it throws, the lines below are skipped and the
                // dialog stays open.
                exportData();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// The header pages first, then every page of the checked rows, then the file.
        /// </summary>
        private void exportData()
        {
            IDataExport devExport = _arlExportFormats[_sstSaveSettings.SelectedFormat];
            List<int> arlRows = new List<int>();
            foreach (int intIndex in clbRows.CheckedIndices)
            {
                // CheckedIndices are positions in the list; _arlRowNumbers turns them into the
                // device row numbers.
                arlRows.Add(_arlRowNumbers[intIndex]);
            }
            CalculatedProgress cplProgress = new CalculatedProgress(false);
            try
            {
                cplProgress.Show();
                devExport.writeHeader(_pghPageHandler.getHeaderPages());
                _pghPageHandler.collectData(devExport, cmbMatrix.SelectedIndex + 1, arlRows, _intMaxColumns, cplProgress);
                devExport.saveData(_sstSaveSettings.FilePath);
            }
            finally
            {
                // The progress window is closed even when reading or saving fails.
                cplProgress.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlChooseData is not added to the form's controls here; showStep(1) places it inside
        /// pnlStep.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlChooseData = new Panel();
            this.lblCaption = new Label();
            this.lblStep = new Label();
            this.lblMatrix = new Label();
            this.cmbMatrix = new ComboBox();
            this.lblRow = new Label();
            this.clbRows = new CheckedListBox();
            this.pnlStep = new Panel();
            this.btnCancel = new Button();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.pnlChooseData.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlChooseData
            // 
            this.pnlChooseData.Size = new System.Drawing.Size(300, 290);
            this.pnlChooseData.Controls.Add(this.clbRows);
            this.pnlChooseData.Controls.Add(this.lblRow);
            this.pnlChooseData.Controls.Add(this.cmbMatrix);
            this.pnlChooseData.Controls.Add(this.lblMatrix);
            this.pnlChooseData.Controls.Add(this.lblStep);
            this.pnlChooseData.Controls.Add(this.lblCaption);
            this.pnlChooseData.Dock = DockStyle.Fill;
            this.pnlChooseData.Name = "pnlChooseData";
            // 
            // lblCaption
            // 
            this.lblCaption.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(191, 25);
            this.lblCaption.Text = "lblCaption";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStep
            // 
            this.lblStep.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblStep.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep.Location = new System.Drawing.Point(255, 0);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(42, 20);
            this.lblStep.Text = "1 / 3";
            this.lblStep.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMatrix
            // 
            this.lblMatrix.AutoSize = true;
            this.lblMatrix.Location = new System.Drawing.Point(8, 29);
            this.lblMatrix.Name = "lblMatrix";
            this.lblMatrix.Text = "lblMatrix";
            // 
            // cmbMatrix
            // 
            this.cmbMatrix.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbMatrix.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMatrix.Location = new System.Drawing.Point(8, 48);
            this.cmbMatrix.Name = "cmbMatrix";
            this.cmbMatrix.Size = new System.Drawing.Size(284, 21);
            this.cmbMatrix.TabIndex = 0;
            this.cmbMatrix.SelectedIndexChanged += new EventHandler(this.cmbMatrix_SelectedIndexChanged);
            // 
            // lblRow
            // 
            this.lblRow.AutoSize = true;
            this.lblRow.Location = new System.Drawing.Point(8, 78);
            this.lblRow.Name = "lblRow";
            this.lblRow.Text = "lblRow";
            // 
            // clbRows
            // 
            this.clbRows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.clbRows.CheckOnClick = true;
            this.clbRows.Location = new System.Drawing.Point(8, 97);
            this.clbRows.Name = "clbRows";
            this.clbRows.Size = new System.Drawing.Size(284, 184);
            this.clbRows.TabIndex = 1;
            this.clbRows.ItemCheck += new ItemCheckEventHandler(this.clbRows_ItemCheck);
            // 
            // pnlStep
            // 
            this.pnlStep.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlStep.Location = new System.Drawing.Point(8, 8);
            this.pnlStep.Name = "pnlStep";
            this.pnlStep.Size = new System.Drawing.Size(300, 290);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(8, 306);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBack.Location = new System.Drawing.Point(152, 306);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 3;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNext.Location = new System.Drawing.Point(233, 306);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // ExportWizzard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(316, 337);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlStep);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportWizzard";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.pnlChooseData.ResumeLayout(false);
            this.pnlChooseData.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
