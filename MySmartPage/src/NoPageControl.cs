using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a page that could not be read or is unknown.
  /// </summary>
  public class NoPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();

    public NoPageControl()
    {
      this.Name = "NoPageControl";
      this.Load += new EventHandler(this.NoPageControl_Load);
      initRow(lblPageControlDesignation);
    }

    private void NoPageControl_Load(object sender, EventArgs e)
    {
      if (PageData != null)
        lblPageControlDesignation.Text = PageData.ToString();
    }
  }
}
