using System;
using System.Globalization;

namespace BaseLibrary
{
    public partial class Byte
    { 
        public byte Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Compares an instance of Byte to an object.
        /// </summary>
        /// <param name="value">An instance of Byte, declared as <see cref="Object"/> type.</param>
        /// <returns></returns>
        public int CompareTo(object value)
        {
            // A null argument sorts before any instance.
            if (value == null)
                return 1;

            Byte instance = value as Byte;
            if (null == instance)
            {
                throw new ArgumentException("Arg_MustBeByte");
            }
            // Returns the raw difference, from -255 to 255, not just -1, 0 or 1. A non-Byte
            // argument throws ArgumentException.
            return m_value - instance.m_value;
        }

        /// <summary>
        /// Compares an instance of Byte to a strongly typed instance of Byte.
        /// </summary>
        /// <param name="value">An instance of Byte.</param>
        /// <returns></returns>
        public int CompareTo(Byte value)
        {
            return m_value - value.m_value;
        }

        /// <summary>
        /// Compares an instance of Byte to an object for equality.
        /// </summary>
        /// <param name="obj">An object.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A null or non-Byte argument is unequal.
            Byte instance = obj as Byte;
            return
                         null != instance
                      && m_value == instance.m_value;
        }

        /// <summary>
        /// Compares an instance of Byte to another instance of Byte for equality.
        /// </summary>
        /// <param name="obj">An instance of Byte.</param>
        /// <returns></returns>
        public bool Equals(Byte obj)
        {
            return m_value == obj.m_value;
        }

        /// <summary>
        /// Retrieves the hash code for the current instance.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Returning the value itself gives equal values equal hashes, which matches Equals.
            return m_value;
        }

        /// <summary>
        /// Parses a string representation of a Byte value using the specified number style.
        /// </summary>
        /// <param name="s">A string of the number to parse.</param>
        /// <param name="style">A bitwise combination of the enumerated constants, which specifies the permitted format of 's'.</param>
        /// <exception cref="ArgumentNullException">'s' is null.</exception>
        /// <exception cref="ArgumentException">'style' is not a valid integer number style.</exception>
        /// <exception cref="OverflowException">The value of 's' is less than the minimum or greater than the maximum of Byte.</exception>
        /// <exception cref="FormatException">The value of 's' has an invalid format.</exception>
        public static Byte Parse(string s, NumberStyles style)
        {
            // The style is checked before parsing, so an invalid flag combination throws
            // ArgumentException even for valid text.
            ValidateParseStyleInteger(style);
            return Parse(s, style, NumberFormatInfo.CurrentInfo);
        }

        public static Byte Parse(string s)
        {
            return Parse(s, NumberStyles.Integer, NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// </summary>
        /// <param name="s">tobe conv string</param>
        /// <param name="provider">The object to use to format value. If provider is null, the thread current culture is used.</param>
        /// <returns></returns>
        public static Byte Parse(string s, IFormatProvider provider)
        {
            // GetInstance with a null provider falls back to the current culture.
            return Parse(s, NumberStyles.Integer, NumberFormatInfo.GetInstance(provider));
        }

        // Parses a String into a Byte.
        public static Byte Parse(string s, NumberStyles style, IFormatProvider provider)
        {
            // Out-of-range text such as "256" throws OverflowException from byte.Parse.
            return new Byte(byte.Parse(s, style, provider));
        }

        private static Byte Parse(string s, NumberStyles style, NumberFormatInfo info)
        {
            return new Byte(byte.Parse(s, style, info));
        }

        public static bool TryParse(string s, out Byte result)
        {
            return TryParse(s, NumberStyles.Integer, NumberFormatInfo.CurrentInfo, out result);
        }

        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Byte result)
        {
            ValidateParseStyleInteger(style);
            return TryParse(s, style, NumberFormatInfo.GetInstance(provider), out result);
        }

        static bool TryParse(string s, NumberStyles style, NumberFormatInfo info, out Byte result)
        {
            // result is always a new instance, so callers get a Byte holding 0 rather than null
            // when parsing fails.
            result = new Byte();
            byte temp;
            if (byte.TryParse(s, style, info, out temp))
            {
                result.m_value = temp;
                return true;
            }
            return false;
        }

        [System.Security.SecuritySafeCritical]
        public override String ToString()
        {
            return m_value.ToString();
        }

        [System.Security.SecuritySafeCritical]
        public String ToString(String format)
        {
            return m_value.ToString(format);
        }

        [System.Security.SecuritySafeCritical]
        public String ToString(IFormatProvider provider)
        {
            return m_value.ToString(provider);
        }

        [System.Security.SecuritySafeCritical]
        public String ToString(String format, IFormatProvider provider)
        {
            return m_value.ToString(format, provider);
        }

        //
        // IConvertible
        //  
        public TypeCode GetTypeCode()
        {
            return TypeCode.Byte;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            // Casting this uses the implicit byte operator; any nonzero value is true.
            return Convert.ToBoolean((byte)this);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return Convert.ToChar((byte)this);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            // Values above 127 make Convert.ToSByte throw OverflowException.
            return Convert.ToSByte((byte)this);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return m_value;
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16((byte)this);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16((byte)this);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32((byte)this);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32((byte)this);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64((byte)this);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64((byte)this);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle((byte)this);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble((byte)this);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal((byte)this);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException(string.Format("InvalidCast from {0} to {1}.", "Byte", "DateTime"));
        }

        Object IConvertible.ToType(Type type, IFormatProvider provider)
        {
            // Only a byte target is supported; any other type throws NotImplementedException.
            if (type == typeof(byte) || type.FullName.Equals("System.Byte"))
            {
                return Value;
            }
            throw new NotImplementedException(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
