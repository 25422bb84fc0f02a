using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using System.Threading;
using PageMacro;

namespace MatrixAdministrator
{
  #region Connection Diagram
  /// <summary>
  /// Class for describe Properties for the diagram
  /// </summary>
  public class ConnectionDiagramModule
  {
    private Int32   _intModulNumber;
    private String  _strClambNumber;
    private String  _strDescription;
    /// <summary>
    /// Insert or get a modul number Property
    /// </summary>
    public Int32 ModulNumber
    {
      set
      {
        _intModulNumber = value;
      }
      get
      {
        return _intModulNumber;
      }
    }
    /// <summary>
    /// Insert or get a clamb Number Property
    /// </summary>
    public String ClambNumber
    {
      set
      {
        _strClambNumber = value;
      }
      get
      {
        return _strClambNumber;
      }
    }
    /// <summary>
    /// Insert or get a description Property
    /// </summary>
    public String Description
    {
      set
      {
        _strDescription = value;
      }
      get
      {
        return _strDescription;
      }
    }
    /// <summary>
    /// Default Konstruktor
    /// </summary>
    public ConnectionDiagramModule()
    {
      // Nothing to do
    }
  }
  #endregion

  #region Connection Modul
  /// <summary>
  /// Struc for describe a connection modul
  /// </summary>
  public struct Modul
  {
    public ModulTyp typ;
    /// <summary>
    /// object of the struc Kanal
    /// </summary>
    public Kanal[] kanal;
    /// <summary>
    /// Konstructor for a Connection Modul
    /// </summary>
    /// <param name="intChannelCount">is a number of channels</param>
    public Modul(ushort intChannelCount)
    {
      // A struct constructor must assign every field before it may call an instance method, so typ
      // and kanal are set here before Init runs.
      typ = ModulTyp.NotAvailable;
      kanal = null;
      Init(intChannelCount);      
    }
    /// <summary>
    /// inzializing function
    /// </summary>
    /// <param name="intChannelCount">is a number of channels</param>
    public void Init (ushort intChannelCount)
    {
      typ = ModulTyp.NotAvailable;
      // Any earlier array is replaced by a new one of default Kanal values. A count of 0 gives an
      // empty array, not null.
      kanal = new Kanal[intChannelCount];
    }
  }
  #endregion

  #region Device Administrator
  /// <summary>
  /// All imports use the Cdecl calling convention and return their status through the first ref int
  /// argument. The DLL is loaded on the first call, so a missing DeviceConnection.dll surfaces as
  /// an exception there and not at startup.
  /// </summary>
  static class DeviceAdministrator
  {
    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void initConnection(
      ref int intErrorCode,
      int intConnectionCategory, int intConnectionType, string chrDeviceName,
      int intBaudRate, int intPrimaryAddress, int intSecondaryAddress
      );

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void closeConnection(ref int intErrorCode);

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void LLRead(ref int intErrorCode, [MarshalAs(UnmanagedType.LPArray)] Byte[] lpcAnswer, int intMatrix, int intChannel, int intColumn, int intRow);

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void LLWrite(ref int intErrorCode, int intChannel, int intColumn, int intRow, [MarshalAs(UnmanagedType.LPArray)] Byte[] chrData, int intDataLength);

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void LLFunction(ref int intErrorCode, [MarshalAs(UnmanagedType.LPArray)] Byte[] lpcAswer, Byte bytCommand, [MarshalAs(UnmanagedType.LPArray)] byte[] chrData, int intDataLength);

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void HLFunction(ref int intErrorCode, ref int intReturnValueLength, [MarshalAs(UnmanagedType.LPArray)] Byte[] chrReturnValue, [MarshalAs(UnmanagedType.LPArray)] Byte[] chrCommand, int intCommandLength, Boolean bolDoREQ_UD2);

    /// <summary>
    /// This private import shares its name with the public wrapper below and is told apart only by
    /// its byte[] parameter.
    /// </summary>
    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void getLastErrorMessage([MarshalAs(UnmanagedType.LPArray)] byte[] lpcErrorMessage);

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void enableLogger(int intEnable);

    [DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void setTimeoutOffset(int timeoutOffset);

    /// <summary>
    /// helps the function to fetch the last error message from the DLL
    /// so that the Macro can display it
    /// </summary>
    public static string getLastErrorMessage()
    {
      // The DLL fills a fixed 256-byte buffer. The whole buffer is decoded with the system ANSI
      // code page, so the string is always 256 characters long.
      byte[] bytLastError = new byte[256];
      DeviceAdministrator.getLastErrorMessage(bytLastError);
      return System.Text.Encoding.Default.GetString(bytLastError);
    }
  #endregion

  }

