/*
 * Wraps one serial port so callers can send ASCII or binary requests and collect the reply, which
 * arrives asynchronously. A caller first initializes the port, which creates the port object, its
 * receive buffer, the buffer lock and the response event. The caller then opens the port and
 * sends. The send path holds the port lock, records where the receive buffer currently ends,
 * writes, and waits on a manual-reset event. The port's DataReceived callback runs on another
 * thread: it reads incoming bytes into the shared receive buffer under the buffer lock and sets
 * that event, and the sender then takes the bytes past its recorded start. Static lock helpers
 * refuse or abandon locks once ShutdownActive is set, and they report details through static
 * last-error properties.
 */
using BaseLibrary;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
namespace BusLibrary
{
  /// <summary>
  /// Instance state is set up in two stages. The constructor creates only the port lock and the
  /// logger. Initialize(string, int, Parity) creates the buffer lock, the receive buffer and the
  /// response event, so sending or receiving before that finds them null and fails.
  /// </summary>
  public class
SerialCall
  {
    #region ++++++++++ DELEGATES +++++++++++++++++++++++++++++++++++++++++++++++
  #region --- object specific ---
    public delegate bool OnResponseData_Handler(byte[] answer);
    public delegate bool OnResponseText_Handler(string answer);
    public delegate void OnReceivedData_Handler(byte[] data, bool binary);

    /// <summary>
    /// Called at the end of each DataReceived pass with only the bytes read in that pass, and
    /// binary is passed as false every time; it is not called while ShutdownActive is set.
    /// </summary>
    public OnReceivedData_Handler OnReceivedData;   // Delegate function that handles received data.

  #endregion --- object specific ---
  #endregion ++++++++++ DELEGATES +++++++++++++++++++++++++++++++++++++++++++++
    #region ++++++++++ PROPERTIES ++++++++++++++++++++++++++++++++++++++++++++++
  #region --- object specific ---
    /// <summary>
    /// Shared by every instance and thread. Lock and Unlock reset and fill these on each call, so
    /// they describe only the most recent lock operation anywhere in the process.
    /// </summary>
    public static string LastErrorStatic { get; protected set; } = null;
    public static Exception LastExceptionStatic { get; protected set; } = null;
    public static string LastMessageStatic { get; protected set; } = null;
    /// <summary>
    /// Reset at the start of most operations, so they describe only the latest call on this
    /// instance; the receive callback also writes LastMessage from its own thread.
    /// </summary>
    public string LastErrorMessage { get; protected set; }
    public Exception LastException { get; protected set; }
    public string LastMessage { get; protected set; }
    public string Name { get; protected set; }
    /// <summary>
    /// Returns the literal "n.a." until Initialize has created the port object.
    /// </summary>
    public string Port { get => Serial != null ? Serial.PortName : "n.a."; }
    public LogHelper Log { get; set; }
  #endregion --- object specific ---
  #region --- static ---
    /// <summary>
    /// Copied into the port only when Initialize(string, int, Parity) configures it, so changing
    /// these later affects only ports configured afterwards.
    /// </summary>
    public static int ReadTimeout { get; set; } = SerialPortEx.READ_TIMEOUT;
    public static int WriteTimeout { get; set; } = SerialPortEx.WRITE_TIMEOUT;
    /// <summary>
    /// Checked by Lock before and after waiting and by the receive loop on each pass, so setting it
    /// makes pending locks fail and ends reading early.
    /// </summary>
    public static bool ShutdownActive { get; set; } = false;  // if flag is set to true, all threads should stop what they are doing and prepare for shutdown
    /// <summary>
    /// Lock timeout in milliseconds for both AccessPort and AccessBuffer in every path except
    /// ReadBuffer(int, out int), which uses the caller's wait time instead.
    /// </summary>
    public static int MaxInactivityTime { get; set; } = 500;
      /// <summary>
      /// Used only when the port's IsValid validator is set. The receive loop then keeps polling
      /// through up to this many consecutive empty reads, and any successful read resets the count.
      /// </summary>
      public int MaxReadRetries { get; set; } = 10;           // default number of retries for reading serial port buffer
    #endregion --- static ---
    /// <summary>
    /// IsValid on this port holds the completion check of the current request; SendRequest sets it
    /// just before writing and the receive loop reads it.
    /// </summary>
    protected internal SerialPortEx Serial { get; set; }
    /// <summary>
    /// AccessPort serializes initialize, open, close and the whole send-and-wait; AccessBuffer
    /// guards ReceiveBuffer between the receive thread and the readers.
    /// </summary>
    protected Access AccessPort { get; set; }
    protected Access AccessBuffer { get; set; }
    /// <summary>
    /// Manual-reset event. The receive callback sets it after each pass and the waiting sender
    /// resets it before taking bytes, so a signal from an earlier pass can still be pending when a
    /// new wait starts.
    /// </summary>
    protected EventWaitHandle SignalResponse { get; set; }
    /// <summary>
    /// Accumulates every received byte. Readers take the range after a recorded start index, and
    /// bytes are removed only when a request asks for removeResponse.
    /// </summary>
    protected List<byte> ReceiveBuffer { get; set; }
    #endregion ++++++++++ PROPERTIES ++++++++++++++++++++++++++++++++++++++++++++++

    #region ++++++++++ STATIC METHODS ++++++++++++++++++++++++++++++++++++++++
    /// <summary>
    /// Returns the numeric part of each system port name, e.g. "COM3" gives 3. The first run of
    /// digits is used; a name with no digits gives an empty match, which int.Parse rejects with a
    /// FormatException.
    /// </summary>
    public static List<int> AvailablePorts()
    {
      string[] ports = SerialPort.GetPortNames();
      return ports.Select(port => int.Parse(Regex.Match(port, @"\d+").Value)).ToList();
    }
    /// <summary>
    /// Acquires mutex for up to milliseconds and logs the outcome. It returns false without waiting
    /// if mutex is null or ShutdownActive is already set. After a successful wait it checks
    /// ShutdownActive again and releases the lock if shutdown began meanwhile. On failure the
    /// mutex's own error text and exception are copied into the static properties so callers can
    /// inspect them.
    /// </summary>
    protected static bool Lock(Access mutex, string mutexName, int milliseconds, MethodBase method, Thread thread, LogHelper log = null, string context = null)
    {
      bool success = false;
      LastErrorStatic = null;
      LastExceptionStatic = null;
      LastMessageStatic = "";
      if (null == mutex) LastErrorStatic = "Synchronization object mutex is NULL.";
      else
      {
        if (ShutdownActive)
          LastMessageStatic = "Don't lock synchronization object, because application is shutting down.";
        else
        {
          success = mutex.WaitOne(milliseconds, true);
          if (success)
          { // check again because lock could have waited really long
            if (ShutdownActive)
            {
              // Release immediately so the caller, which sees false, never has to unlock.
              Unlock(mutex, "mutex", method, thread, log);
              LastMessageStatic = "Abandon lock synchronization object, because application is shutting down.";
              success = false;
            }
          }
          else
          {
            if (!String.IsNullOrEmpty(mutex.LastErrorMessage))
              LastErrorStatic = mutex.LastErrorMessage;
            if (null != mutex.LastException)
              LastExceptionStatic = mutex.LastException;
          }
        }
      }
      if (success)
      {
        LastMessageStatic = "Locked mutex '" + mutexName + "' for critical section.";
        log?.Info(LastMessageStatic, context, method, thread, LogHelper.EnumLogLevel.Verbose);
      }
      else
      {
        log?.Error("Failed to get access to critical section.", method, thread);
        // A caller-supplied context wins; otherwise a default naming the mutex is used for the
        // warning and exception entries.
        if (String.IsNullOrEmpty(context))
          context = "Lock synchronization object " + mutexName + ".";
        // A specific error from the mutex is logged as a warning; without one, the shutdown
        // message or the empty message is logged as an error.
        if (!String.IsNullOrEmpty(LastErrorStatic))
          log?.Info(LastErrorStatic, context, method, thread, LogHelper.EnumLogLevel.Warning);
        else
          log?.Error(LastMessageStatic, method, thread);
        if (null != LastExceptionStatic)
          log?.Exception(LastExceptionStatic, method, thread, context);
      }
      return success;
    }
    /// <summary>
    /// Releases mutex and mirrors Lock's reporting. An exception thrown while releasing is caught
    /// and stored in LastExceptionStatic, so this method returns false instead of throwing.
    /// </summary>
    protected static bool Unlock(Access mutex, string mutexName, MethodBase method, Thread thread, LogHelper log = null)
    {
      bool success = false;
      LastErrorStatic = null;
      LastExceptionStatic = null;
      LastMessageStatic = "";
      if (null == mutex) LastErrorStatic = "Synchronization object mutex (" + mutexName + ") is NULL.";
      else
      {
        try
        {
          success = mutex.ReleaseMutex(true);
          if (!success)
          {
            if (!String.IsNullOrEmpty(mutex.LastErrorMessage))
              LastErrorStatic = mutex.LastErrorMessage;
            if (null != mutex.LastException)
              LastExceptionStatic = mutex.LastException;
          }
        }
        catch (Exception ex)
        {
          LastExceptionStatic = ex;
        }
      }
      if (success)
      {
        LastMessageStatic = "Released mutex '" + mutexName + "' for critical section.";
        log?.Method(LastMessageStatic, method, thread, LogHelper.EnumLogLevel.Verbose);
      }
      else
      {
        var context = "Unlock synchronization object " + mutexName + ".";
        if (String.IsNullOrEmpty(LastErrorStatic))
          log?.Info(LastErrorStatic, context, method, thread, LogHelper.EnumLogLevel.Warning);
        else
          log?.Error(LastErrorStatic, method, thread);
        if (null != LastExceptionStatic)
          log?.Exception(LastExceptionStatic, method, thread, context);
      }
      return success;
    }
    /// <summary>
    /// Convenience overload that converts the whole array.
    /// </summary>
    public static string ToPrintable(byte[] data) { return ToPrintable(data, data != null ? data.Length : 0); }
    /// <summary>
    /// Converts bytes to text one byte per character, keeping only 0x20 to 0x7E; every other byte
    /// becomes '•', or is dropped when replaceChars is false. For {0x41, 0x0D, 0x42} the result is
    /// "A•B", or "AB" without replacement.
    /// </summary>
    public static string ToPrintable(byte[] data, int bytes, int offset = 0, bool replaceChars = true)
    {
      StringBuilder sb = new StringBuilder(data.Length);
      // Clamps the count to what lies after offset, so asking for more bytes than remain does not
      // read past the end; e.g. 10 bytes from offset 6 of an 8-byte array converts only 2.
      var bytesToConvert = Math.Min(bytes, data.Length - offset);
      for (int src = offset, dst = offset + bytesToConvert;
               src < dst;
               src++)
      {
        char ch = (char)data[src];
        // A byte cast to char is 0..255, so this test keeps printable ASCII only.
        if ((' ' > ch) || (127 <= ch))
        {
          if (replaceChars)
            sb.Append('•');
        }
        else sb.Append(ch);
      }
      return sb.ToString();
    }
    /// <summary>
    /// Shows a null string as the text NULL and makes line breaks visible: "OK\r\n" becomes "OK□□",
    /// or "OK" when replaceChars is false.
    /// </summary>
    public static string ToPrintable(string text, bool replaceChars = true)
    {
      string result = "";
      if (null == text) result = "NULL";
      else
      {
        var replacement = replaceChars ? "□" : "";
        result = text.Replace("\r", replacement).Replace("\n", replacement);
      }
      return result;
    }
  #endregion ++++++++++ STATIC METHODS ++++++++++++++++++++++++++++++++++++++++

  #region ++++++++++ OBJECT METHODS ++++++++++++++++++++++++++++++++++++++++
    /// <summary>
    /// Only the port lock and a default logger at Info level are created here; the port itself, its
    /// buffer, the buffer lock and the response event come from Initialize.
    /// </summary>
    public SerialCall(string name)
    {
      Name = name;
      LastMessage = "SerialCall instance initialized.";
      Log = new LogHelper(new LogHelper.Activate(), LogHelper.EnumLogLevel.Info);
      AccessPort = new Access();
    }
    /// <summary>
    /// logSerialPort switches the logger's Info, Method and Data output together; level is applied
    /// in every case when a logger exists.
    /// </summary>
    public void Configure(bool logSerialPort, LogHelper.EnumLogLevel level)
    {
      if (null != Log) Log.Do.Info = Log.Do.Method = Log.Do.Data = logSerialPort;
      if (null != Log) Log.Level = level;
    }
    /// <summary>
    /// Maps a port number to a COM name. Under AccessPort it creates the port on first use, or
    /// recreates it when the name or baud rate differ, closing an open old port first. Only name
    /// and baud are compared, so a call that changes only parity keeps the existing configuration
    /// and returns true.
    /// </summary>
    public bool Initialize(int port, int baud, Parity parity)
    {
      bool success = false;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessPort = false;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = null;
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        Log?.Method("----- ----- ----- Start new connection ----- ----- -----", method, thread, LogHelper.EnumLogLevel.Warning);
        context = string.Format("Initialize serial port {0} at {1} baud.", port, baud);
        accessPort = Lock(AccessPort, "AccessPort", MaxInactivityTime, method, thread, Log, context);
        if (accessPort)
        {
          string portName = string.Format("COM{0}", port);
          if (null == Serial) success = Initialize(portName, baud, parity);
          else
          {
            if (!Serial.PortName.Equals(portName) || (baud != Serial.BaudRate))
            { // port settings have changed
              if (Serial.IsOpen)
                Serial.Close();
              // Dropping the reference makes the protected Initialize build a fresh port object
              // with a new buffer, buffer lock and response event, so bytes left in the old
              // receive buffer are discarded.
              Serial = null;
              success = Initialize(portName, baud, parity);
            }
            else
            { // previous port configuration can be reused
              Log?.Info(string.Format("Configuration hasn't changed ({0} baud)", baud), 
                        "Initialize serial port " + portName + ".", method, thread, LogHelper.EnumLogLevel.Verbose);
              success = true;
            }
          }
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        // Unlock runs only when Lock succeeded; here a failed unlock does not change the result,
        // unlike in Open and Close.
        if (accessPort)
          Unlock(AccessPort, "AccessPort", method, thread, Log);
      }
      return success;
    }
    /// <summary>
    /// Opens the port under AccessPort and returns false without logging when Initialize has not
    /// created it yet. An already open port counts as success, and exceptions thrown by the port's
    /// Open are caught and stored in LastException.
    /// </summary>
    public bool Open()
    {
      bool success = false;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessPort = false;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = null;
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        context = "Open serial port.";
        if (null != Serial)
        {
          accessPort = Lock(AccessPort, "AccessPort", MaxInactivityTime, method, thread, Log, context);
          if (accessPort)
          {
            context = "Open serial port.";
            success = Open(false);
          }
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        // A failed release turns an otherwise successful open into false.
        if (accessPort)
          if (!Unlock(AccessPort, "AccessPort", method, thread, Log))
            success = false;

      }
      return success;
    }
    /// <summary>
    /// Returns true only when an open port was actually closed; a port that is not open or does not
    /// exist yet gives false with a log entry.
    /// </summary>
    public bool Close()
    {
      bool success = false;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessPort = false;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = null;
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        context = "Close serial port.";
        accessPort = Lock(AccessPort, "AccessPort", MaxInactivityTime, method, thread, Log, context);
        if (accessPort)
        {
          context = "Close serial port, if it is currently open.";
          if (null != Serial)
          {
            if (Serial.IsOpen)
            {
              var portname = Serial.PortName;
              Serial?.Close();
              var message = "Closed port " + portname + ".";
              Log?.Method(message, method, thread);
              success = true;
            }
            else
            {
              LastErrorMessage = "Can not close port " + Serial.PortName + ", because it is not open.";
              Log?.Info(LastErrorMessage, context, method, thread, LogHelper.EnumLogLevel.Info);
            }
          }
          else
            Log?.Error("Serial is NULL.", method, thread);
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        if (accessPort)
          if (!Unlock(AccessPort, "AccessPort", method, thread, Log))
            success = false;

      }
      return success;
    }
    /// <summary>
    /// Waits up to maxWaitForAnswer for a reply, with no completion check, and removes the reply
    /// from the receive buffer.
    /// </summary>
    public bool Send(string request, out string response, int maxWaitForAnswer)
    {
      return Send(request, out response, maxWaitForAnswer, null, true);
    }
    /// <summary>
    /// Sends text encoded as ASCII and returns true only when a non-empty reply arrived. The reply
    /// is decoded with Encoding.Default, reached through UTF8Encoding, so decoding follows the
    /// platform default encoding rather than the ASCII used for the request.
    /// </summary>
    public bool Send(string request, out string response, int maxWaitForAnswer, Func<byte[], bool> isValid, bool removeResponse)
    {
      bool success = false;
      response = null;
      if (SendRequest((null, request), out byte[] rsp, maxWaitForAnswer, isValid, removeResponse)
        && 0 < rsp?.Length)
      {
        response = UTF8Encoding.Default.GetString(rsp);
        success = true;
      }
      return success;
    }
    /// <summary>
    /// Binary variant that returns SendRequest's result directly, so unlike the text overload it
    /// can be true with a null response when the signal fired but no bytes were taken.
    /// </summary>
    public bool Send(byte[] request, out byte[] response, int maxWaitForAnswer, Func<byte[], bool> isValid, bool removeResponse)
    {
      return SendRequest((request, null), out response, maxWaitForAnswer, isValid, removeResponse);
    }
    /// <summary>
    /// Routes the logger's outputs to the given delegates, creating a logger when none exists;
    /// verbose output goes to the same delegate as information. Any exception is stored in
    /// LastException and reported as false.
    /// </summary>
    public bool Initialize(BaseLibrary.LogDelegates.Information logInfo,
                           BaseLibrary.LogDelegates.Text logText,
                           BaseLibrary.LogDelegates.Error logError,
                           BaseLibrary.LogDelegates.Exception logException,
                           BaseLibrary.LogDelegates.Binary logBinary)
    {
      bool success = false;
      try
      {
        if (null == Log)
          Log = new LogHelper(new LogHelper.Activate(), LogHelper.EnumLogLevel.Info);
        Log.LogInfo = logInfo;
        Log.LogText = logText;
        Log.LogError = logError;
        Log.LogException = logException;
        Log.LogBinary = logBinary;
        Log.LogVerbose = logInfo;
        Log.All();
        success = true;
      }
      catch (Exception ex)
      {
        LastException = ex;
      }
      return success;
    }
  #endregion ++++++++++ OBJECT METHODS ++++++++++++++++++++++++++++++++++++++++

    #region ++++++++++ PROTECTED + PRIVATE METHODS ++++++++++++++++++++++++++++

    /* ***** ***** ***** *****
     *  threaded methods
     * ***** ***** ***** *****/

    private void On_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
      // Runs on the port's event thread whenever data arrives. It drains the port in chunks and
      // appends each chunk both to this call's message and to the shared ReceiveBuffer. It stops
      // early once the current request's IsValid accepts the accumulated message, then sets
      // SignalResponse and passes the message to OnReceivedData.
      bool success = true;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessBuffer = false;
      string optionalText = "";
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        context = "Serial port data handler called.";
        SerialPort port = null;
        if (sender is SerialPortEx)
        {
          // Only events from this instance's own port are read; for another port, port stays null,
          // nothing is read, and optionalText is logged as an error at the end.
          if (ReferenceEquals(sender, Serial))
          {
            port = Serial;
            context = "Serial data handler called for port " + port.PortName + ".";
          }
          else
            optionalText = "sender (" + (sender as SerialPort).PortName + ") doesn't match this instance (" + Serial?.PortName + ").";
          // Names the event thread once so that log entries can tell reader threads apart.
          if (string.IsNullOrEmpty(thread.Name)) Thread.CurrentThread.Name = port?.PortName + " Reader";
          context = "Serial port (" + port?.PortName + ") data handler called.";
          Log?.Method(context, method, thread);
        }
        else
        {  // Ignore 'sender', because it is NOT what we might expect (but it seem to happen ... when closing serial port)
          if (string.IsNullOrEmpty(thread.Name)) Thread.CurrentThread.Name = "COM Reader";
        }
        // A missing port counts as zero bytes, which routes to the error log branch below.
        int bytes = port?.BytesToRead ?? 0;
        if (success && (0 < bytes) && (null != ReceiveBuffer))
        {
          int total = 0;
          // Reads at most 256 bytes per pass, or fewer if the driver buffer is smaller.
          byte[] portBuffer = new byte[Math.Min(256, port.ReadBufferSize)];
          List<byte> message = new List<byte>();
          string execution = string.Format("{0} byte{1} available to read.", bytes, (1 == bytes) ? "" : "s");
          // Hex dumps need a level above Info, which is stricter than the Info-or-above check used
          // for request dumps in SendRequest.
          bool verboseBinary = (Log != null) && (LogHelper.EnumLogLevel.Info < Log.Level);
          int read = 0;
          int retries = 0;
          Log?.Method(execution, method, thread);
          do
          {
            var available = Math.Min(bytes, portBuffer.Length);
            read = port.Read(portBuffer, 0, available);
            if (0 < read)
            {
              // Shrinks the chunk to the bytes actually read so that AddRange appends only those;
              // the smaller array is kept, so later passes read at most that many bytes at a time.
              System.Array.Resize(ref portBuffer, read);
              context = string.Format("Store {0} byte{1} read from {2}.",
                                      read,
                                      (1 == read) ? "" : "s",
                                      port.PortName);
              message.AddRange(portBuffer);
              // A short lock is taken per chunk, so readers in SendRequest can take bytes between
              // chunks.
              accessBuffer = Lock(AccessBuffer, "AccessBuffer", MaxInactivityTime, method, thread, Log, context);
              ReceiveBuffer.AddRange(portBuffer);
              if (accessBuffer)
              {
                success = Unlock(AccessBuffer, "AccessBuffer", method, thread, Log);
                accessBuffer = false;
              }
              if (verboseBinary)
              {
                var hex = portBuffer.ToHex(0, read);
                execution = string.Format("Read {0}/{1} ({2} in total) byte{3}", read, bytes, total, (1 == read) ? "" : "s");
                execution += " from " + port.PortName + " : [" + hex + "]";
                Log?.Method(execution, method, thread, Log.Level);
              }
              total += read;
              // A validator set by SendRequest decides when a reply is complete. Once the bytes
              // gathered in this call satisfy it, reading stops even if more bytes are waiting,
              // and those stay in the port.
              if (Serial?.IsValid != null)
              {
                if (Serial.IsValid(message.ToArray())) break;
              }
              retries = 0;
            }
            else
            {
              // At low baud rates a short pause follows each empty read: 15 ms at 2400, 10 ms at
              // 9600, and 5 ms at any other rate up to 9600, such as 4800; above 9600 there is no
              // pause.
              retries++;
              if (9600 >= Serial.BaudRate)
              {
                 int delay = Serial.BaudRate == 2400 ? 15 : Serial.BaudRate == 9600 ? 10 : 5;
                 Thread.Sleep(delay);
              }
            }
            // The loop continues while bytes are pending or, when a validator is set, through up
            // to MaxReadRetries consecutive empty passes; ShutdownActive ends it at once. With no
            // validator the loop ends as soon as the port reports no pending bytes.
            bytes = port.BytesToRead;
          } while (!ShutdownActive && ((0 < bytes) || ((retries < MaxReadRetries) && (null != Serial.IsValid))));
          // retries can reach the limit only through empty passes while a validator was set, so
          // this logs the case where polling gave up.
          if ((MaxReadRetries <= retries) && (null != Serial.IsValid))
            Log?.Method(string.Format("Read {0} bytes, but nothing more during the last {1} tries.", total, retries), method, thread, LogHelper.EnumLogLevel.Info);
          // The event is set even when the validator never accepted the data, so the waiting
          // sender gets to look at what has arrived so far.
          if (null != SignalResponse)
          {
            execution = "Waking up thread waiting for SignalResponse.";
            Log?.Method(execution, method, thread);
            SignalResponse.Set();
          }
          if (ShutdownActive)
            Log?.Method("Leaving receiving callback, because application is shutting down.", method, thread, LogHelper.EnumLogLevel.Warning);
          else
          {
            LastMessage = string.Format("Received {0} byte{1} on {2}.", total, (1 == total) ? "" : "s", port.PortName);
            Log?.Method(LastMessage, method, thread, LogHelper.EnumLogLevel.Info);
            // When more than one chunk was read, the last chunk is smaller than the total, so the
            // whole receive buffer is dumped.
            if (read < total && verboseBinary)
            {
              var buffer = ReceiveBuffer.ToArray();
              var hex = "[" + buffer.ToHex(0, buffer.Length) + "]";
              Log?.Method("Data = " + hex, method, thread);
            }
            OnReceivedData?.Invoke(message.ToArray(), false);
          }
          execution = "Leaving " + port.PortName + " port data handler.";
          Log?.Method(execution, method, thread);
        }
        else
        {
          // A missing port or buffer is an error; an event with nothing to read is only a warning.
          var level = LogHelper.EnumLogLevel.Error;
          var msg = "COM port handler called, but ";
          if (port == null) msg += "cannot handle it, because port is NULL.";
          else if (ReceiveBuffer == null) msg += "cannot store data, because ReceiveBuffer is NULL.";
          else
          {
            level = LogHelper.EnumLogLevel.Warning;
            msg += "no data available to read on port " + port.PortName + ".";
          }
          Log?.Info(msg, context, method, thread, level);
        }
        if(!String.IsNullOrEmpty(optionalText)) Log?.Error(optionalText, method, thread);
      }
      catch (Exception ex)
      {
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        if (accessBuffer) Unlock(AccessBuffer, "AccessPort", method, thread, Log);
      }
    }

    /// <summary>
    /// Debug output helpers that return their text, so a call can both print a string and pass it
    /// on; Verbose behaves like WriteLine.
    /// </summary>
    protected string Write(string text)
    {
      System.Diagnostics.Debug.Write(text);
      return text;
    }
    protected string WriteLine(string text = "")
    {
      System.Diagnostics.Debug.WriteLine(text);
      return text;
    }
    protected string Verbose(string text)
    {
      System.Diagnostics.Debug.WriteLine(text);
      return text;
    }

    /// <summary>
    /// Creates the port object on the first call and registers On_DataReceived once for it. Then,
    /// only while the port is closed, it sets 8 data bits, one stop bit, the given parity, no
    /// handshake, asserted RTS and DTR, and the static timeouts. Each successful configuration also
    /// replaces SignalResponse, AccessBuffer and ReceiveBuffer with new objects, so earlier
    /// buffered bytes and any pending signal are gone.
    /// </summary>
    protected bool Initialize(string portName, int speed, Parity parity)
    {
      bool success = false;
      MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
      Thread thread = Thread.CurrentThread;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = null;
      // create port if it doesn't exist
      if (null == Serial)
      {
        // The baud rate is fixed here and not set again below; the public Initialize handles a
        // changed speed by replacing the port object.
        Serial = new SerialPortEx(portName ?? "", speed);
        Serial.DataReceived += new SerialDataReceivedEventHandler(On_DataReceived); // register callback method
        LastMessage = portName + " registered callback 'On_DataReceived()'.";
        Log?.Method(LastMessage, method, thread);
      }
      // configure port, but if port is open, we cannot re-configure it
      if (Serial.IsOpen) Log?.Error("Port " + Serial.PortName + " needs to be closed before initializing.", method, thread);
      else
      {
        Serial.DataBits = 8;
        Serial.StopBits = StopBits.One;
        Serial.Parity = parity;
        Serial.Handshake = Handshake.None;  // because we can obviously NOT hear RTS/DTR ...
        Serial.RtsEnable = true;            // ... but we should assert RTS/DTR
        Serial.DtrEnable = true;            // ... but we should assert RTS/DTR
        // Even a single buffered byte raises DataReceived.
        Serial.ReceivedBytesThreshold = 1;
        Serial.ReadTimeout = ReadTimeout;
        Serial.WriteTimeout = WriteTimeout;
        // Created unsignaled and manual-reset, so once set it stays set until SendRequest resets
        // it.
        SignalResponse = new EventWaitHandle(false, EventResetMode.ManualReset);
        LastMessage = portName + " created new " + SignalResponse.GetType().Name + " 'SignalResponse'.";
        Log?.Method(LastMessage, method, thread);
        AccessBuffer = new Access();
        ReceiveBuffer = new List<byte>();
        LastMessage = string.Format("{0} initialized port at {1} baud, parity = {2}.", portName, Serial.BaudRate, parity);
        Log?.Method(LastMessage, method, thread);
        success = true;
      }
      return success;
    }
    /// <summary>
    /// Opens the configured port. With closeBefore, an open port is closed and reopened; otherwise
    /// an open port is reported as success unchanged. Exceptions from the port's Open are not
    /// caught here and reach the caller.
    /// </summary>
    internal bool Open(bool closeBefore)
    {
      bool success = false;
      MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
      Thread thread = Thread.CurrentThread;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = null;
      if (null != Serial)
      {
        if (Serial.IsOpen)
        {
          if (closeBefore)
          {
            Serial.Close();
            LastMessage = "Closed port " + Serial.PortName + ".";
            Log?.Method(LastMessage, method, thread);
            // The newline separates the close message from the open message appended below.
            LastMessage += "\n";
          }
          else
          {
            LastMessage = "Port " + Serial.PortName + " is already open, therefore we do not need to open it.";
            Log?.Method(LastMessage, method, thread);
            success = true;
          }
        }
        if (!success)
        {
          Serial.Open();
          if (Serial.IsOpen)
          {
            success = true;
            LastMessage += string.Format("Port {0} has been opened at {1} baud.", Serial.PortName, Serial.BaudRate);
            Log?.Method(LastMessage, method, thread);
          }
          else
          {
            LastErrorMessage = string.Format("Failed to open port {0} at {1} baud.", Serial.PortName, Serial.BaudRate);
            Log?.Error(LastErrorMessage, method, thread);
          }
        }
      }
      else
        Log?.Error("Serial is NULL.", method, thread);
      return success;
    }
    /// <summary>
    /// Turns a (binary, text) request into bytes: binary wins when both are given, text is ASCII
    /// encoded, and an empty string gives null bytes, which the next overload rejects. A negative
    /// maxWaitForAnswer means the request is sent without waiting.
    /// </summary>
    protected bool SendRequest((byte[], string) request, out byte[] response, int maxWaitForAnswer, Func<byte[], bool> isValid, bool removeResponse)
    {
      bool success = false;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      response = null;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = null;
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        context = "Send request.";
        if (null == request.Item1 && null == request.Item2) Log?.Error("Cannot send request, because binary as well as ascii is NULL.", method, thread);
        else
        {
          bool isBinary = request.Item1 != null;
          string kind = (isBinary ? "binary" : "ASCII") + " data";
          var binary = request.Item1;
          var waitForResponse = 0 <= maxWaitForAnswer;
          context = "Send " + kind + " and " + (waitForResponse ? "" : "don't ") + "wait for response.";
          LastMessage = context;
          if (!isBinary)
            binary = (0 < request.Item2?.Length) ? new ASCIIEncoding()?.GetBytes(request.Item2) : null;
          success = SendRequest(binary, isBinary, maxWaitForAnswer, isValid, removeResponse, out response);
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      return success;
    }
    /// <summary>
    /// Sends the request bytes under AccessPort and, when maxWaitForAnswer is zero or more, waits
    /// for SignalResponse. It then collects the bytes that arrived after the buffer position
    /// recorded before writing. AccessPort stays held through the wait and is released before the
    /// answer is evaluated, so concurrent sends on one instance run one after another.
    /// </summary>
    protected bool SendRequest(byte[] request, bool isBinary, int maxWaitForAnswer, Func<byte[], bool> isValid, bool removeResponse, out byte[] response)
    {
      bool success = false;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessPort = false;
      response = null;
      LastErrorMessage = null;
      LastException = null;
      LastMessage = "";
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        string kind = (isBinary ? "binary" : "ASCII") + " data";
        context = "Send " + kind + ".";
        if (!(Serial?.IsOpen ?? false))
        {
          if (null != Serial) Log?.Error("Failed to send " + kind + ", because port " + Serial.PortName + " is not open.", method, thread);
          else Log?.Error("Failed to send " + kind + ", because Pointer is NULL.", method, thread);
        }
        else if (null == request) Log?.Error("Cannot send data, because request is NULL.", method, thread);
        else
        {
          success = true;
          bool verbose = (null != Log) && (LogHelper.EnumLogLevel.Info <= Log.Level);
          int readIndex = -1;
          int answerLength = 0;
          byte[] answer = null;
          int pause = 0;
          bool mustWaitResponse = 0 <= maxWaitForAnswer;
          bool signaled = false;
          context = "Send request and " + (mustWaitResponse ? "" : "don't ") + "wait for response.";
          if (verbose)
          {
            string dump = isBinary ? "[" + request.ToHex() + "]" : "'" + ToPrintable(request) + "'";
            Log?.Info("Request = " + dump, context, method, thread, LogHelper.EnumLogLevel.Warning);
            LastMessage = "Send " + dump + " and " + (mustWaitResponse ? "" : "don't ") + "wait for response.";
          }
          else
            LastMessage = context;
          // prepare response and send request
          accessPort = Lock(AccessPort, "AccessPort", MaxInactivityTime, method, thread, Log, context);
          if (accessPort)
          {
            success = (null != Serial);
            if (!success) LastErrorMessage = "Serial is NULL.";
            else
            {
              // Records where the receive buffer ends before the write, so bytes already there are
              // not taken as the reply. With 3 stale bytes readIndex is 3; with an empty buffer it
              // is -1, which is read later as 0. The lock wait uses maxWaitForAnswer.
              success = ReadBuffer(maxWaitForAnswer, out readIndex);
              if (!success) LastErrorMessage = "Failed to get startIndex from ReceiveBuffer.";
              else
              {// we would like to wait for an answer ...
               // Set before writing so the receive thread already uses this request's completion
               // check for the first reply byte.
               Serial.IsValid = isValid;
                Serial.Write(request, 0, request.Length);
              }
            }
          }
          // outside critical section, but only if we need to do so and we were able to send request
          if (success && mustWaitResponse)
          {
            success = (null != SignalResponse);
            if (!success) LastErrorMessage = "SignalResponse for " + Serial.PortName + " is NULL, therefore we cannot wait for it.";
            else
            { // Now, read answer with timeout.
              bool waiting = true;
              if (0 < pause)
              {
                LastMessage = string.Format("Now sleeping {0} milliseconds before waiting for {1}.", pause, "SignalResponse");
                Log?.Method(LastMessage, method, thread);
                Thread.Sleep(pause);
              }
              LastMessage = string.Format("Waiting for signal on {0} (max. {1} ms) ...", Serial.PortName, maxWaitForAnswer);
              Log?.Method(LastMessage, method, thread);
              while (waiting)
              {
                // Each wait restarts the full timeout, so a reply that arrives in several
                // signalled chunks can take longer than maxWaitForAnswer in total; the loop ends
                // on the first wait that times out.
                bool wakened = SignalResponse.WaitOne(maxWaitForAnswer);
                signaled |= wakened;
                if (wakened)
                {
                  // Reset before reading, so a signal set by the receive thread during the read is
                  // kept for the next wait.
                  SignalResponse.Reset();
                  // Takes everything from readIndex to the end of the buffer. Example with
                  // removeResponse: readIndex 3 and 6 reply bytes make Count 9; the read takes 6
                  // and removes them, Count returns to 3, and consumed is 3, so waiting ends.
                  // Without removal consumed is 3 + 6 = 9, equal to Count, and readIndex moves to
                  // 9.
                  var newBytes = ReadBuffer(readIndex, removeResponse);
                  answer = answer.Add(newBytes);
                  answerLength = newBytes?.Length ?? 0;
                  // Only true when new bytes arrived after the range just taken, or when the wake
                  // came from a signal left by earlier bytes and nothing new was taken yet; with
                  // removeResponse the taken range is removed, so only the start index is kept,
                  // otherwise the start index moves past the bytes already taken.
                  int consumed = Math.Max(0, readIndex) + (removeResponse ? 0 : answerLength);
                  waiting = (0 == answerLength) || (consumed < ReceiveBuffer?.Count);
                  if (!removeResponse) readIndex = consumed;
                }
                else
                  waiting = false;
              }
            }
          }
          // outside critical section, but only if entered
          if (accessPort)
          {
            var _ = Unlock(AccessPort, "AccessPort", method, thread, Log);  // 'Unlock()' failure is ignored, the response is evaluated anyway
            accessPort = false;
          }
          // A wake-up with no bytes still counts as success with a null response; the call fails
          // only when the wait was never signalled and produced nothing.
          if (signaled || (0 < answer?.Length))
          {
            Log?.Method("Receiving thread " + (signaled ? "has" : "did NOT") + " set signal 'SignalResponse'.", method, thread);
            if (0 < answer?.Length)
            { // 'regular' answer received
              if (verbose)
              {
                var requestDump = isBinary ? "[" + request.ToHex() + "]" : "'" + ToPrintable(request) + "'";
                LastMessage = "Send request " + requestDump;
                var responseDump = isBinary ? "[" + answer.ToHex() + "]" : "'" + ToPrintable(answer) + "'";
                Log?.Method("Response = " + responseDump, method, thread, LogHelper.EnumLogLevel.Info);
                LastMessage = LastMessage + " and received response " + responseDump + ".";
              }
              else
                LastMessage = context;
              response = answer;
            }
          }
          else
          {
            success = false;
            if (string.IsNullOrEmpty(LastErrorMessage))
              Log?.Error((null != SignalResponse) ? "Waited in vain for signal" : "SignalResponse is NULL.", method, thread);
            else
              Log?.Error(LastErrorMessage, method, thread);
          }
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        // accessPort is still true here only when an exception skipped the normal unlock above.
        if (accessPort)
          Unlock(AccessPort, "AccessPort", method, thread, Log);
      }
      return success;
    }

    /// <summary>
    /// Returns a copy of ReceiveBuffer from startIndex to its end under AccessBuffer, or null when
    /// the buffer is empty, missing, or has nothing past startIndex. A negative startIndex is read
    /// as 0. With removeResponse the returned range is cut out of the buffer; otherwise the buffer
    /// is left as it is. For Count 12 and startIndex 5 it returns 7 bytes and, when removing,
    /// leaves Count at 5.
    /// </summary>
    protected byte[] ReadBuffer(int startIndex, bool removeResponse)
    {
      byte[] response = null;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessBuffer = false;
      LastErrorMessage = null;
      LastException = null;
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        context = "Read ReceiveBuffer.";
        accessBuffer = Lock(AccessBuffer, "AccessBuffer", MaxInactivityTime, method, thread, Log, context);
        if (accessBuffer)
        {
          bool available = 0 < ReceiveBuffer?.Count;
          if (!available)
            LastErrorMessage = "ReceiveBuffer is " + (null != ReceiveBuffer ? "empty" : "NULL") + ".";
          else
          {
            var blength = ReceiveBuffer.Count;
            int from = Math.Max(0, startIndex);  // in case someone invokes this method without checking parameter 'startIndex'
            // A startIndex at or beyond the end gives a zero or negative count and hence null.
            int count = blength - from;
            if (0 < count)
            {
              response = ReceiveBuffer.ToArray().SubArray(from, count);
              if (removeResponse)
                ReceiveBuffer.RemoveRange(from, count);
              else
                System.Diagnostics.Debug.WriteLine("Need to debug this ...");
            }
          }
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        if (accessBuffer)
          Unlock(AccessBuffer, "AccessBuffer", method, thread, Log);
      }
      return response;
    }
    /// <param name="maxWaitForAnswer"><code>int</code> value indicating timeout in milliseconds, or <b>-1</b> to wait indefinitely.</param>
    protected bool ReadBuffer(int maxWaitForAnswer, out int startIndex)
    {
      bool success = false;
      MethodBase method = null;
      Thread thread = null;
      string context = "";
      bool accessBuffer = false;
      LastErrorMessage = null;
      LastException = null;
      startIndex = -1;
      try
      {
        method = MethodBase.GetCurrentMethod();
        thread = Thread.CurrentThread;
        context = "Get ReceiveBuffer length.";
        accessBuffer = Lock(AccessBuffer, "AccessBuffer", maxWaitForAnswer, method, thread, Log, context);
        if (accessBuffer)
        {
          if (null == ReceiveBuffer)
            LastErrorMessage = "ReceiveBuffer is NULL.";
          else
          {
            int count = ReceiveBuffer?.Count ?? -1;
            // An empty buffer gives -1, which readers treat as 0, so both mean the reply starts at
            // the beginning.
            startIndex = (0 < count) ? count : -1;
            success = true;
          }
        }
      }
      catch (Exception ex)
      {
        LastException = ex;
        Log?.Exception(ex, method, thread, context);
      }
      finally
      {
        if (accessBuffer)
          Unlock(AccessBuffer, "AccessBuffer", method, thread, Log);
      }
      return success;
    }
  #endregion ++++++++++ PROTECTED + PRIVATE METHODS ++++++++++++++++++++++++++++
  }
}
