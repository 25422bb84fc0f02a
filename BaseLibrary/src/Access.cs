/*
 * Wraps a System.Threading.Mutex, optionally named, with a timed acquire and a release that also
 * track which thread holds it. Nested acquires by the holder succeed without waiting again, and
 * releases by any other thread are refused. WaitOne and ReleaseMutex share the Owner field,
 * guarded by the Lock object. Each call resets LastErrorMessage and LastException, catches
 * exceptions raised inside it, and reports them through those properties and the optional log
 * delegates. Callers are expected to pair each successful WaitOne with a ReleaseMutex on the same
 * thread.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace BaseLibrary
{
    //!  The Access class that acts as a way to access limited resource.
    public class Access
    {
        #region Properties

        //! Verbose Log Text delegate
        public LogDelegates.Text LogText { get; set; } = null;

        //! Log Error delegate
        public LogDelegates.Error LogError { get; set; } = null;

        //! Log Exception delegate
        public LogDelegates.Exception LogException { get; set; } = null;

        //! Last Access Error Message - static version
        public static string LastErrorStatic { get; protected set; } = null;

        //! Last Exception that occurred - static version
        public static Exception LastExceptionStatic { get; protected set; } = null;

        //! Last Access Message - static version
        public static string LastMessageStatic { get; protected set; } = null;

        //! Last Access Error Message - fixed version
        public string LastErrorMessage { get; protected set; } = null;

        //! Last Exception that occurred - fixed version
        public Exception LastException { get; protected set; } = null;

        //! Last Access Message - fixed version
        public string LastMessage { get; protected set; } = null;

        //! The current owner (thread) of the mutex
        public Thread Owner { get; protected set; } = null;

        //! The original encapsulated mutex
        protected Mutex OriginalMutex { get; set; }

        //! The name of the mutex
        protected string Name { get; set; }

        //! A default lock object
        protected readonly object Lock = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unnamed mutex that the caller does not own and that is private to this
        /// instance.
        /// </summary>
        public Access() : this(false, null) { }

        public Access(string name) : this(false, name) { }

        /// <summary>
        /// With a name, the mutex is an operating-system mutex shared by every instance and process
        /// that opens that name; with null it is local. initiallyOwned gives the calling thread the
        /// mutex itself but leaves Owner null, so the instance records no holder until WaitOne
        /// runs.
        /// </summary>
        public Access(bool initiallyOwned, string name)
        {
            OriginalMutex = new Mutex(initiallyOwned, name);
            Name = name;
        }

        #endregion

        /// <summary>
        /// Tries to take the mutex within milliseconds (Timeout.Infinite, -1, waits forever; 0 only
        /// tests) and returns whether the caller now holds it. With no owner recorded, the wait
        /// runs inside Lock. With another thread recorded, the wait runs after Lock is left, so
        /// that thread can still take Lock in ReleaseMutex.
        /// </summary>
        public bool WaitOne(int milliseconds, bool verbose = true)
        {
            bool ack = false;
            LastErrorMessage = "";
            LastException = null;
            if (OriginalMutex == null)
            {
                LastErrorMessage = "OriginalMutex is NULL.";
                LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod(), Thread.CurrentThread);
            }
            else
            {
                try
                {
                    bool goahead = true;
                    string from = "mutex '" + Name + "'";
                    string me = $"'{Thread.CurrentThread.Name}' ({Thread.CurrentThread.ManagedThreadId})";

                    lock (Lock)
                    {
                        if (Owner == null)
                        {
                            // Example: with no owner and the mutex free, this returns at once and
                            // the thread is recorded. If the mutex is held elsewhere and 500 ms
                            // pass, goahead skips the second wait below, so the call returns false
                            // after a single 500 ms wait.
                            if (OriginalMutex.WaitOne(milliseconds))
                            {
                                Owner = Thread.CurrentThread;
                                ack = true;
                                if (verbose) LogText?.Invoke($"{me}: Locked {from}", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                            }
                            else
                            {
                                if (verbose) LogText?.Invoke($"{me}: Timeout for {from} ({nameof(OriginalMutex)}) after {milliseconds} milliseconds", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                                goahead = false;
                            }
                        }
                        else
                        {
                            string owner = $"'{Owner?.Name}' ({Owner?.ManagedThreadId})";
                            // A repeated call by the holder succeeds without waiting on the mutex
                            // again, so the mutex count stays at one and a single ReleaseMutex
                            // frees it.
                            if (Owner == Thread.CurrentThread)
                            {
                                if (verbose) LogText?.Invoke($"{me}: {from} is already owned by current thread {owner}", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                                ack = true;
                            }
                            else
                            {
                                if (verbose) LogText?.Invoke($"{me}: {from} is already owned by thread {owner}, therefore we'll have to wait", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                            }
                        }
                    }

                    // Reached only when another thread was recorded as owner; after a timeout
                    // above, goahead is false.
                    if (!ack && goahead)
                    {
                        ack = OriginalMutex.WaitOne(milliseconds);
                        if (ack)
                        {
                            if (verbose) LogText?.Invoke($"{me}: Locked {from}", MethodBase.GetCurrentMethod(), Thread.CurrentThread);

                            lock (Lock)
                            {
                                // The previous holder clears Owner in ReleaseMutex before
                                // releasing, so after a successful wait Owner is expected to be
                                // null here.
                                if (Owner == null)
                                {
                                    Owner = Thread.CurrentThread;
                                }
                                else
                                {
                                    string owner = $"'{Owner?.Name}' ({Owner?.ManagedThreadId})";
                                    throw new Exception($"{me}: {from} has been locked, but has not been released by thread {owner}");
                                }
                            }
                        }
                        else
                        {
                            if (verbose) LogText?.Invoke($"{me}: Timeout for {from} ({nameof(OriginalMutex)}) after {milliseconds} milliseconds", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                            goahead = false;
                        }
                    }
                }
                catch (AbandonedMutexException ex)
                {
                    // The wait still succeeded: this thread now owns the mutex.
                    LastException = ex;
                    LogException?.Invoke(ex, MethodBase.GetCurrentMethod(), Thread.CurrentThread, $"Mutex.WaitOne({milliseconds})");
                    // Record ownership so that a later ReleaseMutex from this thread is accepted.
                    lock (Lock)
                    {
                        Owner = Thread.CurrentThread;
                    }
                    ack = true;
                }
                catch (Exception ex)
                {
                    LastException = ex;
                    LogException?.Invoke(ex, MethodBase.GetCurrentMethod(), Thread.CurrentThread, $"Mutex.WaitOne({milliseconds})");
                }
            }
            return ack;
        }

        /// <summary>
        /// Releases the mutex only if the calling thread is the recorded owner. Returns true on
        /// success; otherwise returns false, with the reason in LastException or LastErrorMessage.
        /// </summary>
        public bool ReleaseMutex(bool verbose = true)
        {
            bool ack = false;
            LastErrorMessage = "";
            LastException = null;
            if (OriginalMutex == null)
            {
                LastErrorMessage = "OriginalMutex is NULL.";
                LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod(), Thread.CurrentThread);
            }
            else
            {
                try
                {
                    string from = "mutex '" + Name + "'";
                    string me = $"'{Thread.CurrentThread.Name}' ({Thread.CurrentThread.ManagedThreadId})";
                    // Debug.Assert is compiled only into debug builds. In release builds an
                    // unowned mutex falls through to the owner check, which throws into the catch
                    // below.
                    Debug.Assert(Owner != null, $"{from} is not owned by anyone, but should be {me}");

                    lock (Lock)
                    {
                        if (Owner != Thread.CurrentThread)
                        {
                            string them = $"'{Owner?.Name}' ({Owner?.ManagedThreadId})";
                            throw new Exception($"{me}: Mutex '{Name}' is owned by thread {them}, but should be {me}");
                        }

                        // Owner is cleared inside Lock before the release, so a thread woken from
                        // the wait in WaitOne sees no recorded owner when it records itself.
                        Owner = null;
                        OriginalMutex.ReleaseMutex();
                        if (verbose) LogText?.Invoke($"{me}: Released {from}", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                        ack = true;
                    }
                }
                catch (Exception ex)
                {
                    LastException = ex;
                    LogException?.Invoke(ex, MethodBase.GetCurrentMethod(), Thread.CurrentThread, "Mutex.ReleaseMutex()");
                }
            }
            return ack;
        }
    }
}
