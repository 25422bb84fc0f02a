namespace EvvoVia.languages {
    /// <summary>
    ///   A strongly-typed resource class for the plug-in's texts (languages/Language.resx); the
    ///   same resource ResourceFormatter reads by key.
    /// </summary>
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Language() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("EvvoVia.languages.Language", typeof(Language).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
    }
}
