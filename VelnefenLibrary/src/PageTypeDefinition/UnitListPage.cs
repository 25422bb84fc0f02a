namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps unit_list_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class UnitListPage : unit_list_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitListPage"/> class.
        /// </summary>
        public UnitListPage()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitListPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public UnitListPage(byte[] data)
            : base(data)
        {
        }
    }
}
