/*
 * Looks up the plug-in's display strings in the embedded resource set "<assembly name>.Language"
 * through one shared ResourceManager, created on first use by CreateInstance. getString uses the
 * current UI culture and returns null for an unknown key.
 */
using System.Reflection;
using System.Resources;

namespace aquadataPlugin
{
    /// <summary>
    /// Returns the plug-in's strings from its embedded language resources.
    /// </summary>
    internal class ResourceFormatter
    {
        private static ResourceFormatter _rsfLanguage;
        private ResourceManager _rsmLanguage;

        private ResourceFormatter()
        {
            // Both the base name and the assembly come from the running plug-in, so the .resources
            // file must be embedded under that name.
            _rsmLanguage = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Language", Assembly.GetExecutingAssembly());
        }

        public static ResourceFormatter CreateInstance()
        {
            if (_rsfLanguage == null)
                _rsfLanguage = new ResourceFormatter();
            return _rsfLanguage;
        }

        public string getString(string strIdentification)
        {
            return _rsmLanguage.GetString(strIdentification);
        }
    }
}
