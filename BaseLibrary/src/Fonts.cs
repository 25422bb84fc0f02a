using System;
using System.Runtime.InteropServices;

using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;

namespace BaseLibrary
{
    /// <summary>
    /// <para> - loads font files </para>
    /// </summary>
    public class Fonts
    {
        /// <summary>
        /// Registers the font with GDI as well so controls drawing through GDI can use it, not only
        /// GDI+.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, [In] ref uint pcFonts);

        /// <summary>
        /// Created lazily by the load methods; stays null until one of them runs.
        /// </summary>
        static PrivateFontCollection MyFonts = null;

        public static bool Initialized
        {
            get
            {
                return (MyFonts != null);
            }
        }
        public static string LastErrorMessage { get; private set; }
        /// <summary>
        /// <para> - returns font for family name </para>
        /// </summary>
        /// <param name="family">- font family</param>
        /// <param name="size">- pixel size</param>
        public static Font GetFont(string family, float size)
        {
            Font result = null;

            /* fonts are initialized */

            if (MyFonts != null)
            {
                /* fonts have collection of font families */

                var fonts = MyFonts.Families.Cast<FontFamily>().Where(font => font.Name.Equals(family));

                /* find all fonts from the family */

                if (0 < fonts?.Count())
                {
                    // Family names compare case-sensitively, and the first match is used.
                    result = new Font(fonts.First(), size);
                }
                else
                {
                    // On failure null is returned and the reason kept in LastErrorMessage; success
                    // does not clear an earlier message.
                    MethodBase method = MethodBase.GetCurrentMethod();

                    LastErrorMessage = method.DeclaringType.Name + "." + method.Name + "(..) : MyFonts does not contain font family '" + family + "'.";
                }
            }
            else
            {
                MethodBase method = MethodBase.GetCurrentMethod();

                LastErrorMessage = method.DeclaringType.Name + "." + method.Name + "(..) : MyFonts is NULL.";
            }
            return result;
        }
        /// <summary>
        /// <para> - loads font file into pool</para>
        /// </summary>
        /// <param name="file">- *.ttf files</param>
        public static bool LoadFontFile(string file)
        {
            bool result = false;

            try
            {
                /* lazy initialization */

                if (MyFonts == null) MyFonts = new PrivateFontCollection();

                // Any failure is swallowed and reported only as false; the collection may already
                // exist even then.
                MyFonts.AddFontFile(file);

                result = true;
            }
            catch (Exception) // IOException
            {
            }
            return result;
        }
        /// <summary>
        /// <para> - loads embedded font</para>
        /// </summary>
        /// <param name="data">- embedded files</param>
        public static bool LoadEmbeddedFont(byte[] data)
        {
            bool result = false;

            try
            {
                // Unmanaged copy for the two registration calls; a failure after this point leaves
                // it unfreed.
                IntPtr @unsafe = Marshal.AllocCoTaskMem(data.Length);

                Marshal.Copy(data, 0, @unsafe, data.Length);

                uint FontNumbers = 0;

                /* lazy initialization */

                if (MyFonts == null) MyFonts = new PrivateFontCollection();

                // The memory is never freed after registration below, since the collection reads it
                // later.
                MyFonts.AddMemoryFont(@unsafe, data.Length);

                // The returned handle and font count are not kept.
                AddFontMemResourceEx(@unsafe, (uint)data.Length, IntPtr.Zero, ref FontNumbers);

                result = true;
            }
            catch (Exception) // ArgumentException
            {
            }
            return result;
        }
    }
}
