namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps float_pagetyp without adding members; the byte constructor passes raw page data
    /// straight to the base.
    /// </summary>
    public class FloatPage : float_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FloatPage"/> class.
        /// </summary>
        public FloatPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public FloatPage(byte[] data)
            : base(data)
        {
        }
    }
}
