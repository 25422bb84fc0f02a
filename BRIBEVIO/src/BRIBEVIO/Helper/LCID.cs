namespace BRIBEVIO.Helper
{
    /// <summary>
    /// Field LCID defines the speific id of a language.
    /// </summary>
    public class LCID
    {
        private int m_LCID;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LCID()
        {
            // 1031 is the German LCID and is used whenever no value is given.
            m_LCID = 1031;    // should be a save value hence let''s says "default"
        }

        /// <summary>
        /// Constructor initializing the object with a custom Language Character Identifier.
        /// </summary>
        /// <param name="value">Language Character Identifier</param>
        public LCID(int value)
        {
            m_LCID = value;
        }


        /// <summary>
        /// Provide a user friendly string explaining the Language Character Identifier assigned to and instance of object LCID.
        /// </summary>
        /// <returns>Return user friendly name of the Language Character Identifier. Falls back to the default string representation of the object.</returns>
        public override string ToString()
        {
            // Any LCID other than the three listed falls back to the type name.
            string result = base.ToString();

            switch (m_LCID)
            {
                case 1031:
                    result = "Deutsch";
                    break;

                case 1036:
                    result = "Französisch";
                    break;

                case 1033:
                    result = "Englisch";
                    break;
            }

            return result;
        }
        /// <summary>
        /// Set or Get the value of the Language Character Identifier.
        /// </summary>
        public int Value
        {
            get { return m_LCID; }
            set { m_LCID = value; }
        }
    }
}
