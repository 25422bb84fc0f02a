/*
 * Exposes the number page type through three constructors, each passing its arguments unchanged to
 * the base page type.
 */
namespace VelnefenLibrary
{
    public class NumberPage : PageTypeDefinition.nummer_pagetyp
    {
        public NumberPage()
        { }

        public NumberPage(byte row, byte column, int value, string identifier = "") : base(row, column, value, identifier)
        { }

        public NumberPage(byte[] data) : base(data)
        { }
    } // Class
} // Namespace
