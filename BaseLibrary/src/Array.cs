/*
 * Generic array helpers for slicing, subsequence search, joining, multi-separator splitting,
 * dumping byte pieces as text, trimming at a null element, and packing an int into four bytes. The
 * multi-separator split is a chain. `Split(T[], T[])` wraps the input in a list. `Split(List<T[]>,
 * T[])` then splits every piece on the first separator through `Split(T[], T)`, drops empty
 * pieces, and recurses with the remaining separators.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.SqlTypes;
using Newtonsoft.Json;

namespace BaseLibrary
{
	public static class Array
	{
		/// <summary>
		/// Out-of-range values are clamped by `Skip`/`Take`. For example, {1,2,3,4} with offset 1
		/// and length 5 gives {2,3,4}, and an offset past the end gives an empty array.
		/// </summary>
		public static T[] SubArray<T>(this T[] array, int offset, int length)
		{
			return array.Skip(offset).Take(length).ToArray();
		}

		public static bool IsSubArray<T>(T[] array, T[] candidate)
		{
			var outcome = false; var length = array?.Length ?? 0; var count = candidate?.Length ?? 0;
			// Every start position is tested, and a match doesn't stop the scan. A null or empty
			// candidate gives `count` 0, so the result is true even when `array` is null. A
			// candidate longer than `array` never enters the loop and gives false.
			for (int a = 0; a <= length - count; a++) { var n = 0; while (n < count && array[a + n].Equals(candidate[n])) n++; if (n == count) outcome = true; }
			return outcome;
		}

		/// <summary>
		/// Add to the end the specified array to it
		/// </summary>
		public static T[] Add<T>(this T[] me, T[] other)
		{
			// If `me` is null, `other` is returned as is, even when it is null. A null or empty
			// `other` returns `me` itself rather than a copy. {1,2} plus {3} gives a new {1,2,3}.
			var result = me; if (me != null)
			{
				if (other?.Length > 0)
				{
					result = new T[me.Length + other.Length];
					me.CopyTo(result, 0);
					other.CopyTo(result, me.Length);
				}
			}
			else result = other;

			return result;
		}

		public static List<T[]> Split<T>(T[] input, T[] separators)
		{
			// Null or empty input gives null. Without separators the result is a one-item list
			// that holds the input array itself.
			List<T[]> output = null; if (input?.Length > 0) { var pieces = new List<T[]> { input }; output = separators?.Length > 0 ? Split(pieces, separators) : pieces; }
			return output;
		}

		public static List<T[]> Split<T>(List<T[]> input, T[] separators)
		{
			var output = input; if (input?.Count > 0 && separators?.Length > 0)
			{
				var separator = separators[0];
				output = new List<T[]>();
				// The first separator is used in this pass and the rest go to the recursion. Once
				// none are left, `separators` becomes null and the recursive call returns its list
				// unchanged, which ends the recursion. For example, {1,0,2,9,3} with separators
				// {0,9} first splits into {1},{2,9,3}, then into {1},{2},{3}.
				separators = separators.Length > 1 ? SubArray(separators, 1, separators.Length - 1) : null;
				foreach (var array in input)
				{
					var all = Split(array, separator);
					var nonEmpty = new List<T[]>();
					if (all != null)
						foreach (var item in all)
							if (item?.Length > 0)
								nonEmpty.Add(item);
					output.AddRange(Split(nonEmpty, separators));
				}
			}

			return output;
		}

		public static T[][] Split<T>(T[] input, T separator)
		{
			// Leading, trailing and repeated separators produce no empty pieces. For example,
			// {0,1,0,0,2} split on 0 gives {1},{2}. Null is returned for empty input, or when
			// every element is a separator.
			T[][] output = null; if (input?.Length > 0)
			{
				var pieces = new List<T[]>();
				var start = 0;
				int index = 0;
				for (; index < input.Length; index++)
				{
					var value = input[index];
					if (value.Equals(separator))
					{
						if (start < index)
							pieces.Add(SubArray(input, start, index - start));
						start = index + 1;
					}
				}
				if (start < index)
					pieces.Add(SubArray(input, start, index - start));
				if (0 < pieces.Count)
					output = pieces.ToArray();
			}

			return output;
		}

		public static List<byte[]> Split(byte[] data, byte delimiter)
		{
			List<byte[]> output = null; if (data?.Length > 0)
			{
				output = new List<byte[]>();
				var start = 0;
				int index = 0;
				for (; index < data.Length; index++)
				{
					if (delimiter == data[index])
					{
						// A delimiter right at `start` only moves `start` past it, so runs of
						// delimiters make no empty pieces. For example, {5,5,1,5,2} split on 5
						// gives {1},{2}. Unlike the generic overload, input made only of
						// delimiters gives an empty list instead of null.
						if (index == start) start++;
						else
						{
							var array = new byte[index - start];
							Buffer.BlockCopy(data, start, array, 0, index - start);
							output.Add(array);
							start = index + 1;
						}
					}
				}

				// Picks up the bytes after the last delimiter.
				if (start < data.Length)
				{
					var array = new byte[index - start];
					Buffer.BlockCopy(data, start, array, 0, index - start);
					output.Add(array);
				}
			}

			return output;
		}

		public static string ToString(List<byte[]> columns)
		{
			string output = ""; if (columns?.Count > 0)
			{
				// Each piece is decoded as ASCII, and zero-length pieces print as "{empty}".
				var texts = columns.Cast<byte[]>().Select((array) => { return array.Length > 0 ? Encoding.ASCII.GetString(array) : "{empty}"; });
				output = String.Join(", ", texts);
			}
			else
			{
				output = "{empty}";
			}

			return output;
		}

		public static T[] Trim<T>(this T[] array)
		{
			var output = array; if (array != null)
			{
				// The array is cut just before its first null element. A null at index 0, or no
				// null at all (`IndexOf` returns -1), leaves the array untouched. For value-type
				// elements nothing equals null, so no cut happens. `Resize` allocates a new array,
				// so the caller's array keeps its length. For example, {a,b,null,c} becomes {a,b}.
				var index = System.Array.IndexOf(array, null); if (0 < index && index < array.Length)
				{
					System.Array.Resize(ref array, index);
					output = array;
				}
			}

			return output;
		}


		public static Byte[] FromInt32(int value)
		{
			const int SIZE = 4;
			Byte[] buffer = new Byte[SIZE];
			Debug.Assert(BitConverter.IsLittleEndian);

			// The bytes are stored most significant first, whatever the host order, because the
			// shifts work on the value itself. For example, 0x01020304 becomes 01 02 03 04.
			buffer[3] = new Byte(value & 0xFF);
			buffer[2] = new Byte((value >> 8) & 0xFF);
			buffer[1] = new Byte((value >> 16) & 0xFF);
			buffer[0] = new Byte((value >> 24) & 0xFF);

			return buffer;
		}

		public static float[] ToFloat(double[] array)
		{
			if (array == null) return null;
			var n = array.Length;
			float[] result = new float[n];
			for (int i = 0; i < n; i++)
			{
				// The narrowing cast rounds to the nearest float. Doubles beyond float range
				// become infinity.
				result[i] = (float)array[i];
			}
			return result;
		}
	}
}
