namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps datum_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class DatePage : datum_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatePage"/> class.
        /// </summary>
        public DatePage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatePage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public DatePage(byte[] data)
            : base(data)
        {
        }
    }
}
