using System;

using System.Windows.Forms;
using System.Collections.Generic;

namespace MyPage
{
    /// <summary>Implements the functions specific for float pages.</summary>
    /// 
    /// <remarks><para>Float pages are to display and change float numbers.</para></remarks>
    /// 
    /// <version>1.0.0</version>
    /// 
    /// <date>29-08-2013</date>
    [Serializable]
    public class FloatPage : ValidPage
    {
        /// <summary>The assistancetext.</summary>
        private string _strAssistanceText;

        /// <summary>The lowerlimit.</summary>
        private string _strLowerValue;

        /// <summary>The upperlimit.</summary>
        private string _strUpperValue;

        /// <summary>The value.</summary>
        private string _strCurrentValue;

        /// <summary>The unit, in which the value is indicated.</summary>
        private string _strUnit;

        /// <summary>The usercontrol to be used to show the pagecontents.</summary>
        private FloatPageControl _uscControl = new FloatPageControl();

        public FloatPage()
        {

        }

        /// <summary>Constructor of a FloatPage-object</summary>
        /// 
        /// <param name="btyAnswer">The answer, sent by the meter.</param>
        public FloatPage(byte[] btyAnswer)
            : base(btyAnswer)
        {
            // At least 18 fields are required, and fields 13 to 17 hold the assistance text,
            // limits, value and unit. Shorter replies throw with the localized "errorparameter"
            // text.
            List<byte[]> ltData = splitArray(btyAnswer, 59);
            if (ltData.Count >= 18)
            {
                _strAssistanceText = System.Text.Encoding.Default.GetString(ltData[13]);
                _strLowerValue = System.Text.Encoding.Default.GetString(ltData[14]);
                _strUpperValue = System.Text.Encoding.Default.GetString(ltData[15]);
                // Spaces are removed from the value so that it can be parsed and sent back without
                // padding.
                _strCurrentValue = System.Text.Encoding.Default.GetString(ltData[16])
                    .Replace(" ", ""); 
                _strUnit = System.Text.Encoding.Default.GetString(ltData[17]);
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
        public string LowerValue
        {
            get { return _strLowerValue; }
            set { _strLowerValue = value; }
        }

        /// <summary>Gets or sets the upper limit.</summary>
        /// 
        /// <value>The upper limit.</value>
        public string UpperValue
        {
            get { return _strUpperValue; }
            set { _strUpperValue = value; }
        }

        /// <summary>Gets or sets the value.</summary>
        /// 
        /// <value>The value.</value>
        public string CurrentValue
        {
            get { return _strCurrentValue; }
            set { _strCurrentValue = value; }
        }

        /// <summary>Gets or sets the unit in which the value is indicated.</summary>
        /// 
        /// <value>The unit.</value>
        public string Unit
        {
            get { return _strUnit; }
            set { _strUnit = value; }
        }

        /// <summary>Converts the FloatPage into string-form.</summary>
        /// 
        /// <returns>String-representation of a FloatPage-object.</returns>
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
                "\nLower limit:\t" + _strLowerValue +
                "\nUpper limit:\t" + _strUpperValue +
                "\nValue:\t" + _strCurrentValue +
                "\nUnit:\t" + _strUnit;
        }

        /// <summary>Gets the usercontrol that has to be used to represent a FloatPage.</summary>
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
            // The value is encoded with the system default code page and followed by ";".
            return System.Text.Encoding.Default.GetBytes(_strCurrentValue + ";");
        }

        /// <summary>Gets the header for exporting to data-files.</summary>
        /// 
        /// <param name="strSeparator">The data-separator used in data-files.</param>
        /// 
        /// <returns>The header.</returns>
        public override string getHeader(string strSeparator)
        {
            return this.CurrentValue;
        }

        /// <summary>Uses the data-input to write to the meter.</summary>
        /// 
        /// <param name="strData">The data to write to the meter.</param>
        public void writeData(string strData)
        {
            // The input is cleaned first and then clamped, and the result is stored before
            // getMBusData runs, because getMBusData reads _strCurrentValue. Without that order the
            // old value would be sent to the meter.
            _strCurrentValue = checkIfNumberIsInRange(checkIfStringIsNumber(strData));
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

            bool blnDecimalPointSet = false;
            for (int i = 0; i < strResult.Length; i++)
            {
                // Only digits, one '.' and a leading '-' are kept; everything else is removed. For
                // example "a-1.2.3" becomes "-1.23": 'a' is dropped, the '-' stays at index 0, and
                // the second '.' is removed.
                if (!char.IsNumber(strResult[i]))
                {
                    if ((strResult[i] != '.') && (strResult[i] != '-'))
                    {
                        // After a Remove, i is stepped back so the character that moved into
                        // position i is checked too.
                        strResult = strResult.Remove(i, 1);
                        i--;
                    }
                    else
                    {
                        if (strResult[i] == '.')
                        {
                            // Only the first decimal point is kept; any later point is removed.
                            if (blnDecimalPointSet)
                            {
                                strResult = strResult.Remove(i, 1);
                                i--;
                            }
                        }

                        if ((strResult[i] == '.') && !(blnDecimalPointSet))
                        {
                            blnDecimalPointSet = true;
                        }

                        // A minus sign survives only at index 0. A '-' that only reaches index 0
                        // after earlier characters are removed is also kept.
                        if ((strResult[i] == '-') && (i != 0))
                        {
                            strResult = strResult.Remove(i, 1);
                            i--;
                        }
                    }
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

            // An empty result becomes "0", so an input with no usable characters writes zero.
            if (strResult.Length == 0)
            {
                strResult = "0";
            }

            // A lone "-" or "." becomes "-0" or "0." so that it can be parsed as a number.
            if (strResult.Length == 1)
            {
                if (strResult[0] == '-')
                {
                    strResult = "-0";
                }
                if (strResult[0] == '.')
                {
                    strResult = "0.";
                }
            }

            // Limits are applied only when Loclevel is not 0. When Loclevel is 0 the cleaned input
            // is written unchanged.
            if (this.Loclevel != 0)
            {
                // With LowerValue "1" and UpperValue "10", an input of "12" becomes "10" and "0.5"
                // becomes "1". If either limit or the value fails to parse, the exception is
                // caught and the value is kept as it is.
                try
                {
                    // Each limit is sent back exactly as received from the meter, not reformatted.
                    if (float.Parse(strResult, System.Globalization.CultureInfo.InvariantCulture) < float.Parse(_strLowerValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        strResult = _strLowerValue;
                    }
                    if (float.Parse(strResult, System.Globalization.CultureInfo.InvariantCulture) > float.Parse(_strUpperValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        strResult = _strUpperValue;
                    }
                }
                catch (Exception)
                { }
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
