using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using MBUSRACXCTRLLib;

namespace aquadataPlugin
{
    /// <summary>
    /// Each public write call opens its own COM port session, addresses the meter, sends its
    /// telegrams and closes the port again in a finally block, so no port stays open between calls.
    /// </summary>
    internal partial class AquadataCommunicator
    {
        public int ConnectionType;

        public bool UseFIFO
        {
			get { return useFIFO; }
			set { useFIFO = value; }
        }
		private bool useFIFO;

        public uint Port = 1;
        public uint BusSpeed = 2400;
        public int TimeoutOffset = 500;         //ms
        public int Timeout = 330;               //ms
        public int TimeoutByte = 50;            //ms
        public int Deadtime = 11;               //Bit
        public int Retries = 3;                 //Anzahl Reties

        /// <summary>
        /// Kommunikationsklasse für die Aquadata
        /// </summary>
        /// <param name="uintPort"></param>
        /// <param name="uintBusSpeed"></param>
        /// <param name="eConnectionType"></param>
        /// Der Timeoutoffset gibt im Grunde die Zeit an, die ein Reader benötigt, um eine Antwort vom Slave zu erwarten, 
        /// den dieser ihm vorher gesendet hat. 
        /// Zusätzlich zur Basiszeit von 250ms (Baudrate abhängige Grunddauer) muss jeweils die Zeit 
        /// für die Übermittlung der Daten des Sendungstyps addiert werden. Daher kann das Timeout-Offset nur auf einen Wert 
        /// bezogen werden, der bei einer 300 Baud Leitung gilt. 
        /// Für jede weitere Telegramm-Version, die hinzugefügt wird, muss dieser Wert um den Wert von bereits verbrauchter Zeit vergrößert werden.
        /// Weiterhin sollte ein Sicherheitsfaktor addiert werden. Hier hat sich ein Wert von 200ms als “super-sicher” herausgestellt,
        /// der allerdings aber fast alle bestehenden Applikationen über Gebühr verlangsamt.
        public AquadataCommunicator(uint port, uint busSpeed, int connectionType, int intTimeoutOffset)
        {
            Port = port;
            // Bus speeds below 300 baud fall back to 2400. For example, 0 becomes 2400, while 300
            // and 9600 are kept.
            BusSpeed = busSpeed >= 300 ? busSpeed : 2400;
            ConnectionType = connectionType;
            TimeoutOffset = intTimeoutOffset;
        }

        /// <summary>
        /// Setzt den initialen Com-Port auf, auf dem Telegramme versendet und empfangen werden. Es wird auch ein MBus-System-Objekt 
        /// angelegt, welches in den Funktionen referenziert wird. Durch die varaiblen der Funktion werden die Timeouts und die anderen 
        /// Einstellungen gesetzt.
        /// </summary>
        /// <returns>MBus-Systemobjekt, falls die Installation des COM-Ports erfolgreich ist.</returns>
        /// <returns>null falls ein Fehler auftrat.</returns>
        private MBusRacX initCOMPort(uint port, uint speed, int timeoutOffset, int timeout, int timeoutByte,
                                                                                int deadtime, int retries)
        {
            // All timeouts, retries and the FIFO setting are set on the control before APPInitCom
            // opens the port.
            MBusRacX mbsCommunicator = new MBUSRACXCTRLLib.MBusRacX();
            mbsCommunicator.COMTimeoutOffset = timeoutOffset;
            mbsCommunicator.COMTimeout = timeout;
            mbsCommunicator.COMTimeoutByte = timeoutByte;
            mbsCommunicator.COMDeadtime = deadtime;
            mbsCommunicator.COMRetries = retries;
            mbsCommunicator.COMFIFOOn = useFIFO ? 1 : 0;
            mbsCommunicator.APPInitCom((int)port, (int)speed);
            mbsCommunicator.COMSetRTS();
            mbsCommunicator.COMSetDTR();
            return mbsCommunicator;
        }

        /// <summary>
        /// Schließt den COM-Port für nachfolgende Batches
        /// </summary>
        /// <param name="mbsMBus">MBus-Objekt</param>
        private void closeCOMPort(MBUSRACXCTRLLib.MBusRacX mbsMBus)
        {
            mbsMBus.COMClose();
        }

