namespace PageTypeDefinition
{
    public class NumberPage : nummer_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberPage"/> class.
        /// </summary>
        public NumberPage()
            : base()
        {
        }

        /// <summary>
        /// Raw page bytes go unchanged to nummer_pagetyp for parsing.
        /// </summary>
        public NumberPage(byte[] data)
            : base(data)
        {
        }
    }
}
