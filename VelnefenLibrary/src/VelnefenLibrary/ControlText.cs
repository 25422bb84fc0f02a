using System;
using System.Windows.Forms;

namespace VelnefenLibrary
{

    /// <summary>
    /// Represents a user control for matrix cells with text values.
    /// </summary>
    public partial class ControlText : ControlMatrixCell
    {

        #region constructors


        /// <summary>
        /// Constructs a default cell with a text value.
        /// </summary>
        public ControlText() : this(null, "Text Value", "n.a.", "") { }


        /// <summary>
        /// Constructs a cell with a text value from a Page entry of the matrix.
        /// </summary>
        /// <param name="data">The Page entry of the matrix.</param>
        public ControlText(PageTypeDefinition.Page data) : this(data, "Text Value", "n.a.", "") { }


        /// <summary>
        /// Constructs a cell with a text value.
        /// </summary>
        /// <param name="data">The Page entry of the matrix.</param>
        /// <param name="title">The title of the cell.</param>
        /// <param name="identifier">The identifier of the cell.</param>
        /// <param name="value">The current value of the cell.</param>
        public ControlText(PageTypeDefinition.Page data, string title, string identifier, string value): base(data)
        {
            InitializeComponent();
            try
            {
                // Set before Value, so TextChanged compares against it and the start text is not
                // highlighted.
                OriginalValue = value;
                MatrixPage = data;
                Title = title;
                Position = $"[{(data == null ? "NULL" : $"{data?.Row:D02}|{data?.Column:D02}")}]";
                Identifier = identifier;
                Value = value;
                // With null data this throws and the catch shows "Error" as title. ReadOnly still
                // allows selecting and copying the text while the box is enabled.
                uiCellValue.ReadOnly = MatrixPage.AccessLockLevel == PageTypeDefinition.EnumLockLevel.ReadOnly;
                // Editable only while CurrentLockLevel is at or below AccessLockLevel; a disabled
                // box blocks selection as well as input.
                var isEditable = MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel;
                uiEdit.Visible = isEditable;
                uiCellValue.Enabled = isEditable;
            }
            catch (Exception e)
            {
                // Errors stay in LastException instead of leaving the constructor.
                Title = "Error";
                LastException = e;

            }
        }

        #endregion


        #region properties


        /// <summary>
        /// The value of the cell before it was edited.
        /// </summary>
        private string OriginalValue { get; set; }


        /// <summary>
        /// Gets a value that represents whether the user changed the value of the cell.
        /// </summary>
        public override bool HasChanged { get { return !Value.Equals(OriginalValue); } }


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
        public string Value { get => uiCellValue.Text; set => uiCellValue.Text = value; }


        #endregion


        #region events


        /// <summary>
        /// Triggered when the user changes the text in the text box.
        /// </summary>
        /// <param name="sender">The text box.</param>
        /// <param name="e">Additional event data</param>
        private void uiCellValue_TextChanged(object sender, EventArgs e)
        {
            // The comparison is ordinal, so a difference in case or trailing spaces alone counts
            // as a change.
            uiCellValue.BackColor = HasChanged ? System.Drawing.Color.DarkSeaGreen : System.Drawing.Color.GhostWhite;
        }


        /// <summary>
        /// Triggered when the user presses the write-to-device button.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">Additional event data</param>
        private void uiEdit_Click(object sender, EventArgs e)
        {
            // Sends the text as typed, including empty text, whether or not it changed.
            WriteCell(uiCellValue.Text);
        }


        #endregion

    }

}
