/*
 * Shows a short float page in one row: designation, a fixed pre-text, an editable value, unit and
 * limits. The constructor sets the widths and lets initRow place the controls. Load fills them
 * from the ShortFloatPage in Page. A commit on Enter, or on Leave after an edit, passes the typed
 * text to the page's checkDataCorectness and shows the text it returns. If the lock level is too
 * low or nothing changed, the stored value is shown again.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a short float page: designation, text, value, unit and its limits.
  /// </summary>
  public class ShortFloatPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private TextBox tbxPageControlValue = new TextBox();
    private Label lblPageControlText = new Label();
    private Label lblPageControlUnit = new Label();
    private Label lblPageControlLimits = new Label();

    public ShortFloatPageControl()
    {
      this.Name = "ShortFloatPageControl";
      this.Load += new EventHandler(this.ShortFloatPageControl_Load);
      tbxPageControlValue.Size = new System.Drawing.Size(110, 20);
      lblPageControlUnit.Width = 50;
      // initRow places the controls after the designation by these widths: text at x 166, value at
      // 166+80+4 = 250, unit at 250+110+4 = 364, limits at 364+50+4 = 418.
      lblPageControlText.Width = 80;
      initCommit(tbxPageControlValue, new EventHandler(this.tbxPageControlValue_Commit));
      // The pre-text label comes before the value box, so it reads as a caption for the value.
      initRow(lblPageControlDesignation, lblPageControlText, tbxPageControlValue, lblPageControlUnit, lblPageControlLimits);
    }

    private void ShortFloatPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        ShortFloatPage page = (ShortFloatPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        lblPageControlText.Text = page.strPreText;
        tbxPageControlValue.Text = page.strCurrentValue;
        lblPageControlUnit.Text = page.strUnit;
        lblPageControlLimits.Text = page.strLowerValue + " - " + page.strUpperValue;
      }
    }

    private void tbxPageControlValue_Commit(object sender, EventArgs e)
    {
      ShortFloatPage page = (ShortFloatPage)Page;
      // Reset before the check so that the Leave handler from initCommit does not commit this edit
      // a second time.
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
