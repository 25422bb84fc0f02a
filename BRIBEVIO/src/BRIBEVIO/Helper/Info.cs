using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using System.ComponentModel;
using System.IO;

namespace BRIBEVIO.Helper
{
    /// <summary>
    /// Class containing some kind of predefined methods helping to handle some simple kind of problems.
    /// </summary>
    public class Info
    {
        /// <summary>
        /// Public, mutable and shared by all callers; defaults to true.
        /// </summary>
        public static bool DebugMode = true;

        /// <summary>
        /// Returns the native thread id, which differs from the managed thread id.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        /// <summary name="GetID">Provide the absolute value of an enumeration.</summary>
        /// <param name="item"></param>
        /// <returns>Return an absolute value or -1 in case of an error or if not available.</returns>
        public static int GetID(Enum item)
        {
            // Convert.ToInt32 throws OverflowException for enum values above int.MaxValue, for
            // example a ulong-based enum.
            return item != null ? System.Convert.ToInt32(item) : -1;
        }

        /// <summary name="GetItemFullName">Provide the most distinctive string naming an enumerator.</summary>
        /// <param name="item"></param>
        /// <returns>Return a string according to the complete enumeration path. e.g. "ZENMEZO.Menus.Bool.Open"</returns>
        public static string GetFullName(Enum item)
        {
            // Nested enum types have '+' in their full name; replacing it gives a dotted path such
            // as "A.B.Bool.Open".
            return (item == null) ? "NULL" : String.Format("{0}.{1}", item.GetType().FullName.Replace('+', '.'), item.ToString());
        }

        /// <summary name="GetItemName">Provide the most distinctive string naming an enumerator.</summary>
        /// <param name="item"></param>
        /// <returns>Return a string according to the name of the enumeration path. e.g. "Open".</returns>
        public static string GetItemName(Enum item)
        {
            return (item == null) ? "NULL" : item.ToString();
        }

        /// <summary name="GetItemDeclaration">Provide the name of the enumeration implementing the individual attributes.</summary>
        /// <param name="item"></param>
        /// <returns>Return the complete declaration path as string. e.g. "ZENMEZO.Menus.Bool".</returns>
        public static string GetItemDeclaration(Enum item)
        {
            // per deafult return an invalid value
            string name = "NULL";

            // in case of a valid item
            if (item != null)
            {
                // take entire namespace
                name = item.GetType().FullName;

                // cut subclass if available
                int pos = name.IndexOf('+');
                // A '+' at position 0 cannot occur in a type name, so only a real nesting
                // separator cuts the name down to the outer class.
                if (0 < pos)
                {
                    name = name.Substring(0, pos);
                }
            }

            // return the name as specified
            return name;
        }

        #region Item Count

        /// <summary name="CountDigits">Provides the number of the digits of a unsigned number.</summary>
        /// <param name="number">See return value. ...</param>
        /// <returns>Return the number the digits of the implemented unsigned value.</returns>
        public static int CountDigits(UInt32 number)
        {
            // source: http://stackoverflow.com/questions/51617/how-do-you-count-the-digits-of-an-integer-in-c-or-c head all algorithm
            return (number == 0) ? 1 : (int)Math.Floor(Math.Log10(number) + 1);
        }

        /// <summary name="CountDigits">Provides the number of the digits of a signed number.</summary>
        /// <param name="number">See return value. ...</param>
        /// <returns>Return the number the digits of the implemented signed value.</returns>
        public static int CountDigits(int number)
        {
            // source: http://stackoverflow.com/questions/51617/how-do-you-count-the-digits-of-an-integer-in-c-or-c head all algorithm
            int result = (number == 0) ? 1 : ((int)Math.Floor(Math.Log10(Math.Abs((Double)number)) + 1));
            // Math.Abs on a double avoids the overflow of Math.Abs(int.MinValue); the sign is not
            // counted, so -548 gives 3.
            return result;
        }

        /// <summary name="CountDigits">Provides the number of the digits of an enumeration.</summary>
        /// <param name="item">See return value. This parameter defines an enumeration which must be implemented in order to get a digit count value.</param>
        /// <returns>Return the number the digits of the implemented enumeration.</returns>
        public static int CountDigits(Enum item)
        {
            // Counts digits of the numeric value, so -1 from a null item gives 1.
            return CountDigits(Info.GetID(item));
        }

