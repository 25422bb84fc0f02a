using System;
using System.Windows.Forms;


using GalvoRix;

namespace MyPage
{
    /// <summary>
    /// Represents all data, needed for an info page.
    /// </summary>
    [Serializable]
    public class InfoPage : ValidPage
    {
        private InfoPageControl _uscControl = new InfoPageControl();

        /// <summary>
        /// Public default constructor.
        /// </summary>
        public InfoPage()
        {
        }

        /// <summary>
        /// Public constructor that sets all unchanging attributes of MyPage.
        /// </summary>
        /// <param name="btyAnswer">Answer of the physical layer as a byte array.</param>
        public InfoPage(byte[] btyAnswer)
            : base(btyAnswer)
        {
            // The control keeps a reference back to this page so it can show the decoded values;
            // the default constructor never sets it.
            _uscControl.PageData = this;
        }

        #region Accessors

        /// <summary>
        /// Gets the user control.
        /// </summary>
        public override UserControl Control
        {
            get { return _uscControl; }
        }

        #endregion

        /// <summary>
        /// Interface.
        /// </summary>
        public override byte[] getMBusData()
        {
            // An info page has nothing to write back, so no payload is produced.
            return null;
        }

        /// <summary>
        /// Returns the header string of this page.
        /// </summary>
        /// <returns>The header string of this page.</returns>
        public override string getHeader(string strSeparator)
        {
            // The header is the identifier alone; the separator is not used.
            return Identifier;
        }

        /// <summary>
        /// Interface.
        /// </summary>
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            // Only the read coordinates identify the page being dragged.
            executeDragAndDropPage(intMousePositionX, intMousePositionY, Matrix, Channel, ReadRow, ReadColumn);
        }
    }
}
