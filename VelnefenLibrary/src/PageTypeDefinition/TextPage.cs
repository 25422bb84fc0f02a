namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps text_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class TextPage : text_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextPage"/> class.
        /// </summary>
        public TextPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public TextPage(byte[] data)
            : base(data)
        {
        }
    }
}
