/*
 * Provides the user control for one Velnefen ST device, which shows device identity, menu
 * categories, wireless keys, extra settings, UD2 data and a log. User actions are turned into the
 * On_* events, and each event passes this control to its subscriber. The subscriber then calls
 * back into the public Display*, Update*, On_Log* and On_Show* methods to fill the screen. Almost
 * every screen update is wrapped in UIThreadAsync, so those methods can be called from worker
 * threads. The Display* methods store each key value in the field's Tag as well, and the Write
 * handlers use that Tag to send only fields the user actually changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Drawing;
using System.Xml.Serialization;
using BaseLibrary;

namespace VelnefenLibrary
{
  public partial class VelnefenSTControl : UserControl
  {
    private string calibrationMark;

    /// <summary>
    /// Handed to On_UnlockDevice when the broken-seal reset button is clicked.
    /// </summary>
    private byte[] velnefenUnlockPassword;

    /// <summary>
    /// Static, so every instance of the control shares one loading window. While it is open,
    /// further show requests are ignored.
    /// </summary>
    private static Form _loadingForm = null;

    public delegate void DelegateByteParameter(VelnefenSTControl control, byte value);
    public delegate void DelegateCounterReset(VelnefenSTControl control);
    /// <summary>
    /// The last parameter is a callback for reporting export progress. uiExportData_Click passes
    /// On_LoggerIndexChanged here, so the subscriber can move the current-index display while it
    /// exports.
    /// </summary>
    public delegate void DelegateExportLogger(VelnefenSTControl control, int startIndex, int endIndex, string fileName, string separator, Handler_SetInteger signalLoggerIndex);
    public delegate void DelegateIntParameter(VelnefenSTControl control, int value);
    public delegate void DelegateSetAdressing(VelnefenSTControl control, MBus.EnumConnectionType adressing);
    /// <summary>
    /// The password argument is always null from uiEditCalibration_Click.
    /// </summary>
    public delegate void DelegateSetCalibration(VelnefenSTControl control, string issuer, int calibrationYear, byte period, byte[] password);
    public delegate void DelegateSetText(VelnefenSTControl control, string text);
    public delegate void DelegateUIntParameter(VelnefenSTControl control, uint value);
    public delegate void DelegateUnlockDevice(VelnefenSTControl control, byte[] password);
    public delegate void DelegateWriteLoRa(VelnefenSTControl control, string value, EnumLora attribute);
    public delegate void DelegateWriteWMBus(VelnefenSTControl control, string value, EnumWMBus attribute);

    /// <summary>
    /// Raised from OnHandleDestroyed, after the base class has handled the handle loss.
    /// </summary>
    public event Action On_Shutdown;
    public event Action<VelnefenSTControl> On_ReadDeviceInfo;
    public event DelegateByteParameter On_SelectCategory;
    public event Action<VelnefenSTControl> On_RefreshCategories;
    public event DelegateExportLogger On_ExportLogger;
    public event DelegateIntParameter On_SelectLogger;
    public event Action<VelnefenSTControl> On_ReadWMBus;
    public event Action<VelnefenSTControl> On_ReadLoRa;
    public event DelegateWriteWMBus On_WriteWMBus;
    public event DelegateWriteLoRa On_WriteLoRa;
    public event DelegateSetText On_SetScratchpad;
    public event DelegateByteParameter On_SetMBusPrimaryAddress;
    public event DelegateUIntParameter On_SetMBusSecondaryAddress;
    public event DelegateSetAdressing On_SetAddressing;
    public event Action<VelnefenSTControl> On_RefreshDongleState;
    public event DelegateSetCalibration On_SetCalibration;
    public event Action<VelnefenSTControl> On_SetLockLevelUser;
    public event Action<VelnefenSTControl> On_SetLockLevelService;
    public event Action<VelnefenSTControl> On_SetLockLevelProgram;
    public event Action<VelnefenSTControl> On_SetLockLevelProduction;
    public event DelegateUnlockDevice On_UnlockDevice;
    /// <summary>
    /// Uses the same signature as On_UnlockDevice: the control plus a password byte array.
    /// </summary>
    public event DelegateUnlockDevice On_ResetBrokenSealAlarm;
    public event DelegateCounterReset On_CounterReset;
    public event Action<VelnefenSTControl> On_SetStandardTelegram;
    public event Action<VelnefenSTControl> On_SetServiceTelegram;
    public event Action<VelnefenSTControl> On_SetShortTelegram;
    public event Action<VelnefenSTControl> On_ReqUD2;
    public event Action<VelnefenSTControl> On_SealYearRead;
    public event Action<VelnefenSTControl> On_GetStateInfo;
    public event Action<VelnefenSTControl> On_GetDebugInfo;
    public event Action On_DisposeRequests;


    /// <summary>
    /// Gates whether On_LogInfo, On_LogMethod and On_LogBinary write to uiMessages. It is kept in
    /// sync with the uiActive checkbox.
    /// </summary>
    public bool LogIsActive { get; set; }

    /// <summary>
    /// These three flags read and write the addressing radio buttons directly, so they hold no
    /// state of their own. XmlIgnore keeps them out of XML serialization.
    /// </summary>
    [XmlIgnore()] public bool UsePointToPointAddress { get { return uiAddressingPointToPoint.Checked; } set { uiAddressingPointToPoint.Checked = value; } }
    [XmlIgnore()] public bool UseSecondaryAddress { get { return uiAddressingSecondary.Checked; } set { uiAddressingSecondary.Checked = value; } }
    [XmlIgnore()] public bool UsePrimaryAddress { get { return uiAddressingPrimary.Checked; } set { uiAddressingPrimary.Checked = value; } }
    /// <summary>
    /// Read-only mirror of the debug tab checkbox, which subscribers can query.
    /// </summary>
    [XmlIgnore()] public bool DisplayAllCommands { get { return uiDisplayAllCommands.Checked; } }
    /// <summary>
    /// Upper limit on the custom separator length, enforced in uiSeparatorCharacter_TextChanged.
    /// </summary>
    public int SeparatorMaxLength { get; set; } = 5;

    /// <summary>
    /// One shared ToolTip that serves the four calibration buttons and the year field.
    /// </summary>
    private ToolTip toolTip = new ToolTip();

    public VelnefenSTControl()
    {
      // Must run first, because every later line uses controls created by the designer code.
      InitializeComponent();

      // This shows the version of the assembly that contains VelnefenST.
      uiDriver.Text = Assembly.GetAssembly(typeof(VelnefenST)).GetName().Version.ToString();

      VelnefenSTLibrary.Initialize();

      // If this font can't be loaded, the controls keep their designer fonts. A note is then
      // appended to uiMessages instead of throwing an error.
      string fontName = "Cascadia Mono";

      Font font = Fonts.GetFont(fontName, 10);
      if (font != null) { uiReqUD2Data.Font = font; }
      else { uiMessages.Text = $"{uiMessages.Text}Failed to set font {fontName} for control uiReqUD2Data : {Fonts.LastErrorMessage}\r\n"; }

      font = Fonts.GetFont(fontName, 9);
      // One 9-point font object is shared by three text boxes.
      if (font != null) { uiReqUD2Binary.Font = uiMessages.Font = uiDebug.Font = font; }
      else { uiMessages.Text = $"{uiMessages.Text}Failed to set font {fontName} for control uiReqUD2Binary and uiMessages : {Fonts.LastErrorMessage}\r\n"; }

      // Passing a null issuer makes the control unauthorized. This hides the seal, unlock and
      // counter-reset buttons and disables the Program lock level until a real authorization is
      // read.
      SetDongleInfo(null, null);

      // The debug tab is removed, and the WM-Bus Read button disabled, unless the user's domain
      // name contains a fixed marker. The check is case-insensitive because of ToUpper.
      bool hideDebugTab = (false == Environment.UserDomainName.ToUpper().Contains("CORPDOMAIN"));
      if(hideDebugTab) { uiTabContainer.TabPages.Remove(uiTabDebug); }

      uiReadWMBus.Enabled = Environment.UserDomainName.ToUpper().Contains("CORPDOMAIN");

      // --------------------------------------------------
      // Set Tooltips for all group head controls

      toolTip.SetToolTip(uiCalibrationYear, "Enter calibration year");
      toolTip.SetToolTip(uiEditCalibration, "Set calibration seal");
      toolTip.SetToolTip(uiBreakSeal, "Remove Calibration Seal");
      toolTip.SetToolTip(uiUnlock, "Reset 'Broken Seal' Alarm");
      toolTip.SetToolTip(uiCounterReset, "Reset all counter values");
    }

    // ----------------------------------------------------------------------

    public string On_LogException(Exception exception, MethodBase method, Thread thread, string message)
    {
      // Builds a block like "\n*** Exception ***\nClass.Method(..)\nmessage\nMessage: ...\n".
      // Missing parts are simply omitted.
      string output = $"\n*** Exception ***";
      if (null != method) { output += $"\n{method.DeclaringType.Name}.{method.Name}(..)"; }
      if (false == String.IsNullOrEmpty(message)) { output += $"\n{message}"; }
      if (null != exception) { output += $"\nMessage: {exception.Message}"; }
      output += "\n";

      System.Diagnostics.Debug.WriteLine(output);

      // Exceptions are prepended, so the newest appears at the top, and they are shown even when
      // LogIsActive is false. "\n" is converted to "\r\n" because a multiline TextBox needs CRLF
      // to break lines.
      this.UIThreadAsync(() => uiMessages.Text = $"{output.Replace("\n", "\r\n")}\r\n{uiMessages.Text}");

      return output;
    }

    public string On_LogError(string message, MethodBase method, Thread thread)
    {
      string output = $"\n*** Error ***";
      if (null != method) { output += $"\n{method.DeclaringType.Name}.{method.Name}(..)"; }
      if (false == String.IsNullOrEmpty(message)) { output += $"\n{message}"; }
      output += "\n";

      System.Diagnostics.Debug.WriteLine(output);
      // Errors go through On_LogMethod, so unlike exceptions they reach the screen only while
      // logging is active.
      On_LogMethod(output, method, thread);
      return output;
    }

    public string On_LogInfo(string message, string context, MethodBase method, Thread thread)
    {
      string output = "";

      if (String.IsNullOrEmpty(context) == false)
      {
        System.Diagnostics.Debug.WriteLine($"{context} :");
        output += $"\n{context}";
      }

      if (String.IsNullOrEmpty(message) == false)
      {
        System.Diagnostics.Debug.WriteLine(message);
        // Line endings are converted for the TextBox. The "?? \"\"" fallback can't trigger here
        // because message is already non-empty.
        output = message.Replace("\n", "\r\n") ?? "";
      }

      if (String.IsNullOrEmpty(output) == false)
      {
        if (LogIsActive)
        {
          // Info and method messages are appended at the bottom, which is the opposite of
          // exceptions.
          this.UIThreadAsync(() => uiMessages.Text = $"{uiMessages.Text}\r\n{output}");
        }
      }

      return output;
    }

    public string On_LogMethod(string message, MethodBase method, Thread thread)
    {
      string output = "";

      if (null != method) { output += $"\n{method.DeclaringType.Name}.{method.Name}(..)"; }

      if (String.IsNullOrEmpty(message) == false)
      {
        System.Diagnostics.Debug.WriteLine(message);
        output = message.Replace("\n", "\r\n") ?? "";
      }
      if (String.IsNullOrEmpty(output) == false)
      {
        if (LogIsActive)
        {
          this.UIThreadAsync(() => uiMessages.Text = $"{uiMessages.Text}\r\n{output}");
        }
      }

      return output;
    }
    public string On_LogBinary(byte[] data, MethodBase method, Thread thread)
    {
      string output = "";

      if (null != method) { output += $"\n{method.DeclaringType.Name}.{method.Name}(..) : "; }

      // With null data the output stays empty, so nothing is shown.
      if (null != data)
      {
        // The Debug output carries the method prefix. The on-screen text is just the bracketed hex
        // of the data.
        System.Diagnostics.Debug.WriteLine($"{method?.DeclaringType.Name}.{method?.Name}(..) : [{data.ToHex()}]");
        output = $"[{data.ToHex()}]";
      }
      if (String.IsNullOrEmpty(output) == false)
      {
        if (LogIsActive)
        {
          this.UIThreadAsync(() => uiMessages.Text = $"{uiMessages.Text}\r\n{output}");
        }
      }

      return output;
    }

    public void On_ClearLog()
    {
      // Asynchronous, unlike uiClear_Click, which clears the box directly on the UI thread.
      this.UIThreadAsync(() => uiMessages.Clear());
    }

    public void On_ShowInformation(string message, string title)
    {
      ShowMessageInFront(message, title, MessageBoxIcon.Information);
    }

    public void On_ShowError(string message, string title)
    {
      ShowMessageInFront(message, title, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Tries, in order: the form hosting this control, the application's active form, then the
    /// first visible open form. It returns null if none exists.
    /// </summary>
    private Form ResolveOwnerForm()
    {
      Form owner = this.FindForm();

      if (owner == null)
      {
        owner = Form.ActiveForm;
      }

      if (owner == null)
      {
        owner = Application.OpenForms.Cast<Form>()
          .FirstOrDefault(form => form.Visible);
      }

      return owner;
    }

    /// <summary>
    /// Runs on the UI thread. The owner is made TopMost only for the duration of the modal box, so
    /// the message cannot open behind another window. The owner's original TopMost value is then
    /// restored.
    /// </summary>
    private void ShowMessageInFront(string message, string title, MessageBoxIcon icon)
    {
      this.UIThreadAsync(() =>
      {
        // Uses FindForm only, without the ResolveOwnerForm fallbacks. Without a host form, an
        // unowned MessageBox is shown.
        Form owner = this.FindForm();
        if (owner != null)
        {
          bool wasTopMost = owner.TopMost;
          owner.TopMost = true;
          owner.Activate();

          MessageBox.Show(owner, message, title, MessageBoxButtons.OK, icon);

          owner.TopMost = wasTopMost;
          owner.Activate();
        }
        else
        {
          MessageBox.Show(message, title, MessageBoxButtons.OK, icon);
        }
      });
    }

    private void showLoadingScreen(string message)
    {
      // A second call while the window is open does nothing, so the text of the first message
      // stays.
      if (_loadingForm == null)
      {
        Form owner = ResolveOwnerForm();

        _loadingForm = new Form
        {
          Text = "Please wait...",
          Size = new System.Drawing.Size(300, 100),
          StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen,
          FormBorderStyle = FormBorderStyle.FixedDialog,
          ControlBox = false,
          ShowIcon = false,
          ShowInTaskbar = false,
          TopMost = true
        };

        Label label = new Label
        {
          Text = message,
          Dock = DockStyle.Top,
          TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
          Padding = new Padding(5),
          Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular)
        };

        ProgressBar progressBar = new ProgressBar
        {
          Style = ProgressBarStyle.Marquee,
          Dock = DockStyle.Fill,
          MarqueeAnimationSpeed = 30
        };

        // The fill-docked progress bar is added first and the top-docked label last. The label
        // therefore claims the top strip before the bar fills the remaining space.
        _loadingForm.Controls.Add(progressBar);
        _loadingForm.Controls.Add(label);

        if (owner != null)
        {
          _loadingForm.StartPosition = FormStartPosition.Manual;
          // Centers the window over the owner by hand. Example: owner Left 100, Width 980 and
          // window Width 300 gives x = 100 + (980 - 300) / 2 = 440.
          _loadingForm.Location = new System.Drawing.Point(owner.Left + (owner.Width - _loadingForm.Width) / 2, owner.Top + (owner.Height - _loadingForm.Height) / 2);
          _loadingForm.Show(owner);
        }
        else
        {
          _loadingForm.Show();
        }
      }
    }

    /// <summary>
    /// Resets the static field to null, so the next show request builds a fresh window.
    /// </summary>
    private void closeLoadingScreen()
    {
      if (_loadingForm != null)
      {
        _loadingForm.Close();
        _loadingForm.Dispose();
        _loadingForm = null;
      }
    }

    public void On_ShowLoadingScreen(string message)
    {
      this.UIThreadAsync(() => showLoadingScreen(message));
    }

    public void On_CloseLoadingScreen()
    {
      this.UIThreadAsync(() => closeLoadingScreen());
    }

    /// <summary>
    /// Returns three "Yes"/"No" lines for the addressing radio buttons, each prefixed by indent
    /// spaces. The last line has no trailing newline.
    /// </summary>
    public string GetDebugInfo(byte indent, byte width)
    {
      string output = "";
      string tab = new string(' ', indent);
      indent += width;

      output += $"{tab}UsePointToPointAddress = {(UsePointToPointAddress ? "Yes" : "No")}\n";
      output += $"{tab}UsePrimaryAddress      = {(UsePrimaryAddress ? "Yes" : "No")}\n";
      output += $"{tab}UseSecondaryAddress    = {(UseSecondaryAddress ? "Yes" : "No")}";

      return output;
    }

    // --------------------------------------------------
    // public control properties and functions
    // --------------------------------------------------

    public void UpdateCommandListIndicator(int commandCount)
    {
      // Exactly one of the two indicators is visible: the idle indicator when no commands are
      // pending, the busy indicator otherwise.
      this.UIThreadAsync(() => uiIdle.Visible = (commandCount == 0));

      this.UIThreadAsync(() => uiBusy.Visible = (commandCount != 0));
    }

    public void ClearPageControlDisplay()
    {
      // Clears synchronously, without UIThreadAsync, so it must be called on the UI thread.
      // ClearPageControls is the version that can be called from other threads.
      uiPageControls.Controls.Clear();
    }

    public void DisplayPageControl(UserControl control)
    {
      // A null control is ignored. Controls are appended to the top-down flow panel in call order.
      if (null != control)
      {
        this.UIThreadAsync(() => uiPageControls.Controls.Add(control));
      }
    }

    public void ClearPageControls()
    {
      this.UIThreadAsync(() => uiPageControls.Controls.Clear());
    }


    /// <summary>
    /// Maps each lock level to the header label text. Any value not listed shows "Unknown".
    /// </summary>
    public void DisplayCurrentLockLevel(PageTypeDefinition.EnumLockLevel currentLockLevel)
    {
      switch (currentLockLevel)
      {
        case PageTypeDefinition.EnumLockLevel.ReadOnly: this.UIThreadAsync(() => uiAccess.Text = "Read only"); break;
        case PageTypeDefinition.EnumLockLevel.Production: this.UIThreadAsync(() => uiAccess.Text = "Production"); break;
        case PageTypeDefinition.EnumLockLevel.Program: this.UIThreadAsync(() => uiAccess.Text = "Program"); break;
        case PageTypeDefinition.EnumLockLevel.Service: this.UIThreadAsync(() => uiAccess.Text = "Service"); break;
        case PageTypeDefinition.EnumLockLevel.User: this.UIThreadAsync(() => uiAccess.Text = "User"); break;
        default: this.UIThreadAsync(() => uiAccess.Text = "Unknown"); break;
      }
    }

    /// <summary>
    /// Panel1 holds WM-Bus and Panel2 holds LoRa, so the parameter order is the reverse of the
    /// panel order.
    /// </summary>
    public void DisplayWirelessControls(bool showLoRa, bool showWMBus)
    {
      this.UIThreadAsync(() => uiSplitterWireless.Panel1.Visible = showWMBus);

      this.UIThreadAsync(() => uiSplitterWireless.Panel2.Visible = showLoRa);
    }

    public void DisplayRequestUD2Data(string[] rows, string binary = "")
    {
      // The text starts with an empty line, and every row ends with CRLF. For example, rows
      // {"A","B"} give "\r\nA\r\nB\r\n", and null rows give just "\r\n".
      string text = "\r\n";
      if (null != rows)
      {
        foreach (string row in rows)
        {
          text += $"{row}\r\n";
        }
      }

      this.UIThreadAsync(() => uiReqUD2Data.Text = text);

      this.UIThreadAsync(() => uiReqUD2Binary.Text = binary);
    }

    public void DisplaySealYear(string sealYear)
    {
      this.UIThreadAsync(() => uiCalibrationYear.Text = sealYear);
    }

    public void DisplayStateInfo(string info)
    {
      // Always appends to uiMessages, whatever LogIsActive is set to. No leading blank line is
      // added when the box is empty.
      string output = "";

      if (String.IsNullOrEmpty(info) == false)
      {
        System.Diagnostics.Debug.WriteLine(info);
        output = info.Replace("\n", "\r\n") ?? "";
      }

      if (String.IsNullOrEmpty(output) == false)
      {
        this.UIThreadAsync(() =>
        {
          uiMessages.Text = string.IsNullOrEmpty(uiMessages.Text) ? output : $"{uiMessages.Text}\r\n{output}";
        });
      }
    }

    public void DisplayDebugInfo(string info)
    {
      string output = "";

      if (String.IsNullOrEmpty(info) == false)
      {
        System.Diagnostics.Debug.WriteLine(info);
        output = info.Replace("\n", "\r\n") ?? "";
      }

      if (String.IsNullOrEmpty(output) == false)
      {
        // Replaces the whole debug text instead of appending to it.
        this.UIThreadAsync(() => uiDebug.Text = output);
      }
    }

    public void DisplayWMBusInitialVector(string value)
    {
      this.UIThreadAsync(() => uiCBCInitialVector.Text = value);
      // Tag keeps the value last read from the device. uiWriteWMBus_Click compares against it, so
      // unchanged fields are not written back.
      this.UIThreadAsync(() => uiCBCInitialVector.Tag = value);

    }

    public void DisplayWMBusKey(string value)
    {
      this.UIThreadAsync(() => uiCBC_Key.Text = value);
      this.UIThreadAsync(() => uiCBC_Key.Tag = value);
    }

    public void DisplayWMBusSalt(string value)
    {
      this.UIThreadAsync(() => uiCBC_Salt.Text = value);
      this.UIThreadAsync(() => uiCBC_Salt.Tag = value);
    }

    public void DisplayLoRaAppEUI(string value)
    {
      this.UIThreadAsync(() => uiAppEUI.Text = value);
      this.UIThreadAsync(() => uiAppEUI.Tag = value);
    }

    public void DisplayLoRaDevEUI(string value)
    {
      this.UIThreadAsync(() => uiDevEUI.Text = value);
      this.UIThreadAsync(() => uiDevEUI.Tag = value);
    }

    public void DisplayLoRaAppKey(string value)
    {
      this.UIThreadAsync(() => uiAppKey.Text = value);
      this.UIThreadAsync(() => uiAppKey.Tag = value);
    }

    public void DisplayLoRaDevAddr(string value)
    {
      this.UIThreadAsync(() => uiDevAddr.Text = value);
      this.UIThreadAsync(() => uiDevAddr.Tag = value);

    }

    public void DisplayLoRaAppSKey(string value)
    {
      this.UIThreadAsync(() => uiAppSKey.Text = value);
      this.UIThreadAsync(() => uiAppSKey.Tag = value);
    }

    public void DisplayLoRaNwkSKey(string value)
    {
      this.UIThreadAsync(() => uiNwkSKey.Text = value);
      this.UIThreadAsync(() => uiNwkSKey.Tag = value);
    }

    public void ClearCategories()
    {
      this.UIThreadAsync(() => uiCategories.Items.Clear());
    }

    /// <summary>
    /// Adds, renames or removes the menu entry whose Tag byte equals Item1. A null tuple is
    /// ignored.
    /// </summary>
    public void UpdateCategory(Tuple<byte, string> category)
    {
      if (null != category)
      {
        // When called from another thread, the call is re-run synchronously on the UI thread with
        // Invoke, and then the else branch is taken.
        if (uiCategories.InvokeRequired)
        {
          try
          {
            uiCategories.Invoke(new Action(() =>
            {
              UpdateCategory(category);
            }));
          }
          catch (Exception)
          {
            // Control doesn't exist anymore
          }
        }
        else
        {
          try
          {
            // Matches only items whose Tag is a byte equal to the category id. Items with other
            // tag types are never touched.
            IEnumerable<ListViewItem> items = uiCategories.Items.Cast<ListViewItem>().Where(item => { if (item.Tag is byte) { byte tag = (byte)item.Tag; return (tag == category.Item1); } else return false; });

            string categoryName = category?.Item2.Trim();

            if (0 < items?.Count())
            {
              // An empty or blank name removes every item with that id.
              if (string.IsNullOrEmpty(categoryName))
              {
                foreach (ListViewItem item in items) { uiCategories.Items.Remove(item); }
              }
              else
              {
                // Renames with a two-digit id: (7, " Energy ") becomes "07 Energy".
                foreach (ListViewItem item in items) { item.Text = string.Format("{0:D2} {1}", category.Item1, categoryName); }
              }
            }
            else
            {
              if (false == string.IsNullOrEmpty(categoryName))
              {
                // A new item is added only for a non-empty name. Its Tag is the byte id that
                // uiCategories_SelectedIndexChanged later casts back.
                ListViewItem item = new ListViewItem(string.Format("{0:D2} {1}", category.Item1, category.Item2)) { Tag = category.Item1 };
                uiCategories.Items.Add(item);
              }
            }
          }
          catch (Exception)
          {
            // Control doesn't exist anymore
          }
        }
      }
    }

    public void UpdateDeviceInfo(uint serial, Version firmware, Version hardware, string scratchpad, byte primaryAddress, uint secondaryAddress)
    {
      this.UIThreadAsync(() => uiSerialNumber.Text = serial.ToString());
      this.UIThreadAsync(() => uiFirmware.Text = firmware?.ToString());
      this.UIThreadAsync(() => uiHardware.Text = hardware?.ToString());
      this.UIThreadAsync(() => uiScratchpad.Text = scratchpad);
      this.UIThreadAsync(() => uiMBusPrimary.Text = primaryAddress.ToString());
      this.UIThreadAsync(() => uiMBusSecondary.Text = secondaryAddress.ToString());
      // The spin boxes allow 0 to 250 for primary and 0 to 99999999 for secondary. NumericUpDown
      // rejects values outside its range, so the device values must lie within these limits.
      this.UIThreadAsync(() => uiMBusPrimaryAddress.Value = primaryAddress);
      this.UIThreadAsync(() => uiMBusSecondaryAddress.Value = secondaryAddress);

      // The firmware major version picks the device picture and model name: 1, 2 and 3 each map to
      // one model. Any other major version, or null firmware, leaves the current picture and name
      // in place.
      if (null != firmware)
      {
        switch (firmware.Major)
        {
          case 1:
            this.UIThreadAsync(() => uiVelnefenPicture.Image = Properties.Resources.VelnefenST1);
            this.UIThreadAsync(() => uiModelName.Text = VelnefenST1.DEVICE_MODEL);
            break;

          case 2:
            this.UIThreadAsync(() => uiVelnefenPicture.Image = Properties.Resources.VelnefenST2);
            this.UIThreadAsync(() => uiModelName.Text = VelnefenST2.DEVICE_MODEL);
            break;

          case 3:
            this.UIThreadAsync(() => uiVelnefenPicture.Image = Properties.Resources.VelnefenST3);
            this.UIThreadAsync(() => uiModelName.Text = VelnefenST3.DEVICE_MODEL);
            break;
        }
      }
    }

    public void SetDongleInfo(string issuer, string office)
    {
      // Authorization is granted only when the issuer is exactly three characters long. A null
      // issuer gives null?.Length, which is not equal to 3, so it is false.
      bool authorized = (3 == issuer?.Length);

      this.UIThreadAsync(() => uiEditCalibration.Visible = authorized);
      this.UIThreadAsync(() => uiBreakSeal.Visible = authorized);
      this.UIThreadAsync(() => uiUnlock.Visible = authorized);
      this.UIThreadAsync(() => uiCounterReset.Visible = authorized);
      // The Program lock level can only be selected while authorized.
      this.UIThreadAsync(() => uiLockLevelProgram.Enabled = authorized);
      this.UIThreadAsync(() => uiCalibrationIssuer.Text = issuer);
      this.UIThreadAsync(() => uiCalibrationOffice.Text = office);
    }

    public void ShowLog(bool enable)
    {
      // Switches between showing the log box and the category page area. Exactly one of them is
      // visible.
      uiMessages.Visible = enable;
      uiPageControls.Visible = (false == enable);
    }

    // --------------------------------------------------
    // Call back handler
    // --------------------------------------------------

    public void On_ActionDone(string message)
    {
      if (false == string.IsNullOrEmpty(message))
      {
        // Shows an unowned box. Empty or null messages are silently skipped.
        this.UIThreadAsync(() => MessageBox.Show(message));
      }
    }

    public void On_SetEnabled(Control control, bool isaActive)
    {
      if (null != control)
      {
        this.UIThreadAsync(() => control.Enabled = isaActive);
      }
    }

    public void On_LoggerIndexChanged(int value)
    {
      // Zero and negative indices are ignored. The value must also stay within the spin box range
      // of 1 to 500.
      if (0 < value)
      {
        this.UIThreadAsync(() =>
        {
          uiCurrentLoggerIndex.Value = value;
          // Green marks a value set by the export callback. uiCurrentLoggerIndex_ValueChanged
          // turns it back to Azure when the value changes.
          uiCurrentLoggerIndex.BackColor = Color.GreenYellow;
        });
      }
    }


    // --------------------------------------------------
    // control message handler
    // --------------------------------------------------

    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      On_Shutdown?.Invoke();
    }

    private void uiCategories_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (0 < uiCategories.SelectedItems.Count)
      {
        // The old page controls are removed first, so the subscriber can refill the panel through
        // DisplayPageControl for the new category.
        uiPageControls.Controls.Clear();
        On_SelectCategory?.Invoke(this, (byte)uiCategories.SelectedItems[0].Tag);
      }
    }

    /// <summary>
    /// Double-clicking the device picture toggles between the log and the page area.
    /// </summary>
    private void uiVelnefenPicture_DoubleClick(object sender, EventArgs e) { ShowLog(!uiMessages.Visible); }

    private void uiRefreshMenu_Click(object sender, EventArgs e) { }

    private void uiReadWMBus_Click(object sender, EventArgs e)
    {
      // The fields are emptied before reading, so stale keys stay hidden until the subscriber
      // calls the DisplayWMBus* methods.
      uiCBCInitialVector.Text = "";
      uiCBC_Key.Text = "";
      uiCBC_Salt.Text = "";
      On_ReadWMBus?.Invoke(this);
    }

    private void uiWriteWMBus_Click(object sender, EventArgs e)
    {
      string value = uiCBCInitialVector.Text.Trim();
      // Sends a field only when its trimmed text is non-empty and differs from the Tag value last
      // displayed. The field is cleared after sending.
      if (false == value.Equals(uiCBCInitialVector.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteWMBus?.Invoke(this, value, EnumWMBus.InitialVector);
        uiCBCInitialVector.Text = "";
      }

      value = uiCBC_Key.Text.Trim();
      if (false == value.Equals(uiCBC_Key.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteWMBus?.Invoke(this, value, EnumWMBus.Key);
        uiCBC_Key.Text = "";
      }

      value = uiCBC_Salt.Text.Trim();
      if (false == value.Equals(uiCBC_Salt.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteWMBus?.Invoke(this, value, EnumWMBus.Salt);
        uiCBC_Salt.Text = "";
      }
    }

    private void uiReadLoRa_Click(object sender, EventArgs e)
    {
      // Clears all six LoRa fields before raising the read event, for the same reason as the
      // WM-Bus read.
      uiAppKey.Text = "";
      uiAppEUI.Text = "";
      uiAppSKey.Text = "";
      uiDevAddr.Text = "";
      uiDevEUI.Text = "";
      uiNwkSKey.Text = "";
      On_ReadLoRa?.Invoke(this);
    }

    private void uiWriteLoRa_Click(object sender, EventArgs e)
    {
      string value = uiAppKey.Text.Trim();
      // Uses the same changed-and-non-empty test as the WM-Bus write. Each LoRa attribute is
      // raised as its own event, in the order the fields are checked here.
      if (false == value.Equals(uiAppKey.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteLoRa?.Invoke(this, uiAppKey.Text, EnumLora.AppKey);
        uiAppKey.Text = "";
      }

      value = uiAppEUI.Text.Trim();
      if (false == value.Equals(uiAppEUI.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteLoRa?.Invoke(this, uiAppEUI.Text, EnumLora.AppEUI);
        uiAppEUI.Text = "";
      }

      value = uiAppSKey.Text.Trim();
      if (false == value.Equals(uiAppSKey.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteLoRa?.Invoke(this, uiAppSKey.Text, EnumLora.AppSKey);
        uiAppSKey.Text = "";
      }

      value = uiDevAddr.Text.Trim();
      if (false == value.Equals(uiDevAddr.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteLoRa?.Invoke(this, uiDevAddr.Text, EnumLora.DevAddr);
        uiDevAddr.Text = "";
      }

      value = uiDevEUI.Text.Trim();
      if (false == value.Equals(uiDevEUI.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteLoRa?.Invoke(this, uiDevEUI.Text, EnumLora.DevEUI);
        uiDevEUI.Text = "";
      }

      value = uiNwkSKey.Text.Trim();
      if (false == value.Equals(uiNwkSKey.Tag as string) && false == string.IsNullOrEmpty(value))
      {
        On_WriteLoRa?.Invoke(this, uiNwkSKey.Text, EnumLora.NwkSKey);
        uiNwkSKey.Text = "";
      }
    }

    /// <summary>
    /// Wired to VisibleChanged, so it runs both when the Extras tab becomes visible and when it
    /// becomes hidden. Each time, it copies the header scratchpad text into the edit field.
    /// </summary>
    private void uiTabExtra_Enter(object sender, EventArgs e)
    {
      uiMeasuringPoint.Text = uiScratchpad.Text;
    }

    private void uiEditScratchpad_Click(object sender, EventArgs e)
    {
      On_SetScratchpad?.Invoke(this, uiMeasuringPoint.Text);
    }

    private void uiEditMBusPrimaryAddress_Click(object sender, EventArgs e)
    {
      // The value is read before the spin box is reset, so the reset does not affect the address
      // that is sent.
      byte address = (byte)uiMBusPrimaryAddress.Value;

      uiMBusPrimaryAddress.Value = 0;// to reset the value when new address is not used !

      On_SetMBusPrimaryAddress?.Invoke(this, address);
    }

    private void uiEditMBusSecondaryAddress_Click(object sender, EventArgs e)
    {
      uint address = (uint)uiMBusSecondaryAddress.Value;

      // The header value is blanked until a device refresh shows the new secondary address.
      uiMBusSecondary.Text = "";
      uiMBusSecondaryAddress.Value = 0;// to reset the value when new address is not used !

      On_SetMBusSecondaryAddress?.Invoke(this, address);
    }

    private void uiEditLockLevel_Click(object sender, EventArgs e)
    {
      // The first checked option wins. If none is checked, no event is raised. Production is
      // hidden in the designer, and Program is enabled only while authorized.
      if (uiLockLevelUser.Checked) { On_SetLockLevelUser?.Invoke(this); }
      else if (uiLockLevelService.Checked) { On_SetLockLevelService?.Invoke(this); }
      else if (uiLockLevelProduction.Checked) { On_SetLockLevelProduction?.Invoke(this); }
      else if (uiLockLevelProgram.Checked) { On_SetLockLevelProgram?.Invoke(this); }
    }

    private void uiEditTelegramType_Click(object sender, EventArgs e)
    {
      if (uiTelegramStandard.Checked) { On_SetStandardTelegram?.Invoke(this); }
      else if (uiTelegramService.Checked) { On_SetServiceTelegram?.Invoke(this); }
      else if (uiTelegramShort.Checked) { On_SetShortTelegram?.Invoke(this); }
    }

    private void uiRefresh_Click(object sender, EventArgs e)
    {
      On_ReadDeviceInfo?.Invoke(this);
    }

    private void uiRefreshDongleState_Click(object sender, EventArgs e)
    {
      uiCalibrationIssuer.Text = "";
      On_RefreshDongleState?.Invoke(this);
    }

    private void uiEditCalibration_Click(object sender, EventArgs e)
    {
      int year;
      // An empty field, or text that int.TryParse rejects such as "x7", falls back to the current
      // year. The chosen year is then written back into the field.
      year = string.IsNullOrWhiteSpace(uiCalibrationYear.Text) ? (DateTime.Now.Year) : int.TryParse(uiCalibrationYear.Text, out year) ? year : (DateTime.Now.Year);
      uiCalibrationYear.Text = year.ToString();

      // The authorization state is refreshed first. The issuer text from the field is then sent
      // with the year and the period, which ranges from 1 to 10 and defaults to 5, cast to byte.
      On_RefreshDongleState?.Invoke(this);
      On_SetCalibration?.Invoke(this, uiCalibrationIssuer.Text, year, (byte)uiCalibrationPeriod.Value, null);
    }

    private void uiSetAdressing_Click(object sender, EventArgs e)
    {
      // Raises at most one event, for the first checked addressing mode. If none is checked,
      // nothing is sent.
      if (uiAddressingPointToPoint.Checked) { On_SetAddressing?.Invoke(this, MBus.EnumConnectionType.PointToPoint); }
      else if (uiAddressingPrimary.Checked) { On_SetAddressing?.Invoke(this, MBus.EnumConnectionType.Primary); }
      else if (uiAddressingSecondary.Checked) { On_SetAddressing?.Invoke(this, MBus.EnumConnectionType.Secondary); }
    }

    private void uiReqUD2_Click(object sender, EventArgs e)
    {
      On_ReqUD2?.Invoke(this);
    }

    private void uiReqUD2Data_ScrollChanged(object sender, ScrollEventArgs e)
    {
      // The refresh button sits over the top-left of the data box. It is shown only when both
      // scroll positions are zero, so it doesn't cover scrolled content.
      uiReqUD2.Visible = ((uiReqUD2Data.HorizontalScrollPosition + uiReqUD2Data.VerticalScrollPosition) == 0);
    }

    private void uiClear_Click(object sender, EventArgs e)
    {
      uiMessages.Text = "";
    }

    private void uiActive_CheckedChanged(object sender, EventArgs e)
    {
      LogIsActive = uiActive.Checked;
    }

    private void uiStateInfo_Click(object sender, EventArgs e)
    {
      On_GetStateInfo?.Invoke(this);
    }

    private void uiDebugInfo_Click(object sender, EventArgs e)
    {
      On_GetDebugInfo?.Invoke(this);
    }

    private void uiDisposeRequests_Click(object sender, EventArgs e)
    {
      On_DisposeRequests?.Invoke();
    }

    // ----------------------------------------
    // Export Settings

    private void Separator_CheckedChanged(string separator)
    {
      // The custom text box is editable only while Custom is selected. The preset separators
      // overwrite the preview label only when Custom is not selected.
      uiSeparatorCharacter.Enabled = uiSeparatorCustom.Checked;

      if (false == uiSeparatorCustom.Checked) { uiSeparator.Text = separator; }
    }

    private void uiSeparatorComma_CheckedChanged(object sender, EventArgs e)
    {
      Separator_CheckedChanged(",");
    }

    private void uiSeparatorTabulator_CheckedChanged(object sender, EventArgs e)
    {
      // The preview shows the literal text "[TAB]", and that text is what the export hands to
      // On_ExportLogger.
      Separator_CheckedChanged("[TAB]");
    }

    private void uiSeparatorSemicolon_CheckedChanged(object sender, EventArgs e)
    {
      Separator_CheckedChanged(";");
    }

    private void uiSeparatorCustom_CheckedChanged(object sender, EventArgs e)
    {
      // A null argument leaves the preview unchanged until the user types a custom separator.
      Separator_CheckedChanged(null);
    }

    private void uiSeparatorCharacter_TextChanged(object sender, EventArgs e)
    {
      // Trims over-long input. With the limit of 5, "abcdefg" becomes "abcde". Setting Text fires
      // this handler again, and the second pass finds the length within the limit.
      if (uiSeparatorCharacter.Text.Length > SeparatorMaxLength) { uiSeparatorCharacter.Text = uiSeparatorCharacter.Text.Substring(0, SeparatorMaxLength); }

      uiSeparator.Text = uiSeparatorCharacter.Text;
    }

    private void uiFirstLoggerIndex_ValueChanged(object sender, EventArgs e)
    {
      // Keeps first <= last by swapping. For example, first 20 and last 10 become 10 and 20. The
      // swap fires ValueChanged again, but by then the condition is false.
      if (uiLastLoggerIndex.Value < uiFirstLoggerIndex.Value) { (uiFirstLoggerIndex.Value, uiLastLoggerIndex.Value) = (uiLastLoggerIndex.Value, uiFirstLoggerIndex.Value); }
    }

    private void uiLastLoggerIndex_ValueChanged(object sender, EventArgs e)
    {
      if (uiLastLoggerIndex.Value < uiFirstLoggerIndex.Value) { (uiFirstLoggerIndex.Value, uiLastLoggerIndex.Value) = (uiLastLoggerIndex.Value, uiFirstLoggerIndex.Value); }
    }

    private void uiExportData_Click(object sender, EventArgs e)
    {
      SaveFileDialog exportFileDialog = new SaveFileDialog();
      exportFileDialog.AddExtension = true;
      exportFileDialog.CheckPathExists = true;
      exportFileDialog.DefaultExt = "csv";
      exportFileDialog.Filter = "csv files (*.csv)|*.csv|txt files (*.txt)|*.txt|All files (*.*)|*.*";
      exportFileDialog.FilterIndex = 1;
      exportFileDialog.FileName = $"VelnefenST_{uiSerialNumber.Text}.csv";
      exportFileDialog.OverwritePrompt = true;
      exportFileDialog.ValidateNames = true;

      if (DialogResult.OK == exportFileDialog.ShowDialog())
      {
        string separator = uiSeparator.Text;
        // An empty preview falls back to ";".
        if (separator?.Length < 1) { separator = ";"; }

        // The range is inclusive of both spin box values, each between 1 and 500.
        // On_LoggerIndexChanged is passed so the subscriber can report progress back to the
        // current-index box.
        On_ExportLogger?.Invoke(this, (int)uiFirstLoggerIndex.Value, (int)uiLastLoggerIndex.Value, exportFileDialog.FileName, separator, On_LoggerIndexChanged);
      }
    }

    private void uiSelectLoggerIndex_Click(object sender, EventArgs e)
    {
      On_SelectLogger?.Invoke(this, (int)uiCurrentLoggerIndex.Value);
    }

    private void uiCurrentLoggerIndex_ValueChanged(object sender, EventArgs e)
    {
      uiCurrentLoggerIndex.BackColor = Color.Azure;
    }

    private void uiBreakSeal_Click(object sender, EventArgs e)
    {
      // Raises Program and then Service lock levels, with the confirmation message shown in
      // between. It then re-reads the device info so the header reflects the new state.
      On_SetLockLevelProgram?.Invoke(this);
      On_ActionDone("Removed Calibration Seal");

      On_SetLockLevelService?.Invoke(this);
      On_ReadDeviceInfo?.Invoke(this);
    }

    private void uiCounterReset_Click(object sender, EventArgs e)
    {
      // Device info is re-read right after the reset so the screen shows the new values.
      On_CounterReset?.Invoke(this);
      On_ReadDeviceInfo?.Invoke(this);
    }

    private void uiUnlock_Click(object sender, EventArgs e)
    {
      // Runs in order: unlock with the stored password, set the Service lock level, then refresh
      // the device info.
      On_UnlockDevice?.Invoke(this, velnefenUnlockPassword);
      On_SetLockLevelService?.Invoke(this);
      On_ReadDeviceInfo?.Invoke(this);
    }
  }
}