        /// <summary>
        /// Stellt die Verbindung zum Aquadata Wasserzähler her, entweder über die Primär- oder Sekundäradresse
        /// </summary>
        /// <param name="mbsMBus">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse des Zählers, falls Primäradressierung gewählt</param>
        /// <param name="intSecondaryAddress">Sekundäradresse des Zählers, falls Sekundäradressierung gewählt</param>
        /// <returns>Adresse, über die die Kommunikation abgewickelt wird. -1 als Rückgabewert war nicht erfolgreich</returns>
        private int initConnection(MBusRacX mbsMBus, int intPrimaryAddress, int intSecondaryAddress)
        {
            int intRetVal = 0;

            // Only types 0, 1 and 2 are handled. Any other value returns address 0 and sends no
            // selection.
            switch (ConnectionType)
            {
                case 0: //broadcast
                    intRetVal = 0xFE;
                    break;
                case 1: //Primäradressierung
                    intRetVal = intPrimaryAddress;
                    break;
                case 2: //Sekundäradressierung
                    intRetVal = 0xFD;
                    // 0xFD is the M-Bus secondary-addressing address. CI 52 selects a slave by its
                    // identification number in BCD with the bytes reversed, for example 12345678
                    // becomes "78563412". The trailing FFFFFFFF are wildcards for manufacturer,
                    // version and medium.
                    mbsMBus.APPSNDUDHex(intRetVal, "52" + convertIntToBCD(intSecondaryAddress, 8) + "FFFFFFFF");
                    if (!waitForReceivedAnswer(mbsMBus))
                    {
                        // -1 means the selected meter gave no valid answer.
                        intRetVal = -1;
                    }
                    break;
            }
            return intRetVal;
        }

        /// <summary>
        /// Endet eine aktuelle Kommunikation
        /// </summary>
        /// <param name="mbsMBus">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Adresse des Aquadata Wasserzählers</param>
        /// Der Batch muss nach dem Senden der Sekundäradressierung gesandt werden, um die Kommunikation zu beenden.
        private void closeConnection(MBusRacX mbsMBus, int intPrimaryAddress)
        {
            if (ConnectionType == 2)
            {
                // SND_NKE ends the secondary-address selection. It is only needed for type 2,
                // where intPrimaryAddress holds 0xFD.
                mbsMBus.APPSNDNKE(intPrimaryAddress);
                waitForReceivedAnswer(mbsMBus);
            }
        }

        /// <summary>
        /// Wartet bis der Zähler antwortet oder tricht bei zu langer Wartezeit einen Fehler
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <returns>true, falls der empfang erfolgreich; false, falls die Antwort nicht angekommen ist.</returns>
        private bool waitForReceivedAnswer(MBusRacX mbsCommunicator)
        {
            bool bolRetVal = true;
            // 255 means the receive is still pending. This loop has no limit of its own and ends
            // only when the control leaves state 255, polling every 10 ms.
            while (mbsCommunicator.APPReceiveTest == 255)
            {
                Thread.Sleep(10);
            }

            int intReceiveTest = mbsCommunicator.APPReceiveTest;
            int intReceiveError = mbsCommunicator.APPReceiveError;
            // Only state 4 counts as a failure. Every other final state is reported as success.
            if (mbsCommunicator.APPReceiveTest == 4) bolRetVal = false;

            return bolRetVal;
        }

        /// <summary>
        /// Sendet die Telegramme
        /// </summary>
        /// <param name="mbsCommunicator">aktuelles MBus-Systemobjekt</param>
        /// <param name="intPrimaryAddress">aktuelle Primäradresse der Kommunikation</param>
        /// <param name="intSecondaryAddress">aktuelle Sekundäradresse der Kommunikation</param>
        /// <param name="strTelegram">das zu sendende (bis auf die Telegrammversion) Telegramm als HEX-Code</param>
        /// <param name="bolShortTelegram">bestimmt, ob ein short Telegramm gesendet wird True->short|False->long</param>
        /// <returns>true, falls das empfangstelegramm keinen Fehler hat</returns>
        private bool sendRawDataHex(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecondaryAddress, string strTelegram, bool bolShortTelegram)
        {
            bool bolRetVal = false;

            string strSendDataHex = "";
            // Short telegrams already carry their own CI byte. Long telegrams get CI 51 in front,
            // so "046D..." is sent as "51046D...".
            if (bolShortTelegram)
                strSendDataHex = strTelegram;
            else
                strSendDataHex = "51" + strTelegram;

            mbsCommunicator.APPSNDUDHex(intPrimaryAddress, strSendDataHex);

            // Success also needs more than two hex characters in the raw answer, that is, more
            // than one byte.
            if (waitForReceivedAnswer(mbsCommunicator) && (mbsCommunicator.APPRetrieveRawDataHex.Length > 2))
            {
                bolRetVal = true;
            }

            return bolRetVal;
        }

