/*
 * Reads and writes the settings of one M-Bus counter device through the MBusRacX ActiveX control
 * on a serial port. readParameters and writeParameter follow the same frame. Each opens the port
 * with the instance's timing fields and addresses the device by bus scan, primary address or
 * secondary selection according to ConnectionType. It then runs a fixed order of get or set
 * requests and, in finally, deselects the device and closes the port. Every request goes through
 * sendRawDataHex and waitForReceivedAnswer, and replies come back through receiveDataHex either as
 * raw hex or as '|'-separated cooked text. The version byte read first decides the unit, the
 * debounce filter and the request codes that later reads use, so the read order matters.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using AmbusIS;
using System.Text;

namespace AmbusIS
{
    /// <summary>
    /// Class to comunicate with M-Bus with "Ambus Box IS"
    /// </summary>
    public partial class AmbusISCommunicator
    {
        /// <summary>
        /// Read by initConnection to choose the address and by closeConnection to decide whether a
        /// deselect is sent; a value other than 0, 1 or 2 gives address 0 and no selection.
        /// </summary>
        public int ConnectionType;  //0=Bus,1=Primary,2=Secondary
        /// <summary>
        /// Passed to the control as COMFIFOOn, 1 when true and 0 when false, each time initCOMPort
        /// builds a control.
        /// </summary>
        public bool UseFIFO { get; set; }   //using FIFO

        /// <summary>
        /// Serial port number handed to APPInitCom; the constructor overwrites the default with the
        /// digits that follow the first three characters of the port name.
        /// </summary>
        public uint Port = 1;
        /// <summary>
        /// Baud rate handed to APPInitCom. writeParameter replaces it after a successful baud rate
        /// switch, and readParameters copies it into the container because the device's rate is not
        /// read from the reply.
        /// </summary>
        public uint BusSpeed = 2400;
        /// <summary>
        /// These timing values are copied unchanged into the control's COM properties by
        /// initCOMPort. Only TimeoutOffset is set by the constructor; the others keep these
        /// defaults unless a caller changes the public fields before a read or write.
        /// </summary>
        public int TimeoutOffset = 500;
        public int Timeout = 330;
        public int TimeoutByte = 50;
        public int Deadtime = 11;
        public int Retries = 3;



        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="strComPort">COM Port to use</param>
        /// <param name="intBaudRate">Baud Rate</param>
        /// <param name="intConnectionType">Connection Type</param>
        /// <param name="intTimeoutOffset">Timeout</param>
        public AmbusISCommunicator(string strComPort, int intBaudRate, int intConnectionType, int intTimeoutOffset)
        {
            // The first three characters are dropped and the rest is parsed as the port number, so
            // "COM4" gives 4 and "COM12" gives 12. A name of fewer than three characters, or a
            // remainder that is not a number, throws here.
            this.Port = UInt32.Parse(strComPort.Substring(3, strComPort.Length - 3));
            // Rates below 300 fall back to 2400, so 1200 stays 1200 while 0 or a negative value
            // becomes 2400; writeParameter applies the same rule after switching the rate.
            this.BusSpeed = Convert.ToUInt32(300 <= intBaudRate ? intBaudRate : 2400);
            this.ConnectionType = intConnectionType;
            this.TimeoutOffset = intTimeoutOffset;
        }

        /// <summary>
        /// Open COM Port 
        /// </summary>
        /// <returns>M-Bus Comunication</returns>
        MBUSRACXCTRLLib.MBusRacX initCOMPort()
        {
            //Set Timeout
            MBUSRACXCTRLLib.MBusRacX mbsMBus = new MBUSRACXCTRLLib.MBusRacX();    //MBusActiveX
            // Each call creates a new control, so every timing and FIFO setting is applied again
            // before APPInitCom opens the port. writeParameter relies on this when it reopens the
            // port after a baud rate change.
            mbsMBus.COMTimeoutOffset = TimeoutOffset;
            mbsMBus.COMTimeout = Timeout;
            mbsMBus.COMTimeoutByte = TimeoutByte;
            mbsMBus.COMDeadtime = Deadtime;
            mbsMBus.COMRetries = Retries;
            mbsMBus.COMFIFOOn = UseFIFO ? 1 : 0;

            //Open Port
            mbsMBus.APPInitCom((int)this.Port, (int)this.BusSpeed);
            // RTS and DTR are raised after the port is opened. The returned control is the one
            // that every later request, closeConnection and closeCOMPort must receive.
            mbsMBus.COMSetRTS();
            mbsMBus.COMSetDTR();

            return mbsMBus;
        }

        /// <summary>
        /// Close COM Port and destroy Mbus Comunicationssession
        /// </summary>
        /// <param name="mbsMBus">M-Bus Comunication</param>
        void closeCOMPort(MBUSRACXCTRLLib.MBusRacX mbsMBus)
        {
            // Only the port is closed. Deselecting a secondary-addressed device is
            // closeConnection's job, and both public methods call it first.
            mbsMBus.COMClose();
        }

        /// <summary>
        /// Inits Connection with M-Bus Eq.
        /// </summary>
        /// <param name="mbsMBus">M-Bus Comunication</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecondaryAddress">Secondary Address</param>
        /// <returns>the Allocated Address</returns>
        int initConnection(MBUSRACXCTRLLib.MBusRacX mbsMBus, int intPrimaryAddress, int intSecondaryAddress)
        {
            // Stays 0 when ConnectionType has none of the three handled values, so requests then
            // go to address 0.
            int intAllocatedAddress = 0;

            switch (this.ConnectionType)
            {
                // 254 is the M-Bus address at which any single connected device answers, so no
                // selection step is needed.
                case 0:     //Busscan
                    intAllocatedAddress = 254;
                    break;
                case 1:     //Primary
                    // Primary mode talks to the caller's address directly, with no telegram sent
                    // here.
                    intAllocatedAddress = intPrimaryAddress;
                    break;
                case 2:     //Secondary
                    // 253 is the M-Bus address used after secondary selection. The selection
                    // telegram is CI 52, then the byte-reversed serial, then FFFFFFFF as wildcards
                    // for the remaining identification fields. For example, serial 12345678 gives
                    // "5278563412FFFFFFFF".
                    intAllocatedAddress = 253;
                    mbsMBus.APPSNDUDHex(intAllocatedAddress, "52" + getMBusSecondaryAddress(intSecondaryAddress) + "FFFFFFFF");
                    // If the device does not answer the selection, -1 is returned. Callers do not
                    // check it; they use it as the address for every later request and for
                    // closeConnection.
                    if (!waitForReceivedAnswer(mbsMBus)) 
                    { 
                        intAllocatedAddress = -1; 
                    } 
                    break;
            }
            return intAllocatedAddress;
        }

        /// <summary>
        /// Close Connection with M-Bus Device
        /// </summary>
        /// <param name="mbsMBus">M-Bus Comunication</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        void closeConnection(MBUSRACXCTRLLib.MBusRacX mbsMBus, int intPrimaryAddress)
        {
            // Only secondary mode selected a device, so only that mode sends SND_NKE to release
            // it. Callers pass the allocated address here, which is 253 in that mode. The answer
            // status is ignored.
            if (this.ConnectionType == 2)//Secondary
            {
                mbsMBus.APPSNDNKE(intPrimaryAddress);
                waitForReceivedAnswer(mbsMBus);
            }
        }

        /// <summary>
        /// Calculates "M-Bus Style" addresses of Byte-Arrays
        /// </summary>
        /// <param name="intAddress">Address</param>
        /// <returns>Secondary Address</returns>
        private string getMBusSecondaryAddress(int intAddress)
        {
            // Leading zeros are added, and the next step keeps the last eight characters, so the
            // serial always yields eight digits. For example, 4711 becomes "00004711".
            String strMBusSecondaryAddress = "00000000" + intAddress.ToString();
            String strSecondaryAddress = "";

            strMBusSecondaryAddress = strMBusSecondaryAddress.Substring(strMBusSecondaryAddress.Length - 8, 8);

            // The eight digits are walked backwards two at a time, which reverses the byte order
            // as M-Bus sends identification numbers. For example, "12345678" becomes "78563412".
            for (int i = strMBusSecondaryAddress.Length; i > 0; i = i - 2)
            {
                strSecondaryAddress += strMBusSecondaryAddress.Substring(i - 2, 2);
            }


            return strSecondaryAddress;
        }
        
		/// <summary>
        /// Calculates "normal" secondary addresses (used in this class as destination address)
        /// </summary>
        /// <param name="intSecondaryAddress">Address</param>
        /// <returns>Secondary Address</returns>
        private string getSecondaryAddress(int intSecondaryAddress)
        {
            String strSecondaryAddress = "";
            // This produces the same string as getMBusSecondaryAddress: it pads to eight digits,
            // keeps the last eight, and reverses the digit pairs.
            String strHelpSecAddress = "00000000" + intSecondaryAddress.ToString();

            strHelpSecAddress = strHelpSecAddress.Substring(strHelpSecAddress.Length - 8, 8);

            // The loop starts at the last pair (index 6) and steps down to index 0. For "00004711"
            // it appends "11", "47", "00" and "00", giving "11470000".
            for (int i = strHelpSecAddress.Length - 2; i >= 0; i = i - 2)
            {
                strSecondaryAddress += strHelpSecAddress.Substring(i, 2);
            }


            return strSecondaryAddress;
        }

        private bool waitForReceivedAnswer(MBUSRACXCTRLLib.MBusRacX mbsCommunicator)
        {
            // This starts as true, so any final status other than 4 counts as an answer.
            bool bolReplied = true;

            // The control reports 255 while a reception is still in progress. The method polls
            // every 10 ms and returns only once the status has changed.
            while (mbsCommunicator.APPReceiveTest == 255)	//wait until all bytes was read
            {
                System.Threading.Thread.Sleep(10);
            }

            var varReceiveTest = mbsCommunicator.APPReceiveTest;
            var varReceiveError = mbsCommunicator.APPReceiveError;

            // The status is read again after the loop. Only 4 is treated as no reply; the two
            // values copied above are not used.
            if (mbsCommunicator.APPReceiveTest == 4) { bolReplied = false; }

            return bolReplied;
        }

        /// <summary>
        /// creates a M-Bus Telegramm
        /// the caller has to add all parameters before the parameter-Num
        /// </summary>
        bool sendRawDataHex(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecondaryAddress, string strTelegram, bool bolShortTelegram)
        {
            // False unless the device answers with more than one byte.
            bool bolOk = false;
            string strSendHex = "";

            // A short telegram is sent exactly as the caller gave it. sendRawDataHex uses this for
            // single command bytes such as the baud rate codes and "50".
            if (bolShortTelegram)
            {
               strSendHex = strTelegram; 
            }
            else
            {
               // A long telegram is CI 51, then the byte-reversed serial, then sixteen F
               // characters, then the caller's data. For example, serial 12345678 with "486D"
               // gives "5178563412" + "FFFFFFFFFFFFFFFF" + "486D".
               strSendHex = "51" + getSecondaryAddress(intSecondaryAddress) + "FFFFFFFFFFFFFFFF" + strTelegram;
            }

            // The telegram goes to the given primary address. That is the allocated address in
            // readParameters and the stored device address in writeParameter.
            mbsCommunicator.APPSNDUDHex(intPrimaryAddress, strSendHex);
            if (waitForReceivedAnswer(mbsCommunicator))
            {
                // A raw reply of two hex characters or fewer counts as failure even when the
                // control saw an answer.
                if (mbsCommunicator.APPRetrieveRawDataHex.Length > 2)
                { 
                    bolOk = true;
                }
            }

            return bolOk;

        }

        /// <summary>
        /// convert the Telegrams into data
        /// </summary>
        string receiveDataHex(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, bool bolRawData, bool bolNeedsNewRequest)
        {
            // Returned as empty when raw data carries no recognised prefix.
            string strReceivedRawData = "";

            String strReceiveDataHex = "";

            if (bolNeedsNewRequest)
            {
                // A fresh REQ_UD2 is needed when the last reply was only the answer to a send. The
                // wait's result is ignored, so a missing reply surfaces later as a parse error in
                // the caller.
                mbsCommunicator.APPREQUD2(intPrimaryAddress);
                waitForReceivedAnswer(mbsCommunicator);
            }

            if (bolRawData)
            {

                // Raw mode reads the reply to the last telegram without sending a new request.
                // getFirmwareVersion, getMedium, getScratchPad and getLockBit call it directly
                // after sendRawDataHex.
                strReceivedRawData = mbsCommunicator.APPRetrieveRawDataHex;

                // Each of the prefixes "00" through "03", with at least 14 characters, drops the
                // first 12 hex characters (six bytes). All four branches do the same thing. Any
                // other prefix, or a shorter string, leaves the result empty.
                if (strReceivedRawData.Substring(0, 2) == "00" && strReceivedRawData.Length >= 14)	//NoData 
                {
                    strReceiveDataHex = strReceivedRawData.Substring(12, strReceivedRawData.Length - 12);
                }
                else if (strReceivedRawData.Substring(0, 2) == "01" && strReceivedRawData.Length >= 14)	//short data
                {
                    strReceiveDataHex = strReceivedRawData.Substring(12, strReceivedRawData.Length - 12);
                }
                else if (strReceivedRawData.Substring(0, 2) == "02" && strReceivedRawData.Length >= 14)	//normal data
                {
                    strReceiveDataHex = strReceivedRawData.Substring(12, strReceivedRawData.Length - 12);
                }
                else if (strReceivedRawData.Substring(0, 2) == "03" && strReceivedRawData.Length >= 14)	//extended data
                {
                    strReceiveDataHex = strReceivedRawData.Substring(12, strReceivedRawData.Length - 12);
                }
            }
            else
            {
                // Cooked text is split on '|' by the callers. They take the second-to-last field
                // as the value and, for meter readings, the third-to-last as the factor text.
                strReceiveDataHex = mbsCommunicator.APPRetrieveCookedDataHex;
            }
            return strReceiveDataHex;
        }

        /// <summary>
        /// M-Bus returns letters. this function replaces them with numbers
        /// </summary>
        /// <param name="chrSign"></param>
        /// <returns></returns>
        private char replaceHexCharactersWithNumbers(char chrSign)
        {
            // Digits and any other characters pass through unchanged. '7' stays '7' (0x37), whose
            // low four bits already equal 7, so getScratchPad masks every character with 15 after
            // this mapping.
            char chrValue = chrSign;

            switch (chrSign)
            {
                // Both letter cases map to the character codes 10 to 15, so the low four bits of
                // the result give the hex digit's value.
                case 'A':
                case 'a':
                    chrValue = (char)10;
                    break;
                case 'B':
                case 'b':
                    chrValue = (char)11;
                    break;
                case 'C':
                case 'c':
                    chrValue = (char)12;
                    break;
                case 'D':
                case 'd':
                    chrValue = (char)13;
                    break;
                case 'E':
                case 'e':
                    chrValue = (char)14;
                    break;
                case 'F':
                case 'f':
                    chrValue = (char)15;
                    break;
            }

            return chrValue;
        }

        private int getCounterValue(string strFaktor, string strValue, int intEinheit)
        {
            int intCounterValue = 0;
            // Defaults to a factor of 1, which is used whenever no usable factor can be parsed.
            float fltCounterFactor = 1;

            try
            {
                // The last ten characters of the factor field are kept, and then everything except
                // '1' and '0' is removed. For example, a tail "x100 units" keeps "100" and gives a
                // factor of 100. A field shorter than ten characters makes Substring throw, and
                // the catch falls back to 1.
                string strCounterFaktor = extractWantedChars(strFaktor.Substring(strFaktor.Length - 10, 10), "10");
                fltCounterFactor = (strCounterFaktor.Length > 0 ? Convert.ToSingle(strCounterFaktor) : 1);
            }
            catch (Exception)
            {
                fltCounterFactor = 1;
            }

            // A factor that parses to zero, for example from "000", would erase every reading, so
            // it is reset to 1.
            if (fltCounterFactor == 0) { fltCounterFactor = 1; }

            //this is done because M-Bus Telegramm does not support 'm³' and the return value is always 'l'
            if (intEinheit == 2) { fltCounterFactor = 0.001f; }

            // The value field must be a base-10 integer that fits in an int. Any other text throws
            // out of this method, since only the factor parse is guarded.
            intCounterValue = Convert.ToInt32(strValue, 10);
            // The product is truncated toward zero. For example, 12345 litres with factor 0.001
            // gives 12.345, stored as 12.
            intCounterValue = (int)(intCounterValue * fltCounterFactor);

            // A negative result is shifted by 2^24, so -1 becomes 16777215. This treats the value
            // as an unsigned 24-bit count.
            if (intCounterValue < 0) { intCounterValue += 16777216; }

            return intCounterValue;
        }

        /// <summary>
        /// Search in a string for a pattern and replaces it with nothing
        /// </summary>
        /// <param name="strSearchString">String to search</param>
        /// <param name="strReplaceChars">Pattern to search for</param>
        /// <returns>the sanitized string</returns>
        private string extractWantedChars(string strSearchString, string strReplaceChars)
        {
            // Despite the method's summary, this keeps only the characters listed in
            // strReplaceChars and removes every other one. For example, "a1b0" with "10" gives
            // "10".
            string strReplacedString = strSearchString;
            bool bolWillErase = false;

            for (int i = 0; i < strReplacedString.Length; i++)
            {
                bolWillErase = true;
                for (int j = 0; j < strReplaceChars.Length; j++)
                {
                    if (strReplacedString[i] == strReplaceChars[j]) { bolWillErase = false; }
                }

                if (bolWillErase)
                {
                    // After a removal the next character slides into position i, so i is
                    // decremented to test that position again rather than skip it.
                    strReplacedString = strReplacedString.Remove(i, 1);
                    i--;
                }
            }

            return strReplacedString;
        }

        /// <summary>
        /// Returns the M-Bus Hex string required to make arround strDecimal
        /// </summary>
        /// <param name="strDecimal">string for conversion</param>
        /// <returns>M-Bus Hex string</returns>
        private string getHexString(string strDecimal)
        {
            string strHexString = "";
            // Each character's code is formatted with "X" and written in reversed pair order. For
            // example, "AB" gives "42" then "41", so the result is "4241". With an odd length, the
            // character at index 0 is never reached.
            char[] chrHelpChars = strDecimal.ToCharArray();

            for (int i = chrHelpChars.Length - 1; i > 0; i--)
            {
                strHexString += Convert.ToInt16(chrHelpChars[i]).ToString("X") + Convert.ToInt16(chrHelpChars[i - 1]).ToString("X");
                i--;
            }

            return strHexString;
        }

        /// <summary>
        /// Reads all AT Parameter in one go
        /// </summary>
        /// <param name="intPrimAddress">PrimaryAddress</param>
        /// <param name="intSecAddress">SecondaryAddress</param>
        /// <param name="cpsProgress">Call Back for Progress</param>
        /// <returns></returns>
        public AmbusISContainer readParameters(int intPrimAddress, int intSecAddress, IProgress cpsProgress)
        {
            // The progress range is ten steps. nextStep is called exactly ten times on the success
            // path, once before each of the nine protocol reads that follow and once after the
            // last.
            AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
            int intMBusAddress = 0;
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            AmbusISContainer aicDeviceValues = null;

            cpsProgress.StartValue = 0;
            cpsProgress.EndValue = 10;
            cpsProgress.StepValue = 1;

            try
            {
                aicDeviceValues = new AmbusISContainer();
                // Order matters: the port must be open before initConnection can send a selection
                // telegram, and both must finish before any request.
                mbsMBus = initCOMPort();
                intMBusAddress = initConnection(mbsMBus, intPrimAddress, intSecAddress);


                // The control's APPIsComOpen equal to 0 is treated as a usable port; any other
                // value aborts with the read error.
                if (mbsMBus.APPIsComOpen == 0)
                {
                    // One REQ_UD2 fills the control's reply properties. The next four getters read
                    // those properties without sending anything.
                    mbsMBus.APPREQUD2(intMBusAddress);

                    if (waitForReceivedAnswer(mbsMBus))
                    {
                        // The address comes from the reply, not from the caller. Later telegrams
                        // that use aicDeviceValues.MBusAdresse therefore reach the address the
                        // device reported.
                        aicDeviceValues.MBusAdresse = getPrimaryAddress(mbsMBus);
                        aicDeviceValues.Versionbyte = getVersionByte(mbsMBus);
                        aicDeviceValues.Herstellerkennung = getManufacturID(mbsMBus);
                        aicDeviceValues.Seriennummer = getSerialnumber(mbsMBus);
                        aicDeviceValues.Baudrate = (int)this.BusSpeed;

                        // This must follow the version byte read because it derives Einheit and
                        // Entprellfilter from it. The meter reading calls below depend on Einheit.
                        getUnitAndDebounceFilter(aicDeviceValues);

                        //read benefit date
                        cpsProgress.nextStep();
                        // Each of the following reads uses the allocated address, with the serial
                        // number as the secondary address in its long telegram. If any read fails
                        // it throws, which abandons the remaining reads; the finally block still
                        // runs.
                        aicDeviceValues.Stichtag = getBillingDate(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer);
                        cpsProgress.nextStep();
                        // The firmware version is read before the impulse value because
                        // getImpulseValue picks its request suffix from it.
                        aicDeviceValues.FirmwareVersion = getFirmwareVersion(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer);
                        cpsProgress.nextStep();
                        aicDeviceValues.DatumUhrzeit = getDateTime(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer);
                        cpsProgress.nextStep();
                        aicDeviceValues.Impulswert = getImpulseValue(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer, aicDeviceValues.Versionbyte, aicDeviceValues.FirmwareVersion);
                        cpsProgress.nextStep();
                        aicDeviceValues.Medium = getMedium(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer);
                        cpsProgress.nextStep();
                        aicDeviceValues.Messtellenbezeichnung = getScratchPad(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer);
                        cpsProgress.nextStep();
                        aicDeviceValues.Sperrbit = getLockBit(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer);

                        cpsProgress.nextStep();
                        // The current reading and the billing-date reading both pass the version
                        // byte to choose the request and the unit to scale the result.
                        aicDeviceValues.Zaehlerstand = getMeterReading(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer, aicDeviceValues.Versionbyte, aicDeviceValues.Einheit);
                        cpsProgress.nextStep();
                        aicDeviceValues.ZaehlerstandStichtag = getMeterReadingBillingDate(mbsMBus, intMBusAddress, aicDeviceValues.Seriennummer, aicDeviceValues.Versionbyte, aicDeviceValues.Einheit);
                        cpsProgress.nextStep();
                        //reserve USAGE
                        sendRawDataHex(mbsMBus, aicDeviceValues.MBusAdresse, aicDeviceValues.Seriennummer, "50", true);
                    }
                    else
                    {
                        // A missing answer to the first REQ_UD2 and an unopened port both raise
                        // the same localised message.
                        throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("MBoxKommFehlgeschlagen"));
                    }
                }
                else
                {
                    throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("MBoxKommFehlgeschlagen"));
                }
                return aicDeviceValues;
            }
            finally
            {
                // The finally block runs on success and on any throw, first deselecting in
                // secondary mode and then closing the port.
                closeConnection(mbsMBus, intMBusAddress);
                closeCOMPort(mbsMBus);
            }
        }

        /// <summary>
        /// Sets all AT Parameters at once
        /// </summary>
        /// <param name="aicWriteParameter">Parameters to write</param>
        /// <param name="aicDeviceParammeter">Parameters of Device from M-Bus</param>
        /// <param name="cpsProgress">Progress Callback</param>
        public void writeParameter(AmbusISContainer aicWriteParameter, AmbusISContainer aicDeviceParammeter, IProgress cpsProgress)
        {
            int intMBusAddress = 0;
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();

            // Six steps cover the writes that happen whether or not the device is locked. The
            // range grows to 12 below when the six lockable writes also run, and nextStep is
            // called exactly that many times.
            cpsProgress.StartValue = 0;
            cpsProgress.EndValue = 6;
            cpsProgress.StepValue = 1;

            try
            {
                mbsMBus = initCOMPort();
                // The connection uses the address and serial stored in the device container, not
                // those in the values to write.
                intMBusAddress = initConnection(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer);

                if (mbsMBus.APPIsComOpen == 0)
                {
                    //write parameter only when not locked
                    //medium, impuls, dates, debuncer, unit, value, locked
                    if (!aicDeviceParammeter.Sperrbit)
                    {
                        cpsProgress.EndValue = 12;
                        // Each field is sent only when it differs from the device container. On
                        // success the new value is copied into that container so it keeps matching
                        // the device. On failure a localised error is thrown; writes that already
                        // succeeded stay on the device and in the container.
                        if (aicDeviceParammeter.Medium != aicWriteParameter.Medium)
                        {
                            // Writes address the device by aicDeviceParammeter.MBusAdresse rather
                            // than by the allocated address, with the serial as the secondary
                            // address.
                            if (setMedium(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Medium))
                            {
                                aicDeviceParammeter.Medium = aicWriteParameter.Medium;
                            }
                            else
                            {
                                throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Medium"));
                            }
                        }
                        cpsProgress.nextStep();

                        if (aicDeviceParammeter.Impulswert != aicWriteParameter.Impulswert)
                        {
                            if (setImpulseValue(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Impulswert))
                            {
                                aicDeviceParammeter.Impulswert = aicWriteParameter.Impulswert;
                            }
                            else
                            {
                                throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Impulswert"));
                            }
                        }
                        cpsProgress.nextStep();

                        if (aicDeviceParammeter.Stichtag != aicWriteParameter.Stichtag)
                        {
                            if (setBillingDate(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Stichtag))
                            {
                                aicDeviceParammeter.Stichtag = aicWriteParameter.Stichtag;
                            }
                            else
                            {
                                throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("DatumStichtag"));
                            }
                        }
                        cpsProgress.nextStep();

                        // Unit and debounce filter share one version byte, so a change to either
                        // rewrites both from the values to write.
                        if (aicDeviceParammeter.Entprellfilter != aicWriteParameter.Entprellfilter || aicDeviceParammeter.Einheit != aicWriteParameter.Einheit)
                        {
                            // setVersionByte also stores the new byte in
                            // aicDeviceParammeter.Versionbyte. setMeterReading below therefore
                            // receives the new byte, not the one read earlier.
                            if (setVersionByte(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Einheit, aicWriteParameter.Entprellfilter, aicDeviceParammeter))
                            {
                                aicDeviceParammeter.Entprellfilter = aicWriteParameter.Entprellfilter;
                                aicDeviceParammeter.Einheit = aicWriteParameter.Einheit;
                            }
                            else
                            {
                                throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Entprellfilter"));
                            }
                        }
                        cpsProgress.nextStep();

                        if (aicDeviceParammeter.Zaehlerstand != aicWriteParameter.Zaehlerstand)
                        {
                            if (setMeterReading(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicDeviceParammeter.Versionbyte, aicWriteParameter.Zaehlerstand))
                            {
                                aicDeviceParammeter.Zaehlerstand = aicWriteParameter.Zaehlerstand;
                            }
                            else
                            {
                                throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Zaehlerstand"));
                            }
                        }
                        cpsProgress.nextStep();

                        // setLockBit sends nothing when unlocking, so a change from locked to
                        // unlocked is reported as success. This block is never reached for a
                        // locked device anyway.
                        if (aicDeviceParammeter.Sperrbit != aicWriteParameter.Sperrbit)
                        {
                            if (setLockBit(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Sperrbit))
                            {
                                aicDeviceParammeter.Sperrbit = aicWriteParameter.Sperrbit;
                            }
                            else
                            {
                                throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Sperrbit"));
                            }
                        }
                        cpsProgress.nextStep();
                    }

                    //locked or not locked, write always
                    //device name, date, baudrate, m-bus address

                    if (aicDeviceParammeter.Messtellenbezeichnung != aicWriteParameter.Messtellenbezeichnung)
                    {
                        // The name, date and time, baud rate and address follow the same compare,
                        // write and mirror pattern, but run even for a locked device.
                        if (setScratchPad(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Messtellenbezeichnung))
                        {
                            aicDeviceParammeter.Messtellenbezeichnung = aicWriteParameter.Messtellenbezeichnung;
                        }
                        else
                        {
                            throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Messstellenbezeichnung"));
                        }
                    }
                    cpsProgress.nextStep();
                    if (aicDeviceParammeter.DatumUhrzeit != aicWriteParameter.DatumUhrzeit)
                    {
                        // The firmware version comes from the values to write, and setDateTime
                        // uses it to decide whether to shift the year.
                        if (setDateTime(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.FirmwareVersion, aicWriteParameter.DatumUhrzeit))
                        {
                            aicDeviceParammeter.DatumUhrzeit = aicWriteParameter.DatumUhrzeit;
                        }
                        else
                        {
                            throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("DatumUhrzeit"));
                        }
                    }
                    cpsProgress.nextStep();
                    if (aicDeviceParammeter.Baudrate != aicWriteParameter.Baudrate)
                    {
                        // After the device accepts the new rate, the port is closed and reopened
                        // at that rate, so later telegrams use the device's new speed. BusSpeed
                        // keeps the new rate for later calls on this instance.
                        if (setBaudRate(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, aicWriteParameter.Baudrate))
                        {
                            closeCOMPort(mbsMBus);
                            this.BusSpeed = (uint)(300 <= aicWriteParameter.Baudrate ? aicWriteParameter.Baudrate : 2400);
                            // The clamped speed is stored first. If reopening throws, the
                            // container then holds the speed the port was being set to; once
                            // reopening succeeds, the unclamped requested value replaces it.
                            aicDeviceParammeter.Baudrate = (int)BusSpeed;
                            mbsMBus = initCOMPort();
                            //in the case something gets wrong, it is better to set this variable AFTER setting the new port/Busspeed
                            aicDeviceParammeter.Baudrate = aicWriteParameter.Baudrate;
                        }
                        else
                        {
                            throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("Baudrate"));
                        }
                    }
                    cpsProgress.nextStep();
                    // The address is written last among the settings because every earlier write
                    // still needs the old address. After success, the final telegrams go to the
                    // new one.
                    if (aicDeviceParammeter.MBusAdresse != aicWriteParameter.MBusAdresse)
                    {
                        if (setPrimaryAddress(mbsMBus, aicDeviceParammeter.MBusAdresse,
                            aicDeviceParammeter.Seriennummer, aicDeviceParammeter.Versionbyte, aicDeviceParammeter.Herstellerkennung, aicWriteParameter.MBusAdresse))
                        {
                            aicDeviceParammeter.MBusAdresse = aicWriteParameter.MBusAdresse;
                        }
                        else
                        {
                            throw new Exception(ravLanguage.getString("Schreibfehler") + ravLanguage.getString("MBusadresse"));
                        }
                    }
                    cpsProgress.nextStep();
                    // These three closing telegrams have their results ignored. The first two are
                    // long telegrams to the stored address with the serial, with a 200 ms pause
                    // between them.
                    sendRawDataHex(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, "0F06", false);
                    cpsProgress.nextStep();
                    //Reset
                    System.Threading.Thread.Sleep(200);
                    sendRawDataHex(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, "0F0D", false);
                    cpsProgress.nextStep();
                    //Reserve Usage
                    sendRawDataHex(mbsMBus, aicDeviceParammeter.MBusAdresse, aicDeviceParammeter.Seriennummer, "50", true);
                }
                else
                {
                    throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("MBoxKommFehlgeschlagen"));
                }

            }
            finally
            {
                // As in readParameters, this always deselects and closes, including after a thrown
                // write error.
                closeConnection(mbsMBus, intMBusAddress);
                closeCOMPort(mbsMBus);
            }
        }







        //All Get Funcs...



        /// <summary>
        /// Reads Primary-Address
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <returns>Primary-Address</returns>
        int getPrimaryAddress(MBUSRACXCTRLLib.MBusRacX mbsCommunicator)
        {
            // The address field of the last reply, which is only meaningful after the REQ_UD2 in
            // readParameters.
            return mbsCommunicator.APPAField;
        }

        /// <summary>
        /// Read Version-Byte
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <returns>Version-Byte</returns>
        string getVersionByte(MBUSRACXCTRLLib.MBusRacX mbsCommunicator)
        {
            // Formats the control's generation value in hex and keeps the first two digits, so
            // 0x61 gives "61". This string is what every version-byte switch compares against.
            return mbsCommunicator.APPGenerationNo.ToString("X").Substring(0, 2);
        }

        /// <summary>
        /// Reads Manufacturid
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <returns>Manufacturid</returns>
        string getManufacturID(MBUSRACXCTRLLib.MBusRacX mbsCommunicator)
        {
            byte[] lngID = new byte[3];
            // The manufacturer code packs three letters into five bits each, with each letter
            // equal to its five-bit value plus 64. For example, ID 1091 = 1*1024 + 2*32 + 3 gives
            // 'A', 'B' and 'C', so the result is "ABC".
            int ID = mbsCommunicator.APPManufacturerID;

            lngID[2] = (byte)(ID % 32 + 64);
            ID = ID - (ID % 32);
            lngID[1] = (byte)((ID % 1024) / 32 + 64);
            ID = ID - (ID % 1024);
            lngID[0] = (byte)((ID % (32 * 1024)) / 1024 + 64);

            return System.Text.Encoding.ASCII.GetString(lngID);
        }

        /// <summary>
        /// Reads Serialnumber
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <returns>Serialnumber</returns>
        int getSerialnumber(MBUSRACXCTRLLib.MBusRacX mbsCommunicator)
        {
            // The device ID is BCD-coded. Formatting it in hex and parsing the result as decimal
            // gives the printed serial, so 0x12345678 becomes 12345678.
            return Int32.Parse(mbsCommunicator.APPDeviceID.ToString("X"));
        }

        /// <summary>
        /// Read Unit and Debounce Filter and set accordingly in the given deviceValues
        /// </summary>
        /// <param name="aicDeviceValues">deviceValues description</param>
        private void getUnitAndDebounceFilter(AmbusISContainer aicDeviceValues)
        {
            string strGeneartionVerion = aicDeviceValues.Versionbyte;
            // The low two bits of the version byte give the unit from 0 to 3, and bit 3 clear
            // means the debounce filter is on. So 60 to 67 have the filter on, 68 to 6F have it
            // off, and bit 2 does not matter. For an unlisted byte, the container's unit and
            // filter are left as they were.
            switch (strGeneartionVerion)
            {
                case "60":
                case "64":
                    aicDeviceValues.Einheit = 0;
                    aicDeviceValues.Entprellfilter = true;
                    break;
                case "61":
                case "65":
                    aicDeviceValues.Einheit = 1;
                    aicDeviceValues.Entprellfilter = true;
                    break;
                case "62":
                case "66":
                    aicDeviceValues.Einheit = 2;
                    aicDeviceValues.Entprellfilter = true;
                    break;
                case "63":
                case "67":
                    aicDeviceValues.Einheit = 3;
                    aicDeviceValues.Entprellfilter = true;
                    break;
                case "68":
                case "6C":
                    aicDeviceValues.Einheit = 0;
                    aicDeviceValues.Entprellfilter = false;
                    break;
                case "69":
                case "6D":
                    aicDeviceValues.Einheit = 1;
                    aicDeviceValues.Entprellfilter = false;
                    break;
                case "6A":
                case "6E":
                    aicDeviceValues.Einheit = 2;
                    aicDeviceValues.Entprellfilter = false;
                    break;
                case "6B":
                case "6F":
                    aicDeviceValues.Einheit = 3;
                    aicDeviceValues.Entprellfilter = false;
                    break;
            }
        }

        /// <summary>
        /// Reads Benefitdate
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary address</param>
        /// <returns>Benefit Date</returns>
        DateTime getBillingDate(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress)
        {
            // dtmStichtag holds the stored date; dtmErgDatum holds its next occurrence, which is
            // the value returned.
            DateTime dtmStichtag = new DateTime(), dtmErgDatum = new DateTime();

            // After this long telegram, receiveDataHex sends a fresh REQ_UD2 and returns cooked
            // text.
            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "486D", false))
            {
                string[] strStichtag = receiveDataHex(mbsCommunicator, intPrimaryAddress, false, true).Split('|');

                // The second-to-last '|' field must match "dd.MM.yyyy HH:mm". A null provider
                // means current-culture rules apply, and a field in any other shape throws.
                dtmStichtag = DateTime.ParseExact(strStichtag[strStichtag.Length - 2], "dd.MM.yyyy HH:mm", null);

                // Only the stored month, day and time are kept. The year becomes the current one
                // if that day is today or later this year, otherwise the next one. For example, in
                // month 6 a stored month 9 stays this year, while a stored month 3 moves to next
                // year.
                if (dtmStichtag.Month > DateTime.Today.Month || (dtmStichtag.Month == DateTime.Today.Month && dtmStichtag.Day >= DateTime.Today.Day))
                {

                    dtmErgDatum = new DateTime(DateTime.Today.Year, dtmStichtag.Month, dtmStichtag.Day, dtmStichtag.Hour, dtmStichtag.Minute, dtmStichtag.Second);

                }
                else
                {

                    dtmErgDatum = new DateTime(DateTime.Today.Year + 1, dtmStichtag.Month, dtmStichtag.Day, dtmStichtag.Hour, dtmStichtag.Minute, dtmStichtag.Second);
                }
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("DatumStichtag"));
            }
            return dtmErgDatum;
        }

        /// <summary>
        /// Reads Firmware Version
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress"></param>
        /// <param name="intSecAddress"></param>
        /// <returns>intFirmware Version</returns>
        int getFirmwareVersion(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress)
        {
            int intFirmwareVersion = 0;

            // Read from the raw reply to the send itself, with no new request. The firmware number
            // is the hex byte at characters 44 and 45 after receiveDataHex has dropped its first
            // 12 characters.
            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "0F02020001", false))
            {
                intFirmwareVersion = Convert.ToInt32(receiveDataHex(mbsCommunicator, intPrimaryAddress, true, false).Substring(44, 2), 16);
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("FirmwareVersion"));
            }

            return intFirmwareVersion;
        }

        /// <summary>
        /// Reads DateTime
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <returns>Current Date</returns>
        DateTime getDateTime(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress)
        {
            DateTime dtmErgDatum = new DateTime();

            // Returned as parsed, with no year adjustment, unlike getBillingDate and unlike the
            // four-year shift that setDateTime adds for older firmware.
            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "086C", false))
            {
                string[] strStichtag = receiveDataHex(mbsCommunicator, intPrimaryAddress, false, true).Split('|');

                dtmErgDatum = DateTime.ParseExact(strStichtag[strStichtag.Length - 2], "dd.MM.yyyy HH:mm", null);

            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("DatumUhrzeit"));
            }

            return dtmErgDatum;
        }

        /// <summary>
        /// Reads implusevalue of Counter
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="strVersionByte">Version Byte</param>
        /// <param name="intFirmwareVersion">Firmware Version</param>
        /// <returns>Implulsevalue</returns>
        float getImpulseValue(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, string strVersionByte, int intFirmwareVersion)
        {
            string strSendHex = "";
            string[] strReceiveHelp = null;
            float fltImpulseValue = 0;

            // The version byte selects the request prefix. A byte not listed leaves the prefix
            // empty, so only the two-character suffix below is sent.
            switch (strVersionByte)
            {
                case "60":
                case "61":
                case "64":
                case "65":
                case "68":
                case "69":
                case "6C":
                case "6D":
                    strSendHex = "0886";
                    break;
                case "62":
                case "66":
                case "6A":
                case "6E":
                    strSendHex = "0896";
                    break;
                case "63":
                case "67":
                case "6B":
                case "6F":
                    // Version bytes with unit 3 report an impulse value of 1 without any bus
                    // traffic.
                    return 1;
            }

            // Firmware below 17 uses suffix "38" and later firmware uses "28". For example,
            // version byte "62" with firmware 20 sends "089628".
            if (intFirmwareVersion < 17)
            {
                strSendHex += "38";
            }
            else
            {
                strSendHex += "28";
            }

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strSendHex, false))
            {
                strReceiveHelp = receiveDataHex(mbsCommunicator, intPrimaryAddress, false, true).Split('|');
                // The device text uses '.' as the decimal point. It is swapped for the current
                // culture's separator because Convert.ToSingle parses with current-culture rules,
                // so "0.01" becomes "0,01" under a comma culture and still reads as 0.01.
                strReceiveHelp[strReceiveHelp.Length - 2] = strReceiveHelp[strReceiveHelp.Length - 2].Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                fltImpulseValue = Convert.ToSingle(strReceiveHelp[strReceiveHelp.Length - 2]);
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("Impulswert"));
            }

            return fltImpulseValue;
        }

        /// <summary>
        /// Reads Medium
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <returns>Medium</returns>
        int getMedium(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress)
        {
            int intMedium = 0;

            // Like the firmware version, the medium code is the hex byte at characters 44 and 45
            // of the raw reply to the send.
            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "0F02000A01", false))
            {
                intMedium = Convert.ToInt32(receiveDataHex(mbsCommunicator, intPrimaryAddress, true, false).Substring(44, 2), 16);
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("Medium"));
            }

            return intMedium;
        }

        /// <summary>
        /// Reads ScratchPad
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <returns>ScratchPad</returns>
        string getScratchPad(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress)
        {
            string strReceivedHexString = "";
            // Collects the decoded name one character per byte of the reply.
            StringBuilder sbhStringCreator = new StringBuilder(35);
            char[] chrReceivedChars = null;

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "0F02001E20", false))
            {
                strReceivedHexString = receiveDataHex(mbsCommunicator, intPrimaryAddress, true, false);
                // Drops the first 44 and the last 4 hex characters of the raw reply, keeping only
                // the name bytes in between.
                chrReceivedChars = strReceivedHexString.Substring(44, strReceivedHexString.Length - 48).ToCharArray();

                // Pairs are read from the end backwards, which undoes the reversed order that
                // getHexString uses when writing.
                for (int i = chrReceivedChars.Length - 1; i > 0; i -= 2)
                {
                    chrReceivedChars[i] = replaceHexCharactersWithNumbers(chrReceivedChars[i]);
                    chrReceivedChars[i - 1] = replaceHexCharactersWithNumbers(chrReceivedChars[i - 1]);
                    // Each pair becomes one byte, from the first character's low four bits shifted
                    // left four places plus the second character's low four bits. For example,
                    // "48" gives 0x48, which is 'H'.
                    sbhStringCreator.Append(System.Text.Encoding.ASCII.GetString(new Byte[] { (Byte)(((chrReceivedChars[i - 1] & 15) << 4) + (chrReceivedChars[i] & 15)) }));
                }
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("Messstellenbezeichnung"));
            }

            return sbhStringCreator.ToString();
        }

        /// <summary>
        /// Reads Lockbit
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <returns>Lockbit</returns>
        bool getLockBit(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress)
        {
            int intLockBit = -1;
            string strReceivedRawData = "";
            // Defaults to locked, so any byte value other than the two unlocked ones reads as
            // locked.
            bool bolLocked = true;

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, "0F02000E01", false))
            {
                strReceivedRawData = receiveDataHex(mbsCommunicator, intPrimaryAddress, true, false);

                // The lock byte is the pair of hex characters six from the end of the raw reply.
                intLockBit = Convert.ToInt32(strReceivedRawData.Substring(strReceivedRawData.Length - 6, 2), 16);

                // Both 0 and 64 (0x40) mean unlocked, so bit 6 alone does not mark the device as
                // locked.
                if (intLockBit == 0 || intLockBit == 64) { bolLocked = false; }
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("Sperrbit"));
            }
            return bolLocked;
        }

        /// <summary>
        /// Sends command to get Meter Reading
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="strVersionByte">Version Byte to choose correct value request</param>
        /// <param name="intEinheit">Unit, as it is modified if m³ is choosen (as it is not supported in M-Bus)</param>
        /// <returns>Meter Reading</returns>
        int getMeterReading(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, string strVersionByte, int intEinheit)
        {
            int intMeterReading = 0;
            string[] strReceiveHelp = null;
            string strSendHex = "";

            // The version byte chooses the request by unit. A byte not listed leaves the request
            // empty, so the long telegram carries no data after its header.
            switch (strVersionByte)
            {
                case "60":
                case "61":
                case "64":
                case "65":
                case "68":
                case "69":
                case "6C":
                case "6D":
                    strSendHex = "0803";
                    break;
                case "62":
                case "66":
                case "6A":
                case "6E":
                    strSendHex = "0813";
                    break;
                case "63":
                case "67":
                case "6B":
                case "6F":
                    strSendHex = "086E";
                    break;
            }

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strSendHex, false))
            {
                strReceiveHelp = receiveDataHex(mbsCommunicator, intPrimaryAddress, false, true).Split('|');
                // The third-to-last cooked field carries the factor text and the second-to-last
                // carries the count. getCounterValue combines them and forces a factor of 0.001
                // when the unit is 2.
                intMeterReading = getCounterValue(strReceiveHelp[strReceiveHelp.Length - 3], strReceiveHelp[strReceiveHelp.Length - 2], intEinheit);

            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("Zaehlerstand"));
            }
            return intMeterReading;
        }

        /// <summary>
        /// Sends command to get Meter Reading from benefitdate
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="strVersionByte">Version Byte to choose correct value request</param>
        /// <param name="intEinheit">Unit, as it is modified if m³ is choosen (as it is not supported in M-Bus)</param>
        /// <returns>Meter Reading from Benefitdate</returns>
        int getMeterReadingBillingDate(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, string strVersionByte, int intEinheit)
        {
            int intMeterReading = 0;
            string[] strReceiveHelp = null;
            string strSendHex = "";

            // The same unit grouping as getMeterReading applies, with requests for the stored
            // billing-date value instead of the current one.
            switch (strVersionByte)
            {
                case "60":
                case "61":
                case "64":
                case "65":
                case "68":
                case "69":
                case "6C":
                case "6D":
                    strSendHex = "4800";
                    break;
                case "62":
                case "66":
                case "6A":
                case "6E":
                    strSendHex = "4810";
                    break;
                case "63":
                case "67":
                case "6B":
                case "6F":
                    strSendHex = "486E";
                    break;
            }

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strSendHex, false))
            {
                strReceiveHelp = receiveDataHex(mbsCommunicator, intPrimaryAddress, false, true).Split('|');
                // This is scaled exactly like the current reading.
                intMeterReading = getCounterValue(strReceiveHelp[strReceiveHelp.Length - 3], strReceiveHelp[strReceiveHelp.Length - 2], intEinheit);
            }
            else
            {
                AmbusISLanguage.ResourceFormatter ravLanguage = AmbusISLanguage.ResourceFormatter.CreateInstance();
                throw new Exception(ravLanguage.getString("lesefehler") + "\n\n" + ravLanguage.getString("ZaehlerstandStichtag"));
            }

            return intMeterReading;
        }

        /// <summary>
        /// Sends command to set Version Byte
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="intUnit">Setted Unit</param>
        /// <param name="bolDebounceFilter">Debunce Filter</param>
        /// <param name="aicDeviceParammeter">settingObject</param>
        /// <returns>Succsess</returns>
        bool setVersionByte(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intUnit, bool bolDebounceFilter, AmbusISContainer aicDeviceParammeter)
        {
            bool bolOk = false;

            string strHexVersionByte = "";

            // The command prefix is followed by the single version byte. Only bytes 60 to 63 and
            // 68 to 6B are ever written, so bit 2 is always clear.
            String strSendHex = "0F03000C";
            if (bolDebounceFilter)
            {
                // The unit maps to the low two bits and the filter being off adds 8. For example,
                // unit 2 with the filter off gives "6A", and unit 1 with the filter on gives "61".
                // A unit outside 0 to 3 leaves the byte empty.
                switch (intUnit)
                {
                    case 0:
                        strHexVersionByte = "60";
                        break;
                    case 1:
                        strHexVersionByte = "61";
                        break;
                    case 2:
                        strHexVersionByte = "62";
                        break;
                    case 3:
                        strHexVersionByte = "63";
                        break;
                }
            }
            else
            {
                switch (intUnit)
                {
                    case 0:
                        strHexVersionByte = "68";
                        break;
                    case 1:
                        strHexVersionByte = "69";
                        break;
                    case 2:
                        strHexVersionByte = "6A";
                        break;
                    case 3:
                        strHexVersionByte = "6B";
                        break;
                }
            }

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strSendHex + strHexVersionByte, false))
            {
                bolOk = true;
                // The container's version byte is updated only after the device accepts it.
                // writeParameter relies on this when it calls setMeterReading afterwards.
                aicDeviceParammeter.Versionbyte = strHexVersionByte;
            }

            return bolOk;
        }

        /// <summary>
        /// Sends command to set benefit date
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="dtmDate">Benefit Date</param>
        /// <returns>Success</returns>
        bool setBillingDate(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, DateTime dtmDate)
        {
            String strSendHex = "446D";
            // The date is formatted with a two-digit year and handed to the control, which returns
            // the hex encoding appended after "446D".
            strSendHex += mbsCommunicator.get_APPDateToHexAsc(dtmDate.ToString("dd.MM.yy HH:mm"));

            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strSendHex, false);
        }

        /// <summary>
        /// Sends command to set Impluesvalue
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="fltImpulsValue">Impulsvalue</param>
        /// <returns>Success</returns>
        bool setImpulseValue(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, float fltImpulsValue)
        {
            String strSendHex = "0F030014";
            // The control's hex form of the value is left-padded with zeros and cut to its last
            // eight characters, so the command always carries exactly four bytes. The float is
            // turned into text with current-culture formatting before conversion.
            String strHelpHexValue = "00000000" + mbsCommunicator.get_APPFloatToHexAsc(fltImpulsValue.ToString());
            strSendHex += strHelpHexValue.Substring(strHelpHexValue.Length - 8, 8);

            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strSendHex, false);
        }

        
        /// <summary>
        /// Sends command to set ScratchPad
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="strScratchPad">ScratchPad</param>
        /// <returns>success</returns>
        bool setScratchPad(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, string strScratchPad)
        {
            bool bolOk = true;

            // The name is padded with 32 spaces and cut into five 6-character pieces and one
            // 2-character piece, covering character positions 0 to 31; characters past 32 are
            // dropped. A null name becomes 32 spaces, because concatenating null with a string
            // yields the string.
            String strSendHex = "0F03";
            /*
             * "Hallo Welt fff"
             * Hallo_;Welt_f;ff____;________;________;______
             */
            string strHelpHex = strScratchPad + "                                ";
            string strHelp1 = strHelpHex.Substring(0, 6);
            string strHelp2 = strHelpHex.Substring(6, 6);
            string strHelp3 = strHelpHex.Substring(12, 6);
            string strHelp4 = strHelpHex.Substring(18, 6);
            string strHelp5 = strHelpHex.Substring(24, 6);
            string strHelp6 = strHelpHex.Substring(30, 2);

            // The hex offsets 00, 06, 0C, 12, 18 and 1E are 0, 6, 12, 18, 24 and 30, matching each
            // piece's start within the name. All six telegrams are sent even if an earlier one
            // fails.
            if (!sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, (strSendHex + "001E" + getHexString(strHelp1)), false)) { bolOk = false; }
            if (!sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, (strSendHex + "061E" + getHexString(strHelp2)), false)) { bolOk = false; }
            if (!sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, (strSendHex + "0C1E" + getHexString(strHelp3)), false)) { bolOk = false; }
            if (!sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, (strSendHex + "121E" + getHexString(strHelp4)), false)) { bolOk = false; }
            if (!sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, (strSendHex + "181E" + getHexString(strHelp5)), false)) { bolOk = false; }
            if (!sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, (strSendHex + "1E1E" + getHexString(strHelp6)), false)) { bolOk = false; }

            // True only if every one of the six pieces was acknowledged.
            return bolOk;
        }

        /// <summary>
        /// Sends command to set Lockbit
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="bolLockBit">Lockbit</param>
        /// <returns>success</returns>
        bool setLockBit(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, bool bolLockBit)
        {
            bool bolOk = false;
            string strHexLock = "0F0A";

            // Only locking sends a telegram. Unlocking reports success without contacting the
            // device, so the lock cannot be cleared through this method.
            if (bolLockBit)
            {
                if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strHexLock, false))
                {
                    bolOk = true;
                }
            }
            else
            {
                bolOk = true;
            }

            return bolOk;
        }

        /// <summary>
        /// Sends command to set Baudrate
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="intBaudrate">Baudrate</param>
        /// <returns>success</returns>
        bool setBaudRate(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intBaudrate)
        {
            string strHexBaudrate = "";

            // 300 maps to "B8" and 2400 maps to "BB". Any other rate leaves the string empty, so
            // an empty short telegram is sent.
            switch (intBaudrate)
            {
                case 300:
                    strHexBaudrate = "B8";
                    break;
                case 2400:
                    strHexBaudrate = "BB";
                    break;
            }

            // Sent as a short telegram so the single code byte goes out without the
            // secondary-address header.
            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strHexBaudrate, true);
        }

        /// <summary>
        /// Sends command to set DateTime
        /// </summary>
        /// <param name="mbsCommunicator">M-Bus Port</param>
        /// <param name="intPrimaryAddress">Primary Address</param>
        /// <param name="intSecAddress">Secondary Address</param>
        /// <param name="intFirmwareVersion">Firmware Version</param>
        /// <param name="dtmDate">Date String</param>
        /// <returns>success</returns>
        bool setDateTime(MBUSRACXCTRLLib.MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intFirmwareVersion, System.DateTime dtmDate)
        {
            string strHelpHex = "046D";
            DateTime dtmHelpDate = dtmDate;

            // For firmware below 17 or 17 itself, the date is moved four years ahead before
            // encoding. From firmware 18 onwards it is sent unchanged.
            if (intFirmwareVersion < 18)
            {
                dtmHelpDate = dtmDate.AddYears(4);
            }
            // The same two-digit-year format and control conversion as setBillingDate are used,
            // here after "046D".
            strHelpHex += mbsCommunicator.get_APPDateToHexAsc(dtmHelpDate.ToString("dd.MM.yy HH:mm"));

            return sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strHelpHex, false);

        }
    }
}
