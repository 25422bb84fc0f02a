using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;

using BaseLibrary;

namespace BinaryCommands
{
    /// <summary>
    /// Public front end: callers queue commands through Do, a single executor thread sends them one
    /// at a time through Bus, and finished commands are kept in ResultList for GetResponse.
    /// </summary>
    public class BusLayer : IDisposable
    {
        /// <summary>
        /// Callbacks to log information, error, and exception messages. These will be
        /// called e.g. for serial communication, but can also be called for
        /// any other additional internal working purpose.
        /// </summary>
        public LogDelegates.Information LogInfo { get; private set; }
        public LogDelegates.Method LogMethod { get; private set; }
        public LogDelegates.Error LogError { get; private set; }
        public LogDelegates.Exception LogException { get; private set; }
        public LogDelegates.Binary LogBinary { get; private set; }

        /// <summary>
        /// Value TRUE means don't close serial connection after data has been sent.
        /// This is usefull, if you want to start a device.
        /// </summary>
        [XmlIgnore]
        public bool KeepAlive { get => Bus.KeepAlive; set => Bus.KeepAlive = value; }

        /// <summary>
        /// True only while the executor thread is running, not when the port is open.
        /// </summary>
        [XmlIgnore]
        public bool Initialized { get => Executor?.IsAlive ?? false; }

        /// <summary>
        /// Created in the constructor but not used by any method here.
        /// </summary>
        protected ReaderWriterLock ListAccess { get; set; }

        internal Communication Bus { get; set; }

        /// <summary>
        /// Guards CommandList; the executor keeps it for a whole batch of commands, so Do waits
        /// while a batch runs.
        /// </summary>
        protected Mutex CommandListAccess { get; set; }

        internal Queue<Communication.Command> CommandList { get; set; }

        /// <summary>
        /// Grows by one entry per executed command and is never cleared, so entries stay until the
        /// object is dropped.
        /// </summary>
        internal List<Communication.Command> ResultList { get; set; }

        /// <summary>
        /// String to describe last error occured.
        /// </summary>
        [XmlIgnore]
        public string LastErrorMessage { get; protected set; } = "";

        /// <summary>
        /// Object to store last exception occured.
        /// </summary>
        [XmlIgnore]
        public Exception LastException { get; protected set; } = null;

        /// <summary>
        /// Auto-reset signal from Do telling the executor that a new command was queued.
        /// </summary>
        protected EventWaitHandle NewCommandEntry { get; set; }

        /// <summary>
        /// Auto-reset signal set after each executed command. It is not tied to a command, so with
        /// several callers a waiter may wake on another caller's command.
        /// </summary>
        protected EventWaitHandle ReadyToProceed { get; set; }

        protected Thread Executor { get; set; }

        /// <summary>
        /// This value is used to detect the end of a write procedure. We wait
        /// until we don't get new data for this time frame.
        /// </summary>
        public static int MaxInactivityTime { get; set; } = 500;

        /// <summary>
        /// This variable will be TRUE, if user wishes to terminate all
        /// procedures for any reason and we will check it in any wait procedure.
        /// </summary>
        internal static bool ShutdownActive { get; set; } = false;

        /// <summary>
        /// Constructor of BusLayer object.
        /// </summary>
        public BusLayer()
            : this(null, null, null, null, null)
        {
        } // _ctor

        /// <summary>
        /// Constructor of BusLayer object.
        /// </summary>
        public BusLayer(LogDelegates.Information logInfo,
                        LogDelegates.Method logMethod,
                        LogDelegates.Error logError,
                        LogDelegates.Exception logException,
                        LogDelegates.Binary logBinary)
        {
            // Allow access to instance variables
            ListAccess = new ReaderWriterLock();
            Bus = new Communication(logInfo, logError, logException, logBinary);
            CommandListAccess = new Mutex();
            CommandList = new Queue<Communication.Command>();
            ResultList = new List<Communication.Command>();
            NewCommandEntry = new EventWaitHandle(false, EventResetMode.AutoReset);
            ReadyToProceed = new EventWaitHandle(false, EventResetMode.AutoReset);
            Executor = null;

            SetLogDelegates(logInfo, logMethod, logError, logException, logBinary);

            // Both static shutdown flags are cleared, which also restarts work in the other
            // instances after an earlier shutdown.
            ShutdownActive = false;
            SerialCOM.ShutdownActive = false;
        } // _ctor

