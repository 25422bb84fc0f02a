using System;
using System.Windows.Forms;

namespace VelnefenLibrary
{

    /// <summary>
    /// Represents a user control for matrix cells with a list of values for selection.
    /// </summary>
    public partial class ControlListValues : ControlMatrixCell
    {

        #region constructors


        /// <summary>
        /// Constructs a default cell with a list of values.
        /// </summary>
        public ControlListValues() : this(null, "List Value", "n.a.", 0, null) { }


        /// <summary>
        /// Constructs a cell with a list of values from a Page entry of the matrix.
        /// </summary>
        /// <param name="data">The Page entry of the matrix.</param>
        public ControlListValues(PageTypeDefinition.Page data) : this(data, "List Value", "n.a.", 0, null) { }


        /// <summary>
        /// Constructs a cell with a list of values.
        /// </summary>
        /// <param name="data">The Page entry of the matrix.</param>
        /// <param name="title">The title of the cell.</param>
        /// <param name="identifier">The identifier of the cell.</param>
        /// <param name="value">The current value of the cell.</param>
        /// <param name="listItems">The list of values of the cell.</param>
        public ControlListValues(PageTypeDefinition.Page data, string title, string identifier, int value, string[] listItems): base(data)
        {
            InitializeComponent();
            try
            {
                // Set before any selection change, so the SelectedIndexChanged handler compares
                // against it and the initial selection is not highlighted.
                OriginalValue = value;
                MatrixPage = data;
                Title = title;
                // Row 3, column 12 shows as "[03|12]"; null data shows "[NULL]".
                Position = $"[{(data == null ? "NULL" : $"{data?.Row:D02}|{data?.Column:D02}")}]";
                Identifier = identifier;
                // The list is still empty here, so the setter clamps to Items.Count - 1 = -1 and
                // clears the selection; the real index is applied below once the items exist.
                Value = value;

                if (listItems != null)
                {
                    uiCellValue.Enabled = true;
                    foreach (string item in listItems) uiCellValue.Items.Add(item);
                    // An index past the end of the list falls back to the first entry; an index
                    // below -1 throws and ends in the catch.
                    if (value >= uiCellValue.Items.Count) value = 0;
                    uiCellValue.SelectedIndex = value;
                }
                else
                {
                    uiCellValue.Enabled = false;
                }
                // Editable only while CurrentLockLevel is at or below AccessLockLevel. With null
                // data this throws, so the parameterless constructor always ends in the catch.
                var isEditable = MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel;
                uiEdit.Visible = isEditable;
                uiCellValue.Enabled = isEditable;
            }
            catch (Exception e)
            {
                // Errors are kept in LastException instead of leaving the constructor, so the cell
                // is still created.
                Title = "Error";
                LastException = e;

            }
        }

        #endregion


        #region properties


        /// <summary>
        /// The value of the cell before it was edited.
        /// </summary>
        private int OriginalValue { get; set; }


        /// <summary>
        /// Gets a value that represents whether the user changed the value of the cell.
        /// </summary>
        public override bool HasChanged { get { return Value != OriginalValue; } }


        /// <summary>
        /// Gets or sets the title of the cell.
        /// </summary>
        public string Title { get => uiTitle.Text; set => uiTitle.Text = value; }
        

        /// <summary>
        /// Gets or sets the position of the cell.
        /// </summary>
        public string Position { get => uiPosition.Text; set => uiPosition.Text = value; }


        /// <summary>
        /// Gets or sets the identifier of the cell.
        /// </summary>
        public string Identifier { get => uiCellIdentifier.Text; set => uiCellIdentifier.Text = value; }


        /// <summary>
        /// Gets or sets the current value of the cell.
        /// </summary>
        public int Value { get => uiCellValue.SelectedIndex; set => uiCellValue.SelectedIndex = Math.Min(value, uiCellValue.Items.Count - 1); }


        #endregion


        #region events


        /// <summary>
        /// Triggered when the user changes the selection in the combo box.
        /// </summary>
        /// <param name="sender">The combo box.</param>
        /// <param name="e">Additional event data</param>
        private void uiCellValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            uiCellValue.BackColor = HasChanged ? System.Drawing.Color.DarkSeaGreen : System.Drawing.Color.GhostWhite;
        }


        /// <summary>
        /// Triggered when the user presses the write-to-device button.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">Additional event data</param>
        private void uiEdit_Click(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, so nothing is written; the index is sent,
            // not the item text.
            if (uiCellValue.SelectedIndex >= 0) WriteCell(uiCellValue.SelectedIndex);
        }


        #endregion

    }

}
