namespace CalveRa
{
    partial class FormCOM
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.uiPorts = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uiSpeed = new System.Windows.Forms.ListBox();
            this.uiOK = new System.Windows.Forms.Button();
            this.uiCancel = new System.Windows.Forms.Button();
            this.uiTest = new System.Windows.Forms.Button();
            this.uiMBusAddressing = new System.Windows.Forms.GroupBox();
            this.uiMBusSecondaryAddress = new System.Windows.Forms.NumericUpDown();
            this.uiMBusPrimaryAddress = new System.Windows.Forms.NumericUpDown();
            this.uiSetAdressing = new System.Windows.Forms.Button();
            this.uiAddressingPointToPoint = new System.Windows.Forms.RadioButton();
            this.uiAddressingSecondary = new System.Windows.Forms.RadioButton();
            this.uiAddressingPrimary = new System.Windows.Forms.RadioButton();
            this.uiMBusAddressing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiMBusSecondaryAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiMBusPrimaryAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // uiPorts
            // 
            this.uiPorts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.uiPorts.FormattingEnabled = true;
            this.uiPorts.Location = new System.Drawing.Point(12, 26);
            this.uiPorts.Name = "uiPorts";
            this.uiPorts.Size = new System.Drawing.Size(120, 95);
            this.uiPorts.TabIndex = 0;
            this.uiPorts.SelectedIndexChanged += new System.EventHandler(this.uiPorts_SelectedIndexChanged);
            this.uiPorts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.uiPorts_MouseDoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Ports";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 163);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Speed";
            // 
            // uiSpeed
            // 
            this.uiSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.uiSpeed.FormattingEnabled = true;
            this.uiSpeed.Location = new System.Drawing.Point(12, 180);
            this.uiSpeed.Name = "uiSpeed";
            this.uiSpeed.Size = new System.Drawing.Size(120, 69);
            this.uiSpeed.TabIndex = 2;
            this.uiSpeed.SelectedIndexChanged += new System.EventHandler(this.uiSpeed_SelectedIndexChanged);
            this.uiSpeed.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.uiSpeed_MouseDoubleClick);
            // 
            // uiOK
            // 
            this.uiOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uiOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiOK.Location = new System.Drawing.Point(389, 180);
            this.uiOK.Name = "uiOK";
            this.uiOK.Size = new System.Drawing.Size(75, 37);
            this.uiOK.TabIndex = 4;
            this.uiOK.Text = "OK";
            this.uiOK.UseVisualStyleBackColor = true;
            // 
            // uiCancel
            // 
            this.uiCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uiCancel.Location = new System.Drawing.Point(389, 226);
            this.uiCancel.Name = "uiCancel";
            this.uiCancel.Size = new System.Drawing.Size(75, 23);
            this.uiCancel.TabIndex = 5;
            this.uiCancel.Text = "Cancel";
            this.uiCancel.UseVisualStyleBackColor = true;
            // 
            // uiTest
            // 
            this.uiTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiTest.Location = new System.Drawing.Point(12, 191);
            this.uiTest.Name = "uiTest";
            this.uiTest.Size = new System.Drawing.Size(200, 34);
            this.uiTest.TabIndex = 6;
            this.uiTest.Text = "Test Connection";
            this.uiTest.UseVisualStyleBackColor = true;
            this.uiTest.Visible = false;
            this.uiTest.Click += new System.EventHandler(this.uiTest_Click);
            // 
            // uiMBusAddressing
            // 
            this.uiMBusAddressing.Controls.Add(this.uiMBusSecondaryAddress);
            this.uiMBusAddressing.Controls.Add(this.uiTest);
            this.uiMBusAddressing.Controls.Add(this.uiMBusPrimaryAddress);
            this.uiMBusAddressing.Controls.Add(this.uiSetAdressing);
            this.uiMBusAddressing.Controls.Add(this.uiAddressingPointToPoint);
            this.uiMBusAddressing.Controls.Add(this.uiAddressingSecondary);
            this.uiMBusAddressing.Controls.Add(this.uiAddressingPrimary);
            this.uiMBusAddressing.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uiMBusAddressing.Location = new System.Drawing.Point(145, 9);
            this.uiMBusAddressing.Name = "uiMBusAddressing";
            this.uiMBusAddressing.Size = new System.Drawing.Size(224, 240);
            this.uiMBusAddressing.TabIndex = 65;
            this.uiMBusAddressing.TabStop = false;
            this.uiMBusAddressing.Text = "M-Bus Communication";
            // 
            // uiMBusSecondaryAddress
            // 
            this.uiMBusSecondaryAddress.BackColor = System.Drawing.Color.Azure;
            this.uiMBusSecondaryAddress.Enabled = false;
            this.uiMBusSecondaryAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiMBusSecondaryAddress.Location = new System.Drawing.Point(86, 150);
            this.uiMBusSecondaryAddress.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.uiMBusSecondaryAddress.Name = "uiMBusSecondaryAddress";
            this.uiMBusSecondaryAddress.Size = new System.Drawing.Size(120, 23);
            this.uiMBusSecondaryAddress.TabIndex = 69;
            this.uiMBusSecondaryAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.uiMBusSecondaryAddress.ValueChanged += new System.EventHandler(this.uiMBusSecondaryAddress_ValueChanged);
            this.uiMBusSecondaryAddress.Enter += new System.EventHandler(this.uiMBusSecondaryAddress_Enter);
            // 
            // uiMBusPrimaryAddress
            // 
            this.uiMBusPrimaryAddress.BackColor = System.Drawing.Color.Azure;
            this.uiMBusPrimaryAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiMBusPrimaryAddress.Location = new System.Drawing.Point(86, 90);
            this.uiMBusPrimaryAddress.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.uiMBusPrimaryAddress.Name = "uiMBusPrimaryAddress";
            this.uiMBusPrimaryAddress.Size = new System.Drawing.Size(120, 23);
            this.uiMBusPrimaryAddress.TabIndex = 68;
            this.uiMBusPrimaryAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.uiMBusPrimaryAddress.ValueChanged += new System.EventHandler(this.uiMBusPrimaryAddress_ValueChanged);
            this.uiMBusPrimaryAddress.Enter += new System.EventHandler(this.uiMBusPrimaryAddress_Enter);
            // 
            // uiSetAdressing
            // 
            this.uiSetAdressing.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiSetAdressing.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uiSetAdressing.Location = new System.Drawing.Point(760, 17);
            this.uiSetAdressing.Name = "uiSetAdressing";
            this.uiSetAdressing.Size = new System.Drawing.Size(100, 25);
            this.uiSetAdressing.TabIndex = 67;
            this.uiSetAdressing.Text = "Select";
            this.uiSetAdressing.UseVisualStyleBackColor = true;
            // 
            // uiAddressingPointToPoint
            // 
            this.uiAddressingPointToPoint.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiAddressingPointToPoint.Checked = true;
            this.uiAddressingPointToPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiAddressingPointToPoint.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uiAddressingPointToPoint.Location = new System.Drawing.Point(6, 20);
            this.uiAddressingPointToPoint.Name = "uiAddressingPointToPoint";
            this.uiAddressingPointToPoint.Size = new System.Drawing.Size(200, 24);
            this.uiAddressingPointToPoint.TabIndex = 61;
            this.uiAddressingPointToPoint.TabStop = true;
            this.uiAddressingPointToPoint.Text = "Point to Point";
            this.uiAddressingPointToPoint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiAddressingPointToPoint.UseVisualStyleBackColor = true;
            this.uiAddressingPointToPoint.CheckedChanged += new System.EventHandler(this.uiAddressingPointToPoint_CheckedChanged);
            // 
            // uiAddressingSecondary
            // 
            this.uiAddressingSecondary.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiAddressingSecondary.Enabled = false;
            this.uiAddressingSecondary.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiAddressingSecondary.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uiAddressingSecondary.Location = new System.Drawing.Point(6, 120);
            this.uiAddressingSecondary.Name = "uiAddressingSecondary";
            this.uiAddressingSecondary.Size = new System.Drawing.Size(200, 21);
            this.uiAddressingSecondary.TabIndex = 63;
            this.uiAddressingSecondary.Text = "Secondary Address";
            this.uiAddressingSecondary.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiAddressingSecondary.UseVisualStyleBackColor = true;
            this.uiAddressingSecondary.CheckedChanged += new System.EventHandler(this.uiAddressingSecondary_CheckedChanged);
            // 
            // uiAddressingPrimary
            // 
            this.uiAddressingPrimary.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiAddressingPrimary.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiAddressingPrimary.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uiAddressingPrimary.Location = new System.Drawing.Point(6, 60);
            this.uiAddressingPrimary.Name = "uiAddressingPrimary";
            this.uiAddressingPrimary.Size = new System.Drawing.Size(200, 21);
            this.uiAddressingPrimary.TabIndex = 62;
            this.uiAddressingPrimary.Text = "Primary Address";
            this.uiAddressingPrimary.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiAddressingPrimary.UseVisualStyleBackColor = true;
            this.uiAddressingPrimary.CheckedChanged += new System.EventHandler(this.uiAddressingPrimary_CheckedChanged);
            // 
            // FormCOM
            // 
            this.AcceptButton = this.uiOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.uiCancel;
            this.ClientSize = new System.Drawing.Size(466, 270);
            this.ControlBox = false;
            this.Controls.Add(this.uiMBusAddressing);
            this.Controls.Add(this.uiCancel);
            this.Controls.Add(this.uiOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uiSpeed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uiPorts);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(476, 280);
            this.Name = "FormCOM";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "COM Settings";
            this.TopMost = true;
            this.uiMBusAddressing.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiMBusSecondaryAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiMBusPrimaryAddress)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox uiPorts;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox uiSpeed;
        private System.Windows.Forms.Button uiOK;
        private System.Windows.Forms.Button uiCancel;
        private System.Windows.Forms.Button uiTest;
        private System.Windows.Forms.GroupBox uiMBusAddressing;
        private System.Windows.Forms.Button uiSetAdressing;
        private System.Windows.Forms.RadioButton uiAddressingPointToPoint;
        private System.Windows.Forms.RadioButton uiAddressingSecondary;
        private System.Windows.Forms.RadioButton uiAddressingPrimary;
        private System.Windows.Forms.NumericUpDown uiMBusPrimaryAddress;
        private System.Windows.Forms.NumericUpDown uiMBusSecondaryAddress;
    }
}
