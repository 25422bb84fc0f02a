/*
 * Displays an error code and message handed to its constructor, with captions taken from the
 * language resources. The message sits in a read-only multiline box that scrolls both ways, and
 * the button only closes the form.
 */
using System;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace DeviceDriver
{
	/// <summary>
	/// Shows the last error a plugin reported through the host (status strip > error details).
	/// </summary>
	public class DeviceDriverErrorDetails : Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblErrorCode;
		private System.Windows.Forms.TextBox tbxErrorMessage;
		private System.Windows.Forms.Button btnClose;

		public DeviceDriverErrorDetails(int intErrorCode, string strErrorMessage)
		{
			InitializeComponent();

			ResourceFormatter rm = ResourceFormatter.CreateInstance();
			this.Text = rm.getString("errordetails");
			// The label shows the localized word for error, a colon and the code, so code 5 ends
			// in ": 5".
			this.lblErrorCode.Text = rm.getString("error") + ": " + intErrorCode.ToString();
			this.tbxErrorMessage.Text = strErrorMessage;
			this.btnClose.Text = rm.getString("close");
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.lblErrorCode = new System.Windows.Forms.Label();
			this.tbxErrorMessage = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblErrorCode.Location = new System.Drawing.Point(8, 8);
			this.lblErrorCode.Name = "lblErrorCode";
			this.lblErrorCode.Size = new System.Drawing.Size(440, 20);
			this.lblErrorCode.TabIndex = 0;
			this.lblErrorCode.Text = "lblErrorCode";
			this.tbxErrorMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbxErrorMessage.Location = new System.Drawing.Point(8, 32);
			this.tbxErrorMessage.Multiline = true;
			this.tbxErrorMessage.Name = "tbxErrorMessage";
			this.tbxErrorMessage.ReadOnly = true;
			this.tbxErrorMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbxErrorMessage.Size = new System.Drawing.Size(440, 120);
			this.tbxErrorMessage.TabIndex = 1;
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(368, 160);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 191);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.tbxErrorMessage);
			this.Controls.Add(this.lblErrorCode);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceDriverErrorDetails";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DeviceDriverErrorDetails";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
