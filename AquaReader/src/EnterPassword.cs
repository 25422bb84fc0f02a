/*
 * Password dialog whose masked box takes at most 16 characters. When it is shown with ShowDialog,
 * OK or Enter returns DialogResult.OK and Cancel or Escape returns DialogResult.Cancel, after
 * which the caller reads Password.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Asks for the password of a protected access level.
    /// </summary>
    public class EnterPassword : Form
    {
        #region Controls

        private Label lblTopic;
        private TextBox tbxPassword;
        private Button btnOK;
        private Button btnCancel;

        #endregion

        /// <summary>
        /// Gets the entered password.
        /// </summary>
        public string Password
        {
            get { return tbxPassword.Text; }
        }

        public EnterPassword()
        {
            InitializeComponent();

            ResourceFormatter formatter = ResourceFormatter.Instance;
            lblTopic.Text = formatter.getString("EnterPassword");
            btnCancel.Text = formatter.getString("Cancel");
            btnOK.Text = formatter.getString("OK");

            // Focuses the box so the password can be typed at once; the controls exist only after
            // InitializeComponent.
            tbxPassword.Select();
        }

        #region Designer

        private void InitializeComponent()
        {
            this.lblTopic = new Label();
            this.tbxPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblTopic
            // 
            this.lblTopic.Location = new Point(12, 12);
            this.lblTopic.Name = "lblTopic";
            this.lblTopic.Size = new Size(176, 40);
            this.lblTopic.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tbxPassword
            // 
            this.tbxPassword.Location = new Point(12, 60);
            this.tbxPassword.MaxLength = 16;
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.Size = new Size(176, 20);
            this.tbxPassword.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(120, 96);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(68, 23);
            this.btnOK.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(68, 23);
            this.btnCancel.TabIndex = 2;
            // 
            // EnterPassword
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(200, 131);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbxPassword);
            this.Controls.Add(this.lblTopic);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "EnterPassword";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
