using System.Drawing;
using System.Windows.Forms;

namespace VelnefenLibrary
{
  partial class VelnefenSTControl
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
      uiPanelsMain = new SplitContainer();
      uiBusy = new PictureBox();
      uiIdle = new PictureBox();
      uiMBusSecondary = new Label();
      uiMBusSecondaryTxt = new Label();
      uiMBusPrimary = new Label();
      uiMBusPrimaryTxt = new Label();
      uiAccess = new Label();
      uiAccessTxt = new Label();
      uiDriver = new Label();
      uiDriverTxt = new Label();
      uiScratchpad = new Label();
      uiHardware = new Label();
      uiHardwareTxt = new Label();
      uiFirmware = new Label();
      uFirmwareTxt = new Label();
      uiSerialNumber = new Label();
      uiModelName = new Label();
      uiVelnefenPicture = new PictureBox();
      uiTabContainer = new TabControl();
      uiTabMenu = new TabPage();
      uiPanelsDetails = new SplitContainer();
      uiCategories = new ListView();
      uiHeaderCategory = new ColumnHeader();
      uiPageControls = new FlowLayoutPanel();
      uiTabWireless = new TabPage();
      uiSplitterWireless = new SplitContainer();
      uiGroupWMBus = new GroupBox();
      uiWriteWMBus = new Button();
      uiReadWMBus = new Button();
      uiTxtCBC_Salt_2 = new Label();
      uiTxtCBC_Salt = new Label();
      uiCBC_Salt = new MaskedTextBox();
      uiTxtCBC_Key_2 = new Label();
      uiTxtCBC_Key = new Label();
      uiCBC_Key = new MaskedTextBox();
      uiTxtCBCInitialVector_2 = new Label();
      uiTxtCBCInitialVector = new Label();
      uiCBCInitialVector = new MaskedTextBox();
      uiWMBusLogo = new Label();
      uiGroupLoRa = new GroupBox();
      uiWriteLoRa = new Button();
      uiReadLoRa = new Button();
      uiLoRaLogo = new Label();
      uiTxtNwkSKey_2 = new Label();
      uiTxtNwkSKey = new Label();
      uiNwkSKey = new MaskedTextBox();
      uiTxtAppSKey_2 = new Label();
      uiTxtAppSKey = new Label();
      uiAppSKey = new MaskedTextBox();
      uiTxtDevAddr_2 = new Label();
      uiTxtDevAddr = new Label();
      uiDevAddr = new MaskedTextBox();
      uiTxtAppKey_2 = new Label();
      uiTxtDevEUI_2 = new Label();
      uiTxtAppEUI_2 = new Label();
      uiTxtAppKey = new Label();
      uiAppKey = new MaskedTextBox();
      uiTxtAppEUI = new Label();
      uiAppEUI = new MaskedTextBox();
      uiTxtDevEUI = new Label();
      uiDevEUI = new MaskedTextBox();
      uiTabExtra = new TabPage();
      uiExportParameter = new GroupBox();
      uiSelectLoggerIndex = new Button();
      uiTxtCurrentLoggerIndex = new Label();
      uiCurrentLoggerIndex = new NumericUpDown();
      uiTxtLastLoggerIndex = new Label();
      uiLastLoggerIndex = new NumericUpDown();
      uiTxtFirstLoggerIndex = new Label();
      uiFirstLoggerIndex = new NumericUpDown();
      uiTxtSeparator = new Label();
      uiSeparator = new Label();
      uiSeparatorCharacter = new TextBox();
      uiSeparatorCustom = new RadioButton();
      uiExportData = new Button();
      uiSeparatorComma = new RadioButton();
      uiSeparatorSemicolon = new RadioButton();
      uiSeparatorTabulator = new RadioButton();
      uiTxtRefreshDeviceInfo = new Label();
      uiCalibration = new GroupBox();
      uiCounterReset = new Button();
      uiBreakSeal = new Button();
      uiCalibrationOffice = new TextBox();
      uiTxtCalibrationOffice = new Label();
      uiCalibrationYear = new TextBox();
      uiTxtCalibrationYear = new Label();
      uiTxtRefreshDongleState = new Label();
      uiRefreshDongleState = new Button();
      uiEditCalibration = new Button();
      uiCalibrationPeriod = new NumericUpDown();
      uiTxtCalibrationPeriod = new Label();
      uiCalibrationIssuer = new TextBox();
      uiTxtCalibrationIssuer = new Label();
      uiTelegramType = new GroupBox();
      uiTelegramStandard = new RadioButton();
      uiTelegramShort = new RadioButton();
      uiTelegramService = new RadioButton();
      uiEditTelegramType = new Button();
      uiTelegramTypeTxt = new Label();
      uiLockLevels = new GroupBox();
      uiLockLevelProduction = new RadioButton();
      uiLockLevelUser = new RadioButton();
      uiLockLevelProgram = new RadioButton();
      uiLockLevelService = new RadioButton();
      uiEditLockLevel = new Button();
      uiLockLevelTxt = new Label();
      uiMBusSecondaryAddress = new NumericUpDown();
      uiMBusSecondaryAddressTxt = new Label();
      uiMBusAddressing = new GroupBox();
      uiSetAdressing = new Button();
      uiAddressingPointToPoint = new RadioButton();
      uiAddressingSecondary = new RadioButton();
      uiAddressingPrimary = new RadioButton();
      uiMBusPrimaryAddress = new NumericUpDown();
      uiMBusPrimaryAddressTxt = new Label();
      uiMeasuringPoint = new TextBox();
      uiScratchpadTxt = new Label();
      uiEditMBusSecondaryAddress = new Button();
      uiRefreshDeviceInfo = new Button();
      uiEditMBusPrimaryAddress = new Button();
      uiEditScratchpad = new Button();
      uiData = new TabPage();
      uiReqUD2 = new Button();
      uiReqUD2Binary = new TextBox();
      uiReqUD2Data = new ScrollTextBox();
      uiTabLog = new TabPage();
      uiStateInfo = new Button();
      uiActive = new CheckBox();
      uiClear = new Button();
      uiMessages = new TextBox();
      uiTabDebug = new TabPage();
      uiDisplayAllCommands = new CheckBox();
      uiDebugInfo = new Button();
      uiDisposeRequests = new Button();
      uiDebug = new TextBox();
      uiUnlock = new Button();
      ((System.ComponentModel.ISupportInitialize)uiPanelsMain).BeginInit();
      uiPanelsMain.Panel1.SuspendLayout();
      uiPanelsMain.Panel2.SuspendLayout();
      uiPanelsMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiBusy).BeginInit();
      ((System.ComponentModel.ISupportInitialize)uiIdle).BeginInit();
      ((System.ComponentModel.ISupportInitialize)uiVelnefenPicture).BeginInit();
      uiTabContainer.SuspendLayout();
      uiTabMenu.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiPanelsDetails).BeginInit();
      uiPanelsDetails.Panel1.SuspendLayout();
      uiPanelsDetails.Panel2.SuspendLayout();
      uiPanelsDetails.SuspendLayout();
      uiTabWireless.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiSplitterWireless).BeginInit();
      uiSplitterWireless.Panel1.SuspendLayout();
      uiSplitterWireless.Panel2.SuspendLayout();
      uiSplitterWireless.SuspendLayout();
      uiGroupWMBus.SuspendLayout();
      uiGroupLoRa.SuspendLayout();
      uiTabExtra.SuspendLayout();
      uiExportParameter.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiCurrentLoggerIndex).BeginInit();
      ((System.ComponentModel.ISupportInitialize)uiLastLoggerIndex).BeginInit();
      ((System.ComponentModel.ISupportInitialize)uiFirstLoggerIndex).BeginInit();
      uiCalibration.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiCalibrationPeriod).BeginInit();
      uiTelegramType.SuspendLayout();
      uiLockLevels.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiMBusSecondaryAddress).BeginInit();
      uiMBusAddressing.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)uiMBusPrimaryAddress).BeginInit();
      uiData.SuspendLayout();
      uiTabLog.SuspendLayout();
      uiTabDebug.SuspendLayout();
      SuspendLayout();
      // 
      // uiPanelsMain
      // 
      uiPanelsMain.Dock = DockStyle.Fill;
      uiPanelsMain.FixedPanel = FixedPanel.Panel1;
      uiPanelsMain.IsSplitterFixed = true;
      uiPanelsMain.Location = new Point(0, 0);
      uiPanelsMain.Name = "uiPanelsMain";
      uiPanelsMain.Orientation = Orientation.Horizontal;
      uiPanelsMain.Panel1.Controls.Add(uiBusy);
      uiPanelsMain.Panel1.Controls.Add(uiIdle);
      uiPanelsMain.Panel1.Controls.Add(uiMBusSecondary);
      uiPanelsMain.Panel1.Controls.Add(uiMBusSecondaryTxt);
      uiPanelsMain.Panel1.Controls.Add(uiMBusPrimary);
      uiPanelsMain.Panel1.Controls.Add(uiMBusPrimaryTxt);
      uiPanelsMain.Panel1.Controls.Add(uiAccess);
      uiPanelsMain.Panel1.Controls.Add(uiAccessTxt);
      uiPanelsMain.Panel1.Controls.Add(uiDriver);
      uiPanelsMain.Panel1.Controls.Add(uiDriverTxt);
      uiPanelsMain.Panel1.Controls.Add(uiScratchpad);
      uiPanelsMain.Panel1.Controls.Add(uiHardware);
      uiPanelsMain.Panel1.Controls.Add(uiHardwareTxt);
      uiPanelsMain.Panel1.Controls.Add(uiFirmware);
      uiPanelsMain.Panel1.Controls.Add(uFirmwareTxt);
      uiPanelsMain.Panel1.Controls.Add(uiSerialNumber);
      uiPanelsMain.Panel1.Controls.Add(uiModelName);
      uiPanelsMain.Panel1.Controls.Add(uiVelnefenPicture);
      uiPanelsMain.Panel1MinSize = 100;
      uiPanelsMain.Panel2.Controls.Add(uiTabContainer);
      uiPanelsMain.Panel2MinSize = 300;
      uiPanelsMain.Size = new Size(980, 660);
      uiPanelsMain.SplitterDistance = 100;
      uiPanelsMain.TabIndex = 0;
      // 
      // uiBusy
      // 
      uiBusy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiBusy.Image = Properties.Resources.RedLED;
      uiBusy.Location = new Point(910, 31);
      uiBusy.Name = "uiBusy";
      uiBusy.Size = new Size(30, 30);
      uiBusy.SizeMode = PictureBoxSizeMode.Zoom;
      uiBusy.TabIndex = 17;
      uiBusy.TabStop = false;
      uiBusy.Visible = false;
      // 
      // uiIdle
      // 
      uiIdle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiIdle.Image = Properties.Resources.GreenLED;
      uiIdle.Location = new Point(946, 31);
      uiIdle.Name = "uiIdle";
      uiIdle.Size = new Size(30, 30);
      uiIdle.SizeMode = PictureBoxSizeMode.Zoom;
      uiIdle.TabIndex = 16;
      uiIdle.TabStop = false;
      // 
      // uiMBusSecondary
      // 
      uiMBusSecondary.Anchor = AnchorStyles.Top;
      uiMBusSecondary.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusSecondary.Location = new Point(537, 50);
      uiMBusSecondary.Name = "uiMBusSecondary";
      uiMBusSecondary.Size = new Size(69, 16);
      uiMBusSecondary.TabIndex = 15;
      uiMBusSecondary.Text = "?";
      // 
      // uiMBusSecondaryTxt
      // 
      uiMBusSecondaryTxt.Anchor = AnchorStyles.Top;
      uiMBusSecondaryTxt.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusSecondaryTxt.Location = new Point(374, 50);
      uiMBusSecondaryTxt.Name = "uiMBusSecondaryTxt";
      uiMBusSecondaryTxt.Size = new Size(156, 16);
      uiMBusSecondaryTxt.TabIndex = 14;
      uiMBusSecondaryTxt.Text = "M-Bus Secondary";
      uiMBusSecondaryTxt.TextAlign = ContentAlignment.TopRight;
      // 
      // uiMBusPrimary
      // 
      uiMBusPrimary.Anchor = AnchorStyles.Top;
      uiMBusPrimary.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusPrimary.Location = new Point(537, 31);
      uiMBusPrimary.Name = "uiMBusPrimary";
      uiMBusPrimary.Size = new Size(69, 16);
      uiMBusPrimary.TabIndex = 13;
      uiMBusPrimary.Text = "?";
      // 
      // uiMBusPrimaryTxt
      // 
      uiMBusPrimaryTxt.Anchor = AnchorStyles.Top;
      uiMBusPrimaryTxt.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusPrimaryTxt.Location = new Point(374, 31);
      uiMBusPrimaryTxt.Name = "uiMBusPrimaryTxt";
      uiMBusPrimaryTxt.Size = new Size(156, 16);
      uiMBusPrimaryTxt.TabIndex = 12;
      uiMBusPrimaryTxt.Text = "M-Bus Primary";
      uiMBusPrimaryTxt.TextAlign = ContentAlignment.TopRight;
      // 
      // uiAccess
      // 
      uiAccess.Anchor = AnchorStyles.Top;
      uiAccess.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAccess.Location = new Point(537, 12);
      uiAccess.Name = "uiAccess";
      uiAccess.Size = new Size(69, 16);
      uiAccess.TabIndex = 11;
      uiAccess.Text = "User";
      // 
      // uiAccessTxt
      // 
      uiAccessTxt.Anchor = AnchorStyles.Top;
      uiAccessTxt.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAccessTxt.Location = new Point(374, 12);
      uiAccessTxt.Name = "uiAccessTxt";
      uiAccessTxt.Size = new Size(156, 16);
      uiAccessTxt.TabIndex = 10;
      uiAccessTxt.Text = "Access";
      uiAccessTxt.TextAlign = ContentAlignment.TopRight;
      // 
      // uiDriver
      // 
      uiDriver.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiDriver.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDriver.Location = new Point(906, 12);
      uiDriver.Name = "uiDriver";
      uiDriver.Size = new Size(69, 16);
      uiDriver.TabIndex = 9;
      uiDriver.Text = "0.0.0";
      // 
      // uiDriverTxt
      // 
      uiDriverTxt.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiDriverTxt.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDriverTxt.Location = new Point(744, 12);
      uiDriverTxt.Name = "uiDriverTxt";
      uiDriverTxt.Size = new Size(156, 16);
      uiDriverTxt.TabIndex = 8;
      uiDriverTxt.Text = "Velnefen Library";
      uiDriverTxt.TextAlign = ContentAlignment.TopRight;
      // 
      // uiScratchpad
      // 
      uiScratchpad.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      uiScratchpad.Font = new Font("Calibri", 14F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiScratchpad.Location = new Point(111, 70);
      uiScratchpad.Name = "uiScratchpad";
      uiScratchpad.Size = new Size(627, 26);
      uiScratchpad.TabIndex = 7;
      // 
      // uiHardware
      // 
      uiHardware.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiHardware.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiHardware.Location = new Point(906, 80);
      uiHardware.Name = "uiHardware";
      uiHardware.Size = new Size(69, 16);
      uiHardware.TabIndex = 6;
      uiHardware.Text = "0.0.0";
      // 
      // uiHardwareTxt
      // 
      uiHardwareTxt.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiHardwareTxt.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiHardwareTxt.Location = new Point(744, 80);
      uiHardwareTxt.Name = "uiHardwareTxt";
      uiHardwareTxt.Size = new Size(156, 16);
      uiHardwareTxt.TabIndex = 5;
      uiHardwareTxt.Text = "Hardware";
      uiHardwareTxt.TextAlign = ContentAlignment.TopRight;
      // 
      // uiFirmware
      // 
      uiFirmware.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiFirmware.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiFirmware.Location = new Point(906, 64);
      uiFirmware.Name = "uiFirmware";
      uiFirmware.Size = new Size(69, 16);
      uiFirmware.TabIndex = 4;
      uiFirmware.Text = "0.0.0";
      // 
      // uFirmwareTxt
      // 
      uFirmwareTxt.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uFirmwareTxt.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uFirmwareTxt.Location = new Point(744, 64);
      uFirmwareTxt.Name = "uFirmwareTxt";
      uFirmwareTxt.Size = new Size(156, 16);
      uFirmwareTxt.TabIndex = 3;
      uFirmwareTxt.Text = "Firmware";
      uFirmwareTxt.TextAlign = ContentAlignment.TopRight;
      // 
      // uiSerialNumber
      // 
      uiSerialNumber.Font = new Font("Calibri", 14F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSerialNumber.Location = new Point(111, 43);
      uiSerialNumber.Name = "uiSerialNumber";
      uiSerialNumber.Size = new Size(156, 26);
      uiSerialNumber.TabIndex = 2;
      uiSerialNumber.Text = "0000000";
      // 
      // uiModelName
      // 
      uiModelName.Font = new Font("Calibri", 24F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiModelName.Location = new Point(104, 3);
      uiModelName.Name = "uiModelName";
      uiModelName.Size = new Size(223, 40);
      uiModelName.TabIndex = 1;
      uiModelName.Text = "Velnefen ST Family";
      // 
      // uiVelnefenPicture
      // 
      uiVelnefenPicture.Location = new Point(3, 3);
      uiVelnefenPicture.Name = "uiVelnefenPicture";
      uiVelnefenPicture.Size = new Size(95, 95);
      uiVelnefenPicture.SizeMode = PictureBoxSizeMode.Zoom;
      uiVelnefenPicture.TabIndex = 0;
      uiVelnefenPicture.TabStop = false;
      uiVelnefenPicture.DoubleClick += new System.EventHandler(uiVelnefenPicture_DoubleClick);
      // 
      // uiTabContainer
      // 
      uiTabContainer.Controls.Add(uiTabMenu);
      uiTabContainer.Controls.Add(uiTabWireless);
      uiTabContainer.Controls.Add(uiTabExtra);
      uiTabContainer.Controls.Add(uiData);
      uiTabContainer.Controls.Add(uiTabLog);
      uiTabContainer.Controls.Add(uiTabDebug);
      uiTabContainer.Dock = DockStyle.Fill;
      uiTabContainer.Location = new Point(0, 0);
      uiTabContainer.Name = "uiTabContainer";
      uiTabContainer.SelectedIndex = 0;
      uiTabContainer.Size = new Size(980, 556);
      uiTabContainer.TabIndex = 1;
      uiTabContainer.Text = "Sealing";
      // 
      // uiTabMenu
      // 
      uiTabMenu.Controls.Add(uiPanelsDetails);
      uiTabMenu.Location = new Point(4, 22);
      uiTabMenu.Name = "uiTabMenu";
      uiTabMenu.Padding = new Padding(3);
      uiTabMenu.Size = new Size(972, 530);
      uiTabMenu.TabIndex = 0;
      uiTabMenu.Text = "Menu";
      uiTabMenu.UseVisualStyleBackColor = true;
      // 
      // uiPanelsDetails
      // 
      uiPanelsDetails.Dock = DockStyle.Fill;
      uiPanelsDetails.FixedPanel = FixedPanel.Panel1;
      uiPanelsDetails.IsSplitterFixed = true;
      uiPanelsDetails.Location = new Point(3, 3);
      uiPanelsDetails.Name = "uiPanelsDetails";
      uiPanelsDetails.Panel1.Controls.Add(uiCategories);
      uiPanelsDetails.Panel1MinSize = 100;
      uiPanelsDetails.Panel2.Controls.Add(uiPageControls);
      uiPanelsDetails.Panel2MinSize = 600;
      uiPanelsDetails.Size = new Size(966, 524);
      uiPanelsDetails.SplitterDistance = 100;
      uiPanelsDetails.TabIndex = 0;
      // 
      // uiCategories
      // 
      uiCategories.BackColor = Color.FromArgb(255, 236, 207);
      uiCategories.Columns.AddRange(new ColumnHeader[] { uiHeaderCategory });
      uiCategories.Dock = DockStyle.Fill;
      uiCategories.Font = new Font("Lucida Sans Unicode", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCategories.HideSelection = false;
      uiCategories.Location = new Point(0, 0);
      uiCategories.MultiSelect = false;
      uiCategories.Name = "uiCategories";
      uiCategories.Size = new Size(100, 524);
      uiCategories.TabIndex = 0;
      uiCategories.UseCompatibleStateImageBehavior = false;
      uiCategories.View = View.Details;
      uiCategories.SelectedIndexChanged += new System.EventHandler(uiCategories_SelectedIndexChanged);
      // 
      // uiHeaderCategory
      // 
      uiHeaderCategory.Text = "Menu";
      uiHeaderCategory.Width = 96;
      // 
      // uiPageControls
      // 
      uiPageControls.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiPageControls.AutoScroll = true;
      uiPageControls.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      uiPageControls.BackColor = Color.Azure;
      uiPageControls.FlowDirection = FlowDirection.TopDown;
      uiPageControls.Location = new Point(0, 0);
      uiPageControls.Name = "uiPageControls";
      uiPageControls.Size = new Size(839, 521);
      uiPageControls.TabIndex = 1;
      uiPageControls.WrapContents = false;
      // 
      // uiTabWireless
      // 
      uiTabWireless.Controls.Add(uiSplitterWireless);
      uiTabWireless.Location = new Point(4, 22);
      uiTabWireless.Name = "uiTabWireless";
      uiTabWireless.Padding = new Padding(3);
      uiTabWireless.Size = new Size(972, 530);
      uiTabWireless.TabIndex = 1;
      uiTabWireless.Text = "Wireless";
      uiTabWireless.UseVisualStyleBackColor = true;
      // 
      // uiSplitterWireless
      // 
      uiSplitterWireless.Dock = DockStyle.Fill;
      uiSplitterWireless.Location = new Point(3, 3);
      uiSplitterWireless.Name = "uiSplitterWireless";
      uiSplitterWireless.Panel1.BackColor = SystemColors.ControlDarkDark;
      uiSplitterWireless.Panel1.Controls.Add(uiGroupWMBus);
      uiSplitterWireless.Panel1MinSize = 410;
      uiSplitterWireless.Panel2.BackColor = SystemColors.ControlDarkDark;
      uiSplitterWireless.Panel2.Controls.Add(uiGroupLoRa);
      uiSplitterWireless.Panel2MinSize = 410;
      uiSplitterWireless.Size = new Size(966, 524);
      uiSplitterWireless.SplitterDistance = 476;
      uiSplitterWireless.TabIndex = 2;
      // 
      // uiGroupWMBus
      // 
      uiGroupWMBus.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiGroupWMBus.BackColor = SystemColors.ControlDarkDark;
      uiGroupWMBus.Controls.Add(uiWriteWMBus);
      uiGroupWMBus.Controls.Add(uiReadWMBus);
      uiGroupWMBus.Controls.Add(uiTxtCBC_Salt_2);
      uiGroupWMBus.Controls.Add(uiTxtCBC_Salt);
      uiGroupWMBus.Controls.Add(uiCBC_Salt);
      uiGroupWMBus.Controls.Add(uiTxtCBC_Key_2);
      uiGroupWMBus.Controls.Add(uiTxtCBC_Key);
      uiGroupWMBus.Controls.Add(uiCBC_Key);
      uiGroupWMBus.Controls.Add(uiTxtCBCInitialVector_2);
      uiGroupWMBus.Controls.Add(uiTxtCBCInitialVector);
      uiGroupWMBus.Controls.Add(uiCBCInitialVector);
      uiGroupWMBus.Controls.Add(uiWMBusLogo);
      uiGroupWMBus.ForeColor = Color.White;
      uiGroupWMBus.Location = new Point(0, 4);
      uiGroupWMBus.Name = "uiGroupWMBus";
      uiGroupWMBus.Size = new Size(476, 520);
      uiGroupWMBus.TabIndex = 0;
      uiGroupWMBus.TabStop = false;
      uiGroupWMBus.Text = "WM-Bus";
      // 
      // uiWriteWMBus
      // 
      uiWriteWMBus.BackColor = SystemColors.ButtonFace;
      uiWriteWMBus.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiWriteWMBus.ForeColor = SystemColors.ControlText;
      uiWriteWMBus.Location = new Point(254, 480);
      uiWriteWMBus.Name = "uiWriteWMBus";
      uiWriteWMBus.Size = new Size(75, 26);
      uiWriteWMBus.TabIndex = 62;
      uiWriteWMBus.Text = "Write";
      uiWriteWMBus.UseVisualStyleBackColor = false;
      uiWriteWMBus.Click += new System.EventHandler(uiWriteWMBus_Click);
      // 
      // uiReadWMBus
      // 
      uiReadWMBus.BackColor = SystemColors.ButtonFace;
      uiReadWMBus.Enabled = false;
      uiReadWMBus.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiReadWMBus.ForeColor = SystemColors.ControlText;
      uiReadWMBus.Location = new Point(149, 480);
      uiReadWMBus.Name = "uiReadWMBus";
      uiReadWMBus.Size = new Size(75, 26);
      uiReadWMBus.TabIndex = 61;
      uiReadWMBus.Text = "Read";
      uiReadWMBus.UseVisualStyleBackColor = false;
      uiReadWMBus.Click += new System.EventHandler(uiReadWMBus_Click);
      // 
      // uiTxtCBC_Salt_2
      // 
      uiTxtCBC_Salt_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCBC_Salt_2.ForeColor = Color.White;
      uiTxtCBC_Salt_2.Location = new Point(18, 189);
      uiTxtCBC_Salt_2.Name = "uiTxtCBC_Salt_2";
      uiTxtCBC_Salt_2.Size = new Size(400, 16);
      uiTxtCBC_Salt_2.TabIndex = 60;
      uiTxtCBC_Salt_2.Text = "AES CBC Salt";
      uiTxtCBC_Salt_2.Visible = false;
      // 
      // uiTxtCBC_Salt
      // 
      uiTxtCBC_Salt.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCBC_Salt.ForeColor = Color.White;
      uiTxtCBC_Salt.Location = new Point(18, 166);
      uiTxtCBC_Salt.Name = "uiTxtCBC_Salt";
      uiTxtCBC_Salt.Size = new Size(220, 23);
      uiTxtCBC_Salt.TabIndex = 59;
      uiTxtCBC_Salt.Text = "Salt ( 16 Bytes )";
      uiTxtCBC_Salt.TextAlign = ContentAlignment.BottomLeft;
      uiTxtCBC_Salt.Visible = false;
      // 
      // uiCBC_Salt
      // 
      uiCBC_Salt.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCBC_Salt.Location = new Point(18, 208);
      uiCBC_Salt.Mask = "&& && && && && && && && && && && && && && && &&";
      uiCBC_Salt.Name = "uiCBC_Salt";
      uiCBC_Salt.Size = new Size(400, 23);
      uiCBC_Salt.TabIndex = 58;
      uiCBC_Salt.TextAlign = HorizontalAlignment.Center;
      uiCBC_Salt.Visible = false;
      // 
      // uiTxtCBC_Key_2
      // 
      uiTxtCBC_Key_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCBC_Key_2.ForeColor = Color.White;
      uiTxtCBC_Key_2.Location = new Point(18, 114);
      uiTxtCBC_Key_2.Name = "uiTxtCBC_Key_2";
      uiTxtCBC_Key_2.Size = new Size(400, 16);
      uiTxtCBC_Key_2.TabIndex = 57;
      uiTxtCBC_Key_2.Text = "AES CBC Key";
      // 
      // uiTxtCBC_Key
      // 
      uiTxtCBC_Key.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCBC_Key.ForeColor = Color.White;
      uiTxtCBC_Key.Location = new Point(18, 91);
      uiTxtCBC_Key.Name = "uiTxtCBC_Key";
      uiTxtCBC_Key.Size = new Size(220, 23);
      uiTxtCBC_Key.TabIndex = 56;
      uiTxtCBC_Key.Text = "Key ( 16 Bytes )";
      uiTxtCBC_Key.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiCBC_Key
      // 
      uiCBC_Key.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCBC_Key.Location = new Point(18, 133);
      uiCBC_Key.Mask = "&& && && && && && && && && && && && && && && &&";
      uiCBC_Key.Name = "uiCBC_Key";
      uiCBC_Key.Size = new Size(400, 23);
      uiCBC_Key.TabIndex = 55;
      uiCBC_Key.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtCBCInitialVector_2
      // 
      uiTxtCBCInitialVector_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCBCInitialVector_2.ForeColor = Color.White;
      uiTxtCBCInitialVector_2.Location = new Point(18, 264);
      uiTxtCBCInitialVector_2.Name = "uiTxtCBCInitialVector_2";
      uiTxtCBCInitialVector_2.Size = new Size(400, 16);
      uiTxtCBCInitialVector_2.TabIndex = 54;
      uiTxtCBCInitialVector_2.Text = "AES CBC Initial Vector";
      uiTxtCBCInitialVector_2.Visible = false;
      // 
      // uiTxtCBCInitialVector
      // 
      uiTxtCBCInitialVector.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCBCInitialVector.ForeColor = Color.White;
      uiTxtCBCInitialVector.Location = new Point(18, 241);
      uiTxtCBCInitialVector.Name = "uiTxtCBCInitialVector";
      uiTxtCBCInitialVector.Size = new Size(220, 23);
      uiTxtCBCInitialVector.TabIndex = 53;
      uiTxtCBCInitialVector.Text = "Initial Vector ( 16 Bytes )";
      uiTxtCBCInitialVector.TextAlign = ContentAlignment.BottomLeft;
      uiTxtCBCInitialVector.Visible = false;
      // 
      // uiCBCInitialVector
      // 
      uiCBCInitialVector.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCBCInitialVector.Location = new Point(18, 283);
      uiCBCInitialVector.Mask = "&& && && && && && && && && && && && && && && &&";
      uiCBCInitialVector.Name = "uiCBCInitialVector";
      uiCBCInitialVector.Size = new Size(400, 23);
      uiCBCInitialVector.TabIndex = 52;
      uiCBCInitialVector.TextAlign = HorizontalAlignment.Center;
      uiCBCInitialVector.Visible = false;
      // 
      // uiWMBusLogo
      // 
      uiWMBusLogo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiWMBusLogo.Image = Properties.Resources.WMBus;
      uiWMBusLogo.Location = new Point(371, 16);
      uiWMBusLogo.Name = "uiWMBusLogo";
      uiWMBusLogo.Size = new Size(100, 100);
      uiWMBusLogo.TabIndex = 51;
      // 
      // uiGroupLoRa
      // 
      uiGroupLoRa.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiGroupLoRa.BackColor = SystemColors.ControlDarkDark;
      uiGroupLoRa.Controls.Add(uiWriteLoRa);
      uiGroupLoRa.Controls.Add(uiReadLoRa);
      uiGroupLoRa.Controls.Add(uiLoRaLogo);
      uiGroupLoRa.Controls.Add(uiTxtNwkSKey_2);
      uiGroupLoRa.Controls.Add(uiTxtNwkSKey);
      uiGroupLoRa.Controls.Add(uiNwkSKey);
      uiGroupLoRa.Controls.Add(uiTxtAppSKey_2);
      uiGroupLoRa.Controls.Add(uiTxtAppSKey);
      uiGroupLoRa.Controls.Add(uiAppSKey);
      uiGroupLoRa.Controls.Add(uiTxtDevAddr_2);
      uiGroupLoRa.Controls.Add(uiTxtDevAddr);
      uiGroupLoRa.Controls.Add(uiDevAddr);
      uiGroupLoRa.Controls.Add(uiTxtAppKey_2);
      uiGroupLoRa.Controls.Add(uiTxtDevEUI_2);
      uiGroupLoRa.Controls.Add(uiTxtAppEUI_2);
      uiGroupLoRa.Controls.Add(uiTxtAppKey);
      uiGroupLoRa.Controls.Add(uiAppKey);
      uiGroupLoRa.Controls.Add(uiTxtAppEUI);
      uiGroupLoRa.Controls.Add(uiAppEUI);
      uiGroupLoRa.Controls.Add(uiTxtDevEUI);
      uiGroupLoRa.Controls.Add(uiDevEUI);
      uiGroupLoRa.ForeColor = Color.White;
      uiGroupLoRa.Location = new Point(0, 4);
      uiGroupLoRa.Name = "uiGroupLoRa";
      uiGroupLoRa.Size = new Size(463, 520);
      uiGroupLoRa.TabIndex = 1;
      uiGroupLoRa.TabStop = false;
      uiGroupLoRa.Text = "LoRa";
      // 
      // uiWriteLoRa
      // 
      uiWriteLoRa.BackColor = SystemColors.ButtonFace;
      uiWriteLoRa.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiWriteLoRa.ForeColor = SystemColors.ControlText;
      uiWriteLoRa.Location = new Point(256, 480);
      uiWriteLoRa.Name = "uiWriteLoRa";
      uiWriteLoRa.Size = new Size(75, 26);
      uiWriteLoRa.TabIndex = 64;
      uiWriteLoRa.Text = "Write";
      uiWriteLoRa.UseVisualStyleBackColor = false;
      uiWriteLoRa.Click += new System.EventHandler(uiWriteLoRa_Click);
      // 
      // uiReadLoRa
      // 
      uiReadLoRa.BackColor = SystemColors.ButtonFace;
      uiReadLoRa.Enabled = false;
      uiReadLoRa.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiReadLoRa.ForeColor = SystemColors.ControlText;
      uiReadLoRa.Location = new Point(151, 480);
      uiReadLoRa.Name = "uiReadLoRa";
      uiReadLoRa.Size = new Size(75, 26);
      uiReadLoRa.TabIndex = 63;
      uiReadLoRa.Text = "Read";
      uiReadLoRa.UseVisualStyleBackColor = false;
      uiReadLoRa.Click += new System.EventHandler(uiReadLoRa_Click);
      // 
      // uiLoRaLogo
      // 
      uiLoRaLogo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiLoRaLogo.Image = Properties.Resources.LoRa;
      uiLoRaLogo.Location = new Point(358, 16);
      uiLoRaLogo.Name = "uiLoRaLogo";
      uiLoRaLogo.Size = new Size(100, 100);
      uiLoRaLogo.TabIndex = 50;
      // 
      // uiTxtNwkSKey_2
      // 
      uiTxtNwkSKey_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtNwkSKey_2.ForeColor = Color.White;
      uiTxtNwkSKey_2.Location = new Point(6, 414);
      uiTxtNwkSKey_2.Name = "uiTxtNwkSKey_2";
      uiTxtNwkSKey_2.Size = new Size(400, 16);
      uiTxtNwkSKey_2.TabIndex = 49;
      uiTxtNwkSKey_2.Text = "Network Session  Key (used by network server and end-device)";
      // 
      // uiTxtNwkSKey
      // 
      uiTxtNwkSKey.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtNwkSKey.ForeColor = Color.White;
      uiTxtNwkSKey.Location = new Point(6, 391);
      uiTxtNwkSKey.Name = "uiTxtNwkSKey";
      uiTxtNwkSKey.Size = new Size(220, 23);
      uiTxtNwkSKey.TabIndex = 48;
      uiTxtNwkSKey.Text = "NwkSKey ( 16 Bytes )";
      uiTxtNwkSKey.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiNwkSKey
      // 
      uiNwkSKey.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiNwkSKey.Location = new Point(6, 433);
      uiNwkSKey.Mask = "&& && && && && && && && && && && && && && && &&";
      uiNwkSKey.Name = "uiNwkSKey";
      uiNwkSKey.Size = new Size(400, 23);
      uiNwkSKey.TabIndex = 38;
      uiNwkSKey.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtAppSKey_2
      // 
      uiTxtAppSKey_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtAppSKey_2.ForeColor = Color.White;
      uiTxtAppSKey_2.Location = new Point(6, 339);
      uiTxtAppSKey_2.Name = "uiTxtAppSKey_2";
      uiTxtAppSKey_2.Size = new Size(400, 16);
      uiTxtAppSKey_2.TabIndex = 47;
      uiTxtAppSKey_2.Text = "Application Session Key (used by application server and end-device)";
      // 
      // uiTxtAppSKey
      // 
      uiTxtAppSKey.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtAppSKey.ForeColor = Color.White;
      uiTxtAppSKey.Location = new Point(6, 316);
      uiTxtAppSKey.Name = "uiTxtAppSKey";
      uiTxtAppSKey.Size = new Size(220, 23);
      uiTxtAppSKey.TabIndex = 46;
      uiTxtAppSKey.Text = "AppSKey ( 16 Bytes )";
      uiTxtAppSKey.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiAppSKey
      // 
      uiAppSKey.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAppSKey.Location = new Point(6, 358);
      uiAppSKey.Mask = "&& && && && && && && && && && && && && && && &&";
      uiAppSKey.Name = "uiAppSKey";
      uiAppSKey.Size = new Size(400, 23);
      uiAppSKey.TabIndex = 36;
      uiAppSKey.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtDevAddr_2
      // 
      uiTxtDevAddr_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtDevAddr_2.ForeColor = Color.White;
      uiTxtDevAddr_2.Location = new Point(6, 264);
      uiTxtDevAddr_2.Name = "uiTxtDevAddr_2";
      uiTxtDevAddr_2.Size = new Size(220, 16);
      uiTxtDevAddr_2.TabIndex = 45;
      uiTxtDevAddr_2.Text = "End-Device Address";
      // 
      // uiTxtDevAddr
      // 
      uiTxtDevAddr.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtDevAddr.ForeColor = Color.White;
      uiTxtDevAddr.Location = new Point(6, 241);
      uiTxtDevAddr.Name = "uiTxtDevAddr";
      uiTxtDevAddr.Size = new Size(220, 23);
      uiTxtDevAddr.TabIndex = 44;
      uiTxtDevAddr.Text = "DevAddr ( 4 Bytes )";
      uiTxtDevAddr.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiDevAddr
      // 
      uiDevAddr.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDevAddr.Location = new Point(6, 283);
      uiDevAddr.Mask = "&& && && &&";
      uiDevAddr.Name = "uiDevAddr";
      uiDevAddr.Size = new Size(220, 23);
      uiDevAddr.TabIndex = 35;
      uiDevAddr.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtAppKey_2
      // 
      uiTxtAppKey_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtAppKey_2.ForeColor = Color.White;
      uiTxtAppKey_2.Location = new Point(6, 189);
      uiTxtAppKey_2.Name = "uiTxtAppKey_2";
      uiTxtAppKey_2.Size = new Size(400, 16);
      uiTxtAppKey_2.TabIndex = 43;
      uiTxtAppKey_2.Text = "Application Key (AES-128 root key  specific for the end-device)";
      // 
      // uiTxtDevEUI_2
      // 
      uiTxtDevEUI_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtDevEUI_2.ForeColor = Color.White;
      uiTxtDevEUI_2.Location = new Point(6, 114);
      uiTxtDevEUI_2.Name = "uiTxtDevEUI_2";
      uiTxtDevEUI_2.Size = new Size(220, 16);
      uiTxtDevEUI_2.TabIndex = 42;
      uiTxtDevEUI_2.Text = "Device Extended Unique Identifier";
      // 
      // uiTxtAppEUI_2
      // 
      uiTxtAppEUI_2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtAppEUI_2.ForeColor = Color.White;
      uiTxtAppEUI_2.Location = new Point(6, 39);
      uiTxtAppEUI_2.Name = "uiTxtAppEUI_2";
      uiTxtAppEUI_2.Size = new Size(220, 16);
      uiTxtAppEUI_2.TabIndex = 41;
      uiTxtAppEUI_2.Text = "Application Extended Unique Identifier";
      // 
      // uiTxtAppKey
      // 
      uiTxtAppKey.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtAppKey.ForeColor = Color.White;
      uiTxtAppKey.Location = new Point(6, 166);
      uiTxtAppKey.Name = "uiTxtAppKey";
      uiTxtAppKey.Size = new Size(220, 23);
      uiTxtAppKey.TabIndex = 40;
      uiTxtAppKey.Text = "AppKey ( 16 Bytes )";
      uiTxtAppKey.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiAppKey
      // 
      uiAppKey.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAppKey.Location = new Point(6, 208);
      uiAppKey.Mask = "&& && && && && && && && && && && && && && && &&";
      uiAppKey.Name = "uiAppKey";
      uiAppKey.Size = new Size(400, 23);
      uiAppKey.TabIndex = 34;
      uiAppKey.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtAppEUI
      // 
      uiTxtAppEUI.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtAppEUI.ForeColor = Color.White;
      uiTxtAppEUI.Location = new Point(6, 16);
      uiTxtAppEUI.Name = "uiTxtAppEUI";
      uiTxtAppEUI.Size = new Size(220, 23);
      uiTxtAppEUI.TabIndex = 39;
      uiTxtAppEUI.Text = "AppEUI ( 8 Bytes )";
      uiTxtAppEUI.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiAppEUI
      // 
      uiAppEUI.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAppEUI.Location = new Point(6, 58);
      uiAppEUI.Mask = "&& && && && && && && &&";
      uiAppEUI.Name = "uiAppEUI";
      uiAppEUI.Size = new Size(220, 23);
      uiAppEUI.TabIndex = 32;
      uiAppEUI.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtDevEUI
      // 
      uiTxtDevEUI.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtDevEUI.ForeColor = Color.White;
      uiTxtDevEUI.Location = new Point(6, 91);
      uiTxtDevEUI.Name = "uiTxtDevEUI";
      uiTxtDevEUI.Size = new Size(220, 23);
      uiTxtDevEUI.TabIndex = 37;
      uiTxtDevEUI.Text = "DevEUI ( 8 Bytes )";
      uiTxtDevEUI.TextAlign = ContentAlignment.BottomLeft;
      // 
      // uiDevEUI
      // 
      uiDevEUI.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDevEUI.Location = new Point(6, 133);
      uiDevEUI.Mask = "&& && && && && && && &&";
      uiDevEUI.Name = "uiDevEUI";
      uiDevEUI.Size = new Size(220, 23);
      uiDevEUI.TabIndex = 33;
      uiDevEUI.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTabExtra
      // 
      uiTabExtra.BackColor = SystemColors.ControlDarkDark;
      uiTabExtra.Controls.Add(uiExportParameter);
      uiTabExtra.Controls.Add(uiTxtRefreshDeviceInfo);
      uiTabExtra.Controls.Add(uiCalibration);
      uiTabExtra.Controls.Add(uiTelegramType);
      uiTabExtra.Controls.Add(uiTelegramTypeTxt);
      uiTabExtra.Controls.Add(uiLockLevels);
      uiTabExtra.Controls.Add(uiLockLevelTxt);
      uiTabExtra.Controls.Add(uiMBusSecondaryAddress);
      uiTabExtra.Controls.Add(uiMBusSecondaryAddressTxt);
      uiTabExtra.Controls.Add(uiMBusAddressing);
      uiTabExtra.Controls.Add(uiMBusPrimaryAddress);
      uiTabExtra.Controls.Add(uiMBusPrimaryAddressTxt);
      uiTabExtra.Controls.Add(uiMeasuringPoint);
      uiTabExtra.Controls.Add(uiScratchpadTxt);
      uiTabExtra.Controls.Add(uiEditMBusSecondaryAddress);
      uiTabExtra.Controls.Add(uiRefreshDeviceInfo);
      uiTabExtra.Controls.Add(uiEditMBusPrimaryAddress);
      uiTabExtra.Controls.Add(uiEditScratchpad);
      uiTabExtra.Location = new Point(4, 22);
      uiTabExtra.Name = "uiTabExtra";
      uiTabExtra.Padding = new Padding(3);
      uiTabExtra.Size = new Size(972, 530);
      uiTabExtra.TabIndex = 2;
      uiTabExtra.Text = "Extras";
      uiTabExtra.VisibleChanged += new System.EventHandler(uiTabExtra_Enter);
      // 
      // uiExportParameter
      // 
      uiExportParameter.Controls.Add(uiSelectLoggerIndex);
      uiExportParameter.Controls.Add(uiTxtCurrentLoggerIndex);
      uiExportParameter.Controls.Add(uiCurrentLoggerIndex);
      uiExportParameter.Controls.Add(uiTxtLastLoggerIndex);
      uiExportParameter.Controls.Add(uiLastLoggerIndex);
      uiExportParameter.Controls.Add(uiTxtFirstLoggerIndex);
      uiExportParameter.Controls.Add(uiFirstLoggerIndex);
      uiExportParameter.Controls.Add(uiTxtSeparator);
      uiExportParameter.Controls.Add(uiSeparator);
      uiExportParameter.Controls.Add(uiSeparatorCharacter);
      uiExportParameter.Controls.Add(uiSeparatorCustom);
      uiExportParameter.Controls.Add(uiExportData);
      uiExportParameter.Controls.Add(uiSeparatorComma);
      uiExportParameter.Controls.Add(uiSeparatorSemicolon);
      uiExportParameter.Controls.Add(uiSeparatorTabulator);
      uiExportParameter.ForeColor = Color.White;
      uiExportParameter.Location = new Point(17, 285);
      uiExportParameter.Name = "uiExportParameter";
      uiExportParameter.Size = new Size(895, 94);
      uiExportParameter.TabIndex = 68;
      uiExportParameter.TabStop = false;
      uiExportParameter.Text = "Export Settings";
      // 
      // uiSelectLoggerIndex
      // 
      uiSelectLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSelectLoggerIndex.ForeColor = SystemColors.ControlText;
      uiSelectLoggerIndex.Location = new Point(760, 57);
      uiSelectLoggerIndex.Name = "uiSelectLoggerIndex";
      uiSelectLoggerIndex.Size = new Size(100, 25);
      uiSelectLoggerIndex.TabIndex = 84;
      uiSelectLoggerIndex.Text = "Select";
      uiSelectLoggerIndex.UseVisualStyleBackColor = true;
      uiSelectLoggerIndex.Click += new System.EventHandler(uiSelectLoggerIndex_Click);
      // 
      // uiTxtCurrentLoggerIndex
      // 
      uiTxtCurrentLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCurrentLoggerIndex.ForeColor = Color.White;
      uiTxtCurrentLoggerIndex.Location = new Point(467, 55);
      uiTxtCurrentLoggerIndex.Name = "uiTxtCurrentLoggerIndex";
      uiTxtCurrentLoggerIndex.Size = new Size(150, 23);
      uiTxtCurrentLoggerIndex.TabIndex = 83;
      uiTxtCurrentLoggerIndex.Text = "Current Logger Index";
      uiTxtCurrentLoggerIndex.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiCurrentLoggerIndex
      // 
      uiCurrentLoggerIndex.BackColor = Color.Azure;
      uiCurrentLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCurrentLoggerIndex.Location = new Point(623, 57);
      uiCurrentLoggerIndex.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
      uiCurrentLoggerIndex.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      uiCurrentLoggerIndex.Name = "uiCurrentLoggerIndex";
      uiCurrentLoggerIndex.Size = new Size(60, 23);
      uiCurrentLoggerIndex.TabIndex = 82;
      uiCurrentLoggerIndex.TextAlign = HorizontalAlignment.Center;
      uiCurrentLoggerIndex.Value = new decimal(new int[] { 1, 0, 0, 0 });
      uiCurrentLoggerIndex.ValueChanged += new System.EventHandler(uiCurrentLoggerIndex_ValueChanged);
      // 
      // uiTxtLastLoggerIndex
      // 
      uiTxtLastLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtLastLoggerIndex.ForeColor = Color.White;
      uiTxtLastLoggerIndex.Location = new Point(247, 53);
      uiTxtLastLoggerIndex.Name = "uiTxtLastLoggerIndex";
      uiTxtLastLoggerIndex.Size = new Size(150, 23);
      uiTxtLastLoggerIndex.TabIndex = 81;
      uiTxtLastLoggerIndex.Text = "Last Logger Index";
      uiTxtLastLoggerIndex.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiLastLoggerIndex
      // 
      uiLastLoggerIndex.BackColor = Color.Azure;
      uiLastLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiLastLoggerIndex.Location = new Point(403, 55);
      uiLastLoggerIndex.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
      uiLastLoggerIndex.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      uiLastLoggerIndex.Name = "uiLastLoggerIndex";
      uiLastLoggerIndex.Size = new Size(60, 23);
      uiLastLoggerIndex.TabIndex = 80;
      uiLastLoggerIndex.TextAlign = HorizontalAlignment.Center;
      uiLastLoggerIndex.Value = new decimal(new int[] { 10, 0, 0, 0 });
      uiLastLoggerIndex.ValueChanged += new System.EventHandler(uiLastLoggerIndex_ValueChanged);
      // 
      // uiTxtFirstLoggerIndex
      // 
      uiTxtFirstLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtFirstLoggerIndex.ForeColor = Color.White;
      uiTxtFirstLoggerIndex.Location = new Point(27, 53);
      uiTxtFirstLoggerIndex.Name = "uiTxtFirstLoggerIndex";
      uiTxtFirstLoggerIndex.Size = new Size(150, 23);
      uiTxtFirstLoggerIndex.TabIndex = 79;
      uiTxtFirstLoggerIndex.Text = "First Logger Index";
      uiTxtFirstLoggerIndex.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiFirstLoggerIndex
      // 
      uiFirstLoggerIndex.BackColor = Color.Azure;
      uiFirstLoggerIndex.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiFirstLoggerIndex.Location = new Point(183, 55);
      uiFirstLoggerIndex.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
      uiFirstLoggerIndex.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      uiFirstLoggerIndex.Name = "uiFirstLoggerIndex";
      uiFirstLoggerIndex.Size = new Size(60, 23);
      uiFirstLoggerIndex.TabIndex = 78;
      uiFirstLoggerIndex.TextAlign = HorizontalAlignment.Center;
      uiFirstLoggerIndex.Value = new decimal(new int[] { 1, 0, 0, 0 });
      uiFirstLoggerIndex.ValueChanged += new System.EventHandler(uiFirstLoggerIndex_ValueChanged);
      // 
      // uiTxtSeparator
      // 
      uiTxtSeparator.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtSeparator.ForeColor = Color.White;
      uiTxtSeparator.Location = new Point(11, 19);
      uiTxtSeparator.Name = "uiTxtSeparator";
      uiTxtSeparator.Size = new Size(100, 23);
      uiTxtSeparator.TabIndex = 77;
      uiTxtSeparator.Text = "Separator";
      uiTxtSeparator.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiSeparator
      // 
      uiSeparator.BorderStyle = BorderStyle.Fixed3D;
      uiSeparator.Font = new Font("Arial Black", 10F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
      uiSeparator.Location = new Point(117, 20);
      uiSeparator.Name = "uiSeparator";
      uiSeparator.Size = new Size(60, 25);
      uiSeparator.TabIndex = 70;
      uiSeparator.Text = ";";
      uiSeparator.TextAlign = ContentAlignment.TopCenter;
      // 
      // uiSeparatorCharacter
      // 
      uiSeparatorCharacter.BackColor = Color.Azure;
      uiSeparatorCharacter.Font = new Font("Arial", 10F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
      uiSeparatorCharacter.Location = new Point(633, 19);
      uiSeparatorCharacter.Name = "uiSeparatorCharacter";
      uiSeparatorCharacter.Size = new Size(50, 23);
      uiSeparatorCharacter.TabIndex = 69;
      uiSeparatorCharacter.TextAlign = HorizontalAlignment.Center;
      uiSeparatorCharacter.TextChanged += new System.EventHandler(uiSeparatorCharacter_TextChanged);
      // 
      // uiSeparatorCustom
      // 
      uiSeparatorCustom.CheckAlign = ContentAlignment.MiddleRight;
      uiSeparatorCustom.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSeparatorCustom.ForeColor = Color.White;
      uiSeparatorCustom.Location = new Point(527, 20);
      uiSeparatorCustom.Name = "uiSeparatorCustom";
      uiSeparatorCustom.Size = new Size(100, 21);
      uiSeparatorCustom.TabIndex = 68;
      uiSeparatorCustom.Text = "Custom";
      uiSeparatorCustom.TextAlign = ContentAlignment.MiddleRight;
      uiSeparatorCustom.UseVisualStyleBackColor = true;
      uiSeparatorCustom.CheckedChanged += new System.EventHandler(uiSeparatorCustom_CheckedChanged);
      // 
      // uiExportData
      // 
      uiExportData.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiExportData.ForeColor = SystemColors.ControlText;
      uiExportData.Location = new Point(760, 20);
      uiExportData.Name = "uiExportData";
      uiExportData.Size = new Size(100, 25);
      uiExportData.TabIndex = 67;
      uiExportData.Text = "Export Data";
      uiExportData.UseVisualStyleBackColor = true;
      uiExportData.Click += new System.EventHandler(uiExportData_Click);
      // 
      // uiSeparatorComma
      // 
      uiSeparatorComma.CheckAlign = ContentAlignment.MiddleRight;
      uiSeparatorComma.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSeparatorComma.ForeColor = Color.White;
      uiSeparatorComma.Location = new Point(210, 20);
      uiSeparatorComma.Name = "uiSeparatorComma";
      uiSeparatorComma.Size = new Size(100, 21);
      uiSeparatorComma.TabIndex = 61;
      uiSeparatorComma.Text = "Comma";
      uiSeparatorComma.TextAlign = ContentAlignment.MiddleRight;
      uiSeparatorComma.UseVisualStyleBackColor = true;
      uiSeparatorComma.CheckedChanged += new System.EventHandler(uiSeparatorComma_CheckedChanged);
      // 
      // uiSeparatorSemicolon
      // 
      uiSeparatorSemicolon.CheckAlign = ContentAlignment.MiddleRight;
      uiSeparatorSemicolon.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSeparatorSemicolon.ForeColor = Color.White;
      uiSeparatorSemicolon.Location = new Point(421, 20);
      uiSeparatorSemicolon.Name = "uiSeparatorSemicolon";
      uiSeparatorSemicolon.Size = new Size(100, 21);
      uiSeparatorSemicolon.TabIndex = 63;
      uiSeparatorSemicolon.Text = "Semicolon";
      uiSeparatorSemicolon.TextAlign = ContentAlignment.MiddleRight;
      uiSeparatorSemicolon.UseVisualStyleBackColor = true;
      uiSeparatorSemicolon.CheckedChanged += new System.EventHandler(uiSeparatorSemicolon_CheckedChanged);
      // 
      // uiSeparatorTabulator
      // 
      uiSeparatorTabulator.CheckAlign = ContentAlignment.MiddleRight;
      uiSeparatorTabulator.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSeparatorTabulator.ForeColor = Color.White;
      uiSeparatorTabulator.Location = new Point(316, 20);
      uiSeparatorTabulator.Name = "uiSeparatorTabulator";
      uiSeparatorTabulator.Size = new Size(100, 21);
      uiSeparatorTabulator.TabIndex = 62;
      uiSeparatorTabulator.Text = "Tabulator";
      uiSeparatorTabulator.TextAlign = ContentAlignment.MiddleRight;
      uiSeparatorTabulator.UseVisualStyleBackColor = true;
      uiSeparatorTabulator.CheckedChanged += new System.EventHandler(uiSeparatorTabulator_CheckedChanged);
      // 
      // uiTxtRefreshDeviceInfo
      // 
      uiTxtRefreshDeviceInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      uiTxtRefreshDeviceInfo.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtRefreshDeviceInfo.ForeColor = Color.White;
      uiTxtRefreshDeviceInfo.Location = new Point(2930, 2238);
      uiTxtRefreshDeviceInfo.Name = "uiTxtRefreshDeviceInfo";
      uiTxtRefreshDeviceInfo.Size = new Size(261, 23);
      uiTxtRefreshDeviceInfo.TabIndex = 75;
      uiTxtRefreshDeviceInfo.Text = "Read Device Information";
      uiTxtRefreshDeviceInfo.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiCalibration
      // 
      uiCalibration.Controls.Add(uiUnlock);
      uiCalibration.Controls.Add(uiCounterReset);
      uiCalibration.Controls.Add(uiBreakSeal);
      uiCalibration.Controls.Add(uiCalibrationOffice);
      uiCalibration.Controls.Add(uiTxtCalibrationOffice);
      uiCalibration.Controls.Add(uiCalibrationYear);
      uiCalibration.Controls.Add(uiTxtCalibrationYear);
      uiCalibration.Controls.Add(uiTxtRefreshDongleState);
      uiCalibration.Controls.Add(uiRefreshDongleState);
      uiCalibration.Controls.Add(uiEditCalibration);
      uiCalibration.Controls.Add(uiCalibrationPeriod);
      uiCalibration.Controls.Add(uiTxtCalibrationPeriod);
      uiCalibration.Controls.Add(uiCalibrationIssuer);
      uiCalibration.Controls.Add(uiTxtCalibrationIssuer);
      uiCalibration.ForeColor = Color.White;
      uiCalibration.Location = new Point(17, 385);
      uiCalibration.Name = "uiCalibration";
      uiCalibration.Size = new Size(895, 124);
      uiCalibration.TabIndex = 68;
      uiCalibration.TabStop = false;
      uiCalibration.Text = "Calibration";
      // 
      // uiCounterReset
      // 
      uiCounterReset.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiCounterReset.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCounterReset.ForeColor = Color.Black;
      uiCounterReset.Location = new Point(735, 91);
      uiCounterReset.Margin = new Padding(2);
      uiCounterReset.Name = "uiCounterReset";
      uiCounterReset.Size = new Size(125, 28);
      uiCounterReset.TabIndex = 82;
      uiCounterReset.Text = "Counter Reset";
      uiCounterReset.UseVisualStyleBackColor = true;
      uiCounterReset.Visible = false;
      uiCounterReset.Click += new System.EventHandler(uiCounterReset_Click);
      // 
      // uiBreakSeal
      // 
      uiBreakSeal.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiBreakSeal.BackColor = Color.Transparent;
      uiBreakSeal.BackgroundImage = Properties.Resources.Unlock;
      uiBreakSeal.BackgroundImageLayout = ImageLayout.Zoom;
      uiBreakSeal.Location = new Point(203, 19);
      uiBreakSeal.Name = "uiBreakSeal";
      uiBreakSeal.Size = new Size(40, 40);
      uiBreakSeal.TabIndex = 81;
      uiBreakSeal.UseVisualStyleBackColor = false;
      uiBreakSeal.Visible = false;
      uiBreakSeal.Click += new System.EventHandler(uiBreakSeal_Click);
      // 
      // uiCalibrationOffice
      // 
      uiCalibrationOffice.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      uiCalibrationOffice.BackColor = Color.Azure;
      uiCalibrationOffice.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCalibrationOffice.Location = new Point(98, 93);
      uiCalibrationOffice.Name = "uiCalibrationOffice";
      uiCalibrationOffice.ReadOnly = true;
      uiCalibrationOffice.Size = new Size(632, 23);
      uiCalibrationOffice.TabIndex = 80;
      uiCalibrationOffice.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtCalibrationOffice
      // 
      uiTxtCalibrationOffice.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCalibrationOffice.ForeColor = Color.White;
      uiTxtCalibrationOffice.Location = new Point(12, 93);
      uiTxtCalibrationOffice.Name = "uiTxtCalibrationOffice";
      uiTxtCalibrationOffice.Size = new Size(80, 23);
      uiTxtCalibrationOffice.TabIndex = 79;
      uiTxtCalibrationOffice.Text = "Office";
      uiTxtCalibrationOffice.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiCalibrationYear
      // 
      uiCalibrationYear.BackColor = Color.Azure;
      uiCalibrationYear.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCalibrationYear.Location = new Point(98, 55);
      uiCalibrationYear.Name = "uiCalibrationYear";
      uiCalibrationYear.Size = new Size(80, 23);
      uiCalibrationYear.TabIndex = 78;
      uiCalibrationYear.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtCalibrationYear
      // 
      uiTxtCalibrationYear.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCalibrationYear.ForeColor = Color.White;
      uiTxtCalibrationYear.Location = new Point(11, 55);
      uiTxtCalibrationYear.Name = "uiTxtCalibrationYear";
      uiTxtCalibrationYear.Size = new Size(80, 23);
      uiTxtCalibrationYear.TabIndex = 77;
      uiTxtCalibrationYear.Text = "Year";
      uiTxtCalibrationYear.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiTxtRefreshDongleState
      // 
      uiTxtRefreshDongleState.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtRefreshDongleState.ForeColor = Color.White;
      uiTxtRefreshDongleState.Location = new Point(433, 28);
      uiTxtRefreshDongleState.Name = "uiTxtRefreshDongleState";
      uiTxtRefreshDongleState.Size = new Size(241, 23);
      uiTxtRefreshDongleState.TabIndex = 76;
      uiTxtRefreshDongleState.Text = "Read Authorization Information";
      uiTxtRefreshDongleState.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // uiRefreshDongleState
      // 
      uiRefreshDongleState.Image = Properties.Resources.Refresh;
      uiRefreshDongleState.Location = new Point(386, 19);
      uiRefreshDongleState.Name = "uiRefreshDongleState";
      uiRefreshDongleState.Size = new Size(40, 40);
      uiRefreshDongleState.TabIndex = 75;
      uiRefreshDongleState.UseVisualStyleBackColor = true;
      uiRefreshDongleState.Click += new System.EventHandler(uiRefreshDongleState_Click);
      // 
      // uiEditCalibration
      // 
      uiEditCalibration.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiEditCalibration.BackColor = Color.Transparent;
      uiEditCalibration.BackgroundImage = Properties.Resources.Pencil;
      uiEditCalibration.BackgroundImageLayout = ImageLayout.Center;
      uiEditCalibration.Location = new Point(325, 19);
      uiEditCalibration.Name = "uiEditCalibration";
      uiEditCalibration.Size = new Size(40, 40);
      uiEditCalibration.TabIndex = 74;
      uiEditCalibration.UseVisualStyleBackColor = false;
      uiEditCalibration.Visible = false;
      uiEditCalibration.Click += new System.EventHandler(uiEditCalibration_Click);
      // 
      // uiCalibrationPeriod
      // 
      uiCalibrationPeriod.BackColor = Color.Azure;
      uiCalibrationPeriod.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCalibrationPeriod.Location = new Point(780, 56);
      uiCalibrationPeriod.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
      uiCalibrationPeriod.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      uiCalibrationPeriod.Name = "uiCalibrationPeriod";
      uiCalibrationPeriod.Size = new Size(80, 23);
      uiCalibrationPeriod.TabIndex = 60;
      uiCalibrationPeriod.TextAlign = HorizontalAlignment.Center;
      uiCalibrationPeriod.Value = new decimal(new int[] { 5, 0, 0, 0 });
      uiCalibrationPeriod.Visible = false;
      // 
      // uiTxtCalibrationPeriod
      // 
      uiTxtCalibrationPeriod.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCalibrationPeriod.ForeColor = Color.White;
      uiTxtCalibrationPeriod.Location = new Point(693, 56);
      uiTxtCalibrationPeriod.Name = "uiTxtCalibrationPeriod";
      uiTxtCalibrationPeriod.Size = new Size(80, 23);
      uiTxtCalibrationPeriod.TabIndex = 58;
      uiTxtCalibrationPeriod.Text = "Period";
      uiTxtCalibrationPeriod.TextAlign = ContentAlignment.MiddleRight;
      uiTxtCalibrationPeriod.Visible = false;
      // 
      // uiCalibrationIssuer
      // 
      uiCalibrationIssuer.BackColor = Color.Azure;
      uiCalibrationIssuer.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiCalibrationIssuer.Location = new Point(98, 19);
      uiCalibrationIssuer.Name = "uiCalibrationIssuer";
      uiCalibrationIssuer.ReadOnly = true;
      uiCalibrationIssuer.Size = new Size(80, 23);
      uiCalibrationIssuer.TabIndex = 57;
      uiCalibrationIssuer.TextAlign = HorizontalAlignment.Center;
      // 
      // uiTxtCalibrationIssuer
      // 
      uiTxtCalibrationIssuer.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTxtCalibrationIssuer.ForeColor = Color.White;
      uiTxtCalibrationIssuer.Location = new Point(12, 19);
      uiTxtCalibrationIssuer.Name = "uiTxtCalibrationIssuer";
      uiTxtCalibrationIssuer.Size = new Size(80, 23);
      uiTxtCalibrationIssuer.TabIndex = 56;
      uiTxtCalibrationIssuer.Text = "Mark";
      uiTxtCalibrationIssuer.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiTelegramType
      // 
      uiTelegramType.Controls.Add(uiTelegramStandard);
      uiTelegramType.Controls.Add(uiTelegramShort);
      uiTelegramType.Controls.Add(uiTelegramService);
      uiTelegramType.Controls.Add(uiEditTelegramType);
      uiTelegramType.ForeColor = Color.White;
      uiTelegramType.Location = new Point(232, 175);
      uiTelegramType.Name = "uiTelegramType";
      uiTelegramType.Size = new Size(680, 41);
      uiTelegramType.TabIndex = 74;
      uiTelegramType.TabStop = false;
      // 
      // uiTelegramStandard
      // 
      uiTelegramStandard.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTelegramStandard.ForeColor = Color.White;
      uiTelegramStandard.Location = new Point(10, 12);
      uiTelegramStandard.Name = "uiTelegramStandard";
      uiTelegramStandard.Size = new Size(120, 24);
      uiTelegramStandard.TabIndex = 61;
      uiTelegramStandard.Text = "Standard";
      uiTelegramStandard.UseVisualStyleBackColor = true;
      // 
      // uiTelegramShort
      // 
      uiTelegramShort.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTelegramShort.ForeColor = Color.White;
      uiTelegramShort.Location = new Point(270, 12);
      uiTelegramShort.Name = "uiTelegramShort";
      uiTelegramShort.Size = new Size(120, 21);
      uiTelegramShort.TabIndex = 63;
      uiTelegramShort.Text = "Short";
      uiTelegramShort.UseVisualStyleBackColor = true;
      // 
      // uiTelegramService
      // 
      uiTelegramService.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTelegramService.ForeColor = Color.White;
      uiTelegramService.Location = new Point(140, 12);
      uiTelegramService.Name = "uiTelegramService";
      uiTelegramService.Size = new Size(120, 21);
      uiTelegramService.TabIndex = 62;
      uiTelegramService.Text = "Service";
      uiTelegramService.UseVisualStyleBackColor = true;
      // 
      // uiEditTelegramType
      // 
      uiEditTelegramType.BackColor = Color.Transparent;
      uiEditTelegramType.BackgroundImage = Properties.Resources.Pencil;
      uiEditTelegramType.BackgroundImageLayout = ImageLayout.Center;
      uiEditTelegramType.Location = new Point(648, 8);
      uiEditTelegramType.Name = "uiEditTelegramType";
      uiEditTelegramType.Size = new Size(30, 30);
      uiEditTelegramType.TabIndex = 73;
      uiEditTelegramType.UseVisualStyleBackColor = false;
      uiEditTelegramType.Click += new System.EventHandler(uiEditTelegramType_Click);
      // 
      // uiTelegramTypeTxt
      // 
      uiTelegramTypeTxt.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiTelegramTypeTxt.ForeColor = Color.White;
      uiTelegramTypeTxt.Location = new Point(6, 185);
      uiTelegramTypeTxt.Name = "uiTelegramTypeTxt";
      uiTelegramTypeTxt.Size = new Size(220, 23);
      uiTelegramTypeTxt.TabIndex = 72;
      uiTelegramTypeTxt.Text = "Telegram Type";
      uiTelegramTypeTxt.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiLockLevels
      // 
      uiLockLevels.Controls.Add(uiLockLevelProduction);
      uiLockLevels.Controls.Add(uiLockLevelUser);
      uiLockLevels.Controls.Add(uiLockLevelProgram);
      uiLockLevels.Controls.Add(uiLockLevelService);
      uiLockLevels.Controls.Add(uiEditLockLevel);
      uiLockLevels.ForeColor = Color.White;
      uiLockLevels.Location = new Point(232, 129);
      uiLockLevels.Name = "uiLockLevels";
      uiLockLevels.Size = new Size(680, 41);
      uiLockLevels.TabIndex = 71;
      uiLockLevels.TabStop = false;
      // 
      // uiLockLevelProduction
      // 
      uiLockLevelProduction.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiLockLevelProduction.ForeColor = Color.White;
      uiLockLevelProduction.Location = new Point(400, 12);
      uiLockLevelProduction.Name = "uiLockLevelProduction";
      uiLockLevelProduction.Size = new Size(120, 21);
      uiLockLevelProduction.TabIndex = 64;
      uiLockLevelProduction.Text = "Production";
      uiLockLevelProduction.UseVisualStyleBackColor = true;
      uiLockLevelProduction.Visible = false;
      // 
      // uiLockLevelUser
      // 
      uiLockLevelUser.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiLockLevelUser.ForeColor = Color.White;
      uiLockLevelUser.Location = new Point(10, 12);
      uiLockLevelUser.Name = "uiLockLevelUser";
      uiLockLevelUser.Size = new Size(120, 24);
      uiLockLevelUser.TabIndex = 61;
      uiLockLevelUser.Text = "User";
      uiLockLevelUser.UseVisualStyleBackColor = true;
      // 
      // uiLockLevelProgram
      // 
      uiLockLevelProgram.Enabled = false;
      uiLockLevelProgram.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiLockLevelProgram.ForeColor = Color.White;
      uiLockLevelProgram.Location = new Point(270, 12);
      uiLockLevelProgram.Name = "uiLockLevelProgram";
      uiLockLevelProgram.Size = new Size(120, 21);
      uiLockLevelProgram.TabIndex = 63;
      uiLockLevelProgram.Text = "Program";
      uiLockLevelProgram.UseVisualStyleBackColor = true;
      // 
      // uiLockLevelService
      // 
      uiLockLevelService.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiLockLevelService.ForeColor = Color.White;
      uiLockLevelService.Location = new Point(140, 12);
      uiLockLevelService.Name = "uiLockLevelService";
      uiLockLevelService.Size = new Size(120, 21);
      uiLockLevelService.TabIndex = 62;
      uiLockLevelService.Text = "Service";
      uiLockLevelService.UseVisualStyleBackColor = true;
      // 
      // uiEditLockLevel
      // 
      uiEditLockLevel.BackColor = Color.Transparent;
      uiEditLockLevel.BackgroundImage = Properties.Resources.Pencil;
      uiEditLockLevel.BackgroundImageLayout = ImageLayout.Center;
      uiEditLockLevel.Location = new Point(648, 8);
      uiEditLockLevel.Name = "uiEditLockLevel";
      uiEditLockLevel.Size = new Size(30, 30);
      uiEditLockLevel.TabIndex = 70;
      uiEditLockLevel.UseVisualStyleBackColor = false;
      uiEditLockLevel.Click += new System.EventHandler(uiEditLockLevel_Click);
      // 
      // uiLockLevelTxt
      // 
      uiLockLevelTxt.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiLockLevelTxt.ForeColor = Color.White;
      uiLockLevelTxt.Location = new Point(6, 139);
      uiLockLevelTxt.Name = "uiLockLevelTxt";
      uiLockLevelTxt.Size = new Size(220, 23);
      uiLockLevelTxt.TabIndex = 69;
      uiLockLevelTxt.Text = "Device Access";
      uiLockLevelTxt.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiMBusSecondaryAddress
      // 
      uiMBusSecondaryAddress.BackColor = Color.Azure;
      uiMBusSecondaryAddress.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusSecondaryAddress.Location = new Point(232, 100);
      uiMBusSecondaryAddress.Maximum = new decimal(new int[] { 99999999, 0, 0, 0 });
      uiMBusSecondaryAddress.Name = "uiMBusSecondaryAddress";
      uiMBusSecondaryAddress.Size = new Size(120, 23);
      uiMBusSecondaryAddress.TabIndex = 66;
      uiMBusSecondaryAddress.TextAlign = HorizontalAlignment.Center;
      // 
      // uiMBusSecondaryAddressTxt
      // 
      uiMBusSecondaryAddressTxt.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusSecondaryAddressTxt.ForeColor = Color.White;
      uiMBusSecondaryAddressTxt.Location = new Point(3, 99);
      uiMBusSecondaryAddressTxt.Name = "uiMBusSecondaryAddressTxt";
      uiMBusSecondaryAddressTxt.Size = new Size(220, 23);
      uiMBusSecondaryAddressTxt.TabIndex = 65;
      uiMBusSecondaryAddressTxt.Text = "M-Bus Secondary Address";
      uiMBusSecondaryAddressTxt.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiMBusAddressing
      // 
      uiMBusAddressing.Controls.Add(uiSetAdressing);
      uiMBusAddressing.Controls.Add(uiAddressingPointToPoint);
      uiMBusAddressing.Controls.Add(uiAddressingSecondary);
      uiMBusAddressing.Controls.Add(uiAddressingPrimary);
      uiMBusAddressing.ForeColor = Color.White;
      uiMBusAddressing.Location = new Point(17, 225);
      uiMBusAddressing.Name = "uiMBusAddressing";
      uiMBusAddressing.Size = new Size(895, 54);
      uiMBusAddressing.TabIndex = 64;
      uiMBusAddressing.TabStop = false;
      uiMBusAddressing.Text = "M-Bus Communication";
      // 
      // uiSetAdressing
      // 
      uiSetAdressing.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiSetAdressing.ForeColor = SystemColors.ControlText;
      uiSetAdressing.Location = new Point(760, 17);
      uiSetAdressing.Name = "uiSetAdressing";
      uiSetAdressing.Size = new Size(100, 25);
      uiSetAdressing.TabIndex = 67;
      uiSetAdressing.Text = "Select";
      uiSetAdressing.UseVisualStyleBackColor = true;
      uiSetAdressing.Click += new System.EventHandler(uiSetAdressing_Click);
      // 
      // uiAddressingPointToPoint
      // 
      uiAddressingPointToPoint.CheckAlign = ContentAlignment.MiddleRight;
      uiAddressingPointToPoint.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAddressingPointToPoint.ForeColor = Color.White;
      uiAddressingPointToPoint.Location = new Point(14, 19);
      uiAddressingPointToPoint.Name = "uiAddressingPointToPoint";
      uiAddressingPointToPoint.Size = new Size(200, 24);
      uiAddressingPointToPoint.TabIndex = 61;
      uiAddressingPointToPoint.Text = "Point to Point";
      uiAddressingPointToPoint.TextAlign = ContentAlignment.MiddleRight;
      uiAddressingPointToPoint.UseVisualStyleBackColor = true;
      // 
      // uiAddressingSecondary
      // 
      uiAddressingSecondary.CheckAlign = ContentAlignment.MiddleRight;
      uiAddressingSecondary.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAddressingSecondary.ForeColor = Color.White;
      uiAddressingSecondary.Location = new Point(471, 19);
      uiAddressingSecondary.Name = "uiAddressingSecondary";
      uiAddressingSecondary.Size = new Size(200, 21);
      uiAddressingSecondary.TabIndex = 63;
      uiAddressingSecondary.Text = "Secondary Address";
      uiAddressingSecondary.TextAlign = ContentAlignment.MiddleRight;
      uiAddressingSecondary.UseVisualStyleBackColor = true;
      // 
      // uiAddressingPrimary
      // 
      uiAddressingPrimary.CheckAlign = ContentAlignment.MiddleRight;
      uiAddressingPrimary.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiAddressingPrimary.ForeColor = Color.White;
      uiAddressingPrimary.Location = new Point(244, 19);
      uiAddressingPrimary.Name = "uiAddressingPrimary";
      uiAddressingPrimary.Size = new Size(200, 21);
      uiAddressingPrimary.TabIndex = 62;
      uiAddressingPrimary.Text = "Primary Address";
      uiAddressingPrimary.TextAlign = ContentAlignment.MiddleRight;
      uiAddressingPrimary.UseVisualStyleBackColor = true;
      // 
      // uiMBusPrimaryAddress
      // 
      uiMBusPrimaryAddress.BackColor = Color.Azure;
      uiMBusPrimaryAddress.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusPrimaryAddress.Location = new Point(232, 60);
      uiMBusPrimaryAddress.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
      uiMBusPrimaryAddress.Name = "uiMBusPrimaryAddress";
      uiMBusPrimaryAddress.Size = new Size(120, 23);
      uiMBusPrimaryAddress.TabIndex = 59;
      uiMBusPrimaryAddress.TextAlign = HorizontalAlignment.Center;
      // 
      // uiMBusPrimaryAddressTxt
      // 
      uiMBusPrimaryAddressTxt.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMBusPrimaryAddressTxt.ForeColor = Color.White;
      uiMBusPrimaryAddressTxt.Location = new Point(3, 59);
      uiMBusPrimaryAddressTxt.Name = "uiMBusPrimaryAddressTxt";
      uiMBusPrimaryAddressTxt.Size = new Size(220, 23);
      uiMBusPrimaryAddressTxt.TabIndex = 57;
      uiMBusPrimaryAddressTxt.Text = "M-Bus Primary Address";
      uiMBusPrimaryAddressTxt.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiMeasuringPoint
      // 
      uiMeasuringPoint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      uiMeasuringPoint.BackColor = Color.Azure;
      uiMeasuringPoint.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMeasuringPoint.Location = new Point(232, 20);
      uiMeasuringPoint.Name = "uiMeasuringPoint";
      uiMeasuringPoint.Size = new Size(400, 23);
      uiMeasuringPoint.TabIndex = 55;
      // 
      // uiScratchpadTxt
      // 
      uiScratchpadTxt.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiScratchpadTxt.ForeColor = Color.White;
      uiScratchpadTxt.Location = new Point(6, 20);
      uiScratchpadTxt.Name = "uiScratchpadTxt";
      uiScratchpadTxt.Size = new Size(220, 23);
      uiScratchpadTxt.TabIndex = 54;
      uiScratchpadTxt.Text = "Measuring Point";
      uiScratchpadTxt.TextAlign = ContentAlignment.MiddleRight;
      // 
      // uiEditMBusSecondaryAddress
      // 
      uiEditMBusSecondaryAddress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiEditMBusSecondaryAddress.BackColor = Color.Transparent;
      uiEditMBusSecondaryAddress.BackgroundImage = Properties.Resources.Pencil;
      uiEditMBusSecondaryAddress.BackgroundImageLayout = ImageLayout.Center;
      uiEditMBusSecondaryAddress.Location = new Point(650, 95);
      uiEditMBusSecondaryAddress.Name = "uiEditMBusSecondaryAddress";
      uiEditMBusSecondaryAddress.Size = new Size(30, 30);
      uiEditMBusSecondaryAddress.TabIndex = 67;
      uiEditMBusSecondaryAddress.UseVisualStyleBackColor = false;
      uiEditMBusSecondaryAddress.Click += new System.EventHandler(uiEditMBusSecondaryAddress_Click);
      // 
      // uiRefreshDeviceInfo
      // 
      uiRefreshDeviceInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiRefreshDeviceInfo.Image = Properties.Resources.Refresh;
      uiRefreshDeviceInfo.Location = new Point(862, 16);
      uiRefreshDeviceInfo.Name = "uiRefreshDeviceInfo";
      uiRefreshDeviceInfo.Size = new Size(50, 50);
      uiRefreshDeviceInfo.TabIndex = 60;
      uiRefreshDeviceInfo.UseVisualStyleBackColor = true;
      uiRefreshDeviceInfo.Click += new System.EventHandler(uiRefresh_Click);
      // 
      // uiEditMBusPrimaryAddress
      // 
      uiEditMBusPrimaryAddress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiEditMBusPrimaryAddress.BackColor = Color.Transparent;
      uiEditMBusPrimaryAddress.BackgroundImage = Properties.Resources.Pencil;
      uiEditMBusPrimaryAddress.BackgroundImageLayout = ImageLayout.Center;
      uiEditMBusPrimaryAddress.Location = new Point(650, 55);
      uiEditMBusPrimaryAddress.Name = "uiEditMBusPrimaryAddress";
      uiEditMBusPrimaryAddress.Size = new Size(30, 30);
      uiEditMBusPrimaryAddress.TabIndex = 58;
      uiEditMBusPrimaryAddress.UseVisualStyleBackColor = false;
      uiEditMBusPrimaryAddress.Click += new System.EventHandler(uiEditMBusPrimaryAddress_Click);
      // 
      // uiEditScratchpad
      // 
      uiEditScratchpad.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiEditScratchpad.BackColor = Color.Transparent;
      uiEditScratchpad.BackgroundImage = Properties.Resources.Pencil;
      uiEditScratchpad.BackgroundImageLayout = ImageLayout.Center;
      uiEditScratchpad.Location = new Point(650, 16);
      uiEditScratchpad.Name = "uiEditScratchpad";
      uiEditScratchpad.Size = new Size(30, 30);
      uiEditScratchpad.TabIndex = 56;
      uiEditScratchpad.UseVisualStyleBackColor = false;
      uiEditScratchpad.Click += new System.EventHandler(uiEditScratchpad_Click);
      // 
      // uiData
      // 
      uiData.Controls.Add(uiReqUD2);
      uiData.Controls.Add(uiReqUD2Binary);
      uiData.Controls.Add(uiReqUD2Data);
      uiData.Location = new Point(4, 22);
      uiData.Name = "uiData";
      uiData.Padding = new Padding(3);
      uiData.Size = new Size(972, 530);
      uiData.TabIndex = 3;
      uiData.Text = "Data";
      uiData.UseVisualStyleBackColor = true;
      // 
      // uiReqUD2
      // 
      uiReqUD2.Image = Properties.Resources.Refresh;
      uiReqUD2.Location = new Point(5, 5);
      uiReqUD2.Name = "uiReqUD2";
      uiReqUD2.Size = new Size(44, 44);
      uiReqUD2.TabIndex = 61;
      uiReqUD2.UseVisualStyleBackColor = true;
      uiReqUD2.Click += new System.EventHandler(uiReqUD2_Click);
      // 
      // uiReqUD2Binary
      // 
      uiReqUD2Binary.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiReqUD2Binary.BackColor = Color.Azure;
      uiReqUD2Binary.Location = new Point(3, 333);
      uiReqUD2Binary.Multiline = true;
      uiReqUD2Binary.Name = "uiReqUD2Binary";
      uiReqUD2Binary.ReadOnly = true;
      uiReqUD2Binary.ScrollBars = ScrollBars.Both;
      uiReqUD2Binary.Size = new Size(966, 222);
      uiReqUD2Binary.TabIndex = 62;
      // 
      // uiReqUD2Data
      // 
      uiReqUD2Data.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiReqUD2Data.BackColor = Color.Azure;
      uiReqUD2Data.Location = new Point(3, 3);
      uiReqUD2Data.Multiline = true;
      uiReqUD2Data.Name = "uiReqUD2Data";
      uiReqUD2Data.ReadOnly = true;
      uiReqUD2Data.ScrollBars = ScrollBars.Both;
      uiReqUD2Data.Size = new Size(963, 324);
      uiReqUD2Data.TabIndex = 0;
      uiReqUD2Data.WordWrap = false;
      uiReqUD2Data.ScrollChanged += new ScrollEventHandler(uiReqUD2Data_ScrollChanged);
      // 
      // uiTabLog
      // 
      uiTabLog.Controls.Add(uiStateInfo);
      uiTabLog.Controls.Add(uiActive);
      uiTabLog.Controls.Add(uiClear);
      uiTabLog.Controls.Add(uiMessages);
      uiTabLog.Location = new Point(4, 22);
      uiTabLog.Name = "uiTabLog";
      uiTabLog.Padding = new Padding(3);
      uiTabLog.Size = new Size(972, 530);
      uiTabLog.TabIndex = 4;
      uiTabLog.Text = "Log";
      uiTabLog.UseVisualStyleBackColor = true;
      // 
      // uiStateInfo
      // 
      uiStateInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiStateInfo.BackColor = SystemColors.ButtonFace;
      uiStateInfo.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiStateInfo.ForeColor = SystemColors.ControlText;
      uiStateInfo.Location = new Point(810, 6);
      uiStateInfo.Name = "uiStateInfo";
      uiStateInfo.Size = new Size(75, 26);
      uiStateInfo.TabIndex = 64;
      uiStateInfo.Text = "Info";
      uiStateInfo.UseVisualStyleBackColor = false;
      uiStateInfo.Click += new System.EventHandler(uiStateInfo_Click);
      // 
      // uiActive
      // 
      uiActive.AutoSize = true;
      uiActive.Location = new Point(6, 12);
      uiActive.Name = "uiActive";
      uiActive.Size = new Size(56, 17);
      uiActive.TabIndex = 63;
      uiActive.Text = "Active";
      uiActive.UseVisualStyleBackColor = true;
      uiActive.CheckedChanged += new System.EventHandler(uiActive_CheckedChanged);
      // 
      // uiClear
      // 
      uiClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiClear.BackColor = SystemColors.ButtonFace;
      uiClear.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiClear.ForeColor = SystemColors.ControlText;
      uiClear.Location = new Point(891, 6);
      uiClear.Name = "uiClear";
      uiClear.Size = new Size(75, 26);
      uiClear.TabIndex = 62;
      uiClear.Text = "Clear";
      uiClear.UseVisualStyleBackColor = false;
      uiClear.Click += new System.EventHandler(uiClear_Click);
      // 
      // uiMessages
      // 
      uiMessages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiMessages.BackColor = Color.FromArgb(200, 210, 210);
      uiMessages.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiMessages.ForeColor = Color.FromArgb(0, 0, 0);
      uiMessages.Location = new Point(3, 38);
      uiMessages.Multiline = true;
      uiMessages.Name = "uiMessages";
      uiMessages.ReadOnly = true;
      uiMessages.ScrollBars = ScrollBars.Both;
      uiMessages.Size = new Size(966, 492);
      uiMessages.TabIndex = 1;
      uiMessages.WordWrap = false;
      // 
      // uiTabDebug
      // 
      uiTabDebug.Controls.Add(uiDisplayAllCommands);
      uiTabDebug.Controls.Add(uiDebugInfo);
      uiTabDebug.Controls.Add(uiDisposeRequests);
      uiTabDebug.Controls.Add(uiDebug);
      uiTabDebug.Location = new Point(4, 22);
      uiTabDebug.Name = "uiTabDebug";
      uiTabDebug.Padding = new Padding(3);
      uiTabDebug.Size = new Size(972, 530);
      uiTabDebug.TabIndex = 5;
      uiTabDebug.Text = "Debug";
      uiTabDebug.UseVisualStyleBackColor = true;
      // 
      // uiDisplayAllCommands
      // 
      uiDisplayAllCommands.AutoSize = true;
      uiDisplayAllCommands.Location = new Point(6, 12);
      uiDisplayAllCommands.Name = "uiDisplayAllCommands";
      uiDisplayAllCommands.Size = new Size(120, 17);
      uiDisplayAllCommands.TabIndex = 68;
      uiDisplayAllCommands.Text = "Show all commands";
      uiDisplayAllCommands.UseVisualStyleBackColor = true;
      // 
      // uiDebugInfo
      // 
      uiDebugInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiDebugInfo.BackColor = SystemColors.ButtonFace;
      uiDebugInfo.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDebugInfo.ForeColor = SystemColors.ControlText;
      uiDebugInfo.Location = new Point(891, 6);
      uiDebugInfo.Name = "uiDebugInfo";
      uiDebugInfo.Size = new Size(75, 26);
      uiDebugInfo.TabIndex = 67;
      uiDebugInfo.Text = "Info";
      uiDebugInfo.UseVisualStyleBackColor = false;
      uiDebugInfo.Click += new System.EventHandler(uiDebugInfo_Click);
      // 
      // uiDisposeRequests
      // 
      uiDisposeRequests.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiDisposeRequests.BackColor = SystemColors.ButtonFace;
      uiDisposeRequests.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDisposeRequests.ForeColor = SystemColors.ControlText;
      uiDisposeRequests.Location = new Point(810, 6);
      uiDisposeRequests.Name = "uiDisposeRequests";
      uiDisposeRequests.Size = new Size(75, 26);
      uiDisposeRequests.TabIndex = 66;
      uiDisposeRequests.Text = "Dispose";
      uiDisposeRequests.UseVisualStyleBackColor = false;
      uiDisposeRequests.Click += new System.EventHandler(uiDisposeRequests_Click);
      // 
      // uiDebug
      // 
      uiDebug.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      uiDebug.BackColor = Color.FromArgb(200, 210, 210);
      uiDebug.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      uiDebug.ForeColor = Color.FromArgb(0, 0, 0);
      uiDebug.Location = new Point(3, 37);
      uiDebug.Multiline = true;
      uiDebug.Name = "uiDebug";
      uiDebug.ReadOnly = true;
      uiDebug.ScrollBars = ScrollBars.Both;
      uiDebug.Size = new Size(381, 0);
      uiDebug.TabIndex = 65;
      uiDebug.WordWrap = false;
      // 
      // uiUnlock
      // 
      uiUnlock.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      uiUnlock.BackColor = Color.Transparent;
      uiUnlock.BackgroundImage = Properties.Resources.Clear_Broom;
      uiUnlock.BackgroundImageLayout = ImageLayout.Zoom;
      uiUnlock.Location = new Point(264, 19);
      uiUnlock.Name = "uiUnlock";
      uiUnlock.Size = new Size(40, 40);
      uiUnlock.TabIndex = 83;
      uiUnlock.UseVisualStyleBackColor = false;
      uiUnlock.Visible = false;
      uiUnlock.Click += new System.EventHandler(uiUnlock_Click);
      // 
      // VelnefenSTControl
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(uiPanelsMain);
      MinimumSize = new Size(980, 660);
      Name = "VelnefenSTControl";
      Size = new Size(980, 660);
      uiPanelsMain.Panel1.ResumeLayout(false);
      uiPanelsMain.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)uiPanelsMain).EndInit();
      uiPanelsMain.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)uiBusy).EndInit();
      ((System.ComponentModel.ISupportInitialize)uiIdle).EndInit();
      ((System.ComponentModel.ISupportInitialize)uiVelnefenPicture).EndInit();
      uiTabContainer.ResumeLayout(false);
      uiTabMenu.ResumeLayout(false);
      uiPanelsDetails.Panel1.ResumeLayout(false);
      uiPanelsDetails.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)uiPanelsDetails).EndInit();
      uiPanelsDetails.ResumeLayout(false);
      uiTabWireless.ResumeLayout(false);
      uiSplitterWireless.Panel1.ResumeLayout(false);
      uiSplitterWireless.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)uiSplitterWireless).EndInit();
      uiSplitterWireless.ResumeLayout(false);
      uiGroupWMBus.ResumeLayout(false);
      uiGroupWMBus.PerformLayout();
      uiGroupLoRa.ResumeLayout(false);
      uiGroupLoRa.PerformLayout();
      uiTabExtra.ResumeLayout(false);
      uiTabExtra.PerformLayout();
      uiExportParameter.ResumeLayout(false);
      uiExportParameter.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)uiCurrentLoggerIndex).EndInit();
      ((System.ComponentModel.ISupportInitialize)uiLastLoggerIndex).EndInit();
      ((System.ComponentModel.ISupportInitialize)uiFirstLoggerIndex).EndInit();
      uiCalibration.ResumeLayout(false);
      uiCalibration.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)uiCalibrationPeriod).EndInit();
      uiTelegramType.ResumeLayout(false);
      uiLockLevels.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)uiMBusSecondaryAddress).EndInit();
      uiMBusAddressing.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)uiMBusPrimaryAddress).EndInit();
      uiData.ResumeLayout(false);
      uiData.PerformLayout();
      uiTabLog.ResumeLayout(false);
      uiTabLog.PerformLayout();
      uiTabDebug.ResumeLayout(false);
      uiTabDebug.PerformLayout();
      ResumeLayout(false);
    }

    public Label uFirmwareTxt;
    public Label uiAccess;
    public Label uiAccessTxt;
    public Label uiDriver;
    public Label uiDriverTxt;
    public Label uiFirmware;
    public Label uiHardware;
    public Label uiHardwareTxt;
    public Label uiMBusPrimary;
    public Label uiMBusPrimaryTxt;
    public Label uiMBusSecondary;
    public Label uiMBusSecondaryTxt;
    public Label uiModelName;
    public Label uiScratchpad;
    public Label uiSerialNumber;
    public PictureBox uiBusy;
    public PictureBox uiVelnefenPicture;
    public PictureBox uiIdle;
    public SplitContainer uiPanelsMain;
    public TabControl uiTabContainer;
    public TabPage uiTabMenu;
    public SplitContainer uiPanelsDetails;
    public ListView uiCategories;
    public ColumnHeader uiHeaderCategory;
    public FlowLayoutPanel uiPageControls;
    public TabPage uiTabWireless;
    public SplitContainer uiSplitterWireless;
    public GroupBox uiGroupWMBus;
    public Button uiWriteWMBus;
    public Button uiReadWMBus;
    public Label uiTxtCBC_Salt_2;
    public Label uiTxtCBC_Salt;
    public MaskedTextBox uiCBC_Salt;
    public Label uiTxtCBC_Key_2;
    public Label uiTxtCBC_Key;
    public MaskedTextBox uiCBC_Key;
    public Label uiTxtCBCInitialVector_2;
    public Label uiTxtCBCInitialVector;
    public MaskedTextBox uiCBCInitialVector;
    public Label uiWMBusLogo;
    public GroupBox uiGroupLoRa;
    public Button uiWriteLoRa;
    public Button uiReadLoRa;
    public Label uiLoRaLogo;
    public Label uiTxtNwkSKey_2;
    public Label uiTxtNwkSKey;
    public MaskedTextBox uiNwkSKey;
    public Label uiTxtAppSKey_2;
    public Label uiTxtAppSKey;
    public MaskedTextBox uiAppSKey;
    public Label uiTxtDevAddr_2;
    public Label uiTxtDevAddr;
    public MaskedTextBox uiDevAddr;
    public Label uiTxtAppKey_2;
    public Label uiTxtDevEUI_2;
    public Label uiTxtAppEUI_2;
    public Label uiTxtAppKey;
    public MaskedTextBox uiAppKey;
    public Label uiTxtAppEUI;
    public MaskedTextBox uiAppEUI;
    public Label uiTxtDevEUI;
    public MaskedTextBox uiDevEUI;
    public TabPage uiTabExtra;
    public GroupBox uiExportParameter;
    public Button uiSelectLoggerIndex;
    public Label uiTxtCurrentLoggerIndex;
    public NumericUpDown uiCurrentLoggerIndex;
    public Label uiTxtLastLoggerIndex;
    public NumericUpDown uiLastLoggerIndex;
    public Label uiTxtFirstLoggerIndex;
    public NumericUpDown uiFirstLoggerIndex;
    public Label uiTxtSeparator;
    public Label uiSeparator;
    public TextBox uiSeparatorCharacter;
    public RadioButton uiSeparatorCustom;
    public Button uiExportData;
    public RadioButton uiSeparatorComma;
    public RadioButton uiSeparatorSemicolon;
    public RadioButton uiSeparatorTabulator;
    public Label uiTxtRefreshDeviceInfo;
    public GroupBox uiCalibration;
    public Button uiCounterReset;
    public Button uiBreakSeal;
    public TextBox uiCalibrationOffice;
    public Label uiTxtCalibrationOffice;
    public TextBox uiCalibrationYear;
    public Label uiTxtCalibrationYear;
    public Label uiTxtRefreshDongleState;
    public Button uiRefreshDongleState;
    public Button uiEditCalibration;
    public NumericUpDown uiCalibrationPeriod;
    public Label uiTxtCalibrationPeriod;
    public TextBox uiCalibrationIssuer;
    public Label uiTxtCalibrationIssuer;
    public GroupBox uiTelegramType;
    public RadioButton uiTelegramStandard;
    public RadioButton uiTelegramShort;
    public RadioButton uiTelegramService;
    public Button uiEditTelegramType;
    public Label uiTelegramTypeTxt;
    public GroupBox uiLockLevels;
    public RadioButton uiLockLevelProduction;
    public RadioButton uiLockLevelUser;
    public RadioButton uiLockLevelProgram;
    public RadioButton uiLockLevelService;
    public Button uiEditLockLevel;
    public Label uiLockLevelTxt;
    public NumericUpDown uiMBusSecondaryAddress;
    public Label uiMBusSecondaryAddressTxt;
    public GroupBox uiMBusAddressing;
    public Button uiSetAdressing;
    public RadioButton uiAddressingPointToPoint;
    public RadioButton uiAddressingSecondary;
    public RadioButton uiAddressingPrimary;
    public NumericUpDown uiMBusPrimaryAddress;
    public Label uiMBusPrimaryAddressTxt;
    public TextBox uiMeasuringPoint;
    public Label uiScratchpadTxt;
    public Button uiEditMBusSecondaryAddress;
    public Button uiRefreshDeviceInfo;
    public Button uiEditMBusPrimaryAddress;
    public Button uiEditScratchpad;
    public TabPage uiData;
    public Button uiReqUD2;
    public TextBox uiReqUD2Binary;
    public ScrollTextBox uiReqUD2Data;
    public TabPage uiTabLog;
    public Button uiStateInfo;
    public CheckBox uiActive;
    public Button uiClear;
    public TextBox uiMessages;
    public TabPage uiTabDebug;
    public CheckBox uiDisplayAllCommands;
    public Button uiDebugInfo;
    public Button uiDisposeRequests;
    public TextBox uiDebug;
    public Button uiUnlock;
  }
}
