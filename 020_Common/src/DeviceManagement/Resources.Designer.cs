namespace Jalvirio.Fdm.Common.Resources.DeviceManagement {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources.resx.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources", typeof(Resources).Assembly);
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
        
        public static string FdmUpdateNecessaryErrorMessage {
            get {
                return ResourceManager.GetString("FdmUpdateNecessaryErrorMessage", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_AnalysatorEventLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_AnalysatorEventLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_AnalyzerCalibrationLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_AnalyzerCalibrationLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Batch {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Batch", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Calibration {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Calibration", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_CalibrationLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_CalibrationLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_DiagnosticsLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_DiagnosticsLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_DigitalInputMessage {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_DigitalInputMessage", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_HardwareLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_HardwareLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_MemoryCardOrUsbStick {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_MemoryCardOrUsbStick", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_MessageAcknowledgement {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_MessageAcknowledgement", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_None {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_None", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Alarm {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Alarm", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Failure {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Failure", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_MaintenanceRequest {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_MaintenanceRequest", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_OperationStatusChange {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_OperationStatusChange", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ParameterChange {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ParameterChange", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ApplicationSettingsChange {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ApplicationSettingsChange", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ApplicationException {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ApplicationException", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ono_RPT {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ono_RPT", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Warning {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Warning", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ono_AMX3_weighing_process {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ono_AMX3_weighing_process", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Communication {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Communication", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_OffLimit {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_OffLimit", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_OperationLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_OperationLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_PowerOnOff {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_PowerOnOff", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_BasicConfiguration {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_BasicConfiguration", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_BasicSampleEvent {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_BasicSampleEvent", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_ProgramStop {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_ProgramStop", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_StandardConfiguration {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_StandardConfiguration", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_StandardSampleEvent {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_StandardSampleEvent", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_SubProgramConfiguration {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_SubProgramConfiguration", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_ProgramLogbook_SubProgramStop {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_ProgramLogbook_SubProgramStop", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_Service {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_Service", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_SetupChanged {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_SetupChanged", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_UserAdministration {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_UserAdministration", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_UserComment {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_UserComment", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypeName_VersionLogbook {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypeName_VersionLogbook", resourceCulture);
            }
        }
        
        public static string Str_DeviceEventTypenName_Miscellaneous {
            get {
                return ResourceManager.GetString("Str_DeviceEventTypenName_Miscellaneous", resourceCulture);
            }
        }
        
        public static string Str_ErrorSdCardNotFound {
            get {
                return ResourceManager.GetString("Str_ErrorSdCardNotFound", resourceCulture);
            }
        }
        
        public static string Str_ErrorSdCardNotLocked {
            get {
                return ResourceManager.GetString("Str_ErrorSdCardNotLocked", resourceCulture);
            }
        }
        
        public static string Str_EthernetSettings {
            get {
                return ResourceManager.GetString("Str_EthernetSettings", resourceCulture);
            }
        }
        
        public static string Str_GroupBoxNone {
            get {
                return ResourceManager.GetString("Str_GroupBoxNone", resourceCulture);
            }
        }
        
        public static string Str_ModemDialModeName_Default {
            get {
                return ResourceManager.GetString("Str_ModemDialModeName_Default", resourceCulture);
            }
        }
        
        public static string Str_ModemDialModeName_Pulse {
            get {
                return ResourceManager.GetString("Str_ModemDialModeName_Pulse", resourceCulture);
            }
        }
        
        public static string Str_ModemDialModeName_Tone {
            get {
                return ResourceManager.GetString("Str_ModemDialModeName_Tone", resourceCulture);
            }
        }
        
        public static string Str_ModemSettings {
            get {
                return ResourceManager.GetString("Str_ModemSettings", resourceCulture);
            }
        }
        
        public static string Str_None {
            get {
                return ResourceManager.GetString("Str_None", resourceCulture);
            }
        }
        
        public static string Str_ParityName_Even {
            get {
                return ResourceManager.GetString("Str_ParityName_Even", resourceCulture);
            }
        }
        
        public static string Str_ParityName_Mark {
            get {
                return ResourceManager.GetString("Str_ParityName_Mark", resourceCulture);
            }
        }
        
        public static string Str_ParityName_None {
            get {
                return ResourceManager.GetString("Str_ParityName_None", resourceCulture);
            }
        }
        
        public static string Str_ParityName_Odd {
            get {
                return ResourceManager.GetString("Str_ParityName_Odd", resourceCulture);
            }
        }
        
        public static string Str_ParityName_Space {
            get {
                return ResourceManager.GetString("Str_ParityName_Space", resourceCulture);
            }
        }
        
        public static string Str_SerialLineSettings {
            get {
                return ResourceManager.GetString("Str_SerialLineSettings", resourceCulture);
            }
        }
        
        public static string Str_SerialPortScanning {
            get {
                return ResourceManager.GetString("Str_SerialPortScanning", resourceCulture);
            }
        }
        
        public static string Str_StopBitsName_None {
            get {
                return ResourceManager.GetString("Str_StopBitsName_None", resourceCulture);
            }
        }
        
        public static string Str_StopBitsName_One {
            get {
                return ResourceManager.GetString("Str_StopBitsName_One", resourceCulture);
            }
        }
        
        public static string Str_StopBitsName_OnePointFive {
            get {
                return ResourceManager.GetString("Str_StopBitsName_OnePointFive", resourceCulture);
            }
        }
        
        public static string Str_StopBitsName_Two {
            get {
                return ResourceManager.GetString("Str_StopBitsName_Two", resourceCulture);
            }
        }
        
        public static string Str_UnknowDevice {
            get {
                return ResourceManager.GetString("Str_UnknowDevice", resourceCulture);
            }
        }
        
        public static string Str_UsbSettings {
            get {
                return ResourceManager.GetString("Str_UsbSettings", resourceCulture);
            }
        }
    }
}
