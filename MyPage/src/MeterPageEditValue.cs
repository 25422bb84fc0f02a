/*
 * Modal dialog for entering a new value. The caller fills the sign label and both value boxes,
 * places the dialog, calls ShowDialog and reads tbxValue.Text on OK. The constructor sets the
 * caption to the given title and takes both button texts from ResourceFormatter. Return in a value
 * box or on the form confirms like the Parametrieren button, while Abbrechen returns Cancel.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GalvoRix;

namespace MyPage
{
	/// <summary>
	/// Edit den Wert zum einstellen
	/// </summary>
	internal class MeterPageEditValue : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private IContainer components;

		#region Kapselungen
		/// <summary>
		/// Public so the calling control can fill and read the fields directly.
		/// </summary>
		public System.Windows.Forms.Label lblVorzeichen;
		public System.Windows.Forms.TextBox tbxValue;
		public System.Windows.Forms.TextBox tbxHighSolutionValue;
		public System.Windows.Forms.Label lblUnit;
		public System.Windows.Forms.Button btnCancel;
		public System.Windows.Forms.Button btnParametrieren;
		#endregion

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Verwendete Ressourcen freigeben
		/// </summary>
		/// <param name="disposing">true, wenn verwaltete Ressourcen freigegeben werden sollen</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Die vom Windows Form-Designer benötigte Methode. Der Inhalt der
		/// Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnParametrieren = new System.Windows.Forms.Button();
			this.tbxHighSolutionValue = new System.Windows.Forms.TextBox();
			this.lblVorzeichen = new System.Windows.Forms.Label();
			this.lblUnit = new System.Windows.Forms.Label();
			this.tbxValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(12, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(100, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnParametrieren
			// 
			this.btnParametrieren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnParametrieren.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnParametrieren.Location = new System.Drawing.Point(184, 40);
			this.btnParametrieren.Name = "btnParametrieren";
			this.btnParametrieren.Size = new System.Drawing.Size(100, 23);
			this.btnParametrieren.TabIndex = 1;
			this.btnParametrieren.Text = "Parametrieren";
			// 
			// tbxHighSolutionValue
			// 
			this.tbxHighSolutionValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbxHighSolutionValue.BackColor = System.Drawing.Color.White;
			this.tbxHighSolutionValue.Enabled = false;
			this.tbxHighSolutionValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.tbxHighSolutionValue.Location = new System.Drawing.Point(145, 8);
			this.tbxHighSolutionValue.MaxLength = 10;
			this.tbxHighSolutionValue.Name = "tbxHighSolutionValue";
			this.tbxHighSolutionValue.Size = new System.Drawing.Size(80, 20);
			this.tbxHighSolutionValue.TabIndex = 14;
			this.tbxHighSolutionValue.Text = "Wert 2";
			this.tbxHighSolutionValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditKeyDown);
			// 
			// lblVorzeichen
			// 
			this.lblVorzeichen.Location = new System.Drawing.Point(9, 8);
			this.lblVorzeichen.Name = "lblVorzeichen";
			this.lblVorzeichen.Size = new System.Drawing.Size(17, 23);
			this.lblVorzeichen.TabIndex = 13;
			this.lblVorzeichen.Text = "Sign";
			this.lblVorzeichen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblUnit
			// 
			this.lblUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblUnit.Location = new System.Drawing.Point(226, 8);
			this.lblUnit.Name = "lblUnit";
			this.lblUnit.Size = new System.Drawing.Size(58, 23);
			this.lblUnit.TabIndex = 12;
			this.lblUnit.Text = "Einheit";
			this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbxValue
			// 
			this.tbxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbxValue.BackColor = System.Drawing.Color.White;
			this.tbxValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.tbxValue.Location = new System.Drawing.Point(32, 8);
			this.tbxValue.MaxLength = 10;
			this.tbxValue.Name = "tbxValue";
			this.tbxValue.Size = new System.Drawing.Size(112, 20);
			this.tbxValue.TabIndex = 11;
			this.tbxValue.Text = "Wert 1";
			this.tbxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbxValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditKeyDown);
			// 
			// MeterPageEditValue
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 72);
			this.Controls.Add(this.tbxHighSolutionValue);
			this.Controls.Add(this.lblVorzeichen);
			this.Controls.Add(this.lblUnit);
			this.Controls.Add(this.tbxValue);
			this.Controls.Add(this.btnParametrieren);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MeterPageEditValue";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		/// <param name="strTitel">Dialogtitel</param>
		public MeterPageEditValue(string strTitel)
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designer
			//
			InitializeComponent();

			ResourceFormatter rm = ResourceFormatter.CreateInstance();
			this.Text = strTitel;

			btnParametrieren.Text = rm.getString("parameterisation");
			btnCancel.Text = rm.getString("cancel");
		}

		#region private Methoden

		/// <summary>
		/// Taste im Edit gedrückt
		/// </summary>
		/// <param name="sender">Sender des Events</param>
		/// <param name="e">Tasteninformationen</param>
		private void EditKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				// Return gives the same OK result as the Parametrieren button, so the caller
				// writes the typed value back.
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		#endregion
	}
}