			/// <summary>
			/// Empfängt Daten von einem Aquadata Wasserzähler und schreibt diese in das Container-Objekt
			/// </summary>
			/// <param name="mbsCommunicator">M-Bus-Objekt</param>
			/// <param name="intPrimaryAddress">Adresse des Geräts</param>
			/// <param name="bolRawData">Sollen Rohdaten geladen werden?</param>
			/// <param name="bolNeedsNewRequest">Fordert das Gerät neue Daten an bzw. ruft alte ab</param>
			/// <returns></returns>
			private string receiveDataHex(MBusRacX mbsCommunicator, int intPrimaryAddress,
				bool bolRawData, bool bolNeedsNewRequest)
			{
				string strHex = "";
				string strRawHex = "";

				if (bolNeedsNewRequest)
				{
					mbsCommunicator.APPREQUD2(intPrimaryAddress);
					waitForReceivedAnswer(mbsCommunicator);
				}
				if (bolRawData)
				{
					strRawHex = mbsCommunicator.APPRetrieveRawDataHex;
					// Only answers starting with 00 to 03 are accepted. The first 12 hex
					// characters (6 bytes) are cut off. Any other prefix, or a shorter answer,
					// returns an empty string. Substring(0, 2) throws if the raw string has fewer
					// than two characters.
					if (strRawHex.Substring(0, 2) == "00" && strRawHex.Length >= 14)
					{
						strHex = strRawHex.Substring(12, strRawHex.Length - 12);
					}
					else if (strRawHex.Substring(0, 2) == "01" && strRawHex.Length >= 14)
					{
						strHex = strRawHex.Substring(12, strRawHex.Length - 12);
					}
					else if (strRawHex.Substring(0, 2) == "02" && strRawHex.Length >= 14)
					{
						strHex = strRawHex.Substring(12, strRawHex.Length - 12);
					}
					else if (strRawHex.Substring(0, 2) == "03" && strRawHex.Length >= 14)
					{
						strHex = strRawHex.Substring(12, strRawHex.Length - 12);
					}
				}
				else
				{
					strHex = mbsCommunicator.APPRetrieveCookedDataHex;
				}
				return strHex;
			}

			/// <summary>
			/// Produziert einen BCD-Code aus einer Zahl
			/// </summary>
			/// <param name="intNumber">Die zu konvertierende Zahl</param>
			/// <param name="intDigits">Anzahl der Stellen im BCD-Code</param>
			/// <returns></returns>
			private string convertIntToBCD(int intNumber, int intDigits)
			{
				// The zero pattern pads to intDigits and Substring keeps the leading digits. For
				// example, 1234567 with 8 digits gives "01234567" and then "67452301".
				return rotateNibblesOfHexByteString(intNumber.ToString(new string('0', intDigits)).Substring(0, intDigits));
			}

			/// <summary>
			/// Dreht die Reihenfolge der Nibbles in einem Hex-Bytestring um.
			/// </summary>
			/// <param name="strHexCodeToRotate">HEX-String</param>
			/// <returns></returns>
			private string rotateNibblesOfHexByteString(string strHexCodeToRotate)
			{
				// Odd lengths return an empty string. Whole byte pairs are reversed, not single
				// nibbles: "0A1B" becomes "1B0A".
				if (strHexCodeToRotate.Length % 2 != 0)
					return "";

				StringBuilder stbTemp = new StringBuilder(strHexCodeToRotate.Length);

				for (int i = strHexCodeToRotate.Length; i > 0; i -= 2)
				{
					stbTemp.Append(strHexCodeToRotate.Substring(i - 2, 2));
				}

				return stbTemp.ToString();
			}
        
