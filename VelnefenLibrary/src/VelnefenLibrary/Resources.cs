/*
 * Looks up localized strings from the ".Text" resource of the assembly that defines Combination,
 * and lists the neutral cultures that have their own resources there. Text is static, while
 * getSupportedLanguages needs the lazily created singleton from Instance. A missing key or a
 * failed lookup still yields a string, never null.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace VelnefenLibrary
{
    public class Resources
    {
        /// <summary>
        /// Private, so the only instance comes from Instance.
        /// </summary>
        private Resources()
        {
        }

        public static Resources Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from
                // creating two instances.
                if (m_Instance == null) { lock (m_LockCreateInstance) { if (m_Instance == null) { m_Instance = new Resources(); } } }
                return m_Instance;
            }
        }

        public static string Text(string textID)
        {
            return Text(textID, Assembly.GetAssembly(typeof(Combination)));
        }

        public static string Text(string textID, Assembly myAssembly)
        {
            string result = "";
            try
            {
                string assName = myAssembly.GetName().Name;
                string nameSpace = "Text";
                // For an assembly named X the base name is "X.Text"; a new ResourceManager is
                // built on every call.
                ResourceManager resMgr = new ResourceManager(assName + "." + nameSpace, myAssembly);
                string text = resMgr.GetString(textID);
                // A missing key gives "# " plus the id, such as "# Save", so gaps are visible in
                // the UI.
                result = text != null ? text : "# " + textID;
            }
            catch (System.Exception ex)
            {
                // The exception text is returned in place of the string, so callers always get a
                // value.
                result = ex.ToString();
            }
            return result;
        }

        public List<CultureInfo> getSupportedLanguages()
        {
            string AssemblyName = Assembly.GetAssembly(typeof(Combination)).GetName().Name;
            string NameSpace = "Text";
            // As in Text, the base name is the assembly name plus ".Text", in the assembly that
            // defines Combination.
            ResourceManager resMngr = new ResourceManager(AssemblyName + "." + NameSpace, Assembly.GetAssembly(typeof(Combination)));
            CultureInfo[] all = CultureInfo.GetCultures(CultureTypes.NeutralCultures);

            List<CultureInfo> supportedLanguages = new List<CultureInfo>();
            foreach (CultureInfo currentLang in all)
            {
                // createIfNotExists true with tryParents false yields a set only for cultures that
                // have their own resources, not through fallback to a parent.
                var resourceSet = resMngr.GetResourceSet(currentLang, true, false);
                if (resourceSet != null)
                {
                    // The invariant culture, whose ToString is empty, stands for the neutral
                    // resources and is listed as "en".
                    if (currentLang.ToString() != "") { supportedLanguages.Add(currentLang); }
                    else { supportedLanguages.Add(new CultureInfo("en")); }
                }
            }

            return supportedLanguages;
        }

        //--------------------------------------------------------------------------------------------

        private static object m_LockCreateInstance = new object();
        /// <summary>
        /// Volatile so that a thread reading outside the lock sees a fully constructed instance.
        /// </summary>
        private static volatile Resources m_Instance = null;

    }
}
