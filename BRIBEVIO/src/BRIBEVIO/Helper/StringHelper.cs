/*
 * Converts byte data to spaced hex, ASCII or 8-digit binary text, parses hex text back to bytes,
 * reverses strings, wraps a string in a readable stream and shortens an exception's stack trace to
 * "file, line N : method" lines. Every member is static and keeps no state, so calls are
 * independent and need no order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace BRIBEVIO.Helper
{

    public class StringHelper
    {
        #region -------------------------------------------------------------------------------------

        /// <summary>
        /// Provides a in-depth string representaion of a byte array if you pass an instance of a byte array as parameter.
        /// </summary>
        /// <param name="data">Provide a byte array you want to generate a comma separated hex value respectively.</param>
        /// <returns>Returns a comma separated hex output as string.</returns>
        public static String ToHex(byte[] data)
        {
            // A null array gives "NULL", an empty one "", otherwise BitConverter's dashes become
            // spaces: {0x0A, 0xFF} gives "0A FF".
            return (data != null) ? ((data.Length > 0) ? BitConverter.ToString(data, 0, data.Length).Replace("-", " ") : "") : "NULL";
        }

        public static String ToHex(List<byte> list)
        {
            // The null-conditional passes a null list on as null, so the result is "NULL".
            return ToHex(list?.ToArray());
        }

        public static String ToHex(byte data)
        {
            return string.Format("{0:X2}", data);
        }

        public static String ToASCII(byte[] data)
        {
            return System.Text.Encoding.ASCII.GetString(data).Trim();
        }

        public static byte[] HexStringToByteArray(string hex)
        {
            // Each even index starts a two-character base-16 pair, so the input is expected to
            // have even length: "0AFF" gives {0x0A, 0xFF}.
            return Enumerable.Range(0, hex.Length).
                Where(x => x % 2 == 0).
                Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
        }

        // https://msdn.microsoft.com/en-us/library/46s03dhy%28v=vs.110%29.aspx 
        // http://stackoverflow.com/questions/6480792/byte-array-to-binary-string-in-c-sharp
        public static string ToBinary(byte data)
        {
            // Pads to a full byte: 5 gives "00000101".
            return Convert.ToString(data, 2).PadLeft(8, '0');
        }

        /// <summary>
        /// Each byte becomes eight digits joined by the separator: {1, 2} gives "00000001
        /// 00000010".
        /// </summary>
        public static string ToBinary(byte[] data, string separator = " ")
        {
            // take array collection from byte.Convert and join with "separator" to a single string
            return string.Join(separator, data.Select(x => Convert.ToString(x, 2).PadLeft(8, '0')));
        }
        #endregion

        #region -------------------------------------------------------------------------------------
        public static string RevertCharacters(string text)
        {
            string result = "";

            // Null or empty input returns "".
            if (!String.IsNullOrEmpty(text))
            {
                char[] chrArray = text.ToCharArray();
                char[] chrArrayReverse = new char[chrArray.Length];

                for (int intIndex = 0; intIndex < chrArray.Length; intIndex++)
                {
                    // Mirrors the index: for "abc", position 0 takes the char at position 2.
                    chrArrayReverse[intIndex] = chrArray[chrArray.Length - 1 - intIndex];
                }

                result = new String(chrArrayReverse);
            }
            return result;
        }
        #endregion

        #region
        public static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            // The writer is flushed but not disposed, since disposing it would also close the
            // stream; the stream belongs to the caller.
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinds so the caller reads the written text from the start.
            stream.Position = 0;
            return stream;
        }

        // for stream version check http://stackoverflow.com/questions/1660292/how-to-copy-data-from-one-stream-to-another-in-c
        public static string StripStackTrace(Exception exception)
        {
            string stack = "";

            try
            {
                if ((exception != null) && (!String.IsNullOrEmpty(exception.StackTrace)))
                {
                    // split at carriage return
                    string[] lines = exception.StackTrace.Replace('\r', ' ').Split('\n');
                    // Carriage returns were turned into spaces before the split, and Trim removes
                    // them, so each frame is one trimmed line.
                    foreach (string current in lines)
                    {
                        string line = current.Trim();

                        // find method within a class
                        int start = line.IndexOf('.') + 1;
                        int end = line.IndexOf('(');

                        if ((0 < start) && (start < end))
                        {
                            String method = line.Substring(start, end - start);

                            // find file
                            start = line.LastIndexOf('\\') + 1;      // read `msdn.microsoft.com/…/system.string.lastindexof(v=vs.110).aspx`
                            // The file is the text after the last backslash up to the next ':',
                            // here "A.cs"; frames without a path fail this check and are skipped.
                            end = line.IndexOf(':', start);

                            if ((0 < start) && (start < end))
                            {
                                String file = line.Substring(start, end - start);

                                // find line
                                start = line.IndexOf(' ', end) + 1;
                                // Line number runs from after the next space to the next '.', or
                                // to the end of the line when no '.' follows.
                                end = line.IndexOf('.', start);
                                if (end < 0) end = line.Length;

                                if ((0 < start) && (start < end))
                                {
                                    String position = line.Substring(start, end - start);

                                    // Only the first entry has no leading newline.
                                    if (String.IsNullOrEmpty(stack))
                                    {
                                        stack = file + ", line " + position + " : " + method;
                                    }
                                    else
                                    {
                                        stack = stack + "\n" + file + ", line " + position + " : " + method;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception) { }

            // A null exception, an empty trace or any exception while parsing leaves whatever was
            // built so far, possibly "".
            return stack;
        }

        #endregion
    }
}
