namespace SyvoVel
{
	partial class ServiceCode
	{
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceCode));
            this.uiServiceCode_Text = new System.Windows.Forms.Label();
            this.uiCode = new System.Windows.Forms.TextBox();
            this.uiOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uiServiceCode_Text
            // 
            this.uiServiceCode_Text.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.uiServiceCode_Text.Font = new System.Drawing.Font("Liberation Sans", 20F);
            this.uiServiceCode_Text.Location = new System.Drawing.Point(0, 10);
            this.uiServiceCode_Text.Name = "uiServiceCode_Text";
            this.uiServiceCode_Text.Size = new System.Drawing.Size(284, 29);
            this.uiServiceCode_Text.TabIndex = 37;
            this.uiServiceCode_Text.Text = "Service Code";
            this.uiServiceCode_Text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiCode
            // 
            this.uiCode.Font = new System.Drawing.Font("Liberation Sans", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.uiCode.Location = new System.Drawing.Point(12, 57);
            this.uiCode.MaxLength = 7;
            this.uiCode.Name = "uiCode";
            this.uiCode.Size = new System.Drawing.Size(260, 32);
            this.uiCode.TabIndex = 39;
            this.uiCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.uiCode.UseSystemPasswordChar = true;
            // 
            // uiOK
            // 
            this.uiOK.Location = new System.Drawing.Point(12, 105);
            this.uiOK.Name = "uiOK";
            this.uiOK.Size = new System.Drawing.Size(260, 41);
            this.uiOK.TabIndex = 40;
            this.uiOK.Text = "OK";
            this.uiOK.UseVisualStyleBackColor = true;
            this.uiOK.Click += new System.EventHandler(this.uiOK_Click);
            // 
            // ServiceCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 158);
            this.Controls.Add(this.uiOK);
            this.Controls.Add(this.uiCode);
            this.Controls.Add(this.uiServiceCode_Text);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "ServiceCode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Amflo MAG Basic / Smart";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label uiServiceCode_Text;
        private System.Windows.Forms.TextBox uiCode;
        private System.Windows.Forms.Button uiOK;
	}
}
