using System;

namespace VelnefenLibrary
{
  /// <summary>
  /// Bestimmt den Zelltyp der Anzeige.
  /// </summary>
  public class CellInfo
  {
    public EnumCellInfo Type;
    public byte Row;
    public byte Column;
    public byte TypeId;
    /// <summary>
    /// Only the type is set; row, column and type id stay zero until assigned.
    /// </summary>
    public CellInfo(EnumCellInfo cellType)
    {
      Type = cellType;
    }
  }
}
