using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Array = BaseLibrary.Array;
using Parse = BaseLibrary.Parse;

using static BaseLibrary.Byte;
using static BaseLibrary.StringHelper;


namespace PageTypeDefinition
{
    /// <summary>
    /// Class used to define the pagetyp float.
    /// </summary>
    [Serializable]
    public class
        float_pagetyp :
        Page
    {
        #region " Variables, arrays, ... "

        /// <summary>
        /// Used to initialize the TypId.
        /// </summary>
        internal const byte
            TypeId = 54;

        /// <summary>
        /// Control the range check functionality.
        /// </summary>
        public static bool
            EnableBoundaryCheck = true;


        /// <summary>
        /// Define the Pagetyp Id;
        /// </summary>
        public static readonly byte
            TypeID = 54;


        /// <summary>
        /// Holds the internal float value.
        /// </summary>
        [XmlIgnore]
        private float
            m_Value;


        /// <summary>
        /// Holds the lower boundary of the float value.
        /// </summary>
        public float
        LowerLimit
        { get; set; }


        /// <summary>
        /// Holds the upper boundary of the float value.
        /// </summary>
        public float
        UpperLimit
        { get; set; }


        /// <summary>
        /// Holds the physical unit for the float.
        /// </summary>
        public string
            Unit
        { get; set; }
        #endregion  // Variables, arrays, ...


        #region " Value access & check... "

        /// <summary>
        /// Holds the actual float value.
        /// </summary>
        public float
            Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // On a read-only page both limits are moved onto the new value, so it is always
                // valid and is never clamped.
                if (EnumLockLevel.ReadOnly == AccessLockLevel)
                {
                    // The value is capped at decimal.MaxValue as a float before it becomes both
                    // limits.
                    LowerLimit =
                    UpperLimit =
                        Math.Min(value, (float)decimal.MaxValue);
                    IsValid = true;
                }
                else
                {
                    // Validity is judged on the raw value before clamping, so an out-of-range
                    // input marks the page invalid even though a clamped value is stored.
                    IsValid = (LowerLimit <= value && value <= UpperLimit);
                }

                // Values are clamped into the limits, for example limits 0 to 10 and an input of
                // 12 store 10. The limits must therefore be set before Value.
                if (value < LowerLimit)
                    m_Value = LowerLimit;
                else if(UpperLimit < value)
                    m_Value = UpperLimit;
                else
                    m_Value = value;
            }
        }
        #endregion  // Value access & check...


        #region " Previously on...."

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
        /// Gets the value as object.
        /// </summary>
        [XmlIgnore]
        public override object ObjectValue
        {
            get
            {
                // Returns the clamped value, not necessarily the last value assigned.
                return Value;
            }
        }

        /// <summary>
        /// Gets a string which represents the binary data (M-Bus) needed to fully describe the instance inside a meter.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString
        {
            // Encodes only the value; the limits and unit are not part of this string.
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
                        if ('\n' != txt1[txt1.Length - 1])
                        {
                            txt1 += "\n";
                        }
                    }

                    // Extend ...
                    txt1 += string.Format("{0} = {1}\n", nameof(LowerLimit).PadLeft(PaddingDebugAttribute), LowerLimit);

                    txt1 += string.Format("{0} = {1}\n", nameof(UpperLimit).PadLeft(PaddingDebugAttribute), UpperLimit);

                    txt1 += string.Format("{0} = {1}\n", nameof(Value).PadLeft(PaddingDebugAttribute), Value);

                    txt1 +=
                        nameof(Unit).PadLeft(PaddingDebugAttribute) +
                        " = " + Unit;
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
        public float_pagetyp()
            : base()
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="float_pagetyp"/> class.
        /// </summary>
        /// <param name="row">The Row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="identifier">The identifier.</param>
        public float_pagetyp
            (byte row,
             byte column,
             float value,
             string unit = "",
             string identifier = "")

            : base
                  (row, column, identifier)
        {
            // Definition part
            LowerLimit =
            UpperLimit =
                value;
            // Unit has no effect on clamping, so its place in this order does not matter.
            Unit = unit;
            // Both limits equal the value at this point, so the value is stored unclamped and
            // marked valid.
            Value = value;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="float_pagetyp"/> class.
        /// </summary>
        /// <param name="original">The PageTyp instance to be cloned.</param>
        public float_pagetyp
            (float_pagetyp original)

            : base
                  ((Page)original)
        {
            // A null original leaves limits and value at zero.
            if (null != original)
            {
                // Definition part
                LowerLimit = original.LowerLimit;
                // Both limits are copied before the value so the value is clamped against the
                // original's range, not this page's defaults.
                UpperLimit = original.UpperLimit;
                // A null Unit on the original is copied as null.
                Unit = null == original.Unit ? null : new string(original.Unit.ToCharArray());
                // On a read-only page this assignment also resets both limits to the value.
                Value = original.Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="float_pagetyp"/> class.
        /// </summary>
        /// <param name="data">The MBus data of the complete pagetyp description.</param>
        /// /// <remarks>Data decoding should happen here.</remarks>
        public float_pagetyp(byte[] data)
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

            // Fields are separated by ';' in the raw data; the float page needs at least ten
            // fields, indices 6 to 9.
            List<byte[]>
                dataFields;

            // Exception handling
            try
            {
                // Locals with default values
                bool
                    evalResult = true;

                // Split input data
                dataFields = Array.Split(MBusData, (byte)';');

                // Is device valid base M-Bus data
                if (9 < dataFields?.Count)
                {
                    // Locals with default values
                    string
                        data = "";

                    // Fetch LowerLimit data String
                    data = Encoding.ASCII.GetString(dataFields[idx = 6]);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column, idx, dataFields[idx].ToHex()));

                    // Check string data
                    if (Parse.TryParse(data, 0f, float.MinValue, out var newValueX))
                    {
                        // Debug text
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} (\'{4}\')", this.Row, this.Column, idx, newValueX, data));

                        // Save this data
                        LowerLimit = newValueX;
                    }
                    else
                    {
                        // Set return value to failure
                        evalResult = false;

                        // Remember last error message (compact)
                        LastErrorMessage = Parse.LastErrorMessageStatic;

                        // Set invalid value
                        LowerLimit = 0;
                    }

                    // Fetch UpperLimit data string
                    data = Encoding.ASCII.GetString(dataFields[idx = 7]);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column,
                        idx, dataFields[idx].ToHex()));

                    // Check string data
                    if (Parse.TryParse(data, 0f, float.MaxValue, out var newValueY))
                    {
                        // Debug text
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} (\'{4}\')", this.Row, this.Column, idx, newValueY, data));

                        // Save this data
                        UpperLimit = newValueY;
                    }
                    else
                    {
                        // Set return value to failure
                        evalResult = false;

                        // Remember last error message (compact)
                        LastErrorMessage = Parse.LastErrorMessageStatic;

                        // Set invalid value
                        UpperLimit = 0;
                    }

                    // Fetch Value data string
                    data = Encoding.ASCII.GetString(dataFields[idx = 8]);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column,
                        idx, dataFields[idx].ToHex()));

                    // Check string data
                    if (Parse.TryParse(data, 0f, float.MaxValue, out var newValueZ))
                    {
                        // Debug text
                        DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3} (\'{4}\')", this.Row, this.Column, idx, newValueZ, data));

                        // Save this data
                        Value = newValueZ;
                    }
                    else
                    {
                        // Set return value to failure
                        evalResult = false;

                        // Remember last error message (compact)
                        LastErrorMessage = Parse.LastErrorMessageStatic;

                        // Set invalid value
                        Value = 0;
                    }

                    // Fetch Unit data string and check it
                    data = 0 < dataFields[idx = 9]?.Length
                        ? Encoding.ASCII.GetString(dataFields[idx]).Trim()
                        : "{empty}";

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}]  Hex[{2}] : [{3}]", this.Row, this.Column, idx, dataFields[idx].ToHex()));

                    // The unit is normalised by FixUnit; an empty field is passed in as the
                    // literal "{empty}".
                    Unit = FixUnit(data);

                    // Debug text
                    DebugInitialize?.Invoke(string.Format("[{0:D2}|{1:D2}] Data[{2}] : {3}", this.Row, this.Column, idx, Unit));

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
        /// <returns></returns>
        public override string DebugDiff(Page other, bool offline)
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
                    // Extend ...
                    txt1 += "\n";
                }
            }

            // Special type, full comparison
            if (other is float_pagetyp)
            {
                // Only the value is compared; differing limits or units are not reported.
                float_pagetyp other_cast = (float_pagetyp)other;

                // Exact float equality is used, so values that differ only by rounding are
                // reported as different.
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

            return txt1;
        }
        #endregion  // Operations...


        #region " Abstract implementation... "

        /// <summary>
        /// Set the object value and decoding it to the M-Bus float value.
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
                // Goes through the Value setter, so the input may be clamped and IsValid updated
                // while the result is still true.
                this.Value = (float)value;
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
        /// <param name="page">The page instance.</param>
        /// <returns>The resulting string.</returns>
        public override string DataToString(Page page)
        {
            // A page of another type gives null rather than an encoded string.
            return page is float_pagetyp
                ? DataToString((page as float_pagetyp).Value)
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
        /// Converts the stored value of the page type into a string which is according to the device/specification (used in MBUS packages).
        /// </summary>
        /// <param name="value">The current value.</param>
        /// <returns>The resulting string.</returns>
        public static
        string
        DataToString
            (object value)
        {
            // Local variables
            string
                result = value is float
                    ? VelnefenLibrary.VelnefenST.ToMBusString((float)value, "0.#########") + ";"
                    : null;

            // Example: a value of 3.25 is formatted with up to nine decimals and a ';' appended,
            // giving "3.25;"; non-float input gives null.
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
            RegisteredTypeAndId = RegisterTypeAndId(typeof(float_pagetyp), typeof(VelnefenLibrary.FloatPage), TypeID);
        #endregion  // Registration...
    }
}
