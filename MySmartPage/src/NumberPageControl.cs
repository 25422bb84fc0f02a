/*
 * Shows a number page as one row of designation, editable value, unit and limits. The constructor
 * sets up commit on Enter or on leaving after a change, then lays out the row. Load fills the row
 * from the NumberPage. A commit passes the edited text to the page's checkDataCorectness and shows
 * the text it returns.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a number page: designation, value, unit and its limits.
  /// </summary>
  public class NumberPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private TextBox tbxPageControlValue = new TextBox();
    private Label lblPageControlUnit = new Label();
    private Label lblPageControlLimits = new Label();

    public NumberPageControl()
    {
      this.Name = "NumberPageControl";
      this.Load += new EventHandler(this.NumberPageControl_Load);
      tbxPageControlValue.Size = new System.Drawing.Size(110, 20);
      lblPageControlUnit.Width = 50;
      initCommit(tbxPageControlValue, new EventHandler(this.tbxPageControlValue_Commit));
      // initRow places each value control at the previous control's Width + 4, so the value box
      // sits at x 166, the unit at 280 and the limits at 334.
      initRow(lblPageControlDesignation, tbxPageControlValue, lblPageControlUnit, lblPageControlLimits);
    }

    private void NumberPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        NumberPage page = (NumberPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        tbxPageControlValue.Text = page.intValue.ToString();
        lblPageControlUnit.Text = page.strUnit;
        lblPageControlLimits.Text = page.intLowerValue.ToString() + " - " + page.intUpperValue.ToString();
      }
    }

    private void tbxPageControlValue_Commit(object sender, EventArgs e)
    {
      NumberPage page = (NumberPage)Page;
      // Cleared so that a later Leave does not commit the same edit again after an Enter commit.
      tbxPageControlValue.Modified = false;
      // The value is written only at the lock level the page allows; otherwise the stored
      // value is shown again.
      if (ChangeAllowed && tbxPageControlValue.Text != page.intValue.ToString())
        tbxPageControlValue.Text = page.checkDataCorectness(tbxPageControlValue.Text);
      else
        tbxPageControlValue.Text = page.intValue.ToString();
    }
  }
}
