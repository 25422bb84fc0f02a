/*
 * Wraps a single byte in a mutable reference type, so that arrays of it can hold null elements as
 * gaps next to real values. It also converts between byte[] and Byte[], formats and parses hex
 * text, packs decimal digits as BCD, reverses ranges in place, and supplies operators. A null
 * element changes behaviour depending on the call: the Byte[] hex formatter stops at it, the array
 * converter either writes zero or gives up and returns null, and the implicit byte conversion
 * reads a null instance as 0. The ++ and -- operators change the instance itself, while +, - and |
 * return new instances.
 */
using System;
using System.Linq;
using System.Text;

namespace BaseLibrary
{
    /// <summary>
    /// 模拟C基本类型char, byte. Char就是Byte
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class Byte : IComparable, IFormattable, IConvertible , IComparable<Byte>, IEquatable<Byte>
    {
        /// <summary>
        /// The only state of an instance, changed after construction by FromInt, ++, -- and
        /// TryParse.
        /// </summary>
        private byte m_value;

        public const byte MaxValue = 255;
        public const byte MinValue = 0;

        public static implicit operator int(Byte instance)
        {
            return instance.m_value;
        }
        /// <summary>
        /// The null test uses the overloaded != operator, which treats two nulls as equal, so a
        /// null instance converts to 0 here instead of throwing as the int conversion above does.
        /// </summary>
        public static implicit operator byte(Byte instance)
        {
            return (byte)(((Byte)null) != instance ? instance.m_value : 0);
        }
        /// <summary>
        /// 转为16进制形式的字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ToHex(byte data)
        {
            // BitConverter gives two uppercase hex digits for one byte, for example 10 gives "0A".
            // The Replace has no effect here because a single byte produces no dash.
            return BitConverter.ToString(new byte[] { data }, 0, 1).Replace("-", " ");
        }
        /// <summary>
        /// 转为16进制形式的字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ToHex(Byte data)
        {
            return ToHex(data.m_value);
        }
        /// <summary>
        /// 转为byte[]
        /// </summary>
        /// <returns></returns>
        public byte[] ToArray()
        {
            return new byte[] { this.Value };
        }
        /// <summary>
        /// 转为16进制形式的字符串
        /// </summary>
        /// <returns></returns>
        public string ToHex()
        {
            return ToHex( this.m_value);
        }
        /// <summary>
        /// 转为16进制形式的字符串
        /// </summary>
        /// <param name="data"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string ToHex(byte[] data, string separator = " ", string prefix = null)
        {
            // A null array is passed on with length 0, and the overload below returns an empty
            // string for null data.
            return ToHex(data, 0, data != null ? data.Length : 0, separator, prefix);
        }
        public static string ToHex(byte[] data, int startIndex, int length, string separator = " ", string prefix = null)
        {
            if (data != null)
            {
                startIndex = Math.Max(0, startIndex);
                // A negative length means "to the end"; otherwise the length is capped at what
                // remains. For example, with 5 bytes, startIndex 2 and length 10, len is 3.
                int len = (length < 0 ? data.Length - startIndex : Math.Min(data.Length - startIndex, length));
                // When a prefix is given, the separator is ignored and each byte after the first
                // gets a space plus the prefix. For {0x01,0x02} and prefix "0x", BitConverter
                // yields "01-02", the dash becomes " 0x", and the leading prefix makes "0x01
                // 0x02".
                string sep = string.IsNullOrEmpty(prefix) ? separator : " " + prefix;

                // An empty array gives "" with no prefix. A null prefix adds nothing to the
                // concatenation.
                return data != null ? (data.Length > 0 ? prefix + BitConverter.ToString(data, startIndex, len).Replace("-", sep) : "") : "NULL";
            }
            else
                return "";
        }

        /// <summary>
        /// 转为16进制形式的字符串
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="length">小于0时，截取到 data 中的第一个 null</param>
        /// <returns></returns>
        public static string ToHex(Byte[] data, int startIndex = 0, int length = -1)
        {
            string str = "";

            if (data != null)
            {
                if (length < 0)
                {
                    // With a negative length, the dump ends before the first null element at or
                    // after the start. For {0x10,0x20,null,0x30} from 0, nullIndex is 2, so length
                    // 2 yields "10 20".
                    int start = Math.Max(0, startIndex);
                    // IndexOf throws when the start index is past the end, hence the guard. When
                    // no null is found, length stays -1, meaning "to the end".
                    int nullIndex = start <= data.Length ? System.Array.IndexOf<Byte>(data, null, start) : -1;
                    length = nullIndex < 0 ? -1 : nullIndex - start;
                }

                // The conversion uses Array without zero-filling, so a null inside an explicitly
                // given range makes it return null, and the byte[] formatter then returns "".
                str = ToHex(Byte.Array(data, startIndex, length), " ");
            }

            return str;
        }
        /// <summary>
        /// 将表示十进制数的长整数转换成BCD码（Binary code decimal）
        /// </summary>
        /// <param name="value">小于99999999(8个9)</param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Byte[] ToBCD(int value, int offset = 0, Byte[] result = null)
        {
            //4个Byte，对应值 aa bb cc dd，按小端结构体标记为 {dd, cc, bb, aa}
            int length = 4;
            // With no target array, a fresh 4-element array is used, so offset must then be 0 for
            // the range to fit.
            if (result == null)
            {
                result = new Byte[length];
            }
            if (offset + length <= result.Length)
            {
                // Each pass packs two decimal digits into one element: the low nibble holds the
                // lower digit, the high nibble the next. 12345678 gives {0x78, 0x56, 0x34, 0x12}.
                // Only eight digits fit, so 123456789 loses its leading 1.
                for (int count = 0, index = offset; count < length; count++, index++)
                {
                    //依次取value最低的两位10进制值，拆分成BCD码放在结果里
                    result[index] = new Byte(value % 10); value /= 10;
                    // The | operator on two Byte values returns a new instance, which replaces the
                    // element that holds the low digit.
                    result[index] |= new Byte((value % 10) << 4); value /= 10;
                }
            }
            else
            {
                // The target is not touched when the four elements do not fit after offset.
                result = null; //结果数组放不下时返回 null
            }

            return result;
        }
        /// <summary>
        /// 将数组的每一个值转为BCD码（Binary code decimal）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Byte[] ToBCD(byte[] data)
        {
            Byte[] result = null;
            if (data != null)
            {
                // Each input byte becomes two elements, each holding one digit value from 0 to 9
                // rather than a packed nibble.
                result = new Byte[data.Length + data.Length];
                for (int count = 0, index = 0; count < data.Length; count++)
                {
                    byte v = data[count];
                    // Units go to the second slot of the pair and tens to the first, so 123 gives
                    // {2, 3}. The hundreds digit is dropped.
                    result[index + 1] = new Byte(v % 10);
                    v -= (byte)result[index + 1];
                    v /= 10;
                    result[index] = new Byte(v % 10);
                    index+=2;
                }
            }
            return result;
        }
        /// <summary>
        /// 将数组的每一个值转为BCD码（Binary code decimal），并放到result[offset+...]
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Byte[] ToBCD(Byte[] data, int offset, Byte[] result)
        {
            // The output needs two slots per input element from offset onward; otherwise result
            // comes back unchanged.
            if (data!= null && offset+2*data.Length <= result.Length)
            {
                for (int count = 0, index = offset; count < data.Length; count++)
                {
                    // The implicit byte conversion reads a null input element as 0.
                    byte v = data[count];
                    byte rv = (byte)(v % 10);
                    result[index + 1] = new Byte(rv);
                    v -= rv;
                    v /= 10;
                    rv = (byte)(v % 10);
                    // The tens digit is ORed into whatever is already at index, so that slot must
                    // already hold a Byte, and its existing bits are kept.
                    result[index] |= rv;

                    index+=2;
                }
            }

            return result;
        }

        public Byte FromInt(int value)
        {
            // Only the low 8 bits are kept, so 300 stores 44. The method changes this instance and
            // returns it for chaining.
            m_value = (byte)value;
            return this;
        }



        /// <summary>
        /// 去除空白后，字符串长度不超过 ( {byteCount} * 2) 时才解析，否则返回 null
        /// </summary>
        /// <param name="value"></param>
        /// <param name="byteCount"></param>
        /// <returns></returns>
        public static Byte[] Parse(string value, int byteCount)
        {
            Byte[] bytes = null;
            if (string.IsNullOrEmpty(value) == false)
            {
                //移除空白字符
                value = new string(value.Where(c => !Char.IsWhiteSpace(c)).ToArray());

                int index = byteCount * 2;
                // Parsing happens only when at most byteCount*2 characters remain. Shorter input
                // yields fewer bytes, with no padding.
                if (value?.Length <= index)
                {
                    // Every even position starts a two-digit hex pair: "0A 1B" becomes "0A1B",
                    // then {0x0A, 0x1B}. A non-hex character makes Convert.ToByte throw
                    // FormatException, and an odd character count makes the final Substring throw.
                    var chars = Enumerable.Range(0, value.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(value.Substring(x, 2), 16)).ToArray();

                    bytes = Byte.Array(chars);
                }
            }

            return bytes;
        }


        /// <summary>
        /// 从16进制字符串解析Byte数组
        /// </summary>
        /// <param name="text">字符串</param>
        /// <param name="separator">分隔符</param>
        /// <returns>解析出的Byte数组</returns>
        internal static Byte[] HexToByteArray(string text, char? separator = null)
        {
            return Byte.Array( Binary.HexToArray(text, separator));
        }





        public Byte()
            : this(0)
        {
        }
        /// <summary>
        /// The cast keeps the low 8 bits, so 256 becomes 0 and -1 becomes 255.
        /// </summary>
        public Byte(int value)
            : this((byte)value)
        {
        }
        public Byte(uint value)
            : this((byte)value)
        {
        }
        public Byte(byte value)
        {
            this.m_value = value;
        }

        public static Byte operator ++(Byte instance)
        {
            // The instance itself is changed, so every variable referring to it sees the new
            // value. 255 wraps to 0.
            instance.m_value += 1;
            return instance;
        }

        public static Byte operator --(Byte instance)
        {
            // Changes the instance in place; 0 wraps to 255.
            instance.m_value -= 1;
            return instance;
        }

        public static Byte operator +(Byte first, byte second)
        {
            // The sum wraps modulo 256, for example 250 + 10 gives 4, and a new instance is
            // returned.
            return new Byte((byte)(first.m_value + second));
        }

        public static Byte operator -(Byte first, byte second)
        {
            return new Byte((byte)(first.m_value - second));
        }
        public static bool operator ==(Byte lhs, Byte rhs)
        {
            // Casting to object keeps the null checks from calling this operator again. A null and
            // a non-null value are unequal; two nulls are equal.
            return ((((object)lhs != null) && ((object)rhs != null)) && (lhs.m_value == rhs.m_value)) || (((object)lhs == null) && ((object)rhs == null));
        }
        public static bool operator !=(Byte lhs, Byte rhs)
        {
            return !(lhs == rhs);
        }
        public static bool operator <(Byte lhs, Byte rhs)
        {
            // Both operands are dereferenced, so a null on either side throws, unlike ==.
            return lhs.m_value < rhs.m_value;
        }
        public static bool operator >(Byte lhs, Byte rhs)
        {
            return (lhs.m_value > rhs.m_value);
        }
        public static Byte operator |(Byte first, byte second)
        {
            return new Byte((byte)(first.m_value | second));
        }
        public static Byte operator |(Byte first, Byte second)
        {
            // Uses the Byte-and-byte overload of | and wraps its result in a further new instance.
            return new Byte((byte)(first | second.m_value));
        }



        /// <summary>
        /// byte[]转为Byte[]
        /// </summary>
        /// <param name="values">输入数组</param>
        /// <param name="startIndex">起始位置</param>
        /// <param name="length">长度，小于0时截取到末尾</param>
        /// <returns>输出数组</returns>
        public static Byte[] Array(byte[] values, int startIndex = 0, int length = -1)
        {
            Byte[] array = null;

            // A null input gives null rather than an empty array.
            if (values != null)
            {
                // A negative startIndex counts as 0. The length rules match ToHex: negative means
                // to the end, otherwise capped at what remains.
                startIndex = Math.Max(0, startIndex);
                int len = (length < 0 ? values.Length - startIndex : Math.Min(values.Length - startIndex, length));
                array = new Byte[len];
                for (int count = startIndex, index = 0; index < len; count++, index++)
                {
                    array[index] = new Byte(values[count]);
                }
            }
            return array;
        }

        /// <summary>
        /// data转为byte[]
        /// </summary>
        /// <param name="values"></param>
        /// <param name="fillNullWithZero">为true时 null 记为0，否则遇到 null 返回 null</param>
        /// <returns></returns>
        public static byte[] Array(Byte[] values, bool fillNullWithZero)
        {
            return Array(values, 0, -1, fillNullWithZero);
        }

        /// <summary>
        /// data转为byte[]
        /// </summary>
        /// <param name="values"></param>
        /// <param name="startIndex"></param>
        /// <param name="length">小于0时截取到末尾；遇到 null 时返回 null</param>
        /// <returns></returns>
        public static byte[] Array(Byte[] values, int startIndex, int length)
        {
            return Array(values, startIndex, length, false);
        }

        /// <summary>
        /// data转为byte[]
        /// </summary>
        /// <param name="values"></param>
        /// <param name="startIndex"></param>
        /// <param name="length">小于0时截取到末尾</param>
        /// <param name="fillNullWithZero">为true时 null 记为0，否则遇到 null 返回 null</param>
        /// <returns></returns>
        public static byte[] Array(Byte[] values, int startIndex = 0, int length = -1, bool fillNullWithZero = false)
        {
            byte[] array = null;

            if (values != null)
            {
                startIndex = Math.Max(0, startIndex);
                int len = (length < 0 ? values.Length - startIndex : Math.Min(values.Length - startIndex, length));
                array = new byte[len];
                for (int count = startIndex, index = 0; index < len; count++, index++)
                {
                    // The overloaded != detects null elements without dereferencing them.
                    if ((Byte)null != values[count])
                    {
                        array[index] = values[count];
                    }
                    else
                    {
                        if (fillNullWithZero)
                        {
                            array[index] = 0;
                        }
                        else
                        {
                            // Without zero-filling, one null element discards everything converted
                            // so far and the whole result is null.
                            array = null;
                            break;
                        }
                    }
                }
            }
            return array;
        }


        /// <summary>
        /// 转换为字节数组
        /// </summary>
        /// <param name="text">要转换的字符串值</param>
        /// <param name="reverse">是否反转字节顺序</param>
        /// <returns>转换后的字节数组，字符串为空时返回null</returns>
        public static Byte[] Array(string text, bool reverse = false)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework, so the bytes depend
            // on the machine. The array has one element per encoded byte, so a character that
            // takes several bytes gives several elements.
            Byte[] array = null;
            if (string.IsNullOrEmpty(text) == false)
            {
                var bytes = System.Text.Encoding.Default.GetBytes(text);
                // The array is sized from the encoded bytes before the optional reordering, so its
                // length does not depend on reverse.
                array = new Byte[bytes.Length];
                if (reverse)
                {
                    bytes = ByteArrayExtensions.Reverse(bytes);
                }
                for (int count = 0; count < array.Length; count++)
                {
                    array[count] = new Byte(bytes[count]);
                }
            }
            return array;
        }

