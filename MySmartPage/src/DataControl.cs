using System;
using System.Windows.Forms;

namespace MySmartPage
{
  #region DataControl
  /// <summary>
  /// Base class for all controls used in SmartCockpit
  /// </summary>
  public class DataControl : UserControl
  {
    #region PrepareWrite
    /// <summary>
    /// Delegate for the write event methode 
    /// </summary>
    public delegate void PrepareWriteHandler(ValidPage page);

    /// <summary>
    /// This method is called when the data of the user control have to be written to the 
    /// datalogger. 
    /// Must be initialized in the constructor of the derived user controle.
    /// </summary>
    public PrepareWriteHandler PrepareWrite;
    #endregion PrepareWrite
  }
  #endregion DataControl
}
