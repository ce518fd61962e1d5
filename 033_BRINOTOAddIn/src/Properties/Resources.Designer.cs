namespace Jalvirio.Fdm.Plugin.AuditTrail.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the images are in Jalvirio.Fdm.Plugin.AuditTrail.Properties.Resources.resx.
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
                    resourceMan = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Plugin.AuditTrail.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap history2small {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("history2small", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap PdfExport {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PdfExport", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap printpreview {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("printpreview", resourceCulture)));
            }
        }
    }
}
