namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps list_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class ListPage : list_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListPage"/> class.
        /// </summary>
        public ListPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ListPage(byte[] data)
            : base(data)
        {
        }
    }
}
