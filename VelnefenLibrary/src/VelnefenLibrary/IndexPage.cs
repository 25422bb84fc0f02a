using PageTypeDefinition;

namespace VelnefenLibrary
{
  /// <summary>
  /// Greift auf einen Indexbehafteten Pagetyp zu
  /// </summary>
  public class IndexPage : index_pagetyp
  {
    public IndexPage() : base() { }
    /// <summary>
    /// Row and column place the page in the display; the identifier defaults to empty.
    /// </summary>
    public IndexPage(byte row, byte column, int value, string identifier = "") : base(row, column, value, identifier) { }
    /// <summary>
    /// Builds the page from raw bytes through the base type.
    /// </summary>
    public IndexPage(byte[] data) : base(data) { }
  }
}
