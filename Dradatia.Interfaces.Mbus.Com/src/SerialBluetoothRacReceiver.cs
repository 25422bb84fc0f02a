using System;
using System.IO.Ports;
using System.Threading;

namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Class to deal with the Easydata using M-Bus GRBT protocol.
    /// </summary>
    internal class SerialBluetoothRacReceiver : SerialPortBase
    {
        private SerialBluetoothRacReceiver()
        { }

        /// <summary>
        /// Class to deal with Easydata Bluetooth connection handling.
        /// </summary>
        /// <param name="Port">Comport which should be used.</param>
        public SerialBluetoothRacReceiver(string Port)
            : base(Port)
        {
            // The rate is set on the base port before opening. The BaudRate override only sets
            // timing.
            base.BaudRate = 115200;                             //changed from default baudrate --> got totally confused without changing the baudrate
            SuppressEcho = enuSuppressEcho.OFF;                 //echo specified on applicationlayer
            MessageBlockWriteMode = true;
            MinimalTimeBeforeNewMessageSending = 0;            //changed from required for bluetooth to application timming
            MaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent = 1;       //value determined empirically
            MaxTimeToWaitBeforeSendingDataReceivedEvent = 10;                      //value determined empirically

            if (IsOpen)
            {
                Close();
            }
            Open();
            BaudRate = 115200;
        }

        /// <summary>
        /// This class reports the same device type as the 868 receiver.
        /// </summary>
        public override enuCommDeviceType CommDeviceType { get { return enuCommDeviceType.BluetoothHydroRec868; } }

        /// <summary>
        /// Indicates the connection state whether it incorporates the CD or Reset_Out pin.
        /// </summary>
        public override enuConnectionState ConnectionState
        {
            get
            {
                if (IsOpen && !CDHolding)
                    return enuConnectionState.Connecting;
                else if (IsOpen && CDHolding)
                    return enuConnectionState.Connected;
                else
                    return enuConnectionState.Disconnected;
            }
        }

        private int _intBaudRate = 115200;
        public override int BaudRate
        {
            set { setBaudRate(value); }
            get { return _intBaudRate; }
        }


        /// <summary>
        /// _intBaudRate is never updated here, so the getter always returns 115200.
        /// </summary>
        private void setBaudRate(int BaudRate)
        {
            //Berechnung der minimalen zeitabstände zwischen zeichen wenn am Bluetooth Adapter die baudrate BaudRate
            //aktiviert wird.
            MinimalTimeBeforeNewCharacterSending = calculateMilisecondsRequiredToSendByte(BaudRate, 8, 1, 1, 0) * 2;      //uses datatype instead of 10V-protocol.
        }

        public override void Open()
        {
            int intMaxRetrys = 3;
            int intRetrys = 0;
            Exception portOpenException = null;

            //1. try
            try
            {
                base.Open();

            }
            catch (Exception ex)
            {
                portOpenException = ex;
            }

            while (!IsOpen && (intRetrys < intMaxRetrys))
            {
                intRetrys++;
                System.Threading.Thread.Sleep(100);
                //further retrys
                try
                {
                    base.Open();
                }
                catch (Exception ex)
                {
                    portOpenException = ex;
                }
            }

            if (!IsOpen)
            {
                if (portOpenException != null)
                    throw new Exception("The port could not be opened!", portOpenException);

                throw new Exception("The port could not be opened!");
            }
        }

        public override bool IsOpen
        {
            get
            {
                // Unlike the other adapters, this one counts as open without CD or CTS.
                // ConnectionState still depends on CD.
                if (!base.IsOpen)
                    return false;
                return true;
            }
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
