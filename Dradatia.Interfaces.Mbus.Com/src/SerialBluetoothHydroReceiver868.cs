using System;
using System.IO.Ports;
using System.Threading;

namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Class to deal with the Easydata using M-Bus GRBT protocol.
    /// </summary>
    internal class SerialBluetoothHydroReceiver868 : SerialPortBase
    {
        private SerialBluetoothHydroReceiver868()
        { }

        /// <summary>
        /// Class to deal with Easydata Bluetooth connection handling.
        /// </summary>
        /// <param name="Port">Comport which should be used.</param>
        public SerialBluetoothHydroReceiver868(string Port)
            : base(Port)
        {
            // The rate is set on the base port before opening. The override of the BaudRate setter
            // below only recalculates timing.
            base.BaudRate = 19200;                              //changed from default baudrate --> got totally confused without changing the baudrate
            SuppressEcho = enuSuppressEcho.OFF;                 //echo specified on applicationlayer
            // Messages are written as whole blocks.
            MessageBlockWriteMode = true;
            MinimalTimeBeforeNewMessageSending = 10;            //changed from required for bluetooth to application timming
            MaxTimeToWaitForNewCharacterBeforeSendingDataReceivedEvent = 100;       //value determined empirically
            MaxTimeToWaitBeforeSendingDataReceivedEvent = 100;                      //value determined empirically

            if (IsOpen)
            {
                Close();
            }
            Open();
            // This uses the override, so it only sets the character gap for 8 data bits, one start
            // bit, one stop bit and no parity.
            BaudRate = 19200;
        }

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

        private int _intBaudRate = 19200;
        public override int BaudRate
        {
            set { setBaudRate(value); }
            get { return _intBaudRate; }
        }


        /// <summary>
        /// _intBaudRate is never updated, so the getter always returns 19200.
        /// </summary>
        private void setBaudRate(int BaudRate)
        {
            //Berechnung der minimalen zeitabstände zwischen zeichen wenn am Bluetooth Adapter die baudrate BaudRate
            //aktiviert wird.
            MinimalTimeBeforeNewCharacterSending = calculateMilisecondsRequiredToSendByte(BaudRate, 8, 1, 1, 0) * 2;      //uses datatype instead of 10V-protocol.
        }

        public override void Open()
        {
            // This makes four attempts in total, about 100 ms apart. The last exception is kept as
            // the inner exception.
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
                _SerialPort.Close();
                if (portOpenException != null)
                    throw new Exception("The port could not be opened!", portOpenException);

                throw new Exception("The port could not be opened!");
            }
        }

        public override bool IsOpen
        {
            get
            {
                if (!base.IsOpen)
                    return false;
                //Bluetooth Demo Adapter --> CD holding normally not possible --> CTS is accepted as well
                return CDHolding || CtsHolding;
            }
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
