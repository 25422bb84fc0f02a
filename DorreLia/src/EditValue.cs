/*
 * Shows a small dialog for entering a whole number from 0 to 250 and keeps the text box within
 * that range on every keystroke. The constructor puts the given parameter name in the title bar.
 * Callers reach the controls through public fields and get OK or Cancel from the buttons'
 * DialogResult values. Each text change strips non-digit characters, clamps the result, writes it
 * back and puts the caret back in place.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DorreLia
{
	/// <summary>
	/// Zusammenfassung für EditValue.
	/// </summary>
	public class EditValue : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.TextBox tbxNewValue;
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

		private void tbxNewValue_TextChanged(object sender, System.EventArgs e)
		{
			string strValue = tbxNewValue.Text;
			int intStart = tbxNewValue.SelectionStart;
			int intOldLength = strValue.Length;

			for (int i = 0; i < strValue.Length; i++)
			{
				if (!Char.IsNumber(strValue[i]))
				{
					strValue = strValue.Remove(i, 1);
					// Step back so the character that moved into position i is tested too.
					i--;
				}
			}

			// More than three significant digits means at least 1000, so the value is set to 250
			// before int.Parse sees it. This also keeps very long input from being parsed:
			// "0099999" trims to "99999", five digits, so it becomes "250".
			if (strValue.TrimStart('0').Length > 3)
				strValue = "250";

			// An empty box, for example after deleting every digit, becomes "0".
			if ((strValue.Length == 0) || (int.Parse(strValue) < 0))
				strValue = "0";
			
			// For example, "300" becomes "250".
			if (int.Parse(strValue) > 250)
				strValue = "250";

			tbxNewValue.Text = strValue;

			// The caret moves back by one only when the text got shorter. For example, typing "a"
			// after "12" leaves "12", and the caret goes from 3 to 2.
			if (intOldLength > tbxNewValue.Text.Length)
			{
				if (intStart > 0)
					intStart--;
			}

			tbxNewValue.SelectionStart = intStart;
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
      this.tbxNewValue = new System.Windows.Forms.TextBox();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnParametrise = new System.Windows.Forms.Button();
      this.lblLimits = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // tbxNewValue
      // 
      this.tbxNewValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbxNewValue.Location = new System.Drawing.Point(8, 8);
      this.tbxNewValue.Name = "tbxNewValue";
      this.tbxNewValue.Size = new System.Drawing.Size(122, 20);
      this.tbxNewValue.TabIndex = 1;
      this.tbxNewValue.Text = "tbxNewValue";
      this.tbxNewValue.TextChanged += new System.EventHandler(this.tbxNewValue_TextChanged);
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
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(258, 73);
      this.Controls.Add(this.lblLimits);
      this.Controls.Add(this.btnParametrise);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.tbxNewValue);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EditValue";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		#endregion
	}
}
