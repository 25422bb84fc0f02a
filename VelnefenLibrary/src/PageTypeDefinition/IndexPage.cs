namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps index_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class IndexPage : index_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IndexPage"/> class.
        /// </summary>
        public IndexPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public IndexPage(byte[] data)
            : base(data)
        {
        }
    }
}
