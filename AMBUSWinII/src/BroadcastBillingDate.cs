/*
 * Chooses billing date 1 or 2 with two radio buttons plus a date, starting on date 1 and today.
 * Both properties read the controls live, so they reflect the state at the moment they are read.
 */
using System;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace AMBUSWinII
{
    /// <summary>
    /// Broadcast > Billing date: which of the two billing dates (1 or 2) is set, and to what date.
    /// </summary>
    public class BroadcastBillingDate : Form
    {
        private System.Windows.Forms.RadioButton uiBillingDate1;
        private System.Windows.Forms.RadioButton uiBillingDate2;
        private System.Windows.Forms.DateTimePicker uiDate;
        private System.Windows.Forms.Button uiOK;
        private System.Windows.Forms.Button uiCancel;

        public BroadcastBillingDate()
        {
            InitializeComponent();

            string billingDate = ResourceFormatter.CreateInstance().getString("billingdate");
            this.Text = billingDate;
            uiBillingDate1.Text = billingDate + " 1";
            uiBillingDate2.Text = billingDate + " 2";
            // DateTime.Today carries a midnight time, and the dd.MM.yyyy format offers no time
            // field.
            uiDate.Value = DateTime.Today;
        }

        public int BillingDateNumber
        {
            // Only the second button is tested, so any state in which it is unchecked counts as 1.
            get { return uiBillingDate2.Checked ? 2 : 1; }
        }

        public DateTime DeviceBillingDate
        {
            get { return uiDate.Value; }
        }

        private void InitializeComponent()
        {
            this.uiBillingDate1 = new System.Windows.Forms.RadioButton();
            this.uiBillingDate2 = new System.Windows.Forms.RadioButton();
            this.uiDate = new System.Windows.Forms.DateTimePicker();
            this.uiOK = new System.Windows.Forms.Button();
            this.uiCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uiBillingDate1
            // 
            this.uiBillingDate1.Checked = true;
            this.uiBillingDate1.Location = new System.Drawing.Point(12, 12);
            this.uiBillingDate1.Name = "uiBillingDate1";
            this.uiBillingDate1.Size = new System.Drawing.Size(200, 20);
            this.uiBillingDate1.TabIndex = 0;
            this.uiBillingDate1.TabStop = true;
            // 
            // uiBillingDate2
            // 
            this.uiBillingDate2.Location = new System.Drawing.Point(12, 34);
            this.uiBillingDate2.Name = "uiBillingDate2";
            this.uiBillingDate2.Size = new System.Drawing.Size(200, 20);
            this.uiBillingDate2.TabIndex = 1;
            // 
            // uiDate
            // 
            this.uiDate.CustomFormat = "dd.MM.yyyy";
            this.uiDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.uiDate.Location = new System.Drawing.Point(12, 60);
            this.uiDate.Name = "uiDate";
            this.uiDate.Size = new System.Drawing.Size(200, 20);
            this.uiDate.TabIndex = 2;
            // 
            // uiOK
            // 
            this.uiOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uiOK.Location = new System.Drawing.Point(56, 92);
            this.uiOK.Name = "uiOK";
            this.uiOK.Size = new System.Drawing.Size(75, 23);
            this.uiOK.TabIndex = 3;
            this.uiOK.Text = "OK";
            // 
            // uiCancel
            // 
            this.uiCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uiCancel.Location = new System.Drawing.Point(137, 92);
            this.uiCancel.Name = "uiCancel";
            this.uiCancel.Size = new System.Drawing.Size(75, 23);
            this.uiCancel.TabIndex = 4;
            this.uiCancel.Text = "Cancel";
            // 
            // BroadcastBillingDate
            // 
            this.AcceptButton = this.uiOK;
            this.CancelButton = this.uiCancel;
            this.ClientSize = new System.Drawing.Size(224, 127);
            this.Controls.Add(this.uiCancel);
            this.Controls.Add(this.uiOK);
            this.Controls.Add(this.uiDate);
            this.Controls.Add(this.uiBillingDate2);
            this.Controls.Add(this.uiBillingDate1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BroadcastBillingDate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Billing date";
            this.ResumeLayout(false);
        }
    }
}
