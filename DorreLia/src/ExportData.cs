/*
 * Shows a dialog for choosing the separator character used when exporting data. It offers comma,
 * tab or semicolon, or a single character typed into uiChar, and uiSeparator previews the current
 * choice. The constructor selects semicolon by default and sets the title and the radio-button
 * captions from the strings passed in. OK_Click writes the chosen character into the public
 * Separator field, sets DialogResult to OK and closes the form. Callers read Separator after the
 * dialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DorreLia
{
	/// <summary>
	/// Dialog zum Exportieren von Parameterdaten (Spalten und Zeilen)
	/// </summary>
	public class ExportData : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton uiComma;
		private System.Windows.Forms.RadioButton uiTabulator;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.RadioButton uiSemicolon;
		/// <summary>
		/// uiChar holds the custom character and is enabled only while uiSeparatorChar is selected.
		/// uiSeparator is the label that shows the preview.
		/// </summary>
		private System.Windows.Forms.TextBox uiChar;
		private System.Windows.Forms.Label uiSeparator;
		private System.Windows.Forms.RadioButton uiSeparatorChar;

		/// <summary>
		/// Erfassung des ausgewählten Datentrennzeichens.
		/// </summary>
		public char Separator = ';';
		
		
		/// <summary>
		/// Erstueller für die Dialog.
		/// </summary>
		public ExportData(string title, string comma, string tab, string semicolon, string separatorChar)
		{
			InitializeComponent();
			// The CheckedChanged handlers are already attached by InitializeComponent. Selecting
			// semicolon here therefore also runs uiSemicolon_CheckedChanged, which sets the
			// preview and disables uiChar.
			uiSemicolon.Checked = true;
			uiChar.Enabled = false;
			uiChar.Text = "";

			this.Text = title;
			uiComma.Text = comma;
			uiTabulator.Text = tab;
			uiSemicolon.Text = semicolon;
			uiSeparatorChar.Text = separatorChar;
		}
		
		private void uiComma_CheckedChanged(object sender, System.EventArgs e)
		{
			uiSeparator.Text = ",";
			uiChar.MaxLength = 1;
			uiChar.Enabled = false;
		}

		private void uiTabulator_CheckedChanged(object sender, System.EventArgs e)
		{
			uiChar.MaxLength = 3;
			uiSeparator.Text = "TAB";
			uiChar.Enabled = false;
		}

		private void uiSemicolon_CheckedChanged(object sender, System.EventArgs e)
		{
			uiSeparator.Text = ";";
			uiChar.MaxLength = 1;
			uiChar.Enabled = false;
		}

		private void uiChar_TextChanged(object sender, System.EventArgs e)
		{
			// Cuts the text down to its first character if it gets longer, for example through a
			// paste.
			if (1 < uiChar.Text.Length)
			{
				uiChar.Text = uiChar.Text.Substring(0, 1);
			}
			uiSeparator.Text = uiChar.Text;
			uiChar.MaxLength = 1;
		}

		private void uiSeparatorChar_CheckedChanged(object sender, System.EventArgs e)
		{
			uiChar.Enabled = true;
			// Until a character is typed, the preview shows ";", the same fallback that OK_Click
			// uses.
			uiSeparator.Text = (0 < uiChar.Text.Length) ? uiChar.Text : ";";
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			if (uiComma.Checked)
			{
				Separator = ',';
			}
			else if (uiTabulator.Checked)
			{
				Separator = '\t';
			}
			else if (uiSemicolon.Checked)
			{
				Separator = ';';
			}
			else if (uiSeparatorChar.Checked)
			{
				// If the custom box is empty, the separator falls back to ';'.
				Separator = (0 < uiChar.Text.Length) ? uiChar.Text[0] : ';';
			}

			// Separator is written only here. If the form is closed any other way, the field keeps
			// its earlier value.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Freigabe aller verwendeten Ressourcen
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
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
      this.uiChar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
      this.uiSeparator.Font = new System.Drawing.Font("Arial Black", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
		#endregion
	}
}
