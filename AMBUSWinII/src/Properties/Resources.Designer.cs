namespace AMBUSWinII.Properties {
    using System;

    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AMBUSWinII.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap ParamWin {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ParamWin"))); }
        }

        internal static System.Drawing.Bitmap Ixveren_Logo {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Ixveren_Logo"))); }
        }
    }
}
