using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace EvvoVia
{
    public class ResourceFormatter
    {
        static ResourceFormatter _rsfLanguage;

        private ResourceFormatter()
        {

        }

        /// <summary>
        /// FabCreateInstance - ResourceFormatter (no use with unit tests)
        /// </summary>
        /// <returns>ResourceFormatter</returns>
        public static ResourceFormatter CreateInstance()
        {
            // Lazy single instance. The check isn't locked, so two threads calling at the same
            // time can each create one.
            if (_rsfLanguage == null)
            {
                _rsfLanguage = new ResourceFormatter();
            }

            return _rsfLanguage;
        }

        /// <summary>
        /// Read String from the ResourceManager
        /// </summary>
        /// <param name="strIdentification">
        /// Identification for the property, which is visible e.g. service_stop_service_name
        /// </param>
        /// <returns>Content e.g. Service elementstartup beenden</returns>
        public string getString(string strIdentification)
        {
            // If the resource lookup throws, the key itself is shown instead of the text. A key
            // that isn't found returns null from GetString and doesn't throw.
            try
            {
                //create project name (assemblybase name) for Resource location
                ResourceManager rm = new ResourceManager("" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".languages.Language",
                    System.Reflection.Assembly.GetExecutingAssembly());
                return rm.GetString(strIdentification);
            }
            catch (Exception)
            {
                return strIdentification;
            }
        }

        /// <summary>
        /// Return all supported languages
        /// </summary>
        /// <returns></returns>
        public List<CultureInfo> getSupportedLanguages()
        {
            //create project name (assemblybase name) for Resource location
            ResourceManager rm = new ResourceManager("" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".languages.Language",
                System.Reflection.Assembly.GetExecutingAssembly());

            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            List<CultureInfo> extraCultures = new List<CultureInfo>(5);
            ResourceSet rs;

            // Enumerate neutral cultures, trying to get a ResourceSet for each one.
            foreach (CultureInfo culture in cultures)
            {
                // createIfNotExists true loads the set if needed; tryParents false keeps a culture
                // with no resources of its own from matching its parent's or the neutral set.
                rs = rm.GetResourceSet(culture, true, false);
                if (rs != null)
                {
                    // The invariant culture has an empty name, and its resources count as English
                    // here.
                    if (culture.ToString() != "")
                    {
                        extraCultures.Add(culture);
                    }
                    else
                    {
                        //language = english => culture invariant
                        extraCultures.Add(new CultureInfo("en"));
                    }
                }
            }

            return extraCultures;
        }
    }
}
