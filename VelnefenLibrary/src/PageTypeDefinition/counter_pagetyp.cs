using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Array = BaseLibrary.Array;
using Parse = BaseLibrary.Parse;
using Tuple = System.Tuple;

using static BaseLibrary.Byte;
using static BaseLibrary.StringHelper;

namespace PageTypeDefinition
{
    /// <summary>
    /// Class used to define the pagetyp counter. (MBus related)
    /// </summary>
    [Serializable]
    public class
        counter_pagetyp :
        Page
    {
        #region " Variables, arrays, ... "

        /// <summary>
        /// Define the PagetypId;
        /// </summary>
        public static readonly byte
            TypeID = 52;

        /// <summary>
        /// Used to initialize the TypId.
        /// </summary>
        internal const byte
            TypeId = 52;


        /// <summary>
        /// Holds the internal meter reading value.
        /// </summary>
        [XmlIgnore]
        public float MeterReading
        { get; set; }


        /// <summary>
        /// Holds the internal resolution value.
        /// </summary>
        [XmlIgnore]
        public uint HighResolutionRest
        { get; set; }


        /// <summary>
        /// Holds the physical unit of the meter.
        /// </summary>
        public string Unit
        { get; set; }


        /// <summary>
        /// Defines the counter's resolution.
        /// </summary>
        public byte AfterPointDigits
        { get; set; }

        #endregion  // Variables, arrays, ...


        #region " Previously on...."

        /// <summary>
        /// Short for the MeterReading.
        /// </summary>
        [XmlIgnore]
        public float? Value
        {
            // Returns the reading wrapped as a nullable, so the getter never yields null even
            // though the type allows it.
            get
            {
                return MeterReading;
            }
            set
            {
                // A null assignment is ignored and leaves the current reading in place; only a
                // real number replaces it.
                if (value.HasValue)
                {
                    MeterReading = value.Value;
                }
            }
        }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        [XmlIgnore]
        public override Type ValueType
        {
            get
            {
                return typeof(float);
            }
        }

        /// <summary>
        /// Gets the value as object (the meter reading).
        /// </summary>
        [XmlIgnore]
        public override object ObjectValue
        {
            get
            {
                return MeterReading;
            }
        }

        /// <summary>
        /// Gets a string which represents the binary data (M-Bus) needed to fully describe the instance inside a meter.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString
        {
            get
            {
                return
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

                // Only pages that decoded without an exception get the field lines; an invalid
                // page shows just the base text.
                if (EnumLockLevel.Invalid != CurrentLockLevel)
                {
                    // Extend ...

                    if (string.IsNullOrEmpty(txt1))
                    {
                        txt1 = "";
                    }
                    else
                    {
                        // The base text may or may not end in a newline, so one is added only when
                        // missing to keep each field on its own line.
                        if ('\n' != txt1[txt1.Length - 1])
                        {
                            txt1 += "\n";
                        }
                    }

                    // Extend ...
                    txt1 += string.Format("{0} = {1}\n", nameof(MeterReading).PadLeft(PaddingDebugAttribute), MeterReading);

                    txt1 += string.Format("{0} = {1}\n", nameof(HighResolutionRest).PadLeft(PaddingDebugAttribute), HighResolutionRest);

                    txt1 +=
                        nameof(this.Unit).PadLeft(PaddingDebugAttribute) +
                        " = " + this.Unit + "\n";

                    // The last field line has no trailing newline, so callers that append further
                    // text must add their own separator.
                    txt1 += string.Format("{0} = {1}", nameof(AfterPointDigits).PadLeft(PaddingDebugAttribute), AfterPointDigits);
                }

                //Return
                return txt1;
            }
        }


        /// <summary>
        /// Loads the complete contents of this class from another pagetyp.
        /// </summary>
        /// <param name="other">instance of another PageType</param>
        /// <returns>Value is true if loading was successful of false in case of an error. </returns>
        public override bool takeValueFrom(Page other)
        {
            // Return value
            bool result = false;

            try
            {
                // A page of another type leaves this page untouched and the method returns false
                // without setting the dirty flag.
                if (other is counter_pagetyp)
                {
                    counter_pagetyp other_cast = (counter_pagetyp)other;

                    // Definition part
                    Value = other_cast.Value;

                    // Unit is not taken over here, so after a copy this page keeps its own unit
                    // text.
                    HighResolutionRest = other_cast.HighResolutionRest;

                    AfterPointDigits = other_cast.AfterPointDigits;

                    // Any successful take marks the page as changed; copyValueFrom overrides this
                    // flag afterwards.
                    HasBeenChanged = true;

                    // Set return value
                    result = true;
                }

                // Not found
            }
            catch (Exception exc)
            {
                // Exceptions are kept rather than thrown, so callers must read the false result
                // and LastException.
                LastException = exc;
            }

            return result;
        }

        /// <summary>
        /// Determines whether two memory cells have the same value.
        /// </summary>
        /// <param name="other">Another memory cells for value comparison.</param>
        /// <returns>
        ///   <c>true</c> if the instances have the same value; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>Note: This is a shallow comparison. (Could be better)</remarks>
        public override bool hasSameValue(Page other)
        {
            // Return value
            bool result = false;

            try
            {
                if (other is counter_pagetyp)
                {
                    // Only the reading is compared; two counters with different resolution rest,
                    // unit or digits still count as equal.
                    counter_pagetyp other_cast = (counter_pagetyp)other;

                    // Compare values
                    result =
                        Value == other_cast.Value;
                }

                // Not found
            }
            catch (Exception exc)
            {
                LastException = exc;
            }

            return result;
        }

        /// <summary>
        /// Copies the value from another memory cell.
        /// </summary>
        /// <param name="other">Another memory cell to copy the value from.</param>
        /// <param name="setDirtyFlag">The value the changed attribute of this page is set to after copying.</param>
        /// <returns>true if the value has been copied; otherwise, <c>false</c>.</returns>
        /// <remarks>Note: This is a shallow comparison. (Could be better)</remarks>
        public override bool copyValueFrom(Page other, bool setDirtyFlag = false)
        {
            // Return value
            bool result = takeValueFrom(other);

            // Runs after the copy and even when it failed, so the dirty flag always ends up as the
            // given value.
            HasBeenChanged = setDirtyFlag;

            return result;
        }
        #endregion  // Previously on....


        #region " Operations... "

        /// <summary>
        /// DO NOT SERIALIZE!!! - default value needed for serialisation
        /// </summary>
        public counter_pagetyp()
            : base()
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="counter_pagetyp"/> class.
        /// </summary>
        /// <param name="row">The Row.</param>
        /// <param name="column">The column.</param>
        /// <param name="meterReading">The M-Bus meter reading part of the counter.</param>
        /// <param name="highResolutionRest">The M-Bus resolution rest part of the counter.</param>
        /// <param name="unit">The unit of the counter.</param>
        /// <param name="afterPointDigits">The Resolution of the counter.</param>
        /// <param name="identifier">The identifier.</param>
        public counter_pagetyp
            (byte row,
             byte column,
             float meterReading, uint highResolutionRest,
             string unit, byte afterPointDigits,
             string identifier = "")

            : base
                  (row, column, identifier)
        {
            // Definition part
            MeterReading = meterReading;

            // The reading and the resolution rest are stored independently; nothing here checks
            // that they agree.
            HighResolutionRest = highResolutionRest;

            this.Unit = unit;

            this.AfterPointDigits = afterPointDigits;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="counter_pagetyp"/> class.
        /// </summary>
        /// <param name="original">The PageTyp instance to be cloned.</param>
        public counter_pagetyp
            (counter_pagetyp original)

            : base
                  ((Page)original)
        {
            // A null original leaves all definition fields at their defaults instead of throwing
            // here.
            if (null != original)
            {
                // Definition part
                MeterReading = original.MeterReading;

                HighResolutionRest = original.HighResolutionRest;

                // A null Unit on the original is copied as null.
                Unit = null == original.Unit ? null : new string(original.Unit.ToCharArray());

                AfterPointDigits = original.AfterPointDigits;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="counter_pagetyp"/> class.
        /// </summary>
        /// <param name="data">The MBus data of the complete pagetyp description.</param>
        /// /// <remarks>Data decoding should happen here.</remarks>
        public counter_pagetyp(byte[] data)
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

            // Fields are separated by ';' in the raw data; the counter needs at least nine fields,
            // indices 6 to 8.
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
                if (8 < dataFields?.Count)
                {
                    // Locals with default values
                    string
                        data = "";

                    // Fetch MeterReading data String
                    data = Encoding.ASCII.GetString(dataFields[idx = 6]);

                    // Split the reading to get its resolution
                    var splitData = 0 < dataFields[idx]?.Length
                        ? data.Split('.')
                        : null;

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column, idx, dataFields[idx].ToHex()));

                    // Check string data
                    if (Parse.TryParse(data, 0, float.MaxValue, out var newValueX))
                    {
                        // Debug text
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} (\'{4}\')", this.Row, this.Column, idx, newValueX, data));

                        // Save this data
                        MeterReading = newValueX;
                    }

                    else
                    {
                        // Set return value to failure
                        evalResult = false;

                        // Remember last error message (compact)
                        LastErrorMessage = Parse.LastErrorMessageStatic;

                        // Set invalid value
                        MeterReading = 0;
                    }

                    // Fetch HighResolution Data string
                    data = Encoding.ASCII.GetString(dataFields[idx = 7]);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column, idx, dataFields[idx].ToHex()));

                    // Check string data
                    if (Parse.TryParse(data, uint.MinValue, uint.MaxValue, out var newValueY))
                    {
                        // Debug text
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} (\'{4}\')", this.Row, this.Column, idx, newValueY, data));

                        // Save this data
                        HighResolutionRest = newValueY;
                    }
                    else
                    {
                        // Set return value to failure
                        evalResult = false;

                        // Remember last error message (compact)
                        LastErrorMessage = Parse.LastErrorMessageStatic;

                        // Set invalid value
                        HighResolutionRest = 0;
                    }

                    // Fetch Unit data string
                    string unit = "";

                    // Check string data
                    unit = 0 < dataFields[idx = 8]?.Length
                        ? Encoding.ASCII.GetString(dataFields[idx]).Trim()
                        : "{empty}";

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column, idx, dataFields[idx].ToHex()));

                    // The unit is normalised by FixUnit; an empty field is passed in as the
                    // literal "{empty}".
                    Unit = FixUnit(unit);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3}", this.Row, this.Column, idx, Unit));

                    // Save resolution
                    AfterPointDigits = (byte)(splitData?.Length > 1 ? splitData[1].Length : 0);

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
            if (other is counter_pagetyp)
            {
                counter_pagetyp other_cast = (counter_pagetyp)other;

                // Exact float equality is used, so readings that differ only by rounding are
                // reported as different.
                if (!(MeterReading == other_cast.MeterReading))
                {
                    // Extend ...
                    txt1 += string.Format("{0} : A = {1} <-> B = {2}\n", nameof(MeterReading).PadLeft(PaddingDebugAttribute), MeterReading, other_cast.MeterReading);
                }

                if (!(HighResolutionRest == other_cast.HighResolutionRest))
                {
                    // Extend ...
                    txt1 += string.Format("{0} : A = {1} <-> B = {2}\n", nameof(HighResolutionRest).PadLeft(PaddingDebugAttribute), HighResolutionRest, other_cast.HighResolutionRest);
                }

                // Units are compared after trimming, so surrounding spaces alone are not reported
                // as a difference.
                if (!string.Equals(this.Unit?.Trim(), other_cast.Unit?.Trim()))
                {
                    // Extend ...
                    txt1 +=
                        "Unit".PadLeft(PaddingDebugAttribute) +
                        " : A = \'" + this.Unit + "\' <-> B = \'" + other_cast.Unit + "\'";
                }

                // This line and the unit line end without a newline, so a following difference is
                // appended on the same line.
                if (!(this.AfterPointDigits == other_cast.AfterPointDigits))
                {
                    // Extend ...
                    txt1 += string.Format("{0} : A = \'{1}\' <-> B = \'{2}\'", nameof(AfterPointDigits).PadLeft(PaddingDebugAttribute), AfterPointDigits, other_cast.AfterPointDigits);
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

            return txt1;
        }
        #endregion  // Operations...


        #region " Abstract implementation... "

        /// <summary>
        /// Set the object value and decoding it to the M-Bus meter reading.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>true if the type was correct and the value has been stored; otherwise false.</returns>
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
            if (value is float)
            {
                // A plain float replaces only the reading; rest and digits keep their previous
                // values.
                this.MeterReading = (float)value;
                result = true;
            }
            else if (value is Tuple<float, uint>)
            {
                // A pair sets reading and resolution rest but leaves the digit count unchanged.
                var data = (Tuple<float, uint>)value;

                this.MeterReading = data.Item1;
                this.HighResolutionRest = data.Item2;
                result = true;
            }
            else if (value is Tuple<float, uint, byte>)
            {
                // A triple sets all three numeric fields; Unit is never changed by SetValue.
                var data = value as Tuple<float, uint, byte>;

                this.MeterReading = data.Item1;
                this.HighResolutionRest = data.Item2;
                this.AfterPointDigits = data.Item3;
                result = true;
            }
            else if (value is object[])
            {
                var data = value as object[];

                // The array must hold exactly three elements of exactly these types; otherwise
                // false is returned with no error message.
                if (3 == data.Length &&
                    data[0] is float &&
                    data[1] is uint &&
                    data[2] is byte)
                {
                    this.MeterReading = (float)data[0];
                    this.HighResolutionRest = (uint)data[1];
                    this.AfterPointDigits = (byte)data[2];

                    result = true;
                }
            }

            // Cannot
            else
            {
                // A null value reaches this branch and is reported with an empty type name.
                LastErrorMessage = string.Format("Data type expected is \'{0}\', but got {1}.", MeterReading.GetType(), value?.GetType());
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
            // Only the reading is encoded; rest, unit and digits are not part of this string.
            return page is counter_pagetyp
                ? DataToString((page as counter_pagetyp).MeterReading)
                : null;
        }

        /// <summary>
        /// Gets the Id for this page type.
        /// </summary>
        /// <returns></returns>
        public override byte GetTypeId()
        {
            // Returns the same number as the TypeId constant; both must stay equal for
            // registration and decoding to match.
            return TypeID;
        }

        /// <summary>
        /// Converts the stored MeterReading value of the page type into a string which is according to the device/specification (used in MBUS packages).
        /// </summary>
        /// <param name="value">the current object value</param>
        /// <returns>The resulting string.</returns>
        public static string DataToString(object value)
        {
            // Local variables
            string
                result = (value is float)
                    ? VelnefenLibrary.VelnefenST.ToMBusString((float)value, "0.#########") + ";"
                    : null;

            // Example: a reading of 12.5 is formatted with up to nine decimals and a ';' appended,
            // giving "12.5;"; non-float input gives null.
            return result;
        }
        #endregion  // Abstract implementation...


        #region " Registration... "

        /// <summary>
        /// Register this page type and it's ID number for automatic creation from binary data.
        /// </summary>
        /// <remarks>Don't remove this code segment or you'll definetiely run into problems.</remarks>
        internal static readonly
            bool
            RegisteredTypeAndId = RegisterTypeAndId(typeof(counter_pagetyp), typeof(VelnefenLibrary.CounterPage), TypeID);

        #endregion  // Registration...
    }
}
