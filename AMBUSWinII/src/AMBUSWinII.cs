/*
 * Main window that hosts one device-driver plug-in at a time and acts as its IPluginHost. The
 * constructor wires DeviceDriverManager (plug-in folder, logger flag) and DeviceManager (saved
 * settings, device list, search control), and subscribes LoadDeviceDriver to the manager's load
 * event. LoadDeviceDriver swaps the plug-in held in ActivePlugin, puts its MainInterface into the
 * uiLoadedDevice panel, then initializes and connects it. Search, connection changes, broadcast
 * commands and closing all disconnect that plug-in first. updateLanguage rebuilds the whole main
 * menu, so it runs at startup and again after each language change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Device;
using DeviceDriver;
using AMBUSWinIILanguage;
using System.Threading;
using System.Globalization;
using PluginInterface;
using System.IO;
using System.Diagnostics;

namespace AMBUSWinII
{
    public partial class AMBUSWinII : Form, IPluginHost
    {
        /// <summary>
        /// Folder beside the executable that DeviceDriverManager loads plug-in assemblies from.
        /// </summary>
        private static string DEVICEDRIVERPATH = Path.Combine(Application.StartupPath, "plugins");
        /// <summary>
        /// Ends in a separator so a language folder such as "en" plus separator can be appended by
        /// plain string concatenation, as updateLanguage and mniDocumentationClick do.
        /// </summary>
        private static string DOCUPATH = Path.Combine(Application.StartupPath, "documentation") + Path.DirectorySeparatorChar;
        
        /// <summary>
        /// Settings live under the per-user application data folder, so each Windows user keeps
        /// their own. The path ends in a directory separator because callers append to it.
        /// </summary>
        private static string CONFIGPATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AMBUSWinII") + Path.DirectorySeparatorChar;

        /// <summary>
        /// The only loaded plug-in, or null when none is loaded. Every path that replaces it
        /// disconnects the old one first, and every path that clears it also clears uiLoadedDevice.
        /// </summary>
        private PluginInterface.PluginControl ActivePlugin = null;
        private Device.DeviceManager DeviceManager = new Device.DeviceManager();
        private DeviceDriver.DeviceDriverManager DeviceDriverManager = new DeviceDriver.DeviceDriverManager();

        /// <summary>
        /// InitializeComponent must run first because both managers are handed controls it creates.
        /// Drivers are loaded before DeviceManager receives the list of available drivers.
        /// updateLanguage runs last because it also relabels the driver list form and the
        /// connection control owned by the managers.
        /// </summary>
        public AMBUSWinII()
        {
            InitializeComponent();

            DeviceDriverManager.DeviceDriverCtrl = uiDeviceDrivers;
            DeviceDriverManager.DeviceDriverPath = DEVICEDRIVERPATH;
            // Command-line logging switch, read once at startup.
            DeviceDriverManager.LoggerIsRunning = checkLogger();
            DeviceDriverManager.LoadDeviceDrivers();

            // Per-user settings are read here and written back in AMBUSWinII_FormClosing.
            DeviceManager.loadConfiguration(CONFIGPATH);
            
            DeviceManager.AvailableDeviceDrivers = DeviceDriverManager.AvilableDeviceDrivers;
            DeviceManager.DeviceListCtrl = uiDeviceList;
            DeviceManager.SearchControl = uiSearch;
            // DeviceManager raises this when a device is chosen for loading, which routes it to
            // LoadDeviceDriver below.
            DeviceManager.LoadDeviceDriver += new Device.LoadNewDeviceDriverHandle(LoadDeviceDriver);

            updateLanguage();
        }

        /// <summary>
        /// Returns true if any argument equals "/LOG=ON" ignoring case, for example "/log=On". The
        /// loop also looks at element 0, the program path. An argument with extra characters such
        /// as "/log=on " does not match. Repeats change nothing.
        /// </summary>
        private bool checkLogger()
        {
            bool result = false;

            String[] cmdLine = Environment.GetCommandLineArgs();
            // Length 1 means only the program path is present, so there is nothing to check.
            if (cmdLine != null && cmdLine.Length > 1)
            {
                foreach (String arg in cmdLine)
                {
                    if (arg.ToUpper().Equals("/LOG=ON"))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the device manager's configuration to the per-user folder on every close of the
        /// form.
        /// </summary>
        private void AMBUSWinII_FormClosing(object sender, FormClosingEventArgs e)
        {
            DeviceManager.saveConfiguration(CONFIGPATH);
        }

        private void AMBUSWin_Closing(object sender, CancelEventArgs e)
        {
            this.disconnectPlugin();
        }

        private void mniDisconnectClick(object sender, EventArgs e)
        {
            this.disconnectPlugin();
        }

        /// <summary>
        /// Disconnects, disposes and forgets the active plug-in, then empties the device panel and
        /// shows NOT_CONNECTED. With no plug-in loaded it does nothing, so calling it twice has no
        /// extra effect.
        /// </summary>
        private void disconnectPlugin()
        {
            if (null != ActivePlugin)
            {
                ActivePlugin.disconnect();
                ActivePlugin.Dispose();
                ActivePlugin = null;

                uiLoadedDevice.Controls.Clear();
                uiDeviceDrivers.State = DeviceDriverInfoState.NOT_CONNECTED;
            }
        }

        private void mniCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        private void mniLanguageClick(object sender, EventArgs e)
        {
            // The dialog supplies the chosen culture. Nothing changes unless it returns OK.
            LanguageForm uiLanguage = new LanguageForm();
            if (uiLanguage.ShowDialog() == DialogResult.OK)
            {
                // set current culture
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLanguage.ActiveCulture.ToString());
                // Both cultures are set on the UI thread: CurrentCulture affects formatting, and
                // CurrentUICulture affects which resource strings are used. Both are set before
                // updateLanguage rebuilds the menus with the new strings.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(uiLanguage.ActiveCulture.ToString());
                // upadte user interface
                updateLanguage();
                // update plugin language
                if (null != ActivePlugin)
                {
                    // The plug-in relabels itself only after the host has switched culture.
                    ActivePlugin.cultureChanged();
                }
            }
        }

        /// <summary>
        /// The plug-in is disconnected while the connection dialog is open. Cancel reconnects the
        /// same plug-in with its old settings. Any other result unloads the plug-in completely,
        /// because LoadDeviceDriver reads ConnectionSettings only when a device is loaded again.
        /// </summary>
        private void mniConnectionClick(object sender, EventArgs e)
        {
            // disconnect loaded device
            if (null != ActivePlugin)
            {
                ActivePlugin.disconnect();
            }

            // select connection
            if (DeviceManager.ConnectionControl.ShowDialog() == DialogResult.Cancel)
            {
                // connect loaded device if available
                if (null != ActivePlugin)
                {
                    ActivePlugin.connect();
                }
            }
            else
            {
                this.disconnectPlugin();
            }
        }

        private void mniPluginClick(object sender, EventArgs e)
        {
            // Shows the driver list form owned by DeviceDriverManager, which is reused on every
            // call.
            DeviceDriverManager.DeviceDriverListForm.ShowDialog();
        }

        /// <summary>
        /// All broadcast actions follow the same pattern. The dialog must return OK, the plug-in is
        /// unloaded so it does not hold the connection, and then the command goes through
        /// DeviceManager with 0xFF as the address argument.
        /// </summary>
        private void mniDateClick(object sender, EventArgs e)
        {
            BroadcastDate uiBroadcastDateForm = new BroadcastDate();
            if (uiBroadcastDateForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    disconnectPlugin();
                    DeviceManager.setDate(0xFF, uiBroadcastDateForm.DeviceDate);
                }
                catch (Exception ex)
                {
                    // On failure the full exception text is shown, with the localized "error"
                    // string as the title.
                    ResourceFormatter resources = ResourceFormatter.CreateInstance();
                    MessageBox.Show(ex.ToString(), resources.getString("error") + ":", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    if (null != ActivePlugin)
                    {
                        ActivePlugin.connect();
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as mniDateClick, passing both the billing date number and the date taken
        /// from the dialog.
        /// </summary>
        private void mniIBillingDateClick(object sender, EventArgs e)
        {
            BroadcastBillingDate uiBroadcastBillingDateForm = new BroadcastBillingDate();

            if (uiBroadcastBillingDateForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    disconnectPlugin();
                    DeviceManager.setBillingDate(0xFF, uiBroadcastBillingDateForm.BillingDateNumber, uiBroadcastBillingDateForm.DeviceBillingDate);
                }
                catch (Exception ex)
                {
                    ResourceFormatter resources = ResourceFormatter.CreateInstance();
                    MessageBox.Show(ex.ToString(), resources.getString("error") + ":", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    if (null != ActivePlugin)
                    {
                        ActivePlugin.connect();
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as mniDateClick, sending the baud rate chosen in the dialog.
        /// </summary>
        private void mniBaudrateClick(object sender, EventArgs e)
        {
            BroadcastBaudrate uiBaudrateForm = new BroadcastBaudrate();
            if (DialogResult.OK == uiBaudrateForm.ShowDialog())
            {
                try
                {
                    disconnectPlugin();
                    DeviceManager.setBaudrate(0xFF, uiBaudrateForm.DeviceBaudrate);
                }
                catch (Exception ex)
                {
                    ResourceFormatter resources = ResourceFormatter.CreateInstance();
                    MessageBox.Show(ex.ToString(), resources.getString("error") + ":", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    if (null != ActivePlugin)
                    {
                        ActivePlugin.connect();
                    }
                }
            }
        }

        /// <summary>
        /// Unloads the plug-in and sends the reset with 0xFF as the address argument. There is no
        /// dialog and no try/catch here.
        /// </summary>
        private void mniAppResetClick(object sender, EventArgs e)
        {
            disconnectPlugin();
            DeviceManager.appReset(0xFF);
        }

        /// <summary>
        /// show product and assembly informations
        /// </summary>
        private void mniInfoAssemblies(object sender, EventArgs e)
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            string strVersion = String.Format(" ({0}.{1}.{2})", version.Major, version.Minor, version.Build);
            // The dialog lists whatever Program.GetAssemblies returns, together with the product
            // name and version.
            DlgAssemblies dialog = new DlgAssemblies(Application.ProductName, strVersion, Program.GetAssemblies());
            dialog.ShowDialog();
        }

        private void mniInfoClick(object sender, EventArgs e)
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            string strVersion = String.Format(" ({0}.{1}.{2})", version.Major, version.Minor, version.Build);
            DlgAbout dialog = new DlgAbout(Application.ProductName, strVersion);
            dialog.ShowDialog();
        }

        /// <summary>
        /// The sender is one of the documentation items built in updateLanguage, and its text is a
        /// file name. The path is DOCUPATH, then the current-language folder if it exists
        /// (otherwise "en"), then that name. For example, culture de-DE and item "Manual.pdf" give
        /// documentation\de\Manual.pdf, which Process.Start opens with the associated program.
        /// </summary>
        private void mniDocumentationClick(object sender, EventArgs e)
        {
            string subDir = "en" + Path.DirectorySeparatorChar;

            try
            {
                // open file
                MenuItem menuItem = (MenuItem)sender;
                if (Directory.Exists(DOCUPATH + CultureInfo.CurrentCulture.TwoLetterISOLanguageName))
                {
                    subDir = CultureInfo.CurrentCulture.TwoLetterISOLanguageName + Path.DirectorySeparatorChar;
                }
                System.Diagnostics.Process.Start(DOCUPATH + subDir + menuItem.Text);
            }
            catch (Exception ex)
            {
                ResourceFormatter resources = ResourceFormatter.CreateInstance();
                // Errors from a missing file or the cast are shown, with the localized
                // "documentation" string as the title.
                MessageBox.Show(ex.ToString(), resources.getString("documentation"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Plug-in errors are forwarded to the driver toolbar along with their code and message.
        /// </summary>
        public void Error(int intErrorCode, string strErrorMessage, IPlugin Plugin)
        {
            uiDeviceDrivers.error(intErrorCode, strErrorMessage);
        }

        public void MeterChanged(int intOldPrimaryAddress, int intOldSecondaryAddress,
            string strOldManufacturerCode, string strOldVersion, int intNewPrimaryAddress,
            int intNewSecondaryAddress, string strNewManufacturerCode, string strNewVersion)
        {
            // Plug-ins may call this from another thread. Invoke runs the same call again on the
            // UI thread and waits for it, so only the UI thread reaches DeviceManager.
            if (InvokeRequired)
            {
                // We're not in the UI thread, so we need to call Invoke
                Invoke(new MethodInvoker(() => MeterChanged(intOldPrimaryAddress, intOldSecondaryAddress,
                strOldManufacturerCode, strOldVersion, intNewPrimaryAddress, intNewSecondaryAddress, 
                strNewManufacturerCode, strNewVersion)
                ));
                return;
            }

            DeviceManager.On_DeviceSelected(intOldPrimaryAddress, intOldSecondaryAddress,
            strOldManufacturerCode, strOldVersion, intNewPrimaryAddress, intNewSecondaryAddress,
            strNewManufacturerCode, strNewVersion);
        }

        /// <summary>
        /// Lets a plug-in ask for the default driver. DeviceManager builds the DeviceData, and the
        /// normal load path then replaces the current plug-in.
        /// </summary>
        public void LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, 
            string strVersionByte, string strManufacturer)
        {
            DeviceData device = DeviceManager.LoadDefaultPlugin(intPrimaryAddress, intSecondaryAddress, strVersionByte, strManufacturer);
            LoadDeviceDriver(device);
        }

        /// <summary>
        /// Update the user interface language
        /// </summary>
        private void updateLanguage()
        {
            // main menu
            uiMenu.MenuItems.Clear();

            // The menu is cleared and rebuilt from scratch each time. Handlers are attached to the
            // new items only, so old items do not keep firing.
            ResourceFormatter Resources = ResourceFormatter.CreateInstance();

            FileInfo fileInfo = null;
            string subDir = "en" + Path.DirectorySeparatorChar;

            MenuItem uiFileMenu = new MenuItem(Resources.getString("application"));
            MenuItem uiSettingsMenu = new MenuItem(Resources.getString("settings"));
            MenuItem uiBroadcastMenu = new MenuItem(Resources.getString("broadcast"));
            MenuItem uiHelpMenu = new MenuItem(Resources.getString("help"));

            uiMenu.MenuItems.AddRange(new MenuItem[] { uiFileMenu, uiSettingsMenu, uiBroadcastMenu, uiHelpMenu });

            MenuItem uiDisconnect = new MenuItem(Resources.getString("disconnect"), this.mniDisconnectClick);
            MenuItem uiLanguage = new MenuItem(Resources.getString("language"), this.mniLanguageClick);
            MenuItem uiClose = new MenuItem(Resources.getString("close"), this.mniCloseClick);

            uiFileMenu.MenuItems.AddRange(new MenuItem[] { uiLanguage, uiDisconnect, uiClose });

            MenuItem uiConnection = new MenuItem(Resources.getString("connection"), this.mniConnectionClick);
            MenuItem uiPlugIn = new MenuItem(Resources.getString("plugin"), this.mniPluginClick);

            uiSettingsMenu.MenuItems.AddRange(new MenuItem[] { uiConnection, uiPlugIn });

            MenuItem uiDate = new MenuItem(Resources.getString("date"), this.mniDateClick);
            MenuItem uiBillingDateNumber = new MenuItem(Resources.getString("billingdate"), this.mniIBillingDateClick);
            MenuItem uiBaudrate = new MenuItem(Resources.getString("communicationspeed"), this.mniBaudrateClick);
            MenuItem uiAppReset = new MenuItem(Resources.getString("appreset"), this.mniAppResetClick);

            uiBroadcastMenu.MenuItems.AddRange(new MenuItem[] { uiDate, uiBillingDateNumber, uiBaudrate, uiAppReset });

            MenuItem uiDocumentation = new MenuItem(Resources.getString("documentation"));
            // This item's caption is a fixed text and is not taken from resources.
            MenuItem uiAssembliesInfo = new MenuItem("Assemblies", this.mniInfoAssemblies);
            MenuItem uiInfo = new MenuItem(Resources.getString("info"), this.mniInfoClick);

            // check if directory with current language exists
            if (Directory.Exists(DOCUPATH + CultureInfo.CurrentCulture.TwoLetterISOLanguageName))
            {
                subDir = CultureInfo.CurrentCulture.TwoLetterISOLanguageName + Path.DirectorySeparatorChar;

                // create documentation submenu
                foreach (string filePath in Directory.GetFiles(DOCUPATH + subDir))
                {
                    fileInfo = new FileInfo(filePath);
                    // The item text is the bare file name. mniDocumentationClick rebuilds the full
                    // path from it, so the two must stay in step.
                    uiDocumentation.MenuItems.Add(fileInfo.Name, new EventHandler(this.mniDocumentationClick));
                }
            }

            // Other localized controls are relabeled below. They belong to the managers and do not
            // need to be rebuilt.
            uiHelpMenu.MenuItems.AddRange(new MenuItem[] { uiDocumentation, uiAssembliesInfo, uiInfo });

            // search button
            Search.Text = Resources.getString("search");

            // device drivers (toolbar)
            uiDeviceDrivers.updateLanguage();
            // device list
            uiDeviceList.updateLanguage();
            // plugin list form
            DeviceDriverManager.DeviceDriverListForm.updateLanguage();
            // search control
            uiSearch.updateLanguage();
            // connection control
            DeviceManager.ConnectionControl.updateLanguage();
        }

        /// <summary>
        /// do device search
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // disconnect loaded device
            if (null != ActivePlugin)
            {
                // The plug-in is disconnected and forgotten before searching. Unlike
                // disconnectPlugin, it is not disposed here.
                ActivePlugin.disconnect();
                ActivePlugin = null;
            }

            // clear user interface
            uiLoadedDevice.Controls.Clear();
            uiDeviceDrivers.State = DeviceDriverInfoState.NOT_CONNECTED;
            // Refresh repaints now, so NOT_CONNECTED is visible before the search blocks the UI
            // thread.
            uiDeviceDrivers.Refresh();

            // do search
            this.Cursor = Cursors.WaitCursor;
            // The search runs on the UI thread. The wait cursor is reset to default once it
            // returns.
            DeviceManager.DeviceSearch();
            this.Cursor = Cursors.Default;
        } 

        /// <summary>
        /// called by device manager if user want to load a device
        /// </summary>
        private void LoadDeviceDriver(DeviceData device)
        {
            // Logs which device is being loaded, through Trace, and flushes right away.
            string strMessage = string.Format("Load driver for {0} {1} ({2}), Address {3}/{4}",
                device.DeviceName, device.Version, device.ManufacturerCode,
                device.PrimaryAddress, device.SecondaryAddress);

            Trace.WriteLine(strMessage);
            Trace.Flush();

            // disconnect current plugin
            if (null != ActivePlugin)
            {
                ActivePlugin.disconnect();
                ActivePlugin.Dispose();
            }
            // The old plug-in is released and the panel is emptied before the lookup, so a failed
            // load leaves an empty panel and no active plug-in.
            ActivePlugin = null;
            uiLoadedDevice.Controls.Clear();


            try
            {
                // load new device driver
                ActivePlugin = DeviceDriverManager.LoadDeviceDriver(device.ManufacturerCode, device.Version);

                if (null != ActivePlugin)
                {
                    Trace.WriteLine("Device driver found.");
                    Trace.Flush();

                    // Makes this form the target of the plug-in's callbacks: Error, MeterChanged
                    // and LoadDefaultPlugin.
                    ActivePlugin.Host = this;

                    // resize plugin
                    ActivePlugin.MainInterface.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // The plug-in's UI takes the panel's current size and is anchored on all
                    // sides, so it grows and shrinks with the panel.
                    ActivePlugin.MainInterface.Size = new Size(uiLoadedDevice.Width, uiLoadedDevice.Height);
                    ActivePlugin.MainInterface.Dock = DockStyle.None;
                    ActivePlugin.MainInterface.AutoScroll = true;

                    // add plugin to device panel
                    uiLoadedDevice.Controls.Add(ActivePlugin.MainInterface);

                    // load connection settings
                    ActivePlugin.UseFIFO = DeviceManager.ConnectionSettings.UseFIFO;

                    // connect device
                    strMessage = string.Format("Initialize driver on COM{0} ({1} Baud), TimeoutOffset {2}, FIFO {3}, Category {4}",
                        DeviceManager.ConnectionSettings.ComPort, DeviceManager.ConnectionSettings.Baudrate,
                        DeviceManager.ConnectionSettings.TimeoutOffset, 
                        (DeviceManager.ConnectionSettings.UseFIFO == true ? "Yes" : "No" ),
                        DeviceManager.ConnectionSettings.ConnectionCategory);

                    Trace.WriteLine(strMessage);
                    Trace.Flush();

                    // Builds the port name from the port number. For example, ComPort 3 gives
                    // "COM3".
                    strMessage = string.Format("COM{0}", DeviceManager.ConnectionSettings.ComPort);

                    // Initialize receives all connection and address data and runs before connect.
                    // The state is reset first, so an error reported from Initialize stays shown.
                    uiDeviceDrivers.reset();
                    ActivePlugin.Initialize(DeviceManager.ConnectionSettings.ConnectionCategory,
                        DeviceManager.SearchConditions.ConnectionType, strMessage, DeviceManager.ConnectionSettings.Baudrate,
                        DeviceManager.ConnectionSettings.TimeoutOffset, device.PrimaryAddress, device.SecondaryAddress,
                        device.Version, device.ManufacturerCode);

                    Trace.WriteLine("Connecting device ...");
                    Trace.Flush();
                    // Connecting happens after Initialize, so the plug-in already has the port,
                    // speed and addresses.
                    ActivePlugin.connect();
                    Trace.WriteLine("Connected device ...");
                    Trace.Flush();

                    // set device driver state
                    // State keeps an error the plug-in reported while initializing or connecting
                    uiDeviceDrivers.State = DeviceDriverInfoState.CONNECTED;
                    uiDeviceDrivers.Refresh();
                    Trace.WriteLine("Set device state to 'DeviceDriverInfoState.CONNECTED'.");
                    Trace.Flush();
                }
                else
                {
                    Trace.WriteLine("Could NOT find device driver!");
                    Trace.Flush();
                    ResourceFormatter Resources = ResourceFormatter.CreateInstance();
                    MessageBox.Show(Resources.getString("missingdefaultplugin"), Resources.getString("error") + ":");
                }
            }
            catch (Exception ex)
            {
                ResourceFormatter Resources = ResourceFormatter.CreateInstance();
                MessageBox.Show(ex.ToString(), Resources.getString("error") + ":");
            }
        }
    }
}