        /// <summary>
        /// Set additional logging callbacks.
        /// </summary>
        public void SetLogDelegates(LogDelegates.Information logInfo,
                                    LogDelegates.Method logMethod,
                                    LogDelegates.Error logError,
                                    LogDelegates.Exception logException,
                                    LogDelegates.Binary logBinary)
        {
            if (logInfo != null)
            {
                // Delegates are combined, so calling this again with the same handler makes it log
                // twice.
                LogInfo += logInfo;
            }

            if (logMethod != null)
            {
                LogMethod += logMethod;
            }

            if (logError != null)
            {
                LogError += logError;
            }

            if (logException != null)
            {
                LogException += logException;
            }

            if (logBinary != null)
            {
                LogBinary += logBinary;
            }
        } // SetLogDelegates

        /// <summary>
        /// Setup a set of log delegates.
        /// </summary>
        public void SetSerialCallbacks(LogDelegates.Information logInfo,
                                       LogDelegates.Method logMethod,
                                       LogDelegates.Error logError,
                                       LogDelegates.Exception logException,
                                       LogDelegates.Binary logBinary)
        {
            Bus?.SetSerialCallbacks(logInfo, logMethod, logError, logException, logBinary);
        } // SetSerialCallbacks

        /// <summary>
        /// Implements IDisposable
        /// </summary>
        public void Dispose()
        {
            Shutdown();
        } // Dispose

        /// <summary>
        /// Called by user to inform us, that application is going to be terminated.
        /// This might be helpful to terminate our endless loop, since the channel
        /// might not be available at this point.
        /// </summary>
        public static void Shutdown(Thread executor)
        {
            // This one will kill automatic from the serial port,
            // while waiting for an answer.
            SerialCOM.ShutdownActive = ShutdownActive = true;

            // Wait till running thread is gone.
            if (executor?.IsAlive == true)
            {
                executor.Join();
            }
        } // Shutdown

