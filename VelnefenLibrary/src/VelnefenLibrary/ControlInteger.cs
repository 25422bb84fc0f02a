/*
 * Edits an integer cell of a matrix page. The constructor sets the limits from its arguments or,
 * on a read-only page, from the value itself, then applies the lock and the value. Any exception
 * on the way leaves the cell titled Error and stores it in LastException. The spinner turns green
 * while its value differs from the original, and the edit button passes the value to WriteCell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelnefenLibrary
{
    public partial class ControlInteger : ControlMatrixCell
    {
        #region Constructor

        public ControlInteger() : this(null) { }
        public ControlInteger(PageTypeDefinition.Page data) : this(data, "Integer Value", "n.a.", 0, 0, 0) { }

        public ControlInteger(PageTypeDefinition.Page data, String title, String identifier, int value, int minimum, int maximum) : base(data)
        {
            InitializeComponent();

            try
            {
                //Variable allocation
                OriginalValue = value;
                MatrixPage = data;

                // Data prompt
                Title = title;
                Position = "[" + (data == null ? "NULL" : string.Format("{0:D02}|{1:D02}", data?.Row, data?.Column)) + "]";
                Identifier = identifier;
                // On a read-only page both bounds equal the value, so a value of 42 gives the
                // range 42 to 42 and the spinner can hold only that number.
                if (data.AccessLockLevel == PageTypeDefinition.EnumLockLevel.ReadOnly)
                {
                    Minimum = Math.Min(value, int.MaxValue);
                    Maximum = Math.Min(value, int.MaxValue);
                }
                else
                {
                    Minimum = minimum;
                    Maximum = Math.Min(maximum, int.MaxValue);
                }
                // The edit button and the spinner are active only when the current lock level is
                // not above the page's access level.
                bool accessAllowed = (MatrixPage.CurrentLockLevel <= MatrixPage.AccessLockLevel);
                uiEdit.Visible = accessAllowed;
                uiCellValue.Enabled = accessAllowed;
                // The limits and the lock must be set first because NumericUpDown rejects a value
                // outside them, and that exception lands in the catch, titling the cell Error.
                Value = value;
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
        /// Captured before Value is set, so HasChanged starts out false.
        /// </summary>
        private int OriginalValue { get; set; }

        public override bool HasChanged => Value != OriginalValue;

        public String Title
        {
            get => uiTitle.Text;
            set => uiTitle.Text = value;
        }

        public String Position
        {
            get => uiPosition.Text;
            set => uiPosition.Text = value;
        }

        public String Identifier
        {
            get => uiCellIdentifier.Text;
            set => uiCellIdentifier.Text = value;
        }

        public int Value
        {
            get => (int)uiCellValue.Value;
            set => uiCellValue.Value = value;
        }

        public int Minimum
        {
            // Reads the limit from the label text, with an empty label counting as 0.
            get => String.IsNullOrEmpty(uiCellValueMin.Text) ? 0 : int.Parse(uiCellValueMin.Text);
            set
            {
                uiCellValueMin.Text = value.ToString();
                // Every int fits a decimal, so unlike the float cell this setter needs no
                // fallback.
                uiCellValue.Minimum = value;
            }
        }

        public int Maximum
        {
            get => String.IsNullOrEmpty(uiCellValueMax.Text) ? 0 : int.Parse(uiCellValueMax.Text);
            set
            {
                uiCellValueMax.Text = value.ToString();
                uiCellValue.Maximum = value;
            }
        }

        #endregion Properties

        private void uiCellValue_ValueChanged(object sender, EventArgs e)
        {
            // Recolors on every change: DarkSeaGreen while the value differs from OriginalValue,
            // GhostWhite once it matches again.
            uiCellValue.BackColor = HasChanged ? System.Drawing.Color.DarkSeaGreen : System.Drawing.Color.GhostWhite;
        }

        private void uiEdit_Click(object sender, EventArgs e)
        {
            WriteCell((int)uiCellValue.Value);
        }
    }
}
