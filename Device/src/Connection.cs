/*
 * A modal dialog that copies the assigned ConnectionSettings into the controls in updateGUI and
 * writes them back only in btnOK_Click. The caller must assign ConnectionSettings and call
 * updateGUI and updateLanguage before showing it. Cancel closes through its own DialogResult
 * without touching the settings.
 */
using System;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace Device
{
    /// <summary>
    /// Settings > Connection: edits the ConnectionSettings the DeviceManager holds. OK writes the
    /// controls back into the settings, Cancel leaves them as they were.
    /// </summary>
    public class Connection : Form
    {
        #region Fields
            private System.ComponentModel.IContainer components = null;
            private System.Windows.Forms.RadioButton rdbSerial;
            private System.Windows.Forms.RadioButton rdbInfrared;
            private System.Windows.Forms.Label lblComPort;
            private System.Windows.Forms.NumericUpDown nudComPort;
            private System.Windows.Forms.Label lblBaudrate;
            private System.Windows.Forms.ComboBox cbxBaudrate;
            private System.Windows.Forms.Label lblTimeoutOffset;
            private System.Windows.Forms.NumericUpDown nudTimeoutOffset;
            private System.Windows.Forms.CheckBox cbxFIFO;
            private System.Windows.Forms.Button btnOK;
            private System.Windows.Forms.Button btnCancel;
        #endregion

        #region Constructor
            public Connection()
            {
                InitializeComponent();
            }
        #endregion

        /// <summary>
        /// Must be set before OK is pressed, because btnOK_Click writes into it without a null
        /// check.
        /// </summary>
        public ConnectionSettings ConnectionSettings { get; set; }

        /// <summary>
        /// Shows the current settings in the controls.
        /// </summary>
        public void updateGUI()
        {
            if (this.ConnectionSettings == null) return;

            // Category 1 selects infrared; any other value shows serial, and OK then stores it as
            // 0.
            this.rdbSerial.Checked = this.ConnectionSettings.ConnectionCategory != 1;
            this.rdbInfrared.Checked = this.ConnectionSettings.ConnectionCategory == 1;
            // Set as Value (within the control's limits): Mono does not parse a set Text into Value.
            this.nudComPort.Value = Math.Max(this.nudComPort.Minimum, Math.Min(this.nudComPort.Maximum, this.ConnectionSettings.ComPort));
            this.cbxBaudrate.Text = this.ConnectionSettings.Baudrate.ToString();
            // Clamped to 0 through 10000 ms; values beyond these limits are changed when OK is
            // pressed.
            this.nudTimeoutOffset.Value = Math.Max(this.nudTimeoutOffset.Minimum, Math.Min(this.nudTimeoutOffset.Maximum, this.ConnectionSettings.TimeoutOffset));
            this.cbxFIFO.Checked = this.ConnectionSettings.UseFIFO;
        }

        public void updateLanguage()
        {
            ResourceFormatter rm = ResourceFormatter.CreateInstance();
            this.Text = rm.getString("connection");
            this.lblBaudrate.Text = rm.getString("communicationspeed");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.ConnectionSettings.ConnectionCategory = this.rdbInfrared.Checked ? 1 : 0;
            this.ConnectionSettings.ComPort = Convert.ToInt32(this.nudComPort.Value);
            // int.Parse throws if no rate is selected and Text is empty.
            this.ConnectionSettings.Baudrate = int.Parse(this.cbxBaudrate.Text);
            this.ConnectionSettings.TimeoutOffset = Convert.ToInt32(this.nudTimeoutOffset.Value);
            this.ConnectionSettings.UseFIFO = this.cbxFIFO.Checked;
            // btnOK has no DialogResult of its own, so the settings are written before this
            // assignment closes the modal dialog.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.rdbSerial = new System.Windows.Forms.RadioButton();
            this.rdbInfrared = new System.Windows.Forms.RadioButton();
            this.lblComPort = new System.Windows.Forms.Label();
            this.nudComPort = new System.Windows.Forms.NumericUpDown();
            this.lblBaudrate = new System.Windows.Forms.Label();
            this.cbxBaudrate = new System.Windows.Forms.ComboBox();
            this.lblTimeoutOffset = new System.Windows.Forms.Label();
            this.nudTimeoutOffset = new System.Windows.Forms.NumericUpDown();
            this.cbxFIFO = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudComPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeoutOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // rdbSerial
            // 
            this.rdbSerial.Location = new System.Drawing.Point(12, 12);
            this.rdbSerial.Name = "rdbSerial";
            this.rdbSerial.Size = new System.Drawing.Size(120, 20);
            this.rdbSerial.TabIndex = 0;
            this.rdbSerial.Text = "Serial";
            // 
            // rdbInfrared
            // 
            this.rdbInfrared.Location = new System.Drawing.Point(140, 12);
            this.rdbInfrared.Name = "rdbInfrared";
            this.rdbInfrared.Size = new System.Drawing.Size(120, 20);
            this.rdbInfrared.TabIndex = 1;
            this.rdbInfrared.Text = "Infrared";
            // 
            // lblComPort
            // 
            this.lblComPort.Location = new System.Drawing.Point(12, 42);
            this.lblComPort.Name = "lblComPort";
            this.lblComPort.Size = new System.Drawing.Size(140, 20);
            this.lblComPort.Text = "COM port";
            // 
            // nudComPort
            // 
            this.nudComPort.Location = new System.Drawing.Point(160, 40);
            this.nudComPort.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudComPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudComPort.Name = "nudComPort";
            this.nudComPort.Size = new System.Drawing.Size(120, 20);
            this.nudComPort.TabIndex = 2;
            this.nudComPort.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblBaudrate
            // 
            this.lblBaudrate.Location = new System.Drawing.Point(12, 70);
            this.lblBaudrate.Name = "lblBaudrate";
            this.lblBaudrate.Size = new System.Drawing.Size(140, 20);
            this.lblBaudrate.Text = "lblBaudrate";
            // 
            // cbxBaudrate
            // 
            this.cbxBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxBaudrate.Items.AddRange(new object[] { "300", "600", "1200", "2400", "4800", "9600", "19200", "38400" });
            this.cbxBaudrate.Location = new System.Drawing.Point(160, 68);
            this.cbxBaudrate.Name = "cbxBaudrate";
            this.cbxBaudrate.Size = new System.Drawing.Size(120, 21);
            this.cbxBaudrate.TabIndex = 3;
            // 
            // lblTimeoutOffset
            // 
            this.lblTimeoutOffset.Location = new System.Drawing.Point(12, 98);
            this.lblTimeoutOffset.Name = "lblTimeoutOffset";
            this.lblTimeoutOffset.Size = new System.Drawing.Size(140, 20);
            this.lblTimeoutOffset.Text = "Timeout offset (ms)";
            // 
            // nudTimeoutOffset
            // 
            this.nudTimeoutOffset.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudTimeoutOffset.Location = new System.Drawing.Point(160, 96);
            this.nudTimeoutOffset.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudTimeoutOffset.Name = "nudTimeoutOffset";
            this.nudTimeoutOffset.Size = new System.Drawing.Size(120, 20);
            this.nudTimeoutOffset.TabIndex = 4;
            // 
            // cbxFIFO
            // 
            this.cbxFIFO.Location = new System.Drawing.Point(12, 124);
            this.cbxFIFO.Name = "cbxFIFO";
            this.cbxFIFO.Size = new System.Drawing.Size(268, 20);
            this.cbxFIFO.TabIndex = 5;
            this.cbxFIFO.Text = "FIFO";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(112, 156);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(200, 156);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            // 
            // Connection
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 191);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbxFIFO);
            this.Controls.Add(this.nudTimeoutOffset);
            this.Controls.Add(this.lblTimeoutOffset);
            this.Controls.Add(this.cbxBaudrate);
            this.Controls.Add(this.lblBaudrate);
            this.Controls.Add(this.nudComPort);
            this.Controls.Add(this.lblComPort);
            this.Controls.Add(this.rdbInfrared);
            this.Controls.Add(this.rdbSerial);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Connection";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection";
            ((System.ComponentModel.ISupportInitialize)(this.nudComPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeoutOffset)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
