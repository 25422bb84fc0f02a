namespace GUIControls
{
    /// <summary>
    /// A row of the active matrix was chosen (row number, its description).
    /// </summary>
    public delegate void RowChangedHandle(int intRowNumber, string strDescription);

    /// <summary>
    /// A matrix was chosen (matrix number counted from 1, its name).
    /// </summary>
    public delegate void MatrixChangedHandle(int intMatrixNumber, string strMatrixName);

    /// <summary>
    /// A page asks to be written (same arguments as IData.WritePageHandler).
    /// </summary>
    public delegate void PageWriteHandle(int intControlByte, int intMatrix, int intChannel, int intReadRow, int intReadColumn, int intWriteRow, int intWriteColumn, byte[] btyMBusTelegram);

    /// <summary>
    /// Another channel of the row was chosen.
    /// </summary>
    public delegate void ChannelChangedHandle(int intChannel);

    /// <summary>
    /// A page macro file was chosen in the file explorer.
    /// </summary>
    public delegate void AddPageMacroFileHandle(string strFilePath);
}
