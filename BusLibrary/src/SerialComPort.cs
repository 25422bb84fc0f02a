using System; // AppDomain, Math
using System.Linq;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions; // Regex (class to create regular expressions)

using LogDelegates = BaseLibrary.LogDelegates;
using Data = BaseLibrary.Data;
using Communication;
using EnumBaudrates = Communication.ComPort.EnumBaudrates;
using CommPropBitField = Communication.ComPort.CommPropBitField;
using System.Diagnostics; // StackTrace

using BitField;

namespace BusLibrary
{
  /***********************************************************************************************************************
   *
   * Class: SerialComPort
   *
   **********************************************************************************************************************/
  /// <summary>
  /// Hides the details of handling com port and provides timeouts.
  /// </summary>
  public class SerialComPort
  {
    #region Public properties

    // These actions are assigned to delgates of a class instance when the class constructor is called.
    // This has to be done for static and non-static delegates separately!

    /// <summary>Action to log informative messages.</summary>
    public static LogDelegates.Information LogInformation { get; set; }

    /// <summary>Action to log informative messages.</summary>
    public static LogDelegates.Information LogMutex { get; set; }

    /// <summary>Action to log errors.</summary>
    public static LogDelegates.Error LogStaticError { get; set; }

    /// <summary>Action to log exceptions.</summary>
    public static LogDelegates.Exception LogStaticException { get; set; }


    /// <summary>Action to log informative messages.</summary>
    public LogDelegates.Information LogInfo { get; set; }

    /// <summary>Action to log errors.</summary>
    public LogDelegates.Error LogError { get; set; }

    /// <summary>Action to log exceptions.</summary>
    public LogDelegates.Exception LogException { get; set; }

    /// <summary>Action to log text.</summary>
    public LogDelegates.Text LogText { get; set; }

    /// <summary>Action to log binary data.</summary>
    public LogDelegates.Binary LogData { get; set; }

    /// <summary>Action to log concurrani madness.</summary>
    public LogDelegates.Information LogConcurrency { get; set; }

    /// <summary>Action to log details of receiving data.</summary>
    public LogDelegates.Information LogReceive { get; set; }


    /// <summary>Shall we stop work and terminate the application?</summary>
    public static bool ShutdownActive { get; set; } = false;

    /// <summary>
    /// ClosePort waits this many milliseconds for the writer lock while ShutdownActive is set, and
    /// then gives up.
    /// </summary>
    public static int ShutdownTimeout { get; set; } = 3000;

    /// <summary>
    /// Number of milliseconds to wait when accessing the COM port, before we assume a fatal error condition.
    ///
    /// Value parameter: Timeout in milliseconds.
    /// </summary>
    public static readonly int READ_TIMEOUT = 400;
    #endregion

    #region Public properties - instanced

    /// <summary>Byte indicating which serial port to use.</summary>
    internal byte Nr { get; private set; }
    /// <summary>
    /// Called with the received bytes and the offset where the current read started. A positive
    /// result is the number of bytes the telegram needs.
    /// </summary>
    public Data.TelegramHandler GetTelegramLength { get; internal set; }

    #endregion

    #region Internal properties - static

    /// <summary>Mutex used to synchronize concurrent thread access on windows event receiving function and session thread.</summary>
    internal static Mutex PortAccess { get; private set; } = new Mutex();

    /// <summary>Instance counter to identify access to this mutex for log message, when there are concurrent threads trying to lock/unlock mutex.</summary>
    internal static uint MutexOperationIndex { get; private set; }

    /// <summary>Thread ID current using the mutex to lock/unlock.</summary>
    /// <remarks>Use a public function to access this list, so we can lock it before accessing the list.</remarks>
    internal static List<int> WaitingForMutex { get; private set; } = new List<int>();
    #endregion

    #region Public properties - static

    /// <summary>
    /// These static fields are shared by all instances and threads, so a value may come from a
    /// different port than the one just used.
    /// </summary>
    public static string LastErrorMessageStatic { get; protected set; } = "";

    public static Exception LastExceptionStatic { get; protected set; } = null;

    #endregion

    #region Public methods - Constructors

    /// <summary>
    /// Constructor setting all values.
    /// </summary>
    /// <param name="nr">Number of serial port to use.</param>
    /// <param name="baud">Baud rate.</param>
    public SerialComPort(byte nr, uint baud)
    {
      Initialize(null, nr, baud);
    }

    public SerialComPort(SerialPort serialPort)
    {
      Initialize(serialPort, 0, 0);
    }

