using BaseLibrary;
using System;

namespace VelnefenLibrary
{
  /// <summary>
  /// Beschreibt die Daten einer Velnefen-ST-Komponente für WMBus
  /// </summary>
  public class WMBusInfo
  {
    /// <summary>
    /// Key for Decryption
    /// </summary>
    public BaseLibrary.Byte[] Key = null;

    /// <summary>
    /// Stays null until assigned, like the key and vector.
    /// </summary>
    public BaseLibrary.Byte[] Salt = null;

    /// <summary>
    /// Additional data for decryption
    /// </summary>
    public BaseLibrary.Byte[] InitialVector = null;
  }
}