        /// <summary>
        /// Runtime side of our executor thread.
        /// </summary>
        private void ThreadEntryPoint_Executor()
        {
            Thread thisThread = Thread.CurrentThread;
            bool hasToken = false;
            // The thread is named before anything is logged so its messages can be told apart.
            string txt = thisThread.Name = "Executor";

            try
            {
                // Frame 0 is this method; mb.Name is only used in the log lines.
                MethodBase mb = (new StackTrace()).GetFrame(0).GetMethod();
                int id = Thread.CurrentThread.ManagedThreadId;
                txt = string.Format("[Thread {0:D2}] -", id);
                LogInfo?.Invoke($"{txt} {thisThread.Name} starts working.", null);

                if (CommandList != null && CommandListAccess != null)
                {
                    bool first = true;

                    while (!ShutdownActive)
                    {
                        #region Wait for signal
                        // On the first pass the loop blocks for the mutex; later passes try for it
                        // only after a NewCommandEntry signal.
                        if (first)
                        {
                            // Polls in steps of MaxInactivityTime so that a shutdown is seen even
                            // while no command arrives.
                            while (!(hasToken || ShutdownActive))
                            {
                                // Wait till application has signal us the new work is ready.
                                hasToken = CommandListAccess.WaitOne(MaxInactivityTime);
                            }
                        }
                        #endregion // Wait for signal

                        if (hasToken)
                        {
                            #region Execute Commands
                            // While there are items in the Command list, execute them
                            // 
                            // Just Get "our" token and start working. Remove command after execution.
                            //
                            while (0 < CommandList.Count && !ShutdownActive)
                            {
                                Communication.Command command = CommandList.Dequeue();
                                bool bOK = Execute(command);

                                string msg = string.Format("{0} ({1}) Command {2}", txt, mb.Name, command.Index);
                                // The command goes into the result list before ReadyToProceed is
                                // set, so a caller woken by the signal already finds it there.
                                lock (ResultList)
                                {
                                    ResultList.Add(command);
                                }
                                ReadyToProceed.Set();

                                if (!string.IsNullOrEmpty(command.Comment))
                                {
                                    msg += string.Format(" ({0})", command.Comment);
                                }

                                // The sent byte count is logged only on success, because bOK false
                                // may mean nothing was written.
                                if (bOK && 0 < command.Request?.Length)
                                {
                                    int n = command.Request.Length;
                                    msg += string.Format(", sent {0} byte{1}", n, (1 != n) ? "s" : "");
                                }

                                if (0 < command.Response?.Length)
                                {
                                    int n = command.Response.Length;
                                    msg += string.Format(", received {0} byte{1}", n, (1 != n) ? "s" : "");
                                    msg += ": [" + Communication.ToHex(command.Response) + "]";
                                }

                                if (!bOK)
                                {
                                    msg += ", error = ";

                                    if (string.IsNullOrEmpty(command.Error))
                                    {
                                        msg += "No details available.";
                                    }
                                    else
                                    {
                                        msg += "\"" + command.Error + "\"";
                                    }
                                }

                                LogInfo?.Invoke(msg, "");
                            }

                            // Released here, on the thread that took it, because a Mutex may only
                            // be released by its owner.
                            CommandListAccess.ReleaseMutex();
                            hasToken = false;
                            #endregion // Execute Commands
                        }

                        if (!ShutdownActive)
                        {
                            // Waits at most MaxInactivityTime; if no signal comes, first becomes
                            // false and the mutex is not waited for on the next pass, but the flag
                            // is checked again.
                            first = NewCommandEntry.WaitOne(MaxInactivityTime);
                        }
                    } // while
                } // if
            }
            catch (Exception exc)
            {
                LogException?.Invoke(exc, MethodBase.GetCurrentMethod(), "Working on command list");
            }
            finally
            {
                // An exception inside the batch would leave the mutex held; it is released here so
                // Do can take it again.
                if (hasToken)
                {
                    CommandListAccess.ReleaseMutex();
                }
            }

            LogInfo?.Invoke($"{txt} {thisThread.Name} terminates now.", "");
        } // ThreadEntryPoint_Executor

        public string GetDebugInfo(byte indent, byte width)
        {
            string txt = "";
            string spaces = new string(' ', indent);
            indent += width;

            txt += spaces + "Executor         = " + ((Executor?.IsAlive ?? false) ? "Running" : "Not started") + "\n";
            txt += string.Format("{0}{1}      = {2} commands\n", spaces, nameof(CommandList), CommandList?.Count);
            txt += string.Format("{0}{1}       = {2} results\n", spaces, nameof(ResultList), ResultList?.Count);
            txt += spaces + "LastErrorMessage = " + LastErrorMessage + "\n";
            txt += spaces + "LastException    = " + LastException?.Message;

            if (Bus == null)
            {
                txt += spaces + "Bus               = NULL";
            }
            else
            {
                txt += spaces + "Bus {\n" + Bus.GetDebugInfo(indent, width) + "\n" + spaces + "}";
            }

            return txt;
        } // GetDebugInfo

        /// <summary>
        /// Configure physical port to be used.
        /// </summary>
        /// <param name="port">Number of the serial port.</param>
        /// <param name="speed">Serial speed in baud.</param>
        public bool UseSerialPort(int port, int speed)
        {
            bool bSuccess = false;

            LogInfo?.Invoke($"Use serial port {port} at {speed} baud", "Configure communication");

            bSuccess = Bus.UseSerialPort(port, speed);

            if (!bSuccess)
            {
                LogError?.Invoke(string.Format("Can not use port {0} at {1} baud.", port, speed), MethodBase.GetCurrentMethod());

                if (!string.IsNullOrEmpty(Bus.LastErrorMessage))
                {
                    LogError?.Invoke(Bus.LastErrorMessage, MethodBase.GetCurrentMethod());
                }
            }

            return bSuccess;
        } // UseSerialPort