    public void Initialize(SerialPort serialPort, byte nr, uint baud)
    {
      // A port passed in is used exactly as configured, and Nr becomes 0. Only a port created here
      // gets the fixed frame 8E1 with RTS and DTR on.
      if (null != serialPort)
      {
        this.Nr = 0;
        Port = serialPort;
      }
      else
      {
        this.Nr = nr;

        Port = new SerialPort();

        // The name is built only from the number, so nr 3 gives "COM3".
        Port.PortName = string.Format("COM{0}", Nr);
        Port.BaudRate = (int)baud;
        Port.DataBits = 8;
        Port.StopBits = StopBits.One;
        Port.Parity = Parity.Even;
        Port.Handshake = Handshake.None;
        Port.RtsEnable = true;
        Port.DtrEnable = true;
        // A threshold of 1 raises DataReceived for every arriving byte. ReadFromPort then collects
        // the rest of the telegram itself. Mono has no such event (and no setter for it).
        if (!IsMono) { Port.ReceivedBytesThreshold = 1; }

        // TimeoutRead and TimeoutWrite are applied only when the SerialPort is created. Changing
        // them later does not affect this port.
        Port.ReadTimeout = TimeoutRead;
        Port.WriteTimeout = TimeoutWrite;
      }

      // Cancel shutdown after creating a new instance of this class.
      if (ShutdownActive)
      {
        MethodBase CurMethod = MethodInfo.GetCurrentMethod();
        string Context = string.Format("{0}.{1}({2}, {3})", nameof(SerialComPort), CurMethod.Name, nr, baud);
        LogInformation?.Invoke("Called " + Context + " -> cancel shutdown for SerialComPort.", null, CurMethod, Thread.CurrentThread);
        ShutdownActive = false;
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Event handler for received data: Classify received data.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void On_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
      MethodBase _thisMethod = null;
      int threadId;
      string mytxt = "";
      Thread CurThread = System.Threading.Thread.CurrentThread;

      try
      {
        // Exceptions are caught here because an exception escaping the event thread of SerialPort
        // would bring down the process.
        _thisMethod = MethodInfo.GetCurrentMethod();
        threadId = CurThread.ManagedThreadId;
        string prefix = string.Format("[Thread {0:D2}] - ({1}.{2}) ", threadId, _thisMethod.DeclaringType.Name, _thisMethod.Name);

        LogInformation?.Invoke("<data event>\n"+ prefix + "Thread entered: data event on port " +  Port?.PortName + ".", null, _thisMethod, CurThread);

        // Read telegram to local RxBuffer. Classify telegram and handle contents.
        ReadFromPort();

        LogInformation?.Invoke(prefix + "Receiving thread leaves now.", null, _thisMethod, CurThread);
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        LastErrorMessageStatic = string.Format("Exception '{0}' caught while reading from port {1}", ex.GetType(), Port?.PortName); ;

        LogException?.Invoke(ex, _thisMethod, CurThread, mytxt);

        LastErrorMessageStatic = LastErrorMessageStatic + ", message = '" + ex.Message + "'.";
      }
    }

    /// <summary>
    /// Stands in for the DataReceived event where the runtime does not raise it.
    /// </summary>
    private void PollDataReceived()
    {
      try
      {
        while ((Port?.IsOpen ?? false) && !ShutdownActive)
        {
          if (0 < Port.BytesToRead) { On_DataReceived(Port, null); }
          else { Thread.Sleep(SleepBeforeRetry); }
        }
      }
      catch (InvalidOperationException) { /* Port closed meanwhile. */ }
    }
    #endregion

    #region Public methods - Public interface to serial port

    /// <summary>
    /// Open the port
    /// </summary>
    public void Open()
    {
      OpenPort(false);
    }

    /// <summary>
    /// Close the port
    /// </summary>
    public void Close()
    {
      ClosePort();
    }

    /// <summary>
    /// Drops the bytes waiting in the driver and in the receive queue.
    /// </summary>
    public void Flush()
    {
      if (Port?.IsOpen ?? false) { Port.DiscardInBuffer(); }
      ReceiveBuffer?.Clear();
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Only read from the port.
    /// </summary>
    /// <returns></returns>
    protected bool ReadFromPort()
    {
      bool Result = false;
      bool ObtainedMutex_Port_CloseHandle = false;
      bool mutexAlreadyAcquired = false;

      MethodBase _thisMethod = null;
      Thread CurThread = System.Threading.Thread.CurrentThread;
      int threadId;
      string Context = "";
      string Task = "";

      try
      {
        LastExceptionStatic = null;
        LastErrorMessageStatic = "";

        // The method is taken from the stack frame here, while the other methods use
        // MethodInfo.GetCurrentMethod. Both give the MethodBase used for logging.
        _thisMethod = (new StackTrace()).GetFrame(0).GetMethod();
        CurThread = System.Threading.Thread.CurrentThread;
        threadId = CurThread.ManagedThreadId;
        Context = string.Format("[Thread {0:D2}] - ({1}.{2}) ", threadId, _thisMethod.DeclaringType.Name, _thisMethod.Name);


        Task = "Read data from COM port";

        // The reader lock on PortCloseMutex keeps ClosePort from closing the port while this event
        // thread reads from it. A one millisecond timeout makes the read give up instead of
        // blocking a closing thread. ReaderWriterLock reports a timeout by throwing
        // ApplicationException, which is caught below.
        bool MutexIsAlreadyHeld = PortCloseMutex.IsReaderLockHeld;

        try
        {
          if (!MutexIsAlreadyHeld)
          {
            PortCloseMutex.AcquireReaderLock(1);
            // Only a lock taken here is released in finally. A reader lock that the thread already
            // held stays with its owner.
            MutexIsAlreadyHeld = ObtainedMutex_Port_CloseHandle = PortCloseMutex.IsReaderLockHeld;
            LogConcurrency?.Invoke(Context + "Acquiring reader lock on '" + nameof(PortCloseMutex) + "' " + (MutexIsAlreadyHeld ? "succeeded" : "failed") + ".", null, _thisMethod, CurThread);
          }
        }
        catch (ApplicationException)
        {
          LastErrorMessage = string.Format("Can't read data from port {0}, because some other thread is trying to close it.", Nr);
          LogConcurrency?.Invoke(Context + LastErrorMessage, null, _thisMethod, CurThread);
        }

        if (MutexIsAlreadyHeld)
        {
          LogConcurrency?.Invoke(Context + "Hold lock '" + nameof(PortCloseMutex) + "' to prevent other threads from closing port " + Port?.PortName + ".", null, _thisMethod, CurThread);

          // Read data from serial port.
          if (0 < Port?.BytesToRead)
          {
            // A read of at most 256 bytes per call keeps the temporary buffer small, whatever the
            // driver buffer size is.
            byte[] buffer = new byte[Math.Min(256, Port.ReadBufferSize)]; // Prevent creating large arrays.
            int OldRxSize = ReceiveBuffer?.Count ?? 0;
            int elapsed = 0;
            int read = 0;
            int SleepingTime = SleepBeforeRetry;
            int TelegramLength = -1;
            int InWaiting = Port.BytesToRead;
            // The loop keeps reading while bytes are waiting and the telegram is not yet complete, or while the telegram length is
            // still unknown (negative) or not yet reached and the idle time stays below
            // ReceiveTimeout. ShutdownActive ends it at once. After each pass, read is reset to
            // the total of new bytes in the queue since entry, so it is compared against
            // TelegramLength as a running count, not per chunk.
            do
            {
              // Once the telegram length is known, never ask for more than the bytes still
              // missing. For example, with TelegramLength 20 and 12 bytes already queued, at most
              // 8 bytes are requested, so bytes of a following telegram stay in the driver buffer.
              int remaining = (0 < TelegramLength) ? TelegramLength - read : buffer.Length;
              read = Port.Read(buffer, 0, Math.Min(InWaiting, Math.Min(buffer.Length, remaining)));
              if (0 < read)
              {
                // Store bytes.;
                if (null == ReceiveBuffer) { ReceiveBuffer = new Queue<byte>(); }
                for (int i = 0; i < read; i++) { ReceiveBuffer.Enqueue(buffer[i]); }

                Result = true; // At least one byte has been fetched.

                // Any received byte restarts the inactivity timer, so ReceiveTimeout limits the
                // gap between bytes, not the total duration of a telegram.
                elapsed = 0;
                LogReceive?.Invoke(string.Format("{0}Read {1}/{2} byte{3} from {4} : [{5}]", Context, read, InWaiting, (1 != read) ? "s" : "", Port?.PortName, ToHex(buffer, 0, read)), null, _thisMethod, CurThread);

                if ((TelegramLength < 0) && (GetTelegramLength != null))
                {
                  // The length callback is asked only once, with the whole queue and the offset
                  // where this read began. A value of zero or less keeps the loop in the "length
                  // unknown" mode until no more bytes arrive and the timeout expires.
                  TelegramLength = GetTelegramLength(ReceiveBuffer.ToArray(), OldRxSize);
                  LogReceive?.Invoke(string.Format("{0}Telegram length is {1} byte{2}.", Context, TelegramLength, (1 != TelegramLength) ? "s" : ""), null, _thisMethod, CurThread);
                }
              }
              else
              {
                LogReceive?.Invoke(string.Format("{0}Currently no data to read -> sleep {1} ms ({2}/{3} ms), then retry.", Context, SleepingTime, elapsed, ReceiveTimeout), null, _thisMethod, CurThread);
                // elapsed counts only the sleep time. Time spent in Port.Read is not added.
                elapsed += SleepingTime;
                Thread.Sleep(SleepingTime);
              }
              read = (ReceiveBuffer?.Count ?? 0) - OldRxSize; // Amount of new bytes in the queue.
              InWaiting = Port.BytesToRead; // Check for more bytes; they may have been sent while we were reading.

            } while (!ShutdownActive && (((0 < InWaiting) && ((0 >= TelegramLength) || (read < TelegramLength))) || ((read < TelegramLength) || (0 > TelegramLength)) && (elapsed < ReceiveTimeout)));

            // Check for receive timeout.
            MutexIsAlreadyHeld = true;
            string Report = Context;
            if (0 < TelegramLength)
            {
              MutexIsAlreadyHeld = (TelegramLength <= read);
              if (MutexIsAlreadyHeld)
              {
                Report += "Finished reading.";
                Report += string.Format(" Received {0} byte{1}.", read, (1 != read) ? "s" : "");
              }
              else
              {
                Report += string.Format("Telegram is incomplete, although waited for {0}ms.", elapsed);
                Report += string.Format(" Received {0}/{1} byte{2}.", read, TelegramLength, (1 != TelegramLength) ? "s" : "");
              }
            }
            else
            {
              Report += "Finished reading.";
              Report += string.Format(" Received {0} byte{1}.", read, (1 != read) ? "s" : "");
            }

            if (MutexIsAlreadyHeld) { LogReceive?.Invoke(Report, "", _thisMethod, CurThread); }
            else
            {
              // Timeout before target telegram was complete.
              LastErrorMessage = Report;
              LogError?.Invoke(Context + LastErrorMessage, _thisMethod, CurThread);
            }
          }
          else
          {
            LogReceive?.Invoke(Context + "No data to read on " + Port?.PortName, null, _thisMethod, CurThread);
          }
        }
        else { LogConcurrency?.Invoke(Context + "Leaving receiving callback, because another thread wants to close port " + Port?.PortName + ".", null, _thisMethod, CurThread); }
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        LastErrorMessageStatic = string.Format("Exception '{0}' caught while reading from port {1}", ex.GetType(), Port?.PortName); ;

        LogException?.Invoke(ex, _thisMethod, CurThread, Task);

        LastErrorMessageStatic = LastErrorMessageStatic + ", message = '" + ex.Message + "'.";
      }
      finally
      {
        // Allow others to close the port.
        if (ObtainedMutex_Port_CloseHandle)
        {
          PortCloseMutex.ReleaseLock();
          LogConcurrency?.Invoke(Context + "Released lock '" + nameof(PortCloseMutex) + "' and allow other threads to close port " + Port?.PortName + ".", null, _thisMethod, CurThread);
        }

        // Signal read operation finished;
        SignalResponse?.Set();
      }

      return Result;
    }


    /// <summary>
    /// Open a COM port,
    /// set COM port timeout values.
    /// </summary>
    /// <returns>true: Port has been opened. false: Error opening port, see LastErrorMessage.</returns>
    protected bool OpenPort(bool mutexAlreadyAcquired = false)
    {
      bool Result = false;
      // This starts as true, but it is overwritten right away by the IsWriterLockHeld check inside
      // the try.
      bool ObtainedMutex_Port_CloseHandle = true;
      bool ObtainedMutex_LockPort = false;
      bool AcquiredWriterLock = false;
      string Task = "Open COM port";
      MethodBase _thisMethod = null;
      Thread CurThread = System.Threading.Thread.CurrentThread;
      int threadId = -1;
      string Context="";
      string txt;

      try
      {
        LastErrorMessage = "";
        LastException = null;

        threadId = CurThread.ManagedThreadId;
        _thisMethod = MethodInfo.GetCurrentMethod();
        Context = string.Format("[Thread {0:D2}] - ({1}.{2}) ", threadId, _thisMethod.DeclaringType.Name, _thisMethod.Name);

        // PortAccess is taken before the writer lock, in the same order as Send, so both cannot
        // wait on each other.
        if (!mutexAlreadyAcquired && !ShutdownActive && !StopOperation)
        {
          ObtainedMutex_LockPort = LockPort(MaxWaitForCOM, Task, threadId, _thisMethod);
        }

        try
        {
          // Opening needs the writer lock on PortCloseMutex, so it cannot overlap a read or a
          // close. If the caller already holds the writer lock, it is reused and not released
          // here, because only AcquiredWriterLock triggers the release.
          ObtainedMutex_Port_CloseHandle = PortCloseMutex.IsWriterLockHeld;
          if (!ObtainedMutex_Port_CloseHandle)
          {
            PortCloseMutex.AcquireWriterLock(1);
            ObtainedMutex_Port_CloseHandle = AcquiredWriterLock = PortCloseMutex.IsWriterLockHeld;
            LogConcurrency?.Invoke(Context + "Acquiring writer lock on '" + nameof(PortCloseMutex) + "' " + (ObtainedMutex_Port_CloseHandle ? "succeeded" : "failed") + ".", null, _thisMethod, CurThread);
          }
        }
        catch (ApplicationException)
        {
          LastErrorMessage = string.Format("Can't open port {0}, because some other thread is trying to close it.", Nr);
          ObtainedMutex_Port_CloseHandle = false;
        }

        // When the caller already holds PortAccess (mutexAlreadyAcquired), the shutdown check and
        // LockPort are skipped. Locking the mutex again would only nest the Mutex and add the
        // thread twice to the waiting list.
        if (ObtainedMutex_Port_CloseHandle && !mutexAlreadyAcquired)
        {
          if (ShutdownActive || StopOperation)
          {
            txt = string.Format("{0}Can't open port {1}, because ", Context, Nr);
            if (ShutdownActive) { txt += "application is shutting down."; }
            else { txt += "got request to stop operation."; }
            LogInfo?.Invoke(txt, null, _thisMethod, CurThread);
            ObtainedMutex_Port_CloseHandle = false;
          }
          else
          {
            ObtainedMutex_Port_CloseHandle = true;
            if (ObtainedMutex_LockPort)
            {
            }
            else
            {
              LogConcurrency?.Invoke(string.Format("{0}Failed to lock mutex for port {1} within {2} ms.", Context, Nr, MaxWaitForCOM), null, _thisMethod, CurThread);
            }
          }
        }

        // The single "|" evaluates both operands. Either this call locked PortAccess, or the
        // caller passed in that it already holds it.
        if (ObtainedMutex_Port_CloseHandle && (ObtainedMutex_LockPort | mutexAlreadyAcquired))
        {
          if (Port?.IsOpen ?? false)
          {
            LogInfo?.Invoke(Context + "Port " + Port?.PortName + " is already open.", null, _thisMethod, CurThread);
            Result = true;
          }
          else
          {
            // The handler is registered and the port opened only under the writer lock. Otherwise,
            // a DataReceived event could start a reader while the state is only half set up.
            if (PortCloseMutex.IsWriterLockHeld)
            {
              // DataReceivedAssigned prevents a second subscription of On_DataReceived when the
              // port is reopened. A second subscription would deliver each event twice.
              if (!DataReceivedAssigned)
              {
                Port.DataReceived += new SerialDataReceivedEventHandler(On_DataReceived);
                DataReceivedAssigned = true;
                LogInfo?.Invoke(Context + ">>> Registered COM data receiving callback <<<", null, _thisMethod, CurThread);
              }
              Port.Open();
              // Mono never raises DataReceived: there a background thread polls BytesToRead and
              // calls the same handler while the port is open.
              if (IsMono && !(DataPoller?.IsAlive ?? false))
              {
                DataPoller = new Thread(PollDataReceived) { IsBackground = true };
                DataPoller.Start();
              }
            }
            else { LogError?.Invoke(Context + "Writer lock on '" + nameof(PortCloseMutex) + "' is NOT held by this thread.", _thisMethod, CurThread); }

            Result = Port.IsOpen;
          }
        }


        if (Result) { LogInfo?.Invoke(string.Format("{0}Opened {1} at {2} baud.", Context, Port?.PortName, Port.BaudRate), null, _thisMethod, CurThread); }
        else
        {
          LastErrorMessage = string.Format("Failed to open COM port {0} at {1} baud.", Nr, Port.BaudRate);
          LogError?.Invoke(Context + LastErrorMessage, _thisMethod, CurThread);
        }
      }
      catch (UnauthorizedAccessException ex)
      {
        LastException = ex;
        LastErrorMessage = string.Format("Can not access port {0} ({1}). Probably it's open in another program.", Nr, Port?.PortName);
        LogInfo?.Invoke(Context + LastErrorMessage, null, _thisMethod, CurThread);
      }
      catch (Exception ex)
      {
        LastException = ex;
        LogException?.Invoke(ex, _thisMethod, CurThread, string.Format("Open COM port {0}, {1}", Nr, Port?.BaudRate));
      }
      finally
      {
        // Allow others to lock the port.
        if (ObtainedMutex_LockPort)
        {
          // Release in reverse order of acquisition: PortAccess first, then the writer lock.
          ReleaseMutex(PortAccess, nameof(PortAccess), _thisMethod, Task);
        }

        // Allow others to close the port.
        if (AcquiredWriterLock)
        {
          PortCloseMutex.ReleaseLock();
          LogConcurrency?.Invoke(string.Format("{0}Released lock '{1}' and allow other threads to close port {2}.", Context, nameof(PortCloseMutex), Nr), null, _thisMethod, CurThread);
        }
      }

      // Shutdown may be requested while the port is being opened. This check runs after all locks
      // are released, and closes the port again so that no open port survives the request.
      if (Result && (ShutdownActive || StopOperation))
      {
        Port?.Close();
        LastErrorMessage = "Got a request to stop operation.";
        Result = false;
      }
      return Result;
    }

    protected bool Close(string prefix, string context = "")
    {
      bool Result = false;
      MethodBase _thisMethod = null;
      Thread CurThread = null;

      try
      {
        _thisMethod = MethodInfo.GetCurrentMethod();
        CurThread = Thread.CurrentThread;

        if (null != Port)
        {
          // Closing requires the calling thread to hold the writer lock. Otherwise nothing is
          // closed, and the result reports whether the port is still open.
          if (PortCloseMutex.IsWriterLockHeld)
          {
            // The handler is removed before the buffers are discarded and the port is closed, so
            // no new receive event runs against a closing port.
            Port.DataReceived -= new SerialDataReceivedEventHandler(On_DataReceived);
            LogInfo?.Invoke(prefix + ">>> Unregistered COM data receiving callback <<<", context, _thisMethod, CurThread);
            DataReceivedAssigned = false;

            Port.DiscardInBuffer();
            Port.DiscardOutBuffer();

            Port.Close();
          }
          else { LogError?.Invoke(prefix + "Writer lock on '" + nameof(PortCloseMutex) + "' is NOT held by this thread.", _thisMethod, CurThread); }

          Result = !Port.IsOpen;
          LogInfo?.Invoke(prefix + Port?.PortName + " " + (Result ? "has been closed" : "is still open") + ".", context, _thisMethod, CurThread);

          if (!Result)
          {
            LogError?.Invoke("Failed to close port " + Port?.PortName, _thisMethod, CurThread);
          }
        }
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        LogException?.Invoke(ex, _thisMethod, CurThread, prefix + "Exception caught while closing port '" + Port?.PortName + "'.");
      }

      return Result;
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Get a diagnostic string, to output telegram content.
    /// </summary>
    /// <param name="data">byte array to create text from</param>
    /// <returns>Diagnostic string</returns>
    public static string ToHex(byte[] data)
    {
      return ToHex(data, 0, data.Length);
    }

    /// <summary>
    /// Get a diagnostic string, to output telegram content.
    /// </summary>
    /// <param name="data">byte array to create text from</param>
    /// <param name="startIndex">Start index (must be positive)</param>
    /// <param name="length">Numer of bytes to read from array. Use a negative value to read till the end of the array.</param>
    public static string ToHex(byte[] data, int startIndex, int length)
    {
      if (null != data)
      {
        // A negative startIndex is treated as 0. A negative length takes the rest of the data
        // from that index.
        int index = Math.Max(0, startIndex);
        int count = length < 0 ? data.Length - index : Math.Min(data.Length - index, length);
        // An empty array gives an empty string. A null array also gives an empty string, through
        // the outer else.
        return (null != data) ? ((0 < data.Length) ? BitConverter.ToString(data, index, count).Replace("-", " ") : "") : "NULL";
      }
      else { return ""; }
    }

    /// <summary>
    /// Returns the array of supported COM port numbers.
    /// </summary>
    /// <returns></returns>
    public static List<int> AvailablePorts()
    {
      // Each port name is reduced to its first run of digits, so "COM3" becomes 3. Names without
      // digits are skipped, and a number is listed once (Linux has /dev/ttyS0 and /dev/ttyUSB0).
      string[] ports = SerialPort.GetPortNames();
      return (ports.Select(port => Regex.Match(port, @"\d+").Value).Where(nr => 0 < nr.Length).Select(int.Parse).Distinct().ToList());
    }

    /// <summary>
    /// Converts int to the coding of baudrates.
    /// </summary>
    /// <param name="speed">Speed sent to the meter</param>
    /// <returns>Coding of baudrate.</returns>
    public static EnumBaudrates ToEnumBaudrates(int speed)
    {
      EnumBaudrates Result = EnumBaudrates.INVALID;

      // https://en.wikipedia.org/wiki/File:B_vs_EIA-RS-232C_and_EIA-561.svg

      if ((75) <= speed) { Result = EnumBaudrates.BAUD_075; } else { return Result; }
      if ((110) <= speed) { Result = EnumBaudrates.BAUD_110; } else { return Result; }
      if ((150) <= speed) { Result = EnumBaudrates.BAUD_150; } else { return Result; }
      if ((300) <= speed) { Result = EnumBaudrates.BAUD_300; } else { return Result; }
      if ((600) <= speed) { Result = EnumBaudrates.BAUD_600; } else { return Result; }
      if ((1200) <= speed) { Result = EnumBaudrates.BAUD_1200; } else { return Result; }
      if ((1800) <= speed) { Result = EnumBaudrates.BAUD_1800; } else { return Result; }
      if ((2400) <= speed) { Result = EnumBaudrates.BAUD_2400; } else { return Result; }
      if ((4800) <= speed) { Result = EnumBaudrates.BAUD_4800; } else { return Result; }
      if ((7200) <= speed) { Result = EnumBaudrates.BAUD_7200; } else { return Result; }
      if ((9600) <= speed) { Result = EnumBaudrates.BAUD_9600; } else { return Result; }
      if ((14400) <= speed) { Result = EnumBaudrates.BAUD_14400; } else { return Result; }
      if ((19200) <= speed) { Result = EnumBaudrates.BAUD_19200; } else { return Result; }
      if ((38400) <= speed) { Result = EnumBaudrates.BAUD_38400; } else { return Result; }
      if ((56000) <= speed) { Result = EnumBaudrates.BAUD_56K; } else { return Result; }
      if ((57600) <= speed) { Result = EnumBaudrates.BAUD_57600; } else { return Result; }
      if ((115200) <= speed) { Result = EnumBaudrates.BAUD_115200; } else { return Result; }
      if ((128000) <= speed) { Result = EnumBaudrates.BAUD_128K; } else { return Result; }

      return Result;
    }


    /// <summary>
    /// Converts the coding of baudrates to int.
    /// </summary>
    /// <param name="speed">Speed to send to</param>
    /// <returns>Baudrate in bit/second.</returns>
    public static int ToInt(EnumBaudrates speed)
    {
      int Result = 0;

      // https://en.wikipedia.org/wiki/File:B_vs_EIA-RS-232C_and_EIA-561.svg

      switch (speed)
      {
        case EnumBaudrates.BAUD_075: Result = 75; break;
        case EnumBaudrates.BAUD_110: Result = 110; break;
        case EnumBaudrates.BAUD_150: Result = 150; break;
        case EnumBaudrates.BAUD_300: Result = 300; break;
        case EnumBaudrates.BAUD_600: Result = 600; break;
        case EnumBaudrates.BAUD_1200: Result = 1200; break;
        case EnumBaudrates.BAUD_1800: Result = 1800; break;
        case EnumBaudrates.BAUD_2400: Result = 2400; break;
        case EnumBaudrates.BAUD_4800: Result = 4800; break;
        case EnumBaudrates.BAUD_7200: Result = 7200; break;
        case EnumBaudrates.BAUD_9600: Result = 9600; break;
        case EnumBaudrates.BAUD_14400: Result = 14400; break;
        case EnumBaudrates.BAUD_19200: Result = 19200; break;
        case EnumBaudrates.BAUD_38400: Result = 38400; break;
        case EnumBaudrates.BAUD_56K: Result = 56000; break;
        case EnumBaudrates.BAUD_57600: Result = 57600; break;
        case EnumBaudrates.BAUD_115200: Result = 115200; break;
        case EnumBaudrates.BAUD_128K: Result = 128000; break;
        default: Result = 0; break;
      }
    
      return Result;
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Returns the baud rates supported by the COM port.
    /// </summary>
    /// <param name="nr">Number of COM-Port.</param>
    /// <returns></returns>
    public static List<EnumBaudrates> AvailableSpeedModes(byte nr)
    {
      List<EnumBaudrates> speed = null;

      try
      {
        speed = new List<EnumBaudrates>();

        // How to determine the supported standard COM port baud rates?
        // https://stackoverflow.com/questions/3771045/how-to-determine-the-supported-standard-com-port-baud-rates

        using (SerialPort myPort = new SerialPort())
        {
          // The SerialPort is created with default settings and the port name of nr. The settable
          // rates are read through reflection from a private field of the base stream.
          myPort.PortName = string.Format("COM{0}", nr);
          myPort.Open();
          if (myPort.IsOpen)
          {
            FieldInfo ObjInfo = myPort.BaseStream.GetType().GetField("commProp", BindingFlags.NonPublic | BindingFlags.Instance);
            var value = ObjInfo.GetValue(myPort.BaseStream);
            // Type: CommProp && Type: CommPropBitField
            int dwSettableBaud = (int)(value.GetType().GetField("dwSettableBaud", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(value));
              
            CommPropBitField BaudRate = dwSettableBaud.CreateBitField<CommPropBitField>();

            if (BaudRate.BAUD_075) { speed.Add(EnumBaudrates.BAUD_075); }
            if (BaudRate.BAUD_110) { speed.Add(EnumBaudrates.BAUD_110); }
            if (BaudRate.BAUD_134_5) { speed.Add(EnumBaudrates.BAUD_134_5); }
            if (BaudRate.BAUD_150) { speed.Add(EnumBaudrates.BAUD_150); }
            if (BaudRate.BAUD_300) { speed.Add(EnumBaudrates.BAUD_300); }
            if (BaudRate.BAUD_600) { speed.Add(EnumBaudrates.BAUD_600); }
            if (BaudRate.BAUD_1200) { speed.Add(EnumBaudrates.BAUD_1200); }
            if (BaudRate.BAUD_1800) { speed.Add(EnumBaudrates.BAUD_1800); }
            if (BaudRate.BAUD_2400) { speed.Add(EnumBaudrates.BAUD_2400); }
            if (BaudRate.BAUD_4800) { speed.Add(EnumBaudrates.BAUD_4800); }
            if (BaudRate.BAUD_7200) { speed.Add(EnumBaudrates.BAUD_7200); }
            if (BaudRate.BAUD_9600) { speed.Add(EnumBaudrates.BAUD_9600); }
            if (BaudRate.BAUD_14400) { speed.Add(EnumBaudrates.BAUD_14400); }
            if (BaudRate.BAUD_19200) { speed.Add(EnumBaudrates.BAUD_19200); }
            if (BaudRate.BAUD_38400) { speed.Add(EnumBaudrates.BAUD_38400); }
            if (BaudRate.BAUD_56K) { speed.Add(EnumBaudrates.BAUD_56K); }
            if (BaudRate.BAUD_57600) { speed.Add(EnumBaudrates.BAUD_57600); }
            if (BaudRate.BAUD_115200) { speed.Add(EnumBaudrates.BAUD_115200); }
            if (BaudRate.BAUD_128K) { speed.Add(EnumBaudrates.BAUD_128K); }
            if (BaudRate.BAUD_USER) { speed.Add(EnumBaudrates.BAUD_USER); }

            myPort.Close();
          }
        }
      }
      catch (Exception) { }

      return speed;
    }

    /// <summary>
    /// Returns a possibly adapted timeout in millisecond, depending on the baud rate.
    /// </summary>
    /// <param name="baud">Transmission speed in bits per second</param>
    /// <returns>Adapted timeout in milliseconds</returns>
    public static int TimeoutBeforeRetry(int milliseconds, int baud)
    {
      int timeout = milliseconds;
      switch (baud)
      {
        // Calculate the wait times from the type of communication connection.
        case 2400: timeout = 8 * timeout; break;
        case 9600: timeout = 2 * timeout; break;
        default: break;
      }
      return timeout;
    }

    #endregion

    #region Private class methods - P-Mutex

    /// <summary>
    /// This waits up to millisecondsTimeout for the Mutex (-1 waits forever). The thread is listed
    /// in WaitingForMutex during the wait, so a thread already listed is refused without waiting.
    /// On shutdown the mutex is released again and false is returned.
    /// </summary>
    internal static bool LockMutex(Mutex mutex, int millisecondsTimeout, string mutexName, MethodBase method, string comment)
    {
      bool Result = false;
      string context = "";
      Thread CurThread = Thread.CurrentThread;

      try
      {
        int threadId = CurThread.ManagedThreadId;
        if (null == method) { method = MethodInfo.GetCurrentMethod(); }
        context = string.Format("[Thread {0:D2}] ", threadId);

        bool ok = UpdateWaitingForMutex(addToList: true, mutex, threadId, method, mutexName);
        if (ok)
        {
          // A thread that already owns the Mutex gets it again at once. Every successful lock then
          // needs its own ReleaseMutex.
          try
          {
            Result = (null != mutex) && mutex.WaitOne(millisecondsTimeout);
          }
          catch (AbandonedMutexException)
          {
            // The wait still acquired the mutex, left behind by a thread that exited holding it.
            Result = true;
          }
          ok = UpdateWaitingForMutex(addToList: false, mutex, threadId, method, mutexName);
        }
        // MutexOperationIndex is incremented without synchronization. It only numbers log lines,
        // so two threads may log the same number.
        context = string.Format("{0}- (Lock Mutex, #{1}, {2}) {3} -> ", context, MutexOperationIndex++, method.Name, comment);
        if (null != LogMutex)
        {
          string info = context + (Result ? "OK, locked" : "Error: failed to lock") + " mutex '" + mutexName + "'.";
          LogMutex?.Invoke(info, null, method, CurThread);
        }
        if (!Result)
        {
          string info = context + "Failed to lock mutex '" + mutexName + "', waiting " + ((-1 < millisecondsTimeout) ? string.Format("{0} ms", millisecondsTimeout) : "infinite") + ".";
          LogMutex?.Invoke(info, null, method, CurThread);
        }

        if (SerialComPort.ShutdownActive)
        {
          // This releases even if WaitOne failed. The exception that ReleaseMutex then throws for
          // a non-owner is caught inside ReleaseMutex and logged.
          ReleaseMutex(mutex, mutexName, method, "Shutdown requested by flag 'ShutdownActive'.");
          Result = false;
        }
      }
      catch (Exception ex)
      {
        string info = context + "Exception caught while locking mutex '" + mutexName + "'.";
        LogStaticException?.Invoke(ex, method, CurThread, info);
      }

      return Result;
    }

    internal static bool ReleaseMutex(Mutex mutex, string mutexName, MethodBase method, string comment)
    {
      bool Result = false;
      string context = "";
      Thread CurThread = Thread.CurrentThread;

      try
      {
        int threadId = CurThread.ManagedThreadId;
        if (null == method) { method = MethodInfo.GetCurrentMethod(); }
        
        context = string.Format("[Thread {0:D2}] ", threadId);

        if (null == mutex)
        {
          string info = context + "Error: failed to release mutex '" + mutexName + "', because it is NULL.";
          LogStaticError?.Invoke(info, method, CurThread);
        }
        else
        {
          context=string.Format("{0}- (Free Mutex, #{1}, {2}) {3} -> ", context, MutexOperationIndex++, method.Name, comment);
          // Mutex.ReleaseMutex throws when the calling thread does not own the mutex. That
          // exception is logged in the catch below, and the result stays false.
          mutex.ReleaseMutex();
          Result = true;
          LogMutex?.Invoke(context + "Ok, released mutex '" + mutexName + "'.", null,  method, CurThread);
        }
      }
      catch (Exception ex)
      {
        string info = context + "Exception caught while unlocking mutex '" + mutexName + "'.";
        LogStaticException?.Invoke(ex, method, CurThread, info);
      }

      return Result;
    }

    internal static bool UpdateWaitingForMutex(bool addToList, Mutex mutex, int threadId, MethodBase method, string mutexName)
    {
      bool Result = false;
      Thread CurThread = Thread.CurrentThread;

      // WaitingForMutex is shared by all instances and threads, so every change happens under a
      // lock on the list itself.
      lock (WaitingForMutex)
      {
        // Adding succeeds only if the thread is not yet listed, and removing only if it is listed,
        // so each wait produces exactly one add and one remove. A negative thread id or a null
        // mutex is refused.
        Result = ((0 <= threadId) && (null != mutex) && (null != WaitingForMutex) && (addToList == !WaitingForMutex.Contains(threadId)));

        if (Result)
        {
          // Update list of waiting threads.
          if (addToList) { WaitingForMutex.Add(threadId); }
          else {  WaitingForMutex.Remove(threadId); }
        }
        else
        {
          // Investigate error
          string context = string.Format("[Thread {0:D2}] ", threadId);
          if (string.IsNullOrEmpty(mutexName)) { mutexName = (null == mutex) ? "{no name}" : mutex.ToString(); }
          if (0 > threadId) { LogStaticError?.Invoke(string.Format("{0}Invalid thread ID ({1}) while acting on mutex '{2}'.", context, threadId, mutexName), method, CurThread); }
          else if (null == WaitingForMutex) { LogStaticError?.Invoke(context + "List of waiting threads is NULL, while acting on mutex '" + mutexName + "'.", method, CurThread); }
          else if (null == mutex) { LogStaticError?.Invoke(context + "Mutex ('" + mutexName + "') is NULL, so we can't continue.", method, CurThread); }
          else { LogStaticError?.Invoke(context + "Precondition failed: this thread is already listed as waiting to " + (addToList ? "" : "un") + "lock mutex '" + mutexName + "'.", method, CurThread); }
        }
      }

      return Result;
    }

    /// <summary>
    /// Allow only one single access and protect variables read from the port.
    /// </summary>
    /// <param name="timeout"></param>
    /// <returns></returns>
    protected static bool LockPort(int timeout, string task, int threadId, MethodBase method)
    {
      // PortAccess is static, so all instances share one lock, even instances for different COM
      // ports. Only one Send, open or close runs at a time in the whole process.
      return LockMutex(PortAccess, timeout, nameof(PortAccess), method, task);
    }
    #endregion

    #region Public properties - Replacement for old InstanCom class.

    /// <summary>
    /// When true, Send leaves the port open after a transfer, unless a stop or shutdown is
    /// requested.
    /// </summary>
    public bool KeepAlive { get; set; } = false;

    /// <summary>Number of milliseconds to wait when trying to acquire a mutex on COM port.</summary>
    protected int MaxWaitForCOM { get; set; } = -1;
   
    public string LastErrorMessage { get; protected set; } = "";

    /// <summary>
    /// Last exception caught by this instance.
    /// </summary>
    public Exception LastException { get; protected set; } = null;

    public int TimeoutRead { get; set; } = 100;
    public int TimeoutWrite { get; set; } = 100;
    public int MaxInactivityTime { get; set; } = 250;
    public int MaxWaitForAnswer { get; set; } = 1000;
    public int SleepBeforeReadAgain { get; set; } = 14;
    public int ReceiveTimeout { get; set; } = READ_TIMEOUT;

    /// <summary>
    /// The retry pause depends on the baud rate. With SleepBeforeReadAgain 14, this gives 112 ms at
    /// 2400, 28 ms at 9600, and 14 ms at any other rate or when no port exists.
    /// </summary>
    public int SleepBeforeRetry => TimeoutBeforeRetry(SleepBeforeReadAgain, Port?.BaudRate ?? 0);

    /// <summary>
    /// Buffer local copy of received data.
    /// </summary>
    protected Queue<byte> ReceiveBuffer { get; private set; } = null;

    /// <summary>
    /// Readers are receive events, and the writer is open or close. This keeps the port from being
    /// closed while a receive event reads from it.
    /// </summary>
    protected ReaderWriterLock PortCloseMutex { get; private set; } = new ReaderWriterLock();

    protected bool DataReceivedAssigned { get; private set; } = false;

    private Thread DataPoller { get; set; } = null;

    private static readonly bool IsMono = null != Type.GetType("Mono.Runtime");

    /// <summary>
    /// This is an auto-reset event. ReadFromPort sets it at the end of every read, and Send waits
    /// on it for the answer.
    /// </summary>
    protected EventWaitHandle SignalResponse { get; private set; } = null;

    internal bool StopOperation { get; set; } = false;


    /// <summary>
    /// Indicates that the the port is open for read/write access.
    /// </summary>
    public bool IsOpen => Port?.IsOpen ?? false;

    protected SerialPort Port { get; set; } = null;

    #endregion

    #region Public methods - Send() - replacement for old Instancom class


    public byte[] Send(byte[] data, int waitBeforeContinue)
    {
      return Send(data, waitBeforeContinue, MaxWaitForAnswer);
    }

    /// <summary>
    /// Send data to serial port, observe prescribed timings.
    /// </summary>
    /// <param name="data">Data to send.</param>
    /// <param name="waitBeforeContinue">Mandatory waiting time before sending response, in milliseconds</param>
    /// <param name="maxWaitForAnswer">Major timeout, if zero then we do not expect a response.</param>
    /// <returns>Received data, or null if no complete response was obtained.</returns>
    public byte[] Send(byte[] data, int waitBeforeContinue, int maxWaitForAnswer)
    {
      byte[] Result=null;
      bool mySending = (null != data);
      bool mustUnlockPort = false, mustReleaseWriterLock = false;
      MethodBase _thisMethod = null;
      Thread CurThread = System.Threading.Thread.CurrentThread;
      int threadId = -1;
      string Task = "Send data via COM port";
      string Context = "";
      string txt = "";

      try
      {
        LastErrorMessage = "";
        LastException = null;

        threadId = CurThread.ManagedThreadId;
        _thisMethod = MethodInfo.GetCurrentMethod();
        Context = string.Format("[Thread {0:D2}] - ({1}.{2}) ", threadId, _thisMethod.DeclaringType.Name, _thisMethod.Name);

        // Check for default COM port.
        if (mySending)
        {
          // Acquire lock on mutex, maybe non-existing port is closed by another thread in the meantime.
          int MaxInactivityOnPort = Math.Max(10, Math.Min(MaxInactivityTime, 1000));

          LogInfo?.Invoke(string.Format("{0} Write {1} byte{2} to {3}.", Context, data.Length, 1 != data.Length ? "s" : "", Port?.PortName), "", _thisMethod, CurThread);

          // The loop retries LockPort until the mutex is obtained or a stop or shutdown clears
          // mySending. After locking, the port is opened with mutexAlreadyAcquired set, so
          // OpenPort does not wait for PortAccess a second time.
          do
          {
            // Provide permanent access for writing data port.
            mustUnlockPort = LockPort(MaxInactivityOnPort, Task, threadId, _thisMethod);
            if (ShutdownActive || StopOperation)
            {
              // Force break out of reconnection loop.
              txt = string.Format("{0}Can't use port {1}, because ", Context, Nr);
              if (ShutdownActive) { txt += "application is shutting down."; }
              else { txt += "got request to stop operation."; }
              LogInfo?.Invoke(txt, null, _thisMethod, CurThread);
              mySending = false;
            }

            if (mustUnlockPort)
            {
              if (Port?.IsOpen ?? false)
              {
                // Port is already open.
                mySending = true;
              }
              else
              {
                // Open port for write operation.
                mySending = OpenPort(mustUnlockPort);
              }
              break;
            }
          } while (mySending);
        }

        // mustUnlockPort also means that this thread owns PortAccess. A single "&" evaluates both
        // sides, with the same result here.
        if (mySending & mustUnlockPort)
        {
          // Clear incoming data from queue.
          ReceiveBuffer?.Clear();

          // The auto-reset event is created lazily on the first send. A signal left over from an
          // earlier read is cleared before the new telegram is written.
          if (null == SignalResponse) { SignalResponse = new EventWaitHandle(false, EventResetMode.AutoReset); }
          else { SignalResponse.Reset(); }

          // Transfer data to serial port, prevent buffer overflow.
          int count = 0;
          while (mySending && (count < data.Length))
          {
            // Data is written in chunks no larger than the driver write buffer. A stop request is
            // checked after each chunk, so a long telegram can be cancelled midway.
            int length = Math.Min(Port.WriteBufferSize, data.Length - count);
            LogInfo?.Invoke(string.Format("{0}Writing {1} byte{2} to {3} : [{4}]", Context, length, (1 != length) ? "s" : "", Port?.PortName, ToHex(data, count, length)), "", _thisMethod, CurThread);

            Port.Write(data, count, length);
            count += length;

            if (ShutdownActive || StopOperation)
            {
              LogInfo?.Invoke(Context + "Break requested - now cancelling sending data.", "",  _thisMethod, CurThread);
              mySending = false;
            }
          }
          LogData?.Invoke(data, _thisMethod, CurThread);
          LogInfo?.Invoke(string.Format("{0}Sent {1} byte{2} via {3} at {4} baud.", Context, count, (1 != count) ? "s" : "", Port?.PortName, Port.BaudRate), null,  _thisMethod, CurThread);
        }

        // Check if timing prescription shall be waited for.
        if (mySending && (0 < waitBeforeContinue)) { System.Threading.Thread.Sleep(waitBeforeContinue); } // Wait minimum time until an answer can be obtained by the meter.

        // Check if expecting response at all.
        if (mySending & mustUnlockPort && (0 < maxWaitForAnswer))
        {
          if (null != SignalResponse)
          {
            int elapsedTime = 0;
            int OldRxSize = 0;
            int SleepingTime = SleepBeforeRetry;
            bool SignalOk = false;

            // Repeated communication trials until timeout.
            do
            {
              // Each wait lasts SleepBeforeRetry ms, and a period without new bytes adds that wait
              // to elapsedTime. With the defaults at 9600 baud, a wait is 28 ms, so
              // maxWaitForAnswer 1000 allows about 36 silent checks.
              SignalOk = SignalResponse.WaitOne(SleepingTime);
              if (SignalOk) { break; } // Reception thread claimed completing telegram fetching.

              if (ShutdownActive || StopOperation)
              {
                LogInfo?.Invoke(Context + "Break requested - now cancelling reading data.", "", _thisMethod, CurThread);
                mySending = false; // break requested.
                break; // break repeated loop
              }

              // Only bytes that arrived since the last check count as progress, so a telegram
              // that stops short ends in the timeout.
              if (OldRxSize < ReceiveBuffer?.Count)
              {
                // More data has been received -> keep on waiting.
                OldRxSize = ReceiveBuffer.Count;
                elapsedTime = 0;
                LogReceive?.Invoke(Context + "Reading data from port continues.", null, _thisMethod, CurThread);
              }
              else
              {
                // Timeout handling - note since last reception
                elapsedTime += SleepingTime; // In milliseconds
                LogReceive?.Invoke(Context + "No data received since last check.", null, _thisMethod, CurThread);
              }

            } while (mySending && (elapsedTime < maxWaitForAnswer));

            // Check if data processing completed within dedicated time.
            if (mySending)
            {
              // The answer is returned only when the reading thread has signalled. After a
              // timeout, Result stays null, even if some bytes are queued.
              if (SignalOk)
              {
                Result = ReceiveBuffer?.ToArray();
                LogData?.Invoke(Result, _thisMethod, CurThread);
              }
              else
              {
                LastErrorMessage = string.Format("Waited {0} ms for response, but receiving thread did not signal reading from port {1} finished.", elapsedTime, Nr);
                LogError?.Invoke(Context + LastErrorMessage, _thisMethod, CurThread);
              }

              if (null != Result)
              {
                int length = Result.Length;
                LogInfo?.Invoke(string.Format("{0}Received {1} byte{2} from {3} : [{4}]", Context, length, (1 != length) ? "s" : "", Port?.PortName, ToHex(Result, 0, length)), "", _thisMethod, CurThread);
              }
            }
          }
        }

        // With KeepAlive, the port stays open for the next Send. On a stop or shutdown request it
        // is always closed. This call happens before the finally block, so this thread still holds
        // PortAccess, and the Mutex lets the owner lock it again.
        if (KeepAlive && !ShutdownActive && !StopOperation) { /* Keep port open permanently. */ } else { ClosePort(); }
      }
      catch (UnauthorizedAccessException ex)
      {
        LastException = ex;
        LastErrorMessage = string.Format("Can not access port {0} ({1}). Probably it's open in another program.", Nr, Port?.PortName);
        LogInfo?.Invoke(LastErrorMessage, null, _thisMethod, CurThread);
      }
      catch (Exception ex)
      {
        LastException = ex;
        LogException?.Invoke(ex, _thisMethod, CurThread, string.Format("Send data on COM port {0}, {1}", Nr, Port?.BaudRate));
      }
      finally
      {
        // Allow others to lock the port.
        if (mustUnlockPort)
        {
          ReleaseMutex(PortAccess, nameof(PortAccess), _thisMethod, Task);
        }
        // Allow others to close the port.
        if (mustReleaseWriterLock)
        {
          PortCloseMutex.ReleaseLock();
          LogInfo?.Invoke(string.Format("{0}Released lock '{1}' and allow other threads to close port {2}.", Context, nameof(PortCloseMutex), Nr), null, _thisMethod, CurThread);
        }
      }

      return Result;
    }
    #endregion

    #region Public methods - ClosePort - Replacement for InstanCom class.

    /// <summary>
    /// Explicitly close the port.
    /// </summary>
    /// <returns>Outcome of the operation: true: Port has been closed. false: Port could not be closed.</returns>
    public bool ClosePort()
    {
      bool Result = false;
      bool mustReleaseWriterLock = false;
      bool mustUnlockPort = false;
      string Task = "Close COM port " + Port?.PortName;
      Thread CurThread = Thread.CurrentThread;
      int threadId = CurThread.ManagedThreadId;
      MethodBase _thisMethod = MethodInfo.GetCurrentMethod();
      string Context = string.Format("[Thread {0:D2}] - ({1}.{2}) ", threadId, _thisMethod.DeclaringType.Name, _thisMethod.Name);

      try
      {
        // Only the static error fields are reset here. LastErrorMessage of the instance is still
        // written below when the port is not open.
        LastErrorMessageStatic = "";
        LastExceptionStatic = null;

        // A closed or missing port counts as successfully closed, so callers can call ClosePort
        // repeatedly.
        if ((null == Port) || !Port.IsOpen)
        {
          LastErrorMessage = string.Format("Port {0} is currently not open, so we can't close it.", Nr);
          LogInfo?.Invoke(LastErrorMessage, null, _thisMethod, CurThread);
          return true;
        }

        // Synchronize main thread on COM port access, because mechanism closing the port must effect the complete application.
        int timeout = 10; // Milliseconds.
        int TimeoutExpired = 0;
        LogConcurrency?.Invoke(Context + "Loop until no other thread tries to acquire mutex for port " + Port?.PortName + ".", null, _thisMethod, CurThread);

        // The loop polls for the writer lock in 10 ms steps until every reader, such as a running
        // On_DataReceived, has left. Without shutdown it waits without limit. With ShutdownActive
        // it gives up after more than ShutdownTimeout ms, for example 3010 ms with the default of
        // 3000.
        bool writerLockHeld = mustReleaseWriterLock = PortCloseMutex.IsWriterLockHeld;
        while (!writerLockHeld)
        {
          try
          {
            // On timeout, ReaderWriterLock throws ApplicationException. So in practice the catch
            // branch below does the counting, not the else branch.
            PortCloseMutex.AcquireWriterLock(timeout); // Prevent any other thread to access the port until port has been closed.
            writerLockHeld = PortCloseMutex.IsWriterLockHeld;
            if (writerLockHeld)
            {
              mustReleaseWriterLock = true;
              LogConcurrency?.Invoke(Context + "Acquiring writer lock on '" + nameof(PortCloseMutex) + "' " + (writerLockHeld ? "succeeded" : "failed") + ".", null, _thisMethod, CurThread);
            }
            else
            {
              TimeoutExpired += timeout;
              if (ShutdownActive)
              {
                // Time-out, if application is shut down, and another thread still is locking the port and won't release it.
                if (ShutdownTimeout < TimeoutExpired)
                {
                  LogConcurrency?.Invoke(string.Format("{0}Waited {1} ms in vain for access on port {2}.", Context, TimeoutExpired, Port?.PortName), null, _thisMethod, CurThread);
                  break; // Give up trying to acquire port, when shutdown is active.
                }
              }
            }
          }
          catch (Exception ex)
          {
            LastExceptionStatic = ex;
            TimeoutExpired += timeout;
            if (ShutdownActive && (ShutdownTimeout < TimeoutExpired))
            {
              LogConcurrency?.Invoke(string.Format("{0}Waited {1} ms in vain for access on port {2}.", Context, TimeoutExpired, Port?.PortName), null, _thisMethod, CurThread);
              break; // Give up trying to acquire port, when shutdown is active.
            }
          }
        }

        // The port is checked again after waiting for the lock, because another thread may have
        // closed it in the meantime.
        if (Port?.IsOpen ?? false)
        {
          int MaxInactivityOnPort = Math.Max(10, Math.Min(MaxInactivityTime, 1000));

          // Sanity test: avoid closing the port incompletely or repeatedly.
          do
          {
            // PortAccess is taken as well, so that a Send in progress finishes its transfer before
            // the port is closed. The loop repeats only while the writer lock is held and no stop
            // was requested.
            mustUnlockPort = LockPort(MaxInactivityOnPort, Task, threadId, _thisMethod);

            // Cancel loop, if application or thread has been cancelled.
            if (ShutdownActive || StopOperation)
            {
              string txt = string.Format("{0}Can't use port {1}, because ", Context, Nr);
              if (ShutdownActive) { txt += "application is shutting down."; }
              else { txt += "got request to stop operation."; }
              LogInfo?.Invoke(txt, null, _thisMethod, CurThread);
              writerLockHeld = false;
            }

            if (mustUnlockPort)
            {
              // Close(prefix, context) relies on the writer lock obtained above. Without it, Close
              // logs an error and leaves the port open.
              Result = Close(Context);
              break;
            }
          } while (writerLockHeld);
        }
      }
      catch (UnauthorizedAccessException ex)
      {
        LastExceptionStatic = ex;
        LastErrorMessageStatic = "Can not access port " + Port?.PortName + ". Probably it's open in another program.";
        LogInfo?.Invoke(LastErrorMessageStatic, null, _thisMethod, CurThread);
      }
      catch (Exception ex)
      {
        LastExceptionStatic = ex;
        LogException?.Invoke(ex, _thisMethod, CurThread, Task);
      }
      finally
      {
        // Allow others to lock the port.
        if (mustUnlockPort)
        {
          // Unlock port.
          ReleaseMutex(PortAccess, nameof(PortAccess), _thisMethod, Task);
        }

        // Allow others to close the port.
        if (mustReleaseWriterLock)
        {
          PortCloseMutex.ReleaseLock();
          LogConcurrency?.Invoke(Context + "Released lock '" + nameof(PortCloseMutex) + "' and allow other threads to access port " + Port?.PortName + ".", null, _thisMethod, CurThread);
        }
      }

      return Result;
    }
    #endregion

    #region Public methods - replacement for InstanCom class

    /// <summary>
    /// Only Prefix is used for indentation. The increased indent value is never used afterwards.
    /// </summary>
    public string GetDebugInfo(byte indent, byte width)
    {
      string myInfo = "";

      string Prefix = new string(' ', indent);

      // Instanced public properties.
      indent += width;
      myInfo += Prefix + "PortName       = " + Port?.PortName + "\n";
      myInfo += string.Format("{0}{1}         = {2}\n"        , Prefix, nameof(Port.IsOpen) , Port?.IsOpen);
      myInfo += string.Format("{0}{1}           = {2}\n"      , Prefix, nameof(KeepAlive)   , KeepAlive);
      myInfo += string.Format("{0}{1}         = {2} ms\n"     , Prefix, nameof(TimeoutRead)   , TimeoutRead);
      myInfo += string.Format("{0}{1}        = {2} ms\n"      , Prefix, nameof(TimeoutWrite), TimeoutWrite);
      myInfo += string.Format("{0}{1}   = {2} ms\n"           , Prefix, nameof(MaxInactivityTime), MaxInactivityTime);
      myInfo += string.Format("{0}{1}    = {2} ms\n"          , Prefix, nameof(MaxWaitForAnswer), MaxWaitForAnswer);
      myInfo += string.Format("{0}{1}   = {2} ms\n"           , Prefix, nameof(MaxInactivityTime), MaxInactivityTime);
      myInfo += string.Format("{0}{1}   = {2} ms\n"           , Prefix, nameof(MaxInactivityTime), MaxInactivityTime);
      myInfo += string.Format("{0}{1}= {2}\n"                 , Prefix, nameof(SleepBeforeReadAgain), SleepBeforeReadAgain);
      myInfo += string.Format("{0}{1}      = {2}\n"           , Prefix, nameof(ReceiveTimeout), ReceiveTimeout);
      myInfo += string.Format("{0}{1}       = {2} bytes\n"    , Prefix, nameof(ReceiveBuffer), ReceiveBuffer?.Count);
      myInfo += Prefix + "PortCloseMutex      = " + ((null == PortCloseMutex) ? "NULL" : "instantiated") + "\n";
      myInfo += string.Format("{0}{1}       = {2} ms\n"       , Prefix, nameof(MaxWaitForCOM), MaxWaitForCOM);
      myInfo += string.Format("{0}{1}= {2}\n"                 , Prefix, nameof(DataReceivedAssigned), DataReceivedAssigned);
      myInfo += Prefix + "SignalResponse      = " + ((null == SignalResponse) ? "NULL" : "instantiated") + "\n";
      myInfo += Prefix + "LastErrorMessage    = " + LastErrorMessage + "\n";
      myInfo += Prefix + "LastException       = " + LastException?.Message + "\n";

      return myInfo;
    }

    public bool OpenPort(byte nr, uint speed) 
    { 
      bool Result = false;
      
      // An open port for the same number is reused as it is, even if speed differs. Another number
      // is refused, and the open port is left untouched.
      if (Port?.IsOpen ?? false)
      {
        if (nr != Nr)
        {
          LastErrorMessage = string.Format("Can't open port {0}, because this instance currently uses port {1}.", nr, Nr);
        }
        else
        {
          Result = true; // Port is already open.
        }
      }
      else
      {
        // Initialize replaces Port with a new SerialPort. The event subscription and
        // DataReceivedAssigned of the previous port object are not carried over.
        DataReceivedAssigned = false;
        Initialize(null, nr, speed); 
        Result = OpenPort(false); 
      }

      return Result;
    }
    #endregion
  }
}
