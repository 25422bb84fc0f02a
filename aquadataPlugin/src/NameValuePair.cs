namespace aquadataPlugin
{
    /// <summary>
    /// One entry of a list bound to a combo box: the shown text and the value behind it.
    /// </summary>
    public class NameValuePair
    {
        private string _strName;
        private string _strValue;

        public NameValuePair(string strName, string strValue)
        {
            _strName = strName;
            _strValue = strValue;
        }

        public string Name
        {
            get { return _strName; }
        }

        public string Value
        {
            get { return _strValue; }
        }
    }
}
