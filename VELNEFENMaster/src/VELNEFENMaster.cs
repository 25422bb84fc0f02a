/*
 * Hosts a plugin control that edits pages of a device organised as matrices, rows, channels and
 * columns, with all device traffic going through one MatrixAdministrator.PageHandler. Initialize
 * must set the connection parameters before connect. connect reads the matrix names and sizes into
 * shared fields. The row navigator then picks a matrix and a row, the column navigator shows that
 * row's pages per channel, and page writes from the column navigator are sent to the device and
 * read back according to their control byte. Toolbar buttons open dialogs for export, addressing,
 * the main screen, macro record and playback, connection diagrams, cloning and calibration, and
 * every failure is reported to Host.Error with an error number.
 */
using System;



using System.Drawing;
using System.Drawing.Drawing2D;

using System.IO.Ports;



using System.Windows.Forms;

namespace VELNEFENMaster
{
  public partial class VELNEFENMaster
    : PluginInterface.PluginControl
  {


    #region Members

    /// <summary>
    /// Active row index, where -1 means no row is selected. It is reset to -1 whenever a different
    /// matrix is chosen, so column pages are only requested after the user has picked a row.
    /// </summary>
    private int _intActiveRowNumber = -1;

    #endregion Members


    #region ConstructorsAndDestructor

    public VELNEFENMaster()
    {
      InitializeComponent();

      // Default sizes used until connect or a matrix change replaces them with the values read
      // from the device.
      _intMaxRows    = 30;
      _intMaxColumns = 20;

      _pghPageHandler = new MatrixAdministrator.PageHandler();
      // Page-handler communication errors are reported to the host in the same way as local
      // exceptions.
      _pghPageHandler.CommunicationError += new MatrixAdministrator.PageHandlerError(_pghPageHandler_CommunicationError);
      _rpvColumnNavigator.DragAndDropPage += new IData.DragAndDropPageHandler(_rpvColumnNavigator_DragAndDropPage);

      // Fills the toolbar tooltips in the current language before the control is first shown.
      cultureChanged();

      // Stop is only enabled while a recording is running, so it starts disabled.
      tsbStopRecord.Enabled = false;

      _aiiIni = Dongle.IniDataLoader.GetLicenseData();
      // Without license data the calibration button is hidden, because its handler needs the
      // license's company and ID.
      if (_aiiIni == null)
      {
        tsbVerification.Visible = false;
      }
    }

    #endregion ConstructorsAndDestructor


    #region Methods

    /// <summary>
    /// Disposes the designer's component container, then lets the base class dispose the child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Only stores the connection settings on the page handler; nothing is opened until connect is
    /// called.
    /// </summary>
    public override void Initialize(int intConnectionCategory,
                                    int intConnectionType,
                                    string strDeviceName,
                                    int intBaudRate,
                                    int intTimeoutOffset,
                                    int intPrimaryAddress,
                                    int intSecondaryAddress,
                                    string strVersionByte,
                                    string strManufacturer)
    {
      _pghPageHandler.ConnectionCategory = intConnectionCategory;
      _pghPageHandler.ConnectionType     = intConnectionType;
      _pghPageHandler.COMPort            = strDeviceName;
      _pghPageHandler.Baudrate           = intBaudRate;
      _pghPageHandler.TimeoutOffset      = intTimeoutOffset;
      _pghPageHandler.PrimaryAddress     = intPrimaryAddress;
      _pghPageHandler.SecondaryAddress   = intSecondaryAddress;
      _pghPageHandler.VersionByte        = strVersionByte;
      _pghPageHandler.Manufacturer       = strManufacturer;

      // Cloning is disabled for the central connection category and stays enabled for every other
      // category.
      if (intConnectionCategory == (int)PluginInterface.PluginControl.connectionCategory.Central)
      {
        tsbClone.Enabled = false;
      }
    }

    /// <summary>
    /// Reapplies all tooltip texts from the resource formatter, and forwards the language change to
    /// the main screen editor if one is open.
    /// </summary>
    public override void cultureChanged()
    {
      GalvoRix.ResourceFormatter rfmFormatter = GalvoRix.ResourceFormatter.CreateInstance();

      tsbExport.ToolTipText = rfmFormatter.getString("export");
      tsbChangeAddress.ToolTipText = rfmFormatter.getString("BtnSetPrimaryAdr");
      tsbMainScreen.ToolTipText = rfmFormatter.getString("changemainscreen");
      tsbStartRecord.ToolTipText = rfmFormatter.getString("record");
      tsbStopRecord.ToolTipText = rfmFormatter.getString("stop");
      tsbPlayRecord.ToolTipText = rfmFormatter.getString("play");
      tsbConnectionSchema.ToolTipText = rfmFormatter.getString("connectiondiagram");
      tsbClone.ToolTipText = rfmFormatter.getString("clone");
      tsbVerification.ToolTipText = rfmFormatter.getString("calibration");

      if (_mscEditMainScreen != null)
      {
        _mscEditMainScreen.updateLanguage();
      }
    }

    public override void connect()
    {
      // The progress window is created before the try so that the finally block can always close
      // it, even when connecting fails.
      Progress.CalculatedProgress cplProgress = getCalculatedProgress();
      try
      {
        _pghPageHandler.connect();
        cplProgress.Show();

        // Fills the column and row counts, the matrix name list and the CPU firmware version
        // through ref parameters; these fields are shared by all later page requests and dialogs.
        _pghPageHandler.getMatrixInformation(ref _intMaxColumns, ref _intMaxRows, ref _strMartrices, ref _vsnCPUFWVersion, cplProgress);
        _ipvRowNavigator.Matrices = _strMartrices;

        System.Version vsnMinVersion = new Version(1, 2, 0);
        // Firmware older than 1.2.0 (for example 1.1.9) disables the connection diagram button;
        // 1.2.0 and newer keep it enabled.
        if (_vsnCPUFWVersion < vsnMinVersion) 
        { //Connection Diag erst von ("> = 1.2.0")
          tsbConnectionSchema.Enabled = false;
        }
      }
      catch (Exception e)
      {
        // Error 1000 marks connect failures, 2000 disconnect failures and 3000 toolbar action
        // failures.
        VELNEFENMasterError(1000, e.ToString());
      }
      finally
      {
        cplProgress.Close();
      }
    }

    public override void disconnect()
    {
      try
      {
        _pghPageHandler.disconnect();
      }
      catch (Exception e)
      {
        VELNEFENMasterError(2000, e.ToString());
      }
    }

    private void _pghPageHandler_CommunicationError(MatrixAdministrator.CommunicationErrorArgument e)
    {
      VELNEFENMasterError(e.ErrorNumber, e.ErrorDescription);
    }

    /// <summary>
    /// Ignores the selection while the page handler reports a readout in progress, so navigation
    /// cannot start a second device read.
    /// </summary>
    private void _ipvRowNavigator_MatrixChanged(int intMatrixNumber, string strMatrixName)
    {
      if (_pghPageHandler.ReadOutRunning == false)
      {
        Progress.CalculatedProgress cplProgress = getCalculatedProgress();
        cplProgress.Show();

        // The navigator numbers matrices from 1 while _strMartrices is indexed from 0, so matrix 1
        // selects name index 0.
        _intActiveMatrixNumber = intMatrixNumber - 1;
        _intActiveRowNumber    = -1;

        // The column view is emptied because no row of the new matrix is selected yet.
        _rpvColumnNavigator.clearPanel();
        _rpvColumnNavigator.clearChannel();
        _rpvColumnNavigator.Caption = _strMartrices[_intActiveMatrixNumber] + ": ";

        // Requests the column pages with the 1-based matrix number and _intMaxRows - 1 as the
        // final index (29 with the default 30 rows), then highlights nothing because the active
        // row is -1.
        _ipvRowNavigator.showInfoPage(_pghPageHandler.getColumnPages(intMatrixNumber, 0, 0, 0, _intMaxRows - 1, cplProgress), _intActiveMatrixNumber, _intActiveRowNumber);
        _ipvRowNavigator.setActiveColumn(_intActiveMatrixNumber, _intActiveRowNumber);

        cplProgress.Close();
      }
    }

    /// <summary>
    /// Loads one row of the active matrix into the column navigator, starting again at channel 0.
    /// </summary>
    private void _ipvRowNavigator_RowChanged(int intRowNumber, string strDescription)
    {
      if (_pghPageHandler.ReadOutRunning == false)
      {
        Progress.CalculatedProgress cplProgress = getCalculatedProgress();
        cplProgress.Show();

        _intActiveRowNumber = intRowNumber;

        _rpvColumnNavigator.clearPanel();
        _rpvColumnNavigator.clearChannel();
        // The caption combines the matrix name with the row description, for example "name:
        // description".
        _rpvColumnNavigator.Caption = _strMartrices[_intActiveMatrixNumber] + ": " + strDescription;

        _rpvColumnNavigator.ActiveChannel = 0;
        _rpvColumnNavigator.Refresh();
        // Converts the matrix index back to 1-based and requests columns 1 through _intMaxColumns
        // - 1 (1 to 19 with the default 20 columns) for channel 0.
        _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(_intActiveMatrixNumber + 1, 0, _intActiveRowNumber, 1, _intMaxColumns - 1, cplProgress), 0);
        _ipvRowNavigator.setActiveColumn(_intActiveMatrixNumber, _intActiveRowNumber);

        cplProgress.Close();
      }
    }

