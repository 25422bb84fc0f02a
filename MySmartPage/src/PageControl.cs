using System;
using System.Windows.Forms;
using IPageData;

namespace MySmartPage
{
  /// <summary>
  /// Base class of the page controls: holds the page shown and hands a page that is
  /// about to be written to PrepareWrite.
  /// </summary>
  public class PageControl : DataControl
  {
    private IPage m_PageData;

    public IPage PageData
    {
      get { return m_PageData; }
      set
      {
        m_PageData = value;
        // The page's own control subscribes in the page constructor, ahead of any other
        // handler, so PrepareWrite runs before the page is written.
        if (m_PageData != null)
          m_PageData.writePage += new PageEventHandler(PageData_writePage);
      }
    }

    public ValidPage Page
    {
      get { return m_PageData as ValidPage; }
    }

    /// <summary>
    /// A change is allowed only if the current lock level reaches the page's lock level.
    /// </summary>
    protected bool ChangeAllowed
    {
      get { return (Page != null) && (Page.CurrentLocklevel >= Page.Locklevel) && (Page.CurrentLocklevel >= 0); }
    }

    private void PageData_writePage(IPage page)
    {
      if ((PrepareWrite != null) && (page is ValidPage))
        PrepareWrite((ValidPage)page);
    }

    /// <summary>
    /// Lays out the designation label and the value controls in one row.
    /// </summary>
    protected void initRow(Label lblDesignation, params Control[] ctlValues)
    {
      this.SuspendLayout();
      lblDesignation.Location = new System.Drawing.Point(3, 6);
      lblDesignation.Size = new System.Drawing.Size(160, 18);
      this.Controls.Add(lblDesignation);
      int intX = 166;
      foreach (Control ctlValue in ctlValues)
      {
        ctlValue.Location = new System.Drawing.Point(intX, 3);
        if (ctlValue is Label) ctlValue.Top = 6;
        intX += ctlValue.Width + 4;
        this.Controls.Add(ctlValue);
      }
      this.Size = new System.Drawing.Size(520, 28);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// A text box commits on Enter or when it loses focus after a change.
    /// </summary>
    protected void initCommit(TextBox tbxValue, EventHandler evhCommit)
    {
      tbxValue.KeyDown += delegate (object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) evhCommit(sender, e); };
      tbxValue.Leave += delegate (object sender, EventArgs e) { if (tbxValue.Modified) evhCommit(sender, e); };
    }
  }
}
