using PageTypeDefinition;

namespace VelnefenLibrary
{
  /// <summary>
  /// Greift auf einen Layerbehafteten Pagetyp zu
  /// </summary>
  public class LayerPage : layer_pagetyp
  {
    public LayerPage() : base() { }
    /// <summary>
    /// Row and column place the page in the display; the identifier defaults to empty.
    /// </summary>
    public LayerPage(byte row, byte column, int value, string identifier = "") : base(row, column, value, identifier) { }
    /// <summary>
    /// Builds the page from raw bytes through the base type.
    /// </summary>
    public LayerPage(byte[] data) : base(data) { }
  }
}
