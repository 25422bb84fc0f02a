using System;
using System.Windows.Forms;
using System.Drawing;

using IData;
using GalvoRix;

namespace MyPage
{
	/// <summary>
	/// Ersatzseite, falls Seite nicht generiert werden kann
	/// </summary>
	internal class NoPageControl : System.Windows.Forms.UserControl, IControl
	{
		#region Objektvariable, Properties

		/// <remarks>
		/// Erforderliche Designervariable.
		/// </remarks>
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.Label lblLabel;
		private System.Windows.Forms.Button btnDetails;

		private NoPage _mfpData = null;
		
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
			this.lblLabel = new System.Windows.Forms.Label();
			this.btnDetails = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLabel
			// 
			this.lblLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblLabel.BackColor = System.Drawing.Color.DarkGray;
			this.lblLabel.Location = new System.Drawing.Point(2, 2);
			this.lblLabel.Name = "lblLabel";
			this.lblLabel.Size = new System.Drawing.Size(564, 23);
			this.lblLabel.TabIndex = 0;
			this.lblLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PageMouseDown);
			this.lblLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PageMouseUp);
			// 
			// btnDetails
			// 
			this.btnDetails.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnDetails.BackColor = System.Drawing.Color.White;
			this.btnDetails.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDetails.ForeColor = System.Drawing.Color.Red;
			this.btnDetails.Location = new System.Drawing.Point(471, 3);
			this.btnDetails.Name = "btnDetails";
			this.btnDetails.Size = new System.Drawing.Size(93, 23);
			this.btnDetails.TabIndex = 1;
			this.btnDetails.Text = "btnDetails";
			this.btnDetails.UseVisualStyleBackColor = false;
			this.btnDetails.Visible = false;
			this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
			// 
			// NoPageControl
			// 
			this.BackColor = System.Drawing.Color.DarkGray;
			this.Controls.Add(this.btnDetails);
			this.Controls.Add(this.lblLabel);
			this.Name = "NoPage";
			this.Size = new System.Drawing.Size(567, 29);
			this.ResumeLayout(false);

		}
		#endregion
        
		#region Konstruktoren

		/// <summary>
		/// Konstruktor
		/// </summary>
		public NoPageControl()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}
		#endregion

		#region IControl-Eigenschaften-Implementierungen

		public IPage PageData
        {
			get
			{
				return _mfpData;
			}
			set
			{
				// Throws InvalidCastException unless the value is a NoPage. A null value passes
				// the cast, but updateData then dereferences it.
				_mfpData = (NoPage)value;
				updateData();
			}
        }
		#endregion

		#region öffentliche Methoden
		#endregion

		#region interne Methoden

		/// <summary>
		/// aktualisiere Formulardaten (Sprache etc.)
		/// </summary>
		void updateData()
		{
			// Without an exception, the row stays dark gray with no text, and the details button
			// stays hidden as set in the designer.
			if (_mfpData.Exception != null)
			{
				ResourceFormatter rm = ResourceFormatter.CreateInstance();

				lblLabel.BackColor = Color.Red;
				lblLabel.ForeColor = Color.White;

				// The details button is shown only in this branch, so btnDetails_Click runs only
				// when an exception exists.
				btnDetails.Visible = true;
				btnDetails.Text = rm.getString("details");

				this.lblLabel.Text = rm.getString("pageerror");
			}
		}
		#endregion
        
		#region private Methoden

		/// <summary>
		/// Details-Button gedrückt
		/// </summary>
		/// <param name="sender">Sender des Events</param>
		/// <param name="e">Eventargumente</param>
		private void btnDetails_Click(object sender, System.EventArgs e)
		{
			// The stored exception is handed to the error dialog, which uses the same "pageerror"
			// text as its title.
			NoPageError frmErrorDialog = new NoPageError(ResourceFormatter.CreateInstance().getString("pageerror"), 
				                                         this._mfpData.Exception);

            // Position des Dialogs neu bestimmen
            Point pntDetailsLocation = this.PointToScreen(btnDetails.Location);

            // The dialog's right edge is placed at the details button's left edge. For example, a
            // button at screen x 800 and a dialog 400 wide gives x 400.
            frmErrorDialog.SetDesktopLocation(pntDetailsLocation.X - frmErrorDialog.Width, pntDetailsLocation.Y);
            frmErrorDialog.ShowDialog();
		}

		/// <summary>
		/// Maus-Drag, Mausknopf gedrückt
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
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
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void PageMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// wenn vorher mit Linken Maustaste gedrückt wurde -> Drag&Drop
			if(e.Button == MouseButtons.Left && _bolDragStarted)
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
				_bolDragStarted = false;
				// These handlers are attached only to lblLabel, so the sender is always a Label.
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
