/*
 * Lazily created single instance that wraps one ResourceManager over the executing assembly's
 * resources named after the assembly plus ".Language". getString looks a key up for the current UI
 * culture and returns null for a missing key.
 */
using System.Reflection;
using System.Resources;

namespace AquaReader
{
    /// <summary>
    /// Returns the plug-in's strings from its embedded language resources.
    /// </summary>
    public class ResourceFormatter
    {
        private static ResourceFormatter _rsfInstance;
        private ResourceManager _rsmLanguage;

        private ResourceFormatter()
        {
            _rsmLanguage = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Language", Assembly.GetExecutingAssembly());
        }

        public static ResourceFormatter Instance
        {
            get
            {
                // The instance is built on first access and kept for the rest of the process.
                if (_rsfInstance == null)
                    _rsfInstance = new ResourceFormatter();
                return _rsfInstance;
            }
        }

        public string getString(string strIdentification)
        {
            return _rsmLanguage.GetString(strIdentification);
        }
    }
}