        /// <summary name="CountDigits">Provides the number of chars of an enumeration such as the String representation `ToString()` does.</summary>
        /// <param name="item">See return value. This parameter defines an enumeration which must be implemented in help generate a string contaning
        /// the number of chars of it's string representation.</param>
        /// <returns>Return the number the digits of the implemented enumeration using it's `ToString()` value.</returns>
        public static int CountChars(Enum item)
        {
            // Throws on null, unlike the other enum helpers here.
            return item.ToString().Length;
        }

        #endregion

        #region Thread

        /// <summary name="CurrentThreadName">Property to name the current thread.</summary>
        public static string CurrentThreadName
        {
            get { return String.IsNullOrEmpty(Thread.CurrentThread.Name) ? "unnamed" : Thread.CurrentThread.Name; }
            set { Thread.CurrentThread.Name = value; }
        }

        /// <summary name="CurrentThreadID">Property to generate the current thread ID.</summary>
        public static uint CurrentThreadID
        {
            get { return GetCurrentThreadId(); }
        }

        /// <summary name="LogCurrentThread">Property to generate an well-formated identifier to be logged in additon to a logged problem in name of the current thread</summary>
        public static string LogCurrentThread
        {
            get { return String.Format("[{0}] Thread {1}(0x{1:x})", DateTime.Now.ToLongTimeString(), GetCurrentThreadId()); }
        }

        #endregion

        #region Type

        /// <summary>Checks equality of enumerator items.</summary>
        /// <param name="a">Provide an enumeration item.</param>
        /// <param name="b">Provide an another enumeration item.</param>
        /// <returns>Return truth as bool value.</returns>
        public static bool Equals(Enum a, Enum b)
        {
            // Both values go through Convert.ToUInt32, so a negative enum value throws
            // OverflowException instead of returning false.
            bool bolResult = (a != null) && (b != null) && // check for availability
                             (a.GetType().FullName == b.GetType().FullName) &&
                             (Convert.ToUInt32(a) == Convert.ToUInt32(b));

            return bolResult;
        }

        /// <summary>Checks wheter the given value is a simple type. In other words this method just finds reference types or primitive types.</summary>
        /// <param name="value">Provide any kind of value, for which you want to determine wheter it is a simple or complex value.</param>
        /// <returns>Return truth as bool.</returns>
        public static bool HasSimpleType(object value)
        {
            // source: http://stackoverflow.com/questions/2442534/how-to-test-if-type-is-primitive with turn of basic validation
            return IsSimpleType(value.GetType());
        }

        /// <summary>Checks wheter the given Type type is a simple type. In other words this method just finds reference types or primitive types.</summary>
        /// <param name="type">Provide a type you want to find out about it's kind of type.</param>
        /// <returns>Return thruth as bool.</returns>
        public static bool IsSimpleType(Type type)
        {
            // Only primitives and string count as simple; decimal, DateTime and enums do not.
            return type.IsPrimitive || type.Equals(typeof(string));
        }

