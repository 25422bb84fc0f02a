/*
 * Shows a modal dialog that collects an old password and a new password typed twice, with a red
 * message label for feedback. The constructor must call InitializeComponent first, then fills
 * every caption from ResourceFormatter and focuses the old-password box. Pressing Return in any
 * password box, or clicking Change, closes the dialog with OK, and Cancel closes it with Cancel.
 * The form neither compares nor checks the entries; it only exposes them through the read-only
 * properties.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Provides the change password interface.
    /// </summary>
    public class ChangePassword : Form
    {
        #region Controls

        private System.ComponentModel.IContainer components;
        private Button btnChange;
        private Button btnCancel;
        private TextBox tbxOldPassword;
        private TextBox tbxNewPassword1;
        private Label lblOldPassword;
        private Label lblNewPassword1;
        private Label lblNewPassword2;
        private TextBox tbxNewPassword2;
        private Label lblTopic;
        private Label lblMessage;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the old password.
        /// </summary>
        /// <value>A string with the entered old password.</value>
        public string OldPassword
        {
            // Each password box has MaxLength 16, so a typed value is at most 16 characters, and
            // an empty box yields an empty string.
            get { return tbxOldPassword.Text; }
        }

        /// <summary>
        /// Gets the new password.
        /// </summary>
        /// <value>A string with the entered new password.</value>
        public string NewPassword1
        {
            get { return tbxNewPassword1.Text; }
        }

        /// <summary>
        /// Gets the new password.
        /// </summary>
        /// <value>A string with the entered new password.</value>
        public string NewPassword2
        {
            get { return tbxNewPassword2.Text; }
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        /// <value>A string with the displayed message.</value>
        public string Message
        {
            // The property is write-only, so a caller can show feedback but cannot read back what
            // is displayed.
            set { lblMessage.Text = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ChangePassword class.
        /// </summary>
        public ChangePassword()
        {
            // InitializeComponent must come first because it creates the controls whose Text is
            // assigned below.
            InitializeComponent();

            //get reference to resource manager
            ResourceFormatter formatter = ResourceFormatter.Instance;

            //set control text
            lblTopic.Text = formatter.getString("changepwd");
            lblOldPassword.Text = formatter.getString("OldPassword");
            lblNewPassword1.Text = formatter.getString("NewPassword1");
            lblNewPassword2.Text = formatter.getString("NewPassword2");
            btnCancel.Text = formatter.getString("Cancel");
            btnChange.Text = formatter.getString("Change");

            // Without this, focus would go to Cancel, whose tab index of 4 is the lowest on the
            // form.
            tbxOldPassword.Select();
        }

        #region Event-Handlers

        /// <summary>
        /// Will be called when a key has been released.
        /// </summary>
        /// <param name="sender">The changePwd form.</param>
        /// <param name="e">KeyEventArgs containing information about the released key.</param>
        private void FormKeyUp(object sender, KeyEventArgs e)
        {
            // This handler is attached to KeyUp on all three text boxes, not on the form, so
            // Return works only while a password box has focus.
            if (e.KeyCode == Keys.Return)
            {
                // Setting DialogResult on a modal form closes it, just as the Change button does.
                DialogResult = DialogResult.OK;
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
            this.btnChange = new Button();
            this.btnCancel = new Button();
            this.tbxOldPassword = new TextBox();
            this.tbxNewPassword1 = new TextBox();
            this.lblOldPassword = new Label();
            this.lblNewPassword1 = new Label();
            this.lblNewPassword2 = new Label();
            this.tbxNewPassword2 = new TextBox();
            this.lblTopic = new Label();
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // btnChange
            // 
            this.btnChange.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnChange.DialogResult = DialogResult.OK;
            this.btnChange.Location = new Point(256, 140);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new Size(68, 23);
            this.btnChange.TabIndex = 5;
            this.btnChange.Text = "btnChange";
            this.btnChange.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 140);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(68, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tbxOldPassword
            // 
            this.tbxOldPassword.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxOldPassword.Location = new Point(249, 34);
            this.tbxOldPassword.MaxLength = 16;
            this.tbxOldPassword.Name = "tbxOldPassword";
            this.tbxOldPassword.PasswordChar = '*';
            this.tbxOldPassword.Size = new Size(75, 20);
            this.tbxOldPassword.TabIndex = 6;
            this.tbxOldPassword.KeyUp += new KeyEventHandler(this.FormKeyUp);
            // 
            // tbxNewPassword1
            // 
            this.tbxNewPassword1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxNewPassword1.Location = new Point(249, 60);
            this.tbxNewPassword1.MaxLength = 16;
            this.tbxNewPassword1.Name = "tbxNewPassword1";
            this.tbxNewPassword1.PasswordChar = '*';
            this.tbxNewPassword1.Size = new Size(75, 20);
            this.tbxNewPassword1.TabIndex = 7;
            this.tbxNewPassword1.KeyUp += new KeyEventHandler(this.FormKeyUp);
            // 
            // lblOldPassword
            // 
            this.lblOldPassword.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblOldPassword.AutoSize = true;
            this.lblOldPassword.Location = new Point(9, 37);
            this.lblOldPassword.Name = "lblOldPassword";
            this.lblOldPassword.Size = new Size(79, 13);
            this.lblOldPassword.TabIndex = 8;
            this.lblOldPassword.Text = "lblOldPassword";
            // 
            // lblNewPassword1
            // 
            this.lblNewPassword1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblNewPassword1.AutoSize = true;
            this.lblNewPassword1.Location = new Point(9, 63);
            this.lblNewPassword1.Name = "lblNewPassword1";
            this.lblNewPassword1.Size = new Size(91, 13);
            this.lblNewPassword1.TabIndex = 9;
            this.lblNewPassword1.Text = "lblNewPassword1";
            // 
            // lblNewPassword2
            // 
            this.lblNewPassword2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblNewPassword2.AutoSize = true;
            this.lblNewPassword2.Location = new Point(9, 89);
            this.lblNewPassword2.Name = "lblNewPassword2";
            this.lblNewPassword2.Size = new Size(91, 13);
            this.lblNewPassword2.TabIndex = 11;
            this.lblNewPassword2.Text = "lblNewPassword2";
            // 
            // tbxNewPassword2
            // 
            this.tbxNewPassword2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxNewPassword2.Location = new Point(249, 86);
            this.tbxNewPassword2.MaxLength = 16;
            this.tbxNewPassword2.Name = "tbxNewPassword2";
            this.tbxNewPassword2.PasswordChar = '*';
            this.tbxNewPassword2.Size = new Size(75, 20);
            this.tbxNewPassword2.TabIndex = 10;
            this.tbxNewPassword2.KeyUp += new KeyEventHandler(this.FormKeyUp);
            // 
            // lblTopic
            // 
            this.lblTopic.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTopic.Location = new Point(12, 9);
            this.lblTopic.Name = "lblTopic";
            this.lblTopic.Size = new Size(312, 22);
            this.lblTopic.TabIndex = 12;
            this.lblTopic.Text = "lblTopic";
            this.lblTopic.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(12, 109);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(312, 28);
            this.lblMessage.TabIndex = 13;
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ChangePassword
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(336, 175);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTopic);
            this.Controls.Add(this.lblNewPassword2);
            this.Controls.Add(this.tbxNewPassword2);
            this.Controls.Add(this.lblNewPassword1);
            this.Controls.Add(this.lblOldPassword);
            this.Controls.Add(this.tbxNewPassword1);
            this.Controls.Add(this.tbxOldPassword);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ChangePassword";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
