/*
 * Builds a barcode font string in three steps. `AsciiToC128` turns text into symbol values, a
 * start symbol is put in front, `Mod103CheckDigit` appends a weighted modulo-103 check symbol, and
 * `C128ToFont` maps every value to a display character and adds a closing character. Each step
 * swallows exceptions and returns "" on null or empty input.
 */
using System;

namespace BaseLibrary
{
	public class Azalea
	{
		public static string ToC128B(string ascii)
		{
			var output = ""; if (!string.IsNullOrEmpty(ascii))
			{
				var data = C128_START_B + Azalea.AsciiToC128(ascii);
				data += Azalea.Mod103CheckDigit(data);
				output = Azalea.C128ToFont(data);
			}

			return output;
		}

		public static string AsciiToC128(string data)
		{
			var output = ""; try
			{
				if (!string.IsNullOrEmpty(data))
				{
					for (int index = 0; index < data.Length; index++)
					{
						// The cast keeps only the low byte of each char. Codes of 128 and above
						// are skipped. Control codes 0–31 move up by 64, and 32–127 move down by
						// 32, so 'A' (65) becomes 33.
						byte code = (byte)data[index];
						if (code < 128)
						{
							if (code < 32)
								output += Convert.ToChar((code + 64)).ToString();
							else
								output += Convert.ToChar((code - 32)).ToString();
						}
					}
				}
			}
			catch (Exception) { }
			return output;
		}

		public static string Mod103CheckDigit(string data)
		{
			var output = ""; try
			{
				if (!string.IsNullOrEmpty(data))
				{
					byte n = (byte)data[0];
					// The first symbol and the one after it both get weight 1, and later symbols
					// are weighted by their index. For example, values {10,20,30} give 10 + 1·20 +
					// 2·30 = 90, and 90 % 103 = 90.
					int sum = n;
					for (int index = 1; index < data.Length; index++)
					{
						n = (byte)data[index];
						sum += index * n;
					}
					var checkValue = (byte)(sum % 103);
					output = string.Format("{0}", Convert.ToChar(checkValue));
				}
			}
			catch (Exception) { }
			return output;
		}

		public static string C128ToFont(string data)
		{
			var output = ""; try
			{
				if (!string.IsNullOrEmpty(data))
				{
					string text = "";
					for (int index = 0; index < data.Length; index++)
					{
						byte n = (byte)data[index];
						// Values are mapped by range: 0 maps to one fixed character, 1–93 move up
						// by 32, 94–102 move up by 103, and 103–105 move up by 78. Values of 106
						// and above produce no character.
						if (n == 0) { text += Convert.ToChar((206)).ToString(); }
						else if (n < 94) { text += Convert.ToChar((n + 32)).ToString(); }
						else if (n < 103) { text += Convert.ToChar((n + 103)).ToString(); }
						else if (n < 106) { text += Convert.ToChar((n + 78)).ToString(); }
					}
					output = string.Format("{0}{1}", text, Convert.ToChar((196)));
				}
			}
			catch (Exception) { }
			return output;
		}

		public static readonly string C128_START_A = "g";
		public static readonly string C128_START_B = "h";
		public static readonly string C128_START_C = "i";
	}
}
