using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;


using GalvoRix;

namespace MyPage
{
    /// <summary>
    /// Represents all data, needed for a link page.
    /// </summary>
    [Serializable]
    public class LinkPage : ValidPage
    {
        #region Attributes

        private string[] _strElements; // Link page aray.

        private LinkPageControl _uscControl = new LinkPageControl();

        #endregion
        
        #region Constructors

        /// <summary>
        /// Public default constructor.
        /// </summary>
        public LinkPage()
        {
        }

        /// <summary>
        /// Public constructor that sets all unchanging attributes of MyPage.
        /// </summary>
        /// <param name="btyAnswer">Answer of the physical layer as an byte array.</param>
        public LinkPage(byte[] btyAnswer)
            : base(btyAnswer)
        {
            // Field 13 of the answer holds the link list, whose entries are in turn separated by
            // byte 162.
            List<byte[]> lstSplittedAnswer = this.splitArray(btyAnswer, 59);    // The header is seperated by byte 59.
            // Fewer than 14 fields means the link list is absent, so construction fails rather
            // than leaving the elements null.
            if (lstSplittedAnswer.Count >= 14)
                this._strElements = this.getStringElements(this.splitArray(lstSplittedAnswer[13], 162));
            else
                throw new Exception(this.GetType().ToString() + ": " + GalvoRix.ResourceFormatter.CreateInstance().getString("errorparameter"));

            // Linked only after the elements are decoded, so the control never sees a half-built
            // page.
            _uscControl.PageData = this;
        }
        #endregion
        
        #region Accessors

        /// <summary>
        /// Gets/sets all elements of this page.
        /// </summary>
        public string[] Elements
        {
            get { return _strElements; }
            set { _strElements = value; }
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
            // Removes the trailing ", "; with no elements it would also remove the opening
            // bracket's space budget and throw, since the string is only "[".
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
                "\nLinklist:\t" + strData;
        }

        /// <summary>
        /// Interface.
        /// </summary>
        public override byte[] getMBusData()
        {
            List<byte> data = new List<byte>(100);
            foreach (string strCoordinates in _strElements)
            {
                // Each link is sent as exactly 8 characters: short entries are padded with '0' and
                // then cut, e.g. "12AB" becomes "12AB0000", and longer ones are truncated, e.g.
                // "123456789" becomes "12345678".
                if (strCoordinates.Length < 8)
                    data.AddRange(Encoding.Default.GetBytes((strCoordinates + "00000000").Substring(0, 8)));
                if (strCoordinates.Length >= 8) 
                    data.AddRange(Encoding.Default.GetBytes(strCoordinates.Substring(0, 8)));
                data.Add(162);
            }
            // Entries are joined by 162 and the list is closed with 59, matching the separators
            // used when decoding; an empty list makes this removal throw.
            data.RemoveAt(data.Count - 1);                      // Delete the last unescessary 162.
            data.Add(59);

            return data.ToArray();
        }

        /// <summary>
        /// Returns the header string of this page.
        /// </summary>
        /// <returns>The header string of this page.</returns>
        public override string getHeader(string strSeparator)
        {
            // Link pages contribute no header text.
            return "";
        }

        /// <summary>
        /// Interface.
        /// </summary>
        public void writeData(int intElement, string strText)
        {
            if ((intElement >= 0) && (intElement < _strElements.Length))
            {
                for (int iCounter = 0; iCounter < strText.Length; iCounter++)
                {
                    // Only hex digits are kept, so "1g2-A" is stored as "12A"; Char.IsNumber also
                    // accepts non-ASCII digits.
                    if (!((Char.IsNumber(strText[iCounter])) || (strText[iCounter] >= 'a' && strText[iCounter] <= 'f') || (strText[iCounter] >= 'A' && strText[iCounter] <= 'F')))
                    {
                        strText = strText.Remove(iCounter, 1);
                        // Steps back so the character shifted into the removed position is checked
                        // too.
                        iCounter--;
                    }
                }

                this._strElements[intElement] = strText;
                // The whole link list is re-encoded and written, not just the changed entry.
                executeWritePage(ControlByte, Matrix, Channel, ReadRow, ReadColumn, WriteRow, WriteColumn, getMBusData());
            }
        }

        /// <summary>
        /// Gets the coordinates of a specified link page element.
        /// </summary>
        /// <param name="intElement">The index of the element.</param>
        /// <returns>The coordinates.</returns>
        public string getLinkPageCoordinates(int intElement)
        {
            // Out-of-range indexes yield an empty string instead of throwing.
            if (intElement < 0 || intElement >= this._strElements.Length)
                return "";
            else
                return this._strElements[intElement];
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