        /// <summary>
        /// Configure physical port to be used.
        /// </summary>
        /// <param name="portName">Name of the port to be used, e.g. 'COM3'.</param>
        /// <param name="speed">Serial speed in baud.</param>
        public bool UseSerialPort(string portName, int speed)
        {
            bool bSuccess = false;

            // We accept a valid serial port name only.
            int nPort;

            if (int.TryParse(System.Text.RegularExpressions.Regex.Match(portName, "\\d+").Value, out nPort))
            {
                bSuccess = UseSerialPort(nPort, speed);
            }

            return bSuccess;
        } // UseSerialPort

        /// <summary>
        /// Initialize this server by starting the mission executing thread,
        /// which will process our mission list while this thread will collect
        /// all responses from slave devices.
        /// </summary>
        public bool Initialize()
        {
            bool bSuccess = false;

            try
            {
                // Start thread for executing working.
                if (Executor == null)
                {
                    // A Thread can be started only once; once it has ended, IsAlive is false and
                    // Start throws, so the method then returns false.
                    Executor = new Thread(ThreadEntryPoint_Executor);
                }

                if (!Executor.IsAlive)
                {
                    Executor.Start();
                }

                bSuccess = true;
            }
            catch (Exception exc)
            {
                LogException?.Invoke(exc, MethodBase.GetCurrentMethod(), "Starting command execution thread");
            }

            return bSuccess;
        } // Initialize

        /// <summary>
        /// Open serial port.
        /// </summary>
        public bool Open()
        {
            // Do this at beginning.
            return ((Initialized || Initialize()) && Bus.Open());
        } // Open

        /// <summary>
        /// Close serial port.
        /// </summary>
        public bool Close()
        {
            // Needs to be done by bus layer.
            return Bus.Close();
        } // Close

        /// <summary>
        /// Tell us to shutdown all our asyncronous activity due to any reason.
        /// Note: This must be called at program exit to cancel all
        /// outstanding activity.
        /// </summary>
        public void Shutdown()
        {
            MethodBase mb = (new StackTrace()).GetFrame(0).GetMethod();
            int id = Thread.CurrentThread.ManagedThreadId;
            string txt = string.Format("[Thread {0:D2}] -", id);

            LogInfo?.Invoke("\n" + txt + " Canceling all outstanding commands - Terminating all communication.", "");

            // Blocks until the executor ends, which takes up to MaxInactivityTime after the flag
            // is set.
            Shutdown(Executor);
        } // Shutdown

        /// <summary>
        /// Send a command to instrument. If wait is false, we won't expect an
        /// response from instrument. Only data is sent.
        /// </summary>
        /// <param name="data">Data to be sent.</param>
        /// <param name="comment">Description of the command.</param>
        public bool Send(byte[] data, byte expectedAnswerLength, string comment = "", bool wait = true)
        {
            return Send(data, expectedAnswerLength, out _, comment, wait);
        } // Send

        /// <summary>
        /// Send a command to instrument. If wait is false, we won't expect an
        /// response from instrument. Only data is sent.
        /// </summary>
        /// <param name="data">Data to be sent.</param>
        /// <param name="comment">Description of the command.</param>
        public bool Send(byte[] data, byte expectedAnswerLength, out int commandId, string comment = "", bool wait = true)
        {
            // With wait true the command is sent with no length delegate, so expectedAnswerLength
            // must be greater than zero or the reply length is -1.
            Communication.Command command = wait
                                          ? Communication.Command.NewConfirmed(data, expectedAnswerLength, null, null, comment)
                                          : Communication.Command.NewUnconfirmed(data, comment);
            commandId = command.Index;

            return Do(command);
        } // Send

