/*
 * Serializable record of one reading, held as three strings: name, value and unit, each with a
 * plain read-write property.
 */
using System; 

namespace Device {      
    [Serializable]
    public class DataPoint {
        private string _strName;
        private string _strValue;
        private string _strUnit; 

        public string Name { 
            get { 
                return _strName; 
            } 
            set { 
                _strName = value; 
            }
        }

        public string Value {
            get {
                return _strValue;
            }
            set {
                _strValue = value;
            }
        }

        /// <summary>
        /// GetDataPointList fills this from its regex Unit group, so the text keeps its square
        /// brackets and anything after them, and is empty when a record has no unit.
        /// </summary>
        public string Unit {
            get {
                return _strUnit;
            }
            set {
                _strUnit = value;
            }
        }
    }
}
