namespace SyvoVel
{
    partial class ExportData
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.uiComma = new System.Windows.Forms.RadioButton();
            this.uiTabulator = new System.Windows.Forms.RadioButton();
            this.OK = new System.Windows.Forms.Button();
            this.uiSemicolon = new System.Windows.Forms.RadioButton();
            this.uiChar = new System.Windows.Forms.TextBox();
            this.uiSeparator = new System.Windows.Forms.Label();
            this.uiSeparatorChar = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // uiComma
            // 
            this.uiComma.AutoSize = true;
            this.uiComma.Location = new System.Drawing.Point(109, 12);
            this.uiComma.Name = "uiComma";
            this.uiComma.Size = new System.Drawing.Size(60, 17);
            this.uiComma.TabIndex = 0;
            this.uiComma.TabStop = true;
            this.uiComma.Text = "Komma";
            this.uiComma.UseVisualStyleBackColor = true;
            this.uiComma.CheckedChanged += new System.EventHandler(this.uiComma_CheckedChanged);
            // 
            // uiTabulator
            // 
            this.uiTabulator.AutoSize = true;
            this.uiTabulator.Location = new System.Drawing.Point(109, 36);
            this.uiTabulator.Name = "uiTabulator";
            this.uiTabulator.Size = new System.Drawing.Size(70, 17);
            this.uiTabulator.TabIndex = 1;
            this.uiTabulator.TabStop = true;
            this.uiTabulator.Text = "Tabulator";
            this.uiTabulator.UseVisualStyleBackColor = true;
            this.uiTabulator.CheckedChanged += new System.EventHandler(this.uiTabulator_CheckedChanged);
            // 
            // OK
            // 
            this.OK.Location = new System.Drawing.Point(96, 153);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(100, 23);
            this.OK.TabIndex = 2;
            this.OK.Text = "OK";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // uiSemicolon
            // 
            this.uiSemicolon.AutoSize = true;
            this.uiSemicolon.Location = new System.Drawing.Point(109, 59);
            this.uiSemicolon.Name = "uiSemicolon";
            this.uiSemicolon.Size = new System.Drawing.Size(74, 17);
            this.uiSemicolon.TabIndex = 3;
            this.uiSemicolon.TabStop = true;
            this.uiSemicolon.Text = "Semikolon";
            this.uiSemicolon.UseVisualStyleBackColor = true;
            this.uiSemicolon.CheckedChanged += new System.EventHandler(this.uiSemicolon_CheckedChanged);
            // 
            // uiChar
            // 
            this.uiChar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.uiChar.Location = new System.Drawing.Point(215, 81);
            this.uiChar.MaxLength = 1;
            this.uiChar.Name = "uiChar";
            this.uiChar.Size = new System.Drawing.Size(30, 20);
            this.uiChar.TabIndex = 4;
            this.uiChar.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.uiChar.TextChanged += new System.EventHandler(this.uiChar_TextChanged);
            // 
            // uiSeparator
            // 
            this.uiSeparator.Font = new System.Drawing.Font("Arial Black", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.uiSeparator.Location = new System.Drawing.Point(116, 113);
            this.uiSeparator.Name = "uiSeparator";
            this.uiSeparator.Size = new System.Drawing.Size(60, 25);
            this.uiSeparator.TabIndex = 5;
            this.uiSeparator.Text = ";";
            this.uiSeparator.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // uiSeparatorChar
            // 
            this.uiSeparatorChar.AutoSize = true;
            this.uiSeparatorChar.Location = new System.Drawing.Point(109, 82);
            this.uiSeparatorChar.Name = "uiSeparatorChar";
            this.uiSeparatorChar.Size = new System.Drawing.Size(64, 17);
            this.uiSeparatorChar.TabIndex = 6;
            this.uiSeparatorChar.TabStop = true;
            this.uiSeparatorChar.Text = "Zeichen";
            this.uiSeparatorChar.UseVisualStyleBackColor = true;
            this.uiSeparatorChar.CheckedChanged += new System.EventHandler(this.uiSeparatorChar_CheckedChanged);
            // 
            // ExportData
            // 
            this.AcceptButton = this.OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 185);
            this.Controls.Add(this.uiSeparatorChar);
            this.Controls.Add(this.uiSeparator);
            this.Controls.Add(this.uiChar);
            this.Controls.Add(this.uiSemicolon);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.uiTabulator);
            this.Controls.Add(this.uiComma);
            this.Name = "ExportData";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export - Daten Trennzeichen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton uiComma;
        private System.Windows.Forms.RadioButton uiTabulator;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.RadioButton uiSemicolon;
        private System.Windows.Forms.TextBox uiChar;
        private System.Windows.Forms.Label uiSeparator;
        private System.Windows.Forms.RadioButton uiSeparatorChar;
    }
}
