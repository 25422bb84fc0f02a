namespace AmbusIS
{
    public partial class AmbusISCommunicator
    {
        /// <summary>
        /// Sends command to set Medium (memory 0x000A, read back by getMedium)
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="intMedium">Medium</param>
        /// <returns>success</returns>
        bool setMedium(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intMedium)
        {
            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "0F03000A" + intMedium.ToString("X2"), false);
        }

        /// <summary>
        /// Sends command to set Meter Reading, with the VIF getMeterReading asks for
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="strVersionByte">Version Byte to choose the VIF</param>
        /// <param name="intMeterReading">Meter Reading</param>
        /// <returns>success</returns>
        bool setMeterReading(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, string strVersionByte, int intMeterReading)
        {
            string strVIF = "03";
            int intValue = intMeterReading;

            switch (strVersionByte)
            {
                case "62":
                case "66":
                case "6A":
                case "6E":
                    // m³ is read from litres with factor 0.001 (getCounterValue), so it is written in litres.
                    strVIF = "13";
                    intValue = intMeterReading * 1000;
                    break;
                case "63":
                case "67":
                case "6B":
                case "6F":
                    strVIF = "6E";
                    break;
            }

            // Four bytes, low byte first: 1000 gives "E8030000".
            string strHelp = intValue.ToString("X8");
            strHelp = strHelp.Substring(6, 2) + strHelp.Substring(4, 2) + strHelp.Substring(2, 2) + strHelp.Substring(0, 2);

            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "04" + strVIF + strHelp, false);
        }

        /// <summary>
        /// Sends command to set Primary Address
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="strVersionByte">Version Byte</param>
        /// <param name="strManufacturer">Manufacturer</param>
        /// <param name="intNewAddress">new Primary Address</param>
        /// <returns>success</returns>
        bool setPrimaryAddress(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, string strVersionByte, string strManufacturer, int intNewAddress)
        {
            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "017A" + intNewAddress.ToString("X2"), false);
        }
    }
}
