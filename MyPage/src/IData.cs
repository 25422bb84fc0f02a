using System.Collections.Generic;
using System.Windows.Forms;

namespace IData
{
    /// <summary>
    /// A page of the matrix: its control, its telegram, its export header and the export visitor.
    /// </summary>
    public interface IPage
    {
        event DragAndDropPageHandler DragAndDropPage;
        event WritePageHandler WritePage;

        UserControl Control { get; }

        byte[] getMBusData();

        string getHeader(string strSeparator);

        void takeVisitor(IDataExport devDataExporter);
    }

    /// <summary>
    /// A page control: shows the page it is given.
    /// </summary>
    public interface IControl
    {
        IPage PageData { get; set; }
    }

    /// <summary>
    /// An export format: collects pages (visitor), groups them and saves them to a file.
    /// </summary>
    public interface IDataExport
    {
        string Name { get; }

        string[] FileEndings { get; }

        UserControl ConfiguratorControl { get; }

        void writeHeader(List<IPage> cmpHeaderData);

        void collectData(IPage cmpGetDataFromPage);

        void startNewGroup();

        void saveData(string strPathAndFileName);
    }

    public delegate void DragAndDropPageHandler(int intMousePositionX, int intMousePositionY, int intMatrix, int intChannel, int intRow, int intColumn);

    public delegate void WritePageHandler(int intControlByte, int intMatrix, int intChannel, int intReadRow, int intReadColumn, int intWriteRow, int intWriteColumn, byte[] btyMBusTelegram);

    public delegate void ControlSettingsOKHandler(object objSender);
}
