using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;


using GalvoRix;

namespace MyPage
{
    /// <summary>
    /// Represents all data, needed for a list page.
    /// </summary>
    [Serializable]
    public class ListPage : ValidPage
    {
        #region Attributes

        private string _strAssistanceText;  // This text is allways diplayed at the top of the page (e.g. to tell the user what the choice of the parameter is needed for).
        private string[] _strElements;      // The elements that can be selected.
        private int _intCurrentElement;     // The current selected element.

        private ListPageControl _uscControl = new ListPageControl();

        #endregion

        #region Constructors

        /// <summary>
        /// Public default constructor.
        /// </summary>
        public ListPage()
        {
        }

        /// <summary>
        /// Public constructor that sets all unchanging attributes of MyPage.
        /// </summary>
        /// <param name="btyAnswer">Answer of the physical layer as an byte array.</param>
        public ListPage(byte[] btyAnswer) 
            : base(btyAnswer)
        {
            // Fields 13 to 15 after the 59-separated header hold the assistance text, the
            // 162-separated choices and the selected index.
            List<byte[]> lstSplittedAnswer = this.splitArray(btyAnswer, 59);    // The header is seperated by byte 59.
            if (lstSplittedAnswer.Count >= 16)
            {
                this._strAssistanceText = Encoding.Default.GetString(lstSplittedAnswer[13]);                                   // The assistence text.
                this._strElements = this.getStringElements(this.splitArray(lstSplittedAnswer[14], 162));                       // The elements.
                // Throws if the index field is not an integer in text form.
                this._intCurrentElement = Int32.Parse(Encoding.Default.GetString(lstSplittedAnswer[15]));                      // The current element.
                if (this._intCurrentElement < 0) this._intCurrentElement = 0;                                               // Prevent mistakes.
                // Clamps the index into 0..Length-1, e.g. 7 with 3 elements becomes 2; with no
                // elements it ends at -1.
                if (this._intCurrentElement > this._strElements.Length - 1) this._intCurrentElement = this._strElements.Length - 1;
            }
            else
                throw new Exception(this.GetType().ToString() + ": " + GalvoRix.ResourceFormatter.CreateInstance().getString("errorparameter"));

            // The control is linked only after all list fields are set.
            _uscControl.PageData = this;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets/sets the assitince text of this page.
        /// </summary>
        public string AssistanceText
        {
            get { return _strAssistanceText; }
            set { _strAssistanceText = value; }
        }

        /// <summary>
        /// Gets/sets all elements of this page.
        /// </summary>
        public string[] Elements
        {
            get { return _strElements; }
            set { _strElements = value; }
        }

        /// <summary>
        /// Gets/sets the current element of this page.
        /// </summary>
        public int CurrentElement
        {
            get { return _intCurrentElement; }
            // Unlike writeData, this setter does not clamp, so getHeader may index out of range.
            set { _intCurrentElement = value; }
        }

        /// <summary>
        /// Gets the user control.
        /// </summary>
        public override UserControl Control
        {
            get { return _uscControl; }
        }

        #endregion

        /// <summary>
        /// Gets a string with all attributes of this page, seperated by a newline.
        /// </summary>
        /// <returns>A string with all attributes of this page, seperated by a newline.</returns>
        public override string ToString()
        {
            string strData = "[";
            for (int i = 0; i < _strElements.Length; i++)    strData += _strElements[i] + ", ";
            strData = strData.Remove(strData.Length - 2, 2);
            strData += "]";

            return "Page type:\t" + PageType.ToString() + 
                "\nChange loclevel:\t" + Loclevel.ToString() + 
                "\nCurrent loclevel:\t" + CurrentLoclevel.ToString() + 
                "\nFlow active:\t" + FlowActive.ToString() + 
                "\nMatrix:\t" + Matrix.ToString() + 
                "\nChannel:\t" + Channel.ToString() + 
                "\nRead row:\t" + ReadRow.ToString() + 
                "\nRead column:\t" + ReadColumn.ToString() + 
                "\nWrite row:\t" + WriteRow.ToString() + 
                "\nWrite column:\t" + WriteColumn.ToString() + 
                "\nNumber of channels:\t" + NumberOfChannels.ToString() + 
                "\nControl byte:\t" + ControlByte.ToString() + 
                "\nIdentifier:\t" + Identifier + 
                "\nAssistance text:\t" + this._strAssistanceText + 
                "\nElementlist:\t" + strData + 
                "\nCurrent element:\t" + _intCurrentElement.ToString();
        }

        /// <summary>
        /// Interface.
        /// </summary>
        public override byte[] getMBusData()
        {
            // Only the selected index is written, as text closed by 59, e.g. index 2 gives "2;".
            return Encoding.Default.GetBytes(this._intCurrentElement.ToString() + ";");
        }

        /// <summary>
        /// Returns the header string of this page.
        /// </summary>
        /// <returns>The header string of this page.</returns>
        public override string getHeader(string strSeparator)
        {
            // The header is the text of the currently selected choice.
            return this.Elements[this.CurrentElement];
        }

        /// <summary>
        /// Interface.
        /// </summary>
        public void writeData(int intElement)
        {
            if (intElement < 0) intElement = 0;
            // Out-of-range selections are clamped the same way as when decoding before being
            // written to the device.
            if (intElement > this._strElements.Length - 1) intElement = this._strElements.Length - 1;

            this._intCurrentElement = intElement;
            executeWritePage(ControlByte, Matrix, Channel, ReadRow, ReadColumn, WriteRow, WriteColumn, getMBusData());
        }

        /// <summary>
        /// Interface.
        /// </summary>
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            executeDragAndDropPage(intMousePositionX, intMousePositionY, Matrix, Channel, ReadRow, ReadColumn);
        }
    }
}
