using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows the designation and the text of a text page; the text is read-only.
  /// </summary>
  public class TextPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private Label lblPageControlText = new Label();

    public TextPageControl()
    {
      this.Name = "TextPageControl";
      this.Load += new EventHandler(this.TextPageControl_Load);
      lblPageControlText.Size = new System.Drawing.Size(320, 18);
      initRow(lblPageControlDesignation, lblPageControlText);
    }

    private void TextPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        lblPageControlDesignation.Text = Page.Identifier;
        lblPageControlText.Text = ((TextPage)Page).strPreText;
      }
    }
  }
}
