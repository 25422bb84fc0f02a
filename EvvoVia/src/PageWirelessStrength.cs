/*
 * Shows and edits the wireless strength page in dBm. DoRead parses the page text, shifts it by
 * -130 and shows it, switching to the UI thread when needed. DoWrite adds the 130 back before
 * writing.
 */
using System.Reflection;
using System.Windows.Forms;

namespace EvvoVia
{
    /// <summary>
    /// wireless strength
    /// </summary>
    public class PageWirelessStrength : PageNumericUpDown
    {
        public override Control MainControl
        {
            get { return numValue; }
        }
        protected override bool DoRead()
        {
            decimal iVal;
            string strVal;

            if (ReadPage(this.Page, out strVal))
            {
                if (decimal.TryParse(strVal, out iVal))
                {
                    // The page holds the value offset by 130 from dBm, so a raw 60 is shown as -70
                    // dBm.
                    iVal = iVal - 130;
                    if (numValue.InvokeRequired == false)
                    {
                        lblUnit.Text = "dBm";
                        numValue.Text = iVal.ToString();
                    }
                    else
                    {
                        // Invoke runs the update on the control's own thread and waits for it to
                        // finish.
                        numValue.Invoke(new MethodInvoker(() =>
                        {
                            lblUnit.Text = "dBm";
                            numValue.Text = iVal.ToString();
                        }));
                    }

                    return true;
                }
            }
            // A failed read or non-numeric text leaves the controls unchanged.
            return false;
        }
        protected override bool DoWrite()
        {
            // This reverses the read offset: -70 dBm is written as 60.
            decimal rawValue = (numValue.InvokeRequired
                ? (decimal)numValue.Invoke((System.Func<decimal>)(() => numValue.Value))
                : numValue.Value) + 130;
            return WritePage(this.Page, rawValue.ToString());
        } 
    }
}