        /// <summary>
        /// Send a request to instrument and wait for it's response, which length is obtained by
        /// calling the given delegate.
        /// </summary>
        /// <param name="data">Data to be sent.</param>
        /// <param name="getTelegramLength">Delegate of a method to determine length of telegram received.</param>
        /// <param name="answer">The contents of answer telegram after length calculation by given delegate.</param>
        public bool Send(byte[] data, Data.TelegramHandler getTelegramLength, out byte[] answer, string comment = "")
        {
            answer = null;

            // The command Index is read back so its reply can be found in the result list
            // afterwards.
            if (Send(data, getTelegramLength, out int id, comment))
            {
                answer = GetResponse(id);
            }

            return (answer != null);
        } // Send

        /// <summary>
        /// Send a request to instrument and wait for it's response.
        /// </summary>
        /// <param name="data">Data to be sent.</param>
        /// <param name="getTelegramLength">Delegate of a method to determine length of telegram received.</param>
        /// <param name="commandId">A unique number for that transaction.</param>
        public bool Send(byte[] data, Data.TelegramHandler getTelegramLength, out int commandId, string comment = "")
        {
            Communication.Command command = Communication.Command.NewConfirmed(data, 0, getTelegramLength, null, comment);
            commandId = command.Index;

            return Do(command);
        } // Send

        /// <summary>
        /// Get the response received for the command with the given id.
        /// </summary>
        /// <param name="commandId">Id of the command.</param>
        /// <returns>The response telegram or NULL.</returns>
        public byte[] GetResponse(int commandId)
        {
            byte[] buffer = null;

            // Search for the command.
            IEnumerable<Communication.Command> commands;
            lock (ResultList)
            {
                commands = ResultList.Where(command => command.Index == commandId).ToList();
            }

            // Now we use the first one we got. If there are more this is a bug.
            if (0 < commands?.Count())
            {
                // Null when the command got no full reply, even though it is listed.
                buffer = commands.First().Response;
            }

            return buffer;
        } // GetResponse

        /// <summary>
        /// This executes command for sending it and is called by the instrument class based upon
        /// an action taken by the interface of the instrument class. There processCommand is
        /// collectiong commands only.
        /// </summary>
        /// <param name="command">Command to be sent to instrument</param>
        private bool Execute(Communication.Command command)
        {
            bool success = false;
            Thread thisThread = Thread.CurrentThread;

            try
            {
                MethodBase mb = (new StackTrace()).GetFrame(0).GetMethod();
                int threadID = thisThread.ManagedThreadId;
                string headerText = string.Format("[Thread {0:D2}] -", threadID);

                LogInfo?.Invoke(string.Format("\n{0} ({1}) Executing job {2}.", headerText, mb.Name, command?.Index), "");

                if (command != null)
                {
                    if (Bus != null)
                    {
                        // Runs on the executor thread; a failure copies Bus's error text and
                        // exception into the command for the log and the caller.
                        if (Bus.Send(command))
                        {
                            success = true;
                        }
                        else
                        {
                            command.Error = Bus.LastErrorMessage;
                            command.Exception = Bus.LastException;
                        }
                    }
                    else
                    {
                        command.Error = "No communication available";
                    }
                }
                else
                {
                    LastErrorMessage = "Can't send command, because it is NULL.";
                    LogError?.Invoke(LastErrorMessage, MethodBase.GetCurrentMethod());
                }
            }
            catch (Exception exc)
            {
                LogException?.Invoke(exc, MethodBase.GetCurrentMethod(), $"Executing job {command?.Index}");
            }

            return success;
        } // Execute

