namespace EvvoVia.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("EvvoVia.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   The ZALRERA data-point table (ZALRERA.csv): Bezeichner;Typ;Zeile;Spalte;Schutzgrad.
        /// </summary>
        internal static string ZALRERA {
            get {
                return ResourceManager.GetString("ZALRERA", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap cancel { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("cancel", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap edit { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("edit", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap error_log { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("error_log", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap page_copy { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("page_copy", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap PrimaryAdr { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PrimaryAdr", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap save { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("save", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap Service { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap ServiceDis { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ServiceDis", resourceCulture))); } }
        
        internal static System.Drawing.Bitmap update { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("update", resourceCulture))); } }
    }
}
