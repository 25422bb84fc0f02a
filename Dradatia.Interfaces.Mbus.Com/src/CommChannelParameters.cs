using Dradatia.Interfaces.Mbus.Com;

namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Class to store the required parameters for instantiating from the ComProvider.
    /// </summary>
    public class CommChannelParameters : CommChannelParametersBase
    {
        /// <summary>
        /// Initializes a new instance of the CommChannelParameters class.
        /// </summary>
        /// <param name="strChannel">Port to connect to/open.</param>
        /// <param name="eCommDevice">Comm device type.</param>
        /// <param name="isLoggingEnabled">Enables comm debug log.</param>
        public CommChannelParameters(string strChannel, enuCommDeviceType eCommDevice, bool isLoggingEnabled = false)
            : base(strChannel, eCommDevice, isLoggingEnabled)
        {
        }
    }

    /// <summary>
    /// Base class to store parameters required for creating a ComChannel. Use CommChannelParameters for instantiating since this is an abstract class.
    /// </summary>
    public abstract class CommChannelParametersBase
    {
        /// <summary>
        /// Port to connect to/open.
        /// </summary>
        public string Channel { get; private set; }

        /// <summary>
        /// The communication device type to use when establishing the communication channel.
        /// </summary>
        public enuCommDeviceType CommDevice { get; private set; }

        /// <summary>
        /// Whether the comm channel should log all traffic to file. Note: This can produce a lot of data so it is advised to turn off as often as possible.
        /// </summary>
        public bool LoggingEnabled { get; private set; }

        /// <summary>
        /// Initializes a new instance of the CommChannelParametersBase class.
        /// </summary>
        /// <param name="strChannel">Port to connect to/open.</param>
        /// <param name="eCommDevice">Comm device type.</param>
        /// <param name="isLoggingEnabled">Enables comm debug log.</param>
        public CommChannelParametersBase(string strChannel, enuCommDeviceType eCommDevice, bool isLoggingEnabled = false)
        {
            // The values are set once here and cannot be changed after construction.
            Channel = strChannel;
            CommDevice = eCommDevice;
            LoggingEnabled = isLoggingEnabled;
        }
    }
}
