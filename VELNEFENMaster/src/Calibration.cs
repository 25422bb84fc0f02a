/*
 * Dialog that collects calibration input: whether the first tab or the DryX tab is selected, a
 * period from the up-down control, and two pairs of nominal and actual values typed into text
 * boxes. Each text box's Validating event records a parse error in the error provider. When the
 * form closes with OK on the DryX tab, that error state and empty boxes are checked first, and the
 * close is cancelled if any box fails. The caller reads the public properties after the dialog has
 * closed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace VELNEFENMaster
{
    public partial class Calibration : Form
    {
        public Calibration()
        {
            InitializeComponent();
            GalvoRix.ResourceFormatter rsmStringResources = GalvoRix.ResourceFormatter.CreateInstance();
            Text = rsmStringResources.getString("calibration");
            btnCancel.Text = rsmStringResources.getString("cancel");
            btnExecute.Text = rsmStringResources.getString("execute");
            lblText.Text = rsmStringResources.getString("periode");
            lblNominal.Text = rsmStringResources.getString("nominalflow");
            lblActual.Text = rsmStringResources.getString("actualflow");
            lblMeasuringPoint1.Text = rsmStringResources.getString("measuringpoin1");
            lblMeasuringPoint2.Text = rsmStringResources.getString("measuringpoin2");
        }

        /// <summary>
        /// DialogResult is OK here only when the Execute button closed the form, because the
        /// designer gives that button DialogResult.OK. Setting e.Cancel keeps the dialog open so
        /// the user can correct the flagged box; the first tab skips the check.
        /// </summary>
        private void Calibration_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && tbcFunctionSplitter.SelectedTab == tbpDryX && !IsValide())
            {
                e.Cancel = true;
            }
        }

        public bool CalibrateVelnefenEnergyMaster
        {
            get
            {
                return tbcFunctionSplitter.SelectedTab == tbpCEM;
            }
        }

        /// <summary>
        /// The designer limits the control to 1 through 99 with a default of 5, so the cast drops
        /// no fraction for those whole-number settings.
        /// </summary>
        public int Periode
        {
            get
            {
                return (int)nudPeriode.Value;
            }
        }

        /// <summary>
        /// A comma is turned into a dot before invariant parsing, so "12,5" and "12.5" both give
        /// 12.5. An empty or non-numeric box throws here, so read this only after validation has
        /// passed.
        /// </summary>
        public float Nominal1
        {
            get
            {
                return float.Parse(tbxNominal1.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
        }

        public float Actual1
        {
            get
            {
                return float.Parse(tbxActual1.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
        }

        public float Nominal2
        {
            get
            {
                return float.Parse(tbxNominal2.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
        }

        public float Actual2
        {
            get
            {
                return float.Parse(tbxActual2.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Labels on the DryX tab are skipped. The first text box that is empty or still carries an
        /// error message gets focus, and the scan stops there.
        /// </summary>
        private bool IsValide()
        {
            Boolean blnIsValide = true;
            foreach (Control ctrControl in tbpDryX.Controls)
            {
                if (ctrControl is TextBox)
                {
                    if (((TextBox)ctrControl).Text.Length == 0 || erpTextBoxValidator.GetError(ctrControl) != "")
                    {
                        blnIsValide = false;
                        ctrControl.Focus();
                        break;
                    }
                }
            }
            return blnIsValide;
        }

        private void TextBox_Validating(object sender, CancelEventArgs e)
        {
            TextBox tbxValidatingTextBox = (TextBox)sender;
            Single s;
            String str = tbxValidatingTextBox.Text.Replace(',', '.');
            // An empty box is not flagged here; emptiness is caught by IsValide at close time.
            // Clearing the message with an empty string is what lets IsValide treat the box as
            // valid.
            if (str.Length > 0 && !Single.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out s))
            {
                erpTextBoxValidator.SetError(tbxValidatingTextBox, GalvoRix.ResourceFormatter.CreateInstance().getString("errornumber"));
            }
            else
            {
                erpTextBoxValidator.SetError(tbxValidatingTextBox, "");
            }
        }

    }
}
