namespace VELNEFENMaster
{
	partial class MainScreen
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
			this.btnReload = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.tbcMainScreen = new System.Windows.Forms.TabControl();
			this.tbpMainScreen1 = new System.Windows.Forms.TabPage();
			this.tbpMainScreen2 = new System.Windows.Forms.TabPage();
			this.tbpMainScreen3 = new System.Windows.Forms.TabPage();
			this.tbpMainScreen4 = new System.Windows.Forms.TabPage();
			this.tbcMainScreen.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnReload
			// 
			this.btnReload.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnReload.Location = new System.Drawing.Point(264, 191);
			this.btnReload.Name = "btnReload";
			this.btnReload.Size = new System.Drawing.Size(90, 23);
			this.btnReload.TabIndex = 1;
			this.btnReload.Text = "btnReload";
			this.btnReload.UseVisualStyleBackColor = true;
			this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.Location = new System.Drawing.Point(12, 191);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.Enabled = false;
			this.btnSave.Location = new System.Drawing.Point(510, 191);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(90, 23);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "btnSave";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// tbcMainScreen
			// 
			this.tbcMainScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbcMainScreen.Controls.Add(this.tbpMainScreen1);
			this.tbcMainScreen.Controls.Add(this.tbpMainScreen2);
			this.tbcMainScreen.Controls.Add(this.tbpMainScreen3);
			this.tbcMainScreen.Controls.Add(this.tbpMainScreen4);
			this.tbcMainScreen.Location = new System.Drawing.Point(12, 7);
			this.tbcMainScreen.Name = "tbcMainScreen";
			this.tbcMainScreen.SelectedIndex = 0;
			this.tbcMainScreen.Size = new System.Drawing.Size(588, 172);
			this.tbcMainScreen.TabIndex = 7;
			// 
			// tbpMainScreen1
			// 
			this.tbpMainScreen1.Location = new System.Drawing.Point(4, 22);
			this.tbpMainScreen1.Name = "tbpMainScreen1";
			this.tbpMainScreen1.Padding = new System.Windows.Forms.Padding(3);
			this.tbpMainScreen1.Size = new System.Drawing.Size(580, 146);
			this.tbpMainScreen1.TabIndex = 0;
			this.tbpMainScreen1.Text = "1";
			this.tbpMainScreen1.UseVisualStyleBackColor = true;
			// 
			// tbpMainScreen2
			// 
			this.tbpMainScreen2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbpMainScreen2.Location = new System.Drawing.Point(4, 22);
			this.tbpMainScreen2.Name = "tbpMainScreen2";
			this.tbpMainScreen2.Padding = new System.Windows.Forms.Padding(3);
			this.tbpMainScreen2.Size = new System.Drawing.Size(580, 142);
			this.tbpMainScreen2.TabIndex = 1;
			this.tbpMainScreen2.Text = "2";
			this.tbpMainScreen2.UseVisualStyleBackColor = true;
			// 
			// tbpMainScreen3
			// 
			this.tbpMainScreen3.Location = new System.Drawing.Point(4, 22);
			this.tbpMainScreen3.Name = "tbpMainScreen3";
			this.tbpMainScreen3.Size = new System.Drawing.Size(580, 142);
			this.tbpMainScreen3.TabIndex = 2;
			this.tbpMainScreen3.Text = "3";
			this.tbpMainScreen3.UseVisualStyleBackColor = true;
			// 
			// tbpMainScreen4
			// 
			this.tbpMainScreen4.Location = new System.Drawing.Point(4, 22);
			this.tbpMainScreen4.Name = "tbpMainScreen4";
			this.tbpMainScreen4.Size = new System.Drawing.Size(580, 142);
			this.tbpMainScreen4.TabIndex = 3;
			this.tbpMainScreen4.Text = "4";
			this.tbpMainScreen4.UseVisualStyleBackColor = true;
			// 
			// MainScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(612, 226);
			this.Controls.Add(this.tbcMainScreen);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnReload);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(620, 250);
			this.Name = "MainScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MainScreen";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainScreen_FormClosing);
			this.tbcMainScreen.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button btnReload;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.TabControl tbcMainScreen;
		private System.Windows.Forms.TabPage tbpMainScreen1;
		private System.Windows.Forms.TabPage tbpMainScreen2;
		private System.Windows.Forms.TabPage tbpMainScreen3;
		private System.Windows.Forms.TabPage tbpMainScreen4;
	}
}
