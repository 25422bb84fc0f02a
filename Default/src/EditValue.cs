/*
 * The caller configures this dialog through its public controls: it passes the title to the
 * constructor, reads nudNewValue after ShowDialog, and can set the lblLimits and button texts.
 * Enter and Escape act as btnParametrise and btnCancel through AcceptButton and CancelButton.
 * StartPosition is Manual, so the caller places the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Default
{
	/// <summary>
	/// Dialog for a new primary address (0 - 250); OK is the parametrise button.
	/// </summary>
	public class EditValue : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.NumericUpDown nudNewValue;
		public System.Windows.Forms.Label lblLimits;
		public System.Windows.Forms.Button btnCancel;
		public System.Windows.Forms.Button btnParametrise;

		public EditValue(string strParameterName)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			this.Text = strParameterName;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.nudNewValue = new System.Windows.Forms.NumericUpDown();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnParametrise = new System.Windows.Forms.Button();
			this.lblLimits = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.nudNewValue)).BeginInit();
			this.SuspendLayout();
			// 
			// nudNewValue
			// 
			this.nudNewValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nudNewValue.Location = new System.Drawing.Point(8, 8);
			this.nudNewValue.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
			this.nudNewValue.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this.nudNewValue.Name = "nudNewValue";
			this.nudNewValue.Size = new System.Drawing.Size(122, 20);
			this.nudNewValue.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(8, 41);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(110, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "btnCancel";
			// 
			// btnParametrise
			// 
			this.btnParametrise.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnParametrise.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnParametrise.Location = new System.Drawing.Point(136, 41);
			this.btnParametrise.Name = "btnParametrise";
			this.btnParametrise.Size = new System.Drawing.Size(110, 23);
			this.btnParametrise.TabIndex = 3;
			this.btnParametrise.Text = "btnParametrise";
			// 
			// lblLimits
			// 
			this.lblLimits.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.lblLimits.Location = new System.Drawing.Point(146, 8);
			this.lblLimits.Name = "lblLimits";
			this.lblLimits.Size = new System.Drawing.Size(104, 23);
			this.lblLimits.TabIndex = 4;
			this.lblLimits.Text = "lblLimits";
			// 
			// EditValue
			// 
			this.AcceptButton = this.btnParametrise;
			this.CancelButton = this.btnCancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(258, 73);
			this.Controls.Add(this.lblLimits);
			this.Controls.Add(this.btnParametrise);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.nudNewValue);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditValue";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			((System.ComponentModel.ISupportInitialize)(this.nudNewValue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
