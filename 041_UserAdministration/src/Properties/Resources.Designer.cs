namespace Jalvirio.Fdm.Plugin.UserAdministration.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the images are in Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.resx.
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
                    resourceMan = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap addUser {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("addUser", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap deleteUser {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("deleteUser", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap editUser {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("editUser", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap help {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("help", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap refreshUsers {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("refreshUsers", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap settings {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("settings", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap userAdmin {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("userAdmin", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap users {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("users", resourceCulture)));
            }
        }
    }
}
