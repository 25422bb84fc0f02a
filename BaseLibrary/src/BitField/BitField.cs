/*
 * Packs and unpacks integer bit fields described by attributes. `BitFieldInfo` on a property gives
 * its bit offset and width, and `BitFieldNumberOfBits` on the type gives the total width used for
 * printing. The extensions read these through reflection: they OR masked property values into a
 * ulong, extract each field back into a new struct, and render the packed value as a binary
 * string.
 */
using System;
using System.Text;
using System.Reflection;

namespace BitField
{
	[AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class, AllowMultiple = false)]
	public sealed class BitFieldNumberOfBitsAttribute : Attribute
	{
		public BitFieldNumberOfBitsAttribute(byte bitCount)
		{
			if (bitCount < 1 || bitCount > 64)
				throw new ArgumentOutOfRangeException(
					"bitCount", bitCount, "The number of bits must be between 1 and 64.");

			BitCount = bitCount;
		}

		/// <summary>
		/// The constructor guarantees this is between 1 and 64.
		/// </summary>
		public byte BitCount { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class BitFieldInfoAttribute : Attribute
	{
		public BitFieldInfoAttribute(byte offset, byte length)
		{
			// Values are stored as given. The extensions use `Offset` as the shift amount and
			// `Length` as the field width in bits.
			Offset = offset;
			Length = length;
		}

		public byte Offset { get; private set; }
		public byte Length { get; private set; }
	}

	/// <summary>
	/// Marks a struct whose properties carry BitFieldInfo, so the extensions below apply to it.
	/// </summary>
	public interface IBitField
	{
	}

	public static class BitFieldExtensions
	{
		public static ulong ToUInt64(this IBitField obj)
		{
			ulong result = 0;

			foreach (PropertyInfo info in obj.GetType().GetProperties())
			{
				BitFieldInfoAttribute attr = info.GetCustomAttribute(typeof(BitFieldInfoAttribute)) as BitFieldInfoAttribute;

				if (attr != null)
				{
					// Get the bits who should be used.
					ulong propertyValue = 0;
					for (byte i = 0; i < attr.Length; i++)
						propertyValue |= 1UL << i;

					// `Convert.ToUInt64` throws `OverflowException` for negative signed property
					// values. Fields with overlapping ranges are ORed together. For example,
					// offset 4, length 3 and value 13 (1101b) keep 101b and contribute 0x50.
					ulong rawPropertyValue = Convert.ToUInt64(info.GetValue(obj));
					// We have to make sure no bits following the property size are set.
					// Then this cleaned value shal be added to the result by left-shifting (only offset is relevant here)! 
					result |= (rawPropertyValue & propertyValue) << attr.Offset;
				}
			}

			return result;
		}

		public static T CreateBitField<T>(ulong value) where T: struct
		{
			// The struct is boxed so that `SetValue` changes this boxed instance. Setting
			// properties on an unboxed `T` would change only a copy.
			object result = new T();

			foreach (PropertyInfo info in result.GetType().GetProperties())
			{
				BitFieldInfoAttribute attr = info.GetCustomAttribute(typeof(BitFieldInfoAttribute)) as BitFieldInfoAttribute;

				if (attr != null)
				{
					// Extract only the relevant bits.
					ulong mask = (ulong)Math.Pow(2, attr.Length) - 1;
					// For example, value 0x50 with offset 4 and length 3 gives (0x50 >> 4) & 7 =
					// 5. `ChangeType` then converts the result to the property's type.
					object extractedValue = Convert.ChangeType((value >> attr.Offset) & mask, info.PropertyType);
					info.SetValue(result, extractedValue);
				}
			}

			return (T)result;
		}

		public static T CreateBitField<T>(this int value) where T: struct
		{
			object result = new T();

			foreach (PropertyInfo info in result.GetType().GetProperties())
			{
				BitFieldInfoAttribute attr = info.GetCustomAttribute(typeof(BitFieldInfoAttribute)) as BitFieldInfoAttribute;

				if (attr != null)
				{
					// Extract only the relevant bits.
					int mask = (int)Math.Pow(2, attr.Length) - 1;
					// `>>` on an int is arithmetic, so a negative value fills the high bits with
					// ones. For example, -1 gives every field its full mask.
					object extractedValue = Convert.ChangeType((value >> attr.Offset) & mask, info.PropertyType);
					info.SetValue(result, extractedValue);
				}
			}

			return (T)result;
		}


		public static string ToBinaryString(this IBitField obj)
		{
			// Throws unless the type carries `BitFieldNumberOfBits`.
			BitFieldNumberOfBitsAttribute numAttrib = obj.GetType().GetCustomAttribute(typeof(BitFieldNumberOfBitsAttribute)) as BitFieldNumberOfBitsAttribute;
			if (numAttrib == null)
				throw new Exception(String.Format(
					"The attribute 'BitFieldNumberOfBitsAttribute' has to be added to the struct '{0}'.", obj.GetType().Name));

			StringBuilder sb = new StringBuilder(numAttrib.BitCount);
			ulong number = ToUInt64(obj);

			// Bits are emitted most significant first, and only the low `BitCount` of them. For
			// example, `BitCount` 8 and 0x50 give "01010000".
			for (int i = numAttrib.BitCount - 1; i >= 0; i--)
			{
				sb.Append((number & 1UL << i) > 0 ? "1" : "0");
			}

			return sb.ToString();
		}
	}
}
