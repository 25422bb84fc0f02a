/*
 * Represents a page with two lists of names, each with a selected index. The byte-array
 * constructor splits the answer at byte 59 and reads field 13 as assistance text. It reads fields
 * 14 and 16 as lists, split further at byte 162, and fields 15 and 17 as indices clamped into
 * their list. getMBusData sends only the two indices and getHeader shows the two selected names.
 * writeData clamps new indices, stores them and sends them through executeWritePage.
 */
using System;
using System.Windows.Forms;

namespace MyPage
{
    [Serializable()]
    public class DoubleListPage : ValidPage
    {
        private string _strAssistanceText;
        private string[] _strElementListOne;
        private string[] _strElementListTwo;
        /// <summary>
        /// Selected position in list two; the constructor and writeData keep it between 0 and the
        /// list's last index.
        /// </summary>
        private int _intCurrentElementTwo;
        /// <summary>
        /// Selected position in list one, kept in range the same way as the second index.
        /// </summary>
        private int _intCurrentElementOne;
        /// <summary>
        /// Editor control, given this page as PageData at the end of the byte-array constructor.
        /// </summary>
        private DoubleListPageControl _uscControl;
        public DoubleListPage()
        {
            this._uscControl = new DoubleListPageControl();
        }

        /// <summary>
        /// At least 18 fields are needed; otherwise an Exception with the "errorparameter" resource
        /// text is thrown. A non-numeric index field makes Int32.Parse throw, and nothing here
        /// catches it.
        /// </summary>
        public DoubleListPage(byte[] btyAnswer)
            : base(btyAnswer)
        {
            this._uscControl = new DoubleListPageControl();
            System.Collections.Generic.List<byte[]> lstTempParameterList = this.splitArray(btyAnswer, 59);
            if (lstTempParameterList.Count >= 18)
            {
                this._strAssistanceText = System.Text.Encoding.Default.GetString(lstTempParameterList[13]);
                // getStringElements turns the byte pieces of field 14 into the element names.
                this._strElementListOne = this.getStringElements(this.splitArray(lstTempParameterList[14], 162));
                this._intCurrentElementOne = Int32.Parse(System.Text.Encoding.Default.GetString(lstTempParameterList[15]));

                //check index range
                if (this._intCurrentElementOne < 0)
                {
                    this._intCurrentElementOne = 0;
                }
                // With three elements, 7 is cut to 2. For an empty list the index ends at -1
                // because this check runs after the lower one.
                if (this._intCurrentElementOne > this._strElementListOne.Length - 1)
                {
                    this._intCurrentElementOne = this._strElementListOne.Length - 1;
                }

                // The second list and its index follow the same rules, from fields 16 and 17.
                this._strElementListTwo = this.getStringElements(this.splitArray(lstTempParameterList[16], 162));
                this._intCurrentElementTwo = Int32.Parse(System.Text.Encoding.Default.GetString(lstTempParameterList[17]));
                //check index range
                if (this._intCurrentElementTwo < 0)
                {
                    this._intCurrentElementTwo = 0;
                }
                if (this._intCurrentElementTwo > this._strElementListTwo.Length - 1)
                {
                    this._intCurrentElementTwo = this._strElementListTwo.Length - 1;
                }
            }
            else
            {
                throw new Exception(this.GetType().ToString() + ": " + GalvoRix.ResourceFormatter.CreateInstance().getString("errorparameter"));
            }
            // The control is given the page only after both lists and indices are set.
            this._uscControl.PageData = this;
        }

        public string AssistanceText
        {
            get { return this._strAssistanceText; }
            set { this._strAssistanceText = value; }
        }

        /// <summary>
        /// These list and index setters store the value as given, with none of the clamping the
        /// constructor and writeData apply.
        /// </summary>
        public string[] ElementListOne
        {
            get { return this._strElementListOne; }
            set { this._strElementListOne = value; }
        }

        public string[] ElementListTwo
        {
            get { return this._strElementListTwo; }
            set { this._strElementListTwo = value; }
        }

