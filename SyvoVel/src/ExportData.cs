/*
 * Dialog for choosing the field separator for a data export: comma, tab, semicolon or one custom
 * character. The radio handlers and the text box handler update the preview label and enable the
 * custom box only when the custom option is picked. OK_Click turns the checked option into a char
 * in Separator and closes with DialogResult.OK, so callers read Separator after the dialog
 * returns.
 */
using System;
using System.Windows.Forms;

namespace SyvoVel
{
    public partial class ExportData : Form
    {
        /// <summary>
        /// Holds ';' unless OK is pressed with another option checked.
        /// </summary>
        public char Separator = ';';

        /// <summary>
        /// The four option texts and the title come from the caller, so the labels set in the
        /// designer are replaced.
        /// </summary>
        public ExportData( string title, string comma, string tab, string semicolon, string separatorChar )
        {
            InitializeComponent();
            // Semicolon is preselected to match the Separator default; the custom box stays
            // disabled until the custom option is picked.
            uiSemicolon.Checked = true;
            uiChar.Enabled = false;
            uiChar.Text = "";

            Text = title;
            uiComma.Text = comma;
            uiTabulator.Text = tab;
            uiSemicolon.Text = semicolon;
            uiSeparatorChar.Text = separatorChar;
        }

        private void uiComma_CheckedChanged(object sender, EventArgs e)
        {
            uiSeparator.Text = ",";
            uiChar.MaxLength = 1;
            uiChar.Enabled = false;
        }

        private void uiTabulator_CheckedChanged(object sender, EventArgs e)
        {
            uiChar.MaxLength = 3;
            uiSeparator.Text = "TAB";
            uiChar.Enabled = false;
        }

        private void uiSemicolon_CheckedChanged(object sender, EventArgs e)
        {
            uiSeparator.Text = ";";
            uiChar.MaxLength = 1;
            uiChar.Enabled = false;
        }

        private void uiChar_TextChanged(object sender, EventArgs e)
        {
            // Keeps only the first character, e.g. "ab" becomes "a"; reassigning Text raises
            // TextChanged again, and that second pass stops because the length is now 1.
            if (1 < uiChar.Text.Length)
                uiChar.Text = uiChar.Text.Substring(0, 1);
            uiSeparator.Text = uiChar.Text;
            uiChar.MaxLength = 1;
        }

        private void uiSeparatorChar_CheckedChanged(object sender, EventArgs e)
        {
            uiChar.Enabled = true;
            // An empty custom box previews ';', which matches the fallback in OK_Click.
            uiSeparator.Text = (0 < uiChar.Text.Length) ? uiChar.Text : ";";
        }

        private void OK_Click(object sender, EventArgs e)
        {
            // The options are checked in order; if the custom option is picked but the box is
            // empty, ';' is used.
            if (uiComma.Checked)
                Separator = ',';
            else if (uiTabulator.Checked )
                Separator = '\t';
            else if (uiSemicolon.Checked)
                Separator = ';';
            else if (uiSeparatorChar.Checked)
                Separator = (0 < uiChar.Text.Length) ? uiChar.Text[0] : ';';
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
