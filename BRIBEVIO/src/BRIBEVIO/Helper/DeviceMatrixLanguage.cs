using System;
using System.Reflection;
using System.Resources;

namespace BRIBEVIO.Helper
{
    /// <summary summary="DeviceMatrixLanguage">
    /// A singleton providing provides all kind of predefined methods to get externally defined text.
    /// </summary>
    public class DeviceMatrixLanguage
    {
        /// <summary summary="LastErrorMessage">Provide the last error message.</summary>
        public String LastErrorMessage { get; private set; } = default(String);

        /// <summary summary="LastException">Provide the last exception.</summary>
        public Exception LastException { get; private set; } = default(Exception);

        // disabled default constructor
        private DeviceMatrixLanguage()
        {
            // nothing to do here
        }

        /// <summary summary="Provide the one and only instance of the singleton.">
        /// </summary>
        public static DeviceMatrixLanguage Instance
        {
            // Double-checked creation: the volatile field plus the second null check inside the
            // lock make sure only one instance is built when threads race.
            get
            {
                if (_dmlLanguage == null)
                {
                    lock (_objSyncRoot)
                    {
                        if (_dmlLanguage == null)
                        {
                            _dmlLanguage = new DeviceMatrixLanguage();
                        }
                    }
                }

                return _dmlLanguage;
            }
        }

        /// <summary summary="FileName">Provide method to get the string resource bundled to an ID.
        /// </summary>
        /// <param name="id">Language id according to a former defined format.</param>
        /// <returns>Returns language containing text according to text id.</returns>
        public string getString(string id)
        {
            // Whenever the id is null or empty, or no text is found, or loading fails, the id
            // itself is returned.
            string strReturn = id;

            try
            {
                // reset value types
                LastException = null;
                LastErrorMessage = "";

                // process only mal- and well-formated id's
                if (id != null && 0 < id.Length)
                {
                    strReturn = id; // on default just return the id, unless, there is no appropriate ressource

                    // load resource manager
                    // find path to resources
                    String strPath = Assembly.GetExecutingAssembly().GetName().Name;
                    // The resource base name is assembly name plus this namespace, so the resource
                    // file must sit under that exact name or every lookup falls back to the id.
                    String strFolder = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
                    String strResourcePath = strPath + "." + strFolder;

                    // load manager using folder path to resources
                    ResourceManager resources = new ResourceManager(strResourcePath, Assembly.GetExecutingAssembly());

                    // search file inside ressource with
                    // the given id and the appropriate language according to the system language or the pre-defined LCID (if available)

                    string text = resources.GetString(id.ToUpper().Trim());        // get text according to given ID and current UI culture

                    // in case there is any text left, than return it
                    if (!String.IsNullOrEmpty(text))
                    {
                        strReturn = text;
                    }

                    else
                    {
                        // This message is set when the id was given but had no text, not when it
                        // was missing.
                        LastErrorMessage = "No Text-ID provided to search resources for.";
                        strReturn = id;
                    }
                }
            }

            catch (Exception exception) // error during load of resources
            {
                LastException = exception;
                strReturn = id; // just return id
            }

            return strReturn; // in all cases return a valid and well-formated string
        }

        // A thread-safe singleton created with lazy instantiation.
        private static volatile DeviceMatrixLanguage _dmlLanguage = null;
        private static Object _objSyncRoot = new Object();
    }
}
