using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalvoRix;

namespace MyPage
{
    [Serializable]
    public class NumberPage : ValidPage
    {
        //Attributir til sideklassen
        private string _strAssistanceText;
        private int _intValue;
        private int _intLowerValue;
        private int _intUpperValue;
        private string _strUnit;

        private NumberPageControl _uscControl = new NumberPageControl();

        //Andre Constructorer
        public NumberPage() { }
        public NumberPage(Byte[] btyAnswer)
            : base(btyAnswer)
        {
            // The reply is split on byte 59, the semicolon, so each field is one
            // semicolon-separated part; fields 13 to 17 hold this page's own settings after the
            // common ones.
            List<Byte[]> lstByte = splitArray(btyAnswer, 59);

            // Fewer than 18 parts means field 17 (the unit) is absent, so the reply is rejected
            // instead of indexing past the list.
            if (lstByte.Count >= 18)
            {
                _strAssistanceText = System.Text.Encoding.Default.GetString(lstByte[13]);
                // Int32.Parse throws on an empty or non-numeric field, so a malformed limit or
                // value aborts construction.
                _intLowerValue = Int32.Parse(System.Text.Encoding.Default.GetString(lstByte[14]));
                _intUpperValue = Int32.Parse(System.Text.Encoding.Default.GetString(lstByte[15]));
                _intValue = Int32.Parse(System.Text.Encoding.Default.GetString(lstByte[16]));
                _strUnit = System.Text.Encoding.Default.GetString(lstByte[17]);
            }
            else
                throw new Exception(this.GetType().ToString() + ": " + ResourceFormatter.CreateInstance().getString("errorparameter"));

            //Sender en reference til sig selv til usercontrollen
            _uscControl.PageData = this;
        }

        //Getter og Setter til sideklassens attributer
        public string AssistanceText
        {
            get { return _strAssistanceText; }
            set { _strAssistanceText = value; }
        }

        public int LowerValue
        {
            get { return _intLowerValue; }
            set { _intLowerValue = value; }
        }

        public int UpperValue
        {
            get { return _intUpperValue; }
            set { _intUpperValue = value; }
        }

        public int Value
        {
            get { return _intValue; }
            set { _intValue = value; }
        }

        public string Unit
        {
            get { return _strUnit; }
            set { _strUnit = value; }
        }

        //ToString metoden
        public override string ToString()
        {
            return "Page type:\t" + this.PageType.ToString() +
                "\nChange loclevel:\t" + this.Loclevel.ToString() +
                "\nCurrent loclevel:\t" + this.CurrentLoclevel.ToString() +
                "\nFlow active:\t" + this.FlowActive.ToString() +
                "\nMatrix:\t" + this.Matrix.ToString() +
                "\nChannel:\t" + this.Channel.ToString() +
                "\nRead row:\t" + this.ReadRow.ToString() +
                "\nRead column:\t" + this.ReadColumn.ToString() +
                "\nWrite row:\t" + this.WriteRow.ToString() +
                "\nWrite column:\t" + this.WriteColumn.ToString() +
                "\nNumber of channels:\t" + this.NumberOfChannels.ToString() +
                "\nControl byte:\t" + this.ControlByte.ToString() +
                "\nIdentifier:\t" + this.Identifier +
                "\nAssistance text:\t" + _strAssistanceText +
                "\nLower limit:\t" + _intLowerValue.ToString() +
                "\nUpper limit:\t" + _intUpperValue.ToString() +
                "\nValue:\t" + _intValue.ToString() +
                "\nUnit:\t" + _strUnit;
        }

        //Indholdet i usercontrollen
        public override UserControl Control
        {
            get
            {
                return _uscControl;
            }
        }

        //Henter data til MBus
        public override Byte[] getMBusData()
        {
            // The value is sent as decimal text ending in a semicolon, matching the field
            // separator of the reply.
            return System.Text.Encoding.Default.GetBytes(_intValue.ToString() + ";");
        }

        public override string getHeader(string strSeparator)
        {
            return this.Value.ToString();
        }

        //Metode som opdaterer eksternt til databasen, samt alle klienter
        public void writeData(string strData)
        {
            // Order matters: non-digits other than a leading minus sign are stripped first so the
            // range check sees only a signed number, e.g. "-12a" becomes "-12", which then clamps
            // to the limits.
            string strCleanData = checkIfNumberIsInRange(checkIfStringIsNumber(strData));

            // The local value is set before the write so getMBusData sends the cleaned number.
            _intValue = Int32.Parse(strCleanData);     //Lokalt

            executeWritePage(this.ControlByte, this.Matrix, this.Channel, this.ReadRow, this.ReadColumn,
                this.WriteRow, this.WriteColumn, this.getMBusData());
        }

        private string checkIfStringIsNumber(string strUncleanTextBox)
        {
            string strCleanString = strUncleanTextBox;

            for (int i = 0; i < strCleanString.Length; i++)
            {
                // Every non-digit, including a decimal point, is dropped; a minus sign is kept
                // only as the first character so a negative value can be entered here.
                if (!Char.IsNumber(strCleanString[i]) && !(i == 0 && strCleanString[i] == '-'))
                {
                    strCleanString = strCleanString.Remove(i, 1);
                    // Stepping back keeps the index on the character that shifted into the removed
                    // slot.
                    i--;
                }

            }

            return strCleanString;
        }

        private string checkIfNumberIsInRange(string strNumber)
        {
            string strChangedNumber = strNumber;

            // An input with no digits left is treated as zero before clamping.
            if (strChangedNumber.Length == 0 || strChangedNumber == "-")
            {
                strChangedNumber = "0";
            }
            // Limits are applied only when Loclevel is non-zero; at zero the digits pass through
            // unclamped.
            if (this.Loclevel != 0)
            {
                // A number too long for Int32 throws here and is clamped to the limit on its side.
                try
                {
                    if (Int32.Parse(strChangedNumber) < _intLowerValue)
                        strChangedNumber = _intLowerValue.ToString();
                    if (Int32.Parse(strChangedNumber) > _intUpperValue)
                        strChangedNumber = _intUpperValue.ToString();
                }
                catch (Exception)
                {
                    strChangedNumber = strChangedNumber.StartsWith("-") ? _intLowerValue.ToString() : _intUpperValue.ToString();
                }
            }

            return strChangedNumber;
        }

        //Metode som opdaterer eksternt til databasen, samt alle klienter
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            executeDragAndDropPage(intMousePositionX, intMousePositionY, Matrix, Channel, ReadRow, ReadColumn);
        }
    }
}
