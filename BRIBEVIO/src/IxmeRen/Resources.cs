using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;

namespace IxmeRen
{
public class Resources
  {
    /// Important to make the font available throughout the application.
    [DllImport("gdi32.dll")]
    private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, [In] ref uint pcFonts);
    // This variable ensures that the memory allocated is not garbage collected. Read the documentation on PrivateFontCollection().
    private static PrivateFontCollection MyFonts;

    /// <summary>
    /// Create a font of the given family and size - default style is Regular.
    /// </summary>
    /// <param name="family">The name of the family.</param>
    /// <param name="size">Font size.</param>
    /// <returns>The font or null if no font with the given family could be found.</returns>
    public static Font GetFont(string family, float size)
    {
      Font mfont = null;
      if (null != MyFonts)
      {
        // The match is exact and case-sensitive against family names loaded into this collection
        // only; installed system fonts are not searched.
        var fonts = MyFonts.Families.Cast<FontFamily>().Where(font => font.Name.Equals(family));
        if (0 < fonts.Count())
        {
          mfont = new Font(fonts.First(), size);
        }
      }

      return mfont;
    }

    /// <summary>
    /// Loads given font file.
    /// </summary>
    /// <param name="file">The complete path of the font file.</param>
    /// <returns>true if the file could be loaded, false otherwise</returns>
    public static bool LoadFontFile(string file)
    {
      bool succeeded = false;
      try
      {
        // Created on first load so that fonts from later calls collect in one shared collection.
        if (null == MyFonts) MyFonts = new PrivateFontCollection();
        MyFonts.AddFontFile(file);
        succeeded = true;
      }
      catch (Exception)
      {

      }
      return succeeded;
    }

    /// <summary>
    /// Load a font given as array of byte. This could be created when an embedded font should be used.
    /// </summary>
    /// <param name="data">Array of byte, containing the complete font file.</param>
    /// <returns>true if all fonts could be loaded, false otherwise.</returns>
    public static bool LoadEmbeddedFont(byte[] data)
    {
      bool succeeded = false;
      try
      {
        IntPtr data_ptr = Marshal.AllocCoTaskMem(data.Length);
        Marshal.Copy(data, 0, data_ptr, data.Length);

        uint cFonts = 0;
        if (null == MyFonts) MyFonts = new PrivateFontCollection();
        // Both this and the GDI call read the font from data_ptr; both must run before the memory
        // is freed below.
        MyFonts.AddMemoryFont(data_ptr, data.Length);
        // Registers the font with GDI as well, so controls that draw with GDI can find it; the
        // returned handle and font count are not checked.
        AddFontMemResourceEx(data_ptr, (uint)data.Length, IntPtr.Zero, ref cFonts);

        // Skipped if an earlier step throws, and the block allocated above then stays allocated.
        Marshal.FreeCoTaskMem(data_ptr);
        succeeded = true;
      }
      catch (Exception)
      {

      }
      return succeeded;
    }
  }
} // namespace
