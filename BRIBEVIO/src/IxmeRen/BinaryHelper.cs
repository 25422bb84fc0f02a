using System;

namespace IxmeRen
{
public class BinaryHelper
  {
    /// <summary>
    /// Konvertiert eine Zahl im Bereich [0..99999999] in ein BCD format um.
    /// </summary>
    /// <param name="value">Zu konvertierende Zahl.</param>
    /// <returns>4 Byte lange BCD-Darstellung der Zahl.</returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static byte[] ToBCD(uint value)
    {
      byte[] bytes = new byte[4];
      // The 0 <= check always holds for uint; only the upper bound can reject a value.
      if ((0 <= value) && (99999999 >= value))
      {
        for (int i = 0; i < bytes.Length; i++)
        {
          // Little-endian packed BCD: each byte holds two decimal digits, the lower digit in the
          // low nibble, for example 1234 gives 34 12 00 00.
          bytes[i] = (byte)(value % 10);
          value = value / 10;
          bytes[i] |= (byte)((value % 10) << 4);
          value = value / 10;
        }
      }
      else { throw new ArgumentOutOfRangeException($"Zahl '{value}' ist ausserhalb des Bereichs."); }

      return bytes;
    }

  }
} // namespace
