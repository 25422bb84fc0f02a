using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Drawing;
using System.Drawing.Drawing2D;

using System.IO.Ports;


using System.Windows.Forms;

namespace VELNEFENMaster
{
  partial class VELNEFENMaster
  {
    #region Members

    private System.ComponentModel.IContainer components;

    private GUIControls.InfoPageViewer _ipvRowNavigator;

    private GUIControls.RowPageViewer _rpvColumnNavigator;

    private System.Windows.Forms.SplitContainer stcColumnRowSplitter;

    private System.Windows.Forms.Splitter splitter1;

    private System.Windows.Forms.ToolStrip tspMenu;
    private System.Windows.Forms.ToolStripButton tsbExport;
    private System.Windows.Forms.ToolStripSeparator tssSeparator1;

    private System.Windows.Forms.ToolStripButton tsbMainScreen;
    private System.Windows.Forms.ToolStripSeparator tssSeparator4;
    private System.Windows.Forms.ToolStripButton tsbStartRecord;
    private System.Windows.Forms.ToolStripButton tsbStopRecord;
    private System.Windows.Forms.ToolStripButton tsbPlayRecord;
    private System.Windows.Forms.ToolStripSeparator tssSeparator5;
    private System.Windows.Forms.ToolStripButton tsbConnectionSchema;
    private System.Windows.Forms.ToolStripSeparator tssSeparator6;
    private System.Windows.Forms.ToolStripButton tsbClone;
    private System.Windows.Forms.ToolStripSeparator tssSeparator7;
    private System.Windows.Forms.ToolStripButton tsbVerification;
    private System.Windows.Forms.ToolStripSeparator tssSeparator2;
    private System.Windows.Forms.ToolStripButton tsbChangeAddress;
    private System.Windows.Forms.ToolStripSeparator tssSeparator3;

    /// <summary>
    /// This stays null while no main screen is open.
    /// </summary>
    private MainScreen _mscEditMainScreen;

    private MatrixAdministrator.PageHandler _pghPageHandler;

    /// <summary>
    /// This is null when no ini data was found, and the calibration button is hidden in that case.
    /// </summary>
    private PluginInterface.AppINI _aiiIni;

    /// <summary>
    /// Index = matrix number - 1.
    /// </summary>
    private string[] _strMartrices;

    /// <summary>
    /// This is a 0-based index into _strMartrices.
    /// </summary>
    private int _intActiveMatrixNumber;

    /// <summary>
    /// This is set by getMatrixInformation and is also refreshed when a matrix is added or deleted.
    /// </summary>
    private int _intMaxRows;

    private int _intMaxColumns;

    /// <summary>
    /// This is read on connect and decides whether the connection diagram is offered.
    /// </summary>
    private System.Version _vsnCPUFWVersion;
    #endregion Members


    #region Methods

