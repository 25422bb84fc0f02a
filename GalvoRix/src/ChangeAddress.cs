/*
 * Dialog that asks for a primary address, built in InitializeComponent with its texts filled from
 * ResourceFormatter. The number box keeps values in 0..250, since Minimum stays at its default of
 * 0. The OK and Cancel buttons close the form through their DialogResult values.
 */
using System;
using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// Dialog for a new primary address (0 to 250). The caller sets PrimaryAddress, shows the
    /// dialog and reads PrimaryAddress after OK. Used by the VELNEFENMaster and AquaReader plug-ins.
    /// </summary>
    public class ChangeAddress : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblPrimaryAddress;
        private NumericUpDown nudPrimaryAddress;
        private Button btnCancel;
        private Button btnOK;

        public ChangeAddress()
        {
            // Must run first, because the text lines below use controls created there.
            InitializeComponent();
            ResourceFormatter rfmFormatter = ResourceFormatter.CreateInstance();
            Text = rfmFormatter.getString("ChangeBusAddress");
            lblPrimaryAddress.Text = rfmFormatter.getString("BtnSetPrimaryAdr");
            btnCancel.Text = rfmFormatter.getString("cancel");
            btnOK.Text = rfmFormatter.getString("save");
        }

        public int PrimaryAddress
        {
            // With no decimal places set, the box holds whole numbers, so the cast loses nothing.
            get { return (int)nudPrimaryAddress.Value; }
            // Values outside 0..250 (e.g. -1 for an unknown address) are shown as the nearest limit.
            set { nudPrimaryAddress.Value = Math.Max(nudPrimaryAddress.Minimum, Math.Min(nudPrimaryAddress.Maximum, value)); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button gets tab index 1, ahead of Cancel at 2.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrimaryAddress = new Label();
            this.nudPrimaryAddress = new NumericUpDown();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimaryAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPrimaryAddress
            // 
            this.lblPrimaryAddress.Location = new System.Drawing.Point(12, 12);
            this.lblPrimaryAddress.Name = "lblPrimaryAddress";
            this.lblPrimaryAddress.Size = new System.Drawing.Size(150, 20);
            this.lblPrimaryAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudPrimaryAddress
            // 
            this.nudPrimaryAddress.Location = new System.Drawing.Point(168, 12);
            this.nudPrimaryAddress.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
            this.nudPrimaryAddress.Name = "nudPrimaryAddress";
            this.nudPrimaryAddress.Size = new System.Drawing.Size(80, 20);
            this.nudPrimaryAddress.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 23);
            this.btnCancel.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(158, 44);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 23);
            this.btnOK.TabIndex = 1;
            // 
            // ChangeAddress
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(260, 78);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.nudPrimaryAddress);
            this.Controls.Add(this.lblPrimaryAddress);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeAddress";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimaryAddress)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
