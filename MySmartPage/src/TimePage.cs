/*
 * Turns a raw M-Bus record into a time-of-day page: the constructor splits the bytes at value 59,
 * reads field 6 as hours and minutes on today's date, and only then hands itself to its control.
 * Edits come back through checkDataCorectness, which stores the time and raises the write event,
 * and getMBusData serializes it again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace MySmartPage
{
    /// <summary>
    /// Time page; field 6 holds "HH:mm", and the date part is set to today.
    /// </summary>
    [Serializable()]
    public class TimePage : ValidPage
    {
        public DateTime datDateTime;
        TimePageControl _tpcControl = new TimePageControl();


        /// <summary>
        /// Leaves datDateTime at default(DateTime), which shows as "00:00".
        /// </summary>
        public TimePage()
            : base()
        {
        }

        public TimePage(byte[] dataMBus)
            : base(dataMBus)
        {
            try
            {
                List<byte[]> arrDataSeperated = this.splitArray(dataMBus, 59);
                // At least 8 fields are needed so that index 6 exists; field 7 is never read.
                if (8 <= arrDataSeperated.Count)
                {
                    // Parts after the second are ignored, so "12:30:45" becomes 12:30.
                    string[] strTime = ASCIIEncoding.Default.GetString(arrDataSeperated[6]).Split(":".ToCharArray());
                    if (strTime.Length >= 2)
                    {
                        // Seconds are always 0. An hour above 23 throws
                        // ArgumentOutOfRangeException, which is not caught here.
                        datDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(strTime[0]), int.Parse(strTime[1]), 0);
                    }
                    else
                    {
                        throw new Exception("TimePage: Datum Zeittrennung ist falsch:\n" + strTime + "\n\n");
                    }


                }
                else
                {
                    throw new Exception("ValidPage: Zu wenige Parameter:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n");
                }
            }
            catch (System.FormatException ex)
            {
                // int.Parse failures are wrapped with the raw record text, and the FormatException
                // is kept as the inner exception.
                throw new Exception("TimePage: Zeit ist keine Zahl:\n" + ASCIIEncoding.Default.GetString(dataMBus) + "\n\n", ex);
            }
            // A record that throws above never reaches this line.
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
            return base.ToString() + "\nTime:\t" + datDateTime.ToString("HH:mm");
        }
        public override string ValueToString(char separator)
        {
            // The separator is ignored; the output is always the 24-hour "HH:mm" form.
            return datDateTime.ToString("HH:mm");
        }
        public override string getMBusData()
        {

            string strHour = datDateTime.ToString("HH");
            string strMinute = datDateTime.ToString("mm");
            if (strHour.Length < 2)
            {
                strHour = strHour.Insert(0, "0");
            }
            if (strMinute.Length < 2)
            {
                strMinute = strMinute.Insert(0, "0");
            }
            // Writes back as "HH:mm;", for example "07:05;".
            return strHour + ":" + strMinute + ";";
        }
        /// <summary>
        /// Stores the edit without any range check and raises the write event.
        /// </summary>
        public DateTime checkDataCorectness(DateTime datData)
        {
            datDateTime = datData;
            executeWritePage(this);
            return datData;
        }

    }
}
