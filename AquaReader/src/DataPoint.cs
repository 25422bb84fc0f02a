using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using MBUSRACXCTRLLib;

namespace AquaReader
{
    /// <summary>
    /// One value of a reader protocol, defined in AquaReader.xml: its name (also the resource key
    /// of its caption), the regular expression that finds it in the cooked answer, the M-Bus DIF
    /// and VIF it is written with and the access level needed to write it.
    /// </summary>
    [Serializable]
    public abstract class DataPoint
    {
        /// <summary>
        /// Lowest access level (numerically highest) that may write: points with a smaller write
        /// level are shown read-only and are not sent.
        /// </summary>
        public const int WRITELEVEL = 2;

        private string _strName = "";
        private string _strRegEx = "";
        private int _intWriteAccessLevel;
        private byte[] _btyDIF = new byte[0];
        private byte[] _btyVIF = new byte[0];

        public string Name
        {
            get { return _strName; }
            set { _strName = value; }
        }

        public string RegEx
        {
            get { return _strRegEx; }
            set { _strRegEx = value; }
        }

        public int WriteAccessLevel
        {
            get { return _intWriteAccessLevel; }
            set { _intWriteAccessLevel = value; }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] DIF
        {
            get { return _btyDIF; }
            set { _btyDIF = value; }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] VIF
        {
            get { return _btyVIF; }
            set { _btyVIF = value; }
        }

        [XmlIgnore]
        public abstract UserControl DataPointControl { get; }

        public abstract void updateLanguage();

        public abstract void extractData(String strMBusCookedData);

        public abstract string MBusString(ref MBusRacX mbsMBus);

        public abstract void ResetDataPoint();

        public abstract String ToExportString(String strSeparator);

        protected string getByteArrayAsHexString(byte[] btyBytes)
        {
            StringBuilder sbdHex = new StringBuilder();
            foreach (byte btyByte in btyBytes)
            {
                sbdHex.Append(btyByte.ToString("X2"));
            }
            return sbdHex.ToString();
        }

        /// <summary>
        /// The value as sent after DIF and VIF, in the data field the DIF names: text (0D) as
        /// length and characters last first, BCD (9-C, E) as digits low byte first, binary
        /// integers low byte first.
        /// </summary>
        protected string getValueAsHexString(string strValue)
        {
            int intField = DIF.Length > 0 ? DIF[0] & 0x0F : 0;
            int[] intLength = { 0, 1, 2, 3, 4, 4, 6, 8, 0, 1, 2, 3, 4, 0, 6, 0 };

            if (intField == 0x0D)
                return strValue.Length.ToString("X2") + rotateMBusString(StringToHex(strValue));
            if (intField >= 0x09 && intField != 0x0F)
                return rotateMBusString(long.Parse(strValue).ToString().PadLeft(intLength[intField] * 2, '0'));
            return rotateMBusString(long.Parse(strValue).ToString("X").PadLeft(intLength[intField] * 2, '0'));
        }

        /// <summary>
        /// Reverses the order of the bytes of a hex string: "00001234" gives "34120000".
        /// </summary>
        public static string rotateMBusString(string strHex)
        {
            StringBuilder sbdRotated = new StringBuilder(strHex.Length);
            for (int i = strHex.Length - 2; i >= 0; i -= 2)
            {
                sbdRotated.Append(strHex.Substring(i, 2));
            }
            return sbdRotated.ToString();
        }

        /// <summary>
        /// The ASCII codes of a text as hex: "ab" gives "6162".
        /// </summary>
        public static string StringToHex(string strText)
        {
            StringBuilder sbdHex = new StringBuilder(strText.Length * 2);
            foreach (byte btyChar in Encoding.ASCII.GetBytes(strText))
            {
                sbdHex.Append(btyChar.ToString("X2"));
            }
            return sbdHex.ToString();
        }
    }
}
