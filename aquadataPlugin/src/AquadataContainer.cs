/*
 * Holds one water meter's values in private fields exposed as properties, used both for values
 * read from a device and for values to write. AquadataCommunicator.writeParameter compares a
 * device container with a write container property by property, sends only the differing values
 * and copies each one into the device container after it is written. The status byte is shared by
 * five flag properties that read and set single bits, and a 14-entry date and volume logger backs
 * the current and due-date reading properties. saveContainer formats selected values as label
 * lines and passes them to saveFile, which writes the text to disk.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace aquadataPlugin
{
    /// <summary>
    /// Holds one meter's values. Logger slot 0 is the current reading and time, slot 1 is the
    /// due-date reading and date.
    /// </summary>
    public class AquadataContainer
    {
        /// <summary>
        /// Backs MBusAdresse. AquadataCommunicator.initConnection uses it as the target address
        /// only when the connection type is 1 (primary addressing).
        /// </summary>
        private int _intMBusPrimaryAddress;
        /// <summary>
        /// Backs MbusSekundaeradresse. The communicator sends it as 8 BCD digits with the bytes
        /// reversed, both to select the meter and inside the medium telegram.
        /// </summary>
        private int _intMbusSecondaryAddress;
        private int _intMbusMedium;
        private string _strMbusVersionbyte;
        private byte _bytMbusAccessByte;
        private int _intFabricationNumber;
        /// <summary>
        /// The next due date is kept apart from logger slot 1, which StichtagLetzter uses for the
        /// last due date. setBillingDate sends only its day, month and year.
        /// </summary>
        private DateTime _dtaDatumStichtagNächster;
        private DateTime _dtaSystemwinterzeitBeiAuslesung;
        /// <summary>
        /// Written by setImpulseValue as four hex digits with the low byte first, for example 10
        /// becomes "0A00".
        /// </summary>
        private int _intImpulswert;
        private string _strMbusManufacturer;
        private string _strMesstellenbezeichnung;
        /// <summary>
        /// Bits 0x40, 0x20, 0x10, 0x08 and 0x04 each have a flag property. Bits 0x80, 0x02 and 0x01
        /// can be read or changed only through Statusbyte.
        /// </summary>
        private byte _bytStatusByte;
        /// <summary>
        /// When true, writeParameter skips the reading, due date and pulse value, and
        /// writeSystemStandardTimeToDevice skips the time, without raising an error.
        /// </summary>
        private bool _bolSperrbitSet;
        /// <summary>
        /// Always 14 entries. The entries are structs, so all of them exist with default values.
        /// </summary>
        private strDateVolumeTupel[] _lstDateVolumes = new strDateVolumeTupel[14];

		/// <summary>
		/// Every field keeps its default: numbers are 0, strings are null, dates are
		/// DateTime.MinValue, and all 14 logger entries hold volume 0 and DateTime.MinValue.
		/// </summary>
		public AquadataContainer()
		{
		}

        /// <summary>
        /// The logger is copied element by element, so the copy does not share the array with the
        /// source.
        /// </summary>
        public AquadataContainer(AquadataContainer ContainerToCopy)
        {
            _intMBusPrimaryAddress = ContainerToCopy._intMBusPrimaryAddress;
            _intMbusSecondaryAddress = ContainerToCopy._intMbusSecondaryAddress;
            _intMbusMedium = ContainerToCopy._intMbusMedium;
            _strMbusVersionbyte = ContainerToCopy._strMbusVersionbyte;
            _bytMbusAccessByte = ContainerToCopy._bytMbusAccessByte;
            _intFabricationNumber = ContainerToCopy._intFabricationNumber;
            // The fixed count of 14 matches both arrays, because the logger is created with 14
            // entries and Logger has no setter that could replace it.
            for (int i = 0; i < 14; i++)
            {
                _lstDateVolumes[i].TimePoint = ContainerToCopy._lstDateVolumes[i].TimePoint;
                _lstDateVolumes[i].Volume = ContainerToCopy._lstDateVolumes[i].Volume;
            }
            _dtaDatumStichtagNächster = ContainerToCopy._dtaDatumStichtagNächster;
            _dtaSystemwinterzeitBeiAuslesung = ContainerToCopy._dtaSystemwinterzeitBeiAuslesung;
            _intImpulswert = ContainerToCopy._intImpulswert;
            _strMbusManufacturer = ContainerToCopy._strMbusManufacturer;
            _strMesstellenbezeichnung = ContainerToCopy._strMesstellenbezeichnung;
            _bytStatusByte = ContainerToCopy._bytStatusByte;
            _bolSperrbitSet = ContainerToCopy._bolSperrbitSet;
        }

        public byte MbusAccessByte
        {
            get { return _bytMbusAccessByte; }
            set { _bytMbusAccessByte = value; }
        }

        public int FabricationNumber
        {
            get { return _intFabricationNumber; }
            set { _intFabricationNumber = value; }
        }

        public byte Statusbyte
        {
            get { return _bytStatusByte; }
            set { _bytStatusByte = value; }
        }
        
        public bool Manipulation
        {
            // A flag is set when its bit is 1, for example status 0x45 gives true here because
            // 0x45 & 0x40 is 0x40.
            get { return ((_bytStatusByte & 0x40) > 0); }
            // The minus binds before &, so clearing uses mask 0xBF and leaves the other bits
            // unchanged.
            set { _bytStatusByte = (byte)(value ? _bytStatusByte | 0x40 : _bytStatusByte & 0xFF - 0x40); }
        }

        public bool InfoFlashFehler
        {
            get { return ((_bytStatusByte & 0x20) > 0); }
            // As with Manipulation, the mask is 0xFF - 0x20 = 0xDF. Clearing the flag on 0x25
            // gives 0x05, and setting it on 0x05 gives 0x25.
            set { _bytStatusByte = (byte)(value ? _bytStatusByte | 0x20 : _bytStatusByte & 0xFF - 0x20); }
        }

        public bool Kommunikationsfehler
        {
            get { return ((_bytStatusByte & 0x10) > 0); }
            set { _bytStatusByte = (byte)(value ? _bytStatusByte | 0x10 : _bytStatusByte & 0xFF - 0x10); }
        }

        public bool Gerätefehler
        {
            get { return ((_bytStatusByte & 0x08) > 0); }
            set { _bytStatusByte = (byte)(value ? _bytStatusByte | 0x08 : _bytStatusByte & 0xFF - 0x08); }
        }

        public bool BatterieLow
        {
            get { return ((_bytStatusByte & 0x04) > 0); }
            set { _bytStatusByte = (byte)(value ? _bytStatusByte | 0x04 : _bytStatusByte & 0xFF - 0x04); }
        }

        /// <summary>
        /// Shares logger slot 1 with ZaehlerstandStichtag, so this date and that volume describe
        /// the same due-date entry.
        /// </summary>
        public DateTime StichtagLetzter
        {
            get { return _lstDateVolumes[1].TimePoint; }
            set { _lstDateVolumes[1].TimePoint = value; }
        }

        public DateTime StichtagNächster
        {
            get { return _dtaDatumStichtagNächster; }
            set { _dtaDatumStichtagNächster = value; }
        }

        /// <summary>
        /// Shares logger slot 0 with Zaehlerstand. saveContainer writes this value with minutes but
        /// no seconds.
        /// </summary>
        public DateTime DatumUhrzeit
        {
            get { return _lstDateVolumes[0].TimePoint; }
            set { _lstDateVolumes[0].TimePoint = value; }
        }

        public DateTime SystemWinterzeit
        {
            get { return _dtaSystemwinterzeitBeiAuslesung; }
            set { _dtaSystemwinterzeitBeiAuslesung = value; }
        }
        
        public string MbusManufacturer
        { 
            get { return _strMbusManufacturer; }
            set { _strMbusManufacturer = value; }
        }
        
        public int Impulswert
        { 
            get { return _intImpulswert; }
            set { _intImpulswert = value; }
        }
        
        public int MBusAdresse 
        { 
            get { return _intMBusPrimaryAddress; }
            set { _intMBusPrimaryAddress = value; }
        }
        
        public int MbusMedium 
        {
			get { return _intMbusMedium; }
			set { _intMbusMedium = value; }
        }
        
        public string Messtellenbezeichnung 
        { 
            get { return _strMesstellenbezeichnung; }
            set { _strMesstellenbezeichnung = value; }
        }
        
        public int MbusSekundaeradresse
        {
			get { return _intMbusSecondaryAddress; }
			set { _intMbusSecondaryAddress = value; }
        }
        
        public bool Sperrbit
        {
            get { return _bolSperrbitSet; }
            set { _bolSperrbitSet = value; }
        }

        public string MbusVersion
        {
            get { return _strMbusVersionbyte; }
            set { _strMbusVersionbyte = value; }
        }
        
        public int Zaehlerstand
        { 
            // The value is in litres. setMeterReading sends it as 32 bits with the low byte first,
            // for example 1000 becomes "E8030000".
            get { return _lstDateVolumes[0].Volume; }
            set { _lstDateVolumes[0].Volume = value; }
        }
        
        public double ZaehlerstandM3
        {
            // Litres divided by 1000 as a double, for example 1234 gives 1.234.
            get { return (double)_lstDateVolumes[0].Volume/1000; }
            // Converting m³ to litres truncates. For example, 1.2345 becomes 1234 and 0.0019
            // becomes 1.
            set { _lstDateVolumes[0].Volume = (int)(value * 1000); }
        }

        public int ZaehlerstandStichtag
        {
            get { return _lstDateVolumes[1].Volume; }
            set { _lstDateVolumes[1].Volume = value; }
        }

		/// <summary>
		/// Read-only; no m³ setter exists for the due-date reading, only the litre setter
		/// ZaehlerstandStichtag.
		/// </summary>
		public double ZaehlerstandM3Stichtag
		{
            get { return (double)_lstDateVolumes[1].Volume / 1000; }
		}

        /// <summary>
        /// Returns the internal array itself, not a copy. Setting Logger[i].Volume changes this
        /// container, and the change also shows in Zaehlerstand or ZaehlerstandStichtag for indexes
        /// 0 and 1.
        /// </summary>
        public strDateVolumeTupel[] Logger
        {
            get { return _lstDateVolumes; }
        }
        #region public functions

        /// <summary>
        /// speichert die aktuellen Daten im Containerpuffer.
        /// </summary>
        /// <param name="strFilePath"></param>
        public void saveContainer(string strFilePath)
        {
            ResourceFormatter objRes = ResourceFormatter.CreateInstance();
            StringBuilder stbFileContent = new StringBuilder(500);

            try
            {

                // Only day and month of the due date are written, without the year.
                stbFileContent.AppendLine(objRes.getString("DatumStichtag") + "\t\t= " + _lstDateVolumes[1].TimePoint.Day.ToString() + 
                    @"." + _lstDateVolumes[1].TimePoint.Month.ToString() + " --");
                // Because of the fixed format, a container whose slot 0 was never set writes
                // 01.01.0001 00:00.
                stbFileContent.AppendLine(objRes.getString("DatumUhrzeit") + "\t\t= " + _lstDateVolumes[0].TimePoint.ToString("dd.MM.yyyy HH:mm"));
                stbFileContent.AppendLine(objRes.getString("Impulswert") + "\t\t= " + _intImpulswert.ToString());
                stbFileContent.AppendLine(objRes.getString("MBusadresse") + "\t\t= " + _intMBusPrimaryAddress.ToString());
                // getMedium turns the medium code into a resource text. Codes outside 0 to 15 give
                // an empty value after the equals sign.
                stbFileContent.AppendLine(objRes.getString("MbusMedium") + "\t\t\t= " + getMedium());
                stbFileContent.AppendLine(objRes.getString("Messstellenbezeichnung") + "\t= " + _strMesstellenbezeichnung);
                // The serial number line writes the secondary address.
                stbFileContent.AppendLine(objRes.getString("Seriennummer") + "\t\t= " + _intMbusSecondaryAddress.ToString());
                stbFileContent.AppendLine(objRes.getString("Zaehlerstand") + "\t\t= " + _lstDateVolumes[0].Volume.ToString());
                stbFileContent.AppendLine(objRes.getString("ZaehlerstandStichtag") + "\t= " + _lstDateVolumes[1].Volume.ToString());

                // The text is built completely before saveFile runs, so a failing resource lookup
                // leaves any existing file untouched.
                saveFile(strFilePath, stbFileContent);
            }
            catch (Exception enmEx)
            {
                throw enmEx;
            }
        }

        /// <summary>
        /// legt den String aus dem StingBuilder in der angegebenen Datei ab
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="stbData"></param>
        private void saveFile(string strFilePath, StringBuilder stbData)
        {
            FileStream fsnFileToSafe = null;
            byte[] bytData = null;

            try
            {
                // File.Create overwrites an existing file. Encoding.Default is the system ANSI
                // code page.
                fsnFileToSafe = File.Create(strFilePath);
                // The whole content is encoded to bytes first and then written in a single call.
                bytData = Encoding.Default.GetBytes(stbData.ToString());
                fsnFileToSafe.Write(bytData, 0, bytData.Length);
                fsnFileToSafe.Flush();
            }
            catch (Exception enmEx)
            {
                throw enmEx;
            }
            finally
            {
                // The null check is needed because File.Create can throw before the stream is
                // assigned, and then there is nothing to close.
                if (fsnFileToSafe != null)
                {
                    fsnFileToSafe.Close();
                }
            }
        }

        /// <summary>
        /// Liest aus dem int-Medium der Struktur, welches Medium dies ist und gibt den String zurück.
        /// </summary>
        /// <returns>Mediums-des Gerätes als String</returns>
        private string getMedium()
        {
            string strRetVal = "";
            ResourceFormatter objRes = ResourceFormatter.CreateInstance();
            // Codes 0 to 15 are mapped. Any other value gives an empty string.
            switch (_intMbusMedium)
            {
                // The codes follow the M-Bus medium numbering. For example, 7 gives the resource
                // text for water and 6 the text for hot water.
                case 0:
                    strRetVal = objRes.getString("undefiniert");
                    break;
                case 1:
                    strRetVal = objRes.getString("Oel");
                    break;
                case 2:
                    strRetVal = objRes.getString("Elektrizitaet");
                    break;
                case 3:
                    strRetVal = objRes.getString("Gas");
                    break;
                case 4:
                    strRetVal = objRes.getString("WaermeRueck");
                    break;
                case 5:
                    strRetVal = objRes.getString("Dampf");
                    break;
                case 6:
                    strRetVal = objRes.getString("Warmwasser");
                    break;
                case 7:
                    strRetVal = objRes.getString("Wasser");
                    break;
                case 8:
                    strRetVal = objRes.getString("HCA");
                    break;
                case 9:
                    strRetVal = objRes.getString("Druckluft");
                    break;
                case 10:
                    strRetVal = objRes.getString("KuehlungRueck");
                    break;
                case 11:
                    strRetVal = objRes.getString("KuehlungVor");
                    break;
                case 12:
                    strRetVal = objRes.getString("WaermeVor");
                    break;
                case 13:
                    strRetVal = objRes.getString("WaermeKuehlung");
                    break;
                case 14:
                    strRetVal = objRes.getString("BusSystem");
                    break;
                case 15:
                    strRetVal = objRes.getString("Unbekannt");
                    break;
            }

            return strRetVal;
        }

        #endregion

        /// <summary>
        /// Volume is in litres. VolumeM3 divides it by 1000.
        /// </summary>
        public struct strDateVolumeTupel
        {
            /// <summary>
            /// An entry that was never set has volume 0, so VolumeM3 returns 0.0 for it.
            /// </summary>
            private int _intVolume;
            public int Volume { get { return _intVolume; } set { _intVolume = value; } }
            /// <summary>
            /// For example, 2500 litres gives 2.5. The division is done in double, so fractions of
            /// a cubic metre are kept.
            /// </summary>
            public double VolumeM3 { get { return (double)_intVolume / 1000; } }
            private DateTime _dteTimePoint;
            public DateTime TimePoint { get { return _dteTimePoint; } set { _dteTimePoint = value; } }
        }
    }
}
