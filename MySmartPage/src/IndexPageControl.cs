/*
 * Displays an IndexPage's designation, value and limits, and passes edits of the value back to it.
 * The page stores itself in PageData when built from a record. Load fills the fields from Page. A
 * committed textbox edit goes through IndexPage.checkDataCorectness, which strips non-digits,
 * clamps, stores the value and raises the write event, and the text it returns replaces what was
 * typed.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows an index page: designation, value and its limits.
  /// </summary>
  public class IndexPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private TextBox tbxPageControlValue = new TextBox();
    private Label lblPageControlLimits = new Label();

    public IndexPageControl()
    {
      this.Name = "IndexPageControl";
      this.Load += new EventHandler(this.IndexPageControl_Load);
      tbxPageControlValue.Size = new System.Drawing.Size(110, 20);
      initCommit(tbxPageControlValue, new EventHandler(this.tbxPageControlValue_Commit));
      initRow(lblPageControlDesignation, tbxPageControlValue, lblPageControlLimits);
    }

    private void IndexPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        IndexPage page = (IndexPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        tbxPageControlValue.Text = page.intValue.ToString();
        // The limits appear as lower and upper joined by " - ", for example "0 - 99".
        lblPageControlLimits.Text = page.intLowerValue.ToString() + " - " + page.intUpperValue.ToString();
      }
    }

    private void tbxPageControlValue_Commit(object sender, EventArgs e)
    {
      // Unlike Load, this has no null check, so a commit assumes Page is already set.
      IndexPage page = (IndexPage)Page;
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
