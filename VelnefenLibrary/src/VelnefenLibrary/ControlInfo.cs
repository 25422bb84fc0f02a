/*
 * Shows a title, the page's row and column and an identifier, with no editable value. HasChanged
 * is always false. An exception while filling the labels sets the title to Error and keeps the
 * exception in LastException.
 */
using System;
using System.Windows.Forms;

namespace VelnefenLibrary
{
    public partial class ControlInfo : ControlMatrixCell
    {
        #region Constructor

        public ControlInfo() : this(null) { }
        public ControlInfo(PageTypeDefinition.Page data) : this(data, "Info Value", "n.a.") { }

        public ControlInfo(PageTypeDefinition.Page data, String title, String identifier ) : base(data)
        {
            InitializeComponent();

            try
            {
                //Variable allocation
                MatrixPage = data;

                // Data prompt
                Title = title;
                // Row 3, column 12 shows as [03|12]; a null page shows [NULL].
                Position = "[" + (data == null ? "NULL" : string.Format("{0:D02}|{1:D02}", data?.Row, data?.Column)) + "]";
                Identifier = identifier;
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
        /// Nothing here can be edited, so the cell never reports a change.
        /// </summary>
        public override bool HasChanged => false;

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

        #endregion Properties
    }
}
