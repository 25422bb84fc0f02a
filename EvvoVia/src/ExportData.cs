/*
 * A modal dialog that collects the export choices. The constructor builds every control by hand
 * with fixed bounds and sets the defaults: parameters and events ticked, the first logger after
 * "none", ";" as separator, and the caller's file name. The public properties read and write the
 * controls directly, so the caller reads them after ShowDialog returns. The browse button is the
 * only handler; OK and Cancel close the form through their DialogResult values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoVia
{
    /// <summary>
    /// Export options for the export log: which parts (parameters, events, one data logger), the
    /// separator between values, and the file that gets the same text as the screen (blank: screen
    /// only).
    /// </summary>
    public class ExportData : Form
    {
        private CheckBox cbParameters = new CheckBox();
        private CheckBox cbEvents = new CheckBox();
        private Label lblLogger = new Label();
        private ComboBox cbLogger = new ComboBox();
        private Label lblSeparator = new Label();
        private TextBox tbSeparator = new TextBox();
        private CheckBox cbFile = new CheckBox();
        private TextBox tbFile = new TextBox();
        private Button btnBrowse = new Button();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();

        public bool ExportParameters { get { return cbParameters.Checked; } set { cbParameters.Checked = value; } }
        public bool ExportEvent { get { return cbEvents.Checked; } set { cbEvents.Checked = value; } }
        /// <summary>-1 no data logger, else the SelbeRia.LoggerType (0 hourly, 1 daily, 2 monthly).</summary>
        public int ExportDataLogger { get { return cbLogger.SelectedIndex - 1; } set { cbLogger.SelectedIndex = value + 1; } }
        /// <summary>
        /// Returned as typed with no check, so it may be empty or longer than one character.
        /// </summary>
        public string Separator { get { return tbSeparator.Text; } set { tbSeparator.Text = value; } }
        /// <summary>
        /// Unticking the file box makes this return "" even when a path is typed. The setter only
        /// fills the text and leaves the box as it is, so setting a path alone does not turn file
        /// output on.
        /// </summary>
        public string ExportFile { get { return cbFile.Checked ? tbFile.Text : ""; } set { tbFile.Text = value; } }

        public ExportData(string fileName)
        {
            Text = EvvoViaControl.T("TT_EXPORT");
            ClientSize = new Size(330, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            cbParameters.SetBounds(10, 10, 310, 20);
            cbParameters.Text = EvvoViaControl.T("EXPORT_PARAMETERS");
            cbParameters.Checked = true;
            cbEvents.SetBounds(10, 35, 310, 20);
            cbEvents.Text = EvvoViaControl.T("EXPORT_EVENTS");
            cbEvents.Checked = true;
            lblLogger.SetBounds(10, 63, 120, 20);
            lblLogger.Text = EvvoViaControl.T("EXPORT_LOGGER");
            cbLogger.SetBounds(135, 60, 185, 21);
            cbLogger.DropDownStyle = ComboBoxStyle.DropDownList;
            // The item order is what the property's minus-one offset relies on: index 0 ("none")
            // maps to -1, index 1 to 0, and index 3 to 2.
            cbLogger.Items.AddRange(new object[] { EvvoViaControl.T("NONE"), EvvoViaControl.T("HOURLY"), EvvoViaControl.T("DAILY"), EvvoViaControl.T("MONTHLY") });
            // Index 1 makes ExportDataLogger start at 1 - 1 = 0 rather than "none".
            cbLogger.SelectedIndex = 1;
            lblSeparator.SetBounds(10, 90, 120, 20);
            lblSeparator.Text = EvvoViaControl.T("EXPORT_SEPARATOR");
            tbSeparator.SetBounds(135, 87, 30, 20);
            tbSeparator.Text = ";";
            cbFile.SetBounds(10, 115, 120, 20);
            cbFile.Text = EvvoViaControl.T("EXPORT_FILE");
            tbFile.SetBounds(135, 114, 150, 20);
            // The path is shown, but the file box stays unticked, so ExportFile is "" until the
            // user ticks it or browses.
            tbFile.Text = fileName;
            btnBrowse.SetBounds(290, 113, 30, 22);
            btnBrowse.Text = "...";
            btnBrowse.Click += btnBrowse_Click;
            btnCancel.SetBounds(10, 155, 110, 23);
            btnCancel.Text = EvvoViaControl.T("CANCEL");
            // A button with a DialogResult closes a modal form on click and hands that result to
            // ShowDialog.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOk.SetBounds(210, 155, 110, 23);
            btnOk.Text = EvvoViaControl.T("EXPORT");
            btnOk.DialogResult = DialogResult.OK;
            // Enter acts as OK and Escape as Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { cbParameters, cbEvents, lblLogger, cbLogger, lblSeparator, tbSeparator, cbFile, tbFile, btnBrowse, btnOk, btnCancel });
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                // Opens the save dialog at the path already typed.
                dlg.FileName = tbFile.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbFile.Text = dlg.FileName;
                    // Choosing a file also ticks the box, so ExportFile returns it; cancelling the
                    // save dialog leaves both the box and the path unchanged.
                    cbFile.Checked = true;
                }
            }
        }
    }
}
