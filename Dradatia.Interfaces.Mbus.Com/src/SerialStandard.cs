namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Wrapp around SerialPort
    /// </summary>
    /// <remarks></remarks>
    internal class SerialStandard : SerialPortBase
    {

        #region "    Constructors"

        /// <summary>
        /// Reports only Connected or Disconnected from IsOpen; Connecting is never returned here.
        /// </summary>
        public override enuConnectionState ConnectionState
        {
            get
            {
                if (IsOpen)
                    return enuConnectionState.Connected;
                else
                    return enuConnectionState.Disconnected;
            }
        }

        public override int BaudRate
        {
            get
            {
                return base.BaudRate;
            }

            set
            {
                // Routed through setBaudRate so every baud change also recomputes the send pacing.
                setBaudRate(value);
            }
        }

        private void setBaudRate(int BaudRate)
        {
            base.BaudRate = BaudRate;

            // hack for faster data handling at higher speeds
            // send characters in a block (to mimic other clients)
            MinimalTimeBeforeNewCharacterSending = calculateMilisecondsRequiredToSendByte(BaudRate, 7, 1, 1, 1) * 2;
        }

        private SerialStandard()
        {
        }

        /// <summary>
        /// constructor for native serial port
        /// </summary>
        /// <param name="Port"></param>
        /// <remarks></remarks>
        public SerialStandard(string Port) : base(Port)
        {
            // Port may already be open from the base constructor; closing first lets the settings
            // below take effect on the Open call.
            if (IsOpen)
            {
                Close();
            }

            // hack needed for reliable Timer Variable updates
            MessageBlockWriteMode = true;
            DtrEnable = true;
            RtsEnable = true;
            Open();
        }

        #endregion
    }
}
