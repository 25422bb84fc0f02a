/*
 * Stands in for a record that is not a valid page. It implements IPage directly, reports row and
 * column -1 and sends nothing back. Its NoPageControl is bound as soon as it is created.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
    public class NoPage : IPageData.IPage
    {
        /// <summary>
        /// The factory sets this for an unknown type byte; otherwise it stays null.
        /// </summary>
        public Exception excException;

        public event IPageData.PageEventHandler writePage;

        public int Row
        {
            get
            {
                return -1;
            }
        }
        public int Column
        {
            get
            {
                return -1;
            }
        }
        NoPageControl _npcControl = new NoPageControl();
        public NoPage()
            : base()
        {
            _npcControl.PageData = this;
        }

        public UserControl Control
        {
            get
            {
                return _npcControl;
            }
        }

        public override string ToString()
        {
            return "Not a valide page";
        }


        public string getMBusData()
        {
            return "";
        }


        /// <summary>
        /// Lets an exporter handle this page by calling its collectData with the page.
        /// </summary>
        public void takeVisitor(IPageData.IDataExport devDataExporter)
        {
            devDataExporter.collectData(this);
        }

    }
}
