/*
 * A date-valued data point that takes a value and a unit from the cooked M-Bus text with a regex.
 * It keeps them, together with lower and upper date limits, and copies them into a
 * DateDataPointControl. That copy happens each time the control is requested and after each
 * successful extraction. Outgoing M-Bus text is built from the control's current Value, so user
 * edits are sent. The export line instead uses the last extracted value.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using MBUSRACXCTRLLib;

namespace AquaReader
{
    [Serializable]
    public class DateDataPoint : DataPoint
    {
        /// <summary>
        /// One control instance is created with the data point and reused, so every caller of
        /// DataPointControl gets the same control.
        /// </summary>
        private DateDataPointControl _ddcControl = new DateDataPointControl();
        private string _strValue;
        private string _strUnit;
        private DateTime _dtmUpperLimit;
        private DateTime _dtmLowerLimit;

        [XmlIgnoreAttribute]
        public override UserControl DataPointControl
        {
            get
            {
                initControl();
                return _ddcControl;
            }
        }

        public override void updateLanguage()
        {
            _ddcControl.DataPointName = ResourceFormatter.Instance.getString(this.Name);
        }

        public override void extractData(String strMBusCookedData)
        {
            // The pattern comes from the RegEx property and must define named groups Value and
            // Unit.
            Regex rgxRegEx = new Regex(this.RegEx, RegexOptions.Singleline | RegexOptions.IgnoreCase);

            if (rgxRegEx != null && strMBusCookedData != null)
            {
                MatchCollection mtcMatches = rgxRegEx.Matches(strMBusCookedData);

                // Exactly one match is required; a null input, no match or several matches leave
                // the previous value, unit and control unchanged.
                if (mtcMatches != null && mtcMatches.Count == 1)
                {
                    // Spaces are stripped from the value, so a captured "12 34" is stored as
                    // "1234".
                    _strValue = mtcMatches[0].Groups["Value"].Value.Replace(" ", "");
                    _strUnit = mtcMatches[0].Groups["Unit"].Value;
                    initControl();
                }
            }
        }

        public override string MBusString(ref MBusRacX mbsMBus)
        {
            // The result is the hex of DIF, then the hex of VIF, then the control's date converted
            // to hex by the MBusRacX library.
            return this.getByteArrayAsHexString(DIF) + this.getByteArrayAsHexString(VIF) +
                   mbsMBus.get_APPDateToHexAsc(_ddcControl.Value);
        }

        public override void ResetDataPoint()
        {
            _ddcControl.ResetControl();
        }

        public override String ToExportString(String strSeparator)
        {
            return ResourceFormatter.Instance.getString(this.Name) + strSeparator + _strValue + strSeparator + _strUnit;
        }

        public string UpperLimit
        {
            // Limits are read and written as dd.MM.yyyy with the invariant culture; a string in
            // any other layout makes the setter throw FormatException.
            get { return _dtmUpperLimit.ToString("dd.MM.yyyy"); }
            set { _dtmUpperLimit = DateTime.ParseExact(value, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture); }
        }

        public string LowerLimit
        {
            get { return _dtmLowerLimit.ToString("dd.MM.yyyy"); }
            set { _dtmLowerLimit = DateTime.ParseExact(value, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Pushes unit, value and limits into the control, then refreshes the localized name.
        /// </summary>
        private void initControl()
        {
            _ddcControl.Unit = _strUnit;
            _ddcControl.Value = _strValue;
            _ddcControl.UpperLimit = _dtmUpperLimit;
            _ddcControl.LowerLimit = _dtmLowerLimit;
            updateLanguage();

            // ReadOnly is first reset to false, so a data point whose access level was raised
            // becomes editable again on the next refresh.
            _ddcControl.ReadOnly = false;
            if (this.WriteAccessLevel < DataPoint.WRITELEVEL)
                _ddcControl.ReadOnly = true;
        }
    }
}
