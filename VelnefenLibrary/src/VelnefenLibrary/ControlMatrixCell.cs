using System;
using System.Windows.Forms;


namespace VelnefenLibrary
{

    /// <summary>
    /// Represents the base class user-control for individual controls in the matrix.
    /// </summary>
    public partial class ControlMatrixCell : UserControl
    {

        #region delegates, events


        /// <summary>
        /// Represents the delegate for writing a value to the device.
        /// </summary>
        /// <param name="control">The control that triggered the event.</param>
        /// <param name="page">The page entry of the matrix.</param>
        public delegate void DelegateWriteCell(UserControl control, PageTypeDefinition.Page page);

        /// <summary>
        /// Triggers the event to write the changed value in the cell.
        /// </summary>
        public DelegateWriteCell On_WriteCell;
        

        #endregion


        #region constructors

        /// <summary>
        /// Constructs the user control for a cell in the matrix.
        /// </summary>
        /// <param name="page">The page entry representing the cell in the matrix.</param>
        public ControlMatrixCell(PageTypeDefinition.Page page)
        {
            // A missing or invalid page entry is marked in red; MatrixPage itself is set by the
            // derived constructors.
            InitializeComponent();
            if (page == null || !page.IsValid) BackColor = System.Drawing.Color.LightCoral;
                        
        }

        #endregion


        #region properties

        /// <summary>
        /// A human-readable error message in case of failed writing operations.
        /// </summary>
        public string LastErrorMessage { get; protected set; }


        /// <summary>
        /// The last internal exception that has occurred.
        /// </summary>
        public Exception LastException { get; protected set; }


        /// <summary>
        /// Gets the matrix page entry.
        /// </summary>
        public PageTypeDefinition.Page MatrixPage { get; protected set; }


        /// <summary>
        /// Gets or sets the control reference to be passed to the event.
        /// </summary>
        public UserControl View { get; set; }

        #endregion


        #region events

        /// <summary>
        /// Gets a value that represents whether the user changed the value of the cell.
        /// </summary>
        public virtual bool HasChanged { get; }


        /// <summary>
        /// Triggers the event passing the current value to the device.
        /// </summary>
        /// <param name="data">The new value to write.</param>
        /// <returns>True if the action succeeded.</returns>
        public virtual bool WriteCell(object data)
        {
            var result = false;
            if (On_WriteCell != null)
            {
                // MatrixPage must be set here. The value goes into a new Page built from its
                // MBusData.
                var newItem = PageTypeDefinition.Page.Factory(MatrixPage.MBusData);
                // A null factory result or a rejected value returns false without raising the
                // event and leaves LastErrorMessage unchanged.
                if (newItem?.SetValue(data) ?? false)
                {
                    // View is passed as the control and stays null unless assigned.
                    On_WriteCell(View, newItem);
                    result = true;
                }
            }
            else
            {
                LastErrorMessage = "There is no writing function configured.";
            }

            // True only means the handler was called; the handler returns nothing about whether
            // the device accepted the value.
            return result;
        }

        #endregion

    }

}