        /// <summary>
        /// Wandelt ein Hex-ASCII-Zeichen in seinen Zahlenwert um.
        /// </summary>
        /// <param name="chrSign">ein Char-Zeichen im Bereich 0-9 bzw. A-F</param>
        /// <returns>Das umgewandelte Zeichen, falls es im Bereich A-F liegt; sonst das identische übergebene Zeichen</returns>
        private char replaceHexCharactersWithNumbers(char chrSign)
        {
            // A to F and a to f become char codes 10 to 15. Digits stay as the characters '0' to
            // '9' (codes 48 to 57), so the two groups do not share a numeric range.
            char chrRetVal = chrSign;
            switch (chrSign)
            {
                case 'A':
                case 'a':
                    chrRetVal = (char)10;
                    break;
                case 'B':
                case 'b':
                    chrRetVal = (char)11;
                    break;
                case 'C':
                case 'c':
                    chrRetVal = (char)12;
                    break;
                case 'D':
                case 'd':
                    chrRetVal = (char)13;
                    break;
                case 'E':
                case 'e':
                    chrRetVal = (char)14;
                    break;
                case 'F':
                case 'f':
                    chrRetVal = (char)15;
                    break;
            }
            return chrRetVal;
        }

        /// <summary>
        /// Entfernt alle unerwünschten Zeichen aus einem String.
        /// </summary>
        /// <param name="strSearchString">der zu durchsuchende String</param>
        /// <param name="strWantedChars">Zeichen, die im zu durchsuchenden String erhalten bleiben sollen</param>
        /// <returns>der bereinigte String</returns>
        private string extractWantedChars(string strSearchString, string strWantedChars)
        {
            // Each character not in strWantedChars is removed. i-- makes the loop check the
            // character that moved into the freed position. For example, ("a1-2", "12") gives
            // "12".
            string strRetVal = strSearchString;
            bool bolNeedDeleting = false;
            for (int i = 0; i < strRetVal.Length; i++)
            {
                bolNeedDeleting = true;
                for (int j = 0; j < strWantedChars.Length; j++)
                {
                    if (strRetVal[i] == strWantedChars[j])
                        bolNeedDeleting = false;
                }
                if (bolNeedDeleting)
                {
                    strRetVal = strRetVal.Remove(i, 1);
                    i--;
                }
            }
            return strRetVal;
        }

		public string getVib(MBusRacX mbsCommunicator, int intDataRecord)
		{
			string vibs = string.Empty;
			int i = 0;
			// Record indexes start at 1 because of ++i, and -1 ends the list. Each byte is read
			// twice and added as two hex digits.
			while (mbsCommunicator.get_APPVIB(intDataRecord, ++i) != -1)
				vibs += mbsCommunicator.get_APPVIB(intDataRecord, i).ToString("X2");

			return vibs;
		}

        /// <summary>
        /// schreibt die Systemzeit auf den Aquadata Wasserzähler
        /// </summary>
        /// <param name="aicDeviceParameter">AquadataContainer-Objekt, welches von Messdatenbl eingelegt werden muss</param>
        public void writeSystemStandardTimeToDevice(AquadataContainer aicDeviceParameter)
        {
            // These start values let the finally block run even if setting up the port or the
            // connection throws.
            int intPrimaryAddress = 0;
            MBusRacX mbsMBus = null;
            ResourceFormatter objRes = ResourceFormatter.CreateInstance();
            
            try
            {
                mbsMBus = initCOMPort(Port, BusSpeed, TimeoutOffset, Timeout, TimeoutByte, Deadtime, Retries);
                intPrimaryAddress = initConnection(mbsMBus, aicDeviceParameter.MBusAdresse, aicDeviceParameter.MbusSekundaeradresse);
                if (intPrimaryAddress == -1)
                    throw new Exception(objRes.getString("MBusKommFehlgeschlagen"));

                // When the lock bit is set, the time is not written and no error is raised.
                if (!aicDeviceParameter.Sperrbit)
                {
                    // The time is taken once before the retries, so all up to three attempts send
                    // the same value.
                    DateTime dtmStandardTime = getSystemStandardTime();
                    int intAttempts = 0;
                    bool bolSuccess = false;
                    do
                    {
                        intAttempts++;
                        bolSuccess = setDeviceTime(mbsMBus, intPrimaryAddress,
                                                        aicDeviceParameter.MbusSekundaeradresse, dtmStandardTime);
                    } while (!bolSuccess && intAttempts < 3);

                    if (!bolSuccess)
                    {
                        throw new Exception(objRes.getString("schreibfehler") + "\r\n" + objRes.getString("MBusKommFehlgeschlagen"));
                    }
                }
            }
            finally
            {
                // The connection and port are closed even after an exception.
                closeConnection(mbsMBus, intPrimaryAddress);
                closeCOMPort(mbsMBus);
            }
        }

