namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the values are in Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.resx.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap conflict {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("conflict", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap existingdevice {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("existingdevice", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap newdevice {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("newdevice", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap readdata {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("readdata", resourceCulture)));
            }
        }
    }
}
