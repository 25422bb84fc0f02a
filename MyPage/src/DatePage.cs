/*
 * Represents a page holding one date and time value. The byte-array constructor splits the answer
 * at byte 59, takes field 13 as assistance text and parses field 14 into a DateTime, then gives
 * itself to a DatePageControl as its data. getMBusData turns the stored value back into a
 * "dd.MM.yy HH:mm;" string. writeData stores a new value before sending that string through the
 * base class's executeWritePage. The parameterless constructor only creates the control, leaving
 * both fields at their defaults.
 */
using System;
using System.Windows.Forms;

namespace MyPage
{
    [Serializable()]
    public class DatePage : ValidPage
    {
        /// <summary>
        /// Free text taken from field 13 of the answer and shown in ToString.
        /// </summary>
        private string _strAssistanceText;
        /// <summary>
        /// Value parsed from field 14; it stays DateTime.MinValue when a FormatException stops
        /// parsing or when the parameterless constructor is used.
        /// </summary>
        private DateTime _datDateAndTime;
        /// <summary>
        /// Editor control; the byte-array constructor sets its PageData to this page once parsing
        /// ends.
        /// </summary>
        private DatePageControl _uscControl;
        public DatePage()
        {
            this._uscControl = new DatePageControl();
        }

        /// <summary>
        /// The base constructor runs first with the same bytes. Fewer than 15 fields raise an
        /// Exception with the "errorparameter" resource text, and it escapes because only
        /// FormatException is caught below.
        /// </summary>
        public DatePage(byte[] btyAnswer) : base(btyAnswer)
        {
            this._uscControl = new DatePageControl();
            try
            {
                System.Collections.Generic.List<byte[]> lstTempParameterList = this.splitArray(btyAnswer, 59);
                if (lstTempParameterList.Count >= 15)
                {
                    this._strAssistanceText = System.Text.Encoding.Default.GetString(lstTempParameterList[13]);
                    // Field 14 is split at spaces into a date part and, when present, a time part.
                    string[] strDate = System.Text.Encoding.Default.GetString(lstTempParameterList[14]).Split(" ".ToCharArray());
                    if (strDate.Length >= 1)
                    {
                        string[] strDay = strDate[0].Split(".".ToCharArray());
                        //date and time
                        if (lstTempParameterList[14][lstTempParameterList[14].Length - 1] != '-')
                        {
                            // A field whose last byte is not '-' carries a time, and the two-digit
                            // year gets 2000 added, so "05.03.24 14:30" becomes 5 March 2024 at
                            // 14:30 with seconds at zero.
                            string[] strTime = strDate[1].Split(":".ToCharArray());
                            this._datDateAndTime = new DateTime(Int32.Parse(strDay[2]) + 2000, Int32.Parse(strDay[1]), Int32.Parse(strDay[0]), Int32.Parse(strTime[0]), Int32.Parse(strTime[1]), 0);
                        }
                        //date only
                        else
                        {
                            // A field ending in '-' holds only day and month, so the current year
                            // is used and the time is midnight.
                            this._datDateAndTime = new DateTime(DateTime.Today.Year, Int32.Parse(strDay[1]), Int32.Parse(strDay[0]));
                            // Dates already past are moved to next year: on 10 June a parsed 1
                            // March becomes 1 March of the following year, while 10 June itself
                            // stays, since it is not less than Today.
                            if (this._datDateAndTime < DateTime.Today)
                            {
                                this._datDateAndTime = this._datDateAndTime.AddYears(1);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(this.GetType().ToString() + ": " + GalvoRix.ResourceFormatter.CreateInstance().getString("errordatetime") + ":\n" + strDate + "\n\n");
                    }
                }
                else
                {
                    throw new Exception(this.GetType().ToString() + ": " + GalvoRix.ResourceFormatter.CreateInstance().getString("errorparameter"));
                }
            }
            catch (FormatException)
            {
            }
            // A FormatException from Int32.Parse is swallowed, leaving the date at its default,
            // and the control is still given this page.
            this._uscControl.PageData = this;
        }

        public string AssistanceText
        {
            get { return this._strAssistanceText; }
            set { this._strAssistanceText = value; }
        }

        public DateTime DateAndTime
        {
            get { return this._datDateAndTime; }
            set { this._datDateAndTime = value; }
        }

        #region ICheckPage Member

        public override string ToString()
        {
            return "Page type:\t" + this.PageType.ToString() +
                "\nChange loclevel:\t" + this.Loclevel.ToString() +
                "\nCurrent loclevel:\t" + this.CurrentLoclevel.ToString() +
                "\nFlow active:\t" + this.FlowActive.ToString() +
                "\nMatrix:\t" + this.Matrix.ToString() +
                "\nChannel:\t" + this.Channel.ToString() +
                "\nRead row:\t" + this.ReadRow.ToString() +
                "\nRead column:\t" + this.ReadColumn.ToString() +
                "\nWrite row:\t" + this.WriteRow.ToString() +
                "\nWrite column:\t" + this.WriteColumn.ToString() +
                "\nNumber of channels:\t" + this.NumberOfChannels.ToString() +
                "\nControl byte:\t" + this.ControlByte.ToString() +
                "\nIdentifier:\t" + this.Identifier +
                "\nAssistance text:\t" + this._strAssistanceText +
                "\nDate:\t" + this._datDateAndTime.ToShortDateString();
        }
        public override UserControl Control
        {
            get { return this._uscControl; }
        }

        public override byte[] getMBusData()
        {
            // The value is written in the day.month.year hour:minute order the constructor parses,
            // so 5 March 2024 14:30 gives "05.03.24 14:30;". Only two year digits are kept,
            // matching the 2000 the constructor adds back.
            string strDay = this._datDateAndTime.ToString("dd");
            string strMonth = this._datDateAndTime.ToString("MM");
            string strYear = this._datDateAndTime.ToString("yy");
            string strHour = this._datDateAndTime.ToString("HH");
            string strMin = this._datDateAndTime.ToString("mm");

            if (strDay.Length < 2)
            {
                strDay = strDay.Insert(0, "0");
            }
            if (strMonth.Length < 2)
            {
                strMonth = strMonth.Insert(0, "0");
            }
            if (strHour.Length < 2)
            {
                strHour = strHour.Insert(0, "0");
            }
            if (strMin.Length < 2)
            {
                strMin = strMin.Insert(0, "0");
            }
            // Encoded with Encoding.Default, the same encoding the constructor decodes with.
            return System.Text.Encoding.Default.GetBytes(strDay + "." + strMonth + "." + strYear + " " + strHour + ":" + strMin + ";");
        }

        public override string getHeader(string strSeparator)
        {
            // The separator is ignored; the header is the date alone in the current culture's
            // short date format, without the time.
            return this.DateAndTime.ToShortDateString();
        }
     
        #endregion

        #region IExtendedPage Member

        /// <summary>
        /// The field is set before getMBusData is called because the bytes sent are built from it.
        /// The base class's addressing properties select where they are written.
        /// </summary>
        public void writeData(DateTime datData)
        {
            this._datDateAndTime = datData;
            this.executeWritePage(this.ControlByte, this.Matrix, this.Channel, this.ReadRow, this.ReadColumn, this.WriteRow, this.WriteColumn, getMBusData());
        }

        /// <summary>
        /// Passes the mouse position with matrix, channel, read row and read column to the base
        /// class; write row and column are not passed.
        /// </summary>
        public void dragAndDropPage(Int32 intMousePositionX, Int32 intMousePositionY)
        {
            this.executeDragAndDropPage(intMousePositionX, intMousePositionY, this.Matrix, this.Channel, this.ReadRow, this.ReadColumn);
        }  
      
        
        #endregion
    }
    
}
