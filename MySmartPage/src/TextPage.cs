/*
 * Holds a text taken from piece 6 of the split record and shown by the bound TextPageControl. The
 * text is only displayed and exported, since getMBusData returns an empty string. At least seven
 * pieces are required, or the constructor throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class TextPage : ValidPage
    {
        public string strPreText;
        TextPageControl _tpcControl = new TextPageControl();
       

        public TextPage() : base()
        {
        }

        public TextPage(byte[] dataMBus) : base(dataMBus)
        {
            List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
            if (7 <= arrDataSeperated.Count)
            {
                strPreText = ASCIIEncoding.Default.GetString(arrDataSeperated[6]);
            }
            else
            {
                throw new Exception("TextPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
            }
            _tpcControl.PageData = this;
        }

        
        public override UserControl Control
        {
            get
            {
                return _tpcControl;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\nText:\t" +this.strPreText;
        }
        public override string ValueToString(char separator)
        {
            // Outer spaces are trimmed, and the separator is not used.
            return this.strPreText.TrimStart(' ').TrimEnd(' ');
        }
        public override string getMBusData()
        {
            return "";
        }
    }
}
