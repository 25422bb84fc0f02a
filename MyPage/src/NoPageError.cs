/*
 * Shows an error window whose title is the given caption and whose read-only, scrollable text box
 * holds the full exception text; one button closes it. The button caption is looked up through
 * ResourceFormatter under the key "close".
 */
using GalvoRix;
using System;
using System.Windows.Forms;

namespace MyPage
{
    class NoPageError : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnClose;
        private TextBox tbxErrorMessage;

        public NoPageError(string strCaption, Exception excError)
        {
            InitializeComponent();

            // Now update the title bar and error message to display the language specific error message(s)
            ResourceFormatter irfTranslation = ResourceFormatter.CreateInstance();

            Text = strCaption;
            // ToString gives the exception type, message and stack trace, not just the message.
            tbxErrorMessage.Text = excError.ToString();

            btnClose.Text = irfTranslation.getString("close");
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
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
            this.btnClose = new Button();
            this.tbxErrorMessage = new TextBox();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new System.Drawing.Point(232, 156);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // tbxErrorMessage
            // 
            this.tbxErrorMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxErrorMessage.Location = new System.Drawing.Point(13, 13);
            this.tbxErrorMessage.Multiline = true;
            this.tbxErrorMessage.Name = "tbxErrorMessage";
            this.tbxErrorMessage.ReadOnly = true;
            this.tbxErrorMessage.ScrollBars = ScrollBars.Both;
            this.tbxErrorMessage.Size = new System.Drawing.Size(319, 137);
            this.tbxErrorMessage.TabIndex = 1;
            this.tbxErrorMessage.Text = "tbxErrorMessage";
            // 
            // NoPageError
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(344, 191);
            this.Controls.Add(this.tbxErrorMessage);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NoPageError";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
