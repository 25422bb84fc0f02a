using System;
using System.IO.Ports;

namespace Dradatia.Interfaces.Mbus.Com
{
    /* 
        Connect PuE Beetest to Bluetooth Adapter
             7 Data Bits
             no Handshake
         115200 Baud

    Bluetooth Adapter

         The specification of the the RS-232 interface is as follows :  

         Data format: 7 bits data, zero parity, 1 start bit, 1 stop bit
         Baud rate = 300, 600, 1200, 2400, 4800 and 9600 (default) baud

         The Bluetooth module can receive serial data at rating between 300  and  9600 bps. The preset baud rate
         is 115200. With the exception of the first command setting the baud rate, 
                         the commands are sent to the   Bluetooth   module at baud rate 115200. The first command
                         should be always the command to set the data rate at which the PuE is transmitting.

                         The opening character sequences are:  

         <FF>04 comm data bits stop bits data pattern Parity mask   for data transmission
         <FF>05 comm data bits stop bits data pattern Parity mask   for weak connection

         FF:   255 decimal, character for controlling the Bluetooth module.
         04 and 05 is the command code used to control the bluetooth module.
         The next characters are the data bytes supporting the command function. Data bytes may be in Hex, Decimal  or ASCII format.
         The closing character sequence are 

         <FF><0A><0D>
         Application programming example: 
                         Command to program a data rate of 300 Bd.
                         Character sequence for good connection: <FF>04<FF>408<FF>408<FF><0A><0D>
                         Character sequence for   weak connection: <FF>05<FF>408<FF>408<FF><0A><0D>
                         The PuE must be set to give a data rate of 300 Bd, 7bits, 1 stopbit, Parity even.

         Recommendation
                  It is recommended that time gaps between the characters transmitted to the Bluetooth  module   are not exceeding the time gaps that 
         correspond to the baud rate selected for communication with PuE beetle. Should it occur, the module is sending out the content of buffer 
         memory that contains the characters that have not exceeded the above mentioned time gaps. To overcome this,  serial data transmission should 
         be concentrated into blocks of characters, that are compiled in controlling processor and then sent to the module. 
     
         Pin Assignments in  D-sub Connector for the Bluetooth Module 
         Pin  8 CTS   (Clear to Send signal, input,  logical High -> OFF Bluetooth Module)
         Pin  9 DTR (Data Terminal Ready, input, connected directly to VCC)
         Pin  3 RS-232 RD (Receive Data Signal)
         Pin  2 RS-232 TD (Transmit Data Signal)
         Pin  5 GND

         Bluetooth Hardware Driver
         Should be installed the latest drivers available from Bluetooth module manufacturer. For Windows XP, Service Pack 2 has a Bluetooth  driver included (Microsoft Bluetooth Stack).  This  driver is   not supporting all features of the IVS Bluetooth Module. The drivers available from Broadcom and Cambridge Silicon Radio are compatible  with the IVS Bluetooth module.

         Bluetooth COM port assignment
     
         PC (Windows)  will  only recognize a COM port number provided the Bluetooth module is connected.

         ATTENTION: If the module is pre-configured for connecting to a peripheral that is not able to make  a   CTS  –   high, the PC application program controlling the Bluetooth module and the PuE must send the command  (0x02F3)     before trying to establish connection.


         */

    /// <summary>
    /// Class to deal with Easydata using M-Bus GRBT protocol.
    /// </summary>
    internal class SerialBluetoothED : SerialPortBase
    {
        private SerialBluetoothED()
        { }

        /// <summary>
        /// Class to deal with Easydata Bluetooth connection handling.
        /// </summary>
        /// <param name="Port">Comport which should be used.</param>
        public SerialBluetoothED(string Port)
            : base(Port)
        {
            // This runs in the constructor, so creating the object opens the port and sends
            // commands to the adapter.
            initBluetoothPort();
        }

        /// <summary>
        /// Initializes the bluetooth port. Initialisation of CR1000 required special initialization of the bluetooth port.
        /// </summary>
        private void initBluetoothPort()
        {
            //Bluetooth over KE System suppresses echo, because connection transparency can be changed easily 
            //correction of echo is not necessary
            SuppressEcho = enuSuppressEcho.OFF;

            // Reopening clears any previous state before the first command.
            if (IsOpen)
                Close();

            Open();


            //Set Certain Baudrate and parameters on Bluetooth Adapter
            iMessage msgBaudrate = new msgBT_ED_SetBaudrate(7, enuParity.Even, 1, 300);
            // The full setup command, with data bits, parity and stop bits, has to be sent before
            // any plain baud command.
            sendBTCommand(msgBaudrate);


            //set default bluetooth adapter to 300 baud (this is the sfterw dfault baudrate)
            BaudRate = 300;
        }

        public override enuCommDeviceType CommDeviceType { get { return enuCommDeviceType.BluetoothED; } }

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

        int _intBaudRate = 300;
        public override int BaudRate
        {
            set { setBaudRate(value); }
            get { return _intBaudRate; }
        }


        /// <summary>
        /// This sends only the baud code. It throws for rates the adapter message does not support,
        /// and in that case _intBaudRate stays unchanged.
        /// </summary>
        private void setBaudRate(int BaudRate)
        {
            //set baudrate for the attached pue beetle
            iMessage MsgBaudrate = new msgBT_ED_SetBaudrate(BaudRate);
            sendBTCommand(MsgBaudrate);


            //Berechnung der minimalen zeitabstände zwischen zeichen wenn am Bluetooth Adapter die baudrate BaudRate
            //aktiviert wird.
            MinimalTimeBeforeNewCharacterSending = calculateMilisecondsRequiredToSendByte(BaudRate, 7, 1, 1, 1) * 2;

            _intBaudRate = BaudRate;



        }

        /// <summary>
        /// Sends a command with no response or character delays. Only the response delay is
        /// restored, so the caller has to set the character gap again afterwards.
        /// </summary>
        private void sendBTCommand(iMessage msg)
        {
            long MinimalTimeBeforeRespondingValue = MinimalTimeBeforeResponding;       //Ablegen der aktuellen Einstellungen
            MinimalTimeBeforeResponding = 0;
            MinimalTimeBeforeNewCharacterSending = 0;                                 //Anpassungen um die Nachricht schnell zu versenden
            Write(msg);                                                                   //Baudrate versenden
            MinimalTimeBeforeResponding = MinimalTimeBeforeRespondingValue;            //restore der originalen einstellungen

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