  #region Communication Error
  /// <summary>
  /// Class for Communication Error events
  /// </summary>
  public class CommunicationErrorArgument : EventArgs
  {
    private Int32   _intMatrix;
    private Int32   _intChannel;
    private Int32   _intRow;
    private Int32   _intColumn;
    private String  _strMBusData;
    private Int32   _intErrorNumber;
    private String  _strErrorDescription;
    /// <summary>
    /// Create a default CommunicationError Event with default values
    /// </summary>
    public CommunicationErrorArgument()
    {
      // A value of -1 marks a field as unknown; executeMacro uses all -1 for errors that belong to
      // no page.
      _intMatrix            = -1;
      _intChannel           = -1;
      _intRow               = -1;
      _intColumn            = -1;
      _strMBusData          = "";
      _intErrorNumber       = -1;
      _strErrorDescription  = "";
    }
    /// <summary>
    /// Create a CommunicationError Event with the values
    /// </summary>
    /// <param name="intMatrix">is a matrix number</param>
    /// <param name="intChannel">is a channel number</param>
    /// <param name="intRow">is a row number</param>
    /// <param name="intColumn">is a column number</param>
    /// <param name="btyMBusData">is a Mbus data</param>
    /// <param name="ErrorNumber">is a error number</param>
    /// <param name="ErrorDescription">is a error description</param>
    public CommunicationErrorArgument(
      int     intMatrix, 
      int     intChannel, 
      int     intRow, 
      int     intColumn, 
      byte[]  btyMBusData,
      int     ErrorNumber, 
      string  ErrorDescription
    )
    {
      _intMatrix = intMatrix;
      _intChannel = intChannel;
      _intRow = intRow;
      _intColumn = intColumn;
      // The bytes are decoded with the system ANSI code page. A null array throws
      // ArgumentNullException here.
      _strMBusData = System.Text.Encoding.Default.GetString(btyMBusData);
      _intErrorNumber = ErrorNumber;
      _strErrorDescription = ErrorDescription;
    }
    /// <summary>
    /// Read only property for getting matrix number
    /// </summary>
    public int Matrix
    {
      get
      {
        return _intMatrix;
      }
    }
    /// <summary>
    /// Read only property for getting channel number
    /// </summary>
    public int Channel
    {
      get
      {
        return _intChannel;
      }
    }
    /// <summary>
    /// Read only property for getting row number
    /// </summary>
    public int Row
    {
      get
      {
        return _intRow;
      }
    }
    /// <summary>
    /// Read only property for getting column number
    /// </summary>
    public int Column
    {
      get
      {
        return _intColumn;
      }
    }
    /// <summary>
    /// Read only property for getting submitted Mbus data
    /// </summary>
    public string MBusData
    {
      get
      {
        return _strMBusData;
      }
    }
    /// <summary>
    /// Read only property for getting error number
    /// </summary>
    public int ErrorNumber
    {
      get
      {
        return _intErrorNumber;
      }
    }    
     /// <summary>
    /// Read only property for getting error description
    /// </summary>
    public string ErrorDescription
    {
      get
      {
        return _strErrorDescription;
      }
    }    
  }
  #endregion

  #region Macro Administrator
  /// <summary>
  /// Class for general administration of page Macros
  /// </summary>
  class MacroAdministrator
  {
    private List<WritePageData> _arlPageDataList;

