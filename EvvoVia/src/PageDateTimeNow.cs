/*
 * Row that shows and sets the device clock with a date picker and a time picker. It does not use
 * Page: reads fetch the "Date Now" and "Time Now" pages, and a write joins both picker texts into
 * one DateTime and sends it through setDateTime. Whether the pickers can be edited depends only on
 * the lock level passed to SetWritable.
 */
using System;
using System.Windows.Forms;
using ZALRERA.MBus;

namespace EvvoVia
{
    public partial class PageDateTimeNow : PageBase
    {
        #region Content
        public override string Value
        {
            get
            {
                // Joined with one space; the setter splits on that space, giving the first token
                // to the date and the second to the time.
                return datePicker.Text + " " + timePicker.Text;
            }
            set
            {
                // A null value or a token a picker rejects raises an exception, which is swallowed
                // here; assignments made before the failure stay in place.
                try
                {
                    var tok = value.Split(' ');
                    if (tok.Length > 0)
                        datePicker.Text = tok[0];
                    if (tok.Length > 1)
                        timePicker.Text = tok[1];
                }
                catch
                {
                }
            }
        }
        #endregion
        public PageDateTimeNow()
        {
            InitializeComponent();
        }

        #region Sub-Content

        //general interface override

        //return:
        // - true if immediate writing is supported
        // - false if no immediate writing supported
        protected override bool SetWritable(bool writable, llLockLevel currentLocklevel)
        {
            // The incoming flag is ignored; only the current lock level counts. ReadPage calls
            // this with the default None, so the pickers stay disabled until UpdateLockStatus
            // passes a real level.
            if (currentLocklevel == llLockLevel.ProgrammingMode || currentLocklevel == llLockLevel.None)
                writable = false;
            else
                writable = true;

            datePicker.Enabled = writable;
            timePicker.Enabled = writable;
            return writable;
        }

        protected override void SetGeometry(int left, int width)
        {
            // Each picker gets half the width minus the gap. Example: left 136 and width 110 give
            // usedWidth 53, so the date spans 136 to 189 and the time spans 191 to 244.
            int usedWidth = width / 2 - CTRL_DISTANCE;
            datePicker.Left = left;
            datePicker.Width = usedWidth;
            timePicker.Left = datePicker.Right + CTRL_DISTANCE;
            timePicker.Width = usedWidth;
        }

        protected override void OnClear()
        {
            datePicker.ResetText();
            timePicker.ResetText();
        }

        protected override bool DoRead()
        {
            // Both pages are read even if the first one fails; success is false if either is
            // missing, and a cast throws if a page is of another type.
            bool success = true;

            var dp = (LLMatrixParser.DatePage)ReadPage("Date Now");
            if (dp != null)
            {
                if (datePicker.InvokeRequired)
                {
                    datePicker.Invoke((MethodInvoker)(() => { datePicker.Value = dp.Date; }));
                }
                else
                {
                    datePicker.Value = dp.Date;
                }
            }
            else
            {
                success = false;
            }

            var tp = (LLMatrixParser.TimePage)ReadPage("Time Now");
            if (tp != null)
            {
                if (timePicker.InvokeRequired)
                {
                    timePicker.Invoke((MethodInvoker)(() => { timePicker.Value = tp.Time; }));
                }
                else
                {
                    timePicker.Value = tp.Time;
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        protected override bool DoWrite()
        {
            string text = datePicker.InvokeRequired
                ? (string)datePicker.Invoke((Func<string>)(() => datePicker.Text + " " + timePicker.Text))
                : datePicker.Text + " " + timePicker.Text;
            // Convert.ToDateTime parses with the current culture and throws FormatException for
            // text it cannot parse.
            DateTime dt = Convert.ToDateTime(text);
            return EvvoViaControl.MBus.setDateTime(dt);
        }

        #endregion
    }
}
