/*
 * Displays a MeterPage's designation, meter reading, high resolution rest and unit, and only the
 * reading can be edited. Load copies the page's string fields into the textbox and labels when
 * Page is set. A committed edit of the reading goes to the page's checkDataCorectness, and the
 * text it returns replaces what was typed.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a meter page: designation, reading, high resolution rest and unit.
  /// </summary>
  public class MeterPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private TextBox tbxPageControlValue = new TextBox();
    private Label lblPageControlRest = new Label();
    private Label lblPageControlUnit = new Label();

    public MeterPageControl()
    {
      this.Name = "MeterPageControl";
      this.Load += new EventHandler(this.MeterPageControl_Load);
      tbxPageControlValue.Size = new System.Drawing.Size(110, 20);
      lblPageControlUnit.Width = 50;
      initCommit(tbxPageControlValue, new EventHandler(this.tbxPageControlValue_Commit));
      initRow(lblPageControlDesignation, tbxPageControlValue, lblPageControlRest, lblPageControlUnit);
    }

    private void MeterPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        MeterPage page = (MeterPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        tbxPageControlValue.Text = page.strMeterReading;
        // The rest and unit are private labels set only here, so they change only when Load runs
        // again.
        lblPageControlRest.Text = page.strHighSolutionRest;
        lblPageControlUnit.Text = page.strUnit;
      }
    }

    private void tbxPageControlValue_Commit(object sender, EventArgs e)
    {
      MeterPage page = (MeterPage)Page;
      // The reading is compared below as text, so any textual difference, such as an added space,
      // counts as a change and is passed to the page.
      tbxPageControlValue.Modified = false;
      // The value is written only at the lock level the page allows; otherwise the stored
      // value is shown again.
      if (ChangeAllowed && tbxPageControlValue.Text != page.strMeterReading)
        tbxPageControlValue.Text = page.checkDataCorectness(tbxPageControlValue.Text);
      else
        tbxPageControlValue.Text = page.strMeterReading;
    }
  }
}
