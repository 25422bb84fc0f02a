using System;
using System.Windows.Forms;
using MBUSRACXCTRLLib;
using System.Text.RegularExpressions;

using System.Text;

namespace Communication
{
    /// <summary>
    /// Communication layer to the serial port either using the direct RacDCOM or
    /// serial port that mimics the bahavior and API of RacDCOM
    /// </summary>
    public class MBus
    {
        /// <summary>
        /// Link information that describes how to connect to a device.
        /// The device can either work in Primary (1-250) or in Secondary mode.
        /// Another description for the Primary is Tri-level, i.e. you can
        /// either address 1-250 members, binary 11111110(254) for all and
        /// binary 11111111(255) for no-one devices.
        /// </summary>
        public class Connection
        {
            private AddressMode m_Type;
            private byte m_PrimaryAdr;
            private int m_SecondaryAdr;
            private bool m_ConversationStarted;
            /// <summary>
            /// Type of address to be used with this link
            /// </summary>
            public AddressMode Type
            {
                get
                {
                    return m_Type;
                }
                set
                {
                    m_Type = value;
                }
            }
            /// <summary>
            /// Primary address 0-255 where 0-250 is used for data,
            /// 254 means broadcast to all with primary addresses.
            /// 255 means broadcast to all with respond and
            /// 251-253 are invalid for addressing devices(commonly used even as trinary).
            /// </summary>
            public byte PrimaryAddress
            {
                get
                {
                    return m_PrimaryAdr;
                }
                set
                {
                    m_PrimaryAdr = value;
                }
            }
            /// <summary>
            /// Secondary address (0-999 999)
            /// </summary>
            public int SecondaryAddress
            {
                get
                {
                    return m_SecondaryAdr;
                }
                set
                {
                    m_SecondaryAdr = value;
                }
            }
            /// <summary>
            /// SND_UD and SND_NKE is started
            /// </summary>
            public bool ConversationStarted
            {
                get
                {
                    return m_ConversationStarted;
                }
                set
                {
                    m_ConversationStarted = value;
                }
            }
            /// <summary>
            /// Initiate the PointToPoint address mode.
            /// </summary>
            /// <returns></returns>
            public AddressMode Init()
            {
                if (AddressMode.Unknown == Type)
                    Type = AddressMode.PointToPoint;
                return Type;
            }
            /// <summary>
            /// Initiate the Primary address mode with the given primary address.
            /// </summary>
            /// <param name="mode"></param>
            /// <param name="adr"></param>
            /// <returns></returns>
            public AddressMode Init(AddressMode mode, byte adr)
            {
                Type = AddressMode.Primary;
                m_PrimaryAdr = adr;
                return Type;
            }
            /// <summary>
            /// Initiate the Secondary address mode with the given serial number.
            /// This will be formatted in method APPSND_UD to a proper hexcode string.
            /// </summary>
            /// <param name="mode"></param>
            /// <param name="adr"></param>
            /// <returns></returns>
            public AddressMode Init(AddressMode mode, int adr)
            {
                if (AddressMode.Primary == mode)
                    return Init(mode, (byte)adr);
                Type = AddressMode.Secondary;
                m_SecondaryAdr = adr;
                return Type;
            }
        }

        /// <summary>
        /// Type of addressing mode with our agreed description.
        /// Unkown, PointToPoint, Primary, Secondary.
        /// </summary>
        public enum AddressMode
        {
            Unknown = 0,        // Value not initiated(or did not managed to send a test telegram).
            PointToPoint = 1,   // Singel device only(no need for address).
            Primary = 2,        // Allow primary address only.
            Secondary = 3,      // Allow secondary address only.
        }

        public enum DataType
        {
            ReadOnly = 0,
            WriteOnly = 1,
            INT1 = 2,
            INT2 = 3,
            INT3 = 4,
            INT4 = 5,
            INT6 = 6,
            INT8 = 7,
            REAL4 = 8,
            VARI = 9,
            BCD2 = 10,
            BCD4 = 11,
            BCD6 = 12,
            BCD8 = 13,
            Date = 14,
            DateTime = 15,
            Special = 16,
            Field8Bit = 17,
            Field72Bit = 18,
            UnitPrecision = 19, // 2 bit unit selection and 3 bit precision selection(field 3 bit precision or one year).
            HeaderInfo = 20,
            unknown = 21,
        }

        private MBUSRACXCTRLLib.MBusRacX m_RacDCOM;
        private uint m_COMPort;
        private uint m_COMSpeed;
        private string m_CI_BYTE;
        private string m_LastException;
        private static int s_SENT_COUNT = 0;
        /// <summary>
        /// Değerlerin serialport üzerindeki FIFO ile alınması sağlanacaktır.
        /// </summary>
        public bool UseFIFO{get;set;}

        public String LastError = "";
        /// <summary>
        /// Empty constructor for defining default values:
        /// COMPort = 1
        /// COMSpeed = 2400
        /// </summary>
        public MBus()
        {
            m_RacDCOM = null;
            m_COMPort = 1;
            m_COMSpeed = 2400;
            m_CI_BYTE = "51";
        }
        /// <summary>
        /// Constructor for COMPort and COMSpeed only.
        /// </summary>
        /// <param name="port"></param>
        /// <param name="speed"></param>
        public MBus(string port, uint speed, AddressMode type)
        {
            try
            {
                m_RacDCOM = null;
                m_CI_BYTE = "51";
                // Every non-digit is stripped, so "COM12" gives 12. A string with no digits makes
                // Parse throw, and the catch then leaves the port at 0 rather than the default of
                // 1. The type argument is not used.
                m_COMPort = uint.Parse(string.Join(null, Regex.Split(port, "[^\\d]")));
                m_COMSpeed = speed;
            }
            catch (Exception ex)
            {}
        }

