using System.Windows.Forms;

namespace PluginInterface
{
    public interface IPlugin
    {
        /// <summary>
        /// Set by the host before use; plugins report through it, so calling Error or MeterChanged
        /// while it is null fails.
        /// </summary>
        IPluginHost Host { get; set; }	// The plugin host has to implement this interface

        UserControl MainInterface { get; }

        /// <summary>
        /// Connection and meter identity come in one call; version byte and manufacturer are passed
        /// as strings.
        /// </summary>
        void Initialize(int intConnectionCategory, int intConnectionType,
            string strDeviceName, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress,
            int intSecondaryAddress, string strVersionByte, string strManufacturer);
        // The GUI culture has been changed: update UI
        void cultureChanged();

        //Disconnect meter.
        void disconnect();
        //Connect meter.
        void connect();
        // disconnect and close meter interface
        void Dispose();
    }
    public interface IPluginHost
    {
        void Error(int intErrorCode, string strErrorMessage, IPlugin Plugin);
        /// <summary>
        /// Old and new address, manufacturer and version are both passed so the host can tell which
        /// meter was replaced.
        /// </summary>
        void MeterChanged(int intOldPrimaryAddress, int intOldSecondaryAddress, string strOldManufacturerCode, string strOldVersion, int intNewPrimaryAddress, int intNewSecondaryAddress, string strNewManufacturerCode, string strNewVersion);
        // Loades the default plugin using the default interface
        void LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer);
    }
}
