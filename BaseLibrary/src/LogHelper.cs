/*
 * Gates log requests by category flags in an Activate instance and by a level threshold, then
 * passes them to delegates the host application assigns. The Get* methods build the formatted text
 * themselves and ignore those gates. Each starts from a prefix made by LogPrefix, which names the
 * thread and method and pads them to PaddingThreadContext. That width is shared instance state
 * that only grows, so a long prefix makes every later line use the wider column. Continuation
 * lines of multi-line messages are indented by the same width so they line up under the text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace BaseLibrary
{
    /// <summary>
    /// This logging helper class has been designed to support multiple threads that call the same logging method
    /// simultaneously by wiping the outputs on one line and thus indicating the thread they come from.
    /// Due to the fact that we have used a naming (UpperCamel) and padding convention we can also
    /// create better padded segments using this helper.
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// The controlling structure for logging activity.
        /// </summary>
        public class Activate
        {
            /// <summary>
            /// Each flag opens the gate for one category of log call; ClassNames is not a gate and
            /// only changes how LogPrefix names the method.
            /// </summary>
            public bool Info;
            public bool Method;
            public bool Error;
            public bool Exception;
            public bool Data;
            public bool ClassNames;

            /// <summary>
            /// The constructor provides some reasonable defaults, that can be overridden by the application.
            /// </summary>
            public Activate()
            {
                // With these defaults only the Error and Exception gates are open, so info, method
                // and data output stays silent until the application switches it on.
                Info = false;
                Method = false;
                Error = true;
                Exception = true;
                Data = false;
                ClassNames = false;
            }
        }

        /// <summary>
        /// Gating relies on this declaration order, because a call passes only when its
        /// requiredLevel &lt;= Level. For example, with Level = Normal a call needing Verbose is
        /// dropped, while one needing Minimal passes.
        /// </summary>
        public enum EnumLogLevel {
            Default,
            None,
            Error,
            Warning,
            Minimal,
            Info,
            Normal,
            Verbose
        }


        public LogDelegates.Information LogInfo { get; set; }
        public LogDelegates.Error LogError { get; set; }
        public LogDelegates.Exception LogException { get; set; }
        public LogDelegates.Text LogText { get; set; }
        public LogDelegates.Binary LogBinary { get; set; }
        public LogDelegates.Information LogVerbose { get; set; }

        public static string LastErrorStatic { get; protected set; }
        public static Exception LastExceptionStatic { get; protected set; }
        public static string LastMessageStatic { get; protected set; }

        public string LastErrorMessage { get; protected set; }
        public Exception LastException { get; protected set; }
        public string LastMessage { get; protected set; }

        /// <summary>
        /// Holds the width of the prefix column including its postfix. LogPrefix raises it when a
        /// longer prefix appears and nothing here lowers it.
        /// </summary>
        public int PaddingThreadContext { get; set; } = 30;

        public Activate Do { get; set; }
        public EnumLogLevel Level { get; set; }

        /// <summary>
        /// Creates an instance of the LogHelper and prepares it for use.
        /// </summary>
        /// <param name="log"></param>
        /// <param name="level">Defines which log output should be generated using the preset delegates.
        /// The message and data log events have an implicit level of Minimal, to allow fro returning
        /// debug information as a string.
        /// </param>
        public LogHelper(Activate log, EnumLogLevel level = EnumLogLevel.Normal)
        {
            // The gate methods treat a null Do as every category switched off, through their `??
            // false` checks.
            Do    = log;
            Level = level;
        }


        /// <summary>
        /// Creates an instance of the LogHelper and prepares it for use.
        /// </summary>
        /// <param name="level">Defines which log output should be generated using the preset delegates.</param>
        public LogHelper(EnumLogLevel level) : this(new Activate(), level)
        {

        }


        /// <summary>
        /// Sets the five category flags and leaves ClassNames as it was; Nothing below does the
        /// same with false.
        /// </summary>
        public void All()
        {
            Do.Info      = true;
            Do.Method    = true;
            Do.Error     = true;
            Do.Exception = true;
            Do.Data      = true;
        }


        public void Nothing()
        {
            Do.Info      = false;
            Do.Method    = false;
            Do.Error     = false;
            Do.Exception = false;
            Do.Data      = false;
        }


        public string Info(string message, string context, MethodBase method, Thread thread, EnumLogLevel requiredLevel = EnumLogLevel.Normal)
        {
            // A call that is gated out returns "". A call that passes while LogInfo is unassigned
            // returns null, because the null-conditional invoke yields null.
            return (Do?.Info ?? false) && requiredLevel <= Level ? LogInfo?.Invoke(message, context, method, thread) : "";
        }


        public string Method(string message, MethodBase method, Thread thread, EnumLogLevel requiredLevel = EnumLogLevel.Normal)
        {
            return (Do?.Method ?? false) && requiredLevel <= Level ? LogText?.Invoke(message, method, thread) : "";
        }


        /// <summary>
        /// The default requiredLevel is None, so errors pass for every configured Level except
        /// Default, which sorts below None.
        /// </summary>
        public string Error(string message, MethodBase method, Thread thread, EnumLogLevel requiredLevel = EnumLogLevel.None)
        {
            return (Do?.Error ?? false) && requiredLevel <= Level ? LogError?.Invoke(message, method, thread) : "";
        }


        public string Exception(Exception exception, MethodBase method, Thread thread, string context = null, EnumLogLevel requiredLevel = EnumLogLevel.None)
        {
            return (Do?.Exception ?? false) && requiredLevel <= Level ? LogException?.Invoke(exception, method, thread, context) : "";
        }


        public string Data(byte[] data, MethodBase method, Thread thread, EnumLogLevel requiredLevel = EnumLogLevel.Normal)
        {
            return (Do?.Data ?? false) && requiredLevel <= Level ? LogBinary?.Invoke(data, method, thread) : "";
        }


        /// <summary>
        /// Unlike the other gates, this one ignores the Do flags and needs an exact level match. It
        /// also sends its output through LogInfo, not LogVerbose.
        /// </summary>
        public string Verbose(string message, string context, MethodBase method, Thread thread, EnumLogLevel requiredLevel = EnumLogLevel.Verbose)
        {
            return requiredLevel == Level ? LogInfo?.Invoke(message, context, method, thread) : "";
        }


        /// <summary>
        /// Example: thread 5, method Run, ClassNames off and postfix " : " give "Thread 5, Run" (13
        /// chars). With a width of 30 this is padded to 27 and the postfix is appended, giving 30
        /// chars. If neither thread nor method is given, the method returns "" with no postfix.
        /// </summary>
        protected string LogPrefix(MethodBase method, Thread thread, string postfix)
        {
            var column = "";
            if (thread != null)
            {
                column = $"Thread {thread.ManagedThreadId}";
                if (null != method)
                {
                    column += ", ";
                }
            }

            
            if (null != method)
            {
                if (Do?.ClassNames ?? false)
                {
                    column += $"{method.DeclaringType.Namespace}.{method.DeclaringType.Name}.{method.Name}(..)";
                }
                else
                {
                    column += method.Name;
                }
            }

            if (0 < column.Length)
            {
                // A 40-char column with a 3-char postfix raises the shared width to 43, so every
                // later prefix is padded to 43.
                PaddingThreadContext = Math.Max(PaddingThreadContext, column.Length + postfix.Length);
                column = column.PadRight(Math.Max(PaddingThreadContext - postfix.Length, 0));
                if (!string.IsNullOrEmpty(postfix))
                {
                    column += postfix;
                }
            }

            return column;
        }


        public string GetInfo(string message, string context, MethodBase method, Thread thread)
        {
            var output = LogPrefix(method, thread, " : ");
            if (string.IsNullOrEmpty(context))
            {
                output += message;
            }
            else
            {
                output += context;
                if (!string.IsNullOrEmpty(message))
                {
                    // When a context is given it goes on the prefix line, and the message starts
                    // on a new line indented by the full prefix width. Each embedded newline gets
                    // the same indent.
                    output = output + "\n" + new string(' ', PaddingThreadContext);
                    output += message.Replace("\n", "\n" + new string(' ', PaddingThreadContext));
                }
            }
            return output;
        }


        public string GetMethod(string message, MethodBase method, Thread thread)
        {
            var output = LogPrefix(method, thread, " : ");
            if (!string.IsNullOrEmpty(message))
            {
                message = message.Trim();
                if (message.StartsWith("\n"))
                {
                    message = message.Substring(1, message.Length - 1);
                }
                output += message.Replace("\n", "\n" + new string(' ', PaddingThreadContext));
            }

            return output;
        }



        /// <summary>
        /// Walks up the call stack and skips frames whose source file name contains "LogHelper" or
        /// ignoreFileName. It reports the first other frame's line number and file name. A frame
        /// without a file name ends the walk at once.
        /// </summary>
        public string GetError(string message, MethodBase method, Thread thread, string ignoreFileName, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            var output = LogPrefix(method, thread, " : ");
			var prefix = "Error : ";

			// Extract information about the caller.

			var skipFrames = 1;
            var trace = new StackFrame(skipFrames, true);
            var place         = "";
            while (trace != null)
            {
                var fileName = trace.GetFileName();
                if (!string.IsNullOrEmpty(fileName) && (fileName.Contains("LogHelper") || fileName.Contains(ignoreFileName)))
                {
                    trace = new StackFrame(skipFrames++, true);
                }
                else
                {
					place += $"at line {trace.GetFileLineNumber()}";
					if (!string.IsNullOrEmpty(fileName))
					{
						place += " in file '" + Path.GetFileName(fileName) + "'";
					}
					break;
				}
			}

			// The error text goes on its own line, indented so that "Error : " (8 chars) ends
			// exactly at the prefix width. With a width of 30 that means 22 spaces.
			output += "Failure, " + place + "\n" + new string(' ', this.PaddingThreadContext - prefix.Length) + prefix + message + "\n";
			return output;
        }



        public string GetException(Exception exception, MethodBase method, Thread thread, string context = null)
        {
            var output  = LogPrefix(method, thread, " : ");
            var prefix  = "Exception : ";
            var message = exception?.Message;

            output += context;
            // Uses the same layout as GetError with the 12-char "Exception : " label, then the
            // full exception text on following lines. A null exception leaves the message part
            // empty.
            output = output + "\n" + new string(' ', PaddingThreadContext - prefix.Length) + prefix + message;
            output += $"\n{exception}\n";

            return output;
        }


        public string GetData(byte[] data, MethodBase method, Thread thread)
        {
            var output = LogPrefix(method, thread, " : ");


            // Non-empty data is formatted by StringHelper.Format on lines below the prefix. Null
            // or empty data gives "Data is NULL" instead.
            if (data?.Length > 0)
            {
                output =output + "\n" + StringHelper.Format(data, 16, "", 0, true) + "\n";
            }
            else
            {
                output += "Data is NULL";
            }


            return output;
        }


        /// <summary>
        /// Produces the same layout as GetInfo: the context on the prefix line, then the message
        /// indented under it.
        /// </summary>
        public string GetVerbose(string message, string context, MethodBase method, Thread thread)
        {
            var output = LogPrefix(method, thread, " : ");
            if (string.IsNullOrEmpty(context))
            {
                output += message;
            }
            else
            {
                output += context;
                if (!string.IsNullOrEmpty(message))
                {
                    output = output + "\n" + new string(' ', PaddingThreadContext);
                    output += message.Replace("\n", "\n" + new string(' ', PaddingThreadContext));
                }
            }

            return output;
        }
    }
}
