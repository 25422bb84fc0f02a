using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using GalvoRix;

namespace MyPage
{
    /// <summary>
    /// Clone of the meter page which is serializable
    /// </summary>
    [Serializable]
    public class MeterPage : ValidPage
    {
        /// <summary>
        /// Assistance text
        /// </summary>
        private string _strAssistanceText = null;

        /// <summary>
        /// Sign
        /// </summary>
        private string _strSign = null;
        /// <summary>
        /// Meter reading
        /// </summary>
        private string _strMeterReading = null;
        /// <summary>
        /// Highest solution rest
        /// </summary>
        private string _strHighSolutionRest = null;
        /// <summary>
        /// Unit
        /// </summary>
        private string _strUnit = null;
        /// <summary>
        /// Possible decimal places
        /// </summary>
        private int _intDecimalPlace;

        /// <summary>
        /// Graphical representation
        /// </summary>
        private MeterPageControl _uscControl = new MeterPageControl();

        /// <summary>
        /// Standard constructor
        /// </summary>
        public MeterPage()
        {
        }

        /// <summary>
        /// Constuctor
        /// </summary>
        /// <param name="btyAnswer">binary data</param>
        public MeterPage(byte[] btyAnswer)
            : base(btyAnswer)
        {
            // Fields are separated by byte 59 (';'); this page reads tokens 13 to 18, so at least
            // 19 tokens are required.
            List<byte[]> arlTokens = splitArray(btyAnswer, 59);
            if (arlTokens.Count >= 19)
            {
                // Encoding.Default is the system ANSI code page, so text decoded here depends on
                // the machine's regional settings.
                _strAssistanceText = Encoding.Default.GetString(arlTokens[13]);
                _strSign = Encoding.Default.GetString(arlTokens[14]);
                // Spaces are stripped from the reading so that later cleaning and length checks
                // count only digits and separators.
                _strMeterReading = Encoding.Default.GetString(arlTokens[15]).Replace(" ", "");
                _strHighSolutionRest = Encoding.Default.GetString(arlTokens[16]);
                _strUnit = Encoding.Default.GetString(arlTokens[17]);

                // Throws FormatException if token 18 is not a plain integer, so a malformed
                // decimal-places field fails construction.
                _intDecimalPlace = int.Parse(Encoding.Default.GetString(arlTokens[18]));
            }
            else
            {
                // Too few tokens means the answer cannot hold all meter fields, so construction
                // stops instead of leaving them null.
                throw new Exception(GetType().ToString() + ": " + ResourceFormatter.CreateInstance().getString("errorparameter"));
            }
            // Links the editor back to this page only after every field is set, so the control
            // never sees a half-filled page.
            _uscControl.PageData = this;
        }
        #region Properties

        /// <summary>
        /// Assistance text
        /// </summary>
        public string AssistanceText
        {
            get { return _strAssistanceText; }
            set { _strAssistanceText = value; }
        }

        /// <summary>
        /// Sign
        /// </summary>
        public string Sign
        {
            get { return _strSign; }
            set { _strSign = value; }
        }
        /// <summary>
        /// Meter reading
        /// </summary>
        public string MeterReading
        {
            get { return _strMeterReading; }
            set { _strMeterReading = value; }
        }
        /// <summary>
        /// Highest solution rest
        /// </summary>
        public string HighSolutionRest
        {
            get { return _strHighSolutionRest; }
            set { _strHighSolutionRest = value; }
        }
        /// <summary>
        /// Unit
        /// </summary>
        public string Unit
        {
            get { return _strUnit; }
            set { _strUnit = value; }
        }
        /// <summary>
        /// Possible decimal places
        /// </summary>
        public int DecimalPlace
        {
            get { return _intDecimalPlace; }
            set { _intDecimalPlace = value; }
        }
        #endregion

        /// <summary>
        /// To string
        /// </summary>
        /// <returns>all fields of the class, one per line, name and value divided by a tabulator</returns>
        public override string ToString()
        {
            return "Page type:\t" + PageType
            + "\nChange loclevel:\t" + Loclevel
            + "\nCurrent loclevel:\t" + CurrentLoclevel
            + "\nFlow active:\t" + FlowActive
            + "\nMatrix:\t" + Matrix
            + "\nChannel:\t" + Channel
            + "\nRead row:\t" + ReadRow
            + "\nRead column:\t" + ReadColumn
            + "\nWrite row:\t" + WriteRow
            + "\nWrite column:\t" + WriteColumn
            + "\nNumber of channels:\t" + NumberOfChannels
            + "\nControl byte:\t" + ControlByte
            + "\nIdentifier:\t" + Identifier
            + "\nAssistance text:\t" + _strAssistanceText
            + "\nSign:\t" + _strSign
            + "\nMeter reading:\t" + _strMeterReading
            + "\nHigh solution rest:\t" + _strHighSolutionRest
            + "\nUnit:\t" + _strUnit
            + "\nPossible decimal places:\t" + _intDecimalPlace;
        }


