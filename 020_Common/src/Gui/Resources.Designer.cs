namespace Jalvirio.Fdm.Common.Resources.Gui {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.Resources.Gui.Resources.resx.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.Gui.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string LicenseExpiredDatabaseCannotBeUsed {
            get {
                return ResourceManager.GetString("LicenseExpiredDatabaseCannotBeUsed", resourceCulture);
            }
        }
        
        public static string LicenseExpiredDatabaseCannotBeUsedTitle {
            get {
                return ResourceManager.GetString("LicenseExpiredDatabaseCannotBeUsedTitle", resourceCulture);
            }
        }
        
        public static string Str_DatabaseSettings {
            get {
                return ResourceManager.GetString("Str_DatabaseSettings", resourceCulture);
            }
        }
        
        public static string Str_DatabaseVersionTooHighMbox {
            get {
                return ResourceManager.GetString("Str_DatabaseVersionTooHighMbox", resourceCulture);
            }
        }
        
        public static string Str_DatabaseVersionTooHighMboxTitle {
            get {
                return ResourceManager.GetString("Str_DatabaseVersionTooHighMboxTitle", resourceCulture);
            }
        }
        
        public static string Str_DatabaseVersionTooLowMbox {
            get {
                return ResourceManager.GetString("Str_DatabaseVersionTooLowMbox", resourceCulture);
            }
        }
        
        public static string Str_DatabaseVersionTooLowMboxTitle {
            get {
                return ResourceManager.GetString("Str_DatabaseVersionTooLowMboxTitle", resourceCulture);
            }
        }
        
        public static string Str_ExitFdmMbox {
            get {
                return ResourceManager.GetString("Str_ExitFdmMbox", resourceCulture);
            }
        }
        
        public static string Str_ExitFdmMboxTitle {
            get {
                return ResourceManager.GetString("Str_ExitFdmMboxTitle", resourceCulture);
            }
        }
        
        public static string Str_GeneralSettings {
            get {
                return ResourceManager.GetString("Str_GeneralSettings", resourceCulture);
            }
        }
        
        public static string Str_LanguageChangedMbox {
            get {
                return ResourceManager.GetString("Str_LanguageChangedMbox", resourceCulture);
            }
        }
        
        public static string Str_LanguageChangedMboxTitle {
            get {
                return ResourceManager.GetString("Str_LanguageChangedMboxTitle", resourceCulture);
            }
        }
        
        public static string Str_LanguageSettings {
            get {
                return ResourceManager.GetString("Str_LanguageSettings", resourceCulture);
            }
        }
        
        public static string Str_NoDatabaseConnection {
            get {
                return ResourceManager.GetString("Str_NoDatabaseConnection", resourceCulture);
            }
        }
        
        public static string Str_NoDatabaseConnectionMbox {
            get {
                return ResourceManager.GetString("Str_NoDatabaseConnectionMbox", resourceCulture);
            }
        }
        
        public static string SupportFileCannotBeCreated {
            get {
                return ResourceManager.GetString("SupportFileCannotBeCreated", resourceCulture);
            }
        }
        
        public static string SupportFileCreate {
            get {
                return ResourceManager.GetString("SupportFileCreate", resourceCulture);
            }
        }
        
        public static string SupportFileSuccessfulWritten {
            get {
                return ResourceManager.GetString("SupportFileSuccessfulWritten", resourceCulture);
            }
        }
    }
}
