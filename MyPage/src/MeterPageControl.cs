/*
 * Shows one measured value as a row of labels and read-only boxes filled from a MeterPage, with an
 * edit button that opens a MeterPageEditValue dialog. Assigning PageData stores the page and
 * copies its texts into the controls. A confirmed dialog writes the new value through writeData
 * and refreshes the row. A left press and release on the identifier or help-text label passes the
 * release's screen position to dragAndDropPage.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
  
using GalvoRix;
using IData;

namespace MyPage
{
	/// <summary>
	/// Seite mit Messwert
	/// </summary>
	internal class MeterPageControl : System.Windows.Forms.UserControl, IControl
	{
		#region Objektvariable, Properties

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblAssistanceText;
		private System.Windows.Forms.Label lblUnit;
		private System.Windows.Forms.TextBox tbxValue;
		private System.Windows.Forms.Label lblIdentifier;
		private System.Windows.Forms.Label lblVorzeichen;
		private System.Windows.Forms.TextBox tbxHighSolutionValue;
		private System.Windows.Forms.Button btnEdit;

		/// <summary>
		/// Page shown by this row; every handler reads it, so PageData must be assigned before the
		/// row is used.
		/// </summary>
		private MeterPage _mfpData = null;
		/// <summary>
		/// True only between a left press on a draggable label and the next left release; a release
		/// without that press is ignored.
		/// </summary>
		private bool _bolDragStarted = false;
		#endregion

		#region Vom System erzeugter Code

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
		/// Die vom Window Forms-Designer benötigte Methode. Der Inhalt dieser Methode
		/// kann nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeterPageControl));
			this.lblUnit = new System.Windows.Forms.Label();
			this.tbxValue = new System.Windows.Forms.TextBox();
			this.lblIdentifier = new System.Windows.Forms.Label();
			this.lblVorzeichen = new System.Windows.Forms.Label();
			this.tbxHighSolutionValue = new System.Windows.Forms.TextBox();
			this.lblAssistanceText = new System.Windows.Forms.Label();
			this.btnEdit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblUnit
			// 
			this.lblUnit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblUnit.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblUnit.Location = new System.Drawing.Point(460, 3);
			this.lblUnit.Name = "lblUnit";
			this.lblUnit.Size = new System.Drawing.Size(73, 23);
			this.lblUnit.TabIndex = 8;
			this.lblUnit.Text = "Einheit";
			this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbxValue
			// 
			this.tbxValue.BackColor = System.Drawing.SystemColors.Control;
			this.tbxValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbxValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.tbxValue.Location = new System.Drawing.Point(313, 4);
			this.tbxValue.MaxLength = 10;
			this.tbxValue.Name = "tbxValue";
			this.tbxValue.ReadOnly = true;
			this.tbxValue.Size = new System.Drawing.Size(100, 21);
			this.tbxValue.TabIndex = 6;
			this.tbxValue.Text = "Wert 1";
			this.tbxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblIdentifier
			// 
			this.lblIdentifier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblIdentifier.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblIdentifier.Location = new System.Drawing.Point(3, 3);
			this.lblIdentifier.Name = "lblIdentifier";
			this.lblIdentifier.Size = new System.Drawing.Size(73, 23);
			this.lblIdentifier.TabIndex = 7;
			this.lblIdentifier.Text = "Bezeichner";
			this.lblIdentifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblIdentifier.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PageMouseDown);
			this.lblIdentifier.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PageMouseUp);
			// 
			// lblVorzeichen
			// 
			this.lblVorzeichen.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblVorzeichen.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVorzeichen.Location = new System.Drawing.Point(288, 3);
			this.lblVorzeichen.Name = "lblVorzeichen";
			this.lblVorzeichen.Size = new System.Drawing.Size(19, 23);
			this.lblVorzeichen.TabIndex = 9;
			this.lblVorzeichen.Text = "S";
			this.lblVorzeichen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbxHighSolutionValue
			// 
			this.tbxHighSolutionValue.BackColor = System.Drawing.SystemColors.Control;
			this.tbxHighSolutionValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbxHighSolutionValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.tbxHighSolutionValue.Location = new System.Drawing.Point(413, 4);
			this.tbxHighSolutionValue.MaxLength = 10;
			this.tbxHighSolutionValue.Name = "tbxHighSolutionValue";
			this.tbxHighSolutionValue.ReadOnly = true;
			this.tbxHighSolutionValue.Size = new System.Drawing.Size(41, 21);
			this.tbxHighSolutionValue.TabIndex = 10;
			this.tbxHighSolutionValue.Text = "Wert 2";
			// 
			// lblAssistanceText
			// 
			this.lblAssistanceText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblAssistanceText.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAssistanceText.Location = new System.Drawing.Point(82, 3);
			this.lblAssistanceText.Name = "lblAssistanceText";
			this.lblAssistanceText.Size = new System.Drawing.Size(200, 23);
			this.lblAssistanceText.TabIndex = 11;
			this.lblAssistanceText.Text = "Hilfestext";
			this.lblAssistanceText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblAssistanceText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PageMouseDown);
			this.lblAssistanceText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PageMouseUp);
			// 
			// btnEdit
			// 
			this.btnEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImage")));
			this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.btnEdit.Location = new System.Drawing.Point(540, 3);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(24, 23);
			this.btnEdit.TabIndex = 12;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// MeterPageControl
			// 
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.lblAssistanceText);
			this.Controls.Add(this.tbxHighSolutionValue);
			this.Controls.Add(this.lblVorzeichen);
			this.Controls.Add(this.lblUnit);
			this.Controls.Add(this.tbxValue);
			this.Controls.Add(this.lblIdentifier);
			this.Name = "MeterPage";
			this.Size = new System.Drawing.Size(567, 29);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Konstruktoren

		/// <summary>
		/// Konstruktor
		/// </summary>
		public MeterPageControl()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}
		#endregion

		#region IControl-Eigenschaften-Implementierungen

		/// <summary>
		/// Seitendaten verknüpfen
		/// </summary>
		public IPage PageData
		{
			get
			{
				return _mfpData;
			}
			set
			{
				// The cast throws InvalidCastException for any IPage that is not a MeterPage; a
				// null value passes the cast but fails in updateData.
				_mfpData = (MeterPage)value;
				updateData();
			}
		}
		#endregion

		#region öffentliche Methoden
		#endregion

		#region interne Methoden

		/// <summary>
		/// Formulardaten aktualisieren
		/// </summary>
		private void updateData()
		{
			lblAssistanceText.Text = _mfpData.AssistanceText;
			lblIdentifier.Text = _mfpData.Identifier;
			lblVorzeichen.Text = _mfpData.Sign;
			tbxValue.Text = _mfpData.MeterReading;
			tbxHighSolutionValue.Text = _mfpData.HighSolutionRest;
			lblUnit.Text = _mfpData.Unit;

			// Hides the edit button once the current level is above the page's level, e.g.
			// CurrentLoclevel 3 against Loclevel 2; equal levels keep it visible.
			if (_mfpData.CurrentLoclevel > _mfpData.Loclevel)
			{
				this.btnEdit.Visible = false;
			}
		}
		#endregion

		#region private Methoden

		void btnEdit_Click(object sender, EventArgs e)
		{
			// Same level rule as in updateData, so a click is ignored whenever the levels forbid
			// editing.
			if (_mfpData.Loclevel >= _mfpData.CurrentLoclevel)
			{
				MeterPageEditValue mpevDialog = new MeterPageEditValue(_mfpData.AssistanceText);

				// Position des Dialogs neu bestimmen
				Point pntEditLocation = this.PointToScreen(btnEdit.Location);
				// PointToScreen turns the button's position into screen coordinates; subtracting
				// the dialog width puts the dialog's right edge at the button's left edge, e.g.
				// button at x 900 and width 300 give x 600.
				mpevDialog.SetDesktopLocation(pntEditLocation.X - mpevDialog.Width, pntEditLocation.Y);

				mpevDialog.lblVorzeichen.Text = _mfpData.Sign;
				mpevDialog.tbxValue.Text = _mfpData.MeterReading;
				mpevDialog.tbxHighSolutionValue.Text = _mfpData.HighSolutionRest;

				if(mpevDialog.ShowDialog() == DialogResult.OK)
				{
					// Only the main value box is written back; the sign and the rest value are
					// shown in the dialog but not returned.
					_mfpData.writeData(mpevDialog.tbxValue.Text);
				    updateData();
				}
			}
		}

		/// <summary>
		/// Maus-Drag, Mausknopf gedrückt
		/// </summary>
		/// <param name="sender">Sender des Events</param>
		/// <param name="e">Mausdaten</param>
		void PageMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				this.Cursor = System.Windows.Forms.Cursors.Hand;
				_bolDragStarted = true;
			}
		}

		/// <summary>
		/// Maus-Drag, Mausknopf losgelassen
		/// </summary>
		/// <param name="sender">Sender des Events</param>
		/// <param name="e">Mausdaten</param>
		void PageMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// wenn vorher mit Linken Maustaste gedrückt wurde -> Drag&Drop
			if(e.Button == MouseButtons.Left && _bolDragStarted)
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
				_bolDragStarted = false;
				Label label = (Label)sender;

				// The cursor's screen position is passed on; under Mono a mouse-up outside the
				// label carries no usable e.Location.
				int x = Control.MousePosition.X;
				int y = Control.MousePosition.Y;

				_mfpData.dragAndDropPage(x, y);
			}
		}

		#endregion
	}
}
