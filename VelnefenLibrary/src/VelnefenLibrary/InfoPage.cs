using PageTypeDefinition;

namespace VelnefenLibrary
{
  /// <summary>
  /// Greift auf einen Infopagetyp zu
  /// </summary>
  public class InfoPage : info_pagetyp
  {
    public InfoPage() : base() { }
    /// <summary>
    /// Builds the info page from raw bytes through the base type.
    /// </summary>
    public InfoPage(byte[] data) : base(data) { }
  }
}
