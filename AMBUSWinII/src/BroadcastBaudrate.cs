/*
 * Lets the user pick one of three fixed baud rates. OK and Cancel only set the dialog result, and
 * DeviceBaudrate parses the combo box text each time it is read.
 */
using System;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace AMBUSWinII
{
    /// <summary>
    /// Broadcast > Communication speed: the baud rate every meter is switched to.
    /// </summary>
    public class BroadcastBaudrate : Form
    {
        private System.Windows.Forms.ComboBox uiBaudrate;
        private System.Windows.Forms.Button uiOK;
        private System.Windows.Forms.Button uiCancel;

        public BroadcastBaudrate()
        {
            InitializeComponent();

            this.Text = ResourceFormatter.CreateInstance().getString("communicationspeed");
            // Index 1 of "300", "2400" and "9600" opens the list on 2400. As a DropDownList, the
            // text stays one of these numbers, and DeviceBaudrate relies on that for int.Parse.
            uiBaudrate.SelectedIndex = 1;
        }

        public int DeviceBaudrate
        {
            get { return int.Parse(uiBaudrate.Text); }
        }

        private void InitializeComponent()
        {
            this.uiBaudrate = new System.Windows.Forms.ComboBox();
            this.uiOK = new System.Windows.Forms.Button();
            this.uiCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uiBaudrate
            // 
            this.uiBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiBaudrate.Items.AddRange(new object[] { "300", "2400", "9600" });
            this.uiBaudrate.Location = new System.Drawing.Point(12, 12);
            this.uiBaudrate.Name = "uiBaudrate";
            this.uiBaudrate.Size = new System.Drawing.Size(200, 21);
            this.uiBaudrate.TabIndex = 0;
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
            // BroadcastBaudrate
            // 
            this.AcceptButton = this.uiOK;
            this.CancelButton = this.uiCancel;
            this.ClientSize = new System.Drawing.Size(224, 79);
            this.Controls.Add(this.uiCancel);
            this.Controls.Add(this.uiOK);
            this.Controls.Add(this.uiBaudrate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BroadcastBaudrate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Baud rate";
            this.ResumeLayout(false);
        }
    }
}
