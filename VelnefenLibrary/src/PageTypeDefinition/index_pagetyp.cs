/*
 * Models an integer page held between a lower and an upper limit, built from explicit numbers, by
 * copying another page, or from semicolon-separated binary data. The Value setter is the one place
 * where values are checked. It sets IsValid and clips the stored number, so every path assigns
 * LowerLimit and UpperLimit before Value. The binary constructor lets the base parse the data,
 * then Initialize reads fields 6, 7 and 8 as lower limit, upper limit and value. DebugText and
 * DebugDiff add these three numbers to the base output, and DataToString renders the value
 * followed by a semicolon.
 */
using VelnefenLibrary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    // TypeID = 51
    [Serializable]
    public class index_pagetyp : Page
    {
        /// <summary>
        /// The same number 51 is passed literally to RegisterTypeAndId, and GetTypeId returns it
        /// through TypeID.
        /// </summary>
        internal const byte TypeId                  = 51;
        public static readonly byte TypeID          = TypeId;

        /// <summary>
        /// Register the page on startup
        /// </summary>
        internal static readonly bool RegisteredTypeAndId = RegisterTypeAndId(typeof(index_pagetyp), typeof(IndexPage), 51);

        public static bool EnableBoundaryCheck  = true;

        // Properties

        /// <summary>
        /// Lower boundary for list
        /// </summary>
        public int LowerLimit { get; set; }

        /// <summary>
        /// Upper boundary for list
        /// </summary>
        public int UpperLimit { get; set; }

        /// <summary>
        /// The internal-value or undefined, depending on if it has already been initialized.
        /// </summary>
        [XmlIgnore]
        private int m_Value;

        /// <summary>
        /// The current-value or undefined, depending on if it has already been initialized.
        /// </summary>
        public int Value
        {
            // Returns the clipped value, which can differ from the last number assigned.
            get => m_Value;
            // With limits 0..10, assigning 15 sets IsValid false and stores 10, and assigning -3
            // sets IsValid false and stores 0. In ReadOnly lock level the limits collapse onto the
            // value, so any number is accepted and stored unchanged.
            set
            {
                // if the min-max has not been set yet, due to the ReadOnly-Flag ...
                if (AccessLockLevel == EnumLockLevel.ReadOnly)
                {
                    // ... set the min-max ;)
                    LowerLimit  = Math.Min(value, int.MaxValue);
                    // Both limits now equal value, so the clipping below keeps value as it is.
                    UpperLimit  = Math.Min(value, int.MaxValue);

                    // set the valid flag forcefully to true
                    IsValid     = true;
                }
                // ... otherwise validate against the limits
                else
                {
                    // If LowerLimit is above UpperLimit, IsValid is false for every value. The
                    // clip then tests the lower limit first, so limits 5..2 with value 3 store 5.
                    IsValid     = (LowerLimit <= value) && (value <= UpperLimit);
                }

                // ==> clip to min/max and assign

                if (value < LowerLimit)  { m_Value = LowerLimit; }
                else
                if (UpperLimit < value)  { m_Value = UpperLimit; }
                else                     { m_Value = value; }
            }
        }


        // Overrides

        [XmlIgnore]
        public override Type ValueType      { get => typeof(int); }

        /// <summary>
        /// Exposes the clipped Value boxed as an int.
        /// </summary>
        [XmlIgnore]
        public override object ObjectValue  { get => Value; }

        /// <summary>
        /// Uses the static DataToString(object), so a Value of 7 gives "7;".
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString { get => DataToString(Value); }


        /// <summary>
        /// Get the debug output for a clean view 
        /// </summary>
        [XmlIgnore]
        public override string DebugText
        {
            // The three extra lines are skipped when the lock level is Invalid, as Initialize sets
            // after an exception.
            get
            {
                string strResult = base.DebugText;

                if (EnumLockLevel.Invalid != CurrentLockLevel)
                {
                    // An empty base text stays empty so the output has no leading blank line.
                    // Otherwise a missing trailing newline is added so the extra lines start on
                    // their own line.
                    if (String.IsNullOrEmpty(strResult))  { strResult = ""; }
                    else if ('\n' != strResult[strResult.Length - 1])  { strResult += "\n"; }

                    strResult += $"{"LowerLimit".PadLeft(PaddingDebugAttribute)} = {LowerLimit}\n";
                    strResult += $"{"UpperLimit".PadLeft(PaddingDebugAttribute)} = {UpperLimit}\n";
                    // The last line has no trailing newline.
                    strResult += $"{"Value".PadLeft(PaddingDebugAttribute)} = {Value}";
                }

                return strResult;
            }
        }

        // Constructors

        public index_pagetyp() : base()
        {
        }

        /// <summary>
        /// Lower limit, upper limit and value all take the same number, so the page is fixed to it.
        /// </summary>
        public index_pagetyp(byte row, byte column, int value, string identifier = "")
            : this(row, column, value, value, value, identifier)
        {
        }

        /// <summary>
        /// Create an index from its lower and upper limits, the current value and layer
        /// </summary>
        /// <param name="row">The row of the page</param>
        /// <param name="column">The column of the page</param>
        /// <param name="lowerLimit">The lower limit</param>
        /// <param name="upperLimit">The upper limit</param>
        /// <param name="value">The default value</param>
        /// <param name="layer">The default layer</param>
        public index_pagetyp(byte row, byte column, int lowerLimit, int upperLimit, int value, string identifier = "", int layer = 0)
            : base(row, column, identifier, layer, 0, -1, false, true, false, false, "", false, null, null, true)
        {
            // The limits are set first because the Value setter clips against them, and unset
            // limits are 0.
            LowerLimit  = lowerLimit;
            UpperLimit  = upperLimit;
            Value       = value;
        }

        /// <summary>
        /// Copy a page
        /// </summary>
        /// <param name="original">The original to copy from</param>
        public index_pagetyp(index_pagetyp original) : base(original)
        {
            // A null original leaves the limits and value at their defaults.
            if (original != null)
            {
                LowerLimit  = original.LowerLimit;
                UpperLimit  = original.UpperLimit;
                // Assigned after the copied limits so the setter checks it against them and
                // recomputes IsValid.
                Value       = original.Value;
            }
        }

        /// <summary>
        /// Initialize a page from binary data
        /// </summary>
        /// <param name="data">The data to initialize from</param>
        public index_pagetyp(byte[] data) : base(data)
        {
            // Initialize runs first and its Value assignment rewrites IsValid. The AND then
            // combines that result with the parse outcome.
            IsValid = Initialize() && IsValid;
        }


        /// <summary>
        /// Returns true only when at least nine semicolon-separated parts exist and all three
        /// numeric fields parse. A failed field is set to 0 and parsing goes on with the rest.
        /// Fewer parts change nothing and return false. An exception sets the lock level to Invalid
        /// and returns false.
        /// </summary>
        protected bool Initialize()
        {
            bool isSuccessfulInitialized = false;
            var  isOK = true;

            try
            {
                // For example, parts 6, 7 and 8 being "0", "10" and "4" give limits 0..10 and
                // value 4.
                List<byte[]> lstPageParts = BaseLibrary.Array.Split(MBusData, (byte) ';');
                // A null list compares as false here, so the method returns false.
                if (lstPageParts?.Count >= 9)
                {
                    string strValue;
                    int    intValue;
                    int    intIndex;

                    intIndex = 6;
                    strValue = Encoding.ASCII.GetString(lstPageParts[intIndex]);
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{intIndex}] : [{BaseLibrary.Byte.ToHex(lstPageParts[intIndex], " ")}]");
                    if (BaseLibrary.Parse.TryParse(strValue, 0, int.MinValue, out intValue))
                    {
                        DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{intIndex}] : {intValue} ('{strValue}')");
                        LowerLimit = intValue;
                    }
                    else
                    {
                        // Each failing field overwrites LastErrorMessage, so the message reports
                        // the last failure.
                        isOK = false;
                        LastErrorMessage = BaseLibrary.Parse.LastErrorMessageStatic;
                        LowerLimit = 0;
                    }

                    intIndex = 7;
                    strValue = Encoding.ASCII.GetString(lstPageParts[intIndex]);
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{intIndex}] : [{BaseLibrary.Byte.ToHex(lstPageParts[intIndex], " ")}]");
                    if (BaseLibrary.Parse.TryParse(strValue, 0, int.MaxValue, out intValue))
                    {
                        DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{intIndex}] : {intValue} ('{strValue}')");
                        UpperLimit = intValue;
                    }
                    else
                    {
                        isOK = false;
                        LastErrorMessage = BaseLibrary.Parse.LastErrorMessageStatic;
                        UpperLimit = 0;
                    }

                    intIndex = 8;
                    strValue = Encoding.ASCII.GetString(lstPageParts[intIndex]);
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{intIndex}] : [{BaseLibrary.Byte.ToHex(lstPageParts[intIndex], " ")}]");
                    if (BaseLibrary.Parse.TryParse(strValue, 0, int.MaxValue, out intValue))
                    {
                        DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{intIndex}] : {intValue} ('{strValue}')");
                        // Assigned after both limits so clipping uses the parsed range. With
                        // limits 0..10, a field of "15" stores 10 and IsValid becomes false.
                        Value = intValue;
                    }
                    else
                    {
                        isOK = false;
                        LastErrorMessage = BaseLibrary.Parse.LastErrorMessageStatic;
                        Value = 0;
                    }

                    // True only if none of the three fields failed.
                    isSuccessfulInitialized = isOK;
                }
            }
            catch (InvalidDataException Ex)
            {
                // Marking the page Invalid also suppresses the extra DebugText lines.
                CurrentLockLevel = EnumLockLevel.Invalid;

                // Frame 0 is this method, so the message is prefixed with its name.
                string currentMethod = new StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = currentMethod + $" : {Ex.Message}";
            }
            catch (Exception Ex)
            {
                CurrentLockLevel = EnumLockLevel.Invalid;

                string currentMethod = new StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = currentMethod + $" : {Ex.Message}";
            }

            return isSuccessfulInitialized;
        }


        // Functions

        /// <summary>
        /// Debug differences to other page.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override string DebugDiff(Page other, bool offline)
        {
            // Adds one line per differing limit or value, after making sure the base text ends in
            // a newline. A page of another type gives a single type line instead. Derived pages
            // such as layer_pagetyp pass the type test.
            string strResult = base.DebugDiff(other, offline);
            if (string.IsNullOrEmpty(strResult)) { strResult = ""; }
            else if ('\n' != strResult[strResult.Length - 1]) { strResult += "\n"; }

            if (other is index_pagetyp)
            {
                var otherPage = (index_pagetyp)other;

                if (LowerLimit != otherPage.LowerLimit)
                {
                    strResult += $"{"LowerLimit".PadLeft(PaddingDebugAttribute)} : A = {LowerLimit} <-> B = {otherPage.LowerLimit}\n";
                }

                if (UpperLimit != otherPage.UpperLimit)
                {
                    strResult += $"{"UpperLimit".PadLeft(PaddingDebugAttribute)} : A = {UpperLimit} <-> B = {otherPage.UpperLimit}\n";
                }

                if (Value != otherPage.Value)
                {
                    strResult += $"{"Value".PadLeft(PaddingDebugAttribute)} : A = {Value} <-> B = {otherPage.Value}\n";
                }
            }
            else
            {
                // A null other prints nothing after "B = ".
                strResult += "Type".PadLeft(PaddingDebugAttribute) + " : A = " + GetType().Name + " <-> B = " + other?.GetType().Name + "\n";
            }

            return strResult;
        }


        /// <summary>
        /// Set the value of the page.
        /// </summary>
        /// <param name="value"></param>
        public override bool SetValue(object value)
        {
            // Accepts either an int, or an object array of exactly three ints ordered value, lower
            // limit, upper limit. Anything else leaves the page unchanged, returns false and fills
            // LastErrorMessage.
            bool bResult = false;
            LastErrorMessage = "";

            if (value is int)
            {
                // Convert and set value!
                Value   = (int)value;
                // The result is true even when the value was clipped and IsValid became false.
                bResult = true;
            }
            else
            if (value is object[])
            {
                object[] arlValues = (object[])value;

                // For example, {4, 0, 10} gives limits 0..10 and value 4, while {15, 0, 10} stores
                // 10 and still returns true.
                if (arlValues.Length == 3 &&
                    arlValues[0] is int &&
                    arlValues[1] is int &&
                    arlValues[2] is int)
                {
                    // Convert and set values: Value, LowerLimit, UpperLimit
                    // Value is assigned after the new limits, so it is clipped against the
                    // limits in the same array.
                    LowerLimit = (int)arlValues[1];
                    UpperLimit = (int)arlValues[2];
                    Value      = (int)arlValues[0];
                    bResult    = true;
                }
                else
                {
                    // Missing or null elements are shown as empty in the message.
                    LastErrorMessage = string.Format("Data type expected are {{'{0}', '{1}', '{2}'}}, but got {{{3}, {4}, {5}}}.",
                                                     Value.GetType(),          LowerLimit.GetType(),   UpperLimit.GetType(),
                                                     ElementType(arlValues, 0), ElementType(arlValues, 1), ElementType(arlValues, 2));
                }
            }
            else
            {
                // A null value is shown with an empty type name.
                LastErrorMessage = string.Format("Data type expected is '{0}', but got {1}.", Value.GetType(), value?.GetType());
            }

            // Success sets the changed flag, and a failure leaves it as it was.
            HasBeenChanged |= bResult;
            return bResult;
        }


        public override string DataToString(Page page)
        {
            // Returns null for any page that is not an index_pagetyp or derived from it.
            return page is index_pagetyp ? DataToString((page as index_pagetyp).Value) : null;
        }


        public override byte GetTypeId()
        {
            return TypeID;
        }


        public static string DataToString(object value)
        {
            // Only a boxed int is accepted, so 7 gives "7;" while a byte or long gives null.
            return value is int ? $"{value};" : null;
        }


        private static Type ElementType(object[] values, int index)
        {
            // Gives null both past the end of the array and for a null element, which
            // string.Format prints as empty.
            return index < values.Length ? values[index]?.GetType() : null;
        }
    }
}
