// Stand-in for the outside control SHO.Controls.ValidatingTextbox (used by aquadataPlugin):
// a TextBox that refuses characters and values outside its settings, with the members the
// plug-in sets. Own code, not the original control.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace SHO.Controls
{
    /// <summary>
    /// Keystrokes are filtered against AllowedChars and DeniedChars, and IsValid checks a whole
    /// text against the chosen type and limits. OnTextChanged uses IsValid to put the last accepted
    /// text back while typing, and OnValidating checks again when focus leaves, either cancelling
    /// with a message box or reverting. refuse sets _bolReverting while it writes the old text
    /// back, so that the TextChanged this causes skips validation.
    /// </summary>
    public class ValidatingTextbox : TextBox
    {
        public enum enuValidationMode { None, Validating, MessageBoxOnInvalid }
        public enum enuValidationType { None, Integer, DecimalCommaThree }

        private string _strLastValid = "";
        private bool _bolReverting;

        public string AllowedChars { get; set; } = "";
        public string DeniedChars { get; set; } = "";
        public int DecimalDigitsAfterDecimalPoint { get; set; } = 3;
        public int DecimalDigitsBeforeDecimalPoint { get; set; } = 9;
        public double DecimalMaximum { get; set; } = double.MaxValue;
        public double DecimalMinimum { get; set; } = double.MinValue;
        public long IntegerMaximum { get; set; } = int.MaxValue;
        public long IntegerMinimum { get; set; } = int.MinValue;
        public enuValidationMode TypingValidationMode { get; set; }
        public enuValidationMode LostFocusValidationMode { get; set; }
        public bool ValidateEmptyText { get; set; }
        public enuValidationType ValidationType { get; set; }

        /// <summary>
        /// True when the text is a value of the validation type within the limits. Empty text
        /// counts as invalid only when ValidateEmptyText is set.
        /// </summary>
        public bool IsValid(string strText)
        {
            if (strText.Length == 0)
                return !ValidateEmptyText;
            foreach (char c in strText)
            {
                if ((AllowedChars.Length > 0 && AllowedChars.IndexOf(c) < 0) || DeniedChars.IndexOf(c) >= 0)
                    return false;
            }
            switch (ValidationType)
            {
                case enuValidationType.Integer:
                    long lngValue;
                    return long.TryParse(strText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lngValue)
                        && lngValue >= IntegerMinimum && lngValue <= IntegerMaximum;
                case enuValidationType.DecimalCommaThree:
                    string strNumber = strText.Replace(',', '.');
                    string[] strParts = strNumber.Split('.');
                    double dblValue;
                    return strParts.Length <= 2
                        && strParts[0].TrimStart('-').Length <= DecimalDigitsBeforeDecimalPoint
                        && (strParts.Length == 1 || strParts[1].Length <= Math.Min(3, DecimalDigitsAfterDecimalPoint))
                        && double.TryParse(strNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue)
                        && dblValue >= DecimalMinimum && dblValue <= DecimalMaximum;
            }
            return true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Control keys (backspace, copy, paste) pass; other characters must be allowed.
            if (!char.IsControl(e.KeyChar) &&
                ((AllowedChars.Length > 0 && AllowedChars.IndexOf(e.KeyChar) < 0) || DeniedChars.IndexOf(e.KeyChar) >= 0))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// While typing, a text that is no valid value is taken back (an emptied box may stay
        /// empty until focus leaves).
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!_bolReverting && TypingValidationMode != enuValidationMode.None)
            {
                if (Text.Length == 0 || IsValid(Text))
                {
                    _strLastValid = Text;
                }
                else
                {
                    refuse(TypingValidationMode);
                    return;
                }
            }
            base.OnTextChanged(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            if (LostFocusValidationMode != enuValidationMode.None && !IsValid(Text))
            {
                if (LostFocusValidationMode == enuValidationMode.MessageBoxOnInvalid)
                {
                    MessageBox.Show(limitsText(), Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
                else
                {
                    refuse(LostFocusValidationMode);
                }
            }
            base.OnValidating(e);
        }

        private void refuse(enuValidationMode vmdMode)
        {
            _bolReverting = true;
            Text = _strLastValid;
            SelectionStart = Text.Length;
            _bolReverting = false;
            if (vmdMode == enuValidationMode.MessageBoxOnInvalid)
                MessageBox.Show(limitsText(), Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                System.Media.SystemSounds.Beep.Play();
        }

        private string limitsText()
        {
            if (ValidationType == enuValidationType.Integer)
                return string.Format("Allowed values: {0} to {1}", IntegerMinimum, IntegerMaximum);
            if (ValidationType == enuValidationType.DecimalCommaThree)
                return string.Format("Allowed values: {0} to {1}, at most {2} decimals", DecimalMinimum, DecimalMaximum, Math.Min(3, DecimalDigitsAfterDecimalPoint));
            return "Invalid value";
        }
    }
}
