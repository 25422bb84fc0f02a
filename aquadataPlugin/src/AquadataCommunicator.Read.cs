using System;
using System.Globalization;
using MBUSRACXCTRLLib;

namespace aquadataPlugin
{
    internal partial class AquadataCommunicator
    {
        /// <summary>
        /// liest alle Parameter des Aquadata Wasserzählers (RSP_UD) in ein Container-Objekt
        /// </summary>
        /// <param name="intPrimaryAddress">Primäradresse des Zählers</param>
        /// <param name="intSecondaryAddress">Sekundäradresse des Zählers</param>
        /// <returns>die gelesenen Werte</returns>
        public AquadataContainer readParameters(int intPrimaryAddress, int intSecondaryAddress)
        {
            int intAddress = 0;
            MBusRacX mbsMBus = null;
            ResourceFormatter objRes = ResourceFormatter.CreateInstance();
            AquadataContainer aicDeviceParameter = new AquadataContainer();

            try
            {
                mbsMBus = initCOMPort(Port, BusSpeed, TimeoutOffset, Timeout, TimeoutByte, Deadtime, Retries);
                intAddress = initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                // Cooked data: header, then "|descriptor|value" per data record.
                string[] strCooked = receiveDataHex(mbsMBus, intAddress, false, true).Split('|');
                if (mbsMBus.APPReceiveTest != 2)
                    throw new Exception(objRes.getString("MBusKommFehlgeschlagen"));

                aicDeviceParameter.MBusAdresse = getPrimaryAddress(mbsMBus);
                aicDeviceParameter.MbusSekundaeradresse = getSerialnumber(mbsMBus);
                aicDeviceParameter.MbusManufacturer = getManufacturerID(mbsMBus);
                aicDeviceParameter.MbusVersion = getVersionByte(mbsMBus);
                aicDeviceParameter.MbusMedium = mbsMBus.APPMedium;
                // Access number and status byte follow ID, maker, version and medium in the
                // fixed header: bytes 8 and 9 after the CI field (raw hex without its prefix).
                string strRawHex = receiveDataHex(mbsMBus, intAddress, true, false);
                aicDeviceParameter.MbusAccessByte = Convert.ToByte(strRawHex.Substring(30, 2), 16);
                aicDeviceParameter.Statusbyte = Convert.ToByte(strRawHex.Substring(32, 2), 16);
                aicDeviceParameter.SystemWinterzeit = getSystemStandardTime();

                for (int i = 1; 2 * i < strCooked.Length; i++)
                {
                    string strDescriptor = strCooked[2 * i - 1];
                    string strValue = strCooked[2 * i];
                    // storage number: characters 12 to 21 of the descriptor (hex)
                    int intStorage = Convert.ToInt32(strDescriptor.Substring(12, 10), 16);
                    switch (getVib(mbsMBus, i))
                    {
                        case "13":      // volume in litres, shown as m3
                            aicDeviceParameter.Logger[intStorage].Volume = (int)Math.Round(double.Parse(strValue, CultureInfo.InvariantCulture) * 1000);
                            break;
                        case "6C":      // date of a logger entry
                            aicDeviceParameter.Logger[intStorage].TimePoint = DateTime.ParseExact(strValue, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                            break;
                        case "6D":      // device clock
                            aicDeviceParameter.DatumUhrzeit = DateTime.ParseExact(strValue, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                            break;
                        case "EC7E":    // next due date, as written by setBillingDate
                            aicDeviceParameter.StichtagNächster = DateTime.ParseExact(strValue, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                            break;
                        case "78":      // fabrication number
                            aicDeviceParameter.FabricationNumber = int.Parse(strValue);
                            break;
                        case "FD10":    // customer location, sent last character first
                            char[] chrText = strValue.ToCharArray();
                            Array.Reverse(chrText);
                            aicDeviceParameter.Messtellenbezeichnung = new string(chrText);
                            break;
                        case "":        // manufacturer specific: pulse value (2 bytes, low first), lock byte 55
                            aicDeviceParameter.Impulswert = Convert.ToInt32(strValue.Substring(2, 2) + strValue.Substring(0, 2), 16);
                            aicDeviceParameter.Sperrbit = strValue.Substring(4, 2) == "55";
                            break;
                    }
                }
            }
            finally
            {
                closeConnection(mbsMBus, intAddress);
                closeCOMPort(mbsMBus);
            }
            return aicDeviceParameter;
        }
    }
}
