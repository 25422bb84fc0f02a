/*
 * Edits the hours and minutes of a time page with a spin-style picker. Load copies the page's
 * datDateTime into the picker. Closing the drop-down, Enter and every Leave all run one commit.
 * The commit writes through checkDataCorectness only when the time differs at minute level.
 * Without the needed lock level, the picker is set back to the stored time.
 */
using System;
using System.Windows.Forms;

namespace MySmartPage
{
  /// <summary>
  /// Shows a time page: designation and time.
  /// </summary>
  public class TimePageControl : PageControl
  {
    private Label lblPageControlDesignation = new Label();
    private DateTimePicker dtpPageControlValue = new DateTimePicker();

    public TimePageControl()
    {
      this.Name = "TimePageControl";
      this.Load += new EventHandler(this.TimePageControl_Load);
      dtpPageControlValue.Format = DateTimePickerFormat.Custom;
      // Only hours and minutes are shown and edited; seconds and date stay whatever the picker
      // holds.
      dtpPageControlValue.CustomFormat = "HH:mm";
      dtpPageControlValue.ShowUpDown = true;
      dtpPageControlValue.Size = new System.Drawing.Size(110, 20);
      dtpPageControlValue.CloseUp += new EventHandler(this.dtpPageControlValue_Commit);
      dtpPageControlValue.KeyDown += delegate (object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) dtpPageControlValue_Commit(sender, e); };
      // Leave is wired with no edit check, so the comparison in the commit is what stops a write
      // whenever focus merely passes through.
      dtpPageControlValue.Leave += new EventHandler(this.dtpPageControlValue_Commit);
      initRow(lblPageControlDesignation, dtpPageControlValue);
    }

    private void TimePageControl_Load(object sender, EventArgs e)
    {
      if (Page != null)
      {
        lblPageControlDesignation.Text = Page.Identifier;
        dtpPageControlValue.Value = ((TimePage)Page).datDateTime;
      }
    }

    private void dtpPageControlValue_Commit(object sender, EventArgs e)
    {
      // Both sides are compared as "HH:mm" text, so a stored 08:30:15 and a picker value of
      // 08:30:00 count as equal and nothing is written.
      TimePage page = (TimePage)Page;
      // A changed value is written at the lock level the page allows, otherwise the stored
      // value is shown again.
      if (page == null || dtpPageControlValue.Value.ToString("HH:mm") == page.datDateTime.ToString("HH:mm"))
        return;
      // Writing a new value needs ChangeAllowed. Otherwise the picker is set back to the stored
      // time.
      if (ChangeAllowed)
        page.checkDataCorectness(dtpPageControlValue.Value);
      else
        dtpPageControlValue.Value = page.datDateTime;
    }
  }
}
