using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace BaseLibrary
{
    /// <summary>
    /// <para> - perform extensions for byte array </para>
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// <para> - split byte array into collection of byte arrays using specific delimiter </para>
        /// </summary>
        /// <param name="array"> - byte array </param>
        /// <param name="delimiter"> - delimiter </param>
        public static List<byte[]> Split(this byte[] array, byte delimiter)
        {
            // Consecutive, leading or trailing delimiters produce no empty entries, so a run of
            // delimiters acts as one break.
            List<byte[]> result = new List<byte[]>();
            int index = 0;

            // The loop runs one past the end so the tail after the last delimiter is flushed; the
            // length check guards the array read at i == Length.
            for (int i = 0; i <= array.Length; i++)
            {
                if (array.Length == i || delimiter == array[i])
                {
                    int length = i - index;

                    if (0 < length)
                    {
                        byte[] bytes = new byte[length];

                        System.Array.Copy(array, index, bytes, 0, bytes.Length);
                        result.Add(bytes);
                    }
                    // Skips the delimiter itself; e.g. {1,0,0,2} split on 0 gives {1} and {2}.
                    index = i + 1;
                }
            }
            return result;
        }
        /// <summary>
        /// <para> - finds position of sequence of bytes into an array </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="token"> - a sequence of bytes </param>
        public static int IndexOf(this byte[] array, byte[] token)
        {
            /* propose the default value to distinguish the value found from the value not found (array is null or empty) */

            int result = -1;

            if (array != null && 0 < array.Length && token != null && 0 < token.Length)
            {
                // The last start worth trying is Length - token.Length; a token longer than the
                // array makes last negative and the loop never runs.
                for (int last = array.Length - token.Length, i = 0; i <= last; i++)
                {
                    if (array[i] == token[0])
                    {
                        int index = 1;
                        int position = i + index;

                        // The position bound is a second guard; with last limiting i, the token
                        // never runs past the array end.
                        while (position < array.Length && index < token.Length && array[position] == token[index])
                        {
                            position++;
                            index++;
                        }
                        // Only a full match counts; a partial match falls through and the scan
                        // goes on from the next start byte, so the first occurrence wins.
                        if (token.Length == index)
                        {
                            result = i;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// <para> - get array of bytes from an array of bytes using token </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="token"> - a sequence of bytes </param>
        /// <param name="bytes"> - bytes to copy </param>
        public static byte[] SubArray(this byte[] array, byte[] token, int bytes)
        {
            byte[] result = null;

            // A zero or negative count returns null without searching.
            if (0 < bytes)
            {
                int index = array.IndexOf(token);

                // Returns null when the token is missing or fewer than the requested bytes follow
                // it; e.g. token at 2, length 2, bytes 3 needs Length >= 7.
                if (0 <= index && index + token.Length + bytes <= array.Length)
                {
                    result = new byte[bytes];
                    Buffer.BlockCopy(array, index + token.Length, result, 0, bytes);
                }
            }
            return result;
        }
        /// <summary>
        /// <para> - reverse array of bytes </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="index"> - start </param>
        /// <param name="bytes"> - bytes to reverse </param>
        public static byte[] Reverse(this byte[] array, int index, int bytes)
        {
            if (array != null)
            {
                // An out-of-range span swaps nothing instead of throwing; only half the span is
                // walked, and an odd middle byte stays put.
                int size = (index + bytes <= array.Length) ? (bytes >> 1) : (0);
                byte swap;

                // Swaps in place and returns the same array, so the caller's data changes too.
                for (int i = 0, begin = index, end = index + bytes - 1; i < size; i++, begin++, end--)
                {
                    swap = array[begin];
                    array[begin] = array[end];
                    array[end] = swap;
                }
            }
            return array;
        }
        /// <summary>
        /// <para> - reverse array of bytes </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        public static byte[] Reverse(this byte[] array)
        {
            return array.Reverse(0, array.Length);
        }
        /// <summary>
        /// <para> - converts BCD to DEC </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="index"> - start index (with 0 will be used) </param>
        /// <param name="bytes"> - number of bytes to transform </param>
        public static int FromBCDtoInteger(this byte[] array, int index, int bytes)
        {
            /* propose the default value to distinguish the value found from the value not found (array is null or empty) */

            int value = -1;

            // A string that does not parse leaves value 0, since TryParse writes 0 on failure;
            // e.g. nibbles A to F give "1A", which fails.
            int.TryParse(array.FromBCDtoString(index, bytes), NumberStyles.Integer, null, out value);

            return value;
        }
        /// <summary>
        /// <para> - converts BCD to DEC </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="index"> - start index (with 0 will be used) </param>
        /// <param name="bytes"> - number of bytes to transform </param>
        public static uint FromBCDtoUInt(this byte[] array, int index, int bytes)
        {
            uint value = 0;

            // Same rule as the signed version: hex digits or too many digits give 0; e.g.
            // {0x12,0x34} gives 1234.
            uint.TryParse(array.FromBCDtoString(index, bytes), NumberStyles.Integer, null, out value);

            return value;
        }
        /// <summary>
        /// <para> - converts BCD to DEC </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="index"> - start index (with 0 will be used) </param>
        /// <param name="bytes"> - number of bytes to transform </param>
        public static string FromBCDtoString(this byte[] array, int index, int bytes)
        {
            string result = "";

            if (array != null)
            {
                // The end is clipped to the array length, so asking past the end returns fewer
                // digits instead of throwing.
                for (int i = Math.Min(array.Length, index + bytes); index < i; index++)
                {
                    // High nibble first, then low, so each byte gives two characters; e.g. 0x12
                    // gives "12", and 0xAB gives "AB", so the output is hex.
                    switch (array[index] & 0xF0)
                    {
                        case 0x00: result += '0'; break;
                        case 0x10: result += '1'; break;
                        case 0x20: result += '2'; break;
                        case 0x30: result += '3'; break;
                        case 0x40: result += '4'; break;
                        case 0x50: result += '5'; break;
                        case 0x60: result += '6'; break;
                        case 0x70: result += '7'; break;
                        case 0x80: result += '8'; break;
                        case 0x90: result += '9'; break;
                        case 0xA0: result += 'A'; break;
                        case 0xB0: result += 'B'; break;
                        case 0xC0: result += 'C'; break;
                        case 0xD0: result += 'D'; break;
                        case 0xE0: result += 'E'; break;
                        case 0xF0: result += 'F'; break;
                    }
                    switch (array[index] & 0x0F)
                    {
                        case 0x00: result += '0'; break;
                        case 0x01: result += '1'; break;
                        case 0x02: result += '2'; break;
                        case 0x03: result += '3'; break;
                        case 0x04: result += '4'; break;
                        case 0x05: result += '5'; break;
                        case 0x06: result += '6'; break;
                        case 0x07: result += '7'; break;
                        case 0x08: result += '8'; break;
                        case 0x09: result += '9'; break;
                        case 0x0A: result += 'A'; break;
                        case 0x0B: result += 'B'; break;
                        case 0x0C: result += 'C'; break;
                        case 0x0D: result += 'D'; break;
                        case 0x0E: result += 'E'; break;
                        case 0x0F: result += 'F'; break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// <para> - converts BCD to DEC </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        /// <param name="index"> - start index (with 0 will be used) </param>
        /// <param name="bytes"> - number of bytes to transform </param>
        public static byte[] FromBCDtoByte(this byte[] array, int index, int bytes)
        {
            byte[] result = null;

            if (array != null)
            {
                // Limit is clipped to the array end; an index beyond it makes the size negative
                // and the allocation throw.
                int limit = Math.Min(array.Length, index + bytes);

                result = new byte[limit - index];

                for (int i = 0; index < limit; i++, index++)
                {
                    int high = (array[index] & 0xF0) >> 4;
                    int low = (array[index] & 0x0F);

                    // A byte with a nibble above 9 is left as 0 in the output instead of failing;
                    // e.g. 0x45 gives 45, 0x4A gives 0.
                    if (high < 10 && low < 10)
                    {
                        result[i] = (byte)(10 * high + low);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// <para> - converts array of bytes to string </para>
        /// </summary>
        /// <param name="array"> - an array of bytes </param>
        public static string FromBCDtoString(this byte[] array)
        {
            // Throws on a null array, since Length is read before the null check in the ranged
            // overload.
            return array.FromBCDtoString(0, array.Length);
        }
    }
}
