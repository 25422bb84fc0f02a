using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelnefenLibrary
{
    /// <summary>
    /// Cell for showing current counter values (with high-resolution rest and after point digits)
    /// </summary>
    public partial class ControlCounter : ControlMatrixCell
    {
        /// <summary>
        /// Default control
        /// </summary>
        public ControlCounter() : this(null, "Counter Value", "n.a.", 0.0f, "", 0, 0)
        { }

        /// <summary>
        /// Control for specified page
        /// </summary>
        /// <param name="data">Underlying data (and associated details)</param>
        public ControlCounter(PageTypeDefinition.Page data) : this(data, "Counter Value", "n.a.", 0.0f, "", 0, 0)
        { }

        /// <summary>
        /// Control for specified page, title and identifier
        /// </summary>
        /// <param name="data">Underlying definitions for page data</param>
        /// <param name="title">Title of value (e.g. name)</param>
        /// <param name="identifier">(DIF) identifier</param>
        /// <param name="value">Current value</param>
        /// <param name="unit">Value unit (e.g. kWh)</param>
        /// <param name="highResolutionRest">High resolution counter rest</param>
        /// <param name="afterPointDigits">Value after point digits</param>
        public ControlCounter(PageTypeDefinition.Page data, string title, string identifier, float value, string unit, uint highResolutionRest, byte afterPointDigits) : base(data)
        {
            InitializeComponent();
            try
            {
                // Set before Value so the TextChanged handler fired by the Value assignment
                // compares against this reading and leaves the field unhighlighted.
                OriginalValue = value;

                // Store data
                MatrixPage = data;

                // Fill in display data
                Title = title;
                // Row and column are zero-padded to two digits, e.g. row 3, column 7 shows
                // "[03|07]"; without a page it shows "[NULL]".
                Position = "[" + ((data == null) ? "NULL" : string.Format("{0:D02}|{1:D02}", data?.Row, data?.Column)) + "]";
                Identifier = identifier;
                HighResolutionRest = highResolutionRest;
                AfterPointDigits = afterPointDigits;
                Value = value;
                Unit = unit;
                OriginalValue = value;

                // Button edit (visibility)
                bool lockLevelOk = (MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel);
                // Editing is allowed when the current lock level is at or below the page's access
                // level; equal levels pass.
                uiEdit.Visible = lockLevelOk;
                uiCellValue.Enabled = lockLevelOk;
            }
            catch (Exception ex)
            {
                // Fields set before the failure keep their values; the rest keep their designer
                // defaults, and the exception is kept for the caller.
                Title = "Error";
                LastException = ex;
            }
        }

        /// <summary>
        /// Original value read before user start editing
        /// </summary>
        private float OriginalValue
        { get; set; }

        /// <summary>
        /// Indicates if value has been changed by user
        /// </summary>
        public override bool HasChanged
        {
            get => !float.TryParse(uiCellValue.Text, out float val) || val != OriginalValue;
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
        /// Counter value
        /// </summary>
        public float Value
        {
            // Parses with the current culture; text that is not a number throws.
            get => float.Parse(uiCellValue.Text);
            set => uiCellValue.Text = value.ToString();
        }

        /// <summary>
        /// Value unit (e.g. °C)
        /// </summary>
        public string Unit
        {
            get => uiCellUnit.Text;
            set => uiCellUnit.Text = value;
        }

        /// <summary>
        /// High resolution counter rest
        /// </summary>
        public uint HighResolutionRest
        {
            // An empty label reads as 0 instead of throwing.
            get => (string.IsNullOrEmpty(uiCellHighResolutionRest.Text)) ? 0 : uint.Parse(uiCellHighResolutionRest.Text);
            set => uiCellHighResolutionRest.Text = value.ToString();
        }

        /// <summary>
        /// After point digits
        /// </summary>
        public int AfterPointDigits
        {
            get => (string.IsNullOrEmpty(uiCellAfterPointDigits.Text)) ? 0 : int.Parse(uiCellAfterPointDigits.Text);
            set => uiCellAfterPointDigits.Text = value.ToString();
        }

        private void uiCellValue_TextChanged(object sender, EventArgs e)
        {
            float val;
            // Unparsable text counts as changed, so invalid input stays highlighted.
            bool changed = !float.TryParse(uiCellValue.Text, out val) || val != OriginalValue;
            uiCellValue.BackColor = changed ? Color.DarkSeaGreen : Color.GhostWhite;
        }

        private void uiEdit_Click(object sender, EventArgs e)
        {
            // Write to 'underlying data' matrix instance
            float val = 0;
            // Text that does not parse is not written and no message is shown.
            if (float.TryParse(uiCellValue.Text, out val))
            {
                WriteCell(val);
            }
        }
    }
}
