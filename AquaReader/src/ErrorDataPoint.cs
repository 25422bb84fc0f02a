/*
 * A data point that shows a received error code. Extraction takes the first integer from the
 * regex's Value group and decodes it into an ErrorCode. The control then shows the code and the
 * localized name of its category. The export writes the bit field as eight binary digits, the type
 * in decimal, and the value in binary or decimal. Building an outgoing M-Bus string throws, so
 * this point cannot be written to the device.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using MBUSRACXCTRLLib;

namespace AquaReader
{
    [Serializable]
    public class ErrorDataPoint : DataPoint
    {
        private ErrorDataPointControl _epcControl = new ErrorDataPointControl();
        private ErrorCode _ercError = null;

        [XmlIgnoreAttribute]
        public override UserControl DataPointControl
        {
            get
            {
                initControl();
                return _epcControl;
            }
        }

        public override void updateLanguage()
        {
            ResourceFormatter rfmFormatter = ResourceFormatter.Instance;
            _epcControl.DataPointName = rfmFormatter.getString(this.Name);

            if (_ercError != null)
            {
                // The category's enum name, such as Error_RFID, is the resource key for the
                // displayed message.
                _epcControl.ErrorMessage = rfmFormatter.getString(_ercError.ReceivedErrorType.ToString());
            }
        }

        public override void extractData(String strMBusCookedData)
        {
            Regex rgxRegEx = new Regex(this.RegEx, RegexOptions.Singleline | RegexOptions.IgnoreCase);

            if (rgxRegEx != null && strMBusCookedData != null)
            {
                MatchCollection mtcMatches = rgxRegEx.Matches(strMBusCookedData);

                // Only a single match is accepted; otherwise the previously decoded error and the
                // control are kept.
                if (mtcMatches != null && mtcMatches.Count == 1)
                {
                    // A fresh ErrorCode replaces the old one on each successful extraction.
                    _ercError = new ErrorCode();
                    // Takes the first signed integer in the group, so " 133377 " gives 133377. If
                    // the group holds no digits, int.Parse throws FormatException; a number
                    // outside the int range throws OverflowException.
                    _ercError.ReceivedErrorCode = int.Parse(Regex.Match(mtcMatches[0].Groups["Value"].Value, @"-?\d+").Value);
                    initControl();
                }
            }
        }

        public override string MBusString(ref MBusRacX mbsMBus)
        {
            throw new Exception("not implemented yet");
        }

        public override void ResetDataPoint()
        {
            _epcControl.ResetControl();
        }

        public override String ToExportString(String strSeparator)
        {
            StringBuilder sbdExportString = new StringBuilder();

            if (_ercError != null)
            {
                // The bit field is written as eight binary digits, e.g. 5 becomes "00000101".
                sbdExportString.Append(Convert.ToString(_ercError.ErrorBitField, 2).PadLeft(8, '0') + strSeparator);
                sbdExportString.Append(_ercError.ErrorType.ToString() + strSeparator);
                // For type 0x09 the value is written as 16 binary digits, e.g. 3 becomes
                // "0000000000000011"; for other types it is written in decimal.
                if (_ercError.ErrorType == 0x09)
                    sbdExportString.Append(Convert.ToString(_ercError.ErrorValue, 2).PadLeft(16, '0') + strSeparator);
                else
                    sbdExportString.Append(_ercError.ErrorValue.ToString() + strSeparator);
            }

            // With no decoded error, only the localized name and one separator are returned.
            return ResourceFormatter.Instance.getString(this.Name) + strSeparator + sbdExportString.ToString();
        }

        private void initControl()
        {
            // A null error leaves whatever code the control already shows; the name and ReadOnly
            // state are still refreshed.
            if (_ercError != null)
                _epcControl.ErrorCode = _ercError;
            updateLanguage();

            _epcControl.ReadOnly = false;
            if (this.WriteAccessLevel < DataPoint.WRITELEVEL)
                _epcControl.ReadOnly = true;
        }
    }
}
