/*
 * Row whose editor is a numeric up-down box. Reads put the page's value text and unit into the box
 * and lblUnit, writes send the box's text, and the box is disabled when the page is not writable.
 */
using System.Windows.Forms;
using ZALRERA.MBus;

namespace EvvoVia
{
    public partial class PageNumericUpDown : PageBase
    {
        #region Content
        public override Control MainControl
        {
            get { return numValue; }
        }
        /// <summary>
        /// Goes through Text, so the device value travels as a string in both directions.
        /// </summary>
        public override string Value
        {
            get { 
                return numValue.Text;
            }
            set {
                numValue.Text = value;
            }
        }

        /// <summary>
        /// Passes straight through to the box; the designer sets the maximum to 255 and leaves the
        /// minimum at the control's default of 0.
        /// </summary>
        public decimal Minimum
        {
            get
            {
                return numValue.Minimum;
            }
            set
            {
                numValue.Minimum = value;
            }
        }

        public decimal Maximum
        {
            get
            {
                return numValue.Maximum;
            }
            set
            {
                numValue.Maximum = value;
            }
        }

        #endregion
        public PageNumericUpDown()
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
            // currentLocklevel is not used; only the incoming flag decides.
            numValue.Enabled = writable;
            return writable;
        }

        protected override void SetGeometry(int left, int width)
        {
            numValue.Left = left;
            numValue.Width = width;
        }

        protected override void OnClear()
        {
            numValue.ResetText();
        }

        protected override bool DoRead()
        {
            return ReadPage(Page, numValue, lblUnit);
        }

        protected override bool DoWrite()
        {
            return WritePage(Page, numValue);
        }

        #endregion

    }
}
