/*
 * Hands out one lazily created instance that looks up localized strings by key in the resources
 * embedded in this assembly.
 */
using System.Reflection;
using System.Resources;

namespace AmbusISLanguage
{
    /// <summary>
    /// Returns the communicator's strings from its embedded language resources.
    /// </summary>
    public class ResourceFormatter
    {
        private static ResourceFormatter _rsfLanguage;

        private ResourceFormatter() { }

        public static ResourceFormatter CreateInstance()
        {
            if (_rsfLanguage == null)
                _rsfLanguage = new ResourceFormatter();
            return _rsfLanguage;
        }

        public string getString(string strIdentification)
        {
            // A new ResourceManager is built on each call, from the assembly's simple name plus
            // .AmbusISLanguage. GetString uses the current UI culture and returns null for an
            // unknown key.
            ResourceManager rm = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".AmbusISLanguage", Assembly.GetExecutingAssembly());
            return rm.GetString(strIdentification);
        }
    }
}
