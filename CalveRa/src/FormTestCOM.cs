using BaseLibrary;
using BusLibrary;
using VelnefenLibrary;
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CalveRa
{
    /////////////////////////////////////////////////////////////////////////////
    // Main Class
    public partial class FormTestCOM : Form
    {
        #region Class variable
        /// <summary>
        /// Configuration
        /// </summary>
        private Settings Configuration;

        /// <summary>
        /// Port
        /// </summary>
        private int Port;

        /// <summary>
        /// Speed
        /// </summary>
        private uint Speed;

        /// <summary>
        /// Address
        /// </summary>
        private byte Address;
        #endregion

        #region Constructors
        public FormTestCOM(Settings configuration, byte address) 
            : this(configuration.COM.Port, configuration.COM.Speed, address)
        {
            // Set after the chained constructor has run. The port-and-speed constructor never sets
            // it, so the settings dialog then receives null.
            Configuration = configuration;
        }

        /// <summary>
        /// Standard Constructor
        /// </summary>
        /// <param name="port"></param>
        /// <param name="speed"></param>
        /// <param name="address"></param>
        public FormTestCOM(byte port, uint speed, byte address)
        {
            // Must run first, because the labels set below are created here.
            InitializeComponent();

            Port = port;
            Speed = speed;
            Address = address;

            // Port 3 and speed 2400 show as "COM3" and "2400 Baud".
            uiPort.Text = string.Format("COM{0}", Port);
            uiSpeed.Text = string.Format("{0} Baud", Speed);
        }
        #endregion

        #region UserInterface events
        /// <summary>
        /// Run program click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiRunProgram_Click(object sender, EventArgs e)
        {
            // Return positive result
            DialogResult = DialogResult.OK;

            // The caller reads DialogResult to decide whether to continue to the main program or
            // exit.
            Close();
        }

        /// <summary>
        /// Close click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiClose_Click(object sender, EventArgs e)
        {
            // Return negative result
            DialogResult = DialogResult.Cancel;

            Close();
        }

        private void uiClear_Click(object sender, EventArgs e)
        {
            // Clears only the log display; port, speed and address stay as they are.
            uiMessages.Text = "";
        }

        private void uiSendNKE_Click(object sender, EventArgs e)
        {
            // Set logging delegates
            Communicator.LogStaticInfo = LogInformation;
            // These are class-level handlers, so assigning them replaces any earlier handler for
            // every Communicator, not just the one below.
            Communicator.LogStaticError = LogError;
            Communicator.LogStaticException = LogException;

            // Set logging delegates
            SerialComPort.LogInformation = LogInformation;
            // Serial port logging is pointed at this window in the same way, replacing any earlier
            // handlers.
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            // Using a communicator to connect to the serial port
            using (Communicator communicator = new Communicator(Port, (int)Speed))
            {
                // Set logging delegates
                communicator.LogInfo = LogInformation;
                // The communicator is disposed at the end of the using block, so each click works
                // with a fresh Communicator.
                communicator.LogError = LogError;
                communicator.LogException = LogException;

                // Set logging delegates
                communicator.LogPort(LogInformation, LogError, LogException, LogMethod, LogBinary, LogInformation, LogInformation);

                // Declare command variable
                Communicator.Command command = null;

                // Get telegram
                var tel = MBus.GetTelegram_NKE(Address);

                // Set request type to flush before start
                Communicator.Command.EnumRequestType type = Communicator.Command.EnumRequestType.FlushBeforeStart;

                // Send NKE
                command = communicator.Execute(
                    tel
                  , type // Request type
                  , "Send NKE" // Command name
                  , MBus.GetTelegramLength // Method to get telegram length
                  , -1 // Tries
                  , 0); // Pause between tries
            }
        }

        /// <summary>
        /// Logs an information message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="context"></param>
        /// <param name="method"></param>
        /// <param name="thread"></param>
        /// <returns></returns>
        public string LogInformation(string message, string context, MethodBase method, Thread thread)
        {
            // Alter message
            string _message = message;
            // A context of "Port" and message "opened" gives "Port :\n  opened".
            if (!string.IsNullOrEmpty(context))
            {
                _message = context + " :\n  " + message;
            }

            // Log to debug output
            System.Diagnostics.Debug.WriteLine(_message);

            // Append new line character
            if (!_message.EndsWith("\n"))
            {
                // Each entry is made to end in a line break so the next one starts on its own
                // line.
                _message += "\n";
            }

            // Show message on UI
            this.UIThreadAsync(() => 
            { 
                // The text box needs "\r\n" for line breaks, while the debug output keeps plain
                // "\n". The control is only changed inside UIThreadAsync.
                uiMessages.Text += _message.Replace("\n", "\r\n"); 
            });

            // Return log message
            return _message;
        }

        /// <summary>
        /// Logs a method message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="method"></param>
        /// <param name="thread"></param>
        /// <returns></returns>
        public string LogMethod(string message, MethodBase method, Thread thread)
        {
            // Alter message
            string _message = message;
            // Without a method the message is shown unchanged; with one it gets a "Type.Method(..)
            // : " prefix.
            if (null != method)
            {
                _message = method.DeclaringType.Name + "." + method.Name + "(..) : " + message;
            }

            // Log to debug output
            System.Diagnostics.Debug.WriteLine(_message);

            // Append new line character
            if (!_message.EndsWith("\n"))
            {
                _message += "\n";
            }

            // Show message on UI
            this.UIThreadAsync(() => { uiMessages.Text += _message.Replace("\n", "\r\n"); });

            // Return log message
            return _message;
        }

        /// <summary>
        /// Logs an error message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="method"></param>
        /// <param name="thread"></param>
        /// <returns></returns>
        public string LogError(string message, MethodBase method, Thread thread)
        {
            // Alter message
            string _message = "*** Error ***\n";
            // Without a method only the error header is shown; the message text is used only when
            // a method is given.
            if (null != method)
            {
                _message = method.DeclaringType.Name + "." + method.Name + "(..) : " + message;
            }

            // Log to debug output
            System.Diagnostics.Debug.WriteLine(_message);

            // Append new line character
            if (!_message.EndsWith("\n"))
            {
                _message += "\n";
            }

            // Show message on UI
            this.UIThreadAsync(() => { uiMessages.Text += _message.Replace("\n", "\r\n"); });

            // Return log message
            return _message;
        }

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="method"></param>
        /// <param name="thread"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public string LogException(Exception exception, MethodBase method, Thread thread, string context = null)
        {
            // Alter message
            string _message = "";
            if (null == method)
            {
                if (string.IsNullOrEmpty(context))
                {
                    // This and the other branches always end in "\n", so the line-break step below
                    // adds nothing here.
                    _message = "\n >>> Exception <<<\n" + exception.Message + "\n";
                }
                else
                {
                    _message = context + "\n >>> Exception <<<\n" + exception.Message + "\n";
                }
            }
            else
            {
                // A null context is concatenated as empty text, leaving "Type.Method(..) : "
                // directly before the exception header.
                _message = method.DeclaringType.Name + "." + method.Name + "(..) : " + context + "\n >>> Exception <<<\n" + exception.Message + "\n";
            }

            // Log to debug output
            System.Diagnostics.Debug.WriteLine(_message);

            // Append new line character
            if (!_message.EndsWith("\n"))
            {
                _message += "\n";
            }

            // Show message on UI
            this.UIThreadAsync(() => { uiMessages.Text += _message.Replace("\n", "\r\n"); });

            // Return log message
            return _message;
        }

        /// <summary>
        /// Logs binary data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="method"></param>
        /// <param name="thread"></param>
        /// <returns></returns>
        public string LogBinary(byte[] data, MethodBase method, Thread thread)
        {
            // Alter message
            string _message = "";
            if (null != method)
            {
                _message = method.DeclaringType.Name + "." + method.Name + "(..) : ";
            }
            // With null data only the method prefix is logged. If both are null, the entry is a
            // bare line break.
            if (null != data)
            {
                _message += "[" + BaseLibrary.Byte.ToHex(data, " ", null) + "]";
            }

            // Log to debug output
            System.Diagnostics.Debug.WriteLine(_message);

            // Append new line character
            if (!_message.EndsWith("\n"))
            {
                _message += "\n";
            }

            // Show message on UI
            this.UIThreadAsync(() => { uiMessages.Text += _message.Replace("\n", "\r\n"); });

            // Return log message
            return _message;
        }

        private void uiSettings_Click(object sender, EventArgs e)
        {
            var frm = new FormCOM(Configuration) { AllowTest = true };
            if(DialogResult.OK == frm.ShowDialog())
            {
                // Only the digits of the chosen port name are used, so "COM12" gives 12. If the
                // name has no digits, the match is empty, TryParse fails and the previous port
                // stays.
                if(int.TryParse(System.Text.RegularExpressions.Regex.Match(frm.Port, @"\d+").Value, out int port))
                {
                    Port = port;
                }
                // Speed and address take effect on the next Send NKE, because each send builds a
                // new communicator from these fields.
                Speed = frm.Speed;
                Address = frm.GetAddress();

                uiPort.Text = string.Format("COM{0}", Port);
                uiSpeed.Text = string.Format("{0} Baud", Speed);

                // "Test Connection" closes the settings with OK and sends the NKE with them.
                if (frm.TestCommunication)
                {
                    uiSendNKE_Click(sender, e);
                }
            }
        }
        #endregion
    }
}
