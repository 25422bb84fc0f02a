/*
 * Manages one serial port per instance for sending binary commands and collecting the reply bytes,
 * with locking shared by every instance through static state. Open configures and opens the port
 * and records the calling thread in ActiveClients. Send writes the data and stores a wait handle;
 * the port's data event then runs Receive, which reads until the telegram length reported by
 * GetTelegramLength is reached or the line stays silent for ReceiveTimeout, queues the bytes in
 * ReceiveBuffer and sets that handle. Callers copy the queue with GetReceiveBuffer and consume it
 * with TakeFromBuffer. All port and queue work runs under the static PortAccess mutex, while
 * PortCloseMutex lets Open, Send and Receive act as readers that back off after 1 ms and Close act
 * as the writer. Setting ShutdownActive makes locks fail, cuts read loops short and lets Close
 * stop waiting after ShutdownTimeout.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text.RegularExpressions;

using BaseLibrary;
using Data;

namespace BinaryCommands
{
    /// <summary>
    /// Instances share the static locks and client lists, so two objects for different COM numbers
    /// still serialize through the one PortAccess mutex and one ActiveClients list.
    /// </summary>
    internal class SerialCOM
    {
        #region Constants, Fields

        /// <summary>
        /// Default for ReceiveTimeout: the milliseconds of silence Receive tolerates before it
        /// stops waiting for more bytes of a telegram.
        /// </summary>
        public static readonly int READ_TIMEOUT = 400;

        #endregion // Fields

        #region Enumerations

        /// <summary>
        /// Members are ordinals, not baud values: INVALID is 0 and the rest count up in ascending
        /// speed order, so BAUD_9600 is 12. Convert with ToInt and ToEnumBaudrates; BAUD_134_5 and
        /// BAUD_USER have no integer in ToInt and map to 0.
        /// </summary>
        public enum EnumBaudrates
        {
            /// <summary>
            /// Returned by ToEnumBaudrates for any speed below 75.
            /// </summary>
            INVALID = 0,
            BAUD_075,
            BAUD_110,
            BAUD_134_5,
            BAUD_150,
            BAUD_300,
            BAUD_600,
            BAUD_1200,
            BAUD_1800,
            BAUD_2400,
            BAUD_4800,
            BAUD_7200,
            BAUD_9600,
            BAUD_14400,
            BAUD_19200,
            BAUD_38400,
            BAUD_56K,
            BAUD_57600,
            BAUD_115200,
            BAUD_128K,
            BAUD_USER
        }

        #endregion // Enumerations

        #region Events, Methods

        /// <summary>
        /// Called by Receive with the whole queue contents and the queue count before the current
        /// run; a positive result is the telegram length counted from that offset and bounds how
        /// much Receive reads. When null, Receive reads until the line stays silent for
        /// ReceiveTimeout.
        /// </summary>
        internal Data.TelegramHandler GetTelegramLength;
        /// <summary>
        /// Assigned by Send before each write; Receive sets it in its finally block after every
        /// run, including runs that read nothing, and it stays assigned for later data events.
        /// </summary>
        internal EventWaitHandle SignalResponse;

        /// <summary>
        /// Instance log sinks; every use goes through ?.Invoke, so any of them may stay null.
        /// </summary>
        public LogDelegates.Information LogInfo { get; set; }
        public LogDelegates.Error LogError { get; set; }
        public LogDelegates.Exception LogException { get; set; }
        /// <summary>
        /// Detailed trace of lock handling and every read; the constructor does not set it, so it
        /// stays silent unless assigned separately.
        /// </summary>
        public LogDelegates.Information LogReceive { get; set; }
        public LogDelegates.Binary LogCommand { get; set; }
        /// <summary>
        /// Static sinks for the static locking helpers, which have no instance to log through;
        /// LogMutex records each lock and release.
        /// </summary>
        public static LogDelegates.Error LogStaticError { get; set; }
        public static LogDelegates.Exception LogStaticException { get; set; }
        public static LogDelegates.Information LogMutex { get; set; }
        /// <summary>
        /// Running number stamped into every lock and release log line by LockMutex and
        /// ReleaseMutex, so matching pairs can be found in the log.
        /// </summary>
        internal static uint MutexOperationIndex { get; private set; }

        /// <summary>
        /// Stores the telegram length callback and adds each non-null log delegate; += on a
        /// still-null delegate property yields just the given delegate. The port object itself is
        /// created later by Open.
        /// </summary>
        public SerialCOM(
            TelegramHandler handleAnswer,
            LogDelegates.Information logInfo,
            LogDelegates.Error logError,
            LogDelegates.Exception logException,
            LogDelegates.Binary logCommand)
        {
            GetTelegramLength = handleAnswer;

            if (logInfo != null)
            {
                LogInfo += logInfo;
            }
            if (logError != null)
            {
                LogError += logError;
            }
            if (logException != null)
            {
                LogException += logException;
            }
            if (logCommand != null)
            {
                LogCommand += logCommand;
            }
        }

        /// <summary>
        /// Registers the calling thread as a user of the port. A null method is replaced by this
        /// method's own MethodBase, used only for error messages. The result is true also when the
        /// thread was already listed.
        /// </summary>
        internal static bool AddActiveClient(MethodBase method)
        {
            int count;
            return UpdateActiveClients(true, Thread.CurrentThread, null == method ? MethodBase.GetCurrentMethod() : method, out count);
        }

        /// <summary>
        /// Removes the calling thread; count receives the remaining number of clients only when the
        /// list actually changed, otherwise it stays -1.
        /// </summary>
        internal static bool RemoveActiveClient(MethodBase method, out int count)
        {
            return UpdateActiveClients(false, Thread.CurrentThread, null == method ? MethodBase.GetCurrentMethod() : method, out count);
        }

        /// <summary>
        /// Adds or removes thread while holding a lock on the list. When the thread is already in
        /// the wanted state nothing changes, yet the result is still true; false only comes from a
        /// null thread or list, which is logged through LogStaticError.
        /// </summary>
        internal static bool UpdateActiveClients(bool addToList, Thread thread, MethodBase method, out int count)
        {
            bool result = false;
            count = -1;
            lock (ActiveClients)
            {
                // Entries are matched by ManagedThreadId, not by Thread reference.
                IEnumerable<Thread> threads = from Thread worker in ActiveClients where worker.ManagedThreadId == thread.ManagedThreadId select worker;
                bool stillListed = 0 < threads?.Count();
                result = thread != null && ActiveClients != null;
                if (result)
                {
                    // Act only when the current membership differs from the requested one, which
                    // keeps the list free of duplicates: adding a listed thread leaves one entry
                    // and count stays -1.
                    if (addToList != stillListed)
                    {
                        if (addToList)
                        {
                            ActiveClients.Add(thread);
                        }
                        else
                        {
                            ActiveClients.Remove(thread);
                        }
                        count = ActiveClients.Count;
                    }
                }
                else
                {
                    string methodName = null == method ? MethodBase.GetCurrentMethod().Name : method.Name;
                    string context = $"[Thread {thread.ManagedThreadId:D2}] - ({methodName}) ";

                    if (thread == null)
                    {
                        LogStaticError($"{context}Thread is NULL : can't {(addToList ? "add to" : "remove from")} list of active clients.", null);
                    }
                    else if (ActiveClients == null)
                    {
                        LogStaticError($"{context}List of active clients is NULL: can't {(addToList ? "add" : "remove")} thread {thread.ManagedThreadId}.", null);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tracks which threads are blocked inside LockMutex, so Close can see whether others are
        /// queued on PortAccess. Unlike UpdateActiveClients, asking for the state a thread is
        /// already in counts as failure: adding an id that is listed, or removing one that is not,
        /// returns false and logs a precondition error.
        /// </summary>
        internal static bool UpdateWaitingForMutex(bool addToList, Mutex mutex, int threadId, MethodBase method, string mutexName)
        {
            bool result = false;
            lock (WaitingForMutex)
            {
                // All four conditions must hold; the last one is true only when adding an absent
                // id or removing a present one.
                result = 0 <= threadId
                    && mutex != null
                    && WaitingForMutex != null
                    && addToList == !WaitingForMutex.Contains(threadId);
                if (result)
                {
                    if (addToList)
                    {
                        WaitingForMutex.Add(threadId);
                    }
                    else
                    {
                        WaitingForMutex.Remove(threadId);
                    }
                }
                else
                {
                    string context = $"[Thread {threadId:D2}] ";

                    // Fallback name for the messages: the mutex's ToString when a mutex exists,
                    // otherwise a placeholder.
                    if (string.IsNullOrEmpty(mutexName))
                    {
                        mutexName = mutex == null ? "{no name}" : mutex.ToString();
                    }
                    if (threadId < 0)
                    {
                        LogStaticError?.Invoke($"{context}Invalid thread ID ({threadId}) while acting on mutex '{mutexName}'.", method);
                    }
                    else if (WaitingForMutex == null)
                    {
                        LogStaticError?.Invoke($"{context}List of waiting threads is NULL, while acting on mutex '{mutexName}'.", method);
                    }
                    else if (mutex == null)
                    {
                        LogStaticError?.Invoke($"{context}Mutex ('{mutexName}') is NULL, so we can't continue.", method);
                    }
                    else
                    {
                        LogStaticError?.Invoke($"{context}Precondition failed: this thread is already listed as waiting to {(addToList ? "" : "un")}lock mutex '{mutexName}'.", method);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Waits for mutex and returns whether this thread now owns it. The thread is listed in
        /// WaitingForMutex only for the duration of the wait; if that listing fails, the wait is
        /// skipped and the result is false. millisecondsTimeout follows WaitHandle.WaitOne, so -1
        /// waits forever. A Mutex can be re-entered by its owner, so a thread that already holds it
        /// gets it again at once and must release it once per successful call.
        /// </summary>
        internal static bool LockMutex(Mutex mutex, int millisecondsTimeout, string mutexName, string comment)
        {
            bool result = false;
            string context = "";
            try
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                MethodBase method = MethodBase.GetCurrentMethod();
                context = $"[Thread {threadId:D2}] ";
                bool success = UpdateWaitingForMutex(true, mutex, threadId, method, mutexName);

                if (success)
                {
                    try
                    {
                        // A null mutex yields null here, which is not equal to true, so the result
                        // stays false.
                        result = mutex?.WaitOne(millisecondsTimeout) == true;
                    }
                    catch (AbandonedMutexException)
                    {
                        // The wait still acquired the mutex, left behind by a thread that exited holding it.
                        result = true;
                    }
                    // The entry is removed again whatever the outcome, so a later call from this
                    // thread can list itself anew.
                    success = UpdateWaitingForMutex(false, mutex, threadId, method, mutexName);
                }
                // The running number is taken whether or not the lock succeeded.
                context = $"{context}- (Lock Mutex, #{MutexOperationIndex++}) {comment} -> ";
                if (LogMutex != null)
                {
                    string message = context + (result ? "OK, locked" : "Error: failed to lock") + $" mutex '{mutexName}'.";
                    LogMutex?.Invoke(message, method.Name);
                }
                if (!result)
                {
                    // A negative timeout is reported as infinite, matching WaitOne's meaning of
                    // -1.
                    string message = context + $"Failed to lock mutex '{mutexName}', waiting {(millisecondsTimeout < 0 ? "infinite" : $"{millisecondsTimeout} ms")}.";
                    LogStaticError?.Invoke(message, method);
                }
                // Once shutdown is flagged, even a successful lock is given back and reported as
                // failed, so callers skip their work and do not release the mutex a second time.
                if (ShutdownActive)
                {
                    ReleaseMutex(mutex, mutexName, "Shutdown requested by flag 'ShutdownActive'.");
                    result = false;
                }
            }
            catch (System.Exception ex)
            {
                string message = context + $"Exception caught while locking mutex '{mutexName}'.";
                LogStaticException?.Invoke(ex, MethodInfo.GetCurrentMethod(), message);
            }
            return result;
        }

        /// <summary>
        /// Releases one level of this thread's ownership and returns true on success.
        /// Mutex.ReleaseMutex throws when the caller does not own the mutex; that and any other
        /// exception is caught and logged, and the result is false.
        /// </summary>
        internal static bool ReleaseMutex(Mutex mutex, string mutexName, string comment)
        {
            bool result = false;
            string context = "";
            try
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                MethodBase method = MethodBase.GetCurrentMethod();
                context = $"[Thread {threadId:D2}] ";

                if (mutex == null)
                {
                    string message = context + $"Error: failed to release mutex '{mutexName}', because it is NULL.";
                    LogStaticError?.Invoke(message, method);
                }
                else
                {
                    context = $"{context}- (Free Mutex, #{MutexOperationIndex++}) {comment} -> ";
                    mutex.ReleaseMutex();
                    result = true;
                    LogMutex?.Invoke(context + $"Ok, released mutex '{mutexName}'.", method.Name);
                }
            }
            catch (System.Exception ex)
            {
                string message = context + $"Exception caught while unlocking mutex '{mutexName}'.";
                LogStaticException?.Invoke(ex, MethodInfo.GetCurrentMethod(), message);
            }
            return result;
        }

        /// <summary>
        /// Opens COM{nr} briefly and lists the baud rates its driver reports as settable. The mask
        /// is read by reflection from the non-public commProp field of the port's BaseStream and
        /// its dwSettableBaud member, turned into CommPropBitField's flags, and each set flag adds
        /// its enum member in ascending speed order. Any exception, such as a port in use or a
        /// stream type without that field, is swallowed and the list built so far is returned,
        /// which is empty when the port could not be opened.
        /// </summary>
        public static System.Collections.Generic.List<EnumBaudrates> AvailableSpeedModes(byte nr)
        {
            System.Collections.Generic.List<EnumBaudrates> speedModes = null;
            try
            {
                speedModes = new System.Collections.Generic.List<EnumBaudrates>();
                using (System.IO.Ports.SerialPort port = new System.IO.Ports.SerialPort($"COM{nr}"))
                {
                    port.Open();
                    if (port.IsOpen)
                    {
                        // commProp holds the driver's communication properties as filled by the
                        // system; its dwSettableBaud member is a bitmask with one bit per
                        // supported rate.
                        object obj = port.BaseStream.GetType().GetField("commProp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(port.BaseStream);
                        int dwSettableBaud = (int)obj.GetType().GetField("dwSettableBaud", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(obj);
                        // Bit positions do not follow the enum ordinals, for example BAUD_128K is
                        // bit 16 while BAUD_57600 is bit 18, so the flags are matched by name
                        // below.
                        CommPropBitField bitField = BitField.BitFieldExtensions.CreateBitField<CommPropBitField>(dwSettableBaud);
                        if (bitField.BAUD_075)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_075);
                        }
                        if (bitField.BAUD_110)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_110);
                        }
                        if (bitField.BAUD_134_5)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_134_5);
                        }
                        if (bitField.BAUD_150)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_150);
                        }
                        if (bitField.BAUD_300)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_300);
                        }
                        if (bitField.BAUD_600)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_600);
                        }
                        if (bitField.BAUD_1200)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_1200);
                        }
                        if (bitField.BAUD_1800)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_1800);
                        }
                        if (bitField.BAUD_2400)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_2400);
                        }
                        if (bitField.BAUD_4800)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_4800);
                        }
                        if (bitField.BAUD_7200)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_7200);
                        }
                        if (bitField.BAUD_9600)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_9600);
                        }
                        if (bitField.BAUD_14400)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_14400);
                        }
                        if (bitField.BAUD_19200)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_19200);
                        }
                        if (bitField.BAUD_38400)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_38400);
                        }
                        if (bitField.BAUD_56K)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_56K);
                        }
                        if (bitField.BAUD_57600)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_57600);
                        }
                        if (bitField.BAUD_115200)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_115200);
                        }
                        if (bitField.BAUD_128K)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_128K);
                        }
                        if (bitField.BAUD_USER)
                        {
                            speedModes.Add(EnumBaudrates.BAUD_USER);
                        }
                        port.Close();
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return speedModes;
        }

        /// <summary>
        /// Rounds down to the fastest member not above speed: each threshold that speed reaches
        /// overwrites the result, so the last one met wins. Examples: 9600 gives BAUD_9600, 100000
        /// gives BAUD_57600, 134 gives BAUD_110 because BAUD_134_5 has no threshold here, and
        /// anything below 75 gives INVALID. BAUD_USER is never returned.
        /// </summary>
        public static EnumBaudrates ToEnumBaudrates(int speed)
        {
            EnumBaudrates result = EnumBaudrates.INVALID;
            if (75 <= speed)
            {
                result = EnumBaudrates.BAUD_075;
            }
            if (110 <= speed)
            {
                result = EnumBaudrates.BAUD_110;
            }
            if (150 <= speed)
            {
                result = EnumBaudrates.BAUD_150;
            }
            if (300 <= speed)
            {
                result = EnumBaudrates.BAUD_300;
            }
            if (600 <= speed)
            {
                result = EnumBaudrates.BAUD_600;
            }
            if (1200 <= speed)
            {
                result = EnumBaudrates.BAUD_1200;
            }
            if (1800 <= speed)
            {
                result = EnumBaudrates.BAUD_1800;
            }
            if (2400 <= speed)
            {
                result = EnumBaudrates.BAUD_2400;
            }
            if (4800 <= speed)
            {
                result = EnumBaudrates.BAUD_4800;
            }
            if (7200 <= speed)
            {
                result = EnumBaudrates.BAUD_7200;
            }
            if (9600 <= speed)
            {
                result = EnumBaudrates.BAUD_9600;
            }
            if (14400 <= speed)
            {
                result = EnumBaudrates.BAUD_14400;
            }
            if (19200 <= speed)
            {
                result = EnumBaudrates.BAUD_19200;
            }
            if (38400 <= speed)
            {
                result = EnumBaudrates.BAUD_38400;
            }
            if (56000 <= speed)
            {
                result = EnumBaudrates.BAUD_56K;
            }
            if (57600 <= speed)
            {
                result = EnumBaudrates.BAUD_57600;
            }
            if (115200 <= speed)
            {
                result = EnumBaudrates.BAUD_115200;
            }
            if (128000 <= speed)
            {
                result = EnumBaudrates.BAUD_128K;
            }
            return result;
        }

        /// <summary>
        /// Inverse of ToEnumBaudrates for the listed members; INVALID, BAUD_134_5 and BAUD_USER
        /// fall to the default and yield 0, which Open treats as a speed it cannot configure.
        /// </summary>
        public static int ToInt(EnumBaudrates speed)
        {
            int result = 0;
            switch (speed)
            {
            case EnumBaudrates.BAUD_075:
                result = 75;
                break;
            case EnumBaudrates.BAUD_110:
                result = 110;
                break;
            case EnumBaudrates.BAUD_150:
                result = 150;
                break;
            case EnumBaudrates.BAUD_300:
                result = 300;
                break;
            case EnumBaudrates.BAUD_600:
                result = 600;
                break;
            case EnumBaudrates.BAUD_1200:
                result = 1200;
                break;
            case EnumBaudrates.BAUD_1800:
                result = 1800;
                break;
            case EnumBaudrates.BAUD_2400:
                result = 2400;
                break;
            case EnumBaudrates.BAUD_4800:
                result = 4800;
                break;
            case EnumBaudrates.BAUD_7200:
                result = 7200;
                break;
            case EnumBaudrates.BAUD_9600:
                result = 9600;
                break;
            case EnumBaudrates.BAUD_14400:
                result = 14400;
                break;
            case EnumBaudrates.BAUD_19200:
                result = 19200;
                break;
            case EnumBaudrates.BAUD_38400:
                result = 38400;
                break;
            case EnumBaudrates.BAUD_56K:
                result = 56000;
                break;
            case EnumBaudrates.BAUD_57600:
                result = 57600;
                break;
            case EnumBaudrates.BAUD_115200:
                result = 115200;
                break;
            case EnumBaudrates.BAUD_128K:
                result = 128000;
                break;
            default:
                result = 0;
                break;
            }
            return result;
        }

        /// <summary>
        /// Returns the number part of each port name the system reports, for example COM3 gives 3.
        /// The first run of digits is taken, so a name without digits produces an empty match,
        /// which int.Parse rejects with a FormatException.
        /// </summary>
        public static List<int> AvailablePorts()
        {
            string[] ports = SerialPort.GetPortNames();
            return ports.Select(port => int.Parse(Regex.Match(port, @"\d+").Value)).ToList();
        }

        /// <summary>
        /// Locks the shared PortAccess mutex through LockMutex with task as the log comment; a
        /// timeout of -1 waits without limit.
        /// </summary>
        protected static bool LockPort(int timeout, string task, int threadId, MethodBase method)
        {
            return LockMutex(PortAccess, timeout, "PortAccess", task);
        }

        /// <summary>
        /// Builds a multi-line dump of the settings, the last error, the queued receive bytes in
        /// hex and the port's properties. Lines of this object are indented by indent spaces and
        /// the nested Port block by indent plus width, for example indent 2 and width 4 give 2 and
        /// 6 spaces.
        /// </summary>
        public string GetDebugInfo(byte indent, byte width)
        {
            string text = "";
            string ind = new string(' ', indent);
            indent += width;
            text += ind + "ShutdownActive         = " + (ShutdownActive ? "Yes" : "No") + "\n";
            text += $"{ind}{nameof(Nr)}                     = COM{Nr}\n";
            text += $"{ind}{nameof(Speed)}                  = {Speed}\n";
            text += $"{ind}{nameof(ReadTimeout)}            = {ReadTimeout} ms\n";
            text += $"{ind}{nameof(WriteTimeout)}           = {WriteTimeout} ms\n";
            text += ind + "MaxWaitForCOM          = " + (0 <= MaxWaitForCOM ? $"{MaxWaitForCOM} ms" : "infinite") + "\n";
            text += ind + "LastErrorMessage       = " + LastErrorMessage + "\n";
            text += ind + "LastException          = " + LastException?.Message + "\n";
            // Shows bytes that Receive has queued and TakeFromBuffer has not yet removed.
            text += ind + "ReceiveBuffer          = " + (ReceiveBuffer == null ? "NULL" : "[" + Communication.ToHex(ReceiveBuffer.ToArray()) + "]") + "\n";
            if (Port == null)
            {
                text += ind + "Port                   = NULL";
            }
            else
            {
                string ind2 = new string(' ', indent);
                string port = "";
                text += ind + "Port {\n";
                // Port lines are collected in a separate string and appended only when every
                // property read succeeds; if one throws, for instance BytesToRead on a closed
                // port, the partial lines are dropped and only the exception message appears
                // inside the braces.
                try
                {
                    port += ind2 + "IsOpen                 = " + (Port.IsOpen ? "Yes" : "No") + "\n";
                    port += $"{ind2}{nameof(Port.BytesToRead)}            = {Port.BytesToRead}\n";
                    port += $"{ind2}{nameof(Port.BytesToWrite)}           = {Port.BytesToWrite}\n";
                    port += $"{ind2}{nameof(Port.ReadTimeout)}            = {Port.ReadTimeout} ms\n";
                    port += $"{ind2}{nameof(Port.WriteTimeout)}           = {Port.WriteTimeout} ms\n";
                    port += ind2 + $"{nameof(Port.PortName)}               = " + Port.PortName + "\n";
                    port += $"{ind2}{nameof(Port.BaudRate)}               = {Port.BaudRate}\n";
                    port += $"{ind2}{nameof(Port.DataBits)}               = {Port.DataBits}\n";
                    port += $"{ind2}{nameof(Port.StopBits)}               = {Port.StopBits}\n";
                    port += $"{ind2}{nameof(Port.Parity)}                 = {Port.Parity}\n";
                    port += $"{ind2}{nameof(Port.Handshake)}              = {Port.Handshake}\n";
                    port += $"{ind2}{nameof(Port.DtrEnable)}              = {Port.DtrEnable}\n";
                    port += $"{ind2}{nameof(Port.RtsEnable)}              = {Port.RtsEnable}\n";
                    port += $"{ind2}{nameof(Port.CtsHolding)}             = {Port.CtsHolding}\n";
                    port += $"{ind2}{nameof(Port.DsrHolding)}             = {Port.DsrHolding}\n";
                    port += $"{ind2}{nameof(Port.ReadBufferSize)}         = {Port.ReadBufferSize}\n";
                    port += $"{ind2}{nameof(Port.WriteBufferSize)}        = {Port.WriteBufferSize}\n";
                    port += $"{ind2}{nameof(Port.BreakState)}             = {Port.BreakState}\n";
                    port += $"{ind2}{nameof(Port.Encoding)}               = {Port.Encoding}\n";
                    port += $"{ind2}{nameof(Port.ReceivedBytesThreshold)} = {Port.ReceivedBytesThreshold}\n";
                    text += port;
                }
                catch (Exception ex)
                {
                    text += ind2 + "Exception : " + ex.Message + "\n";
                }
                text += ind + "}";
            }
            return text;
        }

        /// <summary>
        /// Handler for the port's DataReceived event, which SerialPort raises on a secondary
        /// thread. It pulls the waiting bytes in through Receive; while shutdown is active the
        /// event is ignored and the bytes stay in the port.
        /// </summary>
        private void On_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (!ShutdownActive)
            {
                // Only an unnamed thread is named, because a thread's Name can be set once only;
                // the name makes log lines from event threads recognizable.
                if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                {
                    int threadId = Thread.CurrentThread.ManagedThreadId;
                    string name = $"[Thread {threadId:D2}] - COM Event Handler";
                    Thread.CurrentThread.Name = name;
                }
                Receive();
            }
        }

        /// <summary>
        /// Reopens with the number and speed stored by the last Open(nr, speed) call.
        /// </summary>
        internal bool Open()
        {
            return Open(Nr, Speed);
        }

        /// <summary>
        /// Opens COM{nr} at speed, or confirms that it is already open, and registers the calling
        /// thread as an active client. It gives up at once when a Close holds the writer side of
        /// PortCloseMutex, and waits up to MaxWaitForCOM for PortAccess. Settings are 8 data bits,
        /// even parity, one stop bit, no handshake, with RTS and DTR raised. Returns false on any
        /// failure, with LastErrorMessage or LastException describing it.
        /// </summary>
        internal bool Open(byte nr, EnumBaudrates speed)
        {
            bool opened = false;
            bool canOpen = true;
            bool comIsLocked = false;
            string task = "Open COM port";
            MethodBase method = null;
            int threadId = -1;
            string context = "";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                threadId = Thread.CurrentThread.ManagedThreadId;
                method = MethodBase.GetCurrentMethod();
                context = $"[Thread {threadId:D2}] - ({method.Name}) ";

                try
                {
                    // Reader side of the close lock with a 1 ms timeout; ReaderWriterLock throws
                    // ApplicationException on timeout, which here means a Close is running, so
                    // opening is refused rather than queued behind it.
                    PortCloseMutex.AcquireReaderLock(1);
                }
                catch (ApplicationException)
                {
                    canOpen = false;
                }
                if (canOpen)
                {
                    if (ShutdownActive)
                    {
                        LogInfo?.Invoke($"{context}Couldn't open port {nr}, because application is shutting down.");
                    }
                    else
                    {
                        comIsLocked = LockPort(MaxWaitForCOM, task, threadId, method);

                        if (comIsLocked)
                        {
                            // Close sets Port to null, so each open after a close starts with a
                            // fresh SerialComPort.
                            if (Port == null)
                            {
                                Port = new SerialComPort();
                            }
                            else
                            {
                                if (Port.IsOpen)
                                {
                                    // Compares with the number currently open: the same number
                                    // counts as success without reconfiguring, another number
                                    // throws and is logged by the general catch below.
                                    if (nr == Nr)
                                    {
                                        LogInfo?.Invoke(context + "Port " + Port.PortName + " is already open.");
                                        opened = true;
                                    }
                                    else
                                    {
                                        throw new Exception($"{context}Port {nr} has to be closed before we can open and use it.");
                                    }
                                }
                            }
                            if (!opened)
                            {
                                // Nr and Speed are stored before the speed check, so a later
                                // Open() retries the same values even when this attempt fails.
                                int iSpeed = ToInt(speed);
                                Nr = nr;
                                Speed = speed;
                                // A speed that ToInt maps to 0 leaves the port unopened, which is
                                // reported below as a failed open.
                                if (0 < iSpeed)
                                {
                                    Port.PortName = $"COM{Nr}";
                                    Port.BaudRate = iSpeed;
                                    Port.DataBits = 8;
                                    Port.StopBits = StopBits.One;
                                    Port.Parity = Parity.Even;
                                    Port.Handshake = Handshake.None;
                                    Port.RtsEnable = true;
                                    Port.DtrEnable = true;
                                    Port.ReadTimeout = 3 * 1000;    // Default is 0 ms
                                    // A threshold of 1 raises the data event as soon as a single
                                    // byte is in the input buffer.
                                    Port.ReceivedBytesThreshold = 1;
                                    Port.ReadTimeout = ReadTimeout;
                                    Port.WriteTimeout = WriteTimeout;

                                    // The flag stops a second subscription when an existing port
                                    // object is opened again, which would otherwise run Receive
                                    // twice per event.
                                    if (!Port.DataReceivedAssigned)
                                    {
                                        Port.DataReceived += On_DataReceived;
                                        Port.DataReceivedAssigned = true;

                                        LogReceive?.Invoke(context + ">>> Registered COM data receiving callback <<<");
                                    }
                                    Port.Open();
                                }
                                opened = Port.IsOpen;
                                if (opened)
                                {
                                    // The port only counts as opened once this thread is recorded,
                                    // because Close acts only for threads found in ActiveClients;
                                    // if recording fails the port is closed again.
                                    if (AddActiveClient(method))
                                    {
                                        LogInfo?.Invoke($"{context}Opened {Port.PortName} at {iSpeed} baud.");
                                    }
                                    else
                                    {
                                        opened = false;
                                        Port.Close();
                                    }
                                }
                                else
                                {
                                    LastErrorMessage = $"{context}Failed to open COM port {nr} at {iSpeed} baud.";
                                    LogError?.Invoke(LastErrorMessage, method);
                                }
                            }
                        }
                        else
                        {
                            LogInfo?.Invoke($"{context}Failed to lock mutex for port {nr} within {MaxWaitForCOM} ms.");
                        }
                    }
                }
                else
                {
                    LogError?.Invoke($"Can't open COM port {nr}, because someone is trying to close it.", null);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LastException = ex;
                LastErrorMessage = $"Can not access port {nr} ({Port?.PortName}). Probably it's open in another program.";
                LogInfo?.Invoke(LastErrorMessage, method.Name);
            }
            catch (Exception ex)
            {
                LastException = ex;
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), $"Open COM port {nr}, {speed}");
            }
            finally
            {
                // PortAccess is released before the reader lock, the reverse of the order they
                // were taken.
                if (comIsLocked)
                {
                    ReleaseMutex(PortAccess, "PortAccess", task);
                }
                if (PortCloseMutex.IsReaderLockHeld)
                {
                    // Release lock so other threads are allowed to close port.
                    PortCloseMutex.ReleaseLock();
                    LogReceive?.Invoke($"{context}Released lock and allow other threads to close port {Nr}.");
                }
            }
            // Close runs only after both locks are given back: it needs the writer side of
            // PortCloseMutex, which a thread cannot obtain while it still holds the reader side.
            if (ShutdownActive & opened)
            {
                // Because objects start to be destructed now, we can't keep the port open.
                Close();
                opened = false;
            }
            return opened;
        }

        /// <summary>
        /// Lock-free close: detaches the data handler, discards both buffers, closes the port and
        /// drops the port object. Returns true also when there is no port; an exception is stored
        /// in LastException and gives false. Callers pass their log context as prefix.
        /// </summary>
        protected bool Close(string prefix, string context = "")
        {
            bool result = false;
            try
            {
                if (Port != null)
                {
                    // Detached first so no further data event runs Receive on a port that is being
                    // discarded.
                    Port.DataReceived -= On_DataReceived;
                    LogReceive?.Invoke(prefix + ">>> Unregistered COM data receiving callback <<<", context);

                    // Pending input and output are dropped, so unread bytes are lost unless a
                    // caller drained them into ReceiveBuffer first, as Close(port) does.
                    Port.DiscardInBuffer();
                    Port.DiscardOutBuffer();
                    Port.Close();
                    Port = null;
                }
                result = true;
            }
            catch (Exception ex)
            {
                LastException = ex;
            }
            return result;
        }

        /// <summary>
        /// Closes the port on behalf of the calling thread, which must be listed in ActiveClients;
        /// otherwise nothing changes and the result is false. It takes the writer side of
        /// PortCloseMutex so Open, Send and Receive back off, then PortAccess, and closes only if
        /// this thread is the last active client and at most one thread is listed as waiting in
        /// LockMutex. Pending input is read into ReceiveBuffer first. The thread is removed from
        /// ActiveClients on every way out, so the result tells whether the port was closed, not
        /// whether the thread was unregistered.
        /// </summary>
        protected bool Close(SerialComPort port)
        {
            bool success = false;
            bool canClose = true;
            bool comIsLocked = false;
            string task = $"Close COM port {Nr}";
            var thread = Thread.CurrentThread;
            int threadId = thread.ManagedThreadId;
            MethodBase method = MethodBase.GetCurrentMethod();
            string context = $"[Thread {threadId:D2}] - ({method.Name}) ";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                if (port != null)
                {
                    if (ActiveClients.Contains(thread))
                    {
                        // The writer lock is tried in 10 ms slices; each timeout throws
                        // ApplicationException and adds 10 ms to sum. Outside shutdown the loop
                        // repeats until the lock is granted; during shutdown it stops once sum
                        // exceeds ShutdownTimeout, with the default 3000 ms after 301 slices.
                        int timeout = 10, sum = 0;
                        while (!PortCloseMutex.IsWriterLockHeld)
                        {
                            try
                            {
                                PortCloseMutex.AcquireWriterLock(timeout);
                                sum += timeout;
                                if (ShutdownActive && !PortCloseMutex.IsWriterLockHeld)
                                {
                                    if (ShutdownTimeout < sum)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LastException = ex;
                                sum += timeout;
                                if (ShutdownActive && ShutdownTimeout < sum)
                                {
                                    break;
                                }
                            }
                        }
                        if (PortCloseMutex.IsWriterLockHeld)
                        {
                            // PortAccess is taken after the close lock, as in Open, Send and
                            // Receive, so every path acquires the two in the same order.
                            comIsLocked = LockPort(MaxWaitForCOM, task, threadId, method);
                            if (comIsLocked)
                            {
                                // Another client may have closed the port while this thread
                                // waited; that counts as success.
                                if (!(port?.IsOpen ?? false))
                                {
                                    LogInfo?.Invoke($"{context}Port {Nr} is NULL or has been closed, while waiting for the mutex.");
                                    success = true;
                                }
                                else
                                {
                                    bool writerBlocked = false;
                                    lock (ActiveClients)
                                    {
                                        string name = port.PortName;
                                        // Only the last remaining client closes the port; with
                                        // other clients listed the port stays open and the result
                                        // is false, though this thread is still removed in
                                        // finally.
                                        if (1 == ActiveClients.Count)
                                        {
                                            if (threadId == ActiveClients[0].ManagedThreadId)
                                            {
                                                bool receiveResult = true;
                                                // Remaining input is moved into ReceiveBuffer before
                                                // closing; true tells Receive not to lock PortAccess
                                                // itself because this thread already owns it. The
                                                // loop stops when a read fails or nothing is left.
                                                while (0 < port.BytesToRead && receiveResult)
                                                {
                                                    LogInfo?.Invoke($"{context}We still have {port.BytesToRead} bytes in {port.PortName} read buffer.");
                                                    receiveResult = Receive(true);
                                                }
                                                bool canBeClosed = true;
                                                lock (WaitingForMutex)
                                                {
                                                    // Close() waits for a call to Open() to finish, but Open() also waits
                                                    // for Close() to finish.
                                                    if (1 < WaitingForMutex.Count)
                                                    {
                                                        // With more than one thread listed as waiting, the
                                                        // close is not done inside this lock but handled
                                                        // after it.
                                                        canBeClosed = false;
                                                        writerBlocked = true;
                                                    }
                                                    if (canBeClosed)
                                                    {
                                                        // Close(context) calls the lock-free overload with
                                                        // context as its prefix, so success reflects only
                                                        // that overload's outcome.
                                                        success = Close(context);
                                                        if (success)
                                                        {
                                                            LogInfo?.Invoke($"{context}Closed {name}");
                                                        }
                                                        else
                                                        {
                                                            LogError?.Invoke($"{context}Failed to close port {Nr}: {LastErrorMessage}", null);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The single listed client is another thread, so
                                                // this one does not close; success stays false.
                                                LastErrorMessage = $"Critical error : This thread ({threadId}) should be the only client on port {Nr}, but list contains thread {ActiveClients[0].ManagedThreadId} ({ActiveClients[0].Name}).";
                                                canClose = false;
                                            }
                                        }
                                        else
                                        {
                                            LogInfo?.Invoke($"{context}We don't close " + port.PortName + ", because other threads are still using it.");
                                        }
                                    }
                                    // PortAccess is given back so the queued threads can finish,
                                    // then Close() is called while this thread still holds the
                                    // writer lock, so a nested Close(port) finds it held and skips
                                    // the waiting loop. comIsLocked is cleared when the release
                                    // works, so finally does not release a second time.
                                    if (writerBlocked)
                                    {
                                        // Release Mutex, so Receive() can act on it.
                                        string comment = $"Let thread(s) waiting for the mutex (PortAccess) terminate before closing {port?.PortName}";
                                        string message = $"{context}{comment}.";
                                        LogInfo?.Invoke(message);
                                        comIsLocked = !ReleaseMutex(PortAccess, "PortAccess", message);
                                        canClose = Close();
                                    }
                                }
                            }
                        }
                        else if (ShutdownActive)
                        {
                            // Most probably, someone hasn't released the mutex, so we force closing the port.
                            string message = $"Force closing port {Nr} without waiting for the mutex ({nameof(PortCloseMutex)}).";
                            LastErrorMessage = $"Failed to acquire mutex ({nameof(PortCloseMutex)}).";
                            LogError?.Invoke(context + LastErrorMessage, null);
                            LogInfo?.Invoke($"{context}{message}");
                            // Shutdown path when the writer lock never came: the port is closed
                            // without it.
                            success = Close(context);
                        }
                        // During shutdown a close that did not succeed above is tried once more
                        // without locks.
                        if (!success)
                        {
                            // If someone holds a lock probably mutex wasn't released either.
                            if (ShutdownActive)
                            {
                                success = Close(context);
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LastException = ex;
                LastErrorMessage = $"Can not access port {Nr} ({port?.PortName}). Probably it's open in another program.";
                LogInfo?.Invoke(LastErrorMessage, method.Name);
            }
            catch (Exception ex)
            {
                LastException = ex;
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), task);
            }
            finally
            {
                // Release mirrors acquisition: PortAccess first, then the writer lock, and the
                // thread is unregistered last whatever happened above.
                if (comIsLocked)
                {
                    ReleaseMutex(PortAccess, "PortAccess", task);
                }
                if (PortCloseMutex.IsWriterLockHeld)
                {
                    PortCloseMutex.ReleaseLock();
                    LogReceive?.Invoke($"{context}Released lock and allow other threads to access port {Nr}.");
                }
                // Removing a thread that is no longer listed changes nothing, so this stays
                // harmless when a nested Close() already unregistered it.
                RemoveActiveClient(method, out int count);
            }
            return success;
        }

        /// <summary>
        /// Entry point for closing: a null port counts as closed. Otherwise only a thread that is
        /// an active client proceeds to Close(Port); any other thread gets false and the port is
        /// left alone.
        /// </summary>
        internal bool Close()
        {
            bool success = false;
            string task = $"Close COM port {Nr}";

            try
            {
                LastErrorMessage = "";
                LastException = null;
                var thread = Thread.CurrentThread;
                int threadId = thread.ManagedThreadId;
                var method = MethodBase.GetCurrentMethod();
                string context = $"[Thread {threadId:D2}] - ({method.Name}) ";

                if (Port == null)
                {
                    LogInfo?.Invoke($"{context}Port {Nr} is NULL, so we don't need to close it.");
                    success = true;
                }
                else
                {
                    if (ActiveClients?.Contains(thread) ?? false)
                    {
                        success = Close(Port);
                    }
                    else
                    {
                        LogInfo?.Invoke($"{context}Thread {threadId} is no active client on port {Nr}, so there is no need to close it.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), task);
            }
            return success;
        }

        /// <summary>
        /// Writes data to the port and stores signalResponse for the receiving side. It needs the
        /// reader side of PortCloseMutex within 1 ms and PortAccess within MaxWaitForCOM, opens the
        /// port with the stored settings if it is closed, and returns false when any step fails or
        /// shutdown is active. An empty array writes nothing and still returns true once the locks
        /// and port are in place.
        /// </summary>
        internal bool Send(byte[] data, EventWaitHandle signalResponse)
        {
            bool success = false;
            int i = 0;
            bool portHasBeenLocked = false;
            string task = "";
            MethodBase method = null;
            int threadId = -1;
            string context = "";
            try
            {
                LastException = null;
                LastErrorMessage = "";

                task = $"Send data using COM port {Nr}";
                // Frame 0 of a fresh stack trace is this method, giving its MethodBase for the log
                // context.
                method = new StackTrace().GetFrame(0).GetMethod();
                threadId = Thread.CurrentThread.ManagedThreadId;
                context = $"[Thread {threadId:D2}] - ({method.Name}) ";

                try
                {
                    PortCloseMutex.AcquireReaderLock(1);
                }
                catch (ApplicationException)
                {
                    LogInfo?.Invoke(context + "- Can't send data, because another thread is about closing the port right now.", method.Name);
                }
                // Without the reader lock nothing is sent and the result stays false.
                if (PortCloseMutex.IsReaderLockHeld)
                {
                    // Prevent other threads from closing port, until we are done here.
                    LogReceive?.Invoke($"{context}Holding lock to prevent other threads to close port {Nr}.");

                    portHasBeenLocked = LockPort(MaxWaitForCOM, task, threadId, method);
                    if (portHasBeenLocked && !ShutdownActive)
                    {
                        // Open() runs while this thread owns PortAccess; the mutex is re-entrant,
                        // so Open's own lock succeeds at once and its release leaves Send's
                        // ownership in place.
                        if (Port?.IsOpen == true || Open())
                        {
                            while (i < data.Length)
                            {
                                // Data goes out in pieces no larger than the port's write buffer;
                                // for example 5000 bytes with a 2048-byte buffer are written as
                                // 2048, 2048 and 904.
                                int sendCount = Math.Min(Port.WriteBufferSize, data.Length - i);
                                // Assigned before each write so the Receive run triggered by the
                                // reply sets this handle.
                                SignalResponse = signalResponse;
                                Port.Write(data, i, sendCount);
                                LogInfo?.Invoke($"{context}Written {sendCount} byte{(1 != sendCount ? "s" : "")} to {Port.PortName} : [{Communication.ToHex(data, i, sendCount)}]", "");
                                i += sendCount;
                            }
                            success = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
                LastErrorMessage = "Exception caught while writing to COM port";
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), task);
                LastErrorMessage += $", message = '{ex.Message}'.";
            }
            finally
            {
                if (portHasBeenLocked)
                {
                    ReleaseMutex(PortAccess, "PortAccess", task);
                }
                if (PortCloseMutex.IsReaderLockHeld)
                {
                    // Release lock so other threads are allowed to close port.
                    PortCloseMutex.ReleaseLock();
                    LogReceive?.Invoke($"{context}Released lock and allow other threads to close port {Nr}.");
                }
            }
            return success;
        }

        /// <summary>
        /// Reads the bytes waiting on the port into ReceiveBuffer and returns true if at least one
        /// byte was read. It runs from the data event or, with mutexAlreadyAcquired set, from Close
        /// while that thread owns PortAccess. Reading goes on while bytes are pending and the
        /// telegram is unknown or incomplete, then keeps polling every SleepBeforeReadAgain ms
        /// until the telegram is complete or ReceiveTimeout ms pass without new bytes.
        /// SignalResponse is set on every exit.
        /// </summary>
        protected bool Receive(bool mutexAlreadyAcquired = false)
        {
            bool success = false;
            bool comIsLocked = false;
            MethodBase method = null;
            int threadId;
            string context = "";
            string task = "";

            try
            {
                LastException = null;
                LastErrorMessage = "";

                method = new StackTrace().GetFrame(0).GetMethod();
                threadId = Thread.CurrentThread.ManagedThreadId;
                context = $"[Thread {threadId:D2}] - ({method.Name}) ";
                task = $"Read data from COM port";
                LogReceive?.Invoke($"<data event>\n{context}Thread entered: data event on port {Nr}.");

                // As in Open and Send, a 1 ms try: if a Close holds the writer lock, this run ends
                // and the bytes stay in the port.
                try
                {
                    PortCloseMutex.AcquireReaderLock(1);
                }
                catch (ApplicationException)
                {
                }

                if (PortCloseMutex.IsReaderLockHeld)
                {
                    // Prevent other threads from closing port, until we are done here.
                    LogReceive?.Invoke($"{context}Hold lock to prevent other threads from closing port {Nr}.");

                    if (mutexAlreadyAcquired)
                    {
                        LogReceive?.Invoke($"{context}Don't acquire mutex, because that has been done already.");
                    }
                    else
                    {
                        comIsLocked = LockPort(MaxWaitForCOM, task, threadId, method);
                    }

                    if (comIsLocked || mutexAlreadyAcquired)
                    {
                        if ((Port != null) && (0 < Port.BytesToRead))
                        {
                            // Chunk buffer of at most 256 bytes; each Read fills it and the bytes
                            // are then moved into ReceiveBuffer.
                            byte[] receivedData = new byte[Math.Min(256, Port.ReadBufferSize)];
                            // oldCount marks where this run's bytes start in the queue; received
                            // is measured from it.
                            int oldCount = ReceiveBuffer?.Count ?? 0;
                            int receiveTime = 0;
                            int received = 0;
                            int sleep = SleepBeforeReadAgain;
                            int telegramLength = -1;
                            int bytesStillToRead = Port.BytesToRead;

                            do
                            {
                                // Once the telegram length is known only the missing bytes are
                                // requested: with a length of 10 and 6 received, at most 4 are
                                // read next. Each read is also capped by the pending count and the
                                // chunk size.
                                int toRead = 0 < telegramLength // -1 is default value.
                                    ? telegramLength - received
                                    : receivedData.Length;
                                received = Port.Read(receivedData, 0, Math.Min(bytesStillToRead, Math.Min(receivedData.Length, toRead)));
                                if (0 < received)
                                {
                                    // On WIN32 Port.Read seems to empty the complete receive buffer,
                                    // to give it back to the system. However, we fill our own queue.
                                    if (ReceiveBuffer == null)
                                    {
                                        ReceiveBuffer = new System.Collections.Generic.Queue<byte>();
                                    }
                                    for (int i = 0; i < received; i++)
                                    {
                                        ReceiveBuffer.Enqueue(receivedData[i]);
                                    }
                                    success = true;
                                    receiveTime = 0;
                                    LogReceive?.Invoke($"{context}Read {received}/{bytesStillToRead} byte{(1 != received ? "s" : "")} from {Port.PortName} : [{Communication.ToHex(receivedData, 0, received)}]");
                                    // The length is asked for after each successful read until the
                                    // handler returns 0 or more; it gets the whole queue and
                                    // oldCount, so it can find the start of this run's data.
                                    if (telegramLength < 0 && GetTelegramLength != null)
                                    {
                                        telegramLength = GetTelegramLength(ReceiveBuffer.ToArray(), oldCount);
                                        LogReceive?.Invoke($"{context}Telegram length is {telegramLength} byte{(1 != telegramLength ? "s" : "")}.");
                                    }
                                }
                                else
                                {
                                    // Nothing available: sleep and count the idle time.
                                    // receiveTime is reset by every successful read, so it
                                    // measures silence, not total time.
                                    LogReceive?.Invoke($"{context}Currently no data to read -> sleep {sleep} ms ({receiveTime}/{ReceiveTimeout} ms), then retry.");
                                    receiveTime += sleep;
                                    Thread.Sleep(sleep);
                                }
                                // Since the data event handler can get new data meanwhile.
                                received = (ReceiveBuffer?.Count ?? 0) - oldCount;
                                bytesStillToRead = Port.BytesToRead;
                            } while (!ShutdownActive && ((0 < bytesStillToRead && (telegramLength <= 0 || received < telegramLength)) || ((received < telegramLength || telegramLength < 0) && receiveTime < ReceiveTimeout)));

                            // A run without a positive length always counts as complete; an
                            // incomplete telegram is only logged and stored in LastErrorMessage,
                            // and the return value still reports whether bytes were read.
                            bool complete = true;
                            string message = context;
                            if (0 < telegramLength)
                            {
                                complete = telegramLength <= received;
                                if (complete)
                                {
                                    message += "Finished reading.";
                                    message += $" Received {received} byte{(1 != received ? "s" : "")}.";
                                }
                                else
                                {
                                    message += $"Telegram is incomplete, although waited for {receiveTime}ms.";
                                    message += $" Received {received}/{telegramLength} byte{(1 != telegramLength ? "s" : "")}.";
                                }
                            }
                            else
                            {
                                message += "Finished reading.";
                                message += $" Received {received} byte{(1 != received ? "s" : "")}.";
                            }
                            if (complete)
                            {
                                LogInfo?.Invoke(message, "");
                            }
                            else
                            {
                                LastErrorMessage = message;
                                LogInfo?.Invoke(LastErrorMessage);
                            }
                        }
                        else
                        {
                            if (Port == null)
                            {
                                LastErrorMessage = $"{context}Received data on COM{Nr}, but SerialPort object is NULL now, so we can't read it.";
                                LogInfo?.Invoke(LastErrorMessage);
                            }
                            else
                            {
                                LogReceive?.Invoke($"{context}No data to read on COM{Nr}");
                            }
                        }
                    }
                    else
                    {
                        LastErrorMessage = context + "Can't access port " + Port.PortName + " exclusively (failed to acquire mutex).";
                        LogInfo?.Invoke(LastErrorMessage, method.Name);
                    }
                }
                else
                {
                    LogReceive?.Invoke($"{context}Leaving receiving callback, because another thread wants to close port {Nr}.");
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
                LastErrorMessage = $"Exception '{ex.GetType()}' caught while reading from COM port {Nr}";
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), task);
                LastErrorMessage += $", message = '{ex.Message}'.";
            }
            finally
            {
                if (comIsLocked)
                {
                    ReleaseMutex(PortAccess, "PortAccess", task);
                }
                if (PortCloseMutex.IsReaderLockHeld)
                {
                    // Release lock so other threads are allowed to close port.
                    PortCloseMutex.ReleaseLock();
                    LogReceive?.Invoke($"{context}Released lock and allow other threads to close port {Nr}.");
                }
                // Set on every exit, including lock failures and empty reads, so a thread waiting
                // on it after Send is woken even when nothing usable arrived.
                if (SignalResponse != null)
                {
                    SignalResponse.Set();
                }
            }
            LogReceive?.Invoke(context + "Thread leaves now.");
            return success;
        }

        /// <summary>
        /// Removes and discards count bytes from the front of ReceiveBuffer while holding
        /// PortAccess. Returns false without removing anything when count is negative, larger than
        /// the queued count, or the queue was never created; 0 removes nothing and returns true
        /// once the queue exists.
        /// </summary>
        internal bool TakeFromBuffer(int count)
        {
            bool success = false;
            bool portHasBeenLocked = false;
            string task = "";
            MethodBase method = null;
            int threadId = -1;
            string context = "";
            try
            {
                LastException = null;
                LastErrorMessage = "";

                task = $"Take {count} byte{(1 != count ? "s" : "")} out of receive buffer";
                method = new StackTrace().GetFrame(0).GetMethod();
                threadId = Thread.CurrentThread.ManagedThreadId;
                context = $"[Thread {threadId:D2}] - ({method.Name}) ";

                LogReceive?.Invoke($"{context}Holding lock to prevent other threads to close port {Nr}.");

                portHasBeenLocked = LockMutex(PortAccess, MaxWaitForCOM, "PortAccess", task);
                if (portHasBeenLocked)
                {
                    // ReceiveBuffer?.Count is null while the queue does not exist, and a
                    // comparison with null is false, so that case fails the check.
                    if (0 <= count && count <= ReceiveBuffer?.Count)
                    {
                        byte[] receivedData = new byte[count];
                        for (int i = 0; i < count; i++)
                        {
                            receivedData[i] = ReceiveBuffer.Dequeue();
                        }
                        LogReceive?.Invoke($"{context}Removed [{Communication.ToHex(receivedData)}] from internal queue.");
                        success = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastException = ex;
                LastErrorMessage = "Exception caught while reading from COM port";
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), task);
                LastErrorMessage += $", message = '{ex.Message}'.";
            }
            finally
            {
                if (portHasBeenLocked)
                {
                    ReleaseMutex(PortAccess, "PortAccess", task);
                }
            }
            return success;
        }

        /// <summary>
        /// Returns a copy of all queued bytes without removing them, waiting about maxWait ms for
        /// the first byte; null means nothing arrived in time. It polls every SleepBeforeReadAgain
        /// ms and holds PortAccess only for the copy, so Receive can keep filling the queue between
        /// polls. With maxWait 0 and an empty queue it sleeps once (14 ms by default) and returns
        /// null; with 100 it checks 8 times and stops when waited reaches 112.
        /// </summary>
        internal byte[] GetReceiveBuffer(int maxWait = 0)
        {
            byte[] result = null;
            bool comIsLocked = false;
            bool loop = true;
            int waited = 0;
            string task = "";
            MethodBase method = null;
            int threadId = -1;
            string context = "";
            try
            {
                LastException = null;
                LastErrorMessage = "";

                task = $"Make copy of receive buffer";
                method = new StackTrace().GetFrame(0).GetMethod();
                threadId = Thread.CurrentThread.ManagedThreadId;
                context = $"[Thread {threadId:D2}] - ({method.Name}) ";

                while (loop)
                {
                    int sleepMs = 0;
                    // Check buffer before we lock port, so we don't block while no data are available.
                    if (0 < ReceiveBuffer?.Count)
                    {
                        LogReceive?.Invoke($"{context}Holding lock to prevent other threads to close port {Nr}.");

                        comIsLocked = LockPort(MaxWaitForCOM, task, threadId, method);
                        if (comIsLocked)
                        {
                            // Check buffer a second time, since it could have been emptied, before we locked port.
                            if (0 < ReceiveBuffer?.Count)
                            {
                                result = ReceiveBuffer.ToArray();
                                LogReceive?.Invoke($"{context}Input buffer contains {result?.Length} bytes.");
                            }
                            else
                            {
                                // The queue was emptied between the unlocked check and the lock,
                                // for example by TakeFromBuffer; wait again unless the time is
                                // used up.
                                if (waited < maxWait)
                                {
                                    LogReceive?.Invoke($"{context}Input buffer is empty, sleeping {SleepBeforeReadAgain} ms.");
                                    sleepMs = SleepBeforeReadAgain;
                                    waited += sleepMs;
                                }
                                else
                                {
                                    LogReceive?.Invoke($"{context}No answer - input buffer is still empty, after waiting for {waited} ms.");
                                    loop = false;
                                }
                            }
                            // PortAccess is given back every round before any sleep, and a failed
                            // release ends the loop; comIsLocked is cleared so finally does not
                            // release again.
                            loop = loop && ReleaseMutex(PortAccess, "PortAccess", task);
                            comIsLocked = false;
                        }
                    }
                    else
                    {
                        sleepMs = SleepBeforeReadAgain;
                        waited += sleepMs;
                    }
                    if (0 < sleepMs)
                    {
                        Thread.Sleep(sleepMs);
                    }
                    // Stop once a copy exists or the accumulated wait exceeds maxWait.
                    loop = loop && (null == result && ! (waited > maxWait));
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
                LastErrorMessage = "Exception caught while copying receive buffer to array";
                LogException?.Invoke(ex, MethodInfo.GetCurrentMethod(), task);
                LastErrorMessage += $", message = '{ex.Message}'.";
            }
            finally
            {
                if (comIsLocked)
                {
                    ReleaseMutex(PortAccess, "PortAccess", task);
                }
            }
            return result;
        }
        #endregion // Events, Methods

        #region Global state
        /// <summary>
        /// Once set, LockMutex reports failure, Receive loops and the data handler stop, Open
        /// closes a port it has just opened, and Close stops waiting for its lock after
        /// ShutdownTimeout.
        /// </summary>
        internal static bool ShutdownActive { get; set; } = false;
        /// <summary>
        /// Milliseconds Close keeps retrying the writer lock once shutdown is active.
        /// </summary>
        internal static int ShutdownTimeout { get; set; } = 3000;

        /// <summary>
        /// Threads that opened the port through any instance; Close only acts for listed threads
        /// and only closes when one remains. The list also serves as the lock object for that
        /// check.
        /// </summary>
        internal static List<Thread> ActiveClients { get; private set; } = new List<Thread>();
        /// <summary>
        /// Managed ids of threads currently waiting inside LockMutex; Close holds back its close
        /// when more than one is listed.
        /// </summary>
        internal static List<int> WaitingForMutex { get; private set; } = new List<int>();
        /// <summary>
        /// One mutex for all instances, guarding the port object and ReceiveBuffer; an unnamed
        /// Mutex is local to this process.
        /// </summary>
        internal static Mutex PortAccess { get; private set; } = new Mutex();
        /// <summary>
        /// Open, Send and Receive take the reader side with a 1 ms timeout and back off if they
        /// cannot; Close takes the writer side, so it waits for running readers and keeps new ones
        /// out.
        /// </summary>
        static ReaderWriterLock PortCloseMutex { get; set; } = new ReaderWriterLock();
        #endregion // Global state

        /// <summary>
        /// False when no port object exists.
        /// </summary>
        internal bool IsOpen => Port?.IsOpen ?? false;
        internal SerialComPort Port { get; private set; }
        /// <summary>
        /// COM number of the last Open(nr, speed) call; Open() reuses it and the log messages show
        /// it.
        /// </summary>
        internal byte Nr { get; private set; }
        internal EnumBaudrates Speed { get; private set; }
        [XmlIgnore]
        public string LastErrorMessage { get; protected set; } = "";
        [XmlIgnore]
        public Exception LastException { get; protected set; } = null;
        /// <summary>
        /// -1 means LockMutex waits without limit; GetDebugInfo shows it as infinite.
        /// </summary>
        internal int MaxWaitForCOM { get; set; } = -1; // ms
        /// <summary>
        /// Applied to the port by Open, so a change takes effect on the next open.
        /// </summary>
        internal int ReadTimeout { get; set; } = 100; // ms
        internal int WriteTimeout { get; set; } = 100; // ms
        /// <summary>
        /// Poll interval in milliseconds for Receive and GetReceiveBuffer.
        /// </summary>
        internal int SleepBeforeReadAgain { get; set; } = 14; // ms
        /// <summary>
        /// Idle time in milliseconds after which Receive stops waiting for missing telegram bytes.
        /// </summary>
        internal int ReceiveTimeout { get; set; } = READ_TIMEOUT;
        /// <summary>
        /// Created on the first byte read and null until then; Receive appends, TakeFromBuffer
        /// removes from the front and GetReceiveBuffer copies.
        /// </summary>
        internal System.Collections.Generic.Queue<byte> ReceiveBuffer { get; private set; }

        /// <summary>
        /// Layout of the settable-baud mask: each property is one bit at the position given in its
        /// attribute, with the matching hex mask beside it.
        /// </summary>
        [BitField.BitFieldNumberOfBits(28)]
        private struct CommPropBitField : BitField.IBitField
        {
            [BitField.BitFieldInfo(0, 1 /*0x00000001*/)]
            public bool BAUD_075 { get; set; }
            [BitField.BitFieldInfo(1, 1 /*0x00000002*/)]
            public bool BAUD_110 { get; set; }
            [BitField.BitFieldInfo(2, 1 /*0x00000004*/)]
            public bool BAUD_134_5 { get; set; }
            [BitField.BitFieldInfo(3, 1 /*0x00000008*/)]
            public bool BAUD_150 { get; set; }
            [BitField.BitFieldInfo(4, 1 /*0x00000010*/)]
            public bool BAUD_300 { get; set; }
            [BitField.BitFieldInfo(5, 1 /*0x00000020*/)]
            public bool BAUD_600 { get; set; }
            [BitField.BitFieldInfo(6, 1 /*0x00000040*/)]
            public bool BAUD_1200 { get; set; }
            [BitField.BitFieldInfo(7, 1 /*0x00000080*/)]
            public bool BAUD_1800 { get; set; }
            [BitField.BitFieldInfo(8, 1 /*0x00000100*/)]
            public bool BAUD_2400 { get; set; }
            [BitField.BitFieldInfo(9, 1 /*0x00000200*/)]
            public bool BAUD_4800 { get; set; }
            [BitField.BitFieldInfo(10, 1 /*0x00000400*/)]
            public bool BAUD_7200 { get; set; }
            [BitField.BitFieldInfo(11, 1 /*0x00000800*/)]
            public bool BAUD_9600 { get; set; }
            [BitField.BitFieldInfo(12, 1 /*0x00001000*/)]
            public bool BAUD_14400 { get; set; }
            [BitField.BitFieldInfo(13, 1 /*0x00002000*/)]
            public bool BAUD_19200 { get; set; }
            [BitField.BitFieldInfo(14, 1 /*0x00004000*/)]
            public bool BAUD_38400 { get; set; }
            [BitField.BitFieldInfo(15, 1 /*0x00008000*/)]
            public bool BAUD_56K { get; set; }
            /// <summary>
            /// Bits 16 to 18 run 128K, 115200, 57600, the reverse of the enum order, and the
            /// user-defined flag sits apart at bit 28.
            /// </summary>
            [BitField.BitFieldInfo(16, 1 /*0x00010000*/)]
            public bool BAUD_128K { get; set; }
            [BitField.BitFieldInfo(17, 1 /*0x00020000*/)]
            public bool BAUD_115200 { get; set; }
            [BitField.BitFieldInfo(18, 1 /*0x00040000*/)]
            public bool BAUD_57600 { get; set; }
            [BitField.BitFieldInfo(28, 1 /*0x10000000*/)]
            public bool BAUD_USER { get; set; }
        };
    }
}
