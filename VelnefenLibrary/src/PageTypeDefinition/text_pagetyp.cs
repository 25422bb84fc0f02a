/*
 * Represents a page whose payload is one ASCII text field, registered under type id 65 together
 * with TextPage. When built from raw bytes, the base constructor runs first and Initialize then
 * splits MBusData at DataDelimiter and takes field 6 as Value; a failed parse lowers IsValid, and
 * an exception sets CurrentLockLevel to Invalid with a message in LastErrorMessage. The text
 * leaves the page through MBusDataString and DataToString as the text followed by a semicolon, and
 * SetValue can replace it, which raises HasBeenChanged. DebugText and DebugDiff add a Value line
 * to the base class's debug output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using BaseLibrary;
using VelnefenLibrary;
using IxmeRen;

namespace PageTypeDefinition
{
    /// <summary>
    /// <para>Page, containing text with type identifier 65.
    /// <para/>See also <seealso cref="text_pagetyp"/>
    [Serializable]
    public class text_pagetyp : Page
    {
        #region Private Fields
        #endregion

        #region Internal Fields

        /// <summary>
        /// Kept as a compile-time constant so the static TypeID field below can copy it; GetTypeId
        /// reports it and the registration call passes it on.
        /// </summary>
        internal const byte TypeId = 65;

        #endregion

        #region Accessors

        /// <summary>
        /// The page's text. Unlike the computed members below it carries no XmlIgnore, so XML
        /// serialization writes it; it may be null.
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// SetValue names this type in its error message when it is given something other than a
        /// string.
        /// </summary>
        [XmlIgnore]
        public override Type ValueType
        {
            get => typeof(string);
        }

        [XmlIgnore]
        public override object ObjectValue
        {
            get => Value;
        }

        /// <summary>
        /// Example: Value "abc" gives "abc;"; a null Value gives null, because null fails the
        /// string test in DataToString.
        /// </summary>
        [XmlIgnore]
        public override string MBusDataString
        {
            get => DataToString(Value);
        }

        [XmlIgnore]
        public override string DebugText
        {
            // Adds the Value line only while the lock level is not Invalid. It first makes sure a
            // non-empty base text ends in a newline so the line starts fresh; an empty base text
            // yields just the Value line.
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
                    st += "Value".PadLeft(PaddingDebugAttribute) + " = " + Value;
                }

                return st;
            }
        }

        #endregion

        #region Public and Private Methods

        #region Constructors

        public text_pagetyp()
        {
        }

        public text_pagetyp(byte row, byte column, string value, string identifier = "")
            : base(row, column, identifier)
        {
            Value = value;
        }

        public text_pagetyp(text_pagetyp original)
            : base(original)
        {
            // A null original leaves Value at its default of null.
            if (null != original)
            {
                // Copies the characters into a new string; a null Value on the source page stays
                // null.
                Value = (null == original.Value) ? null : new string(original.Value.ToCharArray());
            }
        }

        /// <summary>
        /// Initialize is the first operand, so it always runs; IsValid ends true only when parsing
        /// succeeded and the base had left IsValid true.
        /// </summary>
        public text_pagetyp(byte[] data)
            : base(data)
        {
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

            try
            {
                List<byte[]> splitAccumData = BaseLibrary.Array.Split(MBusData, DataDelimiter);

                // Field 6 holds the text, so at least seven fields must exist. With fewer, or with
                // a null split result, Initialize returns false and leaves Value and the lock
                // level untouched.
                if (6 < splitAccumData?.Count)
                {
                    string text = "";
                    int pos;

                    byte[] rawData = splitAccumData[pos = 6];

                    // ASCII decoding replaces any byte above 127 with '?', and nothing is trimmed,
                    // so padding spaces stay in Value.
                    text = System.Text.Encoding.ASCII.GetString(rawData);

                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}]  Hex[{pos}] : [{BaseLibrary.Byte.ToHex(rawData, " ")}]");
                    DebugInitialize?.Invoke($"[{Row:D2}|{Column:D2}] Data[{pos}] : {text}");

                    Value = text;

                    retVal = true;
                }
            }
            catch (InvalidDataException ex)
            {
                // Any exception marks the whole page Invalid, which also hides the Value line in
                // DebugText; retVal stays false.
                CurrentLockLevel = EnumLockLevel.Invalid;
                // Frame 0 of a new stack trace is this method, so the message reads "Initialize :
                // " followed by the exception text.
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

        /// <summary>
        /// Returns the base differences plus at most one line of its own: a Value line when both
        /// are text pages whose trimmed texts differ, or a Type line otherwise.
        /// </summary>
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

            if (other is text_pagetyp)
            {
                text_pagetyp otherPage = (text_pagetyp)other;

                // Because of trimming, "abc " and "abc" count as equal, while the output line
                // still shows both values untrimmed; two null values are also equal.
                if (!string.Equals(this.Value?.Trim(), otherPage.Value?.Trim()))
                {
                    st += "Value".PadLeft(PaddingDebugAttribute) + " : A = '" + Value + "' <-> B = '" + otherPage.Value + "'\n";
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
        /// Only a string is accepted; null fails the type test and leaves Value unchanged.
        /// </summary>
        public override bool SetValue(object value)
        {
            bool retVal = false;

            // Cleared on every call so that text left over from an earlier failure is not reported
            // after a success.
            LastErrorMessage = "";

            if (value is string)
            {
                Value = (string)value;

                retVal = true;
            }
            else
            {
                LastErrorMessage = string.Format("Data type expected is '{0}', but got {1}.",
                                                        ValueType, value?.GetType());
            }

            // The flag is raised here on success and never cleared, so one successful call keeps
            // the page marked as changed.
            HasBeenChanged |= retVal;

            return retVal;
        }

        public override string DataToString(Page page)
        {
            // Pages of any other type, and null, yield null.
            return (page is text_pagetyp) ? DataToString(((page as text_pagetyp).Value)) : null;
        }

        public override byte GetTypeId()
        {
            return TypeID;
        }

        public static string DataToString(object value)
        {
            return (value is string) ? string.Format("{0};", value) : null;
        }

        #endregion

        #endregion

        #region Static Sections

        public static readonly byte TypeID = TypeId;
        /// <summary>
        /// The field exists so that RegisterTypeAndId is called with this class, TextPage and
        /// TypeID during static initialization; this class never reads the stored result.
        /// </summary>
        internal static readonly bool RegisteredTypeAndId = RegisterTypeAndId(typeof(text_pagetyp), 
                                                                              typeof(TextPage),
                                                                              TypeID);

        #endregion
    }
}
