using System;
using System.Windows.Forms;
using PluginInterface;
using Dradatia.Utilities;
using EvvoVia.languages;
using EvvoVia.Properties;

namespace EvvoVia
{
	partial class EvvoViaControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			uiToolStrip = new System.Windows.Forms.ToolStrip();
			btnSetPrimAddr = new System.Windows.Forms.ToolStripButton();
			btnSetService = new System.Windows.Forms.ToolStripButton();
			btnExport = new System.Windows.Forms.ToolStripButton();
			statusStrip = new System.Windows.Forms.StatusStrip();
			toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			tabControl = new System.Windows.Forms.TabControl();
			tabInfo = new System.Windows.Forms.TabPage();
			gbInfoDisplay = new System.Windows.Forms.GroupBox();
			flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
			pageDispId = new PageTextBox();
			pageDispFW = new PageTextBox();
			pageDateTimeNow = new PageDateTimeNow();
			gbInfoSensor = new System.Windows.Forms.GroupBox();
			flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			pageSerialNumber = new PageTextBox();
			pageDeviceName = new PageTextBox();
			pageDN = new PageTextBox();
			pageFW = new PageTextBox();
			pageHW = new PageTextBox();
			pageDeltaTMin = new PageTextBox();
			pageStatus = new PageStatus();
			tabCommunication = new System.Windows.Forms.TabPage();
			gbMbus = new System.Windows.Forms.GroupBox();
			flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			pageMbusPrim = new PageNumericUpDown();
			pageMbusSec = new PageTextBox();
			pageBaudrate = new PageComboBox();
			gbWireless = new System.Windows.Forms.GroupBox();
			flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
			pageWirelessStrength = new PageWirelessStrength();
			pageWirelessInterval = new PageTextBox();
			pageWirelessExtraDP = new PageExtraDP();
			tabReading = new System.Windows.Forms.TabPage();
			gbInstant = new System.Windows.Forms.GroupBox();
			flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
			pageFlow = new PageTextBox();
			pageTcold = new PageTextBox();
			pageThot = new PageTextBox();
			pageDeltaT = new PageTextBox();
			pagePower = new PageTextBox();
			btnUpdateInstant = new System.Windows.Forms.Button();
			gbCounters = new System.Windows.Forms.GroupBox();
			btnUpdateCounters = new System.Windows.Forms.Button();
			flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
			pageEnergy = new PageTextBox();
			pageEnergyNeg = new PageTextBox();
			pageVolume = new PageTextBox();
			pageRuntime = new PageTextBox();
			pageRuntimeError = new PageTextBox();
			tabEventLogger = new System.Windows.Forms.TabPage();
			btnCpyEventLogger = new System.Windows.Forms.Button();
			btnUpdateEventLogger = new System.Windows.Forms.Button();
			tableEventLogger = new System.Windows.Forms.DataGridView();
			ColEventDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColEvent = new System.Windows.Forms.DataGridViewTextBoxColumn();
			tabLogger = new System.Windows.Forms.TabPage();
			btnCpyLogger = new System.Windows.Forms.Button();
			rbMonthly = new System.Windows.Forms.RadioButton();
			rbDaily = new System.Windows.Forms.RadioButton();
			rbHourly = new System.Windows.Forms.RadioButton();
			btnUpdateLogger = new System.Windows.Forms.Button();
			tableLogger = new System.Windows.Forms.DataGridView();
			ColLoggerDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerEnergyPlus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerEnergyMinus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerVolume = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerFlow = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerPower = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerTcold = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerThot = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ColLoggerTdelta = new System.Windows.Forms.DataGridViewTextBoxColumn();
			tabErrorLog = new System.Windows.Forms.TabPage();
			btnCpyErrorLog = new System.Windows.Forms.Button();
			tbExportLog = new System.Windows.Forms.RichTextBox();
			btnGenErrorLog = new System.Windows.Forms.Button();
			toolTip = new System.Windows.Forms.ToolTip(components);
			uiToolStrip.SuspendLayout();
			statusStrip.SuspendLayout();
			tabControl.SuspendLayout();
			tabInfo.SuspendLayout();
			gbInfoDisplay.SuspendLayout();
			flowLayoutPanel6.SuspendLayout();
			gbInfoSensor.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			tabCommunication.SuspendLayout();
			gbMbus.SuspendLayout();
			flowLayoutPanel2.SuspendLayout();
			gbWireless.SuspendLayout();
			flowLayoutPanel5.SuspendLayout();
			tabReading.SuspendLayout();
			gbInstant.SuspendLayout();
			flowLayoutPanel4.SuspendLayout();
			gbCounters.SuspendLayout();
			flowLayoutPanel3.SuspendLayout();
			tabEventLogger.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(tableEventLogger)).BeginInit();
			tabLogger.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(tableLogger)).BeginInit();
			tabErrorLog.SuspendLayout();
			SuspendLayout();
			// 
			// uiToolStrip
			// 
			uiToolStrip.AutoSize = false;
			uiToolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			uiToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				btnSetPrimAddr,
				btnSetService,
				btnExport});
			uiToolStrip.Location = new System.Drawing.Point(0, 0);
			uiToolStrip.Name = "uiToolStrip";
			uiToolStrip.Size = new System.Drawing.Size(600, 40);
			uiToolStrip.TabIndex = 0;
			uiToolStrip.Text = "toolStrip1";
			// 
			// btnSetPrimAddr
			// 
			btnSetPrimAddr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnSetPrimAddr.Image = Resources.PrimaryAdr;
			btnSetPrimAddr.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnSetPrimAddr.Name = "btnSetPrimAddr";
			btnSetPrimAddr.Size = new System.Drawing.Size(36, 37);
			btnSetPrimAddr.Click += new System.EventHandler(btnSetPrimAddr_Click);
			// 
			// btnSetService
			// 
			btnSetService.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnSetService.Image = Resources.Service;
			btnSetService.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnSetService.Name = "btnSetService";
			btnSetService.Size = new System.Drawing.Size(36, 37);
			btnSetService.Click += new System.EventHandler(btnSetService_Click);
			// 
			// btnExport
			// 
			btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnExport.Image = Resources.error_log;
			btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnExport.Name = "btnExport";
			btnExport.Size = new System.Drawing.Size(36, 37);
			btnExport.Click += new System.EventHandler(btnExport_Click);
			// 
			// statusStrip
			// 
			statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				toolStripStatusLabel});
			statusStrip.Location = new System.Drawing.Point(0, 478);
			statusStrip.Name = "statusStrip";
			statusStrip.Size = new System.Drawing.Size(600, 22);
			statusStrip.TabIndex = 1;
			// 
			// toolStripStatusLabel
			// 
			toolStripStatusLabel.Name = "toolStripStatusLabel";
			toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
			// 
			// tabControl
			// 
			tabControl.Controls.Add(tabInfo);
			tabControl.Controls.Add(tabCommunication);
			tabControl.Controls.Add(tabReading);
			tabControl.Controls.Add(tabEventLogger);
			tabControl.Controls.Add(tabLogger);
			tabControl.Controls.Add(tabErrorLog);
			tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			tabControl.Location = new System.Drawing.Point(0, 40);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new System.Drawing.Size(600, 438);
			tabControl.TabIndex = 2;
			tabControl.SelectedIndexChanged += new System.EventHandler(tabControl_SelectedIndexChanged);
			// 
			// tabInfo
			// 
			tabInfo.Controls.Add(gbInfoDisplay);
			tabInfo.Controls.Add(gbInfoSensor);
			tabInfo.Location = new System.Drawing.Point(4, 22);
			tabInfo.Name = "tabInfo";
			tabInfo.Padding = new System.Windows.Forms.Padding(3);
			tabInfo.Size = new System.Drawing.Size(592, 412);
			tabInfo.TabIndex = 0;
			tabInfo.Text = "Info";
			tabInfo.UseVisualStyleBackColor = true;
			// 
			// gbInfoDisplay
			// 
			gbInfoDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			gbInfoDisplay.Controls.Add(flowLayoutPanel6);
			gbInfoDisplay.Location = new System.Drawing.Point(6, 261);
			gbInfoDisplay.Name = "gbInfoDisplay";
			gbInfoDisplay.Size = new System.Drawing.Size(580, 124);
			gbInfoDisplay.TabIndex = 14;
			gbInfoDisplay.TabStop = false;
			gbInfoDisplay.Text = "lblGroupInfoDisplay";
			// 
			// flowLayoutPanel6
			// 
			flowLayoutPanel6.AutoScroll = true;
			flowLayoutPanel6.Controls.Add(pageDispId);
			flowLayoutPanel6.Controls.Add(pageDispFW);
			flowLayoutPanel6.Controls.Add(pageDateTimeNow);
			flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
			flowLayoutPanel6.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel6.Location = new System.Drawing.Point(3, 16);
			flowLayoutPanel6.Name = "flowLayoutPanel6";
			flowLayoutPanel6.Size = new System.Drawing.Size(574, 105);
			flowLayoutPanel6.TabIndex = 38;
			flowLayoutPanel6.WrapContents = false;
			// 
			// pageDispId
			// 
			pageDispId.ID = Language.String1;
			pageDispId.Location = new System.Drawing.Point(3, 3);
			pageDispId.Name = "pageDispId";
			pageDispId.Page = "Display ID";
			pageDispId.ShowUnit = false;
			pageDispId.Size = new System.Drawing.Size(366, 26);
			pageDispId.TabIndex = 17;
			pageDispId.Updateable = false;
			pageDispId.Value = " ";
			pageDispId.Writable = false;
			// 
			// pageDispFW
			// 
			pageDispFW.ID = Language.String1;
			pageDispFW.Location = new System.Drawing.Point(3, 35);
			pageDispFW.Name = "pageDispFW";
			pageDispFW.Page = "FW Display";
			pageDispFW.ShowUnit = false;
			pageDispFW.Size = new System.Drawing.Size(366, 26);
			pageDispFW.TabIndex = 18;
			pageDispFW.Updateable = false;
			pageDispFW.Value = " ";
			pageDispFW.Writable = false;
			// 
			// pageDateTimeNow
			// 
			pageDateTimeNow.ID = Language.String1;
			pageDateTimeNow.Location = new System.Drawing.Point(3, 67);
			pageDateTimeNow.Name = "pageDateTimeNow";
			pageDateTimeNow.Page = Language.String1;
			pageDateTimeNow.ShowUnit = false;
			pageDateTimeNow.Size = new System.Drawing.Size(366, 26);
			pageDateTimeNow.TabIndex = 19;
			pageDateTimeNow.Updateable = true;
			pageDateTimeNow.Value = "26.08.2016 13:49:54";
			pageDateTimeNow.Writable = true;
			// 
			// gbInfoSensor
			// 
			gbInfoSensor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			gbInfoSensor.Controls.Add(flowLayoutPanel1);
			gbInfoSensor.Location = new System.Drawing.Point(6, 6);
			gbInfoSensor.Name = "gbInfoSensor";
			gbInfoSensor.Size = new System.Drawing.Size(580, 249);
			gbInfoSensor.TabIndex = 11;
			gbInfoSensor.TabStop = false;
			gbInfoSensor.Text = "lblGroupInfoSensor";
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.AutoScroll = true;
			flowLayoutPanel1.Controls.Add(pageSerialNumber);
			flowLayoutPanel1.Controls.Add(pageDeviceName);
			flowLayoutPanel1.Controls.Add(pageDN);
			flowLayoutPanel1.Controls.Add(pageFW);
			flowLayoutPanel1.Controls.Add(pageHW);
			flowLayoutPanel1.Controls.Add(pageDeltaTMin);
			flowLayoutPanel1.Controls.Add(pageStatus);
			flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel1.Location = new System.Drawing.Point(3, 16);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(574, 230);
			flowLayoutPanel1.TabIndex = 52;
			flowLayoutPanel1.WrapContents = false;
			// 
			// pageSerialNumber
			// 
			pageSerialNumber.ID = Language.String1;
			pageSerialNumber.Location = new System.Drawing.Point(3, 3);
			pageSerialNumber.Name = "pageSerialNumber";
			pageSerialNumber.Page = "SerialNumber";
			pageSerialNumber.ShowUnit = false;
			pageSerialNumber.Size = new System.Drawing.Size(366, 26);
			pageSerialNumber.TabIndex = 10;
			pageSerialNumber.Updateable = false;
			pageSerialNumber.Value = " ";
			pageSerialNumber.Writable = false;
			// 
			// pageDeviceName
			// 
			pageDeviceName.ID = Language.String1;
			pageDeviceName.Location = new System.Drawing.Point(3, 35);
			pageDeviceName.Name = "pageDeviceName";
			pageDeviceName.Page = "Device Name";
			pageDeviceName.ShowUnit = false;
			pageDeviceName.Size = new System.Drawing.Size(366, 26);
			pageDeviceName.TabIndex = 11;
			pageDeviceName.Updateable = true;
			pageDeviceName.Value = " ";
			pageDeviceName.Writable = true;
			// 
			// pageDN
			// 
			pageDN.ID = Language.String1;
			pageDN.Location = new System.Drawing.Point(3, 67);
			pageDN.Name = "pageDN";
			pageDN.Page = "DN";
			pageDN.ShowUnit = false;
			pageDN.Size = new System.Drawing.Size(366, 26);
			pageDN.TabIndex = 12;
			pageDN.Updateable = false;
			pageDN.Value = " ";
			pageDN.Writable = false;
			// 
			// pageFW
			// 
			pageFW.ID = Language.String1;
			pageFW.Location = new System.Drawing.Point(3, 99);
			pageFW.Name = "pageFW";
			pageFW.Page = "FW-Version";
			pageFW.ShowUnit = false;
			pageFW.Size = new System.Drawing.Size(366, 26);
			pageFW.TabIndex = 13;
			pageFW.Updateable = false;
			pageFW.Value = " ";
			pageFW.Writable = false;
			// 
			// pageHW
			// 
			pageHW.ID = Language.String1;
			pageHW.Location = new System.Drawing.Point(3, 131);
			pageHW.Name = "pageHW";
			pageHW.Page = "HW-Version";
			pageHW.ShowUnit = false;
			pageHW.Size = new System.Drawing.Size(366, 26);
			pageHW.TabIndex = 14;
			pageHW.Updateable = false;
			pageHW.Value = " ";
			pageHW.Writable = false;
			// 
			// pageDeltaTMin
			// 
			pageDeltaTMin.ID = Language.String1;
			pageDeltaTMin.Location = new System.Drawing.Point(3, 163);
			pageDeltaTMin.Name = "pageDeltaTMin";
			pageDeltaTMin.Page = "dt min";
			pageDeltaTMin.ShowUnit = true;
			pageDeltaTMin.Size = new System.Drawing.Size(366, 26);
			pageDeltaTMin.TabIndex = 15;
			pageDeltaTMin.Updateable = true;
			pageDeltaTMin.Value = " ";
			pageDeltaTMin.Writable = true;
			// 
			// pageStatus
			// 
			pageStatus.ID = Language.String1;
			pageStatus.Location = new System.Drawing.Point(3, 195);
			pageStatus.Name = "pageStatus";
			pageStatus.Page = "Status";
			pageStatus.ShowUnit = false;
			pageStatus.Size = new System.Drawing.Size(366, 26);
			pageStatus.TabIndex = 16;
			pageStatus.Updateable = true;
			pageStatus.Value = Language.String1;
			pageStatus.Writable = false;
			// 
			// tabCommunication
			// 
			tabCommunication.Controls.Add(gbMbus);
			tabCommunication.Controls.Add(gbWireless);
			tabCommunication.Location = new System.Drawing.Point(4, 22);
			tabCommunication.Name = "tabCommunication";
			tabCommunication.Padding = new System.Windows.Forms.Padding(3);
			tabCommunication.Size = new System.Drawing.Size(592, 412);
			tabCommunication.TabIndex = 2;
			tabCommunication.Text = "Communication";
			tabCommunication.UseVisualStyleBackColor = true;
			// 
			// gbMbus
			// 
			gbMbus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			gbMbus.Controls.Add(flowLayoutPanel2);
			gbMbus.Location = new System.Drawing.Point(6, 6);
			gbMbus.Name = "gbMbus";
			gbMbus.Size = new System.Drawing.Size(580, 120);
			gbMbus.TabIndex = 14;
			gbMbus.TabStop = false;
			gbMbus.Text = "lblGroupMbus";
			// 
			// flowLayoutPanel2
			// 
			flowLayoutPanel2.AutoScroll = true;
			flowLayoutPanel2.Controls.Add(pageMbusPrim);
			flowLayoutPanel2.Controls.Add(pageMbusSec);
			flowLayoutPanel2.Controls.Add(pageBaudrate);
			flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel2.Location = new System.Drawing.Point(3, 16);
			flowLayoutPanel2.Name = "flowLayoutPanel2";
			flowLayoutPanel2.Size = new System.Drawing.Size(574, 101);
			flowLayoutPanel2.TabIndex = 38;
			flowLayoutPanel2.WrapContents = false;
			// 
			// pageMbusPrim
			// 
			pageMbusPrim.ID = Language.String1;
			pageMbusPrim.Location = new System.Drawing.Point(3, 3);
			pageMbusPrim.Maximum = new decimal(new int[] {
				250,
				0,
				0,
				0});
			pageMbusPrim.Minimum = new decimal(new int[] {
				0,
				0,
				0,
				0});
			pageMbusPrim.Name = "pageMbusPrim";
			pageMbusPrim.Page = "MBus Prim";
			pageMbusPrim.ShowUnit = false;
			pageMbusPrim.Size = new System.Drawing.Size(366, 26);
			pageMbusPrim.TabIndex = 20;
			pageMbusPrim.Updateable = true;
			pageMbusPrim.Value = "0";
			pageMbusPrim.Writable = true;
			pageMbusPrim.WriteEvent += new System.EventHandler(pageMbusPrim_WriteEvent);
			// 
			// pageMbusSec
			// 
			pageMbusSec.ID = Language.String1;
			pageMbusSec.Location = new System.Drawing.Point(3, 35);
			pageMbusSec.Name = "pageMbusSec";
			pageMbusSec.Page = "MBus Sek";
			pageMbusSec.ShowUnit = false;
			pageMbusSec.Size = new System.Drawing.Size(366, 26);
			pageMbusSec.TabIndex = 21;
			pageMbusSec.Updateable = true;
			pageMbusSec.Value = " ";
			pageMbusSec.Writable = true;
			pageMbusSec.WriteEvent += new System.EventHandler(pageMbusSec_WriteEvent);
			// 
			// pageBaudrate
			// 
			pageBaudrate.ID = Language.String1;
			pageBaudrate.Location = new System.Drawing.Point(3, 67);
			pageBaudrate.Name = "pageBaudrate";
			pageBaudrate.Page = "Baudrate";
			pageBaudrate.ShowUnit = false;
			pageBaudrate.Size = new System.Drawing.Size(366, 26);
			pageBaudrate.TabIndex = 22;
			pageBaudrate.Updateable = true;
			pageBaudrate.Value = Language.String1;
			pageBaudrate.Writable = true;
			// 
			// gbWireless
			// 
			gbWireless.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			gbWireless.Controls.Add(flowLayoutPanel5);
			gbWireless.Location = new System.Drawing.Point(6, 132);
			gbWireless.Name = "gbWireless";
			gbWireless.Size = new System.Drawing.Size(580, 120);
			gbWireless.TabIndex = 23;
			gbWireless.TabStop = false;
			gbWireless.Text = "lblGroupWireless";
			// 
			// flowLayoutPanel5
			// 
			flowLayoutPanel5.AutoScroll = true;
			flowLayoutPanel5.Controls.Add(pageWirelessStrength);
			flowLayoutPanel5.Controls.Add(pageWirelessInterval);
			flowLayoutPanel5.Controls.Add(pageWirelessExtraDP);
			flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
			flowLayoutPanel5.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel5.Location = new System.Drawing.Point(3, 16);
			flowLayoutPanel5.Name = "flowLayoutPanel5";
			flowLayoutPanel5.Size = new System.Drawing.Size(574, 101);
			flowLayoutPanel5.TabIndex = 38;
			flowLayoutPanel5.WrapContents = false;
			// 
			// pageWirelessStrength
			// 
			pageWirelessStrength.ID = Language.String1;
			pageWirelessStrength.Location = new System.Drawing.Point(3, 3);
			pageWirelessStrength.Maximum = new decimal(new int[] {
				11,
				0,
				0,
				0});
			pageWirelessStrength.Minimum = new decimal(new int[] {
				69,
				0,
				0,
				-2147483648});
			pageWirelessStrength.Name = "pageWirelessStrength";
			pageWirelessStrength.Page = "Strength";
			pageWirelessStrength.ShowUnit = true;
			pageWirelessStrength.Size = new System.Drawing.Size(366, 26);
			pageWirelessStrength.TabIndex = 24;
			pageWirelessStrength.Updateable = true;
			pageWirelessStrength.Value = "0";
			pageWirelessStrength.Writable = true;
			// 
			// pageWirelessInterval
			// 
			pageWirelessInterval.ID = Language.String1;
			pageWirelessInterval.Location = new System.Drawing.Point(3, 35);
			pageWirelessInterval.Name = "pageWirelessInterval";
			pageWirelessInterval.Page = "Interval";
			pageWirelessInterval.ShowUnit = true;
			pageWirelessInterval.Size = new System.Drawing.Size(366, 26);
			pageWirelessInterval.TabIndex = 25;
			pageWirelessInterval.Updateable = true;
			pageWirelessInterval.Value = " ";
			pageWirelessInterval.Writable = true;
			// 
			// pageWirelessExtraDP
			// 
			pageWirelessExtraDP.ID = Language.String1;
			pageWirelessExtraDP.Location = new System.Drawing.Point(3, 67);
			pageWirelessExtraDP.Name = "pageWirelessExtraDP";
			pageWirelessExtraDP.Page = "ExtraDP";
			pageWirelessExtraDP.ShowUnit = false;
			pageWirelessExtraDP.Size = new System.Drawing.Size(366, 26);
			pageWirelessExtraDP.TabIndex = 26;
			pageWirelessExtraDP.Updateable = true;
			pageWirelessExtraDP.Value = " ";
			pageWirelessExtraDP.Writable = true;
			// 
			// tabReading
			// 
			tabReading.Controls.Add(gbInstant);
			tabReading.Controls.Add(gbCounters);
			tabReading.Location = new System.Drawing.Point(4, 22);
			tabReading.Name = "tabReading";
			tabReading.Padding = new System.Windows.Forms.Padding(3);
			tabReading.Size = new System.Drawing.Size(592, 412);
			tabReading.TabIndex = 1;
			tabReading.Text = "Reading";
			tabReading.UseVisualStyleBackColor = true;
			// 
			// gbInstant
			// 
			gbInstant.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			gbInstant.Controls.Add(flowLayoutPanel4);
			gbInstant.Controls.Add(btnUpdateInstant);
			gbInstant.Location = new System.Drawing.Point(6, 197);
			gbInstant.Name = "gbInstant";
			gbInstant.Size = new System.Drawing.Size(580, 186);
			gbInstant.TabIndex = 12;
			gbInstant.TabStop = false;
			gbInstant.Text = "lblGroupInstant";
			// 
			// flowLayoutPanel4
			// 
			flowLayoutPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			flowLayoutPanel4.AutoScroll = true;
			flowLayoutPanel4.Controls.Add(pageFlow);
			flowLayoutPanel4.Controls.Add(pageTcold);
			flowLayoutPanel4.Controls.Add(pageThot);
			flowLayoutPanel4.Controls.Add(pageDeltaT);
			flowLayoutPanel4.Controls.Add(pagePower);
			flowLayoutPanel4.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel4.Location = new System.Drawing.Point(3, 16);
			flowLayoutPanel4.Name = "flowLayoutPanel4";
			flowLayoutPanel4.Size = new System.Drawing.Size(524, 161);
			flowLayoutPanel4.TabIndex = 25;
			flowLayoutPanel4.WrapContents = false;
			// 
			// pageFlow
			// 
			pageFlow.ID = "F";
			pageFlow.Location = new System.Drawing.Point(3, 3);
			pageFlow.Name = "pageFlow";
			pageFlow.Page = "Flow";
			pageFlow.ShowUnit = true;
			pageFlow.Size = new System.Drawing.Size(362, 26);
			pageFlow.TabIndex = 37;
			pageFlow.Updateable = false;
			pageFlow.Value = " ";
			pageFlow.Writable = false;
			// 
			// pageTcold
			// 
			pageTcold.ID = "Tc";
			pageTcold.Location = new System.Drawing.Point(3, 35);
			pageTcold.Name = "pageTcold";
			pageTcold.Page = "T_ext";
			pageTcold.ShowUnit = true;
			pageTcold.Size = new System.Drawing.Size(362, 26);
			pageTcold.TabIndex = 38;
			pageTcold.Updateable = false;
			pageTcold.Value = " ";
			pageTcold.Writable = false;
			// 
			// pageThot
			// 
			pageThot.ID = "Th";
			pageThot.Location = new System.Drawing.Point(3, 67);
			pageThot.Name = "pageThot";
			pageThot.Page = "T_own";
			pageThot.ShowUnit = true;
			pageThot.Size = new System.Drawing.Size(362, 26);
			pageThot.TabIndex = 39;
			pageThot.Updateable = false;
			pageThot.Value = " ";
			pageThot.Writable = false;
			// 
			// pageDeltaT
			// 
			pageDeltaT.ID = "dT";
			pageDeltaT.Location = new System.Drawing.Point(3, 99);
			pageDeltaT.Name = "pageDeltaT";
			pageDeltaT.Page = "T_delta";
			pageDeltaT.ShowUnit = true;
			pageDeltaT.Size = new System.Drawing.Size(362, 26);
			pageDeltaT.TabIndex = 40;
			pageDeltaT.Updateable = false;
			pageDeltaT.Value = " ";
			pageDeltaT.Writable = false;
			// 
			// pagePower
			// 
			pagePower.ID = "P";
			pagePower.Location = new System.Drawing.Point(3, 131);
			pagePower.Name = "pagePower";
			pagePower.Page = "Power";
			pagePower.ShowUnit = true;
			pagePower.Size = new System.Drawing.Size(362, 26);
			pagePower.TabIndex = 41;
			pagePower.Updateable = false;
			pagePower.Value = " ";
			pagePower.Writable = false;
			// 
			// btnUpdateInstant
			// 
			btnUpdateInstant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnUpdateInstant.Image = Resources.update;
			btnUpdateInstant.Location = new System.Drawing.Point(548, 19);
			btnUpdateInstant.Name = "btnUpdateInstant";
			btnUpdateInstant.Size = new System.Drawing.Size(26, 26);
			btnUpdateInstant.TabIndex = 36;
			btnUpdateInstant.UseVisualStyleBackColor = true;
			btnUpdateInstant.Click += new System.EventHandler(btnUpdateInstant_Click);
			// 
			// gbCounters
			// 
			gbCounters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			gbCounters.Controls.Add(btnUpdateCounters);
			gbCounters.Controls.Add(flowLayoutPanel3);
			gbCounters.Location = new System.Drawing.Point(6, 6);
			gbCounters.Name = "gbCounters";
			gbCounters.Size = new System.Drawing.Size(580, 185);
			gbCounters.TabIndex = 10;
			gbCounters.TabStop = false;
			gbCounters.Text = "lblGroupCounters";
			// 
			// btnUpdateCounters
			// 
			btnUpdateCounters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnUpdateCounters.Image = Resources.update;
			btnUpdateCounters.Location = new System.Drawing.Point(548, 19);
			btnUpdateCounters.Name = "btnUpdateCounters";
			btnUpdateCounters.Size = new System.Drawing.Size(26, 26);
			btnUpdateCounters.TabIndex = 30;
			btnUpdateCounters.UseVisualStyleBackColor = true;
			btnUpdateCounters.Click += new System.EventHandler(btnUpdateCounters_Click);
			// 
			// flowLayoutPanel3
			// 
			flowLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			flowLayoutPanel3.AutoScroll = true;
			flowLayoutPanel3.Controls.Add(pageEnergy);
			flowLayoutPanel3.Controls.Add(pageEnergyNeg);
			flowLayoutPanel3.Controls.Add(pageVolume);
			flowLayoutPanel3.Controls.Add(pageRuntime);
			flowLayoutPanel3.Controls.Add(pageRuntimeError);
			flowLayoutPanel3.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel3.Location = new System.Drawing.Point(3, 16);
			flowLayoutPanel3.Name = "flowLayoutPanel3";
			flowLayoutPanel3.Size = new System.Drawing.Size(536, 160);
			flowLayoutPanel3.TabIndex = 24;
			flowLayoutPanel3.WrapContents = false;
			// 
			// pageEnergy
			// 
			pageEnergy.ID = "E+";
			pageEnergy.Location = new System.Drawing.Point(3, 3);
			pageEnergy.Name = "pageEnergy";
			pageEnergy.Page = "Energy Pos";
			pageEnergy.ShowUnit = true;
			pageEnergy.Size = new System.Drawing.Size(362, 26);
			pageEnergy.TabIndex = 31;
			pageEnergy.Updateable = false;
			pageEnergy.Value = " ";
			pageEnergy.Writable = false;
			// 
			// pageEnergyNeg
			// 
			pageEnergyNeg.ID = "E-";
			pageEnergyNeg.Location = new System.Drawing.Point(3, 35);
			pageEnergyNeg.Name = "pageEnergyNeg";
			pageEnergyNeg.Page = "Energy Neg";
			pageEnergyNeg.ShowUnit = true;
			pageEnergyNeg.Size = new System.Drawing.Size(362, 26);
			pageEnergyNeg.TabIndex = 32;
			pageEnergyNeg.Updateable = false;
			pageEnergyNeg.Value = " ";
			pageEnergyNeg.Writable = false;
			// 
			// pageVolume
			// 
			pageVolume.ID = "V";
			pageVolume.Location = new System.Drawing.Point(3, 67);
			pageVolume.Name = "pageVolume";
			pageVolume.Page = "Volume";
			pageVolume.ShowUnit = true;
			pageVolume.Size = new System.Drawing.Size(362, 26);
			pageVolume.TabIndex = 33;
			pageVolume.Updateable = false;
			pageVolume.Value = " ";
			pageVolume.Writable = false;
			// 
			// pageRuntime
			// 
			pageRuntime.ID = "R";
			pageRuntime.Location = new System.Drawing.Point(3, 99);
			pageRuntime.Name = "pageRuntime";
			pageRuntime.Page = "Runtime";
			pageRuntime.ShowUnit = true;
			pageRuntime.Size = new System.Drawing.Size(362, 26);
			pageRuntime.TabIndex = 34;
			pageRuntime.Updateable = false;
			pageRuntime.Value = " ";
			pageRuntime.Writable = false;
			// 
			// pageRuntimeError
			// 
			pageRuntimeError.ID = "RE";
			pageRuntimeError.Location = new System.Drawing.Point(3, 131);
			pageRuntimeError.Name = "pageRuntimeError";
			pageRuntimeError.Page = "Runtime Err";
			pageRuntimeError.ShowUnit = true;
			pageRuntimeError.Size = new System.Drawing.Size(362, 26);
			pageRuntimeError.TabIndex = 35;
			pageRuntimeError.Updateable = false;
			pageRuntimeError.Value = " ";
			pageRuntimeError.Writable = false;
			// 
			// tabEventLogger
			// 
			tabEventLogger.Controls.Add(btnCpyEventLogger);
			tabEventLogger.Controls.Add(btnUpdateEventLogger);
			tabEventLogger.Controls.Add(tableEventLogger);
			tabEventLogger.Location = new System.Drawing.Point(4, 22);
			tabEventLogger.Name = "tabEventLogger";
			tabEventLogger.Size = new System.Drawing.Size(592, 412);
			tabEventLogger.TabIndex = 3;
			tabEventLogger.Text = "EventLogger";
			tabEventLogger.UseVisualStyleBackColor = true;
			// 
			// btnCpyEventLogger
			// 
			btnCpyEventLogger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnCpyEventLogger.Image = Resources.page_copy;
			btnCpyEventLogger.Location = new System.Drawing.Point(560, 6);
			btnCpyEventLogger.Name = "btnCpyEventLogger";
			btnCpyEventLogger.Size = new System.Drawing.Size(26, 26);
			btnCpyEventLogger.TabIndex = 13;
			btnCpyEventLogger.UseVisualStyleBackColor = true;
			btnCpyEventLogger.Click += new System.EventHandler(btnCpyEventLogger_Click);
			// 
			// btnUpdateEventLogger
			// 
			btnUpdateEventLogger.Image = Resources.update;
			btnUpdateEventLogger.Location = new System.Drawing.Point(6, 6);
			btnUpdateEventLogger.Name = "btnUpdateEventLogger";
			btnUpdateEventLogger.Size = new System.Drawing.Size(26, 26);
			btnUpdateEventLogger.TabIndex = 7;
			btnUpdateEventLogger.UseVisualStyleBackColor = true;
			btnUpdateEventLogger.Click += new System.EventHandler(btnUpdateEventLogger_Click);
			// 
			// tableEventLogger
			// 
			tableEventLogger.AllowUserToAddRows = false;
			tableEventLogger.AllowUserToDeleteRows = false;
			tableEventLogger.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tableEventLogger.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			tableEventLogger.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				ColEventDateTime,
				ColEvent});
			tableEventLogger.Location = new System.Drawing.Point(6, 35);
			tableEventLogger.Name = "tableEventLogger";
			tableEventLogger.ReadOnly = true;
			tableEventLogger.RowHeadersVisible = false;
			tableEventLogger.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			tableEventLogger.Size = new System.Drawing.Size(580, 371);
			tableEventLogger.TabIndex = 0;
			// 
			// ColEventDateTime
			// 
			ColEventDateTime.HeaderText = Language.String1;
			ColEventDateTime.Name = "ColEventDateTime";
			ColEventDateTime.ReadOnly = true;
			// 
			// ColEvent
			// 
			ColEvent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			ColEvent.HeaderText = Language.String1;
			ColEvent.Name = "ColEvent";
			ColEvent.ReadOnly = true;
			// 
			// tabLogger
			// 
			tabLogger.Controls.Add(btnCpyLogger);
			tabLogger.Controls.Add(rbMonthly);
			tabLogger.Controls.Add(rbDaily);
			tabLogger.Controls.Add(rbHourly);
			tabLogger.Controls.Add(btnUpdateLogger);
			tabLogger.Controls.Add(tableLogger);
			tabLogger.Location = new System.Drawing.Point(4, 22);
			tabLogger.Name = "tabLogger";
			tabLogger.Size = new System.Drawing.Size(592, 412);
			tabLogger.TabIndex = 4;
			tabLogger.Text = "Logger";
			tabLogger.UseVisualStyleBackColor = true;
			// 
			// btnCpyLogger
			// 
			btnCpyLogger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnCpyLogger.Image = Resources.page_copy;
			btnCpyLogger.Location = new System.Drawing.Point(560, 6);
			btnCpyLogger.Name = "btnCpyLogger";
			btnCpyLogger.Size = new System.Drawing.Size(26, 26);
			btnCpyLogger.TabIndex = 14;
			btnCpyLogger.UseVisualStyleBackColor = true;
			btnCpyLogger.Click += new System.EventHandler(btnCpyLogger_Click);
			// 
			// rbMonthly
			// 
			rbMonthly.AutoSize = true;
			rbMonthly.Location = new System.Drawing.Point(240, 11);
			rbMonthly.Name = "rbMonthly";
			rbMonthly.Size = new System.Drawing.Size(71, 17);
			rbMonthly.TabIndex = 12;
			rbMonthly.TabStop = true;
			rbMonthly.Text = "rbMonthly";
			rbMonthly.UseVisualStyleBackColor = true;
			// 
			// rbDaily
			// 
			rbDaily.AutoSize = true;
			rbDaily.Location = new System.Drawing.Point(140, 11);
			rbDaily.Name = "rbDaily";
			rbDaily.Size = new System.Drawing.Size(57, 17);
			rbDaily.TabIndex = 11;
			rbDaily.TabStop = true;
			rbDaily.Text = "rbDaily";
			rbDaily.UseVisualStyleBackColor = true;
			// 
			// rbHourly
			// 
			rbHourly.AutoSize = true;
			rbHourly.Checked = true;
			rbHourly.Location = new System.Drawing.Point(40, 11);
			rbHourly.Name = "rbHourly";
			rbHourly.Size = new System.Drawing.Size(64, 17);
			rbHourly.TabIndex = 10;
			rbHourly.TabStop = true;
			rbHourly.Text = "rbHourly";
			rbHourly.UseVisualStyleBackColor = true;
			// 
			// btnUpdateLogger
			// 
			btnUpdateLogger.Image = Resources.update;
			btnUpdateLogger.Location = new System.Drawing.Point(6, 6);
			btnUpdateLogger.Name = "btnUpdateLogger";
			btnUpdateLogger.Size = new System.Drawing.Size(26, 26);
			btnUpdateLogger.TabIndex = 9;
			btnUpdateLogger.UseVisualStyleBackColor = true;
			btnUpdateLogger.Click += new System.EventHandler(btnUpdateLogger_Click);
			// 
			// tableLogger
			// 
			tableLogger.AllowUserToAddRows = false;
			tableLogger.AllowUserToDeleteRows = false;
			tableLogger.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tableLogger.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			tableLogger.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				ColLoggerDateTime,
				ColLoggerEnergyPlus,
				ColLoggerEnergyMinus,
				ColLoggerVolume,
				ColLoggerFlow,
				ColLoggerPower,
				ColLoggerTcold,
				ColLoggerThot,
				ColLoggerTdelta});
			tableLogger.Location = new System.Drawing.Point(6, 35);
			tableLogger.Name = "tableLogger";
			tableLogger.ReadOnly = true;
			tableLogger.RowHeadersVisible = false;
			tableLogger.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			tableLogger.Size = new System.Drawing.Size(580, 371);
			tableLogger.TabIndex = 8;
			// 
			// ColLoggerDateTime
			// 
			ColLoggerDateTime.HeaderText = "DateTime";
			ColLoggerDateTime.Name = "ColLoggerDateTime";
			ColLoggerDateTime.ReadOnly = true;
			// 
			// ColLoggerEnergyPlus
			// 
			ColLoggerEnergyPlus.HeaderText = "E [kWh]";
			ColLoggerEnergyPlus.Name = "ColLoggerEnergyPlus";
			ColLoggerEnergyPlus.ReadOnly = true;
			ColLoggerEnergyPlus.Width = 60;
			// 
			// ColLoggerEnergyMinus
			// 
			ColLoggerEnergyMinus.HeaderText = "E- [kWh]";
			ColLoggerEnergyMinus.Name = "ColLoggerEnergyMinus";
			ColLoggerEnergyMinus.ReadOnly = true;
			ColLoggerEnergyMinus.Width = 60;
			// 
			// ColLoggerVolume
			// 
			ColLoggerVolume.HeaderText = "V [l]";
			ColLoggerVolume.Name = "ColLoggerVolume";
			ColLoggerVolume.ReadOnly = true;
			ColLoggerVolume.Width = 60;
			// 
			// ColLoggerFlow
			// 
			ColLoggerFlow.HeaderText = "F [l/h]";
			ColLoggerFlow.Name = "ColLoggerFlow";
			ColLoggerFlow.ReadOnly = true;
			ColLoggerFlow.Width = 60;
			// 
			// ColLoggerPower
			// 
			ColLoggerPower.HeaderText = "P [W]";
			ColLoggerPower.Name = "ColLoggerPower";
			ColLoggerPower.ReadOnly = true;
			ColLoggerPower.Width = 60;
			// 
			// ColLoggerTcold
			// 
			ColLoggerTcold.HeaderText = "Tc [°C]";
			ColLoggerTcold.Name = "ColLoggerTcold";
			ColLoggerTcold.ReadOnly = true;
			ColLoggerTcold.Width = 60;
			// 
			// ColLoggerThot
			// 
			ColLoggerThot.HeaderText = "Th [°C]";
			ColLoggerThot.Name = "ColLoggerThot";
			ColLoggerThot.ReadOnly = true;
			ColLoggerThot.Width = 60;
			// 
			// ColLoggerTdelta
			// 
			ColLoggerTdelta.HeaderText = "dT [K]";
			ColLoggerTdelta.Name = "ColLoggerTdelta";
			ColLoggerTdelta.ReadOnly = true;
			ColLoggerTdelta.Width = 60;
			// 
			// tabErrorLog
			// 
			tabErrorLog.Controls.Add(btnCpyErrorLog);
			tabErrorLog.Controls.Add(tbExportLog);
			tabErrorLog.Controls.Add(btnGenErrorLog);
			tabErrorLog.Location = new System.Drawing.Point(4, 22);
			tabErrorLog.Name = "tabErrorLog";
			tabErrorLog.Padding = new System.Windows.Forms.Padding(3);
			tabErrorLog.Size = new System.Drawing.Size(592, 412);
			tabErrorLog.TabIndex = 5;
			tabErrorLog.Text = "ErrorLog";
			tabErrorLog.UseVisualStyleBackColor = true;
			// 
			// btnCpyErrorLog
			// 
			btnCpyErrorLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnCpyErrorLog.Image = Resources.page_copy;
			btnCpyErrorLog.Location = new System.Drawing.Point(560, 6);
			btnCpyErrorLog.Name = "btnCpyErrorLog";
			btnCpyErrorLog.Size = new System.Drawing.Size(26, 26);
			btnCpyErrorLog.TabIndex = 12;
			btnCpyErrorLog.UseVisualStyleBackColor = true;
			btnCpyErrorLog.Click += new System.EventHandler(btnCpyErrorLog_Click);
			// 
			// tbExportLog
			// 
			tbExportLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tbExportLog.Location = new System.Drawing.Point(6, 35);
			tbExportLog.Name = "tbExportLog";
			tbExportLog.ReadOnly = true;
			tbExportLog.Size = new System.Drawing.Size(580, 371);
			tbExportLog.TabIndex = 11;
			tbExportLog.Text = " ";
			// 
			// btnGenErrorLog
			// 
			btnGenErrorLog.Image = Resources.update;
			btnGenErrorLog.Location = new System.Drawing.Point(6, 6);
			btnGenErrorLog.Name = "btnGenErrorLog";
			btnGenErrorLog.Size = new System.Drawing.Size(26, 26);
			btnGenErrorLog.TabIndex = 10;
			btnGenErrorLog.UseVisualStyleBackColor = true;
			btnGenErrorLog.Click += new System.EventHandler(btnGenErrorLog_Click);
			// 
			// EvvoViaControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(tabControl);
			Controls.Add(statusStrip);
			Controls.Add(uiToolStrip);
			Name = "EvvoViaControl";
			Size = new System.Drawing.Size(600, 500);
			uiToolStrip.ResumeLayout(false);
			uiToolStrip.PerformLayout();
			statusStrip.ResumeLayout(false);
			statusStrip.PerformLayout();
			tabControl.ResumeLayout(false);
			tabInfo.ResumeLayout(false);
			gbInfoDisplay.ResumeLayout(false);
			flowLayoutPanel6.ResumeLayout(false);
			gbInfoSensor.ResumeLayout(false);
			flowLayoutPanel1.ResumeLayout(false);
			tabCommunication.ResumeLayout(false);
			gbMbus.ResumeLayout(false);
			flowLayoutPanel2.ResumeLayout(false);
			gbWireless.ResumeLayout(false);
			flowLayoutPanel5.ResumeLayout(false);
			tabReading.ResumeLayout(false);
			gbInstant.ResumeLayout(false);
			flowLayoutPanel4.ResumeLayout(false);
			gbCounters.ResumeLayout(false);
			flowLayoutPanel3.ResumeLayout(false);
			tabEventLogger.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(tableEventLogger)).EndInit();
			tabLogger.ResumeLayout(false);
			tabLogger.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(tableLogger)).EndInit();
			tabErrorLog.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolStrip uiToolStrip;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabInfo;
		private System.Windows.Forms.TabPage tabReading;
		private System.Windows.Forms.GroupBox gbInfoSensor;
		private System.Windows.Forms.GroupBox gbCounters;
		private System.Windows.Forms.Button btnUpdateCounters;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private System.Windows.Forms.TabPage tabCommunication;
		private PageTextBox pageVolume;
		private PageTextBox pageRuntimeError;
		private PageTextBox pageRuntime;
		private PageTextBox pageEnergyNeg;
		private PageTextBox pageEnergy;
		private System.Windows.Forms.GroupBox gbInstant;
		private PageTextBox pagePower;
		private PageTextBox pageDeltaT;
		private PageTextBox pageTcold;
		private PageTextBox pageFlow;
		private PageTextBox pageThot;
		private System.Windows.Forms.Button btnUpdateInstant;
		private PageTextBox pageSerialNumber;
		private PageTextBox pageDN;
		private PageTextBox pageDeviceName;
		private PageTextBox pageHW;
		private PageTextBox pageFW;
		private PageStatus pageStatus;
		private PageTextBox pageDeltaTMin;
		private PageTextBox pageDispFW;
		private PageTextBox pageDispId;
		private PageDateTimeNow pageDateTimeNow;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
		private System.Windows.Forms.GroupBox gbWireless;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
		private PageWirelessStrength pageWirelessStrength;
		private PageTextBox pageWirelessInterval;
		private PageExtraDP pageWirelessExtraDP;
		private System.Windows.Forms.GroupBox gbMbus;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private PageNumericUpDown pageMbusPrim;
		private PageTextBox pageMbusSec;
		private PageComboBox pageBaudrate;
		private System.Windows.Forms.GroupBox gbInfoDisplay;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
		private System.Windows.Forms.TabPage tabEventLogger;
		private System.Windows.Forms.TabPage tabLogger;
		private System.Windows.Forms.DataGridView tableEventLogger;
		private System.Windows.Forms.Button btnUpdateEventLogger;
		private System.Windows.Forms.Button btnUpdateLogger;
		private System.Windows.Forms.DataGridView tableLogger;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColEventDateTime;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColEvent;
		private System.Windows.Forms.RadioButton rbMonthly;
		private System.Windows.Forms.RadioButton rbDaily;
		private System.Windows.Forms.RadioButton rbHourly;
		private System.Windows.Forms.ToolStripButton btnSetService;
		private System.Windows.Forms.ToolStripButton btnSetPrimAddr;
		private System.Windows.Forms.ToolStripButton btnExport;
		private System.Windows.Forms.TabPage tabErrorLog;
		private System.Windows.Forms.RichTextBox tbExportLog;
		private System.Windows.Forms.Button btnGenErrorLog;
		private System.Windows.Forms.Button btnCpyErrorLog;
		private System.Windows.Forms.Button btnCpyEventLogger;
		private System.Windows.Forms.Button btnCpyLogger;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerDateTime;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerEnergyPlus;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerEnergyMinus;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerVolume;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerFlow;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerPower;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerTcold;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerThot;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColLoggerTdelta;
		private System.Windows.Forms.ToolTip toolTip;
	}
}