        public uint COMPort
        {
            get
            {
                return m_COMPort;
            }
            set
            {
                m_COMPort = value;
            }
        }

        public uint COMSpeed
        {
            get
            {
                return m_COMSpeed;
            }
            set
            {
                m_COMSpeed = value;
            }
        }
        /// <summary>
        /// Unless you have a special reason keep this 51H as default.
        /// =================================
        /// 50H Command for general application reset
        /// 
        /// 51H General telegram meter software generation isolated;
        /// 52H Consumption value history;
        /// 53H Configurable datagram;
        /// 54H Optional datagram 3;
        /// 56H Optional datagram 2;
        /// 57H Optional datagram 3;
        /// 58H Optional datagram 4;
        /// 59H Optional datagram 5;
        /// 5AH Optional daily historical datagram.
        /// </summary>
        public string CI_BYTE
        {
            get
            {
                return m_CI_BYTE;
            }
            set
            {
                m_CI_BYTE = value;
            }
        }

        public string LastException
        {
            get
            {
                return m_LastException;
            }
        }

        /// <summary>
        /// Get a raw data hex for compatible decoding the given data.
        /// The raw data is the whole telegram as it was read from the port not only the data field.
        /// OBS! Do NOT decode this - USE the MBusData property.
        /// </summary>
        public string RawDataHex
        {
            get
            {
                return (null != this.m_RacDCOM) ? this.m_RacDCOM.APPRetrieveRawDataHex : "";
            }
        }

        /// <summary>
        /// Get the MBusData hexstring for decoding the given telegram.
        /// OBS! Do NOT decode the RawDataHex because it is raw data with parity.
        /// </summary>
        public string MBusData
        {
            get
            {
                return (null != this.m_RacDCOM) ? this.m_RacDCOM.ML2Data : "";
            }
        }
        #region OPEN
        /// <summary>
        /// Simple open, communication parameters is set to default values.
        /// </summary>
        /// <param name="port"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public bool OpenCOMPort(uint port, uint speed)
        {
            m_COMPort = port;
            m_COMSpeed = speed;

            return OpenCOMPort();
        }

        /// <summary>
        /// İstenilen hızda ve COMMport'dan FIFO kullanılıp/kullanılmayacağı ile birlikte açılma metodu
        /// </summary>
        /// <param name="port"></param>
        /// <param name="speed"></param>
        /// <param name="useFIFO"></param>
        /// <returns></returns>
        public bool OpenCOMPort(uint port, uint speed,bool useFIFO)
        {
            m_COMPort = port;
            m_COMSpeed = speed;
            UseFIFO = useFIFO;
            return OpenCOMPort();
        }

        /// <summary>
        /// İstenilen hızda ve COMMport'dan FIFO kullanılıp/kullanılmayacağı ile birlikte açılma metodu, Stringden Port bilgisi alınır.
        /// </summary>
        /// <param name="port"></param>
        /// <param name="speed"></param>
        /// <param name="useFIFO"></param>
        /// <returns></returns>
        public bool OpenCOMPort(string port, uint speed, bool useFIFO)
        {
            bool rv = false;

            try
            {
                // A port string without digits makes Parse throw, and the method then returns
                // false without opening anything.
                rv = OpenCOMPort(uint.Parse(string.Join(null, Regex.Split(port, "[^\\d]"))), speed, useFIFO);
            }
            catch (Exception ex)
            {}
            return rv;
        }

        /// <summary>
        /// Simple open, communication parameters is set to default values.
        /// </summary>
        /// <returns></returns>
        public bool OpenCOMPort()
        {
            return OpenCOMPort(m_COMPort, m_COMSpeed, 500, 330, 50, 11, 2);
        }

