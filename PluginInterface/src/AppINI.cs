/*
 * Holds a record of company, address, city and country strings plus an integer ID and
 * authorization value. The constructor starts every string empty rather than null and both
 * integers at zero. Each property reads and writes its own backing field with no checks.
 */
using System;

namespace PluginInterface
{
    /// <summary>
    /// With binary serialization, the private fields are what gets stored, so renaming them changes
    /// the stored format.
    /// </summary>
    [Serializable()]
    public class AppINI
    {
        private string _strCompany;
        private string _strAddress;
        private string _strCity;
        private string _strCountry;
        private int _intID;
        private int _intAuthorization;
        #region constructor
        public AppINI()
        {
            _strCompany = "";
            _strAddress = "";
            _strCity = "";
            _strCountry = "";
            _intID = 0;

            _intAuthorization = 0;
        }
        #endregion
        public string Company
        {
            get { return _strCompany; }
            set { _strCompany = value; }
        }
        public string Address
        {
            get { return _strAddress; }
            set { _strAddress = value; }
        }
        public string City
        {
            get { return _strCity; }
            set { _strCity = value; }
        }
        public string Country
        {
            get { return _strCountry; }
            set { _strCountry = value; }
        }
        public int ID
        {
            get { return _intID; }
            set { _intID = value; }
        }
        public int Authorization
        {
            get { return _intAuthorization; }
            set { _intAuthorization = value; }
        }
    }
}
