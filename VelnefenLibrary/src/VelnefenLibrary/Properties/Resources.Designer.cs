namespace VelnefenLibrary.Properties {
    /// <summary>
    ///   A strongly-typed resource class for Properties/Resources.resx (images and the embedded font).
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("VelnefenLibrary.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        
        internal static byte[] CascadiaMono_Regular {
            get {
                object obj = ResourceManager.GetObject("CascadiaMono_Regular", Culture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Clear_Broom {
            get {
                object obj = ResourceManager.GetObject("Clear_Broom", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Edit {
            get {
                object obj = ResourceManager.GetObject("Edit", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GreenLED {
            get {
                object obj = ResourceManager.GetObject("GreenLED", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoRa {
            get {
                object obj = ResourceManager.GetObject("LoRa", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Pencil {
            get {
                object obj = ResourceManager.GetObject("Pencil", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RedLED {
            get {
                object obj = ResourceManager.GetObject("RedLED", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Refresh {
            get {
                object obj = ResourceManager.GetObject("Refresh", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Unlock {
            get {
                object obj = ResourceManager.GetObject("Unlock", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap VelnefenST1 {
            get {
                object obj = ResourceManager.GetObject("VelnefenST1", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap VelnefenST2 {
            get {
                object obj = ResourceManager.GetObject("VelnefenST2", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap VelnefenST3 {
            get {
                object obj = ResourceManager.GetObject("VelnefenST3", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap WMBus {
            get {
                object obj = ResourceManager.GetObject("WMBus", Culture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
