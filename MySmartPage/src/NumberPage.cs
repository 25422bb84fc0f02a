/*
 * Parses a whole-number page with limits and unit from an M-Bus record split into fields at byte
 * 59, and links the page to its own NumberPageControl. Text passed to checkDataCorectness is
 * cleaned in steps. The sanitizer keeps digits and a leading '-'. The range check then normalises
 * empty, lone '-' or overlong input, and clamps to the limits when the lock level is not zero.
 * After that intValue is stored and the write event raised. getMBusData returns only the value,
 * for writing back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    /// <summary>
    /// Whole number with unit; fields 6 to 9 are lower limit, upper limit, value and unit. A
    /// non-numeric field throws from the constructor.
    /// </summary>
    [Serializable()]
    public class NumberPage : ValidPage
    {
        public int intLowerValue;
        public int intUpperValue;
        public int intValue;
        public string strUnit;
        /// <summary>
        /// Each page creates its own control, but only the byte-array constructor links the control
        /// to the page.
        /// </summary>
        NumberPageControl _npcControl = new NumberPageControl();

        public NumberPage() : base()
        {
        }

        public NumberPage(byte[] dataMBus) : base(dataMBus)
        {
            List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
            // Indexes 6 to 9 are read, so at least ten fields are required.
            if (10 <= arrDataSeperated.Count)
            {
                intLowerValue = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[6]));
                intUpperValue = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[7]));
                intValue = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[8]));
                strUnit = ASCIIEncoding.Default.GetString(arrDataSeperated[9]).Replace("°/o", "%");
            }
            else
            {
                throw new Exception("ValidPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
            }
            _npcControl.PageData = this;
        }
        public override UserControl Control
        {
            get
            {
                return _npcControl;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\nLower limit:\t" + this.intLowerValue.ToString() + "\nUpper limit:\t" + this.intUpperValue.ToString() + "\nValue:\t" + this.intValue.ToString() + "\nUnit:\t" + this.strUnit;
        }

        public override string ValueToString(char separator)
        {
            // For example, value 42, separator ';' and unit " kg " give "42;kg".
            return string.Format("{0}{1}{2}", this.intValue, separator, this.strUnit.TrimStart(' ').TrimEnd(' '));
        }

        public override string getMBusData()
        {
            return this.intValue.ToString() + ";";
        }

        /// <summary>
        /// The range check turns numbers too long for int into int.MaxValue (int.MinValue if
        /// negative) before the parse.
        /// </summary>
        public string checkDataCorectness(string strData)
        {
            string strNumberNotIncludingLetters = checkIfStringIsNumber(strData);
            string strChecked = checkIfNumberIsInRange(strNumberNotIncludingLetters);
            this.intValue = int.Parse(strChecked);
            // intValue is set before the event, so handlers of the event see the new value.
            executeWritePage(this);
            return strChecked;
        }
        /// <summary>
        /// Strips every non-digit except a leading '-', so "-5 kg" becomes "-5".
        /// </summary>
        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            string strClean = strUncleanTextBox;
            for (int i = 0; i < strClean.Length; i++)
            {
                // Removing a character shifts the rest left, so a '-' that becomes first after
                // leading junk is removed survives. For example, "a-b-5" becomes "-5".
                if (((strClean[i] < '0') || strClean[i] > '9') && !(i == 0 && strClean[i] == '-'))
                {
                    strClean = strClean.Remove(i, 1);
                    i--;
                }
            }
            return strClean;
        }
        /// <summary>
        /// Empty input becomes "0". Clamping to the limits applies only when the lock level is not
        /// zero. The lower bound is checked first, then the upper.
        /// </summary>
        private string checkIfNumberIsInRange(string strNumber)
        {
            string strCheck = strNumber;
            if (strCheck.Length == 0 || strCheck == "-")
            {
                strCheck = "0";
            }
            int intParsed;
            // TryParse fails here only for digit strings too long for int. For example,
            // "99999999999" becomes "2147483647". This keeps the int.Parse calls below and in
            // checkDataCorectness from throwing.
            if (!int.TryParse(strCheck, out intParsed))
            {
                strCheck = strCheck.StartsWith("-") ? int.MinValue.ToString() : int.MaxValue.ToString();
            }
            if (this.m_Locklevel != 0)
            {
                try
                {

                    if (int.Parse(strCheck) < this.intLowerValue)
                    {
                        strCheck = this.intLowerValue.ToString();
                    }
                    // If the lower limit exceeds the upper one, the upper wins. With limits 10 and
                    // 5, the value 3 becomes 10 and then 5.
                    if (int.Parse(strCheck) > this.intUpperValue)
                    {
                        strCheck = this.intUpperValue.ToString();
                    }
                }
                catch (Exception)
                {

                }
            }
            return strCheck;
        }
    }
}
