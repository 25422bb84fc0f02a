/*
 * Page row whose editor is a drop-down list. A read fills the list from the page's fields once and
 * selects the device's index, and a write sends the selected index back as a number. Every access
 * to the combo box from another thread goes through Invoke.
 */
using System;
using System.Windows.Forms;
using ZALRERA.MBus;

namespace EvvoVia
{
    public partial class PageComboBox : PageBase
    {
        #region Content
        public override Control MainControl
        {
            get { return cbValue; }
        }

        public override string Value
        {
            get
            {
                return cbValue.Text;
            }
            set
            {
                cbValue.Text = value;
            }
        }

        #endregion
        public PageComboBox()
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
            // Only the combo box's enabled state follows the flag; currentLocklevel is not used.
            cbValue.Enabled = writable;
            return writable;
        }

        protected override void SetGeometry(int left, int width)
        {
            cbValue.Left = left;
            cbValue.Width = width;
        }

        protected override void OnClear()
        {
            cbValue.Items.Clear();
            cbValue.ResetText();
        }

        protected override bool DoRead()
        {
            bool success = false;
            // The cast throws InvalidCastException if Page does not yield a list page.
            var lpp = (LLMatrixParser.ListPage)ReadPage(Page);
            if (lpp != null)
            {
                // Fields are loaded only into an empty list, so later reads only select again;
                // OnClear empties the list, so the next read loads it again.
                if(cbValue.Items.Count == 0)
                {
                    foreach (var item in lpp.Fields)
                    {
                        if (cbValue.InvokeRequired)
                        {
                            cbValue.Invoke((MethodInvoker)(() => { cbValue.Items.Add(item); }));
                        }
                        else
                        {
                            cbValue.Items.Add(item);
                        }
                    }
                }
                if (cbValue.InvokeRequired)
                {
                    // The device index is used directly as the list position, so the field order
                    // has to match the device's numbering.
                    cbValue.Invoke((MethodInvoker)(() => { cbValue.SelectedIndex = (int)lpp.Index; }));
                }
                else
                {
                    cbValue.SelectedIndex = (int)lpp.Index;
                }
                success = true;
            }
            return success;
        }

        protected override bool DoWrite()
        {
            bool success = true;
            // -1 is also what SelectedIndex returns when nothing is selected, and that number is
            // written as it is.
            int index = -1;

            if (cbValue.InvokeRequired)
            {
                cbValue.Invoke((MethodInvoker)(() => { index = cbValue.SelectedIndex; }));
            }
            else
            {
                index = cbValue.SelectedIndex;
            }

            WritePage(Page, index);

            return success;
        }

        #endregion


    }
}
