using System;

using System.Windows.Forms;
using System.Collections.Generic;

namespace MyPage
{
    /// <summary>Implements the functions specific for index pages.</summary>
    /// 
    /// <remarks><para>Index pages are to display and change text from a list of predefined text</para></remarks>
    /// 
    /// <version>1.0.0</version>
    /// 
    /// <date>29-08-2013</date>
    [Serializable]
    public class IndexPage : ValidPage
    {
        /// <summary>Assistance text.</summary>
        private string _strAssistanceText;

        /// <summary>The lowerlimit.</summary>
        private int _intLowerValue;

        /// <summary>The upperlimit.</summary>
        private int _intUpperValue;

        /// <summary>The index number of the text from the list to show.</summary>
        private int _intValue;

        /// <summary>The usercontrol to be used to represent an IndexPage.</summary>
        private IndexPageControl _uscControl = new IndexPageControl();

        public IndexPage()
        {

        }

        /// <summary>Constructor of a IndexPage-object</summary>
        /// 
        /// <param name="btyAnswer">The answer, sent by the meter.</param>
        public IndexPage(byte[] btyAnswer)
            : base(btyAnswer)
        {
            // At least 17 fields are required, and fields 13 to 16 are used. The three numeric
            // fields go through int.Parse, so non-numeric text in the reply throws here.
            List<byte[]> ltData = splitArray(btyAnswer, 59);
            if (ltData.Count >= 17)
            {
                _strAssistanceText = System.Text.Encoding.Default.GetString(ltData[13]);
                _intLowerValue = int.Parse(System.Text.Encoding.Default.GetString(ltData[14]));
                _intUpperValue = int.Parse(System.Text.Encoding.Default.GetString(ltData[15]));
                _intValue = int.Parse(System.Text.Encoding.Default.GetString(ltData[16]));
            }
            else
            {
                throw new Exception(this.GetType().ToString() + ": " + GalvoRix.ResourceFormatter.CreateInstance().getString("errorparameter"));
            }

            //Assign page to user control.
            _uscControl.PageData = this;
        }

        /// <summary>Gets or sets the assistancetext.</summary>
        /// 
        /// <value>The assistancetext.</value>
        public string AssistanceText
        {
            get { return _strAssistanceText; }
            set { _strAssistanceText = value; }
        }

        /// <summary>Gets or sets the lower limit.</summary>
        /// 
        /// <value>The lower limit.</value>
        public int LowerValue
        {
            get { return _intLowerValue; }
            set { _intLowerValue = value; }
        }

        /// <summary>Gets or sets the upper limit.</summary>
        /// 
        /// <value>The upper limit.</value>
        public int UpperValue
        {
            get { return _intUpperValue; }
            set { _intUpperValue = value; }
        }

        /// <summary>Gets or sets the value.</summary>
        /// 
        /// <value>The value.</value>
        public int Value
        {
            get { return _intValue; }
            set { _intValue = value; }
        }

        /// <summary>Converts the IndexPage into string-form.</summary>
        /// 
        /// <returns>String-representation of a IndexPage-object.</returns>
        public override string ToString()
        {
            return "Page type:\t" + PageType.ToString() +
                "\nChange loclevel:\t" + Loclevel.ToString() +
                "\nCurrent loclevel:\t" + CurrentLoclevel.ToString() +
                "\nFlow active:\t" + FlowActive.ToString() +
                "\nMatrix:\t" + Matrix.ToString() +
                "\nChannel:\t" + Channel.ToString() +
                "\nRead row:\t" + ReadRow.ToString() +
                "\nRead column:\t" + ReadColumn.ToString() +
                "\nWrite row:\t" + WriteRow.ToString() +
                "\nWrite column:\t" + WriteColumn.ToString() +
                "\nNumber of channels:\t" + NumberOfChannels.ToString() +
                "\nControl byte:\t" + ControlByte.ToString() +
                "\nIdentifier:\t" + Identifier +
                "\nAssistance text:\t" + _strAssistanceText +
                "\nLower limit:\t" + _intLowerValue.ToString() +
                "\nUpper limit:\t" + _intUpperValue.ToString() +
                "\nValue:\t" + _intValue.ToString();
        }

