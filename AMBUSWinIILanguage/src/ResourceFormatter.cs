using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace AMBUSWinIILanguage
{
    /// <summary>
    /// This class returns strings by loading them from the embedded language resources
    /// </summary>
    public class ResourceFormatter
    {
        private static ResourceFormatter _rsfLanguage;

        private ResourceFormatter() { }

        /// <summary>
        /// Create an object of ResourceFormatter
        /// </summary>
        /// <returns>An object of ResourceFormatter</returns>
        public static ResourceFormatter CreateInstance()
        {
            // This check is not locked, so two threads calling at once may each create an
            // instance.
            if (_rsfLanguage == null)
                _rsfLanguage = new ResourceFormatter();
            return _rsfLanguage;
        }

        /// <summary>
        /// Returns a string by identifying the resource string
        /// </summary>
        /// <param name="strIdentification">The string identifies a resource string</param>
        /// <returns>A string</returns>
        public string getString(string strIdentification)
        {
            // The base name is the assembly name plus ".AMBUSWinIILanguage", so renaming the
            // assembly or the resource file breaks every lookup.
            ResourceManager rm = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name+".AMBUSWinIILanguage", Assembly.GetExecutingAssembly());
            return rm.GetString(strIdentification);
        }

        /// <summary>
        /// Return the language list provided in the application
        /// </summary>
        public List<CultureInfo> getSupportedLanguages()
        {
            ResourceManager rm = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".AMBUSWinIILanguage", Assembly.GetExecutingAssembly());
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            List<CultureInfo> result = new List<CultureInfo>(5);
            foreach (var culture in cultures)
            {
                // Passing false for tryParents means only a culture with its own translation set
                // counts; a culture that would merely fall back to the default set returns null
                // and is left out.
                if (null != rm.GetResourceSet(culture, true, false))
                {
                    // The invariant culture is among the neutral cultures and has an empty name;
                    // it matches the default set, which is listed as English.
                    if (culture.ToString() != "")
                        result.Add(culture);
                    else
                        result.Add(new CultureInfo("en"));
                }
            }
            return result;
        }
    }
}
