using System;
using System.Collections.Generic;



namespace BaseLibrary
{
    /// <summary>
    /// This class represents a singular job that should be completed, e.g. a simple call or an external module.
    /// It allows the main application to know somewhat of what is going on
    /// irregardless of the fact that the jobs are executed on separate threads.
    /// </summary>
    public class Job
    {
        /// <summary>
        /// Update maps success to Ok and failure to Failed only when the caller passes Unknown;
        /// Message throws for Planned and NotImplemented, so those states must be set before a job
        /// is reported.
        /// </summary>
        public enum EnumJobState
        {
            Unknown,
            Planned,
            Ok,
            Failed,
            Warning,
            Skipped,
            NotImplemented
        }


        public string LastErrorMessage { get; set; }
        public Exception LastException { get; set; }
        public string LastMessage { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public CallParameter Parameter  { get; set; }
        public bool SkipOnError { get; set; }
        public bool AllowedToFail { get; set; }
        public EnumJobState State { get; set; }
        public object Outcome { get; set; }

        /// <summary>
        /// Each entry pairs a line of text with its log level; entries are only ever appended, so
        /// the list keeps the order in which things were logged.
        /// </summary>
        public List<Tuple<string, LogHelper.EnumLogLevel>> LogDetails { get; set; }



        /// <summary>
        /// Constructor for a job instance.
        /// </summary>
        /// <param name="name">The name of the job.</param>
        /// <param name="description">>The description used if the outcome is unknown.</param>
        /// <param name="parameter">The parameter to reference thet job and/or call in.</param>
        /// <param name="skipOnError">Indicates that it is okay to skip the job if the outcome is "Failed", otherwise this availability of a status line is forced.</param>
        public Job(string name, string description, CallParameter parameter, bool skipOnError)
        {
            Name = name;
            Description = description;
            Parameter = parameter;
            SkipOnError = skipOnError;
            AllowedToFail = false;
            State = EnumJobState.Unknown;
            Outcome = null;
            LogDetails = new List<Tuple<string, LogHelper.EnumLogLevel>>();
        }


        public void Log(string text, LogHelper.EnumLogLevel level = LogHelper.EnumLogLevel.Normal)
        {
            LogDetails.Add(new Tuple<string, LogHelper.EnumLogLevel>(text, level));
        }


        /// <summary>
        /// An error always lands at Minimal, whatever level is passed, so errors still show at the
        /// lowest output level.
        /// </summary>
        public void Log(string text, bool isError, LogHelper.EnumLogLevel level = LogHelper.EnumLogLevel.Normal)
        {
            Log(text, isError ? LogHelper.EnumLogLevel.Minimal : level);
        }



        public void Log(Exception exception, LogHelper.EnumLogLevel level = LogHelper.EnumLogLevel.Minimal)
        {
            Log(exception, null, level);
        }


        /// <summary>
        /// Minimal and below record only the exception message, while Normal and Verbose record the
        /// full ToString with the stack trace. If a context is given, it is added first as its own
        /// entry at the same level.
        /// </summary>
        public void Log(Exception exception, string context, LogHelper.EnumLogLevel level = LogHelper.EnumLogLevel.Minimal)
        {
            var output = "";


            switch (level)
            {
                case LogHelper.EnumLogLevel.Default:
                case LogHelper.EnumLogLevel.None:
                case LogHelper.EnumLogLevel.Minimal:
                    // Default and None are raised to Minimal, so an exception entry is never
                    // stored at a level that would hide it.
                    level = LogHelper.EnumLogLevel.Minimal;
                    output = exception.Message;
                    break;

                case LogHelper.EnumLogLevel.Normal:
                case LogHelper.EnumLogLevel.Verbose:
                    output = exception.ToString();
                    break;

                default:
                    // A level outside the enum is logged as an ArgumentOutOfRangeException at None
                    // instead of throwing. The original exception is then no longer recorded.
                    level = LogHelper.EnumLogLevel.None;
                    exception = new ArgumentOutOfRangeException("level", level, null);
                    output = exception.Message;
                    break;
            }


            if (!string.IsNullOrEmpty(context))
            {
                LogDetails.Add(new Tuple<string, LogHelper.EnumLogLevel>(context, level));
            }

            LogDetails.Add(new Tuple<string, LogHelper.EnumLogLevel>(output, level));
        }


        /// <summary>
        /// Messages accumulate, one per line. Null and empty both count as having no previous
        /// message, so the first message never gets a leading newline.
        /// </summary>
        public void AddErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(LastErrorMessage))
            {
                LastErrorMessage = message;
            }
            else
            {
                LastErrorMessage = LastErrorMessage + "\n" + message;
            }
        }


        /// <summary>
        /// Success text goes to LastMessage and failure text to LastErrorMessage. Both are appended
        /// to, so earlier lines are kept. LastException is overwritten on every call, and a null
        /// exception clears it.
        /// </summary>
        public EnumJobState Update(bool success, string message, EnumJobState state = EnumJobState.Unknown, Exception exception = null)
        {
            if (success)
            {
                if (string.IsNullOrEmpty(LastMessage))
                {
                    LastMessage = message;
                }
                else
                {
                    LastMessage = LastMessage + "\n" + message;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(LastErrorMessage))
                {
                    LastErrorMessage = message;
                }
                else
                {
                    LastErrorMessage = LastErrorMessage + "\n" + message;
                }
            }


            if (state == EnumJobState.Unknown)
            {
                state = success ? EnumJobState.Ok : EnumJobState.Failed;
            }

            // The transition is logged before State changes, so the entry still shows the old
            // state.
            Log(message, LogHelper.EnumLogLevel.Verbose);
            Log($"Updating state from '{State}' to '{state}'.", LogHelper.EnumLogLevel.Verbose);

            State = state;
            LastException = exception;

            return State;
        }


        /// <summary>
        /// Return a compiled message that contains all the available information.
        /// </summary>
        public string Message()
        {
            var text = $"{State}";

            switch (State)
            {
                case EnumJobState.Unknown:
                    text = text + " - " + Description;
                    break;

                case EnumJobState.Ok:
                    if (!string.IsNullOrEmpty(LastMessage))
                    {
                        text = text + " - " + LastMessage;
                    }
                    break;

                case EnumJobState.Failed:
                    break;

                case EnumJobState.Warning:
                    // Warning returns immediately and so skips the error and exception lines
                    // appended below. It shows the error text if there is one, otherwise the last
                    // message.
                    return $"{State} - {(string.IsNullOrEmpty(LastErrorMessage) ? LastMessage : LastErrorMessage)}";

                case EnumJobState.Skipped:
                    text = $"{State} - {(string.IsNullOrEmpty(LastMessage) ? Description : LastMessage)}";
                    break;

                case EnumJobState.NotImplemented:
                case EnumJobState.Planned:
                default:
                    // Message cannot be called for Planned or NotImplemented jobs.
                    throw new ArgumentOutOfRangeException();
            }



            // For Ok, Unknown, Failed and Skipped, any error text and the last exception message
            // follow on separate lines. A Failed job therefore reads "Failed", then its errors.
            if (!string.IsNullOrEmpty(LastErrorMessage))
            {
                text = text + "\n" + LastErrorMessage;
            }

            if (LastException != null)
            {
                text = text + "\n" + LastException.Message;
            }

            return text;
        }

        /// <summary>
        /// This class holds any information required to reference the specific job and requirements, such as
        /// a reference for invoking an element of the user interface or parameters for a method call.
        /// </summary>
        public class CallParameter
        {
        }
    }
}
