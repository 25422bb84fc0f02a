using IxmeRen;
using VelnefenLibrary;
using Newtonsoft.Json;
using System;
using BRIBEVIO.Helper;

namespace VelnefenLibrary
{
    /// <summary>
    /// Thin subclass so callers in VelnefenLibrary can use the text page type without the base
    /// namespace; every constructor forwards unchanged to the base.
    /// </summary>
    public class TextPage : PageTypeDefinition.text_pagetyp
    {
        public TextPage() : base() { }
        public TextPage(byte row, byte column, string value, string identifier = "")
            : base(row, column, value, identifier)
        { }
        public TextPage(byte[] data) : base(data) { }
    }

    /// <summary>
    /// Unit list page wrapper; the byte[] constructor hands raw page data to the base for decoding.
    /// </summary>
    public class UnitListPage : PageTypeDefinition.unit_list_pagetyp
    {
        public UnitListPage() : base() { }
        public UnitListPage(byte row, byte column, int value, string unit, string identifier = "")
            : base(row, column, value, unit, identifier)
        { }
        public UnitListPage(byte[] data) : base(data) { }
    }

    /// <summary>
    /// Time page wrapper over the base time page type, with the same three constructor forms.
    /// </summary>
    public class TimePage : PageTypeDefinition.zeit_pagetyp
    {
        public TimePage() : base() { }
        public TimePage(byte row, byte column, DateTime value, string identifier = "")
            : base(row, column, value, identifier)
        { }
        public TimePage(byte[] data) : base(data) { }
    }
}