        /// <summary>
        /// 将16进制字符串转换为字节数组
        /// </summary>
        /// <param name="text">要转换的字符串值</param>
        /// <param name="byteCount">字节数</param>
        /// <returns>转换后的字节数组，字符串为空时返回null</returns>
        /// <exception cref="FormatException">当输入的字符串格式不正确时抛出异常</exception>
        public static byte[] Array(string text, int byteCount)
        {
            byte[] bytes = null;
            if (string.IsNullOrEmpty(text) == false)
            {
                //移除空白字符
                text = new string(text.Where(c => !Char.IsWhiteSpace(c)).ToArray());

                // A negative byteCount, or one larger than the character count, is replaced by
                // half the character count.
                if (byteCount < 0 || text.Length < byteCount)
                {
                    byteCount = text.Length / 2;
                }
                int index = byteCount * 2;
                if (index <= text?.Length)
                {

                    // byteCount only decides whether parsing happens; every digit pair in the text
                    // is converted. For "0A1B2C" with byteCount 2, all three bytes come back.
                    var chars = Enumerable.Range(0, text.Length)
                                          .Where(x => x % 2 == 0)
                                          .Select(x => Convert.ToByte(text.Substring(x, 2), 16)).ToArray();


                    return chars;
                }
            }

            return bytes;
        }
        /// <summary>
        /// 将输入的每一个值（必须是整数：sbyte, byte , short ,ushort,int,uint,long,ulong），按 Byte 类型输出存储。如果不是整数，则返回null
        /// </summary>
        /// <param name="values">要转换的数组</param>
        /// <returns>转换后的Byte[]，如果不是整数则返回null</returns>
        public static Byte[] FromArray<T>(params T[] values) where T : IConvertible
        {
            Byte[] array = null;
            int length = values != null ? values.Length : 0;
            // Only the first element's runtime type is checked. Convert.ToByte then throws
            // OverflowException for any value outside 0 to 255, such as 300.
            if (length > 0 && IsInteger(values[0]))
            {
                array = new Byte[length];
                for (int count = 0; count < length; count++)
                {
                    array[count] = new Byte(Convert.ToByte(values[count]));
                }
            }

            return array;
        }
        public static T ToInteger<T>(object data) where T : IConvertible
        {
            // For a boxed value this unboxes, which needs the exact type: a boxed int asked for as
            // long throws InvalidCastException.
            return (T)data;
        }

