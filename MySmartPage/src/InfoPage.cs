/*
 * Shows a page that carries no value of its own. Only the base constructor handles the record, the
 * bound InfoPageControl displays it, and the exported value is the page's Identifier.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class InfoPage : ValidPage
    {
        InfoPageControl _ipcControl = new InfoPageControl();


        public InfoPage() : base()
        {

        }

        public InfoPage(byte[] dataMBus) : base(dataMBus)
        {
            _ipcControl.PageData = this;
        }
        public override UserControl Control
        {
            get
            {
                return _ipcControl;
            }
        }
        public override string getMBusData()
        {
            // Returning an empty string leaves nothing to write back for this page.
            return "";
        }

        public override string ValueToString(char separator)
        {
            return this.Identifier;
        }

    }
}
