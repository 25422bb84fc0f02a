/*
 * Holds an integer setting with its lower and upper limits, parsed from pieces 6 to 8 of the split
 * record and shown by the bound IndexPageControl. Edits go through checkDataCorectness, which
 * strips the text to digits and clamps it when the lock level is set. It then parses the result
 * into intValue and hands the page to executeWritePage. getMBusData sends the number back followed
 * by ';'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class IndexPage : ValidPage
    {
        public int intLowerValue;
        public int intUpperValue;
        public int intValue;
        IndexPageControl _ipcControl = new IndexPageControl();

        public IndexPage() : base()
        {
        }

        public IndexPage(byte[] dataMBus) : base(dataMBus)
        {
            // Pieces 6 to 8 must hold plain integers. A non-number makes int.Parse throw a
            // FormatException, which is not caught here.
            List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
            if (9 <= arrDataSeperated.Count)
            {
                intLowerValue = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[6]));
                intUpperValue = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[7]));
                intValue = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[8]));
            }
            else
            {
                throw new Exception("IndexPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
            }
            _ipcControl.PageData = this;
        }
        public override UserControl Control
        {
            get
            {
                return _ipcControl;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\nLower limit:\t" + this.intLowerValue.ToString() + "\nUpper limit:\t" + this.intUpperValue.ToString() + "\nValue:\t" + this.intValue.ToString();
        }

        public override string ValueToString(char separator)
        {
            // The separator is not used, since this value has no unit.
            return this.intValue.ToString();
        }

        public override string getMBusData()
        {
            return this.intValue.ToString() + ";";
        }

        public string checkDataCorectness(string strData)
        {
            string strNumberNotIncludingLetters = checkIfStringIsNumber(strData);
            string strChecked = checkIfNumberIsInRange(strNumberNotIncludingLetters);
            // The checked text is parsed again, so intValue and the returned string stay in step.
            this.intValue = int.Parse(strChecked);
            executeWritePage(this);
            return strChecked;
        }
        /// <summary>
        /// Removes every non-digit, including '-', so a negative number cannot be entered: "-12a"
        /// becomes "12". After each removal i steps back, so the next character, now in the same
        /// slot, is also checked.
        /// </summary>
        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            string strClean = strUncleanTextBox;
            for (int i = 0; i < strClean.Length; i++)
            {
                if ((strClean[i] < '0') || strClean[i] > '9')
                {
                    strClean = strClean.Remove(i, 1);
                    i--;
                }
            }
            return strClean;
        }
        /// <summary>
        /// Empty input becomes "0". Clamping happens only when the lock level is not zero. Input
        /// too long for int makes int.Parse throw; the catch clamps it to the upper limit.
        /// </summary>
        private string checkIfNumberIsInRange(string strNumber)
        {
            string strCheck = strNumber;
            if (strCheck.Length == 0)
            {
                strCheck = "0";
            }
            if (this.m_Locklevel != 0)
            {
                try
                {

                    // With limits 1 and 10, "25" becomes "10" and "0" becomes "1".
                    if (int.Parse(strCheck) < this.intLowerValue)
                    {
                        strCheck = this.intLowerValue.ToString();
                    }
                    if (int.Parse(strCheck) > this.intUpperValue)
                    {
                        strCheck = this.intUpperValue.ToString();
                    }
                }
                catch (Exception)
                {
                    strCheck = this.intUpperValue.ToString();
                }
            }
            return strCheck;
        }
    }
}
