/*
 * Holds a choice from a list of texts: piece 6 of the split record is divided into the element
 * texts, and piece 7 gives the selected index. Both the constructor and checkDataCorectness keep
 * the index within the list. checkDataCorectness also stores the choice and hands the page to
 * executeWritePage, and the bound ListPageControl shows the page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class ListPage : ValidPage
    {
        public string[] strElements;
        public int intCurrentElement;
        ListPageControl _lpcControl = new ListPageControl();


        public ListPage() : base()
        {
        }

        public ListPage(byte[] dataMBus)
            : base(dataMBus)
        {
            List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
            if (8 <= arrDataSeperated.Count)
            {
                // Piece 6 is divided on byte 162 into the element texts.
                strElements = splitStrings(arrDataSeperated[6], 162);
                intCurrentElement = int.Parse(ASCIIEncoding.Default.GetString(arrDataSeperated[7]));
                // Clamps the index to the range 0 to Length-1. Because the upper clamp runs last,
                // an empty list leaves the index at -1.
                if (intCurrentElement < 0)
                {
                    intCurrentElement = 0;
                }
                if (intCurrentElement > strElements.Length-1)
                {
                    intCurrentElement = strElements.Length-1;
                }
            }
            else
            {
                throw new Exception("ValidPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
            }
            _lpcControl.PageData = this;
        }
        public override UserControl Control
        {
            get
            {
                return _lpcControl;
            }
        }
        public override string ToString()
        {
            string strElementliste = "[";
            for (int i = 0; i < strElements.Length; i++)
            {
                strElementliste += strElements[i] + ", ";
            }
            strElementliste = strElementliste.Remove(strElementliste.Length - 2, 2);
            strElementliste += "]";
            return base.ToString() + "\nElementlist:\t" + strElementliste + "\nCurrent element:\t" + intCurrentElement.ToString();
        }
        public override string ValueToString(char separator)
        {
            return intCurrentElement.ToString().TrimStart(' ').TrimEnd(' ');
        }
        public override string getMBusData()
        {
            // The index is sent back, not the element text.
            return intCurrentElement.ToString() + ";";
        }

        public int checkDataCorectness(int intElement)
        {
            // With five elements, 7 becomes 4 and -3 becomes 0; the clamped index is both stored
            // and returned.
            if (intElement < 0)
            {
                intElement = 0;
            }
            if (intElement > strElements.Length - 1)
            {
                intElement = strElements.Length - 1;
            }
            intCurrentElement = intElement;
            executeWritePage(this);
            return intElement;
        }

    }
}
