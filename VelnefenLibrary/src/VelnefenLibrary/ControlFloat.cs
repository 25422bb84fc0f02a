/*
 * Edits a float cell of a matrix page. The constructor fills the labels and the spinner limits
 * from its arguments and the page's lock levels, then sets the value; any exception leaves the
 * cell titled Error with the exception kept in LastException. Each property reads and writes the
 * designer's controls directly. A spinner change recolors it by HasChanged, and the edit button
 * hands the value to WriteCell.
 */
using System;
using System.Windows.Forms;

namespace VelnefenLibrary
{
    public partial class ControlFloat : ControlMatrixCell
    {
        #region Constructor

        public ControlFloat() : this(null) { }
        public ControlFloat(PageTypeDefinition.Page data) : this(data, "Float Value", "n.a.", 0, "", 0, 0) { }

        public ControlFloat(PageTypeDefinition.Page data, String title, String identifier, float value, String unit, float minimum, float maximum) : base(data)
        {
            InitializeComponent();

            try
            {
                //Variable allocation
                this.OriginalValue = value;
                this.MatrixPage = data;

                // Data prompt
                this.Title = title;
                // Row and column are padded to two digits, so row 3, column 12 shows as [03|12],
                // and a null page shows [NULL].
                this.Position = "[" + (data == null ? "NULL" : string.Format("{0:D02}|{1:D02}", data?.Row, data?.Column)) + "]";
                this.Identifier = identifier;
                if (data.AccessLockLevel == PageTypeDefinition.EnumLockLevel.ReadOnly)
                {
                    // On a read-only page the bounds come from the value and fixed limits rather
                    // than from the minimum and maximum arguments.
                    this.Minimum = Math.Min(value, (float)-7.9228163e+28);
                    this.Maximum = Math.Min(value, (float)7.9228163e+28);
                }
                else
                {
                    this.Minimum = minimum;
                    this.Maximum = Math.Min(maximum, (float)7.9228163e+28);
                }
                this.Unit = unit;

                // When the current lock level is above the page's access level, the edit button is
                // hidden and the spinner disabled.
                bool accessAllowed = (MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel);
                uiEdit.Visible = accessAllowed;
                uiCellValue.Enabled = accessAllowed;
                // The limits and the lock are set first because NumericUpDown rejects a value
                // outside them, which would end in the catch below.
                this.Value = value;
            }

            catch (Exception ex)
            {
                Title = "Error";
                LastException = ex;
            }
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Set before Value, so HasChanged starts out false.
        /// </summary>
        private float OriginalValue { get; set; }

        public override bool HasChanged => Value != OriginalValue;


        public String Title
        {
            get =>                     uiTitle.Text;            
            set => uiTitle.Text =      value;
        }

        public String Position
        {
            get =>                    uiPosition.Text;
            set => uiPosition.Text =  value;
        }

        public String Identifier
        {
            get => uiCellIdentifier.Text;
            set => uiCellIdentifier.Text = value;
        }

        public float Value
        {
            get => (float)uiCellValue.Value;
            set => uiCellValue.Value = (decimal)value;
        }

        public String Unit
        {
            get => uiCellUnit.Text;
            set => uiCellUnit.Text = value;
        }

        public float Minimum
        {
            // The limit is read back from the label text, not from the spinner; an empty label
            // counts as 0.
            get => String.IsNullOrEmpty(uiCellValueMin.Text) ? 0 : float.Parse(uiCellValueMin.Text);
            set
            {
                uiCellValueMin.Text = value.ToString();
                try
                {
                    // A float beyond decimal's range makes this cast throw, and the catch sets the
                    // spinner minimum to decimal.MinValue while the label still shows the float.
                    uiCellValue.Minimum = (decimal)value;
                }
                catch (Exception)
                {
                    uiCellValue.Minimum = new decimal(-1, -1, -1, true, 0);
                }
            }
        }

        public float Maximum
        {
            get => String.IsNullOrEmpty(uiCellValueMax.Text) ? 0 : float.Parse(uiCellValueMax.Text);
            set
            {
                uiCellValueMax.Text = value.ToString();
                try
                {
                    // Only an OverflowException is caught here; the fallback is decimal.MaxValue,
                    // and the label keeps the requested float.
                    uiCellValue.Maximum = (decimal)value;
                }
                catch (OverflowException)
                {
                    uiCellValue.Maximum = new decimal(-1, -1, -1, false, 0);
                }
            }
        }

        #endregion Properties

        private void uiCellValue_ValueChanged(object sender, EventArgs e)
        {
            // DarkSeaGreen marks a value that differs from OriginalValue, and returning to the
            // original restores GhostWhite.
            uiCellValue.BackColor =  HasChanged ? System.Drawing.Color.DarkSeaGreen : System.Drawing.Color.GhostWhite;
            
        }

        private void uiEdit_Click(object sender, EventArgs e)
        {
            WriteCell((float)uiCellValue.Value);
        }


    }
}