        /// <summary>
        /// liefert die aktuelle Systemzeit ohne Sommerzeitverschiebung
        /// </summary>
        /// <returns>Systemzeit als Winterzeit</returns>
        private static DateTime getSystemStandardTime()
        {
            // During daylight saving time the delta is subtracted. For example, 14:30 with a
            // one-hour delta becomes 13:30.
            DateTime dtmRetVal = DateTime.Now;
            if (DateTime.Now.IsDaylightSavingTime())
            {
                TimeSpan tspDelta = TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta;
                dtmRetVal = dtmRetVal.Subtract(tspDelta);
            }
            return dtmRetVal;
        }

        /// <summary>
        /// schreibt den LockBit auf den Aquadata Wasserzähler
        /// </summary>
        /// <param name="aicDeviceParameter">AquadataContainer-Objekt, welches von Messdatenbl eingelegt werden muss</param>
        public void writeLockBit(AquadataContainer aicDeviceParameter)
        {
            int intPrimaryAddress = 0;
            MBusRacX mbsMBus = null;
            ResourceFormatter objRes = ResourceFormatter.CreateInstance();
            
            try
            {
                mbsMBus = initCOMPort(Port, BusSpeed, TimeoutOffset, Timeout, TimeoutByte, Deadtime, Retries);
                intPrimaryAddress = initConnection(mbsMBus, aicDeviceParameter.MBusAdresse, aicDeviceParameter.MbusSekundaeradresse);
                if (intPrimaryAddress == -1)
                    throw new Exception(objRes.getString("MBusKommFehlgeschlagen"));

                if (!setLockBit(mbsMBus, intPrimaryAddress,
                        aicDeviceParameter.MbusSekundaeradresse, true))
                    throw new Exception(objRes.getString("schreibfehler") + objRes.getString("Sperrbit"));
            }
            catch (Exception enmEx)
            {
                throw enmEx;
            }
            finally
            {
                closeConnection(mbsMBus, intPrimaryAddress);
                closeCOMPort(mbsMBus);
            }
        }

