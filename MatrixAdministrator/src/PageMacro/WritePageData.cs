using System;

namespace PageMacro
{
    /// <summary>
    /// Class for storing write information for one page. Used for creating page macro.
    /// </summary>
    [Serializable]
    public class WritePageData
    {
        /// <summary>
        /// The fields map to XML attributes named channel, row and column, and the data becomes the
        /// element text.
        /// </summary>
        private int     _intChannel;
        private int     _intRow;
        private int     _intColumn;
        private byte[]  _btyMBusDataString; 
        /// <summary>
        /// Constructor
        /// </summary>
        public WritePageData()
        {
            // XmlSerializer needs this parameterless constructor. Attributes missing in a file
            // keep -1, and missing text keeps the single space.
            _intChannel         = -1;
            _intRow             = -1;
            _intColumn          = -1;
            _btyMBusDataString  = new byte[1] {(byte)' '};
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Channel">Channel number</param>
        /// <param name="Row">Row Number</param>
        /// <param name="Column">Column Number</param>
        /// <param name="MBusDataString">Data string written to page</param>
        public WritePageData(int Channel, int Row, int Column, byte[] MBusDataString)
        {
            _intChannel         = Channel;
            _intRow             = Row;
            _intColumn          = Column;
            // The array is stored as given, not copied, so later changes by the caller reach this
            // page.
            _btyMBusDataString  = MBusDataString;
        }
        /// <summary>
        /// Channel number of write page
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("channel")]
        public int Channel
        {
            get
            {
                return _intChannel;
            }
            set
            {
                _intChannel = value;
            }
        }
        /// <summary>
        /// Row number of write page
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("row")]
        public int Row
        {
            get
            {
                return _intRow;
            }
            set
            {
                _intRow = value;
            }
        }
        /// <summary>
        /// Column number of write page
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("column")]
        public int Column
        {
            get
            {
                return _intColumn;
            }
            set
            {
                _intColumn = value;
            }
        }

        /// <summary>
        /// Data string used for writing page
        /// </summary>
        [System.Xml.Serialization.XmlText()]
        public byte[] MBusDataString
        {
            // As XML text, the bytes are written in base64, for example 3 bytes become 4
            // characters.
            get
            {
                return _btyMBusDataString;
            }
            set
            {
                _btyMBusDataString = value;
            }
        }
    }
}
