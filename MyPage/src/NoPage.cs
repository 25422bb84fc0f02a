using System;
using System.Windows.Forms;

namespace MyPage
{
    /// <summary>
    /// Placeholder for page data that has no usable type; it offers no bus data and no header.
    /// </summary>
    public class NoPage : IData.IPage
    {
        /// <summary>
        /// Exception
        /// </summary>
        private Exception _excException;

        /// <summary>
        /// Representation
        /// </summary>
        private NoPageControl _uscControl = new NoPageControl();

        /// <summary>
        /// Constructor
        /// </summary>
        public NoPage()
        {
            // The control gets a back-reference so it can show this page, including any stored
            // Exception.
            _uscControl.PageData = this;
        }

        /// <summary>
        /// Event to signal a warning for the drag and drop of a page
        /// </summary>
        public event IData.DragAndDropPageHandler DragAndDropPage;
        /// <summary>
        /// Event to signal a warning for the write of a page
        /// </summary>
        public event IData.WritePageHandler WritePage;

        /// <summary>
        /// Exception
        /// </summary>
        public Exception Exception
        {
            get { return _excException; }
            // The control shows the error once it is set (it is set after the constructor).
            set { _excException = value; _uscControl.PageData = this; }
        }

        /// <summary>
        /// To string
        /// </summary>
        /// <returns>Description of the invalid page</returns>
        public override string ToString()
        {
            return "Not a valide page";
        }

        /// <summary>
        /// Drag And Drop Page to another position
        /// </summary>
        /// <param name="intMousePositionX">X value of mouse position</param>
        /// <param name="intMousePositionY">Y value of mouse position</param>
        public void dragAndDropPage(int intMousePositionX, int intMousePositionY)
        {
            // Throws NullReferenceException if nothing has subscribed. The fixed coordinates 0,
            // 255, 255, 255 are passed in place of matrix, channel, row and column.
            DragAndDropPage(intMousePositionX, intMousePositionY, 0, 255, 255, 255);
        }

        /// <summary>
        /// get GUI representation
        /// </summary>
        public UserControl Control
        {
            get { return _uscControl; }
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public byte[] getMBusData() { return null; }

        /// <summary>
        /// Not implemented
        /// </summary>
        public string getHeader(string strSeparator) { return ""; }

        /// <summary>
        /// Collects the page data
        /// </summary>
        /// <param name="devDataExporter">Exporter</param>
        public void takeVisitor(IData.IDataExport devDataExporter)
        {
            // The cast selects the IPage overload of collectData.
            devDataExporter.collectData((IData.IPage)this);
        }
    }
}
