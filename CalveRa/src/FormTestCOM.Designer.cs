namespace CalveRa
{
    partial class FormTestCOM
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTestCOM));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uiSpeed = new System.Windows.Forms.Label();
            this.uiPort = new System.Windows.Forms.Label();
            this.uiMessages = new System.Windows.Forms.TextBox();
            this.uiClose = new System.Windows.Forms.Button();
            this.uiSendNKE = new System.Windows.Forms.Button();
            this.uiClear = new System.Windows.Forms.Button();
            this.uiSettings = new System.Windows.Forms.Button();
            this.uiRunProgram = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Port";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Speed";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiSpeed
            // 
            this.uiSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiSpeed.Location = new System.Drawing.Point(118, 39);
            this.uiSpeed.Name = "uiSpeed";
            this.uiSpeed.Size = new System.Drawing.Size(100, 23);
            this.uiSpeed.TabIndex = 3;
            this.uiSpeed.Text = "Speed";
            this.uiSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiPort
            // 
            this.uiPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiPort.Location = new System.Drawing.Point(118, 9);
            this.uiPort.Name = "uiPort";
            this.uiPort.Size = new System.Drawing.Size(100, 23);
            this.uiPort.TabIndex = 2;
            this.uiPort.Text = "Port";
            this.uiPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiMessages
            // 
            this.uiMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiMessages.BackColor = System.Drawing.Color.RoyalBlue;
            this.uiMessages.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiMessages.ForeColor = System.Drawing.Color.White;
            this.uiMessages.Location = new System.Drawing.Point(2, 71);
            this.uiMessages.Multiline = true;
            this.uiMessages.Name = "uiMessages";
            this.uiMessages.ReadOnly = true;
            this.uiMessages.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.uiMessages.Size = new System.Drawing.Size(781, 490);
            this.uiMessages.TabIndex = 4;
            this.uiMessages.WordWrap = false;
            // 
            // uiClose
            // 
            this.uiClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiClose.Location = new System.Drawing.Point(697, 39);
            this.uiClose.Name = "uiClose";
            this.uiClose.Size = new System.Drawing.Size(75, 23);
            this.uiClose.TabIndex = 5;
            this.uiClose.Text = "Exit";
            this.uiClose.UseVisualStyleBackColor = true;
            this.uiClose.Click += new System.EventHandler(this.uiClose_Click);
            // 
            // uiSendNKE
            // 
            this.uiSendNKE.Location = new System.Drawing.Point(363, 39);
            this.uiSendNKE.Name = "uiSendNKE";
            this.uiSendNKE.Size = new System.Drawing.Size(75, 23);
            this.uiSendNKE.TabIndex = 6;
            this.uiSendNKE.Text = "Send NKE";
            this.uiSendNKE.UseVisualStyleBackColor = true;
            this.uiSendNKE.Click += new System.EventHandler(this.uiSendNKE_Click);
            // 
            // uiClear
            // 
            this.uiClear.Location = new System.Drawing.Point(363, 10);
            this.uiClear.Name = "uiClear";
            this.uiClear.Size = new System.Drawing.Size(75, 23);
            this.uiClear.TabIndex = 7;
            this.uiClear.Text = "Clear";
            this.uiClear.UseVisualStyleBackColor = true;
            this.uiClear.Click += new System.EventHandler(this.uiClear_Click);
            // 
            // uiSettings
            // 
            this.uiSettings.Location = new System.Drawing.Point(224, 39);
            this.uiSettings.Name = "uiSettings";
            this.uiSettings.Size = new System.Drawing.Size(75, 23);
            this.uiSettings.TabIndex = 8;
            this.uiSettings.Text = "Settings";
            this.uiSettings.UseVisualStyleBackColor = true;
            this.uiSettings.Click += new System.EventHandler(this.uiSettings_Click);
            // 
            // uiRunProgram
            // 
            this.uiRunProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiRunProgram.Location = new System.Drawing.Point(697, 9);
            this.uiRunProgram.Name = "uiRunProgram";
            this.uiRunProgram.Size = new System.Drawing.Size(75, 23);
            this.uiRunProgram.TabIndex = 9;
            this.uiRunProgram.Text = "Run Program";
            this.uiRunProgram.UseVisualStyleBackColor = true;
            this.uiRunProgram.Click += new System.EventHandler(this.uiRunProgram_Click);
            // 
            // FormTestCOM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.uiRunProgram);
            this.Controls.Add(this.uiSettings);
            this.Controls.Add(this.uiClear);
            this.Controls.Add(this.uiSendNKE);
            this.Controls.Add(this.uiClose);
            this.Controls.Add(this.uiMessages);
            this.Controls.Add(this.uiSpeed);
            this.Controls.Add(this.uiPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 200);
            this.Name = "FormTestCOM";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Test Communication";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label uiSpeed;
        private System.Windows.Forms.Label uiPort;
        private System.Windows.Forms.TextBox uiMessages;
        private System.Windows.Forms.Button uiClose;
        private System.Windows.Forms.Button uiSendNKE;
        private System.Windows.Forms.Button uiClear;
        private System.Windows.Forms.Button uiSettings;
        private System.Windows.Forms.Button uiRunProgram;
    }
}