        public bool OpenCOMPort(int timeoutOffset, int timeout, int timeoutByte, int deadtime, int retries, bool useFIFO)
        {
            return OpenCOMPort(m_COMPort, m_COMSpeed, timeoutOffset, timeout, timeoutByte, deadtime, retries);
        }
        /// <summary>
        /// Common open sequence used by both RacDCOM and this DLLIO connections types(uses App5 - Serial UART communication).
        /// </summary>
        /// <param name="port"></param>
        /// <param name="speed"></param>
        /// <param name="timeoutOffset"></param>
        /// <param name="timeout"></param>
        /// <param name="timeoutByte"></param>
        /// <param name="deadtime"></param>
        /// <param name="retries"></param>
        /// <returns></returns>
        public bool OpenCOMPort(uint port, uint speed, int timeoutOffset, int timeout, int timeoutByte, int deadtime, int retries)
        {
            bool rv = false;

            // Close first!
            CloseCOMPort();
            if (null == m_RacDCOM)
            {
                m_COMPort = port;
                m_COMSpeed = speed;
                try
                {
                    m_RacDCOM = new MBUSRACXCTRLLib.MBusRacX();
                    m_RacDCOM.COMTimeoutOffset = timeoutOffset;
                    m_RacDCOM.COMTimeout = timeout;
                    m_RacDCOM.COMTimeoutByte = timeoutByte;
                    m_RacDCOM.COMDeadtime = deadtime;
                    m_RacDCOM.COMRetries = retries;
                    // The FIFO setting must be in place before APPInitCom, which opens the port
                    // using all the COM settings made above it.
                    m_RacDCOM.COMFIFOOn = (UseFIFO ? 1 : 0);
                    m_RacDCOM.APPInitCom((int)port, (int)speed);
                    m_RacDCOM.COMSetRTS();
                    m_RacDCOM.COMSetDTR();
                }
                catch (System.Exception ex)
                {
                    m_LastException = ex.ToString();
                    m_RacDCOM = null;
                }
                try
                {
                    // Remember: REQ_UD2 will close the port after the request is send!
                    // So do open each time it is ment to be used!
                    if (IsOpen())
                    {
                        // Ready to TX and RE
                        m_RacDCOM.COMSetDTR();
                        m_RacDCOM.COMSetRTS();
                        rv = true;
                    }
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        m_LastException = ex.ToString();
                        m_RacDCOM.COMClose();
                    }
                    catch (System.Exception ex2)
                    { }
                    m_RacDCOM = null;
                }
            }
            return rv;
        }
        #endregion OPEN
        #region CLOSE
        public void CloseCOMPort()
        {
            if (null != m_RacDCOM)
            {
                try
                {
                    // The COMClose might throw an exception if the port is first
                    // opened and later gets closed, due to the lack of a COM-port(in use).
                    // That is why we need to try first before calling it!
                    if (IsOpen())
                    {
                        m_RacDCOM.COMClose();
                    }
                }
                catch(System.Exception ex)
                {}
            }
            m_RacDCOM = null;
        }
        #endregion CLOSE
        #region STATE
        public bool IsOpen()
        {
            // The control reports 0 for an open port; nonzero values are failure codes, which
            // IsOpen(out) and GetState put into words.
            return (null != m_RacDCOM) && (0 == m_RacDCOM.APPIsComOpen);
        }
        public bool IsOpen(out string state)
        {
            state = "unknown";
            // Unlike GetState, this reads the control without a null check, so it throws when no
            // port was opened.
            switch (m_RacDCOM.APPIsComOpen)
            {
                case 0: state = "COM - port is open"; break;
                case 1: state = "Never tried to open a COM-port"; break;
                case 2: state = "Open failed(COM-port not installed or in use by another application)"; break;
                case 3: state = "No DCB available(Windows© failure)"; break;
                case 4: state = "Invalid Baudrate"; break;
                case 5: state = "Invalid Databits";	break;
                case 6: state = "Invalid Stopbits";	break;
                case 7: state = "Invalid Parity Option"; break;
                case 8: state = "Invalid RTS Option"; break;
                case 9: state = "Invalid DTR Option"; break;
                case 10: state = "General UART Error"; break;
            }
            return IsOpen();
        }
        public int GetState(ref string state)
        {
            int rv = -1;
            try
            {
                state = "RacDCOM state is unknown";
                if (null != m_RacDCOM)
                {
                    switch (m_RacDCOM.APPIsComOpen)
                    {
                        case 0: state = "COM-port is open"; break;
                        case 1: state = "Never tried to open a COM-port"; break;
                        case 2: state = "Open failed (COM-port not installed or in use by another application)"; break;
                        case 3: state = "No DCB available (Windows© failure)"; break;
                        case 4: state = "Invalid Baudrate"; break;
                        case 5: state = "Invalid Databits"; break;
                        case 6: state = "Invalid Stopbits"; break;
                        case 7: state = "Invalid Parity Option"; break;
                        case 8: state = "Invalid RTS Option"; break;
                        case 9: state = "Invalid DTR Option"; break;
                        case 10: state = "General UART Error"; break;
                        default: state = "RacDCOM state is invalid"; break;
                    }
                }
                else
                    state = "RacDCOM not loaded";
                // When the control is null this throws, and the catch adds the exception to the
                // state text while the method returns -1.
                rv = m_RacDCOM.APPIsComOpen;
            }
            catch (System.Exception ex)
            {
                state += "\n\n" + ex.ToString();
            }
            return rv;
        }
        /// <summary>
        /// Specially for Secondary address mode this will request a disconnect from remote.
        /// If there was an ongoing conversation this will be ended.
        /// If it was not conversation started only the port will be closed messages is shown thru
        ///  the ReceiveTest main - performance - check method.
        /// </summary>
        /// <param name="link"></param>
        public void CloseConnection(Connection link)
        {
            // Only secondary links hold a selection that needs ending with SND_NKE before the port
            // closes.
            if (AddressMode.Secondary == link.Type)
                EndConversation(link);

            this.CloseCOMPort();
        }

