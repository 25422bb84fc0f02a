using System.Windows.Forms;

namespace PluginInterface
{
    /// <summary>
    /// Base class plugins derive from: the UserControl itself is the panel, and the IPlugin members
    /// default to doing nothing.
    /// </summary>
    public class PluginControl : UserControl, IPlugin
    {
        // Connection category passed to Initialize: 0 serial line to the M-Bus central station, 1 infrared
        public enum connectionCategory { Central = 0, Infrared = 1 }

        // Control byte of a matrix page: what a write changes and how much is read back
        public enum controlByte { Normal = 0, Verification = 1, Address = 2, NewMatrix = 3, DeleteMatrix = 4, ReadMatrixValues = 5, ChannelTable = 6 }

        // Connection information
        public int ConnectionType = 0;
        /// <summary>
        /// Serial defaults a plugin starts with unless it overwrites them: port 1 at 2400 baud,
        /// three retries.
        /// </summary>
        public uint Port = 1;
        public uint BusSpeed = 2400;
        /// <summary>
        /// The timeout fields are plain ints with no unit conversion here; TimeoutOffset 500 is
        /// added on top of Timeout 330.
        /// </summary>
        public int TimeoutOffset = 500;
        public int Timeout = 330;
        public int TimeoutByte = 50;
        public int Deadtime = 11;
        public int Retries = 3;
        public bool UseFIFO { get; set; }

        // The UserControl is the main interface of a plugin
        // You can put controls on it to let the user interact with your plugin

        public IPluginHost Host { get; set; }

        /// <summary>
        /// Returns this control, so the host embeds the plugin object directly.
        /// </summary>
        public UserControl MainInterface
        {
            get { return this; }
        }

        public virtual void Initialize(int intConnectionCategory, int intConnectionType,
            string strDeviceName, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress,
            int intSecondaryAddress, string strVersionByte, string strManufacturer)
        {
        }

        // Culture has changed
        public virtual void cultureChanged()
        {
        }

        public virtual void disconnect()
        {
        }

        public virtual void connect()
        {
        }

        /// <summary>
        /// Explicit implementation routes IPlugin.Dispose to the Control's Dispose, so callers
        /// holding only the interface still release the control.
        /// </summary>
        void IPlugin.Dispose()
        {
            this.Dispose();
        }
    }
}