        /// <summary>
        /// schreibt die gewünschten Parameter auf den Aquadata Wasserzähler
        /// </summary>
        /// <param name="aicWriteParameter">AquadataContainer-Objekt, welches von Messdatenbl eingelegt werden muss</param>
        public void writeParameter(AquadataContainer aicWriteParameter, AquadataContainer aicDeviceParameter)
        {
            int intPrimaryAddress = 0;
            MBusRacX mbsMBus = null;
            ResourceFormatter objRes = ResourceFormatter.CreateInstance();
            
            try
            {
                mbsMBus = initCOMPort(Port, BusSpeed, TimeoutOffset, Timeout, TimeoutByte, Deadtime, Retries);
                intPrimaryAddress = initConnection(mbsMBus, aicDeviceParameter.MBusAdresse, aicDeviceParameter.MbusSekundaeradresse);
                if (intPrimaryAddress == -1)
                    throw new Exception(objRes.getString("MBusKommFehlgeschlagen"));

                // On a locked meter the reading, due date and pulse value are skipped silently.
                // Medium and addresses are still written below.
                if (!aicDeviceParameter.Sperrbit)
                {
                    if (aicDeviceParameter.Zaehlerstand != aicWriteParameter.Zaehlerstand)
                    {
                        if (setMeterReading(mbsMBus, intPrimaryAddress,
                            aicDeviceParameter.MbusSekundaeradresse, aicWriteParameter.Zaehlerstand))
                        {
                            // The device container is updated after each successful write, so
                            // after a later failure it shows exactly the fields already written.
                            aicDeviceParameter.Zaehlerstand = aicWriteParameter.Zaehlerstand;
                        }
                        else
                        {
                            throw new Exception(objRes.getString("schreibfehler") + objRes.getString("Zaehlerstand"));
                        }
                    }

                    if (aicDeviceParameter.StichtagNächster != aicWriteParameter.StichtagNächster)
                    {
                        if (setBillingDate(mbsMBus, intPrimaryAddress,
                            aicDeviceParameter.MbusSekundaeradresse, aicWriteParameter.StichtagNächster))
                        {
                            aicDeviceParameter.StichtagNächster = aicWriteParameter.StichtagNächster;
                        }
                        else
                        {
                            throw new Exception(objRes.getString("schreibfehler") + objRes.getString("DatumStichtag"));
                        }
                    }

                    if (aicDeviceParameter.Impulswert != aicWriteParameter.Impulswert)
                    {
                        if (setImpulseValue(mbsMBus, intPrimaryAddress,
                            aicDeviceParameter.MbusSekundaeradresse, aicWriteParameter.Impulswert))
                        {
                            aicDeviceParameter.Impulswert = aicWriteParameter.Impulswert;
                        }
                        else
                        {
                            throw new Exception(objRes.getString("schreibfehler") + objRes.getString("Impulswert"));
                        }
                    }
                }
                		
                // Medium and addresses are written after the other values. The primary address
                // comes last because every telegram in this session goes to intPrimaryAddress as
                // set by initConnection.
                if (aicDeviceParameter.MbusMedium != aicWriteParameter.MbusMedium)
				{
					if (setMedium(mbsMBus, intPrimaryAddress,
						aicDeviceParameter.MbusSekundaeradresse, aicWriteParameter.MbusMedium))
					{
						aicDeviceParameter.MbusMedium = aicWriteParameter.MbusMedium;
					}
					else
					{
						throw new Exception(objRes.getString("schreibfehler") + objRes.getString("MbusMedium"));
					}
				}

                if (aicDeviceParameter.MbusSekundaeradresse != aicWriteParameter.MbusSekundaeradresse)
                {
                    if (setSecondaryAddress(mbsMBus, intPrimaryAddress,
                        aicDeviceParameter.MbusSekundaeradresse, aicWriteParameter.MbusSekundaeradresse))
                    {
                        aicDeviceParameter.MbusSekundaeradresse = aicWriteParameter.MbusSekundaeradresse;
                    }
                    else
                    {
                        throw new Exception(objRes.getString("schreibfehler") + objRes.getString("MBusadresseSekundär"));
                    }
                }

                if (aicDeviceParameter.MBusAdresse != aicWriteParameter.MBusAdresse)
                {
                    if (setPrimaryAddress(mbsMBus, intPrimaryAddress,
                        aicDeviceParameter.MbusSekundaeradresse, aicWriteParameter.MBusAdresse))
                    {
                        aicDeviceParameter.MBusAdresse = aicWriteParameter.MBusAdresse;
                    }
                    else
                    {
                        throw new Exception(objRes.getString("schreibfehler") + objRes.getString("MBusadresse"));
                    }
                }
            }
            catch (Exception enmEx)
            {
                throw enmEx;
            }
            finally
            {
                closeConnection(mbsMBus, intPrimaryAddress);
                closeCOMPort(mbsMBus);
            }
        }

        /// <summary>
        /// liest die Primär-Aadresse aus
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <returns></returns>
        private int getPrimaryAddress(MBusRacX mbsCommunicator)
        {
            return mbsCommunicator.APPAField;
        }

        /// <summary>
        /// liest das VersionByte aus
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <returns></returns>
        private string getVersionByte(MBusRacX mbsCommunicator)
        {
            // X2 gives at least two hex characters. Values above 0xFF give a longer string of
            // which only the first two characters are kept.
            return mbsCommunicator.APPGenerationNo.ToString("X2").Substring(0, 2);
        }

        /// <summary>
        /// castet das Herstellerlabel in den String
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <returns></returns>
        private string getManufacturerID(MBusRacX mbsCommunicator)
        {
            byte[] retVal = new byte[3];
            int intNumber = mbsCommunicator.APPManufacturerID;
            // The manufacturer field holds three 5-bit letters, each plus 64. For example, 1057 =
            // 1*1024 + 1*32 + 1 gives "AAA".
            retVal[2] = (byte)(intNumber % 32 + 64);
            intNumber = intNumber - (intNumber % 32);
            retVal[1] = (byte)(intNumber % 1024 / 32 + 64);
            intNumber = intNumber - (intNumber % 1024);
            retVal[0] = (byte)(intNumber % 32768 / 1024 + 64);
            return System.Text.Encoding.ASCII.GetString(retVal);
        }

