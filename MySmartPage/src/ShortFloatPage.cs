/*
 * Builds a page from an M-Bus byte record and edits its value. The constructor splits the record
 * with splitArray using 59 and decodes parts 6 to 10 as the label text, lower limit, upper limit,
 * current value and unit. It then hands itself to the page control. User input goes through
 * checkDataCorectness: it is cleaned into number form, clamped to the limits when the page is
 * locked, stored, and written back. ValueToString and getMBusData format the stored value for
 * display and for transfer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable]
    public class ShortFloatPage : ValidPage
    {
        private ShortFloatPageControl _spcControl = new ShortFloatPageControl();

        public string strPreText;
        public string strLowerValue;
        public string strUpperValue;
        public string strCurrentValue;
        public string strUnit;

        public ShortFloatPage() { }
        
        public ShortFloatPage(byte[] dataMBus)
            : base(dataMBus)
        {
            // At least 11 parts are required because index 10 is the last one read. With fewer
            // parts the constructor throws, and the message includes the whole record decoded as
            // text.
            List<byte[]> lstData = splitArray(dataMBus, 59);

            if (11 <= lstData.Count)
            {
                strPreText = Encoding.Default.GetString(lstData[6]);
                strLowerValue = Encoding.Default.GetString(lstData[7]);
                strUpperValue = Encoding.Default.GetString(lstData[8]);
                // All spaces are stripped from the current value. In the unit, "°/o" is replaced
                // by "%".
                strCurrentValue = Encoding.Default.GetString(lstData[9]).Replace(" ","");
                strUnit = Encoding.Default.GetString(lstData[10]).Replace("°/o", "%");
            }
            else throw new Exception("ValidPage: Zu wenige Parameter:\n" + Encoding.Default.GetString(dataMBus) + "\n\n");

            // The control receives its back reference only after every field is filled.
            _spcControl.PageData = this;
        }

        public override UserControl Control
        {
            get { return _spcControl; }
        }

        public override string ToString()
        {
            string str = base.ToString();
            str = str + "\nText:\t" + this.strPreText + "\nLower limit:\t" + this.strLowerValue +
                "\nUpper limit:\t" + this.strUpperValue + "\nValue:\t" + this.strCurrentValue + "\nUnit:\t" + this.strUnit;
            return str;
        }

        public override string ValueToString(char separator)
        {
            // Every '.' becomes the installed UI culture's decimal separator, and spaces are
            // trimmed from both parts. For example, value "12.5", unit " V", separator ';' and a
            // ',' culture give "12,5;V".
            return string.Format("{0}{1}{2}", this.strCurrentValue.Replace(".",
                System.Globalization.CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator).
                TrimStart(new char[] { ' ' })
                .TrimEnd(new char[] { ' ' }),
                separator, this.strUnit.TrimStart(new char[] { ' ' })
                .TrimEnd(new char[] { ' ' }));
        }
        public override string getMBusData()
        {
            // The raw current value is returned, keeping its '.', followed by ';'.
            return strCurrentValue + ";";
        }

        public string checkDataCorectness(string strData)
        {

            // The input is cleaned first and range-checked second. The result is stored before
            // executeWritePage runs, so the write sees the new value.
            string result = checkIfNumberIsInRange(checkIfStringIsNumber(strData));
            strCurrentValue = result;
            executeWritePage(this);
            return result;
        }

        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            // Only digits, one '.' and a leading '-' are kept, and removed characters are skipped
            // by stepping i back. For example, "-1a.2.3-" loses 'a', then the second '.', then the
            // trailing '-', giving "-1.23".
            string strCleanTextBox = strUncleanTextBox;
            bool isPoint = false;
            for (int i = 0; i < strCleanTextBox.Length; i++)
            {
                if ((strCleanTextBox[i] < '0') || (strCleanTextBox[i] > '9'))
                {
                    if ((strCleanTextBox[i] != '.')&&(strCleanTextBox[i]!='-'))
                    {
                        strCleanTextBox = strCleanTextBox.Remove(i, 1);
                        i--;
                    }
                    else
                    {
                        if (strCleanTextBox[i] == '.')
                        {
                            // A '.' after the first is dropped. i then points at the previous
                            // character, which the next checks do not change.
                            if (isPoint)
                            {
                                strCleanTextBox = strCleanTextBox.Remove(i, 1);
                                i--;
                            }
                        }
                        if ((strCleanTextBox[i] == '.') && (!isPoint))
                        {
                            isPoint = true;
                        }
                        if ((strCleanTextBox[i] == '-') && (i != 0))
                        {
                            strCleanTextBox = strCleanTextBox.Remove(i, 1);
                            i--;
                        }
                    }
                }
            }
            return strCleanTextBox;
        }

        private string checkIfNumberIsInRange(string strNumber)
        {
            string strAgreedNumber = strNumber;
            // Empty input becomes "0", a lone '-' becomes "-0", and a lone '.' becomes "0.". These
            // results stay parseable for the range check below.
            if (strAgreedNumber.Length == 0)
            {
                strAgreedNumber = "0";
            }
            if (strAgreedNumber.Length == 1)
            {
                {
                    if (strAgreedNumber[0] == '-')
                    {
                        strAgreedNumber = "-0";
                    }
                    if (strAgreedNumber[0] == '.')
                    {
                        strAgreedNumber = "0.";
                    }
                }

            }
            // Limits are applied only when the page is locked. float.Parse uses the invariant
            // culture, and if any of the three strings fails to parse, the value is kept
            // unclamped.
            if (this.m_Locklevel != 0)
            {
                try
                {
                    // The lower limit is tested first and the upper limit second. When a limit
                    // applies, its own string replaces the value unchanged.
                    if (float.Parse(strAgreedNumber, System.Globalization.CultureInfo.InvariantCulture) < float.Parse(strLowerValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        strAgreedNumber = strLowerValue;
                    }
                    if (float.Parse(strAgreedNumber, System.Globalization.CultureInfo.InvariantCulture) > float.Parse(strUpperValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        strAgreedNumber = strUpperValue;
                    }
                }
                //Uncorrect input gets ignored
                catch (Exception) { }
            }
            return strAgreedNumber;
        }
    }
}
