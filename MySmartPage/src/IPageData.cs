using System;
using System.Windows.Forms;

namespace IPageData
{
    /// <summary>
    /// Reports a page whose value was changed and has to be written.
    /// </summary>
    public delegate void PageEventHandler(IPage page);

    /// <summary>
    /// A page of the meter matrix as read from the M-Bus.
    /// </summary>
    public interface IPage
    {
        event PageEventHandler writePage;
        int Row { get; }
        int Column { get; }
        UserControl Control { get; }
        string getMBusData();
        void takeVisitor(IDataExport devDataExporter);
    }

    /// <summary>
    /// Visitor that collects the data of the pages for an export.
    /// </summary>
    public interface IDataExport
    {
        void collectData(IPage page);
    }
}
