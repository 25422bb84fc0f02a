using PageTypeDefinition;

namespace VelnefenLibrary
{
  /// <summary>
  /// Greift auf einen Listenbehafteten Pagetyp zu
  /// </summary>
  public class ListPage : list_pagetyp
  {
    public ListPage() : base() { }
    /// <summary>
    /// Row and column place the page in the display; the identifier defaults to empty.
    /// </summary>
    public ListPage(byte row, byte column, int value, string identifier = "") : base(row, column, value, identifier) { }
    /// <summary>
    /// Builds the page from raw bytes through the base type.
    /// </summary>
    public ListPage(byte[] data) : base(data) { }
  }
}