        /// <summary>
        /// 小端(多数情况)与大端字节 相互转换。
        /// 因为 转换前是 小端，读取的是大端首位，那么转换之后后就是：小端与大端首尾相同，所以重合以及之后的可以截断，丢弃。
        /// 同理，转换前是 大端，读取的是小端首位，那么转换之后后就是：大端与小端首尾相同，所以重合以及之后的可以截断，丢弃。
        /// </summary>
        /// <param name="array">要转换的字节数组</param>
        /// <param name="index">数组起始位置</param>
        /// <param name="bytes">要转换的字节数，从index起算</param>
        /// <returns></returns>
        public static Byte[] Reverse(Byte[] array, int index, int bytes)
        {
            if (array != null)
            {
                // When the range runs past the end of the array, half is 0 and nothing is swapped.
                // With index 1 and 4 bytes on a 6-element array, elements 1 and 4 swap, then 2 and
                // 3.
                int half = ((index + bytes) <= array.Length ? bytes : 0) >> 1;
                for (int count = 0, left = index, right = index + bytes - 1; count < half; count++, left++, right--)
                {
                    // The swap is done in place on the caller's array, which is also returned.
                    // With an odd count, the middle element stays put.
                    Byte temp = array[left]; //交换
                    array[left] = array[right];
                    array[right] = temp;
                }
            }

            return array;
        }


