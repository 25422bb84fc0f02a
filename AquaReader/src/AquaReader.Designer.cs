using System;
using System.Windows.Forms;
using PluginInterface;
using System.Collections.Generic;

namespace AquaReader
{
	public partial class AquaReader : PluginControl
	{
		#region InitializeComponent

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AquaReader));
			this.tosToolStrip = new System.Windows.Forms.ToolStrip();
			this.tsbExport = new System.Windows.Forms.ToolStripButton();
			this.tsbChangePrim = new System.Windows.Forms.ToolStripButton();
			this.tsbChangeBaudrate = new System.Windows.Forms.ToolStripButton();
			this.tsbChangePWD = new System.Windows.Forms.ToolStripButton();
			this.tsbResetDevice = new System.Windows.Forms.ToolStripButton();
			this.tsbCamera1 = new System.Windows.Forms.ToolStripButton();
			this.tsbCamera2 = new System.Windows.Forms.ToolStripButton();
			this.btnSave = new System.Windows.Forms.Button();
			this.spcDetailSplitter = new System.Windows.Forms.SplitContainer();
			this.tbcProtocol = new System.Windows.Forms.TabControl();
			this.tbpStandard = new System.Windows.Forms.TabPage();
			this.cbxMedium = new System.Windows.Forms.ComboBox();
			this.lblMedium = new System.Windows.Forms.Label();
			this.tbpService = new System.Windows.Forms.TabPage();
			this.spcMainSplitter = new System.Windows.Forms.SplitContainer();
			this.tosToolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spcDetailSplitter)).BeginInit();
			this.spcDetailSplitter.Panel1.SuspendLayout();
			this.spcDetailSplitter.Panel2.SuspendLayout();
			this.spcDetailSplitter.SuspendLayout();
			this.tbcProtocol.SuspendLayout();
			this.tbpStandard.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spcMainSplitter)).BeginInit();
			this.spcMainSplitter.Panel1.SuspendLayout();
			this.spcMainSplitter.SuspendLayout();
			this.SuspendLayout();
			// 
			// tosToolStrip
			// 
			this.tosToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbExport,
            this.tsbChangePrim,
            this.tsbChangeBaudrate,
            this.tsbChangePWD,
            this.tsbResetDevice,
            this.tsbCamera1,
            this.tsbCamera2});
			this.tosToolStrip.Location = new System.Drawing.Point(0, 0);
			this.tosToolStrip.Name = "tosToolStrip";
			this.tosToolStrip.Size = new System.Drawing.Size(667, 39);
			this.tosToolStrip.TabIndex = 14;
			this.tosToolStrip.Text = "tosToolStrip";
			// 
			// tsbExport
			// 
			this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbExport.Image")));
			this.tsbExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbExport.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbExport.Name = "tsbExport";
			this.tsbExport.Size = new System.Drawing.Size(29, 36);
			this.tsbExport.Text = "tsbExport";
			this.tsbExport.ToolTipText = "tsbExport";
			this.tsbExport.Click += new System.EventHandler(this.tsbExport_Click);
			// 
			// tsbChangePrim
			// 
			this.tsbChangePrim.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbChangePrim.Image = global::AquaReader.Properties.Resources.PrimaryAdr;
			this.tsbChangePrim.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbChangePrim.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbChangePrim.Name = "tsbChangePrim";
			this.tsbChangePrim.Size = new System.Drawing.Size(29, 36);
			this.tsbChangePrim.Text = "tsbChangePrim";
			this.tsbChangePrim.Click += new System.EventHandler(this.tsbChangePrim_Click);
			// 
			// tsbChangeBaudrate
			// 
			this.tsbChangeBaudrate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbChangeBaudrate.Image = ((System.Drawing.Image)(resources.GetObject("tsbChangeBaudrate.Image")));
			this.tsbChangeBaudrate.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbChangeBaudrate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbChangeBaudrate.Name = "tsbChangeBaudrate";
			this.tsbChangeBaudrate.Size = new System.Drawing.Size(34, 36);
			this.tsbChangeBaudrate.Text = "tsbChangeBaudrate";
			this.tsbChangeBaudrate.Click += new System.EventHandler(this.tsbChangeBaudrate_Click);
			// 
			// tsbChangePWD
			// 
			this.tsbChangePWD.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbChangePWD.Image = ((System.Drawing.Image)(resources.GetObject("tsbChangePWD.Image")));
			this.tsbChangePWD.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbChangePWD.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbChangePWD.Name = "tsbChangePWD";
			this.tsbChangePWD.Size = new System.Drawing.Size(36, 36);
			this.tsbChangePWD.Text = "tsbChangePWD";
			this.tsbChangePWD.Click += new System.EventHandler(this.tsbChangePWD_Click);
			// 
			// tsbResetDevice
			// 
			this.tsbResetDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbResetDevice.Image = ((System.Drawing.Image)(resources.GetObject("tsbResetDevice.Image")));
			this.tsbResetDevice.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbResetDevice.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbResetDevice.Name = "tsbResetDevice";
			this.tsbResetDevice.Size = new System.Drawing.Size(34, 36);
			this.tsbResetDevice.Text = "tsbResetDevice";
			this.tsbResetDevice.Click += new System.EventHandler(this.tsbResetDevice_Click);
			// 
			// tsbCamera1
			// 
			this.tsbCamera1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCamera1.Image = ((System.Drawing.Image)(resources.GetObject("tsbCamera1.Image")));
			this.tsbCamera1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbCamera1.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbCamera1.Name = "tsbCamera1";
			this.tsbCamera1.Size = new System.Drawing.Size(34, 36);
			this.tsbCamera1.Text = "tsbCamera1";
			this.tsbCamera1.Click += new System.EventHandler(this.tsbCamera1_Click);
			// 
			// tsbCamera2
			// 
			this.tsbCamera2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCamera2.Image = ((System.Drawing.Image)(resources.GetObject("tsbCamera2.Image")));
			this.tsbCamera2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbCamera2.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbCamera2.Name = "tsbCamera2";
			this.tsbCamera2.Size = new System.Drawing.Size(34, 36);
			this.tsbCamera2.Text = "tsbCamera2";
			this.tsbCamera2.Click += new System.EventHandler(this.tsbCamera2_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnSave.Location = new System.Drawing.Point(3, 286);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 15;
			this.btnSave.Text = "btnSave";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// spcDetailSplitter
			// 
			this.spcDetailSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spcDetailSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.spcDetailSplitter.Location = new System.Drawing.Point(0, 0);
			this.spcDetailSplitter.Name = "spcDetailSplitter";
			// 
			// spcDetailSplitter.Panel1
			// 
			this.spcDetailSplitter.Panel1.Controls.Add(this.tbcProtocol);
			// 
			// spcDetailSplitter.Panel2
			// 
			this.spcDetailSplitter.Panel2.Controls.Add(this.btnSave);
			this.spcDetailSplitter.Size = new System.Drawing.Size(667, 312);
			this.spcDetailSplitter.SplitterDistance = 540;
			this.spcDetailSplitter.TabIndex = 16;
			// 
			// tbcProtocol
			// 
			this.tbcProtocol.Controls.Add(this.tbpStandard);
			this.tbcProtocol.Controls.Add(this.tbpService);
			this.tbcProtocol.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbcProtocol.Location = new System.Drawing.Point(0, 0);
			this.tbcProtocol.Name = "tbcProtocol";
			this.tbcProtocol.SelectedIndex = 0;
			this.tbcProtocol.Size = new System.Drawing.Size(540, 312);
			this.tbcProtocol.TabIndex = 2;
			this.tbcProtocol.SelectedIndexChanged += new System.EventHandler(this.tbcProtocol_SelectedIndexChanged);
			// 
			// tbpStandard
			// 
			this.tbpStandard.BackColor = System.Drawing.SystemColors.Control;
			this.tbpStandard.Controls.Add(this.cbxMedium);
			this.tbpStandard.Controls.Add(this.lblMedium);
			this.tbpStandard.Location = new System.Drawing.Point(4, 22);
			this.tbpStandard.Name = "tbpStandard";
			this.tbpStandard.Padding = new System.Windows.Forms.Padding(3);
			this.tbpStandard.Size = new System.Drawing.Size(532, 286);
			this.tbpStandard.TabIndex = 0;
			this.tbpStandard.Text = "tbpStandard";
			// 
			// cbxMedium
			// 
			this.cbxMedium.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxMedium.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxMedium.FormattingEnabled = true;
			this.cbxMedium.Location = new System.Drawing.Point(273, 6);
			this.cbxMedium.Name = "cbxMedium";
			this.cbxMedium.Size = new System.Drawing.Size(105, 21);
			this.cbxMedium.TabIndex = 0;
			// 
			// lblMedium
			// 
			this.lblMedium.AutoSize = true;
			this.lblMedium.Location = new System.Drawing.Point(11, 9);
			this.lblMedium.Name = "lblMedium";
			this.lblMedium.Size = new System.Drawing.Size(54, 13);
			this.lblMedium.TabIndex = 1;
			this.lblMedium.Text = "lblMedium";
			// 
			// tbpService
			// 
			this.tbpService.BackColor = System.Drawing.SystemColors.Control;
			this.tbpService.Location = new System.Drawing.Point(4, 22);
			this.tbpService.Name = "tbpService";
			this.tbpService.Padding = new System.Windows.Forms.Padding(3);
			this.tbpService.Size = new System.Drawing.Size(532, 286);
			this.tbpService.TabIndex = 1;
			this.tbpService.Text = "tbpService";
			// 
			// spcMainSplitter
			// 
			this.spcMainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spcMainSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.spcMainSplitter.Location = new System.Drawing.Point(0, 39);
			this.spcMainSplitter.Name = "spcMainSplitter";
			this.spcMainSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// spcMainSplitter.Panel1
			// 
			this.spcMainSplitter.Panel1.Controls.Add(this.spcDetailSplitter);
			this.spcMainSplitter.Size = new System.Drawing.Size(667, 439);
			this.spcMainSplitter.SplitterDistance = 312;
			this.spcMainSplitter.TabIndex = 17;
			// 
			// AquaReader
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.spcMainSplitter);
			this.Controls.Add(this.tosToolStrip);
			this.Name = "AquaReader";
			this.Size = new System.Drawing.Size(667, 478);
			this.tosToolStrip.ResumeLayout(false);
			this.tosToolStrip.PerformLayout();
			this.spcDetailSplitter.Panel1.ResumeLayout(false);
			this.spcDetailSplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spcDetailSplitter)).EndInit();
			this.spcDetailSplitter.ResumeLayout(false);
			this.tbcProtocol.ResumeLayout(false);
			this.tbpStandard.ResumeLayout(false);
			this.tbpStandard.PerformLayout();
			this.spcMainSplitter.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spcMainSplitter)).EndInit();
			this.spcMainSplitter.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private ToolStrip tosToolStrip;
		private ToolStripButton tsbChangePWD;
		private ToolStripButton tsbChangePrim;
		private ToolStripButton tsbChangeBaudrate;
		private ToolStripButton tsbCamera1;
		private ToolStripButton tsbCamera2;
		private Button btnSave;
		private SplitContainer spcDetailSplitter;
		private SplitContainer spcMainSplitter;
		private ToolStripButton tsbResetDevice;
        private ComboBox cbxMedium;
        private Label lblMedium;
        private TabControl tbcProtocol;
        private TabPage tbpStandard;
        private TabPage tbpService;

		#endregion
		private ToolStripButton tsbExport;
	}
}