        #endregion STATE
        #region ENCODING
        /// <summary>
        /// Common state for hexcode out of primitive numbers in used type language endian.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string HexCode(int value, DataType type)
        {
            string hex = "";

            if (((DataType.INT1 <= type) && (type <= DataType.INT8)) || (DataType.UnitPrecision == type))
            {
                int shift = 0;
                int mask = 0xff;
                // The loop emits one low-order byte first per step, as many as the type holds,
                // so INT2 gives two bytes, INT4 four, INT6 six and INT8 eight. UnitPrecision
                // always yields a single byte.
                int count = (DataType.UnitPrecision == type) ? 1 : (DataType.INT6 == type) ? 6 : (DataType.INT8 == type) ? 8 : (type - DataType.INT1 + 1);
                for (int i = 0; i < count; ++i)
                {
                    // The value is widened to long so each step gives exactly one byte, with sign
                    // bytes above the fourth for a negative value.
                    hex += string.Format("{0:x02}", ((long)value >> shift) & 0xff);
                    mask <<= 8;
                    shift += 8;
                }
            }
            else if ((DataType.BCD2 <= type) && (type <= DataType.BCD8))
            {
                int rest = 0;
                // The loop emits one BCD byte, two digits, per step up to the requested width,
                // with the lowest two digits first. Example: 12345678 as BCD8 gives "78563412".
                // Digits above the width are dropped.
                for (DataType i = DataType.BCD2; i <= type; ++i)
                {
                    // Each step peels two decimal digits into one byte, tens digit in the high
                    // nibble, so the output pairs read as the decimal digits.
                    rest = (value % 10); value -= rest; value /= 10;
                    hex += string.Format("{0:x01}", value % 10) + string.Format("{0:x01}", rest);
                    rest = (value % 10); value -= rest; value /= 10;
                }
            }
            return hex;
        }
        /// <summary>
        /// Common state for hexcode out of primitive DateTime values in used type language endian.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string HexCode(DateTime value, DataType type)
        {
            string hex = "";
            byte data = 0;

            // Only DateTime prepends minutes and hours, so it yields four bytes where Date yields
            // two.
            if (DataType.DateTime == type)
            {
                data = (byte)(value.Minute % 60); // 0..59 minutes
                hex = string.Format("{0:x02}", data);
                data = (byte)(value.Hour % 24); // 0..23hours
                hex += string.Format("{0:x02}", data);
            }

            // The year is split across both date bytes. Its three low bits go to bits 5..7 of the
            // day byte. Example: 2013 gives 13, whose low bits 101 become 0xA0, and with day 15
            // this gives 0xAF.
            data = (byte)((value.Year % 100 & 0x07) << 5); // limit year to 0..99 and shift 0..2 (prim.) to 5..7
            data |= (byte)(value.Day & 0x1f); // 1..31 to 0..4 (seco.)(less significant date part)
            hex += string.Format("{0:x02}", data);
            // Year bits 3..6 are masked with 120 and shifted left by one into bits 4..7 of the
            // month byte. For 13 this is 8 shifted to 0x10, and with month 5 it gives 0x15. The
            // output is day byte then month byte, mirroring HexCodeToDateTime.
            data = (byte)((value.Year % 100 & 120) << 1); // limit year to 0..99 and shift 3..4(seco.) to 4..7(prim.)
            data |= (byte)(value.Month & 0x0f); // 1..12 to 0..3 (prim.)(most significant date part)
            hex += string.Format("{0:x02}", data);
            // Return the hexcode...
            return hex;

        }
        /// <summary>
        /// Common state for hexcode out of primitive float values in used type language endian.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string HexCode(float value, DataType type)
        {
            return HexCodeStatic(value, type, m_RacDCOM);
        }
        public static string HexCodeStatic(float value, DataType type, MBUSRACXCTRLLib.MBusRacX racX)
        {
            // REAL4 gives the four IEEE bytes low first as on the wire; other types take the
            // integer part. The conversion needs nothing from the control.
            if (DataType.REAL4 != type)
                return HexCode((int)value, type);
            string hex = "";
            foreach (byte b in BitConverter.GetBytes(value))
                hex += string.Format("{0:x02}", b);
            return hex;
        }
        /// <summary>
        /// Common state for hexcode out of primitive float values in used type language endian.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static string HexCode(float value, DataType type, MBus instance)
        {
            return instance.HexCode(value, type);
        }
        /// <summary>
        /// Common state for hexcode out of primitive float values in used type language endian.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="racX"></param>
        /// <returns></returns>
        public static string HexCode(float value, DataType type, MBUSRACXCTRLLib.MBusRacX racX)
        {
            return HexCodeStatic(value, type, racX);
        }
        /// <summary>
        /// Common state for long value out of given big endian hexcode string, prim. and seco.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static long HexCodeToInt(string value)
        {
            long rv = 0;
            int index = 0;
            // An odd trailing character is dropped so that only whole hex pairs are read. The
            // pairs are treated big endian, and any non-hex pair makes the whole result 0.
            int last = (value.Length >> 1) << 1; // To get an even number...
            string partHex = "";

            try
            {
                for (index = 0 ; index < last ; index += 2)
                {
                    partHex = value.Substring(index , 2);
                    // A long holds at most eight bytes; longer input shifts the earliest bytes
                    // out.
                    rv <<= 8;
                    rv += int.Parse(partHex , System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }
            catch (System.Exception ex)
            {
                rv = 0;
            }
            return rv;
        }
        /// <summary>
        /// Common state for float value out of given big endian hexcode string, prim. and seco.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float HexCodeToFloat(string value)
        {
            float rv = 0;
            int index = 0;

            try
            {
                // The four hex pairs are reversed into the byte array so that BitConverter, which
                // is little endian on Windows, reads the string as big endian. Shorter input or a
                // parse error returns 0.
                if(8 <= value.Length)
                {
                    byte[] four = new byte[4];
                    four[index++] = byte.Parse(value.Substring(6,2),System.Globalization.NumberStyles.AllowHexSpecifier);
                    for(int offset=4; 0 < offset;offset -= 2)
                        four[index++] = byte.Parse(value.Substring(offset,2),System.Globalization.NumberStyles.AllowHexSpecifier);
                    four[index++] = byte.Parse(value.Substring(0,2),System.Globalization.NumberStyles.AllowHexSpecifier);
                    rv = System.BitConverter.ToSingle(four,0);
                }
            }
            catch (System.Exception ex)
            { }
            return rv;
        }

        public static string HexCP850ToString(string value)
        {
            int c, i;
            Encoding encSrc = Encoding.GetEncoding(850);
            Encoding encDest = Encoding.Unicode; //Use Unicode as default value

            // An odd trailing character is skipped by the loop condition. Each hex pair is one
            // code page 850 byte, converted to UTF-16 text.
            int tmpLength = value.Length / 2;
                        
            byte[] tmp = new byte[tmpLength];
            char[] chr = new char[tmpLength];
                       
            c = 0;
            i = 0;
            while (c < (value.Length - 1))
            {
                tmp[i] = byte.Parse(value.Substring(c, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                c += 2;
                i++;
            }

            byte[] dest = Encoding.Convert(encSrc, encDest, tmp);
            string unicodeString = new string(encDest.GetChars(dest));            
            return unicodeString;
        }
        /// <summary>
        /// Common state for DateTime value out of given little endian hexcode string, seco.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime HexCodeToDateTime(string value)
        {
            DateTime rv = new DateTime();
            string partHex = "";

            try
            {
                // Strings of 4 to 7 characters take the date branch only. Any exception, such as a
                // non-hex pair or an out-of-range year, returns what has been added up to that
                // point.
                if (8 <= value.Length)
                {
                    partHex = value.Substring(6, 2);
                    rv = rv.AddMinutes((byte)(int.Parse(partHex, System.Globalization.NumberStyles.AllowHexSpecifier) & 0x3F));
                    partHex = value.Substring(4, 2);
                    rv = rv.AddHours((byte)(int.Parse(partHex, System.Globalization.NumberStyles.AllowHexSpecifier) & 0x1F));
                }
                // Pairs are read from the end of the string inward: the last pair is minutes, then
                // hours, then day with low year bits, then month with high year bits. A
                // 4-character string therefore yields a date only.
                if (4 <= value.Length)
                {
                    partHex = value.Substring(2, 2);
                    rv = rv.AddDays((byte)(int.Parse(partHex, System.Globalization.NumberStyles.AllowHexSpecifier) & 0x1f) - 1);
                    // Bits 5..7 of the day byte hold the three low bits of the two-digit year.
                    rv = rv.AddYears((int)((byte)(int.Parse(partHex, System.Globalization.NumberStyles.AllowHexSpecifier) & 0xE0) >> 5));
                    partHex = value.Substring(0, 2);
                    // DateTime() starts at 1 January of year 1, so one is subtracted from the
                    // month and from the day before they are added.
                    rv = rv.AddMonths((byte)(int.Parse(partHex, System.Globalization.NumberStyles.AllowHexSpecifier) & 0x0F) - 1);
                    // The high nibble of the month byte holds the upper year bits; masking with
                    // 0xF0 and shifting right by one places them at value 8 and up, and they add
                    // to the three low year bits taken from the day byte. Adding 1999 to the zero
                    // DateTime year of 1 gives 2000 plus the two-digit year.
                    rv = rv.AddYears((byte)((int.Parse(partHex, System.Globalization.NumberStyles.AllowHexSpecifier) & 0xF0) >> 1) + 1999);
                }
            }
            catch (System.Exception ex)
            { }
            return rv;
        }
        /// <summary>
        /// Encode a text string with given maximum length, little endian.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string HexCode(string value, DataType type, byte length)
        {
            string hex = "";
            // Longer text returns an empty string instead of being cut down. Shorter text is
            // padded with spaces to the requested length and written last character first, which
            // gives little endian order. Each char is cast to byte, so only its low eight bits are
            // kept.
            if (value.Length <= length)
            {
                value = value.Insert(value.Length, new string(' ', length - value.Length));
                for (int index = length - 1; 0 <= index; --index)
                    hex += string.Format("{0:x02}", (byte)value[index]);
            }
            return hex;
        }
        /// <summary>
        /// Destructively manipulate the given hexcode value of type, store it little endian and return the data in this hexstring.
        /// </summary>
        /// <param name="value">array of bytes collected from a file operation</param>
        /// <param name="type">types is the same as for hexcode encoding, they are all just different in length to handle</param>
        /// <param name="first">first starting byte offset (starting at 0)</param>
        /// <param name="length">according to the type there are different amounts to get (maximum 8 for tics)</param>
        /// <returns></returns>
        public static string HexCode(byte[] value, DataType type, uint first, uint length)
        {
            string hex = "";
            // If the requested span, current value offset with length is valid in the range[0..value.Length] then return hexcode!
            if ((first < value.Length) && ((first + length) <= value.Length))
            {
                for (int i = (int)(first + length) - 1; first <= i; --i)
                    hex += string.Format("{0:x02}", value[i]);
            }
            return hex;
        }

        /// <summary>
        /// Crappy ReverseStringHex is infact a Big Little Endian fixer.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ReverseStringHex(string text)
        {
            string tmp = "";
            // Start with last even pair...
            for (int index = ((text.Length >> 1) << 1) - 2; 0 <= index; index -= 2)
                tmp += text.Substring(index, 2);
            return tmp;
        }

        #endregion ENCODING
        #region COMMUNICATION
        public bool SendRawDataHex(string data)
        {
            return this.SendRawDataHex((byte)254/*All primary like devices*/, data);
        }
        public bool SendRawDataHex(byte adr, string data)
        {
            bool rv = false;
            string header = "";
            // In this overload the secondary-address field is all FF wildcards and the adr
            // argument goes to the control as the primary address.
            string address = "FFFFFFFFB405FFFFFFFFFFFF";
            try
            {
                header = m_CI_BYTE + address + data;

                string debugRacDCOMInfo = string.Format("RacDCOM APPSNDUDHex (address = {0}, telegram = '{1}').\n  CI Byte = '{2}'\n  Header  = '{3}'\n  Data    = '{4}'", adr, header, m_CI_BYTE, address, data);

                string state;
                if (IsOpen(out state))
                {
                    MBus.s_SENT_COUNT++;
                    m_RacDCOM.APPSNDUDHex(adr, header);
                }
                else
                    MessageBox.Show(state, "AmbusWin II - COM Port");

                // A reply is awaited even when the port was not open and nothing was sent. In that
                // case the modal box, and a debugger break when one is attached, report it as a
                // failed telegram.
                if (ReceiveTest())
                    rv = (2 < m_RacDCOM.APPRetrieveRawDataHex.Length);
                else
                {
                    MessageBox.Show(string.Format("{0}\n  Telegram Count = {1}\n{2}", debugRacDCOMInfo, MBus.s_SENT_COUNT, LastError), "AmbusWin II - Telegram not commited - Execution failed!");
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                }

            }
            catch (System.Exception ex)
            {
                m_LastException = ex.ToString();
                MessageBox.Show(m_LastException, "AmbusWin II - SendRawDataHex");
            }
            return rv;
        }
        public bool SendRawDataHex(int adr, string data)
        {
            bool rv = false;
            string header = "";
            try
            {
                // Secondary mode puts the serial number as eight BCD digits, lowest byte first,
                // into the header. The fixed fields that follow fill the remaining
                // secondary-address fields, manufacturer, version and medium, with wildcard bytes.
                // The telegram goes to primary address 253.
                header = m_CI_BYTE + MBus.HexCode(adr, DataType.BCD8) + "B405FFFFFFFFFFFF" + data;
                m_RacDCOM.APPSNDUDHex(253, header);
                if (ReceiveTest())
                    rv = (2 < m_RacDCOM.APPRetrieveRawDataHex.Length);
            }
            catch (System.Exception ex)
            {
                m_LastException = ex.ToString();
            }
            return rv;
        }
        public bool SendRawDataHex(Connection link, string data)
        {
            bool rv = false;
            switch (link.Type)
            {
                case AddressMode.PointToPoint: rv = this.SendRawDataHex(data); break;
                case AddressMode.Primary: rv = this.SendRawDataHex(link.PrimaryAddress, data); break;
                case AddressMode.Secondary:
                    // In this overload the conversation flag on the link is not updated, so every
                    // call in secondary mode sends the selection again until
                    // StartConversation(link) runs.
                    if (!link.ConversationStarted)
                        this.StartConversation(link.SecondaryAddress);
                    rv = this.SendRawDataHex(link.SecondaryAddress, data);
                    break;
            }
            return rv;
        }

        public bool StartConversation(Connection link)
        {
            bool rv = StartConversation(link.SecondaryAddress);
            link.ConversationStarted = rv;
            return rv;
        }

        public bool StartConversation(int adr)
        {
            bool rv = false;
            string header = "";
            try
            {
                // The selection header has CI 52, followed by the serial number in BCD and
                // wildcard fields for manufacturer, version and medium, sent to address 253. A
                // reply longer than one byte counts as selected.
                header = "52" + MBus.HexCode(adr, DataType.BCD8) + "B405FFFFFFFF";
                m_RacDCOM.APPSNDUDHex(253, header);
                if (ReceiveTest())
                    rv = (2 < m_RacDCOM.APPRetrieveRawDataHex.Length);
            }
            catch (System.Exception ex)
            {
                m_LastException = ex.ToString();
            }
            return rv;
        }

        public bool EndConversation(Connection link)
        {
            bool rv = EndConversation(link.SecondaryAddress);
            link.ConversationStarted = false;
            return rv;
        }
        public bool EndConversation(int adr)
        {
            bool rv = false;
            try
            {
                // SND_NKE goes to address 253, which resets the device chosen by the last
                // selection; the adr argument is not used.
                m_RacDCOM.APPSNDNKE(253);

                if (ReceiveTest())
                    rv = (2 < m_RacDCOM.APPRetrieveRawDataHex.Length);
            }
            catch (System.Exception ex)
            {
                m_LastException = ex.ToString();
            }
            return rv;
        }

        private bool ReceiveTest()
        {
            if (null == this.m_RacDCOM)
                return false;

            try
            {
                // A receive-test value of 255 means the reply is still pending. This loop polls
                // every 10 ms and has no timeout of its own, so it relies on the control's COM
                // timeouts set in OpenCOMPort.
                while (255 == m_RacDCOM.APPReceiveTest)
                    System.Threading.Thread.Sleep(10);
                // Wait is over, test for any errors!!!
                if (3 < m_RacDCOM.APPReceiveTest)
                    LastError = RacX_ReceiveError(m_RacDCOM);
            }
            catch (System.Exception ex)
            {
                m_LastException = ex.ToString();
            }

            // Values 0 to 3 count as success, and so does 5. Values of 4 and above record the
            // decoded error bits in LastError.
            return ((m_RacDCOM.APPReceiveTest <= 3) || (5 == m_RacDCOM.APPReceiveTest));
        }

        public static string RacX_ReceiveError(MBusRacX racX)
        {
            // The format call reads the control's values before the null check, so a null control
            // throws here.
            string state = string.Format("RacX ReceiveError (APPReceiveTest = {0}, TelegramStatus = {1}) :", racX.APPReceiveTest, racX.APPTelegramStatus);
            if (null != racX)
            {
                if (0 != (racX.APPReceiveError & 0x100)) state += " Other UART Error";   // Bit8
                if (0 != (racX.APPReceiveError & 0x080)) state += " Frame Error";        // Bit7
                if (0 != (racX.APPReceiveError & 0x040)) state += " Collision";          // Bit6
                if (0 != (racX.APPReceiveError & 0x020)) state += " Wrong Stopsign";     // Bit5
                if (0 != (racX.APPReceiveError & 0x010)) state += " Wrong Length";          // Bit4
                if (0 != (racX.APPReceiveError & 0x008)) state += " Wrong Startsign";       // Bit3
                if (0 != (racX.APPReceiveError & 0x004)) state += " Wrong Checksum";     // Bit2
                if (0 != (racX.APPReceiveError & 0x002)) state += " Wrong Parity";       // Bit1
                if (0 != (racX.APPReceiveError & 0x001)) state += " Timeout";       // Bit0
                // Only the low nine bits carry error flags, and no flag set is reported as text
                // rather than left empty.
                if (0 == (racX.APPReceiveError & 0x1ff)) state += " No error message";
            }
            return state;
        }

        public bool RequestUD2(Connection link)
        {
            bool rv = false;
            try
            {
                if (IsOpen())
                {
                    switch (link.Type)
                    {
                        // Point-to-point requests use address 254, so any single device on the
                        // line answers.
                        case AddressMode.PointToPoint: m_RacDCOM.APPREQUD2(254); break;
                        case AddressMode.Primary: m_RacDCOM.APPREQUD2(link.PrimaryAddress); break;
                        case AddressMode.Secondary:
                            // A secondary request is valid only after selection, and the request
                            // is sent to address 253 even when the selection fails.
                            if (!link.ConversationStarted) StartConversation(link);
                            m_RacDCOM.APPREQUD2(253);
                            break;
                    }
                    rv = ReceiveTest();
                }
            }
            catch (System.Exception ex)
            { }
            return rv;
        }

        public string RequestUD2GetDataHex(Connection link)
        {
            string data = "";
            try
            {
                if (IsOpen())
                {
                    switch (link.Type)
                    {
                        case AddressMode.PointToPoint: m_RacDCOM.APPREQUD2(254); break;
                        case AddressMode.Primary: m_RacDCOM.APPREQUD2(link.PrimaryAddress); break;
                        case AddressMode.Secondary:
                            if (!link.ConversationStarted)
                                StartConversation(link);
                            m_RacDCOM.APPREQUD2(253);
                            break;
                    }

                    if (ReceiveTest())
                    {
                        string sDIF = "";
                        string sVIF = "";
                        data = MBus.ExtractDataHex(this.MBusData, ref sDIF, ref sVIF);
                    }
                }
            }
            catch (System.Exception ex)
            { }
            return data;
        }
        #region DATA EXTRACT
        /// <summary>
        /// This is used to help decode the telegram.
        /// An alternative to this might be to use .ResolveFromHex(...) and segment the telegram into a structure of segments.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sDIF"></param>
        /// <param name="sVIF"></param>
        /// <returns></returns>
        public static string ExtractDataHex(string data, ref string sDIF, ref string sVIF)
        {
            string extract = "";

            try
            {
                // Now we can decode the DIF, VIF, VIFE record in front of the message...
                int pos = 38; // Done: beginning of raw ML2 telegram
                int index = 0;
                byte[] dif = new byte[10]; // 21 is max but we use 10 for saving stack
                byte[] vif = new byte[10]; // 21 is max but we use 10 for saving stack
                byte[] vife = new byte[10]; // 21 is max but we use 10 for saving stack
                int dataLen = 0;

                sDIF = "";
                do
                {
                    sDIF += data.Substring(pos, 2);
                    dif[index] = byte.Parse(data.Substring(pos, 2), System.Globalization.NumberStyles.HexNumber);
                    pos += 2; // Move to next part if needed!
                } while ((dif[index++] & 0x80) != 0x00);

                index = 0;
                sVIF = "";
                do
                {
                    sVIF += data.Substring(pos, 2);
                    vif[index] = byte.Parse(data.Substring(pos, 2), System.Globalization.NumberStyles.HexNumber);
                    pos += 2; // Move to next part if needed!
                } while ((vif[index++] & 0x80) != 0x00);

                // Only the low nibble of the first DIF picks the length. Codings not listed leave
                // the length at 0 and return an empty string, and so do any out-of-range
                // substrings.
                switch (dif[0] & 0x0f)
                {
                    case 0: dataLen = 0; break;
                    case 1: dataLen = 1; break;
                    case 2: dataLen = 2; break;
                    case 3: dataLen = 3; break;
                    case 4: dataLen = 4; break; // 32 bit Integer
                    case 5: dataLen = 4; break; // 32 bit REAL
                    case 6: dataLen = 6; break; // 48 bit Integer
                    case 7: dataLen = 8; break; // 64 bit Integer
                    case 9: dataLen = 1; break; // 2 digit BCD
                    case 10: dataLen = 2; break; // 4 digit BCD
                    case 11: dataLen = 3; break; // 6 digit BCD
                    // Code 12 is 8-digit BCD in four bytes.
                    case 12: dataLen = 4; break; // 4 digit BCD
                    case 14: dataLen = 6; break; // 12 digit BCD
                }
                // If we have a datalength extract the value...
                if (0 < dataLen)
                    extract = data.Substring(pos, dataLen * 2);
            }
            catch (System.Exception ex)
            { }
            return extract;
        }

        public string RequestUD2CookedDataHex(Connection link)
        {
            string data = "";
            if (IsOpen())
            {
                switch (link.Type)
                {
                    case AddressMode.PointToPoint: m_RacDCOM.APPREQUD2(254); break;
                    case AddressMode.Primary: m_RacDCOM.APPREQUD2(link.PrimaryAddress); break;
                    case AddressMode.Secondary:
                        if (!link.ConversationStarted)
                            StartConversation(link);
                        m_RacDCOM.APPREQUD2(253);
                        break;
                }

                // CookedDataHex waits for the reply, so it must be read after the request has been
                // sent.
                data = this.CookedDataHex();
            }
            return data;
        }
        public string CookedDataHex()
        {
            string data = "";
            if (ReceiveTest())
            {
                string cooked = m_RacDCOM.APPRetrieveCookedDataHex;
                int apperror = 0;
                if(14 <= cooked.Length)
                {
                    // The first two characters of the cooked string carry the decode status.
                    // Statuses 0 to 2 drop the 12-character prefix. Status 3 returns the whole
                    // string undecoded. Other statuses, or input shorter than 14 characters,
                    // return an empty string.
                    apperror = int.Parse(cooked.Substring(0, 2));
                    switch (apperror)
                    {
                        case 0:
                            data = cooked.Substring(12, cooked.Length - 12);
                            break;
                        case 1:
                            data = cooked.Substring(12, cooked.Length - 12);
                            break;
                        case 2:
                            data = cooked.Substring(12, cooked.Length - 12);
                            break;
                        case 3: // The recieved data could not be decoded
                            data = cooked;
                            break;
                    }
                }
            }
            return data;
        }
        #endregion DATA EXTRACT
        public string ReceiveDataHex()
        {
            return ReceiveDataHex(false);
        }

        public string ReceiveRawDataHex()
        {
            return ReceiveDataHex(true);
        }
        public string ReceiveDataHex(bool bRawData)
        {
            string data = "";
            try
            {
                if (bRawData)
                {
                    string full = m_RacDCOM.APPRetrieveRawDataHex;
                    if (14 <= full.Length)
                    {
                        // The raw string uses the same status prefix as the cooked one. A
                        // non-numeric prefix throws and returns an empty string.
                        switch (uint.Parse(full.Substring(0, 2)))
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                                data = full.Substring(12, full.Length - 12);
                                break;
                            default:
                                data = "";
                                break;
                        }
                    }
                }
                else
                    data = m_RacDCOM.APPRetrieveCookedDataHex;
            }
            catch (System.Exception ex)
            {
                m_LastException = ex.ToString();
                data = "";
            }
            return data;
        }
        #endregion COMMUNICATION
        #region HELPERS
        internal string ExtractWantedChars(string source, string keep)
        {
            string val = "";
            foreach (char test in source)
            {
                if (keep.Contains(test.ToString()))
                {
                    val += test.ToString();
                }
            }
            return val;
        }

        internal string GetHexString(string text)
        {
            string output = "";
            try
            {

                char[] data = text.ToCharArray();
                // Characters are taken two at a time from the end, and each one becomes its code
                // in hex with no fixed width. With an odd length the second read at index 0
                // happens, then the loop stops, so the first character is still included. Codes
                // are not padded, so a value below 0x10 gives a single hex digit.
                for (int i = (data.Length - 1); 0 < i; )
                {
                    output += Convert.ToInt16(data[i--]).ToString("X");
                    output += Convert.ToInt16(data[i--]).ToString("X");
                }
            }
            catch (Exception ex)
            {
                output = "";
            }
            return output;
        }

        public int GetPrimaryAddress()
        {
            if (null == m_RacDCOM)
                return -1;
            return m_RacDCOM.APPAField;
        }

        public string GetVersionByte()
        {
            if (null == m_RacDCOM)
                return "";
            // Only the first two hex digits of the generation number are returned. A value below
            // 0x10 is padded with a leading zero.
            return m_RacDCOM.APPGenerationNo.ToString("X2").Substring(0, 2);
        }

        public int GetMedium()
        {
            if (null == m_RacDCOM)
                return -1;
            return m_RacDCOM.APPMedium;
        }

        //Wärmeträger
        public int GetWaermeTraeger()
        {
            if (null == m_RacDCOM)
                return -1;
            return m_RacDCOM.APPMedium;
        }

        public int GetTyp()
        {
            if (null == m_RacDCOM)
                return -1;
            return m_RacDCOM.APPGenerationNo;
        }
        /// <summary>
        /// Get Manufaturer ID in three letter text: EMH, HWM, KAM, SPX, ZRI, WZG, EAE, ...
        /// </summary>
        /// <returns></returns>
        public string GetManufacturID()
        {
            // From BCD to ASC:
            // ASC1 = (max(BCDx) - 64) * 1024
            // ASC2 = (max((BCDx*1000) mod 1000) - 64) * 32
            // ASC3 = (max(((BCDx)*1000000) mod 1000) - 64)
            byte[] id = new byte[3];
            // The manufacturer field packs three letters at five bits each, high letter first,
            // with 'A' stored as 1; each letter is recovered by taking its five-bit group and
            // adding 64. Example: 0x2C2D gives 11, 1 and 13 from the top group down, which read as
            // "KAM".
            int cut = m_RacDCOM.APPManufacturerID;
            // The low five bits hold the last letter; they are subtracted afterwards so the next
            // modulo sees only the upper groups.
            id[2] = (byte)((cut % 32) + 64);
            cut -= cut % 32;
            id[1] = (byte)(((cut % (32 * 32)) / 32) + 64);
            cut -= cut % (32 * 32);
            // Only three groups are decoded, so any bit above bit 14 of the field is ignored.
            id[0] = (byte)(((cut % (32 * 32 * 32)) / (32 * 32)) + 64);
            return Encoding.ASCII.GetString(id);
        }
        public int GetSerialnumber()
        {
            int sn = 0;
            try 
            {
	            if (null != m_RacDCOM)
		            sn = int.Parse(m_RacDCOM.APPDeviceID.ToString("X"));
            }
            catch (Exception ex)
            {}
            return sn;
        }
        #endregion HELPERS
    }
}
