namespace DataExportCSV
{
    partial class DataExportCSV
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

        private void InitializeComponent()
        {
            this.lblSeparator = new System.Windows.Forms.Label();
            this.cmbSeparator = new System.Windows.Forms.ComboBox();
            this.lblFormatting = new System.Windows.Forms.Label();
            this.rdbRowBased = new System.Windows.Forms.RadioButton();
            this.rdbLogger = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // lblSeparator
            // 
            this.lblSeparator.AutoSize = true;
            this.lblSeparator.Location = new System.Drawing.Point(3, 6);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(63, 13);
            this.lblSeparator.TabIndex = 0;
            this.lblSeparator.Text = "lblSeparator";
            // 
            // cmbSeparator
            // 
            this.cmbSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSeparator.FormattingEnabled = true;
            this.cmbSeparator.Items.AddRange(new object[] {
            ";",
            "TAB"});
            this.cmbSeparator.Location = new System.Drawing.Point(142, 3);
            this.cmbSeparator.Name = "cmbSeparator";
            this.cmbSeparator.Size = new System.Drawing.Size(92, 21);
            this.cmbSeparator.TabIndex = 2;
            // 
            // lblFormatting
            // 
            this.lblFormatting.AutoSize = true;
            this.lblFormatting.Location = new System.Drawing.Point(3, 32);
            this.lblFormatting.Name = "lblFormat";
            this.lblFormatting.Size = new System.Drawing.Size(49, 13);
            this.lblFormatting.TabIndex = 3;
            this.lblFormatting.Text = "lblFormat";
            // 
            // rdbRowBased
            // 
            this.rdbRowBased.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdbRowBased.AutoSize = true;
            this.rdbRowBased.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdbRowBased.Checked = true;
            this.rdbRowBased.Location = new System.Drawing.Point(142, 30);
            this.rdbRowBased.Name = "rdbRowBased";
            this.rdbRowBased.Size = new System.Drawing.Size(92, 17);
            this.rdbRowBased.TabIndex = 4;
            this.rdbRowBased.TabStop = true;
            this.rdbRowBased.Text = "rdbRowBased";
            this.rdbRowBased.UseVisualStyleBackColor = true;
            // 
            // rdbLogger
            // 
            this.rdbLogger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdbLogger.AutoSize = true;
            this.rdbLogger.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdbLogger.Location = new System.Drawing.Point(161, 53);
            this.rdbLogger.Name = "rdbLogger";
            this.rdbLogger.Size = new System.Drawing.Size(73, 17);
            this.rdbLogger.TabIndex = 5;
            this.rdbLogger.Text = "rdbLogger";
            this.rdbLogger.UseVisualStyleBackColor = true;
            // 
            // DataExportCSV
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.rdbLogger);
            this.Controls.Add(this.rdbRowBased);
            this.Controls.Add(this.lblFormatting);
            this.Controls.Add(this.cmbSeparator);
            this.Controls.Add(this.lblSeparator);
            this.Name = "DataExportCSV";
            this.Size = new System.Drawing.Size(237, 81);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblSeparator;
        private System.Windows.Forms.ComboBox cmbSeparator;
        private System.Windows.Forms.Label lblFormatting;
        private System.Windows.Forms.RadioButton rdbRowBased;
        private System.Windows.Forms.RadioButton rdbLogger;
    }
}
