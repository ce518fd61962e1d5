namespace Jalvirio.Fdm.Common.SharedUserInterfaces {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.SharedUserInterfaces.ValidatingTextBoxResources.resx.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ValidatingTextBoxResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal ValidatingTextBoxResources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.SharedUserInterfaces.ValidatingTextBoxResources", typeof(ValidatingTextBoxResources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid input.
        /// </summary>
        internal static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle");
            }
        }
    }
}