    /// <summary>
    /// Navigator events are wired here, while page handler events are wired in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VELNEFENMaster));
      this.stcColumnRowSplitter = new System.Windows.Forms.SplitContainer();
      this._ipvRowNavigator = new GUIControls.InfoPageViewer();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this._rpvColumnNavigator = new GUIControls.RowPageViewer();
      this.tspMenu = new System.Windows.Forms.ToolStrip();
      this.tssSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbExport = new System.Windows.Forms.ToolStripButton();
      this.tssSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbChangeAddress = new System.Windows.Forms.ToolStripButton();
      this.tssSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbMainScreen = new System.Windows.Forms.ToolStripButton();
      this.tssSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbStartRecord = new System.Windows.Forms.ToolStripButton();
      this.tsbStopRecord = new System.Windows.Forms.ToolStripButton();
      this.tsbPlayRecord = new System.Windows.Forms.ToolStripButton();
      this.tssSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbConnectionSchema = new System.Windows.Forms.ToolStripButton();
      this.tssSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbClone = new System.Windows.Forms.ToolStripButton();
      this.tssSeparator7 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbVerification = new System.Windows.Forms.ToolStripButton();
      ((System.ComponentModel.ISupportInitialize)(this.stcColumnRowSplitter)).BeginInit();
      this.stcColumnRowSplitter.Panel1.SuspendLayout();
      this.stcColumnRowSplitter.Panel2.SuspendLayout();
      this.stcColumnRowSplitter.SuspendLayout();
      this.tspMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // stcColumnRowSplitter
      // 
      this.stcColumnRowSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.stcColumnRowSplitter.Location = new System.Drawing.Point(4, 36);
      this.stcColumnRowSplitter.Name = "stcColumnRowSplitter";
      // 
      // stcColumnRowSplitter.Panel1
      // 
      this.stcColumnRowSplitter.Panel1.Controls.Add(this._ipvRowNavigator);
      // 
      // stcColumnRowSplitter.Panel2
      // 
      this.stcColumnRowSplitter.Panel2.Controls.Add(this.splitter1);
      this.stcColumnRowSplitter.Panel2.Controls.Add(this._rpvColumnNavigator);
      this.stcColumnRowSplitter.Size = new System.Drawing.Size(804, 520);
      this.stcColumnRowSplitter.SplitterDistance = 129;
      this.stcColumnRowSplitter.TabIndex = 4;
      // 
      // _ipvRowNavigator
      // 
      this._ipvRowNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this._ipvRowNavigator.Location = new System.Drawing.Point(0, 0);
      this._ipvRowNavigator.Name = "_ipvRowNavigator";
      this._ipvRowNavigator.Size = new System.Drawing.Size(128, 517);
      this._ipvRowNavigator.TabIndex = 1;
      this._ipvRowNavigator.RowChanged += new GUIControls.RowChangedHandle(this._ipvRowNavigator_RowChanged);
      this._ipvRowNavigator.MatrixChanged += new GUIControls.MatrixChangedHandle(this._ipvRowNavigator_MatrixChanged);
      // 
      // splitter1
      // 
      this.splitter1.Location = new System.Drawing.Point(0, 0);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(3, 520);
      this.splitter1.TabIndex = 3;
      this.splitter1.TabStop = false;
      // 
      // _rpvColumnNavigator
      // 
      this._rpvColumnNavigator.ActiveChannel = 0;
      this._rpvColumnNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this._rpvColumnNavigator.AutoScroll = true;
      this._rpvColumnNavigator.Location = new System.Drawing.Point(0, 3);
      this._rpvColumnNavigator.Name = "_rpvColumnNavigator";
      this._rpvColumnNavigator.Size = new System.Drawing.Size(674, 514);
      this._rpvColumnNavigator.TabIndex = 2;
      this._rpvColumnNavigator.PageWrite += new GUIControls.PageWriteHandle(this._rpvColumnNavigator_PageWrite);
      this._rpvColumnNavigator.ChannelChanged += new GUIControls.ChannelChangedHandle(this._rpvColumnNavigator_ChannelChanged);
      // 
      // tspMenu
      // 
      this.tspMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssSeparator1,
            this.tsbExport,
            this.tssSeparator2,
            this.tsbChangeAddress,
            this.tssSeparator3,
            this.tsbMainScreen,
            this.tssSeparator4,
            this.tsbStartRecord,
            this.tsbStopRecord,
            this.tsbPlayRecord,
            this.tssSeparator5,
            this.tsbConnectionSchema,
            this.tssSeparator6,
            this.tsbClone,
            this.tssSeparator7,
            this.tsbVerification});
      this.tspMenu.Location = new System.Drawing.Point(0, 0);
      this.tspMenu.Name = "tspMenu";
      this.tspMenu.Size = new System.Drawing.Size(811, 33);
      this.tspMenu.TabIndex = 6;
      // 
      // tssSeparator1
      // 
      this.tssSeparator1.AutoSize = false;
      this.tssSeparator1.Name = "tssSeparator1";
      this.tssSeparator1.Size = new System.Drawing.Size(20, 33);
      // 
      // tsbExport
      // 
      this.tsbExport.AutoSize = false;
      this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbExport.Image")));
      this.tsbExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbExport.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbExport.Name = "tsbExport";
      this.tsbExport.Size = new System.Drawing.Size(30, 30);
      this.tsbExport.Click += new System.EventHandler(this.tsbExport_Click);
      // 
      // tssSeparator2
      // 
      this.tssSeparator2.AutoSize = false;
      this.tssSeparator2.Name = "tssSeparator2";
      this.tssSeparator2.Size = new System.Drawing.Size(20, 33);
      // 
      // tsbChangeAddress
      // 
      this.tsbChangeAddress.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbChangeAddress.Image = global::VELNEFENMaster.Properties.Resources.PrimaryAdr;
      this.tsbChangeAddress.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbChangeAddress.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbChangeAddress.Name = "tsbChangeAddress";
      this.tsbChangeAddress.Size = new System.Drawing.Size(29, 30);
      this.tsbChangeAddress.Text = "toolStripButton1";
      this.tsbChangeAddress.Click += new System.EventHandler(this.tsbChangeAddress_Click);
      // 
      // tssSeparator3
      // 
      this.tssSeparator3.Name = "tssSeparator3";
      this.tssSeparator3.Size = new System.Drawing.Size(6, 39);
      // 
      // tsbMainScreen
      // 
      this.tsbMainScreen.AutoSize = false;
      this.tsbMainScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbMainScreen.Image = ((System.Drawing.Image)(resources.GetObject("tsbMainScreen.Image")));
      this.tsbMainScreen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbMainScreen.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbMainScreen.Name = "tsbMainScreen";
      this.tsbMainScreen.Size = new System.Drawing.Size(30, 30);
      this.tsbMainScreen.Click += new System.EventHandler(this.tsbMainScreen_Click);
      // 
      // tssSeparator4
      // 
      this.tssSeparator4.AutoSize = false;
      this.tssSeparator4.Name = "tssSeparator4";
      this.tssSeparator4.Size = new System.Drawing.Size(20, 33);
      // 
      // tsbStartRecord
      // 
      this.tsbStartRecord.AutoSize = false;
      this.tsbStartRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbStartRecord.Image = ((System.Drawing.Image)(resources.GetObject("tsbStartRecord.Image")));
      this.tsbStartRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbStartRecord.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbStartRecord.Name = "tsbStartRecord";
      this.tsbStartRecord.Size = new System.Drawing.Size(30, 30);
      this.tsbStartRecord.Click += new System.EventHandler(this.tsbStartRecord_Click);
      // 
      // tsbStopRecord
      // 
      this.tsbStopRecord.AutoSize = false;
      this.tsbStopRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbStopRecord.Image = ((System.Drawing.Image)(resources.GetObject("tsbStopRecord.Image")));
      this.tsbStopRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbStopRecord.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbStopRecord.Name = "tsbStopRecord";
      this.tsbStopRecord.Size = new System.Drawing.Size(30, 30);
      this.tsbStopRecord.Click += new System.EventHandler(this.tsbStopRecord_Click);
      // 
      // tsbPlayRecord
      // 
      this.tsbPlayRecord.AutoSize = false;
      this.tsbPlayRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbPlayRecord.Image = ((System.Drawing.Image)(resources.GetObject("tsbPlayRecord.Image")));
      this.tsbPlayRecord.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbPlayRecord.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbPlayRecord.Name = "tsbPlayRecord";
      this.tsbPlayRecord.Size = new System.Drawing.Size(30, 30);
      this.tsbPlayRecord.Click += new System.EventHandler(this.tsbPlayRecord_Click);
      // 
      // tssSeparator5
      // 
      this.tssSeparator5.AutoSize = false;
      this.tssSeparator5.Name = "tssSeparator5";
      this.tssSeparator5.Size = new System.Drawing.Size(20, 33);
      // 
      // tsbConnectionSchema
      // 
      this.tsbConnectionSchema.AutoSize = false;
      this.tsbConnectionSchema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbConnectionSchema.Image = ((System.Drawing.Image)(resources.GetObject("tsbConnectionSchema.Image")));
      this.tsbConnectionSchema.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbConnectionSchema.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbConnectionSchema.Name = "tsbConnectionSchema";
      this.tsbConnectionSchema.Size = new System.Drawing.Size(30, 30);
      this.tsbConnectionSchema.Click += new System.EventHandler(this.tsbConnectionSchema_Click);
      // 
      // tssSeparator6
      // 
      this.tssSeparator6.AutoSize = false;
      this.tssSeparator6.Name = "tssSeparator6";
      this.tssSeparator6.Size = new System.Drawing.Size(20, 33);
      // 
      // tsbClone
      // 
      this.tsbClone.AutoSize = false;
      this.tsbClone.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbClone.Image = ((System.Drawing.Image)(resources.GetObject("tsbClone.Image")));
      this.tsbClone.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbClone.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbClone.Name = "tsbClone";
      this.tsbClone.Size = new System.Drawing.Size(30, 30);
      this.tsbClone.Click += new System.EventHandler(this.tsbClone_Click);
      // 
      // tssSeparator7
      // 
      this.tssSeparator7.AutoSize = false;
      this.tssSeparator7.Name = "tssSeparator7";
      this.tssSeparator7.Size = new System.Drawing.Size(20, 33);
      // 
      // tsbVerification
      // 
      this.tsbVerification.AutoSize = false;
      this.tsbVerification.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbVerification.Image = ((System.Drawing.Image)(resources.GetObject("tsbVerification.Image")));
      this.tsbVerification.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.tsbVerification.ImageTransparentColor = System.Drawing.Color.White;
      this.tsbVerification.Name = "tsbVerification";
      this.tsbVerification.Size = new System.Drawing.Size(30, 30);
      this.tsbVerification.Click += new System.EventHandler(this.tsbVerification_Click);
      // 
      // VELNEFENMaster
      // 
      this.AutoScroll = true;
      this.Controls.Add(this.tspMenu);
      this.Controls.Add(this.stcColumnRowSplitter);
      this.Name = "VELNEFENMaster";
      this.Size = new System.Drawing.Size(811, 559);
      this.stcColumnRowSplitter.Panel1.ResumeLayout(false);
      this.stcColumnRowSplitter.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.stcColumnRowSplitter)).EndInit();
      this.stcColumnRowSplitter.ResumeLayout(false);
      this.tspMenu.ResumeLayout(false);
      this.tspMenu.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion Methods
  }
}
