/*
 * Holds an adjustable decimal value with its lower and upper limits and its unit, all kept as the
 * text received rather than as numbers. The constructor reads pieces 6 to 9 of the split record,
 * and the bound FloatPageControl shows the page. Edited text goes through checkDataCorectness,
 * which first strips it to a number and then clamps it to the limits when the lock level is set.
 * It then stores the result in strCurrentValue and hands the page to executeWritePage, and
 * getMBusData writes that text back followed by ';'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class FloatPage : ValidPage
    {
        public string strLowerValue;
        public string strUpperValue;
        public string strCurrentValue;
        public string strUnit;
        FloatPageControl _fpcControl = new FloatPageControl();


        public FloatPage() : base()
        {
        }

        public FloatPage(byte[] dataMBus)
            : base(dataMBus)
        {
            // Pieces 6 to 9 are read, so at least ten pieces are required.
            List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
            if (10 <= arrDataSeperated.Count)
            {
                strLowerValue = ASCIIEncoding.Default.GetString(arrDataSeperated[6]);
                strUpperValue = ASCIIEncoding.Default.GetString(arrDataSeperated[7]);
                // Spaces are removed from the value so it can be parsed and sent back as it
                // stands.
                strCurrentValue = ASCIIEncoding.Default.GetString(arrDataSeperated[8]).Replace(" ", "");
                strUnit = ASCIIEncoding.Default.GetString(arrDataSeperated[9]).Replace("°/o", "%"); ;
            }
            else
            {
                throw new Exception("ValidPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
            }
            _fpcControl.PageData = this;

        }
        public override UserControl Control
        {
            get
            {
                return _fpcControl;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\nLower limit:\t" + this.strLowerValue + "\nUpper limit:\t" + this.strUpperValue + "\nValue:\t" + this.strCurrentValue + "\nUnit:\t" + this.strUnit;
        }
        public override string ValueToString(char separator)
        {
            // Only the display form uses the local decimal mark. Under a culture using ',', the
            // value "12.5" with unit " % " and separator ';' gives "12,5;%".
            return string.Format("{0}{1}{2}", strCurrentValue.Replace(".", System.Globalization.CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator), separator, strUnit.TrimStart(' ').TrimEnd(' '));
        }
        public override string getMBusData()
        {
            return strCurrentValue + ";";
        }
        public string checkDataCorectness(string strData)
        {
            string strNumberNotIncludingLetters = checkIfStringIsNumber(strData);
            string strChecked = checkIfNumberIsInRange(strNumberNotIncludingLetters);
            // The cleaned and possibly clamped text is stored and also returned, so the caller can
            // show what was kept.
            this.strCurrentValue = strChecked;
            executeWritePage(this);
            return strChecked;
        }
        /// <summary>
        /// Keeps digits, the first '.', and a '-' only at position 0, and drops every other
        /// character. After each removal i steps back, so the character that moved into that slot
        /// is checked too. For example, "a-1.2.3" loses 'a', keeps "-1.2", then drops the second
        /// '.', giving "-1.23".
        /// </summary>
        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            string strClean = strUncleanTextBox;
            bool bDotFound = false;
            for (int i = 0; i < strClean.Length; i++)
            {
                if (strClean[i] < '0' || strClean[i] > '9')
                {
                    if (strClean[i] != '.' && strClean[i] != '-')
                    {
                        strClean = strClean.Remove(i, 1);
                        i--;
                    }
                    else
                    {
                        if ((strClean[i] == '.') && (bDotFound))
                        {
                            strClean = strClean.Remove(i, 1);
                            i--;
                        }
                        if ((strClean[i] == '.') && (!bDotFound))
                        {
                            bDotFound = true;
                        }
                        if ((strClean[i] == '-') && (i != 0))
                        {
                            strClean = strClean.Remove(i, 1);
                            i--;
                        }
                    }
                }
            }
            return strClean;
        }
        private string checkIfNumberIsInRange(string strNumber)
        {
            string strCheck = strNumber;
            // Fills in forms that would not parse: "" becomes "0", "-" becomes "-0", and "."
            // becomes "0.".
            if (strCheck.Length == 0)
            {
                strCheck = "0";
            }
            if (strCheck.Length == 1)
            {
                if (strCheck[0] == '-')
                {
                    strCheck = "-0";
                }
                if (strCheck[0] == '.')
                {
                    strCheck = "0.";
                }
            }
            // Limits are enforced only when the lock level is not zero; otherwise any cleaned text
            // is accepted. With limits "0" and "100", "150" becomes "100" and "-5" becomes "0",
            // copying the limit text exactly as received.
            if (this.m_Locklevel != 0)
            {
                try
                {
                    // float.Parse uses the invariant culture, matching the '.' decimal mark of
                    // the record; unparsable text is caught below and leaves the value unclamped.
                    if (float.Parse(strCheck, System.Globalization.CultureInfo.InvariantCulture) < float.Parse(this.strLowerValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        strCheck = strLowerValue;
                    }
                    if (float.Parse(strCheck, System.Globalization.CultureInfo.InvariantCulture) > float.Parse(this.strUpperValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        strCheck = strUpperValue;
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
