/*
 * Offers one date and time, opening on the current moment. DeviceDate returns the picker value as
 * it is when read.
 */
using System;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace AMBUSWinII
{
    /// <summary>
    /// Broadcast > Date: the date and time sent to every meter (address 0xFF).
    /// </summary>
    public class BroadcastDate : Form
    {
        private System.Windows.Forms.DateTimePicker uiDate;
        private System.Windows.Forms.Button uiOK;
        private System.Windows.Forms.Button uiCancel;

        public BroadcastDate()
        {
            InitializeComponent();

            this.Text = ResourceFormatter.CreateInstance().getString("date");
            // DateTime.Now includes seconds, which the dd.MM.yyyy HH:mm format does not show.
            uiDate.Value = DateTime.Now;
        }

        public DateTime DeviceDate
        {
            get { return uiDate.Value; }
        }

        private void InitializeComponent()
        {
            this.uiDate = new System.Windows.Forms.DateTimePicker();
            this.uiOK = new System.Windows.Forms.Button();
            this.uiCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uiDate
            // 
            this.uiDate.CustomFormat = "dd.MM.yyyy HH:mm";
            this.uiDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.uiDate.Location = new System.Drawing.Point(12, 12);
            this.uiDate.Name = "uiDate";
            this.uiDate.Size = new System.Drawing.Size(200, 20);
            this.uiDate.TabIndex = 0;
            // 
            // uiOK
            // 
            this.uiOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uiOK.Location = new System.Drawing.Point(56, 44);
            this.uiOK.Name = "uiOK";
            this.uiOK.Size = new System.Drawing.Size(75, 23);
            this.uiOK.TabIndex = 1;
            this.uiOK.Text = "OK";
            // 
            // uiCancel
            // 
            this.uiCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uiCancel.Location = new System.Drawing.Point(137, 44);
            this.uiCancel.Name = "uiCancel";
            this.uiCancel.Size = new System.Drawing.Size(75, 23);
            this.uiCancel.TabIndex = 2;
            this.uiCancel.Text = "Cancel";
            // 
            // BroadcastDate
            // 
            this.AcceptButton = this.uiOK;
            this.CancelButton = this.uiCancel;
            this.ClientSize = new System.Drawing.Size(224, 79);
            this.Controls.Add(this.uiCancel);
            this.Controls.Add(this.uiOK);
            this.Controls.Add(this.uiDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BroadcastDate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Date";
            this.ResumeLayout(false);
        }
    }
}
