namespace EH.Fdm.Common.Branding.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in EH.Fdm.Common.Branding.Properties.Resources.resx.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EH.Fdm.Common.Branding.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string AboutApplicationName {
            get {
                return ResourceManager.GetString("AboutApplicationName", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon ApplicationIcon {
            get {
                object obj = ResourceManager.GetObject("ApplicationIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon ApplicationIcon16x16 {
            get {
                object obj = ResourceManager.GetObject("ApplicationIcon16x16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string ApplicationShortName {
            get {
                return ResourceManager.GetString("ApplicationShortName", resourceCulture);
            }
        }
        
        public static string AutomaticServiceExeName {
            get {
                return ResourceManager.GetString("AutomaticServiceExeName", resourceCulture);
            }
        }
        
        public static string AutomaticServiceName {
            get {
                return ResourceManager.GetString("AutomaticServiceName", resourceCulture);
            }
        }
        
        public static string ContactData {
            get {
                return ResourceManager.GetString("ContactData", resourceCulture);
            }
        }
        
        public static string DatabaseType {
            get {
                return ResourceManager.GetString("DatabaseType", resourceCulture);
            }
        }
        
        public static string DbConfigName {
            get {
                return ResourceManager.GetString("DbConfigName", resourceCulture);
            }
        }
        
        public static string DbConfigPath {
            get {
                return ResourceManager.GetString("DbConfigPath", resourceCulture);
            }
        }
        
        public static string DbConnectionStringKey {
            get {
                return ResourceManager.GetString("DbConnectionStringKey", resourceCulture);
            }
        }
        
        public static string FdmAppPathRegDir {
            get {
                return ResourceManager.GetString("FdmAppPathRegDir", resourceCulture);
            }
        }
        
        public static string FdmWow6432AppPathRegDir {
            get {
                return ResourceManager.GetString("FdmWow6432AppPathRegDir", resourceCulture);
            }
        }
        
        public static string HelpFileName {
            get {
                return ResourceManager.GetString("HelpFileName", resourceCulture);
            }
        }
        
        public static string LicenseInfoName {
            get {
                return ResourceManager.GetString("LicenseInfoName", resourceCulture);
            }
        }
        
        public static string LiveDataServerDefaultPort {
            get {
                return ResourceManager.GetString("LiveDataServerDefaultPort", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Logo {
            get {
                object obj = ResourceManager.GetObject("Logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string OracleDefaultHost {
            get {
                return ResourceManager.GetString("OracleDefaultHost", resourceCulture);
            }
        }
        
        public static string OracleDefaultPort {
            get {
                return ResourceManager.GetString("OracleDefaultPort", resourceCulture);
            }
        }
        
        public static string OracleDefaultSid {
            get {
                return ResourceManager.GetString("OracleDefaultSid", resourceCulture);
            }
        }
        
        public static string PlantViewSettingsFileName {
            get {
                return ResourceManager.GetString("PlantViewSettingsFileName", resourceCulture);
            }
        }
        
        public static string PostgreDefaultDatabaseName {
            get {
                return ResourceManager.GetString("PostgreDefaultDatabaseName", resourceCulture);
            }
        }
        
        public static string PostgreDefaultPassword {
            get {
                return ResourceManager.GetString("PostgreDefaultPassword", resourceCulture);
            }
        }
        
        public static string PostgreDefaultPort {
            get {
                return ResourceManager.GetString("PostgreDefaultPort", resourceCulture);
            }
        }
        
        public static string PostgreDefaultServer {
            get {
                return ResourceManager.GetString("PostgreDefaultServer", resourceCulture);
            }
        }
        
        public static string PostgreDefaultTimeout {
            get {
                return ResourceManager.GetString("PostgreDefaultTimeout", resourceCulture);
            }
        }
        
        public static string PostgreDefaultUserName {
            get {
                return ResourceManager.GetString("PostgreDefaultUserName", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap PrintoutLogo {
            get {
                object obj = ResourceManager.GetObject("PrintoutLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SettingsFileName {
            get {
                return ResourceManager.GetString("SettingsFileName", resourceCulture);
            }
        }
        
        public static string SettingsPath {
            get {
                return ResourceManager.GetString("SettingsPath", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_DMBatchController {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_DMBatchController", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_DMHeatcounter {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_DMHeatcounter", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_DMSteamcounter {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_DMSteamcounter", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_Ecograph {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_Ecograph", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_EcographA {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_EcographA", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_EcographC {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_EcographC", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_EcographT {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_EcographT", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_EcographTRsg35 {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_EcographTRsg35", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_EngyCal {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_EngyCal", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_Imported {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_Imported", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_LiquilineCM44 {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_LiquilineCM44", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_LiquilineSystemCA80 {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_LiquilineSystemCA80", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_Liquiport {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_Liquiport", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_Liquistation {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_Liquistation", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_Memograph {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_Memograph", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_MemographCvm40 {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_MemographCvm40", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_MemographM {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_MemographM", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_MemographMRsg45 {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_MemographMRsg45", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_MemographS {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_MemographS", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_Sampler {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_Sampler", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_SamplerLiquiline {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_SamplerLiquiline", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_SamplerLiquiport {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_SamplerLiquiport", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_SamplerLiquistation {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_SamplerLiquistation", resourceCulture);
            }
        }
        
        public static string Str_DeviceTypeName_SamplerLiquisystem {
            get {
                return ResourceManager.GetString("Str_DeviceTypeName_SamplerLiquisystem", resourceCulture);
            }
        }
        
        public static string SupportedDevices {
            get {
                return ResourceManager.GetString("SupportedDevices", resourceCulture);
            }
        }
        
        public static string TaskPaneSettingsFileName {
            get {
                return ResourceManager.GetString("TaskPaneSettingsFileName", resourceCulture);
            }
        }
        
        public static string TrayIconExeName {
            get {
                return ResourceManager.GetString("TrayIconExeName", resourceCulture);
            }
        }
        
        public static string TrayIconName {
            get {
                return ResourceManager.GetString("TrayIconName", resourceCulture);
            }
        }
        
        public static string TrayIconShortName {
            get {
                return ResourceManager.GetString("TrayIconShortName", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap WizardLogo {
            get {
                object obj = ResourceManager.GetObject("WizardLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