        /// <summary>
        /// 是不是整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsInteger(object value)
        {
            // Type tests match exact boxed types only, so char, bool, float, double and decimal do
            // not count.
            return (
                         value is sbyte
                      || value is byte
                      || value is short
                      || value is ushort
                      || value is int
                      || value is uint
                      || value is long
                      || value is ulong
                   );
        }

        /// <summary>
        /// 是不是数字，包括：有符号整数、无符号整数、单浮点、双浮点
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumber(object value)
        {
            // Adds float, double and decimal to the integer types accepted by IsInteger.
            return (
                         value is sbyte
                      || value is byte
                      || value is short
                      || value is ushort
                      || value is int
                      || value is uint
                      || value is long
                      || value is ulong
                      || value is float
                      || value is double
                      || value is decimal
                   );
        }


        /// <summary>
        /// param style value of Integer is invalid
        /// </summary>
        /// <param name="style"></param>
        public static void ValidateParseStyleInteger(System.Globalization.NumberStyles style)
        {
            // Check for undefined flags 
            if ((style & ~(System.Globalization.NumberStyles.Any | System.Globalization.NumberStyles.AllowHexSpecifier)) != 0)
            {
                // Any flag outside the standard set or the hex specifier is rejected here.
                throw new ArgumentException("Argument_InvalidNumberStyles style");
            }

            if ((style & System.Globalization.NumberStyles.AllowHexSpecifier) != 0)
            {
                // With the hex specifier, only the flags that make up HexNumber are allowed, so
                // adding AllowLeadingSign throws.
                if ((style & ~System.Globalization.NumberStyles.HexNumber) != 0)
                {
                    throw new ArgumentException("Arg_InvalidHexStyle");
                }
            }
        }
    }
}
