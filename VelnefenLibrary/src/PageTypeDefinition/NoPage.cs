namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps no_pagetyp, a blank page that still remembers which type byte it was read with.
    /// </summary>
    public class NoPage : no_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoPage"/> class.
        /// </summary>
        public NoPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public NoPage(byte[] data)
            : base(data)
        {
            // A null array leaves PageTypeId as the base set it; an empty array would throw here.
            if (data != null)
            {
                // The first byte is taken as the page type so a blank page keeps its original
                // type.
                PageTypeId = data[0];
            }
        }
    }
}