        public int CurrentElementOne
        {
            get { return this._intCurrentElementOne; }
            set { this._intCurrentElementOne = value; }
        }

        public int CurrentElementTwo
        {
            get { return this._intCurrentElementTwo; }
            set { this._intCurrentElementTwo = value; }
        }

        #region ICheckPage Member

        public override string ToString()
        {
            // Each list is written as "[a, b]": every element gets ", " after it, and the last two
            // characters are removed before the bracket closes, so ["Low", "High"] gives "[Low,
            // High]".
            string strListOne = "[";
            string strListTwo = "[";
            for (int intIndex = 0; intIndex < this._strElementListOne.Length; intIndex++)
            {
                strListOne += this._strElementListOne[intIndex] + ", ";
            }
            for (int intIndex = 0; intIndex < this._strElementListTwo.Length; intIndex++)
            {
                strListTwo += this._strElementListTwo[intIndex] + ", ";
            }
            strListOne = strListOne.Remove(strListOne.Length - 2, 2);
            strListOne += "]";
            strListTwo = strListTwo.Remove(strListTwo.Length - 2, 2);
            strListTwo += "]";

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
                "\nAssistance text:\t" + this._strAssistanceText +
                "\nElementlist 1:\t" + strListOne +
                "\nCurrent element 1:\t" + this._intCurrentElementOne.ToString() +
                "\nElementlist 2:\t" + strListTwo +
                "\nCurrent element 2:\t" + this._intCurrentElementTwo.ToString();
        }
        public override UserControl Control
        {
            get { return this._uscControl; }
        }

        public override byte[] getMBusData()
        {
            // Only the two indices are sent, each followed by ';', so indices 2 and 0 give "2;0;";
            // the element names are not included.
            return System.Text.Encoding.Default.GetBytes(this._intCurrentElementOne + ";" + this._intCurrentElementTwo + ";");
        }

        public override string getHeader(string strSeparator)
        {
            // Joins the two selected names with the given separator, so "Low" and "On" with " / "
            // give "Low / On".
            return this.ElementListOne[this.CurrentElementOne] + strSeparator + this.ElementListTwo[this.CurrentElementTwo];
        }
        #endregion

        #region IExtendedPage Member

        /// <summary>
        /// Both indices are clamped into their lists as in the constructor before anything is
        /// stored or sent.
        /// </summary>
        public void writeData(int intElementOne, int intElementTwo)
        {
            int intIndExOne = intElementOne;
            //check index range
            if (intIndExOne < 0)
            {
                intIndExOne = 0;
            }
            // A value of 9 with five elements becomes 4. Because of the >=, 4 itself also maps to
            // 4, so the result equals a plain upper clamp.
            if (intIndExOne >= this._strElementListOne.Length - 1)
            {
                intIndExOne = this._strElementListOne.Length - 1;
            }

            int intIndExTwo = intElementTwo;
            //check index range
            if (intIndExTwo < 0)
            {
                intIndExTwo = 0;
            }
            if (intIndExTwo >= this._strElementListTwo.Length - 1)
            {
                intIndExTwo = this._strElementListTwo.Length - 1;
            }

            // Stored before the write call because getMBusData builds its bytes from these fields.
            this._intCurrentElementOne = intIndExOne;
            this._intCurrentElementTwo = intIndExTwo;
            this.executeWritePage(this.ControlByte, this.Matrix, this.Channel, this.ReadRow, this.ReadColumn, this.WriteRow, this.WriteColumn, getMBusData());
        }

        public void dragAndDropPage(Int32 intMousePositionX, Int32 intMousePositionY)
        {
            // Passes the mouse position with matrix, channel, read row and read column to the base
            // class; write row and column are not passed.
            this.executeDragAndDropPage(intMousePositionX, intMousePositionY, this.Matrix, this.Channel, this.ReadRow, this.ReadColumn);
        }
        
        #endregion
    }
}
