using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelnefenLibrary
{
    /// <summary>
    /// Cell for showing current date value
    /// </summary>
    public partial class ControlDate : ControlMatrixCell
    {
        /// <summary>
        /// Default control
        /// </summary>
        public ControlDate() : this(null, "Date Value", "n.a.", DateTime.Now)
        { }

        /// <summary>
        /// Control for specified page
        /// </summary>
        /// <param name="data">Underlying data (and associated details)</param>
        public ControlDate(PageTypeDefinition.Page data) : this(data, "Date Value", "n.a.", DateTime.Now)
        { }

        /// <summary>
        /// Control for specified page, title and identifier
        /// </summary>
        /// <param name="data">Underlying definitions for page data</param>
        /// <param name="title">Title of value (e.g. name)</param>
        /// <param name="identifier">(DIF) identifier</param>
        /// <param name="value">Current value</param>
        public ControlDate(PageTypeDefinition.Page data, string title, string identifier, DateTime value) : base(data)
        {
            InitializeComponent();
            try
            {
                // HasChanged compares the picker's value against this reading.
                OriginalValue = value;

                // Store data
                MatrixPage = data;

                // Fill in display data
                Title = title;
                // Shown as "[row|column]" with two-digit padding, or "[NULL]" without a page.
                Position = "[" + ((data == null) ? "NULL" : string.Format("{0:D02}|{1:D02}", data?.Row, data?.Column)) + "]";
                Identifier = identifier;
                // The picker only accepts values within its MinDate to MaxDate range; a value
                // outside throws and the catch below sets the title to "Error".
                Value = value;

                // Button edit (visibility)
                bool lockLevelOk = (MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel);
                // The edit button and picker are usable only when the current lock level is at or
                // below the page's access level.
                uiEdit.Visible = lockLevelOk;
                uiCellValue.Enabled = lockLevelOk;
            }
            catch (Exception ex)
            {
                Title = "Error";
                LastException = ex;
            }
        }

        /// <summary>
        /// Original value read before user start editing
        /// </summary>
        private DateTime OriginalValue
        { get; set; }

        /// <summary>
        /// Indicates if value has been changed by user
        /// </summary>
        public override bool HasChanged
        {
            // Compares the full DateTime including time of day, while the picker shows only day,
            // month and year, so a time difference counts as a change that is not visible.
            get => (Value != OriginalValue);
        }

        /// <summary>
        /// Title of state.
        /// </summary>
        public string Title
        {
            get => uiTitle.Text;
            set => uiTitle.Text = value;
        }

        /// <summary>
        /// Display position of page data associated with control
        /// </summary>
        public string Position
        {
            get => uiPosition.Text;
            set => uiPosition.Text = value;
        }

        /// <summary>
        /// Identifier of state
        /// </summary>
        public string Identifier
        {
            get => uiCellIdentifier.Text;
            set => uiCellIdentifier.Text = value;
        }

        /// <summary>
        /// Date value
        /// </summary>
        public DateTime Value
        {
            get => uiCellValue.Value;
            set => uiCellValue.Value = value;
        }

        private void uiCellValue_ValueChanged(object sender, EventArgs e)
        {
            uiCellValue.BackColor = HasChanged ? Color.DarkSeaGreen : Color.GhostWhite;
        }

        private void uiEdit_Click(object sender, EventArgs e)
        {
            // Write to 'underlying data' matrix instance
            WriteCell(uiCellValue.Value);
        }
    }
}
