using System;

namespace BaseLibrary
{
    /// <summary>
    /// This simple class provides a standardized way of logging to different ways of streaming
    /// data. Due to our modular approach we might log to a file, an SQL database or elsewhere,
    /// with the concept of a logger we can defnie and implement different ways of achieving it.
    /// All we need to do is to make sure we supply the required delegates and initialize this instance.
    /// </summary>
    public class Logger
    {
        public delegate void LogTextDelegate(string text);
        public delegate void LogContextDelegate(string context, string text);
        public delegate void LogExceptionDelegate(string context, Exception exception);

        /// <summary>
        /// Set only when the constructor fails. Later Write calls do not catch or record anything
        /// here.
        /// </summary>
        public string LastErrorMessage { get; protected set; }
        public Exception LastException { get; protected set; }

        /// <summary>
        /// The padding length used to align the source prefix with following text.
        /// Defaults to 20 chars.
        /// </summary>
        public byte Padding { get; set; } = 20;

        /// <summary>
        ///The padding character used to align the source prefix with following text.
        /// Defaults to space character.
        /// </summary>
        public char PaddingChar { get; set; } = ' ';

        /// <summary>
        /// Stores the LogTextDelegate delegate instance.
        /// </summary>
        public LogTextDelegate Text { get; set; }

        /// <summary>
        /// Stores the LogContextDelegate delegate instance.
        /// </summary>
        public LogContextDelegate Context { get; set; }

        /// <summary>
        /// Stores the LogExceptionDelegate delegate instance.
        /// </summary>
        public LogExceptionDelegate Exception { get; set; }

        /// <summary>
        /// The source of the logging, if any is required (default:null).
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// The separator, if any is required (default:null).
        /// </summary>
        public string Separator { get; set; }

        /// <summary>
        /// The source as a string.
        /// </summary>
        protected string SourceText { get; set; }


        public Logger(LogTextDelegate logText) : this(logText, null, null, null)
        {
        }


        public Logger(LogTextDelegate logText, object instance) : this(logText, null, null, instance)
        {
        }


        public Logger(LogTextDelegate logText, LogContextDelegate logContext) : this(logText, logContext, null, null)
        {
        }


        public Logger(LogTextDelegate logText, LogContextDelegate logContext, object instance) : this(logText, logContext, null, instance)
        {
        }


        public Logger(LogExceptionDelegate logException, object instance) : this(null, null, logException, instance)
        {
        }


        /// <summary>
        /// Any delegate may be null. Text calls are null-conditional and are skipped. When Context
        /// or Exception is null, output falls back to the Text delegate.
        /// </summary>
        public Logger(LogTextDelegate logText, LogContextDelegate logContext, LogExceptionDelegate logException, object instance)
        {
            try
            {
                Text = logText;
                Context = logContext;
                Exception = logException;
                Source = instance;
                SourceText = Source?.ToString();

                // The first line goes out through the new delegates, so a throwing Text delegate
                // is caught here instead of reaching the caller.
                WriteLine("Logger initialized.");
            }
            catch (Exception exception)
            {
                LastException = exception;
                LastErrorMessage = "Exception caught (Initialize), message = '" + exception.Message + "', at " + StringHelper.StripStackTrace(exception) + ".";
            }
        }



        public void Write(string text)
        {
            if (Source == null)
            {
                Text?.Invoke(text);
            }
            else
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    // Without a Separator the source is padded to Padding characters. With the
                    // default 20, "Main" becomes "Main" plus 16 spaces. Longer names are not cut.
                    Text?.Invoke(SourceText?.PadRight(Padding, PaddingChar) + text);
                }
                else
                {
                    Text?.Invoke(SourceText  + Separator + text);
                }
            }
        }


        public void WriteLine(string text)
        {
            if (Source == null)
            {
                Text?.Invoke(text + "\n");
            }
            else
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    Text?.Invoke(SourceText?.PadRight(Padding, PaddingChar) + text + "\n");
                }
                else
                {
                    Text?.Invoke(SourceText + Separator+ text + "\n");
                }
            }
        }


        /// <summary>
        /// The Context delegate, when set, gets context and text unformatted; the Separator and
        /// Padding settings do not apply to it.
        /// </summary>
        public void Write(string context, string text)
        {
            if (Context == null)
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    Text?.Invoke(context?.PadRight(Padding, PaddingChar) + text);
                }
                else
                {
                    Text?.Invoke(context + Separator + text);
                }
            }
            else
            {
                Context(context, text);
            }
        }


        public void WriteLine(string context, string text)
        {
            if (Context == null)
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    Text?.Invoke(context?.PadRight(Padding, PaddingChar) + text + "\n");
                }
                else
                {
                    Text?.Invoke(context + Separator + text + "\n");
                }
            }
            else
            {
                // The Context delegate gets the same arguments as in Write, so it receives no line
                // ending and must end the line itself.
                Context(context, text);
            }
        }


        public void Write(string context, Exception exception)
        {
            if (Exception == null)
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    Text?.Invoke(context?.PadRight(Padding, PaddingChar) + "Exception = '" + exception?.Message + "'");
                }
                else
                {
                    Text?.Invoke(context + Separator + "Exception = '" + exception?.Message + "'");
                }
            }
            else
            {
                Exception(context, exception);
            }
        }


        /// <summary>
        /// Unlike WriteLine(string, string), the Text fallback here adds no "\n", so its output
        /// matches Write(string, Exception).
        /// </summary>
        public void WriteLine(string context, Exception exception)
        {
            if (Exception == null)
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    Text?.Invoke(context?.PadRight(Padding, PaddingChar) + "Exception = '" + exception?.Message + "'");
                }
                else
                {
                    Text?.Invoke(context + Separator + "Exception = '" + exception?.Message + "'");
                }
            }
            else
            {
                Exception(context, exception);
            }
        }


        /// <summary>
        /// The Text fallback writes the message, then the full exception ToString, each on its own
        /// line.
        /// </summary>
        public void WriteDetails(string context, Exception exception)
        {
            if (Exception == null)
            {
                if (string.IsNullOrEmpty(Separator))
                {
                    Text?.Invoke($"{context?.PadRight(Padding, PaddingChar)}Exception = '{exception?.Message}'\n{exception}\n");
                }
                else
                {
                    Text?.Invoke($"{context}{Separator}Exception = '{exception?.Message}'\n{exception}\n");
                }
            }
            else
            {
                Exception(context, exception);
            }
        }
    }
}