        /// <summary>
        /// Internal worker doing the actual work.
        /// </summary>
        /// <param name="command">The job we are going to send(a.k.a. PID).</param>
        internal bool Do(Communication.Command command)
        {
            bool hasToken = false;
            bool success = true;

            /*
             * 
             *  Executor thread can't work concurrent to this.
             */
            // Get "our" our unique access key, so we are the only one, who has
            // access to our list of tasks.
            try
            {
                // Takes the mutex in steps of MaxInactivityTime so a shutdown ends the wait; on
                // shutdown success becomes false and nothing is queued.
                do
                {
                    hasToken = CommandListAccess.WaitOne(MaxInactivityTime);

                } while (!hasToken && !ShutdownActive);

                success = hasToken;
            }
            catch (Exception exc)
            {
                success = false;
                LogException?.Invoke(exc, MethodBase.GetCurrentMethod(), "Waiting for mutex 'CommandListAccess'");
            }

            if (success)
            {
                try
                {
                    CommandList.Enqueue(command);
                }
                catch (Exception exc)
                {
                    success = false;
                    LogException?.Invoke(exc, MethodBase.GetCurrentMethod(), "Put mission in our internal job list 'CommandList'");
                }
                finally
                {
                    // Important: Release our lock in case of any problems.
                    if (hasToken)
                    {
                        // Released straight after enqueueing, because the executor needs the mutex
                        // to run the command this method waits for.
                        CommandListAccess.ReleaseMutex();
                        hasToken = false;
                    }
                }
            }

            // If there was no previous problem and if we started a thread for sending,
            // wait till the command is completed.
            if (success)
            {
                try
                {
                    // Without an executor thread the command only stays in the queue and success
                    // stays true.
                    if (Executor != null)
                    {
                        // Wakes the executor if it is waiting for new work.
                        NewCommandEntry.Set();

                        MethodBase mb = (new StackTrace()).GetFrame(0).GetMethod();
                        int id = Thread.CurrentThread.ManagedThreadId;
                        string txt = string.Format("[Thread {0:D2}] -", id);

                        // This function will return to it's caller, as soon as the executor thread is done with the job.
                        bool bResult = !command.WaitForResponse;

                        // Waits until this command is in the result list, or until the executor
                        // has stopped.
                        if (command.WaitForResponse && WaitForResult(command))
                        {
                            // Since the job could be in our result list for all eternity, we need to search from end to
                            // the beginning of the list to get the most up to date response of all other responses which might have
                            // been considered. But is this realy a good idea?

                            // There might be other jobs in between. What if there are 2 or more job IDs in the lsit? Then we'll get
                            // 2 responses. So we intentionally check for count == 1. If not, this would be an internal integrity error.
                            IEnumerable<Communication.Command> jobs;
                            lock (ResultList)
                            {
                                jobs = ResultList.Where(job => (command.Index == job.Index)).ToList();
                            }

                            if (1 < jobs.Count())
                            {
                                LogError?.Invoke($"Job ID {command.Index} found {jobs.Count()} times in result list.", MethodBase.GetCurrentMethod());
                            }

                            // Success means the command is listed exactly once and a reply was
                            // received; the reply is fetched apart with GetResponse.
                            bResult = (1 == jobs.Count()) && (null != command.Response);

                            LogInfo?.Invoke(string.Format("{0} ({1}) Got answer for job {2} : {3}",
                                                            txt,
                                                            mb.Name,
                                                            command.Index,
                                                            bResult ? "Yes" : "No"), "");
                        }
                        else
                        {
                            LogInfo?.Invoke(string.Format("{0} Got no answer while waiting for {1} ms for job {2}.",
                                                        txt,
                                                        Communication.MaxWaitForAnswer,
                                                        command.Index), "");
                        }

                        // Return command status.
                        success = bResult;
                    } // if
                } // try
                catch (Exception exc)
                {
                    success = false;
                    LogException?.Invoke(exc, MethodBase.GetCurrentMethod(), $"Waiting {Communication.MaxWaitForAnswer} ms for job to be completed");
                }
            }

            // Important: Release our lock in case of any problems.
            if (hasToken)
            {
                CommandListAccess.ReleaseMutex();
            }

            return success;
        } // Do

        /// <summary>
        /// Waits until the given command is in the result list or the executor is no longer running.
        /// </summary>
        private bool WaitForResult(Communication.Command command)
        {
            bool done = false;
            bool alive = true;

            while (!done && alive)
            {
                alive = Executor?.IsAlive ?? false;

                if (alive)
                {
                    ReadyToProceed.WaitOne(MaxInactivityTime);
                }

                lock (ResultList)
                {
                    done = ResultList.Contains(command);
                }
            }

            return done;
        } // WaitForResult
    } // BusLayer
} // BinaryCommands
