using System;
using System.Windows.Forms;

namespace VelnefenLibrary
{

    /// <summary>
    /// Represents a user control for matrix cells with numeric values.
    /// </summary>
    public partial class ControlNumber : ControlMatrixCell
    {

        #region constructors


        /// <summary>
        /// Constructs a default cell with a numeric value.
        /// </summary>
        public ControlNumber() : this(null, "Number Value", "n.a.", 0, "", 0, 0) { }


        /// <summary>
        /// Constructs a cell with a numeric value from a Page entry of the matrix.
        /// </summary>
        /// <param name="data">The Page entry of the matrix.</param>
        public ControlNumber(PageTypeDefinition.Page data) : this(data, "Number Value", "n.a.", 0, "", 0, 0) { }


        /// <summary>
        /// Constructs a cell with a numeric value.
        /// </summary>
        /// <param name="data">The Page entry of the matrix.</param>
        /// <param name="title">The title of the cell.</param>
        /// <param name="identifier">The identifier of the cell.</param>
        /// <param name="value">The current value of the cell.</param>
        /// <param name="unit">The unit dimension of the value.</param>
        /// <param name="minimum">The minimum value allowed by the cell.</param>
        /// <param name="maximum">The maximum value allowed by the cell.</param>
        public ControlNumber(PageTypeDefinition.Page data, string title, string identifier, int value, string unit, int minimum, int maximum): base(data)
        {
            InitializeComponent();
            try
            {
                // Set before Value, so ValueChanged compares against it and the start value is not
                // highlighted.
                OriginalValue = value;
                MatrixPage = data;
                Title = title;
                Position = $"[{(data == null ? "NULL" : $"{data?.Row:D02}|{data?.Column:D02}")}]";
                Identifier = identifier;
                // With null data this throws; the catch only records the exception and keeps the
                // given title.
                if (data.AccessLockLevel == PageTypeDefinition.EnumLockLevel.ReadOnly)
                {
                    // A read-only cell collapses its range to the value itself, e.g. value 42
                    // gives Minimum = Maximum = 42, so the up-down cannot move.
                    Minimum = Math.Min(value, int.MaxValue);
                    Maximum = Math.Min(value, int.MaxValue);
                }
                else
                {
                    // Minimum is applied first; NumericUpDown raises its Maximum when a new
                    // Minimum exceeds it.
                    Minimum = minimum;
                    Maximum = Math.Min(maximum, int.MaxValue);
                }

                Unit = unit;
                // Editable only while CurrentLockLevel is at or below AccessLockLevel.
                var isEditable = MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel;
                uiEdit.Visible = isEditable;
                uiCellValue.Enabled = isEditable;
                // Value comes after the range because NumericUpDown throws outside
                // Minimum..Maximum (default 0..100), and after the unit and lock settings, so such
                // a value ends in the catch with the cell still set up.
                Value = value;
            }
            catch (Exception e)
            {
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
        public int Value { get => (int)uiCellValue.Value; set => uiCellValue.Value = value; }


        /// <summary>
        /// Gets or sets the unit dimension of the value.
        /// </summary>
        public string Unit { get => uiCellUnit.Text; set => uiCellUnit.Text = value; }


        /// <summary>
        /// Gets or sets the minimum value allowed in the cell.
        /// </summary>
        public int Minimum 
        {
            // Reads back the label text, not the up-down; empty text counts as 0.
            get => string.IsNullOrEmpty(uiCellValueMin.Text) ? 0 : int.Parse(uiCellValueMin.Text);
            set { uiCellValueMin.Text = value.ToString(); uiCellValue.Minimum = value; }
        }


        /// <summary>
        /// Gets or sets the maximum value allowed in the cell.
        /// </summary>
        public int Maximum
        {
            get => string.IsNullOrEmpty(uiCellValueMax.Text) ? 0 : int.Parse(uiCellValueMax.Text);
            set { uiCellValueMax.Text = value.ToString(); uiCellValue.Maximum = value; }
        }


        #endregion


        #region events


        /// <summary>
        /// Triggered when the user changes the value in the numeric up-and-down.
        /// </summary>
        /// <param name="sender">The numeric up-and-down.</param>
        /// <param name="e">Additional event data</param>
        private void uiCellValue_ValueChanged(object sender, EventArgs e)
        {
            // Green while the value differs from the one given at construction.
            uiCellValue.BackColor = HasChanged ? System.Drawing.Color.DarkSeaGreen : System.Drawing.Color.GhostWhite;
        }


        /// <summary>
        /// Triggered when the user presses the write-to-device button.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">Additional event data</param>
        private void uiEdit_Click(object sender, EventArgs e)
        {
            // Writes whatever is shown, changed or not; the decimal is cast to the int the cell
            // uses.
            WriteCell((int)uiCellValue.Value);
        }


        #endregion

    }

}
