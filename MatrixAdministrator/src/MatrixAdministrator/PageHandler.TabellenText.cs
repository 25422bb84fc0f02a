using System.Globalization;

namespace MatrixAdministrator
{
    public partial class PageHandler
    {
        /// <summary>
        /// Fills the texts of the connection diagram: the board name from the system row
        /// (matrix 0, channel 0, row 11, column 1), the serial number from the secondary address,
        /// and the column titles in the user's language (0=DE 1=GB 2=FR, as GetKlemmenTxt reads it).
        /// </summary>
        internal void GetTabellenText(ref TabellenText text)
        {
            string[] strKlemmen = { "Klemmen", "Terminals", "Bornes" };
            string[] strEingang = { "Eingang", "Input", "Entree" };
            string[] strAusgang = { "Ausgang", "Output", "Sortie" };
            string[] strSensor = { "Fuehler", "Sensor", "Sonde" };
            string[] strBus = { "Bus", "Bus", "Bus" };

            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "de": text.sprache = 0; break;
                case "fr": text.sprache = 2; break;
                default: text.sprache = 1; break;
            }
            text.klemmen = strKlemmen[text.sprache];
            text.eingang = strEingang[text.sprache];
            text.ausgang = strAusgang[text.sprache];
            text.pt100 = strSensor[text.sprache];
            text.bus = strBus[text.sprache];

            string strTyp = this.loadPage(LINKPAGEMATRIX, LINKPAGECHANNEL, SYSTEMROW, 1).getHeader(" ").Trim();
            if (strTyp != "")
            {
                text.typ = strTyp;
            }
            text.FabNr = _intSecondaryAddress.ToString();
        }
    }
}
