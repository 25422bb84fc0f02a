using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IData;
using GalvoRix;
namespace MyPage
{
    /// <summary>
    /// This class represents the Valid message.
    /// </summary>

    [Serializable()]
    public class ValidPage : IPage
    {
        private int _intPageType;
        private int _intLoclevel;
        private int _intCurrentLoclevel;
        private bool _bolFlowActive;
        private int _intMatrix;
        private int _intChannel;
        private int _intReadRow;
        private int _intReadColumn;
        private int _intWriteRow;
        private int _intWriteColumn;
        private int _intNumberOfChannels;
        private int _intControlByte;
        private string _strIdentifier;




        /// <summary>
        /// Not serialized, so that subscribers such as forms are not pulled into the serialized
        /// graph. After deserialization, both events have no handlers until they are subscribed
        /// again.
        /// </summary>
        [field: NonSerialized]
        public event DragAndDropPageHandler DragAndDropPage;
        [field: NonSerialized]
        public event WritePageHandler WritePage;

        /// <summary>
        /// Constructor.
        /// </summary>

        public ValidPage()
        {
            // -1 (and "-1" for the identifier) marks a value not yet read from a device.
            _intPageType = -1;
            _intLoclevel = -1;
            _intCurrentLoclevel = -1;
            _bolFlowActive = false;
            _intMatrix = -1;
            _intReadColumn = -1;
            _intReadRow = -1;
            _intWriteRow = -1;
            _intWriteColumn = -1;
            _intChannel = -1;
            _intNumberOfChannels = -1;
            _intControlByte = -1;
            _strIdentifier = "-1";
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="btyAnswer">MBus Valid message.</param>

        public ValidPage(byte[] btyAnswer) {
            // Splits the reply on the byte value 59. Each splitter ends a field, so back-to-back
            // splitters give empty fields, and a trailing splitter adds no empty last field.
            List<byte[]> arlValidElements = splitArray(btyAnswer, 59);
            // Needs at least 13 fields. Any fields after the 13th are ignored. With fewer, the
            // constructor throws and no partly filled page is produced.
            if (arlValidElements.Count >= 13) {

                // Every numeric field is decoded as hex. An empty field, or one with no hex
                // digits, makes HexString2Int throw a FormatException out of this constructor.
                _intPageType = HexString2Int(Encoding.Default.GetString(arlValidElements[0]));
                _intLoclevel = HexString2Int(Encoding.Default.GetString(arlValidElements[1]));
                _intCurrentLoclevel = HexString2Int(Encoding.Default.GetString(arlValidElements[2]));
                int intFlowActive = HexString2Int(Encoding.Default.GetString(arlValidElements[3]));
                _intMatrix = HexString2Int(Encoding.Default.GetString(arlValidElements[4]));
                // Column comes before row in the reply, for both read and write. This order
                // differs from the field declarations, so keep these indexes paired as they are.
                _intReadColumn = HexString2Int(Encoding.Default.GetString(arlValidElements[5]));
                _intReadRow = HexString2Int(Encoding.Default.GetString(arlValidElements[6]));
                _intWriteColumn = HexString2Int(Encoding.Default.GetString(arlValidElements[7]));
                _intWriteRow = HexString2Int(Encoding.Default.GetString(arlValidElements[8]));
                _intChannel = HexString2Int(Encoding.Default.GetString(arlValidElements[9]));
                _intNumberOfChannels = HexString2Int(Encoding.Default.GetString(arlValidElements[10]));
                _intControlByte = HexString2Int(Encoding.Default.GetString(arlValidElements[11]));
                // The identifier is kept as raw text and is not hex-parsed, so non-hex characters
                // survive here.
                _strIdentifier = Encoding.Default.GetString(arlValidElements[12]);

                // Any nonzero value counts as active, not only 1.
                if (intFlowActive == 0) {
                    _bolFlowActive = false;
                } else {
                    _bolFlowActive = true;
                }
            } else {
                // The message text comes from the localized resource key "errorparameter",
                // prefixed with the full type name.
                throw new Exception(GetType().ToString() + ": " + ResourceFormatter.CreateInstance().getString("errorparameter"));
            }
        }




        /// <summary>
        /// Page type.
        /// </summary>

        public int PageType {
            get { return _intPageType; }
            set { _intPageType = value; }
        }


        /// <summary>
        /// Change loclevel.
        /// </summary>
        public int Loclevel {
            get { return _intLoclevel; }
            set { _intLoclevel = value; }
        }
        /// <summary>
        /// Current loclevel.
        /// </summary>
        public int CurrentLoclevel {
            get { return _intCurrentLoclevel; }
            set { _intCurrentLoclevel = value; }
        }
        /// <summary>
        /// Flow active.
        /// </summary>

        public bool FlowActive {
            get { return _bolFlowActive; }
            set { _bolFlowActive = value; }
        }
        /// <summary>
        /// Matrix.
        /// </summary>

        public int Matrix {
            get { return _intMatrix; }
            set { _intMatrix = value; }
        }
        /// <summary>
        /// Channel.
        /// </summary>

        public int Channel {
            get { return _intChannel; }
            set { _intChannel = value; }
        }

        /// <summary>
        /// Read row.
        /// </summary>

        public int ReadRow {
            get { return _intReadRow; }
            set { _intReadRow = value; }
        }
        /// <summary>
        /// Read column.
        /// </summary>

        public int ReadColumn {
            get { return _intReadColumn; }
            set { _intReadColumn = value; }
        }


        /// <summary>
        /// Write row.
        /// </summary>

        public int WriteRow {
            get { return _intWriteRow; }
            set { _intWriteRow = value; }
        }
        /// <summary>
        /// Write column.
        /// </summary>

        public int WriteColumn {
            get { return _intWriteColumn; }
            set { _intWriteColumn = value; }
        }
        /// <summary>
        /// Number of channels.
        /// </summary>

        public int NumberOfChannels {
            get { return _intNumberOfChannels; }
            set { _intNumberOfChannels = value; }
        }

        /// <summary>
        /// Control byte.
        /// </summary>

        public int ControlByte {
            get { return _intControlByte; }
            set { _intControlByte = value; }
        }
        /// <summary>
        /// Identifier.
        /// </summary>

        public string Identifier {
            get { return _strIdentifier; }
            set { _strIdentifier = value; }
        }


        /// <summary>
        /// Get a string output of this class.
        /// </summary>
        /// <returns>String output of this class.</returns>

        public override string ToString() {
            return "Page type:\t" + _intPageType.ToString() 
                + "\nChange loclevel:\t" + _intLoclevel.ToString() 
                + "\nCurrent loclevel:\t" + _intCurrentLoclevel.ToString() 
                + "\nFlow active:\t" + _bolFlowActive.ToString() 
                + "\nMatrix:\t" + _intMatrix.ToString() 
                + "\nChannel:\t" + _intChannel.ToString() 
                + "\nRead row:\t" + _intReadRow.ToString() 
                + "\nRead column:\t" + _intReadColumn.ToString() 
                + "\nWrite row:\t" + _intWriteRow.ToString() 
                + "\nWrite column:\t" + _intWriteColumn.ToString() 
                + "\nNumber of channels:\t" + _intNumberOfChannels.ToString() 
                + "\nControl byte:\t" + _intControlByte.ToString() 
                + "\nIdentifier:\t" + _strIdentifier;
        }

        /// <summary>
        /// Execute the WritePage event.
        /// </summary>
        /// <param name="intControlByte">Control byte.</param>
        /// <param name="intMatrix">Matrix.</param>
        /// <param name="intChannel">Channel.</param>
        /// <param name="intReadRow">Read row.</param>
        /// <param name="intReadColumn">Read column.</param>
        /// <param name="intWriteRow">Write row.</param>
        /// <param name="intWriteColumn">Write column.</param>
        /// <param name="btyMBusTelegram">MBus telegram.</param>
        protected void executeWritePage(int intControlByte, int intMatrix, int intChannel, int intReadRow, int intReadColumn, int intWriteRow, int intWriteColumn, byte[] btyMBusTelegram) {
            // With no subscriber the call does nothing.
            if (WritePage != null) {
                WritePage(intControlByte, intMatrix, intChannel, intReadRow, intReadColumn, intWriteRow, intWriteColumn, btyMBusTelegram);
            }
        }

        /// <summary>
        /// Execute the DragAndDropPage event.
        /// </summary>
        /// <param name="intMousePositionX">X-Position of cursor while dragging.</param>
        /// <param name="intMousePositionY">Y-Position of cursor while dragging.</param>
        /// <param name="intMatrix">Matrix.</param>
        /// <param name="intChannel">Channel.</param>
        /// <param name="intRow">Row.</param>
        /// <param name="intColumn">Column.</param>
        protected void executeDragAndDropPage(int intMousePositionX, int intMousePositionY, int intMatrix, int intChannel, int intRow, int intColumn) {
            if (DragAndDropPage != null) {
                DragAndDropPage(intMousePositionX, intMousePositionY, intMatrix, intChannel, intRow, intColumn);
            }
        }

        /// <summary>
        /// Passthrough-function for the visitor pattern.
        /// </summary>
        /// <param name="devDataExporter">Data interface.</param>

        public void takeVisitor(IDataExport devDataExporter) {
            // Hands this page to the exporter, which decides which data to collect.
            devDataExporter.collectData(this);
        }








        /// <summary>
        /// Get MBus telegram.
        /// </summary>
        /// <remarks>
        /// The info element and the command Valid has to be added by the comm driver.
        /// </remarks>
        /// <returns>MBus telegram.</returns>

        public virtual byte[] getMBusData() {
            // Returns null here. Derived page types override this to build their telegram.
            return null;
        }

        public virtual string getHeader(string strSeparator) {
            return "";
        }



        public virtual UserControl Control {
            get {
                return null;
            }
        }







        /// <summary>
        /// Convert hex string to int.
        /// </summary>
        /// <param name="strHex">Hex string.</param>
        /// <returns>Converted value.</returns>
        private int HexString2Int(string strHex) {
            string strTemp = "";
            char c;

            // Drops every non-hex character before parsing, so separators, spaces or an "0x"
            // prefix are tolerated. For example, "0x1F" keeps "01F" and gives 31.
            for (int i = 0; i < strHex.Length; i++) {
                c = strHex[i];
                if (IsHexDigit(c)) {
                    strTemp += c.ToString();
                }
            }
            // With HexNumber, eight digits may set the sign bit: "FFFFFFFF" gives -1. Nine or more
            // significant digits throw an OverflowException.
            return int.Parse(strTemp, System.Globalization.NumberStyles.HexNumber);
        }


        /// <summary>
        /// Check if char is a hex digit.
        /// </summary>
        /// <param name="c">Char.</param>
        /// <returns>Is a hex digit or not.</returns>
        private bool IsHexDigit(char c) {
            int digit;
            int baseval = System.Convert.ToInt32('A');
            int basedig = System.Convert.ToInt32('0');

            // Upper-casing lets lowercase a–f pass as well.
            c = char.ToUpper(c);
            digit = System.Convert.ToInt32(c);


            // Accepts the six letters A to F.
            if ((digit >= baseval) && (digit < (baseval + 6))) {
                return true;
            }
            // Accepts the ten digits 0 to 9.
            if ((digit >= basedig) && (digit < (basedig + 10))) {
                return true;
            }
            return false;
        }




        /// <summary>
        /// Split array into arraylist.
        /// </summary>
        /// <param name="btyTelegram">Telegram</param>
        /// <param name="btySplitter">Splitting char</param>
        /// <returns>Arraylist of the elements.</returns>
        public List<byte[]> splitArray(byte[] btyTelegram, byte btySplitter) {
            // The capacity is only a starting size. The list grows for longer replies.
            List<byte[]> arlElements = new List<byte[]>(30);

            int intStart = 0;
            // Example: bytes A,59,59,B,59 give the elements [A], [], [B]. An empty input gives an
            // empty list.
            for (int i = 0; i < btyTelegram.Length; i++) {
                if (btyTelegram[i] == btySplitter) {
                    arlElements.Add(getSubArray(btyTelegram, intStart, i));
                    intStart = i + 1;
                }
            }
            // Adds the last field only when bytes follow the final splitter.
            if (intStart < btyTelegram.Length) {
                arlElements.Add(getSubArray(btyTelegram, intStart, btyTelegram.Length));
            }
            return arlElements;
        }


        /// <summary>
        /// Get array from position to position of another array.
        /// </summary>
        /// <param name="btyTelegram">Telegram array</param>
        /// <param name="intStart">Start position</param>
        /// <param name="intEnd">End position</param>
        /// <returns>Resulting byte array.</returns>
        private byte[] getSubArray(byte[] btyTelegram, int intStart, int intEnd) {
            List<byte> arlResult = new List<byte>(50);
            // The end index is exclusive. When start equals end, the result is an empty array.
            for (int i = intStart; i < intEnd; i++) {
                arlResult.Add(btyTelegram[i]);
            }
            return arlResult.ToArray();
        }


        /// <summary>
        /// Get string elements of the arraylist.
        /// </summary>
        /// <param name="arlListList">Arraylist.</param>
        /// <returns>Resulting string array.</returns>
        public string[] getStringElements(List<byte[]> arlListList) {
            List<string> arlStrings = new List<string>(10);

            for (int i = 0; i < arlListList.Count; i++) {
                // Encoding.Default is the machine's ANSI code page, so the text decoded from the
                // same bytes can differ between systems.
                arlStrings.Add(Encoding.Default.GetString(arlListList[i]));
            }
            return arlStrings.ToArray();
        }


    }
}
