/*
 * Holds a meter reading, its extra digits and its unit, all kept as received text from pieces 6 to
 * 8 of the split record and shown by the bound MeterPageControl. Edited text goes through
 * checkDataCorectness, which strips it to digits and one '.', then passes it through
 * checkDecimalPlaces. It then cuts the text to length, stores it in strMeterReading and hands the
 * page to executeWritePage. getMBusData sends only the reading back; strHighSolutionRest is not
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class MeterPage : ValidPage
    {
        public string strMeterReading;
        public string strHighSolutionRest;
        public string strUnit;
        MeterPageControl _mpcControl = new MeterPageControl();

        public MeterPage() : base()
        {
        }

        public MeterPage(byte[] dataMBus)
            : base(dataMBus)
        {
            // Pieces 6 to 8 are read, so at least nine pieces are required.
            List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
            if (9 <= arrDataSeperated.Count)
            {
                strMeterReading = ASCIIEncoding.Default.GetString(arrDataSeperated[6]).Replace(" ", "");
                strHighSolutionRest = ASCIIEncoding.Default.GetString(arrDataSeperated[7]);
                strUnit = ASCIIEncoding.Default.GetString(arrDataSeperated[8]).Replace("°/o", "%"); ;
            }
            else
            {
                throw new Exception("ValidPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
            }
            _mpcControl.PageData = this;

        }
        public override UserControl Control
        {
            get
            {
                return _mpcControl;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\nMeter reading:\t" + this.strMeterReading + "\nHigh solution rest:\t" + this.strHighSolutionRest + "\nUnit:\t" + this.strUnit;
        }
        public override string ValueToString(char separator)
        {
            // The extra digits follow the reading directly, and every '.' in the result, the unit
            // included, becomes the local decimal mark. Where that mark is ',', "123.4" plus "56"
            // with separator ';' and unit "m3" gives "123,456;m3".
            return string.Format("{0}{1}{2}{3}", strMeterReading.TrimStart(' ').TrimEnd(' '), strHighSolutionRest.TrimStart(' ').TrimEnd(' '), separator, strUnit.TrimStart(' ').TrimEnd(' ')).Replace(".", System.Globalization.CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator);   
        }
        public override string getMBusData()
        {
            return strMeterReading + ";";
        }
        public string checkDataCorectness(string strData)
        {
            string strNumberNotIncludingLetters = checkIfStringIsNumber(strData);
            string strDecimalPlaceCorrect = checkDecimalPlaces(strNumberNotIncludingLetters);
            string strChecked = checkIfNumberIsInRange(strDecimalPlaceCorrect);
            this.strMeterReading = strChecked;
            executeWritePage(this);
            return strChecked;
        }
        /// <summary>
        /// Keeps digits and the first '.', and removes '-' and any later '.', so a reading cannot
        /// go negative. The i &gt;= 0 test guards the read after a removal at position 0. For
        /// example, "a1.2.3" gives "1.23", and an empty result becomes "0".
        /// </summary>
        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            string strClean = strUncleanTextBox;
            bool bDotFound = false;
            for (int i = 0; i < strClean.Length; i++)
            {
                if ((strClean[i] < '0') || (strClean[i] > '9'))
                {
                    if ((strClean[i] != '.') || (bDotFound))
                    {
                        strClean = strClean.Remove(i, 1);
                        i--;
                    }
                    if ((i >= 0) && ((strClean[i] == '.') && (!bDotFound)))
                    {
                        bDotFound = true;
                    }
                }
            }
            if (strClean.Length == 0)
            {
                strClean = "0";
            }
            return strClean;
        }
        private string checkDecimalPlaces(string strNumber)
        {
            return strNumber;
        }
        /// <summary>
        /// Shortens over-long input from the left, counting '.' and '-' as marks. Nine digits lose
        /// the first digit, ten characters with one mark lose the first character, and ten digits
        /// lose the first two. For example, "123456789" becomes "23456789" and "12345.6789" becomes
        /// "2345.6789"; other lengths pass unchanged.
        /// </summary>
        private string checkIfNumberIsInRange(string strNumber)
        {
            int intNumberOfPoints = 0;
            string strLongest = strNumber;

            for (int i = 0; i < strLongest.Length; i++)
            {
                if ((strLongest[i] == '.') || (strLongest[i] == '-'))
                {
                    intNumberOfPoints++;
                }
            }
            // The nine-digit case runs first and leaves eight characters, so its result never
            // reaches the ten-character cases below.
            if ((intNumberOfPoints == 0) && (strLongest.Length == 9))
            {
                strLongest = strLongest.Remove(0, 1);
            }
            if ((intNumberOfPoints == 1) && (strLongest.Length == 10))
            {
                strLongest = strLongest.Remove(0, 1);
            }
            if ((intNumberOfPoints == 0) && (strLongest.Length == 10))
            {
                strLongest = strLongest.Remove(0, 2);
            }
            return strLongest;
        }
    }
}