        /// <summary>Checks wheter the given value is similar a number. This kind of value could be very unspecific for a variable according to the examination but fits all kind of
        /// definition provided by C# such as offically defined in the header of `if TYPE.TryParse(string s0, out TYPE result1)` of a primitive type.</summary>
        /// <param name="value">Provide any value isn't anything about any kind of the C# primitives. That's mean, the value const by hands or generated by a conversion type cast.</param>
        /// <returns>Return thruth as bool.</returns>
        public static bool IsNumber(object value)
        {
            // read https://msdn.microsoft.com/en-us/library/system.double.tryparse(v=vs.110).aspx for more information about
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        /// <summary name="NumberToText">Provide a simple functionality to extract a valid number as string without any decimal separator.</summary>
        /// <param name="value">Provide a number to be converted. You have to ensure that the value is a valid number</param>
        /// <returns>Return a string including (if required) any kind of sign and all digits such as "-548567".</returns>
        public static string NumberToText(object value)
        {
            // read https://msdn.microsoft.com/en-us/library/system.double.tryparse(v=vs.110).aspx for more information about
            string text;

            // Each case formats with the invariant culture, so 1.5 gives "1.5" regardless of the
            // user's locale; non-numeric input gives "".
            if (value is sbyte)
                text = ((sbyte)value).ToString(CultureInfo.InvariantCulture);
            else if (value is byte)
                text = ((byte)value).ToString(CultureInfo.InvariantCulture);
            else if (value is short)
                text = ((short)value).ToString(CultureInfo.InvariantCulture);
            else if (value is ushort)
                text = ((ushort)value).ToString(CultureInfo.InvariantCulture);
            else if (value is int)
                text = ((int)value).ToString(CultureInfo.InvariantCulture);
            else if (value is uint)
                text = ((uint)value).ToString(CultureInfo.InvariantCulture);
            else if (value is long)
                text = ((long)value).ToString(CultureInfo.InvariantCulture);
            else if (value is ulong)
                text = ((ulong)value).ToString(CultureInfo.InvariantCulture);
            else if (value is float)
                text = ((float)value).ToString(CultureInfo.InvariantCulture);
            else if (value is double)
                text = ((double)value).ToString(CultureInfo.InvariantCulture);
            else if (value is decimal)
                text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
            else
                text = "";

            return text;
        }
        #endregion

        #region Description
        /// <summary name="GetDescription">Read out the description of an enumeration value.</summary>
        /// <param name="value">Provide a basic enumeration which is absolutely mandatory. This method is NOT allowed to created value types by hand.</param>
        /// <returns>Returns the description of an enumeration value, its name if no description is set, otherwise empty.</returns>
        public static string GetDescription(Enum value)
        {
            // initialize result to avoid NullReferenceException
            string description = "";

            if (value != null)
            {
                // Get the Description attribute value for the enum value
                FieldInfo fi = value.GetType().GetField(value.ToString());
                // The field is found by ToString, so a combined flags value or an undefined number
                // finds no field and falls back to the name text.
                DescriptionAttribute attribute = GetDescriptionAttribute (fi);

                // fall back to the name if description is not available
                description = (attribute == null) ? value.ToString() : attribute.Description;
            }

            return description;
        }

        /// <summary name="GetDescriptionAttribute">Read out the attribute of an enumeration value.</summary>
        /// <param name="field">Provide the field of an enumeration value.</param>
        /// <returns>Returns the description attribute of the field, otherwise null.</returns>
        public static DescriptionAttribute GetDescriptionAttribute(FieldInfo field)
        {
            DescriptionAttribute attribute = null;

            if (field != null)
            {
                // Get attribute of type descriptionAttribute on value
                Attribute tmp = Attribute.GetCustomAttribute(field, typeof (DescriptionAttribute));

                // convert (here is I reject C# will cast automatically)
                if (tmp is DescriptionAttribute)
                {
                    attribute = (DescriptionAttribute)tmp;
                }
            }

            return attribute;
        }
        #endregion

        /// <summary name="Substring">Primtive parser converting an object into a string and return the value and max. length amount of chars from left.</summary>
        /// <param name="value">Provide a value ccheck for a valid string and if yes truncate if required and return else return "". ...</param>
        /// <param name="length">Provide the max. amount of string to be returned. This value can be treated as a unsgined value, means negative value are invalid</param>
        /// <returns>Return a string containing the left most string as requested, otherwise an empty string.</returns>
        public static string Substring(object value, int length)
        {
            // create token
            string text = "";

            // check for string and extract value of object
            if (value is String)
            {
                // Negative lengths throw ArgumentOutOfRangeException from Substring; length 0
                // gives "".
                text = (length < ((String)value).Length) ? ((String)value).Substring(0, length) : (String)value;
            }

            // return the converted value
            return text;
        }

        /// <summary name="Value">Primtive parser reading out the value of an object</summary>
        /// <typeparam name="T">Primtive value types only.</typeparam>
        /// <param name="item"> Provide si with scalar value such as an enumeration or any kind of valid cast value containing (e.g. `(char)'x'` ...</param>
        /// <returns>Return the value of the be read out or default.</returns>
        public static T Value<T>(object item)
        {
            // create value
            T result = default(T);

            // create type according to object
            Type type = null;

            // check for available cast;
            if (item is T)
            {
                result = (T)item;
            }

            // check for available value
            else if ((item != null) && (type = item.GetType()).IsPrimitive)
            {
                // Only primitive sources are converted; ChangeType can throw on overflow, for
                // example 300 into byte, or when T is not convertible.
                result = (T)Convert.ChangeType(item, typeof(T));
            }

            // return the converted value
            return result;
        }

        /// <summary name="Text">Primtive parser converting an object into a string to be used for readouts or logging</summary>
        /// <param name="item"> Read text.</param>
        /// <returns>Return the readable string representation of a given item.</returns>
        public static string Text<T>(object item)
        {
            return Text<T>(item, null);
        }

        /// <summary name="Text">Primtive parser converting an object into a string to be used for readouts or logging</summary>
        /// <param name="item"> Read text.</param>
        /// <param name="format"> Read text.</param>
        /// <returns>Return the readable string representation of a given item.</returns>
        public static string Text<T>(object item, string format)
        {
            string text = "";

            // check for available cast;
            if (item is T)
            {
                // Items already of type T are formatted directly; for other items Value<T>
                // supplies default(T) when no conversion applies, so a string into int prints "0".
                text = (String.IsNullOrEmpty(format)) ? item.ToString() : (String.Format(format, (T)item));
            }

            // check for available cast;
            else if ((item != null) && !(item is DBNull))
            {
                text = (String.IsNullOrEmpty(format)) ? Convert.ToString(Info.Value<T>(item)) : (String.Format(format, Info.Value<T>(item)));
            }

            // return the converted value
            return text;
        }

        /// <summary name="Value">Primtive parser reading out the value of an object useful for sensitive </summary>
        /// <typeparam name="T">Primtive value types only.</typeparam>
        /// <param name="item"> Check si with scalar value such as an enumeration or any kind of valid cast value containing (e.g. `(char)'x'` ...</param>
        /// <param name="invalid"> In case of an error you can provide a cast of your own choise indicating an invalid value of the expected type.
        /// The object is allowed to be `null`.</param>
        /// <returns>Return the value of the be read out or an object of your choise such as for unknown values.</returns>
        public static T Value<T>(object item, T invalid)
        {
            // create value
            T result = invalid;

            // check for available cast;
            if (item is T)
            {
                // No conversion is tried here; anything not already a T yields the invalid value.
                result = (T)item;
            }

            // return the converted value
            return result;
        }

        /// <summary>Search through keys by value and return key or default.</summary>
        /// <param name="value">Provide the value which shall be assigned to one of the keys.</param>
        /// <param name="dictionary">Provice dictionary to be searched for keys assigned to the value.</param>
        /// <param name="invalid">Get default value if serach process fails.</param>
        /// <returns></returns>
        public static T SearchKey<T>(string value, Dictionary<T, string> dictionary, T invalid)
        {
            // Returned when no entry holds the value; with several matches the first in dictionary
            // enumeration order wins.
            T result = invalid; // set result value to the max value indicating an invalid key

            // find first element therefore make use of LINQ

            IEnumerable<T> matching =
                dictionary // find matching keys
                    .Where(pair => pair.Value == value)
                    .Select(pair => pair.Key);

            // transform into T
            object cast = (matching.Count() > 0) ? (object)matching.FirstOrDefault() : null;

            // check for valid value type
            if (cast is T)
            {
                result = (T) cast;
            }

            return result;
        }

        /// <summary>
        /// Provide the date and time of compilation (said to be linker timestamp).
        /// </summary>
        /// <returns>Returns the linker timestamp.</returns>
        static public DateTime RetrieveLinkerTimestamp()
        {
            // Reads the assembly that called this method, not this helper library.
            string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }

            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            // Offset 60 holds the PE header offset; the header start plus 8 is the COFF
            // TimeDateStamp, in seconds since 1970-01-01 UTC.
            int i = BitConverter.ToInt32(b, BitConverter.ToInt32(b, 60) + 8);
            DateTime result = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            result = result.AddSeconds(i);
            // The stamp is converted to local time before it is returned.
            result = result.ToLocalTime();
            return result;
        }
    }
}
