using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRERA.MBus;

namespace EvvoVia
{
    /// <summary>
    /// A page shown in a text box: the value as the device gives it, with its unit.
    /// </summary>
    public class PageTextBox : PageBase
    {
        #region Content
        public override Control MainControl
        {
            get { return tbValue; }
        }

        public override string Value
        {
            get
            {
                return tbValue.Text;
            }
            set
            {
                tbValue.Text = value;
            }
        }
        #endregion
        public PageTextBox()
        {
            tbValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbValue.Location = new Point(154, 3);
            tbValue.Name = "tbValue";
            tbValue.Size = new Size(94, 20);
            tbValue.TabIndex = 1;
            Controls.Add(tbValue);
        }

        #region Sub-Content

        //general interface override

        protected override bool SetWritable(bool writable, llLockLevel currentLocklevel)
        {
            tbValue.ReadOnly = !writable;
            return writable;
        }

        protected override void SetGeometry(int left, int width)
        {
            tbValue.Left = left;
            tbValue.Width = width;
        }

        protected override void OnClear()
        {
            tbValue.ResetText();
        }

        protected override bool DoRead()
        {
            return ReadPage(Page, tbValue, lblUnit);
        }

        protected override bool DoWrite()
        {
            return WritePage(Page, tbValue);
        }

        /// <summary>
        /// Reads the overflow page pageId on the worker, as a read of this page, and adds its value
        /// to the value shown.
        /// </summary>
        public bool AddOverflow(string pageId)
        {
            return EvvoViaControl.Worker.Run((int)WorkerTasks.Read, (sender, e) =>
            {
                string overflow;
                decimal value, add;
                e.Result = EvvoViaControl.MBus.Matrix.GetValue(pageId, out overflow) && decimal.TryParse(Value, out value) && decimal.TryParse(overflow, out add);
                if ((bool)e.Result)
                    SetControlText(tbValue, (decimal.Parse(Value) + decimal.Parse(overflow)).ToString());
            }, true, this);
        }

        #endregion

        // Made before the base constructor runs: its layout already calls SetGeometry.
        protected TextBox tbValue = new TextBox();
    }
}
