/*
 * Reset dialog that takes an access level from a two-entry list and a masked password of at most
 * 16 characters. Reset or Enter returns DialogResult.OK and Cancel or Escape returns
 * DialogResult.Cancel; the caller then reads Level and Password.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Asks for the access level and its password to reset the reader with.
    /// </summary>
    public class ResetDevice : Form
    {
        #region Controls

        private Label lblTopic;
        private Label lblLevel;
        private ComboBox cbxLevel;
        private Label lblPassword;
        private TextBox tbxPassword;
        private Button btnReset;
        private Button btnCancel;

        #endregion

        /// <summary>
        /// Gets the chosen access level (1 calibration, 2 service).
        /// </summary>
        public int Level
        {
            // Index 0 gives 1 and index 1 gives 2, so the order of the Add calls in the
            // constructor decides the level.
            get { return cbxLevel.SelectedIndex + 1; }
        }

        public string Password
        {
            get { return tbxPassword.Text; }
        }

        public ResetDevice()
        {
            InitializeComponent();

            ResourceFormatter formatter = ResourceFormatter.Instance;
            this.Text = formatter.getString("ResetDevice");
            lblTopic.Text = formatter.getString("ResetDeviceQuestion");
            lblLevel.Text = formatter.getString("AccessLevel");
            lblPassword.Text = formatter.getString("Password");
            cbxLevel.Items.Add(formatter.getString("Calibration"));
            cbxLevel.Items.Add(formatter.getString("Service"));
            // Preselects the second entry, so Level is 2 unless changed; this must follow the two
            // Add calls, because an index past the list throws.
            cbxLevel.SelectedIndex = 1;
            btnCancel.Text = formatter.getString("Cancel");
            btnReset.Text = formatter.getString("Reset");
        }

        #region Designer

        private void InitializeComponent()
        {
            this.lblTopic = new Label();
            this.lblLevel = new Label();
            this.cbxLevel = new ComboBox();
            this.lblPassword = new Label();
            this.tbxPassword = new TextBox();
            this.btnReset = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblTopic
            // 
            this.lblTopic.Location = new Point(12, 9);
            this.lblTopic.Name = "lblTopic";
            this.lblTopic.Size = new Size(236, 22);
            this.lblTopic.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblLevel
            // 
            this.lblLevel.AutoSize = true;
            this.lblLevel.Location = new Point(12, 40);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new Size(110, 13);
            // 
            // cbxLevel
            // 
            this.cbxLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxLevel.Location = new Point(128, 37);
            this.cbxLevel.Name = "cbxLevel";
            this.cbxLevel.Size = new Size(120, 21);
            this.cbxLevel.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(12, 67);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(110, 13);
            // 
            // tbxPassword
            // 
            this.tbxPassword.Location = new Point(128, 64);
            this.tbxPassword.MaxLength = 16;
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.Size = new Size(120, 20);
            this.tbxPassword.TabIndex = 1;
            // 
            // btnReset
            // 
            this.btnReset.DialogResult = DialogResult.OK;
            this.btnReset.Location = new Point(180, 98);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(68, 23);
            this.btnReset.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(68, 23);
            this.btnCancel.TabIndex = 3;
            // 
            // ResetDevice
            // 
            this.AcceptButton = this.btnReset;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(260, 133);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.tbxPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.cbxLevel);
            this.Controls.Add(this.lblLevel);
            this.Controls.Add(this.lblTopic);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ResetDevice";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
