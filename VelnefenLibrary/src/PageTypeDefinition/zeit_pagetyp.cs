/*
 * Represents a page holding a time of day, registered under type id 57 together with TimePage. The
 * time is kept in a DateTime whose date is fixed at 1 January 2000 when it is read from data. When
 * built from raw bytes, Initialize runs after the base constructor, reads field 6 of MBusData as
 * hours and minutes separated by a colon, and stores the result or DateTime.MinValue.
 * MBusDataString and DataToString write the value back as two-digit hours and minutes followed by
 * a semicolon. SetValue accepts only a DateTime and raises HasBeenChanged, and DebugText and
 * DebugDiff extend the base debug output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BaseLibrary;
using VelnefenLibrary;
using IxmeRen;

namespace PageTypeDefinition
{
    /// <summary>
    /// <para>Page, containing a readout time with type identifier 57.
    /// <para/>See also <seealso cref="zeit_pagetyp"/>
    [Serializable]
    public class zeit_pagetyp : Page
    {
        #region Private Fields
        #endregion

        #region Internal Fields

        /// <summary>
        /// Copied into TypeID below, which GetTypeId returns and the registration call uses.
        /// </summary>
        internal const byte TypeId = 57;

        #endregion

        #region Accessors

        /// <summary>
        /// DataToString writes only the hour and minute, but DebugDiff compares the full value,
        /// date and seconds included.
        /// </summary>
        public DateTime Value
        {
            get;
            set;
        }

        [XmlIgnore]
        public override Type ValueType
        {
            get => typeof(DateTime);
        }

        [XmlIgnore]
        public override object ObjectValue
        {
            get => Value;
        }

        /// <summary>
        /// Example: a value of 7:05 gives "07:05;"; the date and seconds are dropped.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString
        {
            get => DataToString(Value);
        }

        [XmlIgnore]
        public override string DebugText
        {
            // Adds the value as a short time string, whose format follows the current culture, but
            // only while the lock level is not Invalid. A newline is inserted first when a
            // non-empty base text does not already end in one.
            get
            {
                string st = base.DebugText;

                if (EnumLockLevel.Invalid != CurrentLockLevel)
                {
                    if (string.IsNullOrEmpty(st))
                    {
                        st = "";
                    }
                    else
                    {
                        if ('\n' != st[st.Length - 1])
                        {
                            st += '\n';
                        }
                    }
                    st += "Value".PadLeft(PaddingDebugAttribute) + " = " + Value.ToShortTimeString();
                }

                return st;
            }
        }

        #endregion

        #region Public and Private Methods

        #region Constructors

        public zeit_pagetyp()
        {
        }

        public zeit_pagetyp(byte row, byte column, DateTime value, string identifier = "")
            : base(row, column, identifier)
        {
            Value = value;
        }

        public zeit_pagetyp(zeit_pagetyp original)
            : base(original)
        {
            // A null original leaves Value at its default, DateTime.MinValue.
            if (null != original)
            {
                Value = original.Value;
            }
        }

        public zeit_pagetyp(byte[] data)
            : base(data)
        {
            // Initialize is the first operand, so it always runs; IsValid ends true only when
            // parsing succeeded and the base had left IsValid true.
            IsValid = Initialize() && IsValid;
        }

        #endregion

        #region Initialization & Debugging

        /// <summary>
        /// <para>Initializes the object with the binary data in <see cref="Page.MBusData"/>.
        /// </summary>
        /// <returns>True if data has been parsed successfully, false otherwise.</returns>
        protected bool Initialize()
        {
            bool retVal = false;
            bool result = true;

            try
            {
                List<byte[]> splitAccumData = BaseLibrary.Array.Split(MBusData, DataDelimiter);

                // Field 6 holds the time text, so at least seven fields must exist; otherwise
                // Initialize returns false and Value is not touched.
                if (6 < splitAccumData?.Count)
                {
                    string text = "";
                    int pos;
                    DateTime value = DateTime.MinValue;

                    byte[] rawData = splitAccumData[pos = 6];

                    text = System.Text.Encoding.ASCII.GetString(rawData);

                    // Splitting on ':' turns "12:30:15" into three parts, of which only the first
                    // two are used, so seconds are ignored.
                    string[] split = 0 < rawData?.Length ? text.Split(':') : null;

                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{pos}] : [{BaseLibrary.Byte.ToHex(rawData, " ")}]");

                    if(2 <= split.Length)
                    {
                        // Both parts must parse for a value to be set; if either fails, the
                        // minimum date is stored and the result counts as failure.
                        if (Parse.TryParse(split[0], 00, 00, out int hour) && Parse.TryParse(split[1], 00, 00, out int minute))
                        {
                            // Parsed parts 7 and 45 give 07:45 on 1 January 2000. If the parsed
                            // hour exceeded 23 or the minute 59, the DateTime constructor would
                            // throw, and the catch below would mark the page Invalid.
                            if ((0 <= hour) && (0 <= minute))
                            {
                                value = new DateTime(2000, 1, 1, hour, minute, 0);
                            }
                            else
                            {
                                result = false;
                                LastErrorMessage = $"Invalid format ('{text}')";
                            }
                        }
                        else
                        {
                            result = false;
                            LastErrorMessage = $"Invalid format ('{text}')";
                        }
                    }
                    else
                    {
                        result =false;
                        LastErrorMessage = $"Invalid format ('{text}')";
                    }

                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{pos}] : {value.ToShortTimeString()} ('{text}')");

                    // Stored even after a failed parse, so any time this object held before is
                    // overwritten.
                    Value = value;

                    retVal = result;
                }
            }
            catch (InvalidDataException ex)
            {
                // Any exception marks the page Invalid and records "Initialize : " followed by the
                // exception text; retVal stays false.
                CurrentLockLevel = EnumLockLevel.Invalid;
                string methodName = new StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = methodName + " : " + ex.Message;
            }
            catch (Exception ex)
            {
                CurrentLockLevel = EnumLockLevel.Invalid;
                string methodName = new StackTrace().GetFrame(0).GetMethod().Name;
                LastErrorMessage = methodName + " : " + ex.Message;
            }

            return retVal;
        }

        public override string DebugDiff(Page other, bool offline)
        {
            string st = base.DebugDiff(other, offline);

            if (string.IsNullOrEmpty(st))
            {
                st = "";
            }
            else
            {
                if ('\n' != st[st.Length - 1])
                {
                    st += '\n';
                }
            }

            if (other is zeit_pagetyp)
            {
                zeit_pagetyp otherPage = (zeit_pagetyp)other;

                // DateTime.Compare looks at the full value down to ticks, so two pages showing the
                // same hours and minutes still differ when their dates or seconds differ.
                if (0 != DateTime.Compare(this.Value, otherPage.Value))
                {
                    st += $"{"Value".PadLeft(PaddingDebugAttribute)} : A = {Value} <-> B = {otherPage.Value}\n";
                }
            }
            else
            {
                // Also taken when other is null, in which case the B side comes out empty.
                st += "Type".PadLeft(PaddingDebugAttribute) + " : A = " + GetType().Name + " <-> B = " + other?.GetType().Name + "\n";
            }

            return st;
        }

        /// <summary>
        /// Only a boxed DateTime is accepted. The error message is cleared first, and on failure it
        /// names DateTime as the expected type by way of the current Value.
        /// </summary>
        public override bool SetValue(object value)
        {
            bool retVal = false;

            LastErrorMessage = "";

            if (value is DateTime)
            {
                Value = (DateTime)value;

                retVal = true;
            }
            else
            {
                LastErrorMessage = string.Format("Data type expected is '{0}', but got {1}.",
                                                        Value.GetType(), value?.GetType());
            }

            // The changed flag is raised on success and never cleared here.
            HasBeenChanged |= retVal;

            return retVal;
        }

        public override string DataToString(Page page)
        {
            return (page is zeit_pagetyp) ? DataToString(((page as zeit_pagetyp).Value)) : null;
        }

        public override byte GetTypeId()
        {
            return TypeID;
        }

        /// <summary>
        /// Writes two-digit hours and minutes in 24-hour form, so 23:05:59 gives "23:05;"; anything
        /// that is not a DateTime, null included, gives null.
        /// </summary>
        public static string DataToString(object value)
        {
            return (value is DateTime) ? $"{((DateTime)value).Hour:d2}:{((DateTime)value).Minute:d2};" : null;
        }

        #endregion

        #endregion

        #region Static Sections

        public static readonly byte TypeID = TypeId;
        /// <summary>
        /// Calls RegisterTypeAndId for this class, TimePage and TypeID during static
        /// initialization; this class never reads the stored result.
        /// </summary>
        internal static readonly bool RegisteredTypeAndId = RegisterTypeAndId(typeof(zeit_pagetyp),
                                                                              typeof(TimePage),
                                                                              TypeID);

        #endregion
    }
}
