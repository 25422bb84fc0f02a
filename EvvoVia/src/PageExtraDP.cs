/*
 * Row with a text box and an edit button for a numeric bit mask. Reads and writes move the text
 * and the unit through ReadPage and WritePage. The edit button opens a dialog with five check
 * boxes, one per bit, and writes the new mask at once if the dialog was accepted and the value
 * changed. The text box's read-only state also serves as the dialog's read-only flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRERA.MBus;

namespace EvvoVia
{
    public partial class PageExtraDP : PageBase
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
        public PageExtraDP()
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
            // ReadOnly rather than Enabled leaves the box enabled; btnEdit_Click reads this same
            // flag to decide whether the dialog may change the value.
            tbValue.ReadOnly = !writable;
            return writable;
        }

        protected override void SetGeometry(int left, int width)
        {
            tbValue.Left = left;
            // Example with designer sizes: left 136 and width 110 give the text box 110 - 26 - 2 =
            // 82 pixels, ending at 218, and put the edit button at 220.
            tbValue.Width = width - btnEdit.Width - CTRL_DISTANCE;
            btnEdit.Left = tbValue.Right + CTRL_DISTANCE;
        }

        protected override void OnClear()
        {
            tbValue.ResetText();
        }

        protected override bool DoRead()
        {
            // The value goes into tbValue and the unit into lblUnit; the id is not shown.
            return ReadPage(Page, tbValue, lblUnit);
        }

        protected override bool DoWrite()
        {
            return WritePage(Page, tbValue);
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            string result = Value;
            // Cursor.Position centres the dialog on the mouse pointer.
            if (ExtraDPDialog(Text, ref result, tbValue.ReadOnly, Cursor.Position) == DialogResult.OK)
            {
                // Writes only if the mask changed and the row is writable; Write is called with
                // its default, which does not wait.
                if (Value != result && !tbValue.ReadOnly)
                {
                    Value = result;
                    Write();
                }
            }
        }
        #endregion
        protected override void OnCultureChanged()
        {
            toolTip.SetToolTip(btnEdit, EvvoViaControl.T("TT_EDIT"));
        }

        private static System.Windows.Forms.DialogResult ExtraDPDialog(string title, ref string value, bool isReadonly, Point position = new Point())
        {
            // Stays Cancel if building or showing the dialog throws; the error then appears in a
            // message box instead.
            DialogResult result = DialogResult.Cancel;
            try
            {
                System.Windows.Forms.Form form = new Form();
                System.Windows.Forms.CheckBox cbT1 = new System.Windows.Forms.CheckBox();
                System.Windows.Forms.CheckBox cbT2 = new System.Windows.Forms.CheckBox();
                System.Windows.Forms.CheckBox cbFlow = new System.Windows.Forms.CheckBox();
                System.Windows.Forms.CheckBox cbPower = new System.Windows.Forms.CheckBox();
                System.Windows.Forms.CheckBox cbVol = new System.Windows.Forms.CheckBox();
                System.Windows.Forms.Button buttonOk = new System.Windows.Forms.Button();
                System.Windows.Forms.Button buttonCancel = new System.Windows.Forms.Button();
                //
                // form
                //
                form.ClientSize = new Size(250, 120);
                form.Text = title;
                //
                // cbT1
                //
                cbT1.SetBounds(130, 35, 110, 17);
                cbT1.Text = EvvoViaControl.T("PG_T_HOT");
                cbT1.Enabled = !isReadonly;
                //
                // cbT2
                //
                cbT2.SetBounds(130, 10, 110, 17);
                cbT2.Text = EvvoViaControl.T("PG_T_COLD");
                cbT2.Enabled = !isReadonly;
                //
                // cbFlow
                //
                cbFlow.SetBounds(10, 60, 110, 17);
                cbFlow.Text = EvvoViaControl.T("PG_FLOW");
                cbFlow.Enabled = !isReadonly;
                //
                // cbPower
                //
                cbPower.SetBounds(10, 35, 110, 17);
                cbPower.Text = EvvoViaControl.T("PG_POWER");
                cbPower.Enabled = !isReadonly;
                //
                // cbVol
                //
                cbVol.SetBounds(10, 10, 110, 17);
                cbVol.Text = EvvoViaControl.T("PG_VOLUME");
                cbVol.Enabled = !isReadonly;
                //
                // buttonOk
                //
                buttonOk.SetBounds(130, 85, 110, 23);
                buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
                buttonOk.Text = EvvoViaControl.T("PARAMETRIZE");
                // In read-only mode the check boxes and OK are disabled, so the dialog can only be
                // cancelled and value is left unchanged.
                buttonOk.Enabled = !isReadonly;
                //
                // buttonCancel
                //
                buttonCancel.SetBounds(10, 85, 110, 23);
                buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                buttonCancel.Text = EvvoViaControl.T("CANCEL");

                uint v = 0;
                // Each check box reflects one bit. Text that is not an unsigned integer leaves
                // every box unchecked. Example: "5" (0x01 | 0x04) checks cbVol and cbFlow.
                if (uint.TryParse(value, out v))
                {
                    cbVol.Checked = (v & 0x0001) != 0;
                    cbPower.Checked = (v & 0x0002) != 0;
                    cbFlow.Checked = (v & 0x0004) != 0;
                    cbT2.Checked = (v & 0x0008) != 0;
                    cbT1.Checked = (v & 0x0010) != 0;
                }
                //
                // Show the form with the appropriate controls added.
                //
                form.Controls.Add(cbT1);
                form.Controls.Add(cbT2);
                form.Controls.Add(cbFlow);
                form.Controls.Add(cbPower);
                form.Controls.Add(cbVol);
                form.Controls.Add(buttonOk);
                form.Controls.Add(buttonCancel);
                form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                // The default Point() is (0, 0), which counts as empty, so a caller without a
                // position gets a centred dialog; otherwise the form's centre is placed on the
                // point.
                if (position.IsEmpty)
                {
                    form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                }
                else
                {
                    int x = position.X - form.Width/2;
                    int y = position.Y - form.Height/2;
                    form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    form.Location = new System.Drawing.Point(x, y);
                }
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                // Enter triggers OK and Escape triggers Cancel.
                form.AcceptButton = buttonOk;
                form.CancelButton = buttonCancel;

                result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The mask is rebuilt from the boxes alone, so bits above 0x10 in the old
                    // value are not kept: "37" comes back as "5" even if no box was toggled.
                    v = 0;
                    if (cbVol.Checked) v |= 0x0001;
                    if (cbPower.Checked) v |= 0x0002;
                    if (cbFlow.Checked) v |= 0x0004;
                    if (cbT2.Checked) v |= 0x0008;
                    if (cbT1.Checked) v |= 0x0010;
                    value = v.ToString();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return result;
        }
    }
}
