namespace Jalvirio.Fdm.Common.Resources.Reporting {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.Resources.Reporting.Resources.resx.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.Reporting.Resources", typeof(Resources).Assembly);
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
        
        public static string Str_AssignDashboardAutoCloseMessage {
            get {
                return ResourceManager.GetString("Str_AssignDashboardAutoCloseMessage", resourceCulture);
            }
        }
        
        public static string Str_ConnectionProfileNotFound {
            get {
                return ResourceManager.GetString("Str_ConnectionProfileNotFound", resourceCulture);
            }
        }
        
        public static string Str_DashboardAutoCloseTitle {
            get {
                return ResourceManager.GetString("Str_DashboardAutoCloseTitle", resourceCulture);
            }
        }
        
        public static string Str_DeSerializationError {
            get {
                return ResourceManager.GetString("Str_DeSerializationError", resourceCulture);
            }
        }
        
        public static string Str_Error {
            get {
                return ResourceManager.GetString("Str_Error", resourceCulture);
            }
        }
        
        public static string Str_ErrorDescription {
            get {
                return ResourceManager.GetString("Str_ErrorDescription", resourceCulture);
            }
        }
        
        public static string Str_ErrorInfo {
            get {
                return ResourceManager.GetString("Str_ErrorInfo", resourceCulture);
            }
        }
        
        public static string Str_GetAllDashboardsError {
            get {
                return ResourceManager.GetString("Str_GetAllDashboardsError", resourceCulture);
            }
        }
        
        public static string Str_HelpTaskPaneItemTooltip {
            get {
                return ResourceManager.GetString("Str_HelpTaskPaneItemTooltip", resourceCulture);
            }
        }
        
        public static string Str_NewDashboardAutoCloseMessage {
            get {
                return ResourceManager.GetString("Str_NewDashboardAutoCloseMessage", resourceCulture);
            }
        }
        
        public static string Str_OpenDashboardAutoCloseMessage {
            get {
                return ResourceManager.GetString("Str_OpenDashboardAutoCloseMessage", resourceCulture);
            }
        }
        
        public static string Str_PrintPreviewDialog {
            get {
                return ResourceManager.GetString("Str_PrintPreviewDialog", resourceCulture);
            }
        }
        
        public static string Str_PrintTaskPaneItemTooltip {
            get {
                return ResourceManager.GetString("Str_PrintTaskPaneItemTooltip", resourceCulture);
            }
        }
        
        public static string Str_Reporting {
            get {
                return ResourceManager.GetString("Str_Reporting", resourceCulture);
            }
        }
        
        public static string Str_ReportProjectDashboardAutoCloseMessage {
            get {
                return ResourceManager.GetString("Str_ReportProjectDashboardAutoCloseMessage", resourceCulture);
            }
        }
        
        public static string Str_ServerDomain {
            get {
                return ResourceManager.GetString("Str_ServerDomain", resourceCulture);
            }
        }
        
        public static string Str_TaskpaneItemAssignDashboardName {
            get {
                return ResourceManager.GetString("Str_TaskpaneItemAssignDashboardName", resourceCulture);
            }
        }
        
        public static string Str_TaskpaneItemNewName {
            get {
                return ResourceManager.GetString("Str_TaskpaneItemNewName", resourceCulture);
            }
        }
        
        public static string Str_TaskpaneItemProjectsName {
            get {
                return ResourceManager.GetString("Str_TaskpaneItemProjectsName", resourceCulture);
            }
        }
    }
}
