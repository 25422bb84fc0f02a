/*
 * Provides string and byte helpers: identifier case conversion, removing or inserting spaces,
 * column layout of float and byte arrays, hex and binary text conversion in both directions,
 * reversing text, wrapping text in a stream, and condensing stack traces. The methods are
 * independent, except that HexStringToByteArray relies on RemoveSpaces, and Format and one ToHex
 * overload hand off to Byte.ToHex.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using Newtonsoft.Json;


namespace BaseLibrary
{
 public static class StringExtensions
 {
 /// <summary>
 /// After underscores are removed, each run of capitals keeps its first letter and lowers the rest,
 /// except a capital that starts a following lowercase word: "ABCdef" becomes "AbCdef" and
 /// "MAIN_ROAD" becomes "Mainroad". Text that is empty after removal gives "null".
 /// </summary>
 public static string CamelCase(this string s)
 {
 var r = "([A-Z])([A-Z]+)($|[A-Z])";
 string n = s.Replace("_", "");
 if (n.Length == 0) return "null";

 n = Regex.Replace(n , r, m => m.Groups[1].Value + m.Groups[2].Value.ToLower() + m.Groups[3].Value);
 return n;
 }

 public static string CamelCaseEx( string s)
 {
 // accoring to https://en.wikipedia.org/wiki/ISO_3166-2:DE
 // plus 0-9
 string n = "";
 // Splits on '-', ' ', '.' and '_', drops every two-character part and camel-cases the rest, so
 // "NORTH-RHINE" gives "NorthRhine". An empty part, such as between two adjacent separators, adds
 // "null".
 var a = s.Split(new char[] { '-', ' ', '.', '_' });
 if (a != null)
 {
 foreach(var word  in a)
 {
 if (2 == word.Length) continue;
 n += StringExtensions.CamelCase(word);
 }
 }
 return n;
 }
 }

 public static class StringHelper
 {
 public static string Append( string original, string append, string filling = " ")
 {
 return string.IsNullOrEmpty(original) ? append : original + filling + append;
 }

 public static string RemoveSpaces( string value)
 {
 return new string(value.Where(c => !Char.IsWhiteSpace(c)).ToArray());

 }

 public static string AddSpaces(string value, int width)
 {
 // Only whole chunks are kept, so "ABCDEFG" with width 3 gives "ABC DEF".
 var list = Enumerable.Range(0, value.Length / width).Select(i => value.Substring(i * width, width)).ToList();
 // add space after width characters
 return string.Join(" ", list);
 }


 /// <summary>
 /// Every value is written in E5 notation and padded to 15 characters except the last, with a new
 /// row after every columns values. The prefix appears only on the first row, and later rows get
 /// padding spaces.
 /// </summary>
 public static string Format( float[] values, int columns, string prefix, int padding)
 {
 string s = "";
 if (values?.Length > 0)
 {
 for (int i = 0; i < values.Length; i++)
 {
 if (i % columns == 0)
 {
 if (string.IsNullOrEmpty(s))
 {
 s += prefix?.PadRight(padding, ' ');
 prefix = "";
 }
 else
 {
 s += "\n" + prefix?.PadRight(padding, ' ');
 }
 }
 var part = string.Format("{0:E5}", values[i]);
 if (i == values.Length - 1)
 {
 s += " " + part;
 }
 else
 {
 s += " " + part.PadRight(15, ' ');
 }
 }
 }

 return s;

 }

 /// <summary>
 /// The index steps by columns, so each row is one chunk of hex. With indentFirstLine false, the
 /// first row has no prefix and the prefix is not cleared, so later rows repeat it in full.
 /// </summary>
 public static string Format( byte[] values, int columns, string prefix, int padding, bool indentFirstLine = true)
 {
 string s = "";
 if (values?.Length > 0)
 {
 for (int i = 0; i < values.Length; i+= columns)
 {
 if (i % columns == 0)
 {
 if (string.IsNullOrEmpty(s))
 {
 if ( indentFirstLine == true)
 {
 s += prefix?.PadRight(padding, ' ');
 prefix = "";
 }
 } else
 {
 s += "\n" + prefix?.PadRight(padding, ' ');
 }
 }
 var part = Byte.ToHex( values, i, columns, " ", null);
 if (i == values.Length - 1)
 {
 s += " " + part;
 }
 else
 {
 s += " " + part.PadRight(columns * 3, ' ');
 }
 }
 }

 return s;

 }

 public static string ToHex(this byte[] data)
 {
 return ToHex(data, 0, data?.Length ?? 0);
 }

 public static string ToHex(this byte[] data, string separator)
 {
 return Byte.ToHex(data, separator);
 }

 public static string ToHex(this byte[] data, int startIndex, int length)
 {
 if (data != null)
 {
 int dataLen = data.Length;
 int start = Math.Max(0, startIndex);
 // Start is clamped to 0, and a negative length means to the end; {0x0A, 0xFF} from 1 with -1
 // gives "FF". BitConverter's dashes become spaces.
 int len = (length < 0) ? dataLen - start : Math.Min(dataLen - start, length);
 return (data?.Length > 0) ? BitConverter.ToString(data, start, len).Replace("-", " ") : "";
 }
 return "";
 }

 public static string ToHex(this List<byte> list)
 {
 return ToHex( list?.ToArray());
 }

 public static string ToHex(this byte data)
 {
 return string.Format("{0:X2}", data);
 }

 public static string ToASCII(byte[] data)
 {
 return Encoding.ASCII.GetString(data).Trim();
 }



 /// <summary>
 /// converts a string of hex values to bytes
 /// e.g.,   29179B55 => 0x29, 0x17, 0x9B, 0x55
 /// </summary>
 /// <param name="value"></param>
 /// <returns></returns>
 public static byte[] HexStringToByteArray(string value)
 {
 byte[] returnBytes = null;
 if (!string.IsNullOrEmpty(value))
 {
 string hex = StringHelper.RemoveSpaces(value);

 // Each even index starts a two-digit pair; an odd digit count makes the last Substring throw, and
 // non-hex digits make Convert.ToByte throw.
 returnBytes = Enumerable.Range(0, hex.Length)
 .Where(x => x % 2 == 0)
 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
 .ToArray();
 }
 return returnBytes;
 }



 public static string ToBinary(byte data)
 {
 // For example, 5 gives "00000101".
 return Convert.ToString(data, 2).PadLeft(8, '0');
 }

 public static String ToBinary( byte[] data, String separator = " ")
 {
 return String.Join(separator, data.Select(x => Convert.ToString(x, 2).PadLeft(8, '0')));
 }

 public static string RevertCharacters(string text)
 {
 string r = "";
 if (!string.IsNullOrEmpty(text))
 {
 char[] arr = text.ToCharArray();
 char[] rev = new char[arr.Length];

 for (int i = 0; i < arr.Length; i++)
 {
 rev[i] = arr[arr.Length - 1 - i];
 }

 r = new String(rev);
 }
 return r;
 }

 public static Stream GenerateStreamFromString (string s)
 {
 var stream = new MemoryStream();
 // The writer is not disposed, because disposing it would close the stream; the position is reset
 // so readers start at the beginning.
 var writer = new StreamWriter(stream);
 writer.Write(s);
 writer.Flush();
 stream.Position = 0;
 return stream;
 }


 public static string StripStackTrace(System.Exception exception)
 {
 string r = "";
 try 
 {
 if (exception != null && !string.IsNullOrEmpty(exception.StackTrace))
 {
 var lines = exception.StackTrace.Replace('\r', ' ').Split('\n');
 foreach (var line in lines)
 {
 // sample line:
 // at BaseLibrary.TCPClient.ReceiveResponse_N(Exception errorException, Int32 lineNo, Int32 errorFlag)
 // in C:\Source\BaseLibrary\TCP\TCPClient.cs:line 512
 var sLine = line.Trim();
 int startPos = sLine.IndexOf('.') + 1;
 int endPos = sLine.IndexOf('(');
 
 if (0 < startPos && startPos < endPos)
 {
 string method = sLine.Substring(startPos, endPos - startPos);
 startPos = sLine.LastIndexOf('\\') + 1;
 endPos = sLine.IndexOf(':', startPos);
 if (0 < startPos && startPos < endPos)
 {
 string filename = sLine.Substring(startPos, endPos - startPos);
 startPos = sLine.IndexOf(' ', endPos) + 1;
 endPos = sLine.IndexOf('.', startPos);
 if (endPos < 0) endPos = sLine.Length;
 if (0 < startPos && startPos < endPos)
 {
 string lineNo = sLine.Substring(startPos, endPos - startPos);
 if (string.IsNullOrEmpty(r))
 {
 r = filename + ", line " + lineNo + " : " + method;
 }
 else
 {
 r = r + "\n" + filename + ", line " + lineNo + " : " + method;
 }
 }
 }
 }


 }
 }
 }
 catch (System.Exception) {}
 return r ;
 }

 }




}
