using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows an extended list page: designation, text and the chosen element.
  /// </summary>
  public class ExtendetListPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private ComboBox cmbPageControlList = new ComboBox();
    private Label lblPageControlText = new Label();

    public ExtendetListPageControl()
    {
      this.Name = "ExtendetListPageControl";
      this.Load += new EventHandler(this.ExtendetListPageControl_Load);
      cmbPageControlList.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbPageControlList.Size = new System.Drawing.Size(200, 21);
      cmbPageControlList.SelectedIndexChanged += new EventHandler(this.cmbPageControlList_SelectedIndexChanged);
      initRow(lblPageControlDesignation, lblPageControlText, cmbPageControlList);
    }

    private void ExtendetListPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        ExtendetListPage page = (ExtendetListPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        lblPageControlText.Text = page.strPreText;
        cmbPageControlList.Items.Clear();
        cmbPageControlList.Items.AddRange(page.strElements);
        cmbPageControlList.SelectedIndex = page.intCurrentElement;
      }
    }

    private void cmbPageControlList_SelectedIndexChanged(object sender, EventArgs e)
    {
      ExtendetListPage page = (ExtendetListPage)Page;
      int intSelectIndex = cmbPageControlList.SelectedIndex;
      // Only a choice other than the stored element is a change; it is written at the lock
      // level the page allows, otherwise the stored element is selected again.
      if (intSelectIndex >= 0 && intSelectIndex != page.intCurrentElement)
      {
        if (ChangeAllowed)
          page.checkDataCorectness(intSelectIndex);
        else
          cmbPageControlList.SelectedIndex = page.intCurrentElement;
      }
    }
  }
}
