/*
 * Serial channel for the BluetoothPuE device that counts the port as open only while carrier
 * detect is held. The constructor reopens the port and then sets 300 baud. Setting BaudRate writes
 * a KE baud-rate message to the adapter with the delays zeroed for that send, then derives the
 * inter-character delay from the new rate. Open polls for the carrier before it gives up.
 */
using Dradatia.Interfaces.Mbus.Com;
using System;
using System.IO.Ports;
using System.Threading;

namespace Dradatia.Interfaces.Mbus.Com
{
    internal class SerialBluetooth : SerialPortBase
    {
        private SerialBluetooth()
        { }

        public SerialBluetooth(string Port)
            : base(Port)
        {
            SuppressEcho = enuSuppressEcho.AUTO;

            if (IsOpen)
            {
                Close();
            }
            Open();
            // The setter writes a command over the port, so it must run after Open has succeeded.
            BaudRate = 300;
        }

        public override enuCommDeviceType CommDeviceType { get { return enuCommDeviceType.BluetoothPuE; } }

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

        /// <summary>
        /// Holds the last rate that was sent to the adapter, and the getter returns this value.
        /// </summary>
        int _intBaudRate = 300;
        public override int BaudRate
        {
            set { setBaudRate(value); }
            get { return _intBaudRate; }
        }


        private void setBaudRate(int BaudRate)
        {
            msgBT_KE_SetBaudrate msgBaudrate = new msgBT_KE_SetBaudrate(7, enuParity.Even, 1, BaudRate);
            // Saved so that the zero used for the fast command send can be put back afterwards.
            long MinimalTimeBeforeRespondingValue = MinimalTimeBeforeResponding;

            MinimalTimeBeforeResponding = 0;
            // This is not restored after Write; it is recomputed from the new rate two lines
            // below.
            MinimalTimeBeforeNewCharacterSending = 0;
            Write(msgBaudrate);
            MinimalTimeBeforeResponding = MinimalTimeBeforeRespondingValue;

            //berechnung der minimalen zeitabstände zwischen zeichen wenn am Bluetooth Adapter die baudrate BaudRate
            //aktiviert wird.
            MinimalTimeBeforeNewCharacterSending = calculateMilisecondsRequiredToSendByte(BaudRate, 7, 1, 1, 1) * 2;

            // Stored only after Write returns, so if Write throws, the previous rate is still
            // reported.
            _intBaudRate = BaudRate;
        }

        public override void Open()
        {

            int intMaxLoops = 50;
            int intCurrentLoop = 0;
            base.Open();
            // Waits at most 50 times 100 ms, about 5 seconds, for IsOpen, which also needs carrier
            // detect.
            while ((!IsOpen) && (intCurrentLoop < intMaxLoops))
            {
                intCurrentLoop++;
                System.Threading.Thread.Sleep(100);
            }
            if (!IsOpen)
            {
                // Closes the underlying port directly before throwing, so a port that opened
                // without carrier is not left open.
                _SerialPort.Close();
                throw new Exception("The port could not be opened!");
            }
        }

        public override bool IsOpen
        {
            get
            {
                if (!base.IsOpen)
                    return false;
                // Being open at OS level is not enough. Because this already requires carrier,
                // ConnectionState reports Connected whenever IsOpen is true, unless the carrier
                // drops between the two reads.
                return CDHolding;
            }
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