        /// <summary>
        /// Graphical representation
        /// </summary>
        public override UserControl Control
        {
            get
            {
                return _uscControl;
            }
        }

        /// <summary>
        /// Returns binary MBus data ready to be send with the MBus protocol
        /// </summary>
        /// <returns>Binary MBus data</returns>
        public override byte[] getMBusData()
        {
            // Wire format is the reading followed by ';', matching the separator used when
            // parsing; a null reading sends only ";".
            return Encoding.Default.GetBytes(_strMeterReading + ";");
        }

        /// <summary>
        /// Returns the xml-header of the page
        /// </summary>
        /// <param name="strSeparator">Separator</param>
        /// <returns>xml-header</returns>
        public override string getHeader(string strSeparator)
        {
            // The separator is not used; the header is just the current meter reading.
            return MeterReading;
        }

        /// <summary>
        /// Write table data
        /// </summary>
        /// <param name="strData">Entered meter reading</param>
        public void writeData(string strData)
        {
            // Order matters: cleaning first guarantees only digits and at most one '.', which the
            // range check's length rules rely on.
            string strCleanString = checkIfStringIsNumber(strData);
            strCleanString = checkDecimalPlaces(strCleanString);
            strCleanString = checkIfNumberIsInRange(strCleanString);
            _strMeterReading = strCleanString;
            // The reading is stored before sending, so the page holds the new value even if the
            // write does not reach the meter.
            executeWritePage(ControlByte, Matrix, Channel, ReadRow, ReadColumn, WriteRow, WriteColumn, getMBusData());
        }


        /// <summary>
        /// Checks if string is really a number and removes all other symbols
        /// </summary>
        /// <param name="strUncleanTextBox">string to check</param>
        /// <returns>clean string with only numbers</returns>
        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            String strCleanString = strUncleanTextBox;
            Boolean boolDecimalPoint = false;
            // Index a is stepped back after each removal so the character that shifts into that
            // slot is checked too.
            for (int a = 0; a < strCleanString.Length; a++)
            {
                if (!char.IsNumber(strCleanString[a]))
                {
                    // Drops any non-digit except the first '.', and drops every '.' when no
                    // decimal places are allowed. For example, with decimals allowed, "12.3.4x"
                    // becomes "12.34".
                    if ((!((strCleanString[a] == '.') && (!boolDecimalPoint)) || (_intDecimalPlace == 0)))
                    {
                        strCleanString = strCleanString.Remove(a, 1);
                        a--;
                    }
                    // a can be -1 after removing the first character, so it is tested before
                    // indexing.
                    if ((a >= 0) && (strCleanString[a] == '.') && (!boolDecimalPoint))
                    {
                        boolDecimalPoint = true;
                    }
                }
            }
            // An input with no digits becomes "0" rather than an empty reading.
            if (strCleanString.Length == 0)
            {
                strCleanString = "0";
            }
            return strCleanString;
        }

        /// <summary>
        /// Checks if string have the right amount of decimal places
        /// </summary>
        /// <param name="strNumber">string to check</param>
        /// <returns>String with correct decimal places</returns>
        private string checkDecimalPlaces(string strNumber)
        {
            return strNumber;
        }

        /// <summary>
        /// checks if number is in range, if not remove first digit
        /// </summary>
        /// <param name="strNumber">string to check</param>
        /// <returns>String within the correct range</returns>
        private string checkIfNumberIsInRange(string strNumber)
        {
            int intNumberOfDecimalPoints = 0;
            String strCleanString = strNumber;
            for (int a = 0; a < strCleanString.Length; a++)
            {
                // Counts both '.' and '-', although the earlier cleaning has already removed every
                // '-'.
                if (strCleanString[a] == '.' || strCleanString[a] == '-')
                {
                    intNumberOfDecimalPoints++;
                }
            }
            // Nine digits, or ten characters including one '.', loses its leading character. For
            // example, "123456789" becomes "23456789".
            if (intNumberOfDecimalPoints == 0 && strCleanString.Length == 9 || intNumberOfDecimalPoints == 1 && strCleanString.Length == 10)
            {
                strCleanString = strCleanString.Remove(0, 1);
            }
            // Ten plain digits lose their first two. For example, "1234567890" becomes "34567890",
            // so at most eight digits remain.
            if (intNumberOfDecimalPoints == 0 && strCleanString.Length == 10)
            {
                strCleanString = strCleanString.Remove(0, 2);
            }
            return strCleanString;
        }

        /// <summary>
        /// Drag And Drop Page to another position
        /// </summary>
        /// <param name="intMousePositionX">X value of mouse position</param>
        /// <param name="intMousePositionY">Y value of mouse position</param>
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            this.executeDragAndDropPage(intMousePositionX, intMousePositionY, Matrix, Channel, ReadRow, ReadColumn);
        }
    }
}
