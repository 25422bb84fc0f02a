/*
 * Builds a date page from a received byte record and keeps its date in datDateTime. The
 * constructor fills that field, the bound DatePageControl shows it, and getMBusData writes it back
 * as day.month.two-digit-year text. The constructor splits the record with splitArray on byte 59
 * and reads the date from piece 6 and a flag from piece 7. checkDataCorectness is the write path:
 * it stores a new date and hands the page to executeWritePage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    [Serializable()]
    public class DatePage : ValidPage
    {
        public DateTime datDateTime;
        DatePageControl _dpcControl = new DatePageControl();
        public DatePage() : base()
        {
        }

        public DatePage(byte[] dataMBus) : base(dataMBus)
        {
            try
            {
                // Pieces 6 and 7 are read below, so at least eight pieces are required; with
                // fewer, the constructor throws.
                List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
                if (8 <= arrDataSeperated.Count)
                {
                    string[] strDate = ASCIIEncoding.Default.GetString(arrDataSeperated[6]).Split(".".ToCharArray());
                    if (strDate.Length >= 3)
                    {
                        string strMinus = ASCIIEncoding.Default.GetString(arrDataSeperated[7]);
                        // The second-to-last character of piece 7 picks the year rule. Anything
                        // but '-' takes the two-digit year from the record, so "15.03.24" gives 15
                        // March 2024.
                        if (strMinus.Substring(strMinus.Length - 2)[0] != '-')
                        {
                            datDateTime = new DateTime(int.Parse(strDate[2]) + 2000, int.Parse(strDate[1]), int.Parse(strDate[0]));
                        }
                        else
                        {
                            // With '-', the record's year is ignored and the next date on or after
                            // today is used. If today is 10 June 2024, "01.03" becomes 1 March
                            // 2024, which is past, so it moves to 1 March 2025.
                            datDateTime = new DateTime(DateTime.Today.Year, int.Parse(strDate[1]), int.Parse(strDate[0]));
                            if (datDateTime < DateTime.Today)
                            {
                                datDateTime = datDateTime.AddYears(1);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("DatePage: Datum hat falsches Vormat:\n" + strDate + "\n\n");
                    }


                }
                else
                {
                    throw new Exception("ValidPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
                }
            }
            catch (System.FormatException ex)
            {
                // Only a FormatException from int.Parse is wrapped together with the raw record.
                // Other exceptions, such as an invalid month passed to the DateTime constructor,
                // propagate as they are.
                throw new Exception("DatePage: Datum ist keine Zahl:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n", ex);
            }
            // The control is linked only after a successful parse; the parameterless constructor
            // leaves it unlinked.
            _dpcControl.PageData = this;
        }

        public override UserControl Control
        {
            get
            {
                return _dpcControl;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\nDate:\t" + datDateTime.ToString("dd.MM.yyyy");
        }

        public override string ValueToString(char separator)
        {
            return datDateTime.ToString("dd.MM.yyyy");
        }

        public override string getMBusData()
        {
            string strDay = datDateTime.ToString("dd");
            string strMonth = datDateTime.ToString("MM");
            string strYear = datDateTime.ToString("yy");
            if (strDay.Length < 2)
            {
                strDay = strDay.Insert(0, "0");
            }
            if (strMonth.Length < 2)
            {
                strMonth = strMonth.Insert(0, "0");
            }
            // Produces text such as "05.03.24;". The year keeps only its last two digits, which
            // matches the +2000 added when parsing.
            return strDay + "." + strMonth + "." + strYear + ";";
        }
        public DateTime checkDataCorectness(DateTime datData)
        {
            // The date is stored without any check and returned unchanged.
            datDateTime = datData;
            executeWritePage(this);
            return datData;
        }

    }
}
