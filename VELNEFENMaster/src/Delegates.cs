namespace VELNEFENMaster
{
    /// <summary>
    /// The main screen reports an error of the link page (error number, description).
    /// </summary>
    public delegate void LinkPageErrorHandler(int intErrorNumber, string strErrorDescription);

    /// <summary>
    /// The main screen is closing.
    /// </summary>
    public delegate void MainScreenClosingHandle();
}