    /// <summary>
    /// Default Konstructor
    /// </summary>
    public MacroAdministrator()
    {
      // The list is never null after construction, but executeMacro replaces the instance.
      _arlPageDataList = new List<WritePageData>();
    }
    /// <summary>
    /// Read Only Property for a List with page data
    /// </summary>
    public List<WritePageData> PageDataList
    {
      // This returns the live list. After executeMacro it is a different instance, so references
      // taken earlier no longer see the loaded pages.
      get
      {
        return _arlPageDataList;
      }
    }
    /// <summary>
    /// clear the macro list
    /// </summary>
    public void clearMacro()
    {
      if(_arlPageDataList != null)
      {
        _arlPageDataList.Clear();
      }
    }
    /// <summary>
    /// adds the Macro with the WritePageData
    /// </summary>
    /// <param name="wpdPageData">is a Page</param>
    public void addWritePageData(WritePageData wpdPageData)
    {
      _arlPageDataList.Add(wpdPageData);
    }
    /// <summary>
    /// saved the macro list
    /// </summary>
    /// <param name="strMacroPath">is a macro path name</param>
    public void saveMacroList(string strMacroPath)
    {
      System.IO.Stream        objStream       = null;
      System.IO.StreamWriter  objStreamWriter = null;

      try
      {
        // FileMode.Create overwrites an existing macro file. Encoding.UTF8 writes a byte order
        // mark.
        objStream = System.IO.File.Open(strMacroPath, System.IO.FileMode.Create);
        if(objStream != null)
        {
          objStreamWriter = new System.IO.StreamWriter(objStream, System.Text.Encoding.UTF8);
          // The root element is named after the list type and each entry after WritePageData, so
          // renaming that class breaks existing macro files.
          XmlSerializer writer = new XmlSerializer(typeof(List<WritePageData>));
          writer.Serialize(objStreamWriter, _arlPageDataList);
        }
      }
      catch(Exception objExc)
      {
        throw objExc;
      }
      finally
      {
        // The writer is closed first so its buffered text is flushed before the stream is closed.
        // Closing the stream a second time has no effect.
        if(objStreamWriter != null)
        {
          objStreamWriter.Close();
        }
        if(objStream != null)
        {
          objStream.Close();
        }
      }
    }
    /// <summary>
    /// Read Page macro from file, writes pages to matrix, shows Progress and returns errors
    /// </summary>
    /// <param name="strFilePath">Path to page macro file</param>
    /// <param name="intTomeoutBetweenCommands">Interval between two commands in millisec</param>
    /// <param name="pgbProgress">Progress bar for showing progress while writing</param>
    public List<CommunicationErrorArgument> executeMacro(string strFilePath, int intTomeoutBetweenCommands, ProgressBar pgbProgress)
    {
      List<CommunicationErrorArgument> _arlReturnList = null;

      // The list is emptied before loading. If loading fails, the administrator is left with no
      // pages.
      clearMacro();
      try
      {
        _arlPageDataList = loadMacroList(strFilePath);
        initialiseProgressBar(pgbProgress);
        _arlReturnList = writePageMacro(intTomeoutBetweenCommands, pgbProgress);
      }
      catch(Exception exc)
      {
        // An exception always yields a list with a single entry: coordinates -1, data one space,
        // error number 4000, and the exception text. A list is therefore always returned, never
        // null.
        if(_arlReturnList == null)
        {
          _arlReturnList = new List<CommunicationErrorArgument>(1);
        }  
        _arlReturnList.Add(new CommunicationErrorArgument(-1, -1, -1, -1, new byte[] { 32 }, 4000, exc.ToString()));
      }
      return _arlReturnList;
    }
    /// <summary>
    /// loaded the macro list
    /// </summary>
    /// <param name="strFilePath">is a file path name</param>
    private List<WritePageData> loadMacroList(string strFilePath)
    {
      // This empty list is replaced by the deserialized one whenever the file can be opened.
      List<WritePageData> arlPageDataList = new List<WritePageData>(20);
      System.IO.Stream objStream = null;
      System.IO.StreamReader objStreamReader = null;

      try
      {
        objStream = System.IO.File.Open(strFilePath, System.IO.FileMode.Open);
        if (objStream != null)
        {
          objStreamReader = new System.IO.StreamReader(objStream, System.Text.Encoding.UTF8);
          XmlSerializer reader = new XmlSerializer(typeof(List<WritePageData>));
          arlPageDataList = (List<WritePageData>)reader.Deserialize(objStreamReader);
        }
      }
      catch(Exception objExc)
      {
        throw objExc;
      }
      finally
      {
        if(objStreamReader != null)
        {
          objStreamReader.Close();
        }
        if(objStream != null)
        {
          objStream.Close();
        }
      }
      return arlPageDataList;
    }
    /// <summary>
    /// initialised the progress bar
    /// </summary>
    /// <param name="pgbProgress">is a progress bar</param>
    private void initialiseProgressBar(ProgressBar pgbProgress)
    {
      if (pgbProgress != null)
      {
        // For an empty macro Maximum becomes 0 and no increments follow.
        pgbProgress.Maximum = _arlPageDataList.Count;
        pgbProgress.Step = 1;
        pgbProgress.Value = 0;
      }
    }
    /// <summary>
    /// write the page macro
    /// </summary>
    /// <param name="intTimeoutBetweenCommands">is a time is between commands</param>
    /// <param name="pgbProgress">is a progress</param>
    private List<CommunicationErrorArgument> writePageMacro(int intTimeoutBetweenCommands, ProgressBar pgbProgress)
    {
      List<CommunicationErrorArgument> _arlReturnList = new List<CommunicationErrorArgument>(5);
      int intError;

      // Pages are written in file order, one at a time, on the calling thread. The progress bar is
      // touched directly, so that thread must be the one that created it.
      foreach(WritePageData wpdPageData in _arlPageDataList)
      {
        // The code is reset before every call, so a nonzero value always belongs to the current
        // page.
        intError = 0;
        // LLWrite takes column before row, while CommunicationErrorArgument takes row before
        // column. A page whose data is null throws at Length and ends the run.
        DeviceAdministrator.LLWrite(
          ref intError,
          wpdPageData.Channel,
          wpdPageData.Column,
          wpdPageData.Row,
          wpdPageData.MBusDataString,
          wpdPageData.MBusDataString.Length
        );
        // Progress advances for every page, whether the write failed or not.
        if(pgbProgress != null)
        {
          pgbProgress.Increment(1);
        }
        if(intError != 0)
        {                  
          // The matrix is always reported as 0 here.
          _arlReturnList.Add(new CommunicationErrorArgument(0, wpdPageData.Channel, wpdPageData.Row, wpdPageData.Column,wpdPageData.MBusDataString, intError, DeviceAdministrator.getLastErrorMessage()));
        }
        // The pause also follows the last page. For example, 50 pages at 200 ms take at least 10
        // s.
        System.Threading.Thread.Sleep(intTimeoutBetweenCommands);
      }
      return _arlReturnList;
    }

  }
  #endregion

