using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MySmartPage
{
  public partial class UnitListPageControl : PageControl
  {
    public UnitListPageControl()
    {
      InitializeComponent();
    }
    
    private void cmbPageControlUnitList_SelectedIndexChanged(object sender, EventArgs e)
    {
      int intSelectIndex;
      
      UnitListPage ulpPage;
      
      intSelectIndex = cmbPageControlUnitList.SelectedIndex;

      ulpPage = (UnitListPage)Page;

      // SelectedIndex is -1 when nothing is chosen, including while the item list is being cleared
      // and refilled on load; such events are ignored, as is the stored element selected on load.
      if (intSelectIndex >= 0 && intSelectIndex != ulpPage.intCurrentElement)
      {
        
        // A change is accepted only if the current lock level reaches the page's required level
        // and is not the -1 default; otherwise the box is reset to the stored element.
        if ((ulpPage.CurrentLocklevel >= ulpPage.Locklevel) && (ulpPage.CurrentLocklevel >= 0))
        {
          ulpPage.checkDataCorectness(cmbPageControlUnitList.SelectedIndex);
        }
        else
        {
          cmbPageControlUnitList.SelectedIndex = ulpPage.intCurrentElement;
        }        
      }

    }
    
    private void UnitListPageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        lblPageControlDesignation.Text = Page.Identifier;
      
        // Clearing first keeps the entries from being appended twice if the control loads again.
        cmbPageControlUnitList.Items.Clear();
        cmbPageControlUnitList.Items.AddRange(((UnitListPage)Page).strElements);
        cmbPageControlUnitList.SelectedIndex = ((UnitListPage)Page).intCurrentElement;
      }
    }
    
  }
}
