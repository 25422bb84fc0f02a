/*
 * Tests host parts without a meter: plug-in discovery and fallback in DeviceDriverManager,
 * connection settings and language kept by DeviceManager's saveConfiguration and
 * loadConfiguration, the resource language list, the /LOG=ON plug-in log of the built host run
 * under mono, and SentinelLoader without a key. Each test that stores something uses a new folder
 * from NewTempFolder. Tests that call loadConfiguration or switch cultures restore the thread's
 * cultures in finally, because loading sets them.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AMBUSWinIILanguage;
using Device;
using DeviceDriver;
using Xunit;

namespace Tests
{
    public class HostTests
    {
        // The repository root: tests/bin/Tests.dll lies two folders below it (CodeBase, not the
        // shadow copy).
        private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(HostTests).Assembly.CodeBase).LocalPath), "..", ".."));

        /// <summary>
        /// A GUID in the name gives every call its own folder, so tests never see each other's
        /// files.
        /// </summary>
        private static string NewTempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "HostTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        // The Default plug-in is found in plugins/<Name>/, listed once even after a reload,
        // and is the fallback driver for a meter no other plug-in claims.
        [Fact]
        public void DeviceDriverManagerLoadsDefaultPluginAndFallsBackToIt()
        {
            string plugins = NewTempFolder();
            Directory.CreateDirectory(Path.Combine(plugins, "Default"));
            // Only Default.dll is copied, so the manager can find exactly one plug-in.
            File.Copy(Path.Combine(Root, "bin", "plugins", "Default", "Default.dll"), Path.Combine(plugins, "Default", "Default.dll"));

            DeviceDriverManager manager = new DeviceDriverManager();
            manager.DeviceDriverCtrl = new DeviceDriverCtrl();
            manager.DeviceDriverPath = plugins;
            manager.LoadDeviceDrivers();
            // A second load must not add the plug-in twice; Assert.Single below checks this.
            manager.LoadDeviceDrivers();

            PluginInfo plugin = Assert.Single(manager.AvilableDeviceDrivers);
            Assert.Equal("Default", plugin.DeviceName);
            Assert.Equal("AMT", plugin.ManufacturerCode);
            Assert.Equal(new[] { "XX" }, plugin.VersionBytes);
            // Two PluginInfo objects with the same maker code but different second strings must
            // not count as equal.
            Assert.False(new PluginInfo("AMT", "C0;C1").Equals(new PluginInfo("AMT", "C0;C2")));

            // No plug-in claims maker "XYZ" with "07", so the manager falls back to the Default
            // plug-in.
            PluginInterface.PluginControl ctrl = manager.LoadDeviceDriver("XYZ", "07");
            Assert.Equal("Default.DefaultPlugin", ctrl.GetType().FullName);
        }

        // Connection settings written by saveConfiguration come back with loadConfiguration,
        // and the Connection dialog's OK keeps them.
        [Fact]
        public void ConnectionSettingsSurviveSaveAndLoad()
        {
            string config = NewTempFolder() + Path.DirectorySeparatorChar;
            // Saved because loadConfiguration sets the thread's cultures, as
            // SavedConfigurationRestoresLanguage shows.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                DeviceManager first = new DeviceManager();
                first.loadConfiguration(config);
                first.ConnectionSettings.ComPort = 7;
                first.ConnectionSettings.Baudrate = 9600;
                first.ConnectionSettings.TimeoutOffset = 800;
                first.ConnectionSettings.UseFIFO = false;
                first.saveConfiguration(config);

                DeviceManager second = new DeviceManager();
                second.loadConfiguration(config);
                Assert.Equal(7, second.ConnectionSettings.ComPort);
                Assert.Equal(9600, second.ConnectionSettings.Baudrate);
                Assert.Equal(800, second.ConnectionSettings.TimeoutOffset);
                Assert.False(second.ConnectionSettings.UseFIFO);

                // Settings > Connection, OK without a change, keeps them.
                Connection dialog = second.ConnectionControl;
                // Calls the OK handler with the dialog as sender; the settings must stay as they
                // were loaded.
                RecordingHost.Call(dialog, "btnOK_Click", dialog, EventArgs.Empty);
                Assert.Equal(7, second.ConnectionSettings.ComPort);
                Assert.Equal(800, second.ConnectionSettings.TimeoutOffset);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        // The language list offers English and German, and German strings differ.
        [Fact]
        public void LanguageListOffersEnglishAndGerman()
        {
            ResourceFormatter resources = ResourceFormatter.CreateInstance();
            string[] names = resources.getSupportedLanguages().Select(c => c.Name).ToArray();
            Assert.Contains("en", names);
            Assert.Contains("de", names);

            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // getString picks its text by CurrentUICulture, so switching it between calls
                // gives the English and German strings.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                string english = resources.getString("settings");
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("de");
                string german = resources.getString("settings");
                Assert.Equal("Settings", english);
                Assert.NotEqual(english, german);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        // Started with /LOG=ON the host writes PluginServiceLog.txt beside the EXE, listing
        // the Default plug-in.
        [Fact]
        public void LogOnWritesPluginServiceLogBesideTheExe()
        {
            string log = Path.Combine(Root, "bin", "PluginServiceLog.txt");
            // Deleting any earlier log first keeps a stale file from passing the test.
            File.Delete(log);

            // Runs the built host under mono from bin, where it writes its log.
            ProcessStartInfo start = new ProcessStartInfo("mono", "AMBUSWinII.exe /LOG=ON");
            start.WorkingDirectory = Path.Combine(Root, "bin");
            start.UseShellExecute = false;
            // Its settings go to a folder of its own, not the user's.
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = NewTempFolder();
            using (Process host = Process.Start(start))
            {
                try
                {
                    string text = "";
                    // Polls up to 600 times at 100 ms, about 60 seconds, until the plug-in line
                    // appears.
                    for (int i = 0; i < 600 && !text.Contains("PLUGIN: Default"); i++)
                    {
                        Thread.Sleep(100);
                        text = File.Exists(log) ? File.ReadAllText(log) : "";
                    }
                    Assert.Contains("PLUGIN: Default", text);
                }
                finally
                {
                    // The host keeps running as a window, so it is killed in finally whatever the
                    // result.
                    host.Kill();
                }
            }
        }

        // The language in use when the window closes is the one the next start comes up in.
        [Fact]
        public void SavedConfigurationRestoresLanguage()
        {
            string config = NewTempFolder() + Path.DirectorySeparatorChar;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                DeviceManager first = new DeviceManager();
                first.loadConfiguration(config);
                // The culture saved is CurrentCulture, set here to the specific culture for "de",
                // which is de-DE.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("de");
                first.saveConfiguration(config);
                // Switching to en-US before the load means only the load can bring back de-DE.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                new DeviceManager().loadConfiguration(config);
                // Loading sets CurrentUICulture from the saved culture, so it reads de-DE.
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        // No Sentinel key is ever present, so no licence data is handed out.
        [Fact]
        public void SentinelLoaderFindsNoLicenceWithoutKey()
        {
            Assert.Null(new SentinelLDK.SentinelLoader().GetLicenseData());
        }
    }
}
