/*
 * Shows one float page as a row: its designation, an editable value, its unit and its limits. The
 * constructor sizes the controls and lets the base class place them. Load fills them from the page
 * in Page. A commit on Enter, or on leaving the box after an edit, hands the typed text to the
 * page's checkDataCorectness and shows the text it returns. The commit expects Page to hold a
 * FloatPage.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a float page: designation, value, unit and its limits.
  /// </summary>
  public class FloatPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private TextBox tbxPageControlValue = new TextBox();
    private Label lblPageControlUnit = new Label();
    private Label lblPageControlLimits = new Label();

    public FloatPageControl()
    {
      this.Name = "FloatPageControl";
      this.Load += new EventHandler(this.FloatPageControl_Load);
      // Widths must be set before initRow, which places each control 4 pixels after the previous
      // one's width: text box at x 166, unit at 166+110+4 = 280, limits at 280+50+4 = 334.
      tbxPageControlValue.Size = new System.Drawing.Size(110, 20);
      lblPageControlUnit.Width = 50;
      initCommit(tbxPageControlValue, new EventHandler(this.tbxPageControlValue_Commit));
      initRow(lblPageControlDesignation, tbxPageControlValue, lblPageControlUnit, lblPageControlLimits);
    }

    private void FloatPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        FloatPage page = (FloatPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        tbxPageControlValue.Text = page.strCurrentValue;
        lblPageControlUnit.Text = page.strUnit;
        // Shown as the lower value, " - ", then the upper value.
        lblPageControlLimits.Text = page.strLowerValue + " - " + page.strUpperValue;
      }
    }

    private void tbxPageControlValue_Commit(object sender, EventArgs e)
    {
      FloatPage page = (FloatPage)Page;
      // Cleared first so that a later Leave does not commit the same edit again, because
      // initCommit's Leave handler commits only while Modified is set.
      tbxPageControlValue.Modified = false;
      // The value is written only at the lock level the page allows; otherwise the stored
      // value is shown again.
      if (ChangeAllowed && tbxPageControlValue.Text != page.strCurrentValue)
        tbxPageControlValue.Text = page.checkDataCorectness(tbxPageControlValue.Text);
      else
        tbxPageControlValue.Text = page.strCurrentValue;
    }
  }
}
