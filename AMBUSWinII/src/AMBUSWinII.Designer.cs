using System;
using System.Drawing;
using DeviceDriver;
using Device;
using AMBUSWinIILanguage;
using System.Windows.Forms;

namespace AMBUSWinII
{
    partial class AMBUSWinII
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AMBUSWinII));
            this.uiLoadedDevice = new System.Windows.Forms.Panel();
            this.uiMenu = new System.Windows.Forms.MainMenu(this.components);
            this.uiSplitters = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.uiSearch = new Device.SearchControl();
            this.Search = new System.Windows.Forms.Button();
            this.uiDeviceList = new Device.DeviceListCtrl();
            this.uiDeviceDrivers = new DeviceDriver.DeviceDriverCtrl();
            this.uiMainSplitter = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.uiSplitters)).BeginInit();
            this.uiSplitters.Panel1.SuspendLayout();
            this.uiSplitters.Panel2.SuspendLayout();
            this.uiSplitters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiLoadedDevice
            // 
            this.uiLoadedDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiLoadedDevice.AutoScroll = true;
            this.uiLoadedDevice.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.uiLoadedDevice.BackColor = System.Drawing.SystemColors.Control;
            this.uiLoadedDevice.BackgroundImage = global::AMBUSWinII.Properties.Resources.ParamWin;
            this.uiLoadedDevice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.uiLoadedDevice.Location = new System.Drawing.Point(3, 3);
            this.uiLoadedDevice.Name = "uiLoadedDevice";
            this.uiLoadedDevice.Size = new System.Drawing.Size(557, 532);
            this.uiLoadedDevice.TabIndex = 0;
            // 
            // uiSplitters
            // 
            this.uiSplitters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.uiSplitters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiSplitters.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uiSplitters.Location = new System.Drawing.Point(0, 0);
            this.uiSplitters.Name = "uiSplitters";
            // 
            // uiSplitters.Panel1
            // 
            this.uiSplitters.Panel1.Controls.Add(this.splitContainer1);
            // 
            // uiSplitters.Panel2
            // 
            this.uiSplitters.Panel2.Controls.Add(this.uiMainSplitter);
            this.uiSplitters.Panel2.Controls.Add(this.uiLoadedDevice);
            this.uiSplitters.Size = new System.Drawing.Size(907, 542);
            this.uiSplitters.SplitterDistance = 336;
            this.uiSplitters.TabIndex = 12;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.uiSearch);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.Search);
            this.splitContainer1.Panel2.Controls.Add(this.uiDeviceList);
            this.splitContainer1.Panel2.Controls.Add(this.uiDeviceDrivers);
            this.splitContainer1.Size = new System.Drawing.Size(332, 538);
            this.splitContainer1.SplitterDistance = 189;
            this.splitContainer1.TabIndex = 13;
            // 
            // uiSearch
            // 
            this.uiSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiSearch.Location = new System.Drawing.Point(0, 0);
            this.uiSearch.Name = "uiSearch";
            this.uiSearch.Settings = null;
            this.uiSearch.Size = new System.Drawing.Size(332, 189);
            this.uiSearch.TabIndex = 0;
            // 
            // Search
            // 
            this.Search.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Search.Location = new System.Drawing.Point(3, 3);
            this.Search.Name = "Search";
            this.Search.Size = new System.Drawing.Size(324, 23);
            this.Search.TabIndex = 12;
            this.Search.Text = "btnSearch";
            this.Search.UseVisualStyleBackColor = true;
            this.Search.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // uiDeviceList
            // 
            this.uiDeviceList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiDeviceList.Devices = null;
            this.uiDeviceList.Location = new System.Drawing.Point(7, 58);
            this.uiDeviceList.Name = "uiDeviceList";
            this.uiDeviceList.Size = new System.Drawing.Size(320, 284);
            this.uiDeviceList.TabIndex = 7;
            // 
            // uiDeviceDrivers
            // 
            this.uiDeviceDrivers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiDeviceDrivers.Location = new System.Drawing.Point(7, 32);
            this.uiDeviceDrivers.Name = "uiDeviceDrivers";
            this.uiDeviceDrivers.Size = new System.Drawing.Size(320, 20);
            this.uiDeviceDrivers.State = DeviceDriver.DeviceDriverInfoState.NOT_CONNECTED;
            this.uiDeviceDrivers.TabIndex = 11;
            this.uiDeviceDrivers.TabStop = false;
            // 
            // uiMainSplitter
            // 
            this.uiMainSplitter.BackColor = System.Drawing.SystemColors.Control;
            this.uiMainSplitter.Location = new System.Drawing.Point(0, 0);
            this.uiMainSplitter.Name = "uiMainSplitter";
            this.uiMainSplitter.Size = new System.Drawing.Size(3, 538);
            this.uiMainSplitter.TabIndex = 0;
            this.uiMainSplitter.TabStop = false;
            // 
            // AMBUSWinII
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(907, 542);
            this.Controls.Add(this.uiSplitters);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.uiMenu;
            this.Name = "AMBUSWinII";
            this.Text = "ParamWin";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.AMBUSWin_Closing);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AMBUSWinII_FormClosing);
            this.uiSplitters.Panel1.ResumeLayout(false);
            this.uiSplitters.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiSplitters)).EndInit();
            this.uiSplitters.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel uiLoadedDevice;       
        private MainMenu uiMenu;
        private DeviceDriverCtrl uiDeviceDrivers;
        private SplitContainer uiSplitters;
        private Splitter uiMainSplitter;
        private Button Search;
        private DeviceListCtrl uiDeviceList;
        private SearchControl uiSearch;
        private SplitContainer splitContainer1;
    }
}
