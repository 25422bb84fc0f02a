/*
 * Holds two integer addresses and two strings, each behind a read-write property that stores
 * whatever it is given without checks.
 */
namespace MatrixAdministrator
{
    public class RW
    {
        private int _intPrimaryAddress;
        private int _intSecondaryAddress;
        private string _strManufacturerCode;
        private string _strVersionByte;

        /// <summary>
        /// Both addresses start at -1 and both strings start empty, which are the values seen until
        /// a setter runs; the setters accept negatives and null as well.
        /// </summary>
        public RW()
        {
            _intPrimaryAddress = -1;
            _intSecondaryAddress = -1;
            _strManufacturerCode = "";
            _strVersionByte = "";
        }

        public int PrimaryAddress
        {
            get { return _intPrimaryAddress; }
            set { _intPrimaryAddress = value; }
        }

        public int SecondaryAddress
        {
            get { return _intSecondaryAddress; }
            set { _intSecondaryAddress = value; }
        }

        public string ManufacturerCode
        {
            get { return _strManufacturerCode; }
            set { _strManufacturerCode = value; }
        }

        public string VersionByte
        {
            get { return _strVersionByte; }
            set { _strVersionByte = value; }
        }
    }
}