    /// <summary>
    /// Reloads the same row and column range as a row change but for the chosen channel, keeping
    /// the caption and the active row.
    /// </summary>
    private void _rpvColumnNavigator_ChannelChanged(int intChannel)
    {
      if (_pghPageHandler.ReadOutRunning == false)
      {
        Progress.CalculatedProgress cplProgress = getCalculatedProgress();
        cplProgress.Show();

        _rpvColumnNavigator.clearPanel();
        _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(_intActiveMatrixNumber + 1, intChannel, _intActiveRowNumber, 1, _intMaxColumns - 1, cplProgress), 0);
        _ipvRowNavigator.setActiveColumn(_intActiveMatrixNumber, _intActiveRowNumber);

        cplProgress.Close();
      }
    }

    /// <summary>
    /// Sends a page written in the column navigator to the device and chooses, from the control
    /// byte, what is read back or refreshed afterwards. The list index passed on is intReadColumn -
    /// 1, so read column 1 maps to list position 0.
    /// </summary>
    private void _rpvColumnNavigator_PageWrite(int intControlByte, 
                                               int intMatrix, int intChannel, 
                                               int intReadRow, int intReadColumn, 
                                               int intWriteRow, int intWriteColumn, 
                                               byte[] btyMBusTelegram)
    {
      Progress.CalculatedProgress cplProgress = getCalculatedProgress();
      cplProgress.Show();

      switch ((PluginInterface.PluginControl.controlByte)intControlByte)
      {
        case PluginInterface.PluginControl.controlByte.Normal:
          // A normal write reads back only the single read column, because the start and end
          // column are both intReadColumn.
          _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
          _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(intMatrix, intChannel, intReadRow, intReadColumn, intReadColumn, cplProgress), intReadColumn - 1);
          break;

        case PluginInterface.PluginControl.controlByte.Verification:
          GalvoRix.ResourceFormatter rfmFormatter = GalvoRix.ResourceFormatter.CreateInstance();
          string strCaption       = rfmFormatter.getString("calibrationviolationshort");
          string strMessage       = rfmFormatter.getString("calibrationviolationlong");
          string strContinueQuery = rfmFormatter.getString("continueaction");

          // A write that violates calibration is sent only after the user answers Yes; on No
          // nothing is written and the view is left unchanged.
          if (MessageBox.Show(strMessage + "\n\n" + strContinueQuery, strCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
            _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(intMatrix, intChannel, intReadRow, intReadColumn, _intMaxColumns - 1, cplProgress), intReadColumn - 1);
          }
          break;

        case PluginInterface.PluginControl.controlByte.Address:
          try
          {
            // After an address change, the old and new meter identity are derived from the written
            // telegram and reported to the host.
            _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);

            MatrixAdministrator.RW rwOldAddress = new MatrixAdministrator.RW();
            MatrixAdministrator.RW rwNewAddress = new MatrixAdministrator.RW();

            _pghPageHandler.getRWDatas(intChannel, intWriteRow, intWriteColumn, ref rwOldAddress, ref rwNewAddress, btyMBusTelegram);
            Host.MeterChanged(rwOldAddress.PrimaryAddress, rwOldAddress.SecondaryAddress, rwOldAddress.ManufacturerCode, rwOldAddress.VersionByte, rwNewAddress.PrimaryAddress, rwNewAddress.SecondaryAddress, rwNewAddress.ManufacturerCode, rwNewAddress.VersionByte);

            // If the rewritten meter is the one this control talks to, the handler switches to the
            // new addresses and reconnects so that later requests reach the meter under its new
            // address.
            if ((_pghPageHandler.PrimaryAddress == rwOldAddress.PrimaryAddress) && (_pghPageHandler.SecondaryAddress == rwOldAddress.SecondaryAddress))
            {
              _pghPageHandler.PrimaryAddress = rwNewAddress.PrimaryAddress;
              _pghPageHandler.SecondaryAddress = rwNewAddress.SecondaryAddress;
              _pghPageHandler.disconnect();
              _pghPageHandler.connect();
            }

            rwOldAddress.PrimaryAddress = rwNewAddress.PrimaryAddress;
            rwOldAddress.SecondaryAddress = rwNewAddress.SecondaryAddress;
          }
          catch (Exception ex)
          {
            // Address failures are reported with the control byte itself as the error number.
            VELNEFENMasterError(intControlByte, ex.ToString());
          }          
          break;
          
        case PluginInterface.PluginControl.controlByte.NewMatrix:
          _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
          // Creating or deleting a matrix changes the matrix list and sizes, so they are read
          // again and the navigator and column view are reset with an empty caption.
          _pghPageHandler.getMatrixInformation(ref _intMaxColumns, ref _intMaxRows, ref _strMartrices, ref _vsnCPUFWVersion, cplProgress);
          _ipvRowNavigator.Matrices = _strMartrices;
          cplProgress.resetSubProgress();
          _rpvColumnNavigator.clearPanel();
          _rpvColumnNavigator.clearChannel();
          _rpvColumnNavigator.Caption = "";
          break;

        case PluginInterface.PluginControl.controlByte.DeleteMatrix:
          _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
          _pghPageHandler.getMatrixInformation(ref _intMaxColumns, ref _intMaxRows, ref _strMartrices, ref _vsnCPUFWVersion, cplProgress);
          _ipvRowNavigator.Matrices = _strMartrices;
          cplProgress.resetSubProgress();
          _rpvColumnNavigator.clearPanel();
          _rpvColumnNavigator.clearChannel();
          _rpvColumnNavigator.Caption = "";
          break;

        case PluginInterface.PluginControl.controlByte.ReadMatrixValues:
          _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
          // The read/write data for the channel is reloaded before the pages from the read column
          // to the last column are fetched again.
          _pghPageHandler.loadRWData(intChannel);
          _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(intMatrix, intChannel, intReadRow, intReadColumn, _intMaxColumns - 1, cplProgress), intReadColumn - 1);
          break;

        case PluginInterface.PluginControl.controlByte.ChannelTable:
          _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
          // Waits 100 ms after writing before the pages are read back.
          System.Threading.Thread.Sleep(100);
          _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(intMatrix, intChannel, intReadRow, intReadColumn, _intMaxColumns - 1, cplProgress), intReadColumn - 1);
          break;

        default:
          _pghPageHandler.writePage(intChannel, intWriteRow, intWriteColumn, btyMBusTelegram);
          System.Threading.Thread.Sleep(100);
          // Unknown control bytes are written like normal pages and read back only the single read
          // column.
          _rpvColumnNavigator.setRowPageList(_pghPageHandler.getRowPages(intMatrix, intChannel, intReadRow, intReadColumn, intReadColumn, cplProgress), intReadColumn - 1);
          break;
      }

      cplProgress.Close();
    }

    private void tsbExport_Click(object sender, EventArgs e)
    {
      try
      {
        // The export wizard gets the page handler together with the current matrix names and
        // sizes, so it reflects the last matrix information that was read.
        DataExportWizzard.ExportWizzard dew = new DataExportWizzard.ExportWizzard(_pghPageHandler, _strMartrices, _intMaxRows, _intMaxColumns);
        dew.ShowDialog();
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbChangeAddress_Click(object sender, EventArgs e)
    {
      try
      {
        GalvoRix.ChangeAddress caAddress = new GalvoRix.ChangeAddress();

        caAddress.PrimaryAddress = _pghPageHandler.PrimaryAddress;
        // The old primary address is kept to tell the host which meter changed.
        int intOldAddress = _pghPageHandler.PrimaryAddress;

        if (caAddress.ShowDialog() == DialogResult.OK)
        {
          // Only an actual change is sent to the device; confirming the same address does nothing.
          if (caAddress.PrimaryAddress != _pghPageHandler.PrimaryAddress)
          {
            _pghPageHandler.changeActivePrimaryAddress(caAddress.PrimaryAddress, "ChangePrimaryAddress");
            // Only the primary address differs between old and new identity; the secondary
            // address, manufacturer and version byte are reported unchanged.
            Host.MeterChanged(intOldAddress, _pghPageHandler.SecondaryAddress, _pghPageHandler.Manufacturer, _pghPageHandler.VersionByte, _pghPageHandler.PrimaryAddress, _pghPageHandler.SecondaryAddress, _pghPageHandler.Manufacturer, _pghPageHandler.VersionByte);
          }
        }
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbMainScreen_Click(object sender, EventArgs e)
    {
      try
      {
        // Any open main screen editor is disposed first, so at most one editor exists at a time.
        ClearMainScreen();

        _mscEditMainScreen = new MainScreen(_pghPageHandler, Host);
        _mscEditMainScreen.LinkPageError += new LinkPageErrorHandler(VELNEFENMasterError);
        // A closing main screen is disposed by its own closing; only the reference is dropped.
        _mscEditMainScreen.MainScreenClosing += new MainScreenClosingHandle(delegate { _mscEditMainScreen = null; });
        // Places the editor at the left edge of the primary screen with its bottom on the bottom
        // of the working area.
        _mscEditMainScreen.Location = new System.Drawing.Point(0, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - _mscEditMainScreen.Height);
        _mscEditMainScreen.Show();
        // The main screen content is loaded only after the window has been shown.
        _mscEditMainScreen.loadMainScreen();
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbStartRecord_Click(object sender, EventArgs e)
    {
      try
      {
        // While recording, start and play are disabled and only stop is usable.
        tsbPlayRecord.Enabled = false;
        tsbStartRecord.Enabled = false;
        tsbStopRecord.Enabled = true;
        _pghPageHandler.startRecord();
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbStopRecord_Click(object sender, EventArgs e)
    {
      try
      {
        GalvoRix.ResourceFormatter rfmFormatter = GalvoRix.ResourceFormatter.CreateInstance();

        SaveFileDialog saveFileDialog = new SaveFileDialog();
        saveFileDialog.Title = rfmFormatter.getString("filesave");
        saveFileDialog.InitialDirectory = System.IO.Path.GetTempPath();
        saveFileDialog.Filter = "Page macro file (*.pmf)|*.pmf";
        saveFileDialog.RestoreDirectory = true;
        // Suggests a file in the temp folder named after the secondary address, for example
        // 12345678.pmf.
        saveFileDialog.FileName = _pghPageHandler.SecondaryAddress.ToString() + ".pmf";

        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {                
          _pghPageHandler.stopRecord(saveFileDialog.FileName); 
        }         
        else
        {
          // When the dialog is cancelled, the recording is still stopped but null is passed
          // instead of a file name.
          _pghPageHandler.stopRecord(null); 
        }

        // Restores the button states used before recording started.
        tsbPlayRecord.Enabled = true;

        tsbStartRecord.Enabled = true;
        tsbStopRecord.Enabled = false;
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbPlayRecord_Click(object sender, EventArgs e)
    {
      try
      {
        // The macro list dialog replays recorded macros through the same page handler and
        // connection.
        PageMacroList pml = new PageMacroList();

        pml.PageHandler = _pghPageHandler;

        pml.ShowDialog();
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbConnectionSchema_Click(object sender, EventArgs e)
    {
      try
      {
        Progress.CalculatedProgress cplProgress = getCalculatedProgress();
        // The progress window is handed to the diagram creation and is not shown here.
        _pghPageHandler.createConnectionDiagram(cplProgress, 0, "?DRUCKER?");
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbClone_Click(object sender, EventArgs e)
    {
      try
      {
        // Cloning uses the column count and matrix names from the last matrix information read.
        CloneDevice cld = new CloneDevice(_pghPageHandler, _intMaxColumns, _strMartrices);
        cld.ShowDialog();
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    private void tsbVerification_Click(object sender, EventArgs e)
    {
      try
      {
        // Calibration needs license data with a non-empty company and a key that IsKeyValid
        // accepts; otherwise the click does nothing.
        if (_aiiIni != null)
        {
          if (_aiiIni.Company != null && _aiiIni.Company != "" && Dongle.IniDataLoader.IsKeyValid(_aiiIni))
          {
            Calibration objCalibration = new Calibration();
            if (objCalibration.ShowDialog() == DialogResult.OK)
            {

              if (objCalibration.CalibrateVelnefenEnergyMaster)
              {
                // For a device calibration, the current year and that year plus the chosen period
                // are sent as strings with the license ID; a period of 2 gives year Y and Y + 2.
                _pghPageHandler.calibration(System.DateTime.Now.Year.ToString(), (System.DateTime.Now.Year + objCalibration.Periode).ToString(), _aiiIni.ID);
              }
              else
              {
                // Otherwise two nominal and actual value pairs from the dialog are sent.
                _pghPageHandler.calibration(objCalibration.Nominal1, objCalibration.Actual1, objCalibration.Nominal2, objCalibration.Actual2);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        VELNEFENMasterError(3000, ex.ToString());
      }
    }

    /// <summary>
    /// Pages dragged from the column navigator are passed to the main screen editor; without an
    /// open editor the drop is ignored.
    /// </summary>
    private void _rpvColumnNavigator_DragAndDropPage(int intMousePositionX, int intMousePositionY, 
                                                     int intMatrix, int intChannel, int intRow, int intColumn)
    {
      if (_mscEditMainScreen != null)
      {
        _mscEditMainScreen.PageDropped(intMousePositionX, intMousePositionY, intMatrix, intChannel, intRow, intColumn);
      }
    }

    private Progress.CalculatedProgress getCalculatedProgress()
    {
      // Creates a progress window centred over the column navigator; callers show and close it
      // themselves.
      Progress.CalculatedProgress cplProgress = new Progress.CalculatedProgress(false);

      Point pntPoint = this.PointToScreen(_rpvColumnNavigator.Location);
      // Centring subtracts half the window size from the navigator's centre; for a navigator at
      // screen (100, 200) of 674 x 514 and a 300 x 100 window, the window is placed at (287, 407).
      cplProgress.SetDesktopLocation(pntPoint.X + (_rpvColumnNavigator.Width / 2) - (cplProgress.Width / 2), pntPoint.Y + (_rpvColumnNavigator.Height / 2) - (cplProgress.Height / 2));

      return cplProgress;
    }

    private void VELNEFENMasterError(int intErrorNumber, string strErrorDescription)
    {
      // Every error goes to the host with this control as the source.
      Host.Error(intErrorNumber, strErrorDescription, this);
    }

    /// <summary>
    /// Main Screen exits and is removed from memory
    /// </summary>
    private void ClearMainScreen()
    {
      // The method does nothing when no main screen is open.
      if (_mscEditMainScreen != null)
      {
        // The reference is cleared after Dispose so that the language update and the drag-and-drop
        // handler treat the editor as closed.
        _mscEditMainScreen.Dispose();
        _mscEditMainScreen = null;
      }
    }

    #endregion Methods

  }

}
