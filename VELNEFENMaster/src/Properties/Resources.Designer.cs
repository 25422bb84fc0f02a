namespace VELNEFENMaster.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("VELNEFENMaster.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap PrimaryAdr {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PrimaryAdr")));
            }
        }
        
        internal static System.Drawing.Bitmap Ready {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Ready")));
            }
        }
        
        internal static System.Drawing.Bitmap Denied {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Denied")));
            }
        }
    }
}
