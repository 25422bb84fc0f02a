/*
 * Turns a split answer byte array into a text page holding an assistance text, a per-text
 * character limit and a list of texts, and links itself to its user control. The base constructor
 * takes the same bytes, and this class reads pieces 13 onward. getMBusData joins the texts back
 * with a trailing ";" after each one. writeData cuts new values to the limit, stores them, and
 * then sends that serialised form through executeWritePage.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using GalvoRix;

namespace MyPage
{
    [Serializable]
    public class TextPage : ValidPage
    {
        //Attributir til sideklassen
        string _strAssistanceText;
        int _intNumberOfChar;
        int _intNumberOfTexts;
        string[] _strText;

        /// <summary>
        /// Each page gets its own control, but only the byte-array constructor sets its PageData;
        /// the parameterless one also leaves _strText null.
        /// </summary>
        private TextPageControl _uscControl = new TextPageControl();

        //Andre Constructorer
        public TextPage() { }
        public TextPage(Byte[] btyAnswer)
            : base(btyAnswer)
        {
            List<Byte[]> lstByte = splitArray(btyAnswer, 59);
            int intExcessiveSemicolonCount = 0;

            // Pieces 13 to 15 hold the fixed fields, and the texts start at piece 16.
            if (lstByte.Count >= 17)
            {
                _strAssistanceText = System.Text.Encoding.Default.GetString(lstByte[13]);
                _intNumberOfChar = Int32.Parse(System.Text.Encoding.Default.GetString(lstByte[14]));
                _intNumberOfTexts = Int32.Parse(System.Text.Encoding.Default.GetString(lstByte[15]));

                // lstByte.Count - 16 is how many pieces exist from index 16 on, so with 20 pieces
                // at most 4 texts are accepted, and a negative count is rejected.
                if (_intNumberOfTexts < 0 || _intNumberOfTexts > lstByte.Count - 16)
                    throw new Exception(this.GetType().ToString() + ": " + ResourceFormatter.CreateInstance().getString("errorparameter"));

                _strText = new string[_intNumberOfTexts];
                for (int i = 0; i < _intNumberOfTexts; i++)
                {
                    _strText[i] = System.Text.Encoding.Default.GetString(lstByte[16 + i]);
                }

                // For example, 20 pieces with 2 texts give 20 - 17 - 2 = 1; when the texts fill
                // every piece from 16 on, this gives -1.
                intExcessiveSemicolonCount = lstByte.Count - 17 - _intNumberOfTexts;

            }
            else
                throw new Exception(this.GetType().ToString() + ": " + ResourceFormatter.CreateInstance().getString("errorparameter"));

            // This count is set on the control before the page reference below.
            _uscControl.NumberOfUnwantedSemicolon = intExcessiveSemicolonCount;

            //Sender en reference til sig selv til usercontrollen
            _uscControl.PageData = this;
        }

        //Getter og Setter til sideklassen
        public string AssistanceText
        {
            get { return _strAssistanceText; }
            set { _strAssistanceText = value; }
        }

        public int NumberOfChar
        {
            get { return _intNumberOfChar; }
            set { _intNumberOfChar = value; }
        }

        public int IntNumberOfTexts
        {
            get { return _intNumberOfTexts; }
            set { _intNumberOfTexts = value; }
        }

        public string[] Text
        {
            get { return _strText; }
            set { _strText = value; }
        }

        //ToString metoden
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(60);

            // Texts are labelled from 1, so the first entry prints as "Text1".
            for (int i = 0; i < _intNumberOfTexts; i++)
            {
                builder.Append("\nText" + (i + 1).ToString() + ":\t" + _strText[i]);

            }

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
                "\nMaximum characters count:\t" + _intNumberOfChar.ToString() +
                "\nNumber of text:\t" + _intNumberOfTexts.ToString() +
                builder.ToString();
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
            StringBuilder builder = new StringBuilder(50);

            // Every text, including the last, is followed by ";", so "a" and "b" give "a;b;".
            for (int i = 0; i < _intNumberOfTexts; i++)
            {
                builder.Append(_strText[i] + ";");
            }

            return System.Text.Encoding.Default.GetBytes(builder.ToString());
        }

        public override string getHeader(string strSeparator)
        {
            StringBuilder builder = new StringBuilder(40);

            // This walks the whole Text array, not the first _intNumberOfTexts entries, and leaves
            // the separator after the last text as well.
            foreach (string strText in this.Text)
            {
                builder.Append(strText + strSeparator);
            }

            return builder.ToString();
        }

        //Metode som opdaterer eksternt til databasen, samt alle klienter
        public void writeData(string[] strValue)
        {
            // strValue must hold at least _intNumberOfTexts entries. Cut values are written back
            // into the caller's array as well as into _strText.
            for (int i = 0; i < _intNumberOfTexts; i++)
            {
                if (strValue[i].Length > _intNumberOfChar)
                {
                    // Drops everything past the limit, so with a limit of 5, "abcdefg" becomes
                    // "abcde".
                    strValue[i] = strValue[i].Remove(_intNumberOfChar,
                        strValue[i].Length - _intNumberOfChar);
                }

                _strText[i] = strValue[i];     //Lokalt
            }

            // This must come after the loop, because getMBusData reads the texts that were just
            // stored.
            executeWritePage(this.ControlByte, this.Matrix, this.Channel, this.ReadRow, this.ReadColumn,
                this.WriteRow, this.WriteColumn, this.getMBusData());
        }

        //Metode som opdaterer eksternt til databasen, samt alle klienter
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            // The drop position is sent with this page's matrix, channel and read cell.
            executeDragAndDropPage(intMousePositionX, intMousePositionY, Matrix, Channel, ReadRow, ReadColumn);
        }
    }
}