        /// <summary>
        /// liest die Geräte-ID als int aus
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <returns></returns>
        private int getSerialnumber(MBusRacX mbsCommunicator)
        {
           return mbsCommunicator.APPDeviceIDDec;
        }

        /// <summary>
        /// schreibt Datum und Uhrzeit auf das Gerät
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse des Geräts</param>
        /// <param name="dtmDate">zu schreibendes Datum</param>
        /// <returns></returns>
        private bool setDeviceTime(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, DateTime dtmDate)
        {
            bool bolRetVal = false;
            // DIF 04 (32-bit) with VIF 6D (date and time) followed by the date in the control's
            // hex form. Seconds are not sent.
            string strDataSetCommand = "046D";
            strDataSetCommand += mbsCommunicator.get_APPDateToHexAsc(dtmDate.ToString("dd.MM.yy HH:mm"));


            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand, false))
            {
                bolRetVal = true;
            }
            return bolRetVal;
        }

        /// <summary>
        /// schreibt die Primäradresse des Geräts auf dieses
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse</param>
        /// <param name="intNewAddress">zu schreibende Primäradresse</param>
        /// <returns></returns>
        private bool setPrimaryAddress(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intNewAddress)
        {
            bool bolRetVal = false;
            bool bolShortTel = true;                                                                        //Befehl für den Wasserzähler geht per kurzem Telegramm zu versenden
            string strDataSetCommand = "";
            string strHelp = "";
            // CI 51, DIF 01, VIF 7A (primary address). Only the last two hex characters of the new
            // address are kept, for example 5 becomes "05".
            strDataSetCommand = "51017A";
            strHelp = "00" + mbsCommunicator.get_APPLongToHexAsc(intNewAddress);
            strHelp = strHelp.Substring(strHelp.Length - 2, 2);

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand + strHelp, bolShortTel))
            {
                bolRetVal = true;
            }

            return bolRetVal;
        }

        /// <summary>
        /// schreibt die Sekundäradresse des Geräts auf dieses
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse</param>
        /// <param name="intNewAddress">zu schreibende Sekundäradresse</param>
        /// <returns></returns>
        private bool setSecondaryAddress(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intNewAddress)
        {
            bool bolRetVal = false;
            bool bolShortTel = true;                                                                        //Befehl für den Wasserzähler geht per kurzem Telegramm zu versenden
            string strDataSetCommand = "";
            string strHelp = "";
            // DIF 0C (8-digit BCD) with VIF 79 (identification). Decimal digits are sent with the
            // bytes reversed, for example 12345678 becomes "78563412".
            strDataSetCommand = "510C79";

            strHelp = intNewAddress.ToString("00000000");
            strHelp = rotateNibblesOfHexByteString(strHelp);

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand + strHelp, bolShortTel))
            {
                bolRetVal = true;
            }

            return bolRetVal;
        }

        /// <summary>
        /// schreibt das Medium auf das Gerät
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse</param>
        /// <param name="intMedium">zu schreibendes Medium</param>
        /// <returns></returns>
        private bool setMedium(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intMedium)
        {
            bool bolRetVal = false;
            bool bolShortTel = true;                                                                        //Befehl für den Wasserzähler geht per kurzem Telegramm zu versenden
            string strDataSetCommand = "";
            string strID;
            string strHelp = "";
            // DIF 07 carries 8 bytes: 4 bytes of BCD identification, then three FF bytes, then the
            // one-byte medium. This fills the 8 bytes exactly.
            strDataSetCommand = "510779";

            strID = intSecAddress.ToString("00000000");
            strID = rotateNibblesOfHexByteString(strID);
            strDataSetCommand += strID;
            strDataSetCommand += "FFFFFF";

            strHelp = "00" + mbsCommunicator.get_APPLongToHexAsc(intMedium);
            strDataSetCommand += strHelp.Substring(strHelp.Length - 2, 2);

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand, bolShortTel))
            {
                bolRetVal = true;
            }

            return bolRetVal;
        }

        /// <summary>
        /// schreibt das Datum des nächsten Stichtags
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse des Geräts</param>
        /// <param name="dtmDate">zu schreibendes Datum</param>
        /// <returns></returns>
        private bool setBillingDate(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, DateTime dtmDate)
        {
            bool bolRetVal = false;
            bool bolShortTel = true;                                                                        //Befehl für den Wasserzähler geht per kurzem Telegramm zu versenden
            // Only day, month and year are passed. The telegram already contains its CI, so it is
            // sent as a short telegram.
            string strDataSetCommand = "5142EC7E";
            strDataSetCommand += mbsCommunicator.get_APPDateToHexAsc(dtmDate.ToString("dd.MM.yy"));

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand, bolShortTel))
            {
                bolRetVal = true;
            }

            return bolRetVal;
        }

        /// <summary>
        /// schreibt den Impulswert auf das Gerät
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse des Geräts</param>
        /// <param name="intImpulsValue">zu schreibender Impulswert</param>
        /// <returns></returns>
        private bool setImpulseValue(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intImpulsValue)
        {
            bool bolRetVal = false;
            bool bolShortTel = true;                                                                        //Befehl für den Wasserzähler geht per kurzem Telegramm zu versenden
            string strDataSetCommand = "510F";
            // X4 followed by the byte swap puts the low byte first: 10 becomes "000A" and then
            // "0A00". A trailing 00 is appended.
            string strHelp = intImpulsValue.ToString("X4");
            strHelp = rotateNibblesOfHexByteString(strHelp);

            strDataSetCommand += strHelp;
            strDataSetCommand += "00";

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand, bolShortTel))
            {
                bolRetVal = true;
            }
            return bolRetVal;
        }

        /// <summary>
        /// setzt den Sperrbit auf dem Gerät, falls der übergebene Wert true ist. Das Entfernen des Sperrbits ist nicht vorgesehen.
        /// !Achtung! Danach ist kein Input mehr möglich auf diesem Gerät, kein Schreiben möglich, außer der Sperrbit wird entfernt!
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse</param>
        /// <param name="bolLockBit">setzen oder entfernen des Sperrbits</param>
        /// <returns></returns>
        private bool setLockBit(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, bool bolLockBit)
        {
            bool bolRetVal = false;
            // This telegram is sent exactly as given, without a CI prefix added.
            string strDataSetCommand = "510F55";

            if (bolLockBit)
            {
                if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand, true))
                {
                    bolRetVal = true;
                }
            }
            else
            {
                bolRetVal = true; //Sperre entfernen ist nicht vorgesehen
            }
            return bolRetVal;
        }

        /// <summary>
        /// setze die Baudrate des Geräts
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress"></param>
        /// <param name="intBaudrate"></param>
        /// <returns>true, falls man die Baudrate schreiben konnte.</returns>
        private bool setBaudRate(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intBaudrate)
        {
            bool bolRetVal = false;
            string strBaudRate = "";
            // Only 300 and 2400 are mapped. Any other rate sends an empty string.
            switch (intBaudrate)
            {
                case 300:
                    strBaudRate = "B8";
                    break;
                case 2400:
                    strBaudRate = "BB";
                    break;
            }

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strBaudRate, true)) bolRetVal = true;

            return bolRetVal;
        }

        /// <summary>
        /// schreibt den Zählerstand auf den Aquadata Wasserzähler
        /// </summary>
        /// <param name="mbsCommunicator">MBus-Objekt</param>
        /// <param name="intPrimaryAddress">Primäradresse des Geräts</param>
        /// <param name="intMeterReading">Zählerstand in Liter</param>
        /// <returns></returns>
        private bool setMeterReading(MBusRacX mbsCommunicator, int intPrimaryAddress, int intSecAddress, int intMeterReading)
        {
            bool bolRetVal = false;
            bool bolShortTel = true;                                                                        //Befehl für den Wasserzähler geht per kurzem Telegramm zu versenden
            string strDataSetCommand = "";
            string strHelp = "";
            strDataSetCommand = "510413";

            // X8 followed by the byte swap puts the low byte first: 1000 litres becomes "000003E8"
            // and then "E8030000". DIF 04 with VIF 13 is a volume in litres.
            strHelp = intMeterReading.ToString("X8");
            strHelp = strHelp.Substring(6, 2) + strHelp.Substring(4, 2) + strHelp.Substring(2, 2) + strHelp.Substring(0, 2);

            if (sendRawDataHex(mbsCommunicator, intPrimaryAddress, intSecAddress, strDataSetCommand + strHelp, bolShortTel))
            {
                bolRetVal = true;
            }
            return bolRetVal;
        }

    }
}
