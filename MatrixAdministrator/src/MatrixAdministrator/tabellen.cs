/*
 * Groups plain data holders: a text class with fixed defaults and a zero-initialised numeric
 * selector, a per-channel struct of an active flag and two strings, and a five-member module enum.
 */
namespace MatrixAdministrator
{
    public class TabellenText
    {
        public string klemmen;
        public string eingang;
        public string ausgang;
        public string pt100;
        public string bus;
        public string typ;
        public string FabNr;
        public uint sprache;

        public TabellenText()
        {
            klemmen = "xx-xx-xx";
            eingang = "input";
            ausgang = "output";
            pt100 = "sensor";
            bus = "bus";
            typ = "typ";
            FabNr = "xxxxxxx";
            sprache = 0;
        }
    }

    /// <summary>
    /// Kanal is a struct, so assigning it copies it, and editing the copy leaves the original
    /// unchanged.
    /// </summary>
    public struct Kanal                         //Dateistruktur für einen Kanal
    {
        public bool activ;
        public string klemmen;
        public string signal;
    }

    public enum ModulTyp
    {
        NotAvailable,
        Input,
        Output,
        Pt100,
        Bus
    }
}
