/*
 * Holds a byte buffer whose exposure is gated by `Visible`, with hex parsing and formatting
 * helpers. Constructors clone the input. `Data` and the indexer getter read a fresh clone and
 * yield null or 0 when hidden. The implicit `byte[]` conversion returns the live buffer. `Create`
 * replaces the buffer with cryptographic random bytes, sized from `DefaultLength` unless a length
 * is given. `DefaultLength` also caps how much `CopyData` copies.
 */
using System;
using System.Text;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace BaseLibrary
{
	public class Binary
	{
		public bool Visible { get; set; }
		public int DefaultLength { get; protected set; }
		protected byte[] Buffer { get; set; }
		public byte[] Data { get => Visible ? (byte[])Buffer?.Clone() : null; }
		public byte this[int key]
		{
			// The getter goes through `Data`, so each read clones the buffer and returns 0 when
			// the buffer is hidden or the key is past the end. The setter writes to `Buffer`
			// whatever `Visible` is.
			get => Data != null && key < Data.Length ? Data[key] : (byte)0;
			set { if (Buffer != null && key < Buffer.Length) { Buffer[key] = value; } }
		}

		public static implicit operator byte[](Binary b) => b.Visible ? b.Buffer : null;
		public static explicit operator Binary(byte[] buffer) => new Binary(buffer);

		public static System.Random RandomNumber { get; set; } = new System.Random(Environment.TickCount);

		public static byte[] FromHex(string text, int length = -1)
		{
			byte[] output = null; if (!string.IsNullOrEmpty(text))
			{
				try
				{
					var bytes = Byte.Array(text, length);
					// A negative or exactly matching `length` keeps all the parsed bytes, and a
					// smaller one truncates them. A larger one leaves the output null. A parse
					// failure is written to the debug log, and the result is null.
					if (length == bytes.Length || length < 0)
						output = bytes;
					else if (length < bytes.Length)
						output = bytes.SubArray(0, length);
				}
				catch (Exception ex) { Debug.WriteLine("Failed to convert hex text to binary: " + ex.Message); }
			}

			return output;
		}

		/// <summary>
		/// To hex
		/// </summary>
		public static string ToHex(byte data)
		{
			return string.Format("0x{0:X}", data);
		}

		/// <summary>
		/// To hex
		/// </summary>
		public static string ToHex(byte[] data, string separator = " ", string prefix = null)
		{
			return ToHex(data, 0, data != null ? data.Length : 0, separator, prefix);
		}

		/// <summary>
		/// To hex
		/// </summary>
		public static string ToHex(byte[] data, int startIndex, int length = -1, string separator = " ", string prefix = null)
		{
			if (data != null)
			{
				var start = Math.Max(0, startIndex);
				var count = length < 0 ? data.Length - start : Math.Min(data.Length - start, length);
				var combiner = string.IsNullOrEmpty(prefix) ? separator : separator + prefix;
				// `BitConverter` produces "0A-FF", and each dash is replaced by separator plus
				// prefix. So {0x0A,0xFF} with " " and "0x" gives "0x0A 0xFF". An empty array gives
				// "".
				return data != null ? data.Length != 0 ? prefix + BitConverter.ToString(data, start, count).Replace("-", combiner) : "" : "NULL";
			}

			return "";
		}

		public static byte[] HexToArray(string text, char? separator = null)
		{
			string cleaned = null;
			string[] tokens = null;
			byte[] output = null; if (text != null)
			{
				char separatorX = ',';
				cleaned = text.Trim();
				cleaned = cleaned.Replace("[", "").Replace("]", "");
				if (separator != null && separator.HasValue)
				{
					separatorX = separator.Value;
					// With an explicit separator the text must contain it, otherwise `tokens`
					// stays null and the result is null.
					tokens = text.Contains(separatorX) ? cleaned.Split(separatorX) : null;
				}
				else
				{
					// Without an explicit separator, commas are used when present and spaces
					// otherwise, so "[0A, FF]" gives {0x0A,0xFF}. `HexNumber` allows the
					// whitespace around tokens. A token that isn't hex makes `byte.Parse` throw,
					// and nothing here catches it.
					tokens = text.Contains(",") ? cleaned.Split(',') : cleaned.Split(' ');
				}

				output = tokens?.Length > 0 && !string.IsNullOrEmpty(tokens[0]) ? new byte[tokens.Length] : null; for (int i = 0; i < output?.Length; i++)
				{ output[i] = byte.Parse(tokens[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture); }
			}

			return output;
		}

		/// <summary>
		/// For a null buffer, `DefaultLength` becomes -1.
		/// </summary>
		public Binary(byte[] buffer) : this(buffer, true, buffer != null ? buffer.Length : -1) { }
		public Binary(int defaultLength) : this(null, true, defaultLength) { }
		public Binary(string text, int length = -1) : this(FromHex(text, length)) { }
		public Binary(byte[] buffer, bool visible) : this(buffer, visible, buffer != null ? buffer.Length : -1) { }
		public Binary(byte[] buffer, bool visible, int defaultLength)
		{
			Buffer = (byte[])buffer?.Clone();
			Visible = visible;
			DefaultLength = defaultLength;
		}

		public override string ToString()
		{
			return Visible ? ToHex(Buffer) : "";
		}
		public string ToString(string separator, string prefix = null, bool visible = false)
		{
			// The non-short-circuit `|` lets a caller force output for a hidden buffer by passing
			// `visible` true.
			return Visible | visible ? ToHex(Buffer, separator, prefix) : "";
		}
		public Binary CopyData(Binary other)
		{
			if (other?.Buffer != null)
			{
				// At most `DefaultLength` bytes are copied. A buffer is allocated only when none
				// exists yet.
				var min = Math.Min(DefaultLength, other.Buffer.Length);
				if (0 < min)
				{
					if (Buffer == null) Buffer = new byte[min];
					System.Array.Copy(other.Buffer, Buffer, min);
				}
			}

			return this;
		}

		public Binary Clone(bool visible)
		{
			// The new instance's `DefaultLength` becomes the current buffer length, or -1 when
			// there is no buffer, rather than this instance's `DefaultLength`.
			return new Binary(Buffer) { Visible = visible };
		}

		public bool Create(bool visible, int length = -1)
		{
			bool outcome = false; try
			{
				byte[] buffer = null;
				// A non-negative `length` overrides `DefaultLength`. For example, `DefaultLength`
				// 16 with `Create(false)` gives 16 hidden random bytes. A size of 0 or less sets
				// `Buffer` to null and still returns true.
				int n = 0 <= length ? length : DefaultLength;
				if (0 < n)
				{
					buffer = new byte[n];
					using (var generator = RandomNumberGenerator.Create()) generator.GetBytes(buffer);
				}

				Buffer = buffer;
				Visible = visible;
				outcome = true;
			}
			catch (Exception) { outcome = false; }

			return outcome;
		}
	}
}
