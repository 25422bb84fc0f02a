/*
 * Displays only the page's designation in a bold label. Load fills it once a page is set, and no
 * edit handler is wired, so nothing is written back.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows the designation of an info page; there is nothing to change.
  /// </summary>
  public class InfoPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();

    public InfoPageControl()
    {
      this.Name = "InfoPageControl";
      this.Load += new EventHandler(this.InfoPageControl_Load);
      // The bold font is built from this control's current Font, keeping its family and size.
      lblPageControlDesignation.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
      initRow(lblPageControlDesignation);
      lblPageControlDesignation.Width = 500;
    }

    private void InfoPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
        lblPageControlDesignation.Text = Page.Identifier;
    }
  }
}
