/*
 * Shows a DatePage as one row that initRow builds from a designation label and a date picker in
 * day.month.year format. When a page is set, Load copies the page's identifier and date into the
 * row. Closing the drop-down, pressing Enter and leaving the picker all run the same commit step.
 * That step passes a new day to checkDataCorectness or restores the stored date.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a date page: designation and date.
  /// </summary>
  public class DatePageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private DateTimePicker dtpPageControlValue = new DateTimePicker();

    public DatePageControl()
    {
      this.Name = "DatePageControl";
      this.Load += new EventHandler(this.DatePageControl_Load);
      dtpPageControlValue.Format = DateTimePickerFormat.Custom;
      dtpPageControlValue.CustomFormat = "dd.MM.yyyy";
      dtpPageControlValue.ShowUpDown = false;
      dtpPageControlValue.Size = new System.Drawing.Size(110, 20);
      dtpPageControlValue.CloseUp += new EventHandler(this.dtpPageControlValue_Commit);
      // Only Enter commits from the keyboard; other keys just change the picker.
      dtpPageControlValue.KeyDown += delegate (object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) dtpPageControlValue_Commit(sender, e); };
      dtpPageControlValue.Leave += new EventHandler(this.dtpPageControlValue_Commit);
      initRow(lblPageControlDesignation, dtpPageControlValue);
    }

    private void DatePageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        lblPageControlDesignation.Text = Page.Identifier;
        dtpPageControlValue.Value = ((DatePage)Page).datDateTime;
      }
    }

    private void dtpPageControlValue_Commit(object sender, EventArgs e)
    {
      // A null Page casts to null and returns below. Comparing the formatted strings ignores the
      // time of day, so a value on the stored day with a different time counts as unchanged and
      // nothing is written.
      DatePage page = (DatePage)Page;
      // A changed value is written at the lock level the page allows, otherwise the stored
      // value is shown again.
      if (page == null || dtpPageControlValue.Value.ToString("dd.MM.yyyy") == page.datDateTime.ToString("dd.MM.yyyy"))
        return;
      if (ChangeAllowed)
        page.checkDataCorectness(dtpPageControlValue.Value);
      else
        dtpPageControlValue.Value = page.datDateTime;
    }
  }
}
