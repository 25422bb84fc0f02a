using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Array = BaseLibrary.Array;

using static BaseLibrary.Byte;
using static BaseLibrary.StringHelper;


namespace PageTypeDefinition
{
    /// <summary>
    /// Class used to define the pagetyp date.
    /// </summary>
    [Serializable]
    public class
        datum_pagetyp :
        Page
    {
        #region " Variables, arrays, ... "

        /// <summary>
        /// Used to initialize the TypId.
        /// </summary>
        internal const byte
            TypeId = 53;


        /// <summary>
        /// Holds the date value.
        /// </summary>
        public DateTime Value
        { get; set; }
        #endregion  // Variables, arrays, ...


        #region " Previously on...."

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        [XmlIgnore]
        public override Type ValueType
        {
            // Returns the type SetValue expects; only a DateTime is accepted.
            get
            {
                return typeof(DateTime);
            }
        }

        /// <summary>
        /// Gets the value as object.
        /// </summary>
        [XmlIgnore]
        public override object ObjectValue
        {
            get
            {
                // Returns the boxed date; its time part is kept here even though the encoded form
                // holds only day, month and year.
                return Value;
            }
        }

        /// <summary>
        /// Gets a string which represents the binary data (M-Bus) needed to fully describe the instance inside a meter.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString
        {
            // Encodes the date as a two-digit day, month and year, for example 5 March 2031
            // becomes "05.03.31;".
            get { return
                    DataToString(Value);
            }
        }


        /// <summary>
        /// Gets some data which describes the page in a more detailed way (for help and debug usage). This property is read only.
        /// </summary>
        [XmlIgnore]
        public override string DebugText
        {
            get
            {
                // Get base text
                var txt1 = base.DebugText;

                if (EnumLockLevel.Invalid != CurrentLockLevel)
                {
                    // Extend ...

                    if (string.IsNullOrEmpty(txt1))
                    {
                        txt1 = "";
                    }
                    else
                    {
                        if ('\n' != txt1[txt1.Length - 1])
                        {
                            txt1 += "\n";
                        }
                    }


                    // Extend ...
                    txt1 +=
                        nameof(Value).PadLeft(PaddingDebugAttribute) +
                        " = " + Value.ToShortDateString();
                }

                //Return
                return txt1;
            }
        }
        #endregion  // Previously on....


        #region " Operations... "

        /// <summary>
        /// DO NOT SERIALIZE!!! - default value needed for serialisation
        /// </summary>
        public datum_pagetyp()
            : base()
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="datum_pagetyp"/> class.
        /// </summary>
        /// <param name="row">The Page Row.</param>
        /// <param name="column">The Page Column.</param>
        /// <param name="value">The Date.</param>
        /// <param name="identifier">The identifier.</param>
        public datum_pagetyp
            (byte row,
             byte column,
             DateTime value,
             string identifier = "")

            : base
                  (row, column, identifier)
        {
            // Definition part
            this.Value = value;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="datum_pagetyp"/> class.
        /// </summary>
        /// <param name="original">The PageTyp instance to be cloned.</param>
        public datum_pagetyp
            (datum_pagetyp original)

            : base
                  ((Page)original)
        {
            // A null original leaves Value at DateTime.MinValue.
            if (null != original)
            {
                // Definition part
                Value = original.Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="datum_pagetyp"/> class.
        /// </summary>
        /// <param name="data">The MBus data of the complete pagetyp description.</param>
        /// /// <remarks>Data decoding should happen here.</remarks>
        public datum_pagetyp(byte[] data)
            : base(data)
        {
            //Initialize
            IsValid =
                Initialize() && IsValid;
        }


        /// <summary>
        /// Copies the M-Bus data to the value (Decoding).
        /// </summary>
        /// <returns>Value is true, if the evaluated value is valid.</returns>
        /// <remarks>Data decoding should happen here.</remarks>
        protected bool Initialize()
        {
            // Return value
            bool result = false;

            // Local variables
            int
                idx;

            List<byte[]>
                dataFields;

            // Exception handling
            try
            {
                // Locals with default values
                bool
                    evalResult = true;

                // Split input data
                dataFields = Array.Split(this.MBusData, (byte)';');

                // Is device valid base M-Bus data
                if (6 < dataFields?.Count)
                {
                    // Locals with default values
                    string
                        data = "";

                    // Fetch Date data String
                    data = Encoding.ASCII.GetString(dataFields[idx = 6]);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column, idx, dataFields[idx].ToHex()));
                    // The date field is split at '.'; an empty field gives null and so falls into
                    // the invalid format branch.
                    var splitData = 0 < dataFields[idx]?.Length
                        ? data.Split('.')
                        : null;

                    // Stays at DateTime.MinValue when the format is invalid, and that value is
                    // then stored as the page value.
                    var date = DateTime.MinValue;

                    // Check valid data
                    if (splitData?.Length >= 3)
                    {
                        // Fixed date, parse third part (year)
                        if ('-' == data.Substring(data.Length - 2)[0])
                        {
                            // A '-' as second last character marks a recurring date; the current
                            // year is used and only day and month are parsed. int.Parse throws on
                            // non-numeric text, which the outer catch turns into an invalid page.
                            date = new DateTime(DateTime.Today.Year,
                                int.Parse(splitData[1]),
                                int.Parse(splitData[0]));

                            // Make date in future if too old
                            if (date < DateTime.Today)
                            {
                                // Dates before today roll forward one year, so a recurring date is
                                // always today or later.
                                date = date.AddYears(1);
                            }
                        }
                        else
                        {
                            // Variable date, MBus data 2000-2099 => 00-99
                            if (!int.TryParse(splitData[2], out var year))
                            {
                                // Unparseable parts fall back to year 2014, month 1 and day 1
                                // rather than failing; an out-of-range month or day still throws
                                // in the DateTime constructor.
                                year = 14;
                            }
                            if (!int.TryParse(splitData[1], out var month))
                            {
                                month = 1;
                            }
                            if (!int.TryParse(splitData[0], out var day))
                            {
                                day = 1;
                            }

                            // Two-digit years are mapped into 2000 to 2099, so "15.06.31" gives 15
                            // June 2031.
                            date = new DateTime(year + 2000, month, day);
                        }
                    }

                    // Invalid format
                    else
                    {
                        // Try make error message
                        evalResult = false;

                        // Remember last error message (compact)
                        LastErrorMessage = "Invalid format (\'" + data + "\')";
                    }

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} (\'{4}\')", this.Row, this.Column, idx, date.ToShortDateString(), data));

                    // Save this data
                    Value = date;

                    // Set return value
                    result = evalResult;
                }
            }

            // Invalid data
            catch (System.IO.InvalidDataException e)
            {
                // Correct current lock level, so the message can be copied
                CurrentLockLevel = EnumLockLevel.Invalid;

                // Remember last error message
                LastErrorMessage = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name + " : " + e.Message;
            }

            // Any other error
            catch (Exception e)
            {
                // Correct current lock level, so the message can be copied
                CurrentLockLevel = EnumLockLevel.Invalid;

                // Remember last error message
                LastErrorMessage = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name + " : " + e.Message;
            }

            // Return value
            return result;
        }

        /// <summary>
        /// Returns a string which describes all differences to another instance of this type. (For tracking).
        /// </summary>
        /// <param name="other">Other instance for comparation.</param>
        /// <param name="offline">Flag which indicates that the instance isn't connected to a slave. (Loaded from a file)</param>
        /// <returns>The resulting string.</returns>
        public override
        string
        DebugDiff
            (Page other, bool offline)
        {
            // Get base text
            var txt1 = base.DebugDiff(other, offline);

            if (string.IsNullOrEmpty(txt1))
            {
                txt1 = "";
            }
            else
            {
                if ('\n' != txt1[txt1.Length - 1])
                {
                    txt1 += "\n";
                }
            }

            // Special type, full comparison
            if (other is datum_pagetyp)
            {
                datum_pagetyp other_cast = (datum_pagetyp)other;

                // Comparison uses the full DateTime, so different time parts are reported even if
                // the encoded dates are the same.
                if (!(Value == other_cast.Value))
                {
                    // Extend ...
                    txt1 += string.Format("{0} : A = {1} <-> B = {2}\n", nameof(Value).PadLeft(PaddingDebugAttribute), Value, other_cast.Value);
                }
            }
            else
            {
                // A null other gives an empty type name on the B side instead of throwing.
                txt1 +=
                    "Type".PadLeft(PaddingDebugAttribute) +
                    " : A = " + GetType().Name +
                    " <-> B = " + other?.GetType().Name + "\n";
            }

            // Return value
            return txt1;
        }
        #endregion  // Operations...


        #region " Abstract implementation... "

        /// <summary>
        ///  Set the object value and decoding it to the M-Bus string representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the type was correct and the value has been stored; otherwise <c>false</c>.</returns>
        public override
        bool
        SetValue
            (object value)
        {
            // Local variables
            bool
                result = false;

            // Reset error string
            LastErrorMessage = "";

            // Try set value
            if (value is DateTime date)
            {
                // The time part is stored as given but dropped when the date is encoded.
                this.Value = date;
                result = true;
            }

            // Cannot
            else
            {
                // A null value reaches this branch and is reported with an empty type name.
                LastErrorMessage = string.Format("Data type expected is \'{0}\', but got {1}.", Value.GetType(), value?.GetType());
            }

            // Set dirty flag
            HasBeenChanged |= result;

            // Return value
            return result;
        }

        /// <summary>
        /// Converts the stored value type into a string which is according to the device/specification (used in MBUS packages).
        /// </summary>
        /// <param name="page">the page instance</param>
        /// <returns>The resulting string.</returns>
        public override
        string
        DataToString
            (Page page)
        {
            return page is datum_pagetyp
                ? DataToString((page as datum_pagetyp).Value)
                : null;
        }

        /// <summary>
        /// Converts the stored datime value of the page type into a string which is according to the device/specification (used in MBUS packages).
        /// </summary>
        /// <param name="value">the current object value</param>
        /// <returns>The resulting string.</returns>
        public static
        string
        DataToString
            (object value)
        {
            // Local variables
            string
                result = value is DateTime
                    ? string.Format("{0:d2}.{1:d2}.{2:d2};", ((DateTime)value).Day, ((DateTime)value).Month, ((DateTime)value).Year % 100)
                    : null;

            // Only the year modulo 100 is written, so 1999 and 2099 both encode as 99.
            return result;
        }

        /// <summary>
        /// Gets the Id for this page type.
        /// </summary>
        /// <returns></returns>
        public override byte GetTypeId()
        {
            // TypeID is declared further down but is a static readonly initialised before any
            // instance exists.
            return TypeID;
        }
        #endregion  // Abstract implementation...


        #region " Registration... "

        /// <summary>
        /// Define the PagetypId;
        /// </summary>
        public static readonly byte
            TypeID = 53;

        /// <summary>
        /// Register this page type and it's ID number for automatic creation from binary data.
        /// </summary>
        /// <remarks>Don't remove this code segment or you'll definetiely run into problems.</remarks>
        internal static readonly
            bool
            RegisteredTypeAndId = RegisterTypeAndId(typeof(datum_pagetyp), typeof(VelnefenLibrary.DatePage), TypeID);
        #endregion  // Registration...
    }
}
