namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps info_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class InfoPage : info_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoPage"/> class.
        /// </summary>
        public InfoPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public InfoPage(byte[] data)
            : base(data)
        {
        }
    }
}
