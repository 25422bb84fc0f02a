/*
 * A wizard page that lets the user pick one of the given export formats and a target file. The
 * constructor fills the combo box with the format names in list order and selects the first, so a
 * combo index also indexes the format list. The choose button builds a save dialog from the
 * selected format's endings and the current path. Each change of format or path reruns
 * checkCorrectness, which raises CorrectInput or IncorrectInput so the host can react to the
 * page's state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using IData;
using System.Text;

namespace DataExportWizzard
{
    public class SaveSettings : UserControl
    {
        /// <summary>
        /// Used only to build the default file name offered in the save dialog.
        /// </summary>
        private int _intSecondaryAddress;
        /// <summary>
        /// Kept in the same order as the combo items, so cmbFormat.SelectedIndex indexes this list
        /// directly.
        /// </summary>
        private List<IDataExport> _arlExportFormats;
        private IContainer components;
        private ComboBox cmbFormat;
        private Label lblFormat;
        private Label lblFile;
        private TextBox tbxFilePath;
        private Button btnChoose;
        private Label lblStep;
        private Label lblCaption;

        public SaveSettings(List<IDataExport> arlExportFormats, int intSecondaryAddress)
        {
            InitializeComponent();
            _intSecondaryAddress = intSecondaryAddress;
            GalvoRix.ResourceFormatter lrm =
                GalvoRix.ResourceFormatter.CreateInstance();
            lblCaption.Text = lrm.getString("savesettings");
            lblFormat.Text = lrm.getString("format");
            lblFile.Text = lrm.getString("saveas");
            btnChoose.Text = lrm.getString("choose");
            _arlExportFormats = arlExportFormats;
            foreach (IDataExport dec in _arlExportFormats)
            {
                cmbFormat.Items.Add(dec.Name);
            }
            // Selecting an item fires SelectedIndexChanged and so runs checkCorrectness; no
            // handler can be attached to the events yet while the constructor runs, so nothing is
            // raised. With an empty list nothing is selected and the index stays -1.
            if (cmbFormat.Items.Count > 0) cmbFormat.SelectedIndex = 0;
        }

        public event ControlSettingsOKHandler CorrectInput;
        public event ControlSettingsOKHandler IncorrectInput;

        /// <summary>
        ///     intendet format
        /// </summary>
        public int SelectedFormat
        {
            get
            {
                // Index into the format list passed to the constructor, or -1 when the list was
                // empty.
                return cmbFormat.SelectedIndex;
            }
        } 
        
        /// <summary>
        ///     file, where the containing data should be written to
        /// </summary>
        public string FilePath
        {
            get 
            { 
                // The text box is read-only, so in this control the path is set only through the
                // save dialog.
                return tbxFilePath.Text; 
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

        // this method is called when the choose file button is clicked
        // and should show a save file dialog that is adapted to the intended format
        private void btnChoose_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlgSave = new SaveFileDialog();
            StringBuilder sbldFilter = new StringBuilder(100);
            string strFirstFileEnding = "";
            // Must run before setFileName, which needs the first ending; for an out-of-range index
            // or a format without endings the filter stays empty and the ending stays "".
            obtainFileStrings(ref sbldFilter, ref strFirstFileEnding);
            setFileName(ref dlgSave, strFirstFileEnding);
            dlgSave.Filter = sbldFilter.ToString();
            // Assigning the path below fires TextChanged, which revalidates the page.
            if (dlgSave.ShowDialog() == DialogResult.OK)
            {
                // set filepath to the selected file
                tbxFilePath.Text = dlgSave.FileName;
            }
        }

        /// <summary>
        ///     adapts the file name in case it has to append another ending
        /// </summary>
        /// <param name="dlgSave">the file dialog</param>
        /// <param name="strFirstFileEnding">the first desired ending</param>
        private void setFileName(ref SaveFileDialog dlgSave, string strFirstFileEnding)
        {
            // An existing path is reused; e.g. "C:\out\data" with ending ".csv" becomes
            // "C:\out\data.csv", while a path that already has any extension is kept as it is.
            if (!string.IsNullOrEmpty(tbxFilePath.Text))
            {
                // set the shown filename to the filepath
                dlgSave.FileName = tbxFilePath.Text;
                if (cmbFormat.SelectedIndex >= 0 && cmbFormat.SelectedIndex < _arlExportFormats.Count)
                {
                    // ensure that the filename has the correct ending
                    if ((new FileInfo(tbxFilePath.Text)).Extension == "")
                        dlgSave.FileName = dlgSave.FileName + strFirstFileEnding;
                }
            }
            else if (cmbFormat.SelectedIndex >= 0 && cmbFormat.SelectedIndex < _arlExportFormats.Count)
            {
                // if format is selected, init the filename with it
                dlgSave.FileName = "VELNEFEN energy master " + _intSecondaryAddress.ToString() + strFirstFileEnding;
            }
            else
            {
                // else default
                dlgSave.FileName = "VELNEFEN energy master " + _intSecondaryAddress.ToString();
            }
        }

        /// <summary>
        ///     get the endings according to the selected format and save them in the given string builder
        /// </summary>
        /// <param name="sbldFilter">the string builder</param>
        /// <param name="strFirstFileEnding">the first file ending - this is the default ending</param>
        private void obtainFileStrings(ref StringBuilder sbldFilter, ref string strFirstFileEnding)
        {
            // Out of range (for example -1 with no formats) leaves the builder and the ending
            // untouched.
            if (cmbFormat.SelectedIndex < 0 || cmbFormat.SelectedIndex >= _arlExportFormats.Count)
                return;
            if (_arlExportFormats[cmbFormat.SelectedIndex].FileEndings != null
                && _arlExportFormats[cmbFormat.SelectedIndex].FileEndings.Length > 0)
            {
                strFirstFileEnding = _arlExportFormats[cmbFormat.SelectedIndex].FileEndings[0];
                // E.g. name "CSV" with endings ".csv" and ".txt" gives the filter
                // "CSV|*.csv;*.txt;". The endings are only prefixed with "*", so they are expected
                // to carry their own dot.
                sbldFilter.Append(_arlExportFormats[cmbFormat.SelectedIndex].Name + "|");

                foreach (string strEnding in _arlExportFormats[cmbFormat.SelectedIndex].FileEndings)
                {
                    sbldFilter.Append("*" + strEnding + ";");
                }
            }
        }

        // checks, if the user inputs are correct
        public void checkCorrectness()
        {
            try
            {
                // An empty path makes the FileInfo constructor throw, which the catch below turns
                // into IncorrectInput. Only the folder is checked for existence, not the file
                // itself.
                FileInfo info = new FileInfo(this.tbxFilePath.Text);
                if (info.Directory.Exists && cmbFormat.SelectedIndex != -1)
                {
                    if (CorrectInput != null) CorrectInput(this);
                }
                else
                {
                    if (IncorrectInput != null) IncorrectInput(this);
                }
            }
            catch (Exception)
            {
                if (IncorrectInput != null) IncorrectInput(this);
            }
        }

        // cleck if selected format has been changed, then check correctness
        private void cmbFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkCorrectness();
        }

        // cleck if selected filepath has been changed, then check correctness
        private void tbxFilePath_TextChanged(object sender, EventArgs e)
        {
            checkCorrectness();
        }

        /// <summary>
        /// Builds the layout; the read-only path box and the two change handlers wired here drive
        /// the validation above.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbFormat = new ComboBox();
            this.lblFormat = new Label();
            this.lblFile = new Label();
            this.tbxFilePath = new TextBox();
            this.btnChoose = new Button();
            this.lblStep = new Label();
            this.lblCaption = new Label();
            this.SuspendLayout();
            // 
            // cmbFormat
            // 
            this.cmbFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFormat.FormattingEnabled = true;
            this.cmbFormat.Location = new System.Drawing.Point(8, 48);
            this.cmbFormat.Name = "cmbFormat";
            this.cmbFormat.Size = new System.Drawing.Size(270, 21);
            this.cmbFormat.TabIndex = 0;
            this.cmbFormat.SelectedIndexChanged += new EventHandler(this.cmbFormat_SelectedIndexChanged);
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new System.Drawing.Point(8, 29);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(49, 13);
            this.lblFormat.TabIndex = 1;
            this.lblFormat.Text = "lblFormat";
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(8, 85);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(33, 13);
            this.lblFile.TabIndex = 2;
            this.lblFile.Text = "lblFile";
            // 
            // tbxFilePath
            // 
            this.tbxFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxFilePath.Location = new System.Drawing.Point(8, 102);
            this.tbxFilePath.Name = "tbxFilePath";
            this.tbxFilePath.ReadOnly = true;
            this.tbxFilePath.Size = new System.Drawing.Size(189, 20);
            this.tbxFilePath.TabIndex = 3;
            this.tbxFilePath.TextChanged += new EventHandler(this.tbxFilePath_TextChanged);
            // 
            // btnChoose
            // 
            this.btnChoose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnChoose.Location = new System.Drawing.Point(203, 100);
            this.btnChoose.Name = "btnChoose";
            this.btnChoose.Size = new System.Drawing.Size(75, 23);
            this.btnChoose.TabIndex = 4;
            this.btnChoose.Text = "btnChoose";
            this.btnChoose.UseVisualStyleBackColor = true;
            this.btnChoose.Click += new EventHandler(this.btnChoose_Click);
            // 
            // lblStep
            // 
            this.lblStep.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblStep.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep.Location = new System.Drawing.Point(255, 0);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(42, 20);
            this.lblStep.TabIndex = 7;
            this.lblStep.Text = "2 / 3";
            this.lblStep.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCaption.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(191, 25);
            this.lblCaption.TabIndex = 6;
            this.lblCaption.Text = "lblCaption";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SaveSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.btnChoose);
            this.Controls.Add(this.tbxFilePath);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.cmbFormat);
            this.Name = "SaveSettings";
            this.Size = new System.Drawing.Size(300, 170);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