        /// <summary>Gets the usercontrol that has to be used to represent a IndexPage.</summary>
        /// 
        /// <value>The usercontrol.</value>
        public override UserControl Control
        {
            get { return _uscControl; }
        }

        /// <summary>Converts the value of the page to mbus-data.</summary>
        /// 
        /// <returns>A byte-array with the page data.</returns>
        public override byte[] getMBusData()
        {
            // The index is sent as decimal text followed by ";" in the system default code page.
            return System.Text.Encoding.Default.GetBytes(_intValue.ToString() + ";");
        }

        /// <summary>Gets the header for exporting to data-files.</summary>
        /// 
        /// <param name="strSeparator">The data-separator used in data-files.</param>
        /// 
        /// <returns>The header.</returns>
        public override string getHeader(string strSeparator)
        {
            return this.Value.ToString();
        }

        /// <summary>Uses the data-input to write to the meter.</summary>
        /// 
        /// <param name="strData">The data to write to the meter.</param>
        public void writeData(string strData)
        {
            // The value is cleaned and clamped before being stored, and it is stored before
            // getMBusData, which reads _intValue.
            string strResult = checkIfNumberIsInRange(checkIfStringIsNumber(strData));
            // When Loclevel is not 0, the range check clamps a digit string too long for int to the
            // upper limit.
            _intValue = int.Parse(strResult);
            executeWritePage(ControlByte, Matrix, Channel, ReadRow, ReadColumn, WriteRow, WriteColumn, getMBusData());
        }

        /// <summary>Checks if a string-value is a number.</summary>
        /// 
        /// <param name="strUncleanTextBox">The string to check.</param>
        /// 
        /// <returns>The number in string form.</returns>
        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            string strResult = strUncleanTextBox;

            for (int i = 0; i < strResult.Length; i++)
            {
                // Every non-digit is removed, including '-' and '.', so "-3" becomes "3" and "2.5"
                // becomes "25". Negative indexes can never be entered.
                if (!char.IsNumber(strResult[i]))
                {
                    strResult = strResult.Remove(i, 1);
                    // Stepping i back rechecks the character that moved into position i after the
                    // Remove.
                    i--;
                }
            }
            return strResult;
        }

        /// <summary>Checks if a number is in the allowed range (given by lower- and upper limit).</summary>
        /// 
        /// <param name="strNumber">The number to check.</param>
        /// 
        /// <returns>The checked number.</returns>
        private string checkIfNumberIsInRange(string strNumber)
        {
            string strResult = strNumber;

            // An input with no digits becomes "0".
            if (strResult.Length == 0)
            {
                strResult = "0";
            }

            // Clamping happens only when Loclevel is not 0. For example, with limits 1 to 4, "7"
            // becomes "4" and "0" becomes "1".
            if (this.Loclevel != 0)
            {
                try
                {
                    if (int.Parse(strResult) < _intLowerValue)
                    {
                        strResult = _intLowerValue.ToString();
                    }
                    if (int.Parse(strResult) > _intUpperValue)
                    {
                        strResult = _intUpperValue.ToString();
                    }
                }
                catch (Exception)
                {
                    strResult = _intUpperValue.ToString();
                }
            }

            return strResult;
        }

        /// <summary>Transponds the drag and drop command.</summary>
        /// 
        /// <param name="intMousePositionX">The x-coordinate of the mouse.</param>
        /// <param name="intMousePositionY">The y-coordinate of the mouse.</param>
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            this.executeDragAndDropPage(intMousePositionX, intMousePositionY, Matrix, Channel, ReadRow, ReadColumn);
        }
    }
}
