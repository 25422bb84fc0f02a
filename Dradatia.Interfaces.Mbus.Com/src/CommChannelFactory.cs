/*
 * Builds a channel object from the device type and channel string in a CommChannelParameters
 * object. Only Channel and CommDevice are read here, so LoggingEnabled plays no part in the
 * choice. Each case returns straight away, so no case falls through.
 */
using Dradatia.Interfaces.Mbus.Com;

namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Factory class to create a comm channel based on CommChannelParameters.
    /// </summary>
    public class CommChannelFactory
    {
        /// <summary>
        /// Creates a new ICommChannel instance based on the parameters provided.
        /// </summary>
        /// <param name="parameters">Parameters required to configure comm port.</param>
        /// <returns></returns>
        public static ICommChannel GetCommChannelInstance(CommChannelParameters parameters)
        {
            // A null parameters object throws a NullReferenceException here, before any channel is
            // built.
            switch (parameters.CommDevice)
            {
                case enuCommDeviceType.BluetoothPuE:
                    return new SerialBluetooth(parameters.Channel);
                case enuCommDeviceType.BluetoothM2C:
                    return new SerialBluetoothM2C(parameters.Channel);
                // Both M2C device types use one class, and the v2 type adds only the extra true
                // argument.
                case enuCommDeviceType.BluetoothM2Cv2:
                    return new SerialBluetoothM2C(parameters.Channel, true);
                case enuCommDeviceType.BluetoothED:
                    return new SerialBluetoothED(parameters.Channel);
                case enuCommDeviceType.BluetoothHydroRec868:
                    return new SerialBluetoothHydroReceiver868(parameters.Channel);
                case enuCommDeviceType.BluetoothRac:
                    return new SerialBluetoothRacReceiver(parameters.Channel);
                case enuCommDeviceType.ComPort:
                    return new SerialStandard(parameters.Channel);
                case enuCommDeviceType.NetworkIpv4Port:
                    return new SerialNetwork(parameters.Channel);
                // Device types not listed above fall back to a plain serial port, the same as
                // ComPort.
                default:
                    return new SerialStandard(parameters.Channel);
            }
        }
    }
}
