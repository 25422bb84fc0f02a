using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a list page: designation and the chosen element.
  /// </summary>
  public class ListPageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private ComboBox cmbPageControlList = new ComboBox();

    public ListPageControl()
    {
      this.Name = "ListPageControl";
      this.Load += new EventHandler(this.ListPageControl_Load);
      cmbPageControlList.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbPageControlList.Size = new System.Drawing.Size(200, 21);
      cmbPageControlList.SelectedIndexChanged += new EventHandler(this.cmbPageControlList_SelectedIndexChanged);
      initRow(lblPageControlDesignation, cmbPageControlList);
    }

    private void ListPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        ListPage page = (ListPage)Page;
        lblPageControlDesignation.Text = page.Identifier;
        cmbPageControlList.Items.Clear();
        cmbPageControlList.Items.AddRange(page.strElements);
        cmbPageControlList.SelectedIndex = page.intCurrentElement;
      }
    }

    private void cmbPageControlList_SelectedIndexChanged(object sender, EventArgs e)
    {
      ListPage page = (ListPage)Page;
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
