/*
 * Declares the contract for a byte-oriented communication channel. It is opened and closed, writes
 * iMessage objects and reads pending input as text or bytes. It reports received data, sent data,
 * errors, pin changes and connection-state changes through events. The enum lists the device kinds
 * a channel can report through CommDeviceType, and the interface extends IDisposable, so callers
 * release a channel by disposing it.
 */
using System;
using System.Drawing.Printing;

namespace Dradatia.Interfaces.Mbus.Com
{
    public enum enuCommDeviceType
    {
        ComPort,
        BluetoothPuE,
        BluetoothM2C,
        BluetoothM2Cv2,
        BluetoothED,
        BluetoothHydroRec868,
        BluetoothRac,
        NetworkIpv4Port,
        UsbSerialAmberWireless,
        UsbSerialRs232Adapter
    }

    /// <summary>
    /// Interface for communication channels implementing the Dradatia MBus Communication protocol (version 1.12).
    /// Implemented by SerialStandard
    /// </summary>
    /// <remarks></remarks>
    public interface ICommChannel : IDisposable
    {
        bool AutoResetSendTimers { get; set; }

        int BaudRate { get; set; }

        long BytesReceived { get; }

        /// <summary>
        /// SerialStandard derives this from IsOpen, so with that class it is only ever Connected or
        /// Disconnected, never Connecting.
        /// </summary>
        enuConnectionState ConnectionState { get; }

        enuCommDeviceType CommDeviceType { get; }

        bool IsOpen { get; }

        bool LoggingEnabled { get; set; }

        string ReadExistingAsString();
        byte[] ReadExistingAsBytes();
        int MaxTimeToWaitBeforeSendingDataReceivedEvent { get; set; }
        int MaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent { get; set; }
        long MinimalTimeBeforeResponding { get; set; }
        enuSuppressEcho SuppressEcho { get; set; }
        string ChannelName { get; set; }
        enuParity Parity { get; set; }
        void Write(iMessage msg);
        event EventHandler<DataEventArgs> DataReceived;

        event EventHandler<DataEventArgs> DataSent;

        event EventHandler<ErrorReceivedEventArgs> ErrorReceived;

        event EventHandler<PinChangedEventArgs> PinChanged;

        event EventHandler<ConnectionStateChangingEventArgs> ConnectionStateChanging;
        void Open();
        void Close();
        void SaveCommLog(string path);
    }
}
