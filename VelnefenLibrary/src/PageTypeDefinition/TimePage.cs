namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps zeit_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class TimePage : zeit_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimePage"/> class.
        /// </summary>
        public TimePage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimePage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public TimePage(byte[] data)
            : base(data)
        {
        }
    }
}
