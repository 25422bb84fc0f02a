/*
 * Text-valued data points that fill one editor control from the device answer and build the hex
 * string written back. extractData keeps value and unit from a single regex match, and initControl
 * copies them into the control with caption and read-only state. MBusString sends whatever text
 * the control holds. ListDataPoint adds a fixed value list, and NumberDataPoint reads the control
 * as an integer.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using MBUSRACXCTRLLib;

namespace AquaReader
{
    /// <summary>
    /// A data point shown as text: the value and unit come from the "Value" and "Unit" groups of
    /// its pattern; what is written is the text in the control.
    /// </summary>
    [Serializable]
    public abstract class ValueDataPoint : DataPoint
    {
        protected ValueDataPointControl _vdcControl = new ValueDataPointControl();
        protected string _strValue;
        protected string _strUnit;

        [XmlIgnore]
        public override UserControl DataPointControl
        {
            get
            {
                // Refreshes the control from the last extracted value each time it is fetched,
                // which also overwrites unsent edits.
                initControl();
                return _vdcControl;
            }
        }

        public override void updateLanguage()
        {
            _vdcControl.DataPointName = ResourceFormatter.Instance.getString(this.Name);
        }

        public override void extractData(String strMBusCookedData)
        {
            Regex rgxRegEx = new Regex(this.RegEx, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            MatchCollection mtcMatches = rgxRegEx.Matches(strMBusCookedData ?? "");

            // Zero or several matches leave value, unit and control as they were; a group missing
            // from the pattern yields an empty string.
            if (mtcMatches.Count == 1)
            {
                _strValue = mtcMatches[0].Groups["Value"].Value.Trim();
                _strUnit = mtcMatches[0].Groups["Unit"].Value;
                initControl();
            }
        }

        public override string MBusString(ref MBusRacX mbsMBus)
        {
            // Uses the control's current text, so the user's edits are written, not the extracted
            // value.
            return this.getByteArrayAsHexString(DIF) + this.getByteArrayAsHexString(VIF) + getValueAsHexString(_vdcControl.Value);
        }

        public override void ResetDataPoint()
        {
            _strValue = null;
            _strUnit = null;
            _vdcControl.ResetControl();
        }

        public override String ToExportString(String strSeparator)
        {
            // Exports the extracted value, not edits; a null value or unit becomes empty text.
            return ResourceFormatter.Instance.getString(this.Name) + strSeparator + _strValue + strSeparator + _strUnit;
        }

        protected virtual void initControl()
        {
            _vdcControl.Unit = _strUnit;
            _vdcControl.Value = _strValue;
            updateLanguage();
            // With WRITELEVEL 2, a point of level 1 is read-only and a point of level 2 or higher
            // is editable.
            _vdcControl.ReadOnly = this.WriteAccessLevel < DataPoint.WRITELEVEL;
        }
    }

    /// <summary>
    /// A whole number; IsSecondaryAddress marks the point that holds the reader's secondary address.
    /// </summary>
    [Serializable]
    public class NumberDataPoint : ValueDataPoint
    {
        private bool _bolIsSecondaryAddress;

        public bool IsSecondaryAddress
        {
            get { return _bolIsSecondaryAddress; }
            set { _bolIsSecondaryAddress = value; }
        }

        [XmlIgnore]
        public int Value
        {
            // Empty or non-numeric text in the control makes int.Parse throw.
            get { return int.Parse(_vdcControl.Value); }
        }
    }

    /// <summary>
    /// A text value.
    /// </summary>
    [Serializable]
    public class StringDataPoint : ValueDataPoint
    {
    }

    /// <summary>
    /// A value chosen from a fixed list (Items).
    /// </summary>
    [Serializable]
    public class ListDataPoint : ValueDataPoint
    {
        private List<string> _arlItems = new List<string>();

        public List<string> Items
        {
            get { return _arlItems; }
            set { _arlItems = value; }
        }

        protected override void initControl()
        {
            // The list is filled first because base.initControl then sets Value, and a drop-down
            // list can only show text that is already one of its items.
            _vdcControl.Items = _arlItems;
            base.initControl();
        }
    }
}