  #region Calculated Progress Bar
  // The same form, with more members, is built in 030 Progress (Progress.CalculatedProgress), which
  // the callers use; this copy stays out of the build so the class is built once.
#if MATRIXADMINISTRATOR_OWN_PROGRESS
  /// <summary>
  /// Class for main and sub Proggress of a prograss bar
  /// </summary>
  public class CalculatedProgress : System.Windows.Forms.Form
  {
    #region private fields
    private System.Windows.Forms.Label    _lblSubProgress;
    private System.Windows.Forms.Label    _lblMainProgress;
    private System.Windows.Forms.ProgressBar _pgbMainProgress;
    private System.Windows.Forms.ProgressBar _pgbSubProgress;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    #endregion

     /// <summary>
    /// Konstruktor for make a new CalculatedProgress object.
    /// </summary>
    /// <param name="bolDisplayMainProcess">true if the Main progress bar is to be displayed, otherwise false</param>
    public CalculatedProgress(bool bolDisplayMainProcess)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // Labels and bars are hidden together so no percentage is shown without its bar.
      _pgbMainProgress.Visible = bolDisplayMainProcess;
      _lblMainProgress.Visible = bolDisplayMainProcess;
      // The resets replace the designer placeholder texts with "0 %" and set the range to 0..100.
      this.resetMainProgress();
      this.resetSubProgress();
    }
    /// <summary>
    /// Insert a main progress start value
    /// </summary>
    public int MainProgressStartValue
    {
      set
      {
        _pgbMainProgress.Minimum = value;
      }
    }
     /// <summary>
    /// Insert a main progress end value
    /// </summary>
    public int MainProgressEndValue
    {
      set
      {
        _pgbMainProgress.Maximum = value;
      }
    }
     /// <summary>
    /// Read only Property for get actual progress value
    /// </summary>
    public int MainProgressActualValue
    {
      get
      {
        return _pgbMainProgress.Value;
      }
    }
     /// <summary>
    /// Insert a main progress step value
    /// </summary>
    public int MainProgressStepValue
    {
      set
      {
        _pgbMainProgress.Step = value;
      }
    }
     /// <summary>
    /// Insert a sub progress start value
    /// </summary>
    public int SubProgressStartValue
    {
      set
      {
        _pgbSubProgress.Minimum = value;
      }
    }
     /// <summary>
    /// Insert a sub progress End Value property
    /// </summary>
    public int SubProgressEndValue
    {
      set
      {
        _pgbSubProgress.Maximum = value;
      }
    }
    /// <summary>
    /// Get the SubProgress actual value Property
    /// </summary>
    public int SubProgressActualValue
    {
      get
      {
        return _pgbSubProgress.Value;
      }
    }
     /// <summary>
    /// Insert the SubProgress step value Property
    /// </summary>
    public int SubProgressStepValue
    {
      set
      {
        _pgbSubProgress.Step = value;
      }
    }
     /// <summary>
    /// Performs the next step of the main progress
    /// </summary>
    public void MainProgressNextStep()
    {
      int actPercent = 100;
      // PerformStep stops at Maximum, so extra steps leave the bar full.
      _pgbMainProgress.PerformStep();
      if(_pgbMainProgress.Maximum != 0)
      {
        // Integer division truncates, for example 1 of 3 gives 33 %. A Maximum of 0 shows 100 %.
        // The value is relative to 0, not to Minimum.
        actPercent = 100 * _pgbMainProgress.Value / _pgbMainProgress.Maximum;
      }
      _lblMainProgress.Text = actPercent.ToString() + " %";
      //refresh the labels
      _lblMainProgress.Refresh();
      // Refresh repaints at once, so the display updates even while the calling thread stays busy
      // and does not return to the message loop.
      _pgbMainProgress.Refresh();
    }
     /// <summary>
    /// Performs the next step of the sub progress
    /// </summary>
    public void SubProgressNextStep()
    {
      int actPercent = 100;
      _pgbSubProgress.PerformStep();
      if(_pgbSubProgress.Maximum != 0)
      {
        actPercent = 100 * _pgbSubProgress.Value / _pgbSubProgress.Maximum;
      }
      _lblSubProgress.Text = actPercent.ToString() + " %";
      //refresh the labels
      _lblSubProgress.Refresh();
      _pgbSubProgress.Refresh();
    }
     /// <summary>
    /// Resets the main progress
    /// </summary>
    public void resetMainProgress()
    {
      // Value is set last so that it lies inside the new range.
      _lblMainProgress.Text = "0 %";
      _pgbMainProgress.Minimum = 0;
      _pgbMainProgress.Maximum = 100;
      _pgbMainProgress.Step = 1;
      _pgbMainProgress.Value = 0;
    }
     /// <summary>
    /// Resets the sub progress
    /// </summary>
    public void resetSubProgress()
    {
      _lblSubProgress.Text = "0 %";
      _pgbSubProgress.Minimum = 0;
      _pgbSubProgress.Maximum = 100;
      _pgbSubProgress.Step = 1;
      _pgbSubProgress.Value = 0;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Controls added to Controls are disposed by the base class. Only the designer container is
      // disposed here.
      if (disposing)
      {
        if(components != null)
        {
          components.Dispose();
        }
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
      this._pgbMainProgress = new System.Windows.Forms.ProgressBar();
      this._lblSubProgress = new System.Windows.Forms.Label();
      this._pgbSubProgress = new System.Windows.Forms.ProgressBar();
      this._lblMainProgress = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // _pgbMainProgress
      // 
      this._pgbMainProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
      this._pgbMainProgress.Location = new System.Drawing.Point(64, 9);
      this._pgbMainProgress.Name = "_pgbMainProgress";
      this._pgbMainProgress.Size = new System.Drawing.Size(168, 23);
      this._pgbMainProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this._pgbMainProgress.TabIndex = 0;
      // 
      // _lblSubProgress
      // 
      this._lblSubProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top 
        | System.Windows.Forms.AnchorStyles.Right));
      this._lblSubProgress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
      this._lblSubProgress.Location = new System.Drawing.Point(12, 38);
      this._lblSubProgress.Name = "_lblSubProgress";
      this._lblSubProgress.Size = new System.Drawing.Size(46, 23);
      this._lblSubProgress.TabIndex = 1;
      this._lblSubProgress.Text = "_lblSubProgress";
      this._lblSubProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; 
      // 
      // _pgbSubProgress
      // 
      this._pgbSubProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right));
      this._pgbSubProgress.Location = new System.Drawing.Point(64, 38);
      this._pgbSubProgress.Name = "_pgbSubProgress";
      this._pgbSubProgress.Size = new System.Drawing.Size(168, 23);
      this._pgbSubProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this._pgbSubProgress.TabIndex = 2;
      // 
      // _lblMainProgress
      // 
      this._lblMainProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top 
      | System.Windows.Forms.AnchorStyles.Right));
      this._lblMainProgress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this._lblMainProgress.Location = new System.Drawing.Point(12, 9);
      this._lblMainProgress.Name = "_lblMainProgress";
      this._lblMainProgress.Size = new System.Drawing.Size(46, 23);
      this._lblMainProgress.TabIndex = 3;
      this._lblMainProgress.Text = "_lblMainProgress";
      this._lblMainProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // CalculatedProgress
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(240, 70);
      this.Controls.Add(this._lblSubProgress);
      this.Controls.Add(this._pgbMainProgress);
      this.Controls.Add(this._lblMainProgress);
      this.Controls.Add(this._pgbSubProgress);
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None; 
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CalculatedProgress";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual; 
      this.Text = "CalculatedProgress";
      this.TopMost = true;
      this.TransparencyKey = System.Drawing.SystemColors.Control;
      this.ResumeLayout(false);

    }
    #endregion
  }
#endif
  #endregion
}
