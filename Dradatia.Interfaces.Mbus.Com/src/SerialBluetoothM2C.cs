/*
 * Drives a Bluetooth serial adapter reached through a local serial port that is fixed at 57600
 * baud, 7 data bits and even parity. The line rate toward the far end is not changed on the port.
 * Instead the code writes a set-baudrate message, whose type depends on the _isV2 flag, and
 * remembers the requested rate locally. Received data is cut to 7 bits per byte, and the
 * connection state comes from the port's Carrier Detect line.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace Dradatia.Interfaces.Mbus.Com
{
    internal class SerialBluetoothM2C : SerialPortBase
    {
        /// <summary>
        /// Rate last requested of the adapter. BaudRate returns this rather than the local port's
        /// rate, which keeps the value initBluetoothPort gave it.
        /// </summary>
        private int _intBaudRate = 300;

        private bool _isV2 = false;


        public override enuCommDeviceType CommDeviceType
        {
            get { return (!_isV2) ? enuCommDeviceType.BluetoothM2C : enuCommDeviceType.BluetoothM2Cv2; }
        }

        public override enuConnectionState ConnectionState
        {
            get
            {
                // An open port without Carrier Detect counts as Connecting and an open port with
                // it as Connected. A closed port is Disconnected whatever CD shows.
                if (IsOpen && !CDHolding) return enuConnectionState.Connecting;
                else if (IsOpen && CDHolding) return enuConnectionState.Connected;
                else return enuConnectionState.Disconnected;
            }
        }


        private SerialBluetoothM2C()
        {
        }

        public SerialBluetoothM2C(string Port)
            : base(Port)
        {
            // Runs after the base constructor has created the port and started the poller.
            initBluetoothPort();
        }

        public SerialBluetoothM2C(string Port, bool isV2)
            : base(Port)
        {
            _isV2 = isV2;
            initBluetoothPort();
        }

        private void initBluetoothPort()
        {
            SuppressEcho = enuSuppressEcho.AUTO;

            if (this.IsOpen) Close();

            // base.BaudRate sets the local port directly and bypasses the override below, which
            // would send a message instead.
            base.BaudRate = 57600;
            this.DataBits = 7;
            this.Parity = Parity.Even;
            this.Open();
            // This goes through the override, so it writes the adapter's set-baudrate command over
            // the port that was just opened.
            this.BaudRate = 300;
        }

        public override int BaudRate
        {
            get { return _intBaudRate; }
            set { setBaudRate(value); }
        }

        private void setBaudRate(int BaudRate)
        {
            iMessage msg;

            if (!_isV2) msg = new msgBT_M2C_SetBaudrate(BaudRate);
            else msg = new msgBT_M2Cv2_SetBaudrate(BaudRate);

            // With echo suppression OFF, Write does not queue the command bytes for echo matching;
            // AUTO is restored afterwards.
            this.SuppressEcho = enuSuppressEcho.OFF;
            this.Write(msg);
            this.SuppressEcho = enuSuppressEcho.AUTO;

            _intBaudRate = BaudRate;
        }

        public override string ReadExistingAsString()
        {
            var receivedRawString = base.ReadExistingAsString();
            var convertedRecievedString = new System.Text.StringBuilder();

            foreach (var rawChar in receivedRawString.ToCharArray())
            {
                // Drops the top bit, so 0xC1 (193) % 128 gives 65, 'A'.
                convertedRecievedString.Append((char)(rawChar % 128));
            }
            return convertedRecievedString.ToString();
        }

        public override byte[] ReadExistingAsBytes()
        {
            var receivedRawBytes = base.ReadExistingAsBytes();

            for (int pos = 0; pos < receivedRawBytes.Length; pos++)
            {
                receivedRawBytes[pos] = (byte)(receivedRawBytes[pos] & 0x7F);//0b01111111
            }

            return receivedRawBytes;
        }

        private void WaitUntilMessageTransfered()
        {
        }

        public override void Open()
        {
            base.Open();
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
