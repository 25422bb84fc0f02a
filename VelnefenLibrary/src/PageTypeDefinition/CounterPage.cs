namespace PageTypeDefinition
{
    /// <summary>
    /// Wraps counter_pagetyp without adding members, so both constructors leave all parsing and
    /// defaults to the base type.
    /// </summary>
    public class CounterPage : counter_pagetyp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CounterPage"/> class.
        /// </summary>
        public CounterPage()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CounterPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public CounterPage(byte[] data)
            : base(data)
        {
        }
    }
}
