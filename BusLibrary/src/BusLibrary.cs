/*
 * Wraps System.Threading.Mutex locking and releasing with logging through optional delegates, and
 * tracks which managed threads are currently waiting on a mutex. LockMutex adds the calling thread
 * to the shared WaitingForMutex list through UpdateWaitingForMutex, waits on the mutex, removes
 * the thread again, and logs the outcome using the MutexOperationIndex counter it shares with
 * ReleaseMutex. If the static ShutdownActive flag is set after the wait, LockMutex calls
 * ReleaseMutex and returns false. Exceptions are caught and passed to LogStaticException instead
 * of being rethrown, so callers learn of failure only from the returned bool.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;

namespace BusLibrary
{
    class Concurrency
    {
        /// <summary>
        /// The static methods log only through these static delegates; each call uses ?.Invoke, so
        /// a null delegate turns that kind of logging off.
        /// </summary>
        public static BaseLibrary.LogDelegates.Information LogInformation { get; set; }
        public static BaseLibrary.LogDelegates.Information LogMutex { get; set; }
        public static BaseLibrary.LogDelegates.Error LogStaticError { get; set; }
        public static BaseLibrary.LogDelegates.Exception LogStaticException { get; set; }

        public BaseLibrary.LogDelegates.Information LogInfo { get; set; }

        public BaseLibrary.LogDelegates.Error LogError { get; set; }

        public BaseLibrary.LogDelegates.Exception LogException { get; set; }

        public BaseLibrary.LogDelegates.Text LogText { get; set; }

        public BaseLibrary.LogDelegates.Binary LogData { get; set; }

        public BaseLibrary.LogDelegates.Information LogConcurrency { get; set; }
        public BaseLibrary.LogDelegates.Information LogReceive { get; set; }

        // Global lock to shut down Send and Receive data threads, if one fails.
        public static bool ShutdownActive { get; set; } = false;

        /// <summary>
        /// Numbers every lock and release log entry. It is read before being incremented, so the
        /// first entry shows #0.
        /// </summary>
        internal static uint MutexOperationIndex     { get; private set; }
        /// <summary>
        /// Holds the managed thread IDs of threads currently inside LockMutex's wait, whichever
        /// mutex they wait on. It is also the object UpdateWaitingForMutex locks on, so every
        /// change to it is serialized.
        /// </summary>
        internal static List<int> WaitingForMutex    { get; private set; } = new List<int>();

        public static string       LastErrorMessageStatic { get; protected set; } = "";
        public static Exception    LastExceptionStatic    { get; protected set; } = null;

        /////////////////////////////////////////////////////////////////////////////
        internal static bool LockMutex(Mutex mutex, int millisecondsTimeout, string mutexName, MethodBase method, string comment)
        {
            bool haveMutex = false;
            string logText = "";
            Thread thread  = null;

            // Prepare for mutex information
            try
            {
                thread = Thread.CurrentThread;

                int threadID = thread.ManagedThreadId;

                if (null == method)
                {
                    // Fall back to the current method
                    method = MethodBase.GetCurrentMethod();
                }

                logText = string.Format("[Thread {0:D2}] ", threadID);

                // If the thread is already listed or the mutex is null, the wait is skipped and
                // haveMutex stays false.
                bool mutexOK = UpdateWaitingForMutex(true, mutex, threadID, method, mutexName);

                if (mutexOK)
                {
                    try
                    {
                        // A negative timeout such as -1 waits indefinitely; when the timeout runs
                        // out, WaitOne returns false.
                        haveMutex = mutex?.WaitOne(millisecondsTimeout) ?? false;
                    }
                    catch (AbandonedMutexException)
                    {
                        // The wait still acquired the mutex, left behind by a thread that exited holding it.
                        haveMutex = true;
                    }

                    // The thread leaves the waiting list whether or not the wait succeeded.
                    mutexOK = UpdateWaitingForMutex(false, mutex, threadID, method, mutexName);
                }

                // Builds a prefix such as "[Thread 05] - (Lock Mutex, #12, Send) comment -> ",
                // which both log lines below extend.
                logText = string.Format("{0}- (Lock Mutex, #{1}, {2}) {3} -> ", logText, MutexOperationIndex++, method.Name, comment);

                LogMutex?.Invoke(logText + (haveMutex ? "OK, locked" : "Error: failed to lock") + " mutex '" + mutexName + "'.", null, method, Thread.CurrentThread);

                // Timeout text example: -1 gives "infinite" and 500 gives "500 ms".
                if (!haveMutex) LogMutex?.Invoke(logText +  "Failed to lock mutex '" + mutexName + "', waiting " + ((millisecondsTimeout < 0) ? "infinite" : string.Format("{0} ms", millisecondsTimeout)) + ".", null, method, Thread.CurrentThread);

                // See if the shutdown flag is set, and if it is then release the mutex and return
                if (ShutdownActive)
                {
                    // Release the mutex again, it will close this thread
                    ReleaseMutex(mutex, mutexName, method, "Shutdown requested by flag 'ShutdownActive'.");

                    // And returned 'didn't lock mutex'
                    haveMutex = false;
                }
            }
            catch (Exception ex)
            {
                // haveMutex keeps the value it had before the exception, so an exception thrown
                // after a successful wait still returns true.
                logText = logText + "Exception caught while locking mutex '" + mutexName + "'.";

                LogStaticException?.Invoke(ex, method, thread, logText);
            }

            return haveMutex;
        }

        /////////////////////////////////////////////////////////////////////////////
        internal static bool ReleaseMutex(Mutex mutex, string mutexName, MethodBase method, string comment)
        {
            bool released = false;
            string logText = "";
            Thread thread  = null;

            // Prepare for mutex informaton
            try
            {
                thread = Thread.CurrentThread;

                int threadID = thread.ManagedThreadId;

                if (null == method)
                {
                    // Fall back to the current method
                    method = MethodBase.GetCurrentMethod();
                }

                logText = string.Format("[Thread {0:D2}] ", threadID);


                // A null mutex is logged as an error without using up an operation index.
                if (mutex is null)
                {
                    LogStaticError?.Invoke(logText + "Error: failed to release mutex '" + mutexName + "', because it is NULL.", method, thread);
                }
                else
                {
                    logText = string.Format("{0}- (Free Mutex, #{1}, {2}) {3} -> ", logText, MutexOperationIndex++, method.Name, comment);

                    // Release the mutex
                    mutex.ReleaseMutex();

                    // Set only after ReleaseMutex returns. If the calling thread does not own the
                    // mutex, Mutex.ReleaseMutex throws ApplicationException, which the catch below
                    // logs, and the method returns false.
                    released = true;

                    LogMutex?.Invoke(logText + "Ok, released mutex '" + mutexName + "'.", null, method, thread);
                }
            }
            catch (Exception ex)
            {
                logText = logText + "Exception caught while unlocking mutex '" + mutexName + "'.";

                LogStaticException?.Invoke(ex, method, thread, logText);
            }

            return released;
        }

        /////////////////////////////////////////////////////////////////////////////
        internal static bool UpdateWaitingForMutex(bool addToList, Mutex mutex, int threadId, MethodBase method, string mutexName)
        {
            bool success = false;
            Thread thread = Thread.CurrentThread;

            lock (WaitingForMutex)
            {
                // The last term requires that adding finds the thread absent and removing finds it
                // present. Example: adding thread 7 while it is unlisted gives true != false, so
                // the check succeeds.
                success = (0 <= threadId) && (null != mutex) && (null != WaitingForMutex) && (addToList != WaitingForMutex.Contains(threadId));

                if (success)
                {
                    if (addToList)
                        WaitingForMutex.Add(threadId);
                    else
                        WaitingForMutex.Remove(threadId);
                }
                else
                {
                    string threadIdText = string.Format("[Thread {0:D2}] ", threadId);

                    if (string.IsNullOrEmpty(mutexName))
                    {
                        // When no name was passed, the mutex's ToString result is used in the
                        // messages instead.
                        mutexName = ((mutex is null) ? "{no name}" : mutex.ToString());
                    }

                    // The branches are checked in this order, so each failure logs one message.
                    // The final branch covers the membership mismatch from the last term of the
                    // check above.
                    if (threadId < 0)
                    {
                        LogStaticError?.Invoke(string.Format("{0}Invalid thread ID ({1}) while acting on mutex '{2}'.", threadIdText, threadId, mutexName), method, thread);
                    }
                    else if (null == WaitingForMutex)
                    {
                        LogStaticError?.Invoke(threadIdText + "List of waiting threads is NULL, while acting on mutex '" + mutexName + "'.", method, thread);
                    }
                    else if (mutex is null)
                    {
                        LogStaticError?.Invoke(threadIdText + "Mutex ('" + mutexName + "') is NULL, so we can't continue.", method, thread);
                    }
                    else
                    {
                        LogStaticError?.Invoke(threadIdText + "Precondition failed: this thread is already listed as waiting to " + ((addToList) ? "" : "un") + "lock mutex '" + mutexName + "'.", method, thread);
                    }
                }
            }

            return success;
        }
    }
}
