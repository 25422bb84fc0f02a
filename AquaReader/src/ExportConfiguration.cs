using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace AquaReader
{
    /// <summary>
    /// Provides the export-settings interface.
    /// </summary>
    public class ExportConfiguration : Form
    {
        #region privateMembers
        /// <summary>
        /// The secondary address is used only to build the default file name.
        /// </summary>
        private int _intSecondaryAddress;
        private SaveFileDialog _sfdFileChooser = new SaveFileDialog();
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private Button btnComplete;
        private Button btnCancel;
        private ComboBox cmbSeparator;
        private Label lblSeparator;
        private TextBox tbxFile;
        private Button btnChooseFile;
        private Label lblFile;

        #endregion

        #region Properties

        /// <summary>
        /// Sets the secondary address.
        /// </summary>
        /// <value>An integer with the reader's address.</value>
        public int SecondaryAddress
        {
            set { _intSecondaryAddress = value; }
        }
        
        /// <summary>
        /// Gets the full file name
        /// </summary>
        /// <value>A string with full file name.</value>
        public string File
        {
            // This returns the full path as kept by the save dialog. It is an empty string until a
            // name has been set.
            get { return _sfdFileChooser.FileName; }
        }

        /// <summary>
        /// Gets the selected separator.
        /// </summary>
        /// <value>A string with the chosen separator.</value>
        public string Separator
        {
            // The separator is worked out from the combo box text on every read, so it follows the
            // user's current entry.
            get { return this.getSeparator(); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ExportConfiguration class.
        /// </summary>
        public ExportConfiguration()
        {
            InitializeComponent();

            //get reference to resource manager
            ResourceFormatter formatter = ResourceFormatter.Instance;

            //set control text
            this.Text = formatter.getString("ExportSettings");
            lblFile.Text = formatter.getString("SaveAs");
            btnChooseFile.Text = formatter.getString("Choose");
            lblSeparator.Text = formatter.getString("Separator");
            btnCancel.Text = formatter.getString("Cancel");
            btnComplete.Text = formatter.getString("Complete");

            // initialize controls
            cmbSeparator.SelectedIndex = 0;
        }

        #region Methods

        /// <summary>
        /// Returns the chosen separator.
        /// </summary>
        /// <returns>A string with the separator's content.</returns>
        private string getSeparator()
        {
            string strSeparator = ";"; //default separator

            // The check for "TAB" ignores case, so "tab" typed into the combo box also becomes a
            // tab character. Any other text, such as ",", is returned exactly as entered.
            if (this.cmbSeparator.Text.ToUpper() == "TAB")
            {
                strSeparator = "\t";    //reassign TAB in correct format
            }
            else
            {
                strSeparator = this.cmbSeparator.Text;  //assign selected value of combobox
            }

            return strSeparator;
        }

        #endregion
        #region Eventhandlers

        /// <summary>
        /// Will be callen when the choose button has been clicked.
        /// </summary>
        /// <param name="sender">The button that has been clicked.</param>
        /// <param name="e">An EventArgs that contains no event data.</param>
        private void btnChooseFile_Click(object sender, EventArgs e)
        {
            _sfdFileChooser.Filter = "csv files (*.csv)|*.csv|txt files (*.txt)|*.txt|All files (*.*)|*.*";
            // FilterIndex counts from 1, so 3 preselects "All files (*.*)".
            _sfdFileChooser.FilterIndex = 3;
            // The default name is set again before every show, so an address of 5 offers
            // "aquareader_5" instead of the previous choice.
            string strPreviousFile = _sfdFileChooser.FileName;
            _sfdFileChooser.FileName = "aquareader_" + _intSecondaryAddress.ToString();

            if (_sfdFileChooser.ShowDialog() == DialogResult.OK)
            {
                // The text box shows only the name, while File returns the full path held by the
                // dialog.
                this.tbxFile.Text = Path.GetFileName(_sfdFileChooser.FileName); //display only file name
            }
            else
            {
                _sfdFileChooser.FileName = strPreviousFile; //keep the earlier choice
            }
        }
        /// <summary>
        /// Will be callen when the user changed the users input.
        /// </summary>
        /// <param name="sender">The object that has been changed.</param>
        /// <param name="e">An EventArgs that contains no event data.</param>
        private void InputChanged(object sender, EventArgs e)
        {
            // Complete starts disabled and is enabled here only once a file name is displayed and
            // a separator is entered. Nothing in this form disables it again.
            if (!string.IsNullOrEmpty(this.tbxFile.Text) && !string.IsNullOrEmpty(this.cmbSeparator.Text))
            {
                this.btnComplete.Enabled = true;
            }
        }
        #endregion

        #region Designer

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here unless something
            // else fills it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and arranges the controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnComplete = new Button();
            this.btnCancel = new Button();
            this.cmbSeparator = new ComboBox();
            this.lblSeparator = new Label();
            this.tbxFile = new TextBox();
            this.btnChooseFile = new Button();
            this.lblFile = new Label();
            this.SuspendLayout();
            // 
            // btnComplete
            // 
            this.btnComplete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnComplete.DialogResult = DialogResult.OK;
            this.btnComplete.Enabled = false;
            this.btnComplete.Location = new Point(165, 100);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new Size(68, 23);
            this.btnComplete.TabIndex = 9;
            this.btnComplete.Text = "btnComplete";
            this.btnComplete.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(68, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cmbSeparator
            // 
            this.cmbSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbSeparator.FormattingEnabled = true;
            this.cmbSeparator.Items.AddRange(new object[] {
            ";",
            "TAB"});
            this.cmbSeparator.Location = new Point(135, 67);
            this.cmbSeparator.Name = "cmbSeparator";
            this.cmbSeparator.Size = new Size(98, 21);
            this.cmbSeparator.TabIndex = 11;
            this.cmbSeparator.TextChanged += new EventHandler(this.InputChanged);
            // 
            // lblSeparator
            // 
            this.lblSeparator.AutoSize = true;
            this.lblSeparator.Location = new Point(12, 70);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new Size(63, 13);
            this.lblSeparator.TabIndex = 10;
            this.lblSeparator.Text = "lblSeparator";
            // 
            // tbxFile
            // 
            this.tbxFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxFile.Location = new Point(12, 41);
            this.tbxFile.Name = "tbxFile";
            this.tbxFile.ReadOnly = true;
            this.tbxFile.Size = new Size(221, 20);
            this.tbxFile.TabIndex = 13;
            this.tbxFile.TextChanged += new EventHandler(this.InputChanged);
            // 
            // btnChooseFile
            // 
            this.btnChooseFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnChooseFile.Location = new Point(152, 12);
            this.btnChooseFile.Name = "btnChooseFile";
            this.btnChooseFile.Size = new Size(81, 23);
            this.btnChooseFile.TabIndex = 14;
            this.btnChooseFile.Text = "btnChooseFile";
            this.btnChooseFile.UseVisualStyleBackColor = true;
            this.btnChooseFile.Click += new EventHandler(this.btnChooseFile_Click);
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new Point(12, 17);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new Size(33, 13);
            this.lblFile.TabIndex = 15;
            this.lblFile.Text = "lblFile";
            // 
            // ExportConfiguration
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(245, 135);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.btnChooseFile);
            this.Controls.Add(this.tbxFile);
            this.Controls.Add(this.cmbSeparator);
            this.Controls.Add(this.lblSeparator);
            this.Controls.Add(this.btnComplete);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "ExportConfiguration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "ExportConfiguration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
