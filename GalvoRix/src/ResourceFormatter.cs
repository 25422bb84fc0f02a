/*
 * Serves strings from the executing assembly's "GalvoRix" resource table and lists the neutral
 * cultures that have resources there. Both lookups build a fresh ResourceManager named after the
 * assembly, and callers reach them through one instance created on first request.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Collections;
using System.Globalization;


namespace GalvoRix
{
    public class ResourceFormatter
    {
        private static ResourceFormatter _rsfLanguage;

        private ResourceFormatter()
        { 
        }

        public static ResourceFormatter CreateInstance()
        {
             // Created on the first call; later calls return the same object.
             if (_rsfLanguage == null) 
             {
                _rsfLanguage = new ResourceFormatter();
             }

             return _rsfLanguage;
        }

        public string getString(string strIdentification){
            try
            {
                ResourceManager objResourceManger = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".GalvoRix", Assembly.GetExecutingAssembly());
                return objResourceManger.GetString(strIdentification);
            }
            catch (Exception)
            {
                // Any exception during lookup yields an empty string, while a missing key gives
                // null from GetString.
                return "";
            }
        }

        public ArrayList getSupportedLanguages()
        {
            ResourceManager objResourceManger = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".GalvoRix", Assembly.GetExecutingAssembly());
            CultureInfo[] objCultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            ArrayList objSupportedCulture = new ArrayList();

            foreach (CultureInfo objCulture in objCultures)
            {
                // With tryParents false, only cultures holding their own resource set are counted,
                // not ones falling back to parents.
                if (objResourceManger.GetResourceSet(objCulture, true, false) != null)
                {
                    // The invariant culture has an empty name, so the default resources are listed
                    // as English.
                    if (objCulture.ToString() != "")
                        objSupportedCulture.Add(objCulture);
                    else
                        objSupportedCulture.Add(new CultureInfo("en"));
                }
            }
            return objSupportedCulture;
        }
    }
}
