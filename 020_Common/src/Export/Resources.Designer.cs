namespace Jalvirio.Fdm.Common.Resources.Export {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written from the members its callers read; the texts are in Jalvirio.Fdm.Common.Resources.Export.Resources.resx.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.Export.Resources", typeof(Resources).Assembly);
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
        
        public static string BatchInformation {
            get {
                return ResourceManager.GetString("BatchInformation", resourceCulture);
            }
        }
        
        public static string CustomDeviceExportPage_Devices {
            get {
                return ResourceManager.GetString("CustomDeviceExportPage_Devices", resourceCulture);
            }
        }
        
        public static string CustomDeviceExportPage_ErrorInDeviceName {
            get {
                return ResourceManager.GetString("CustomDeviceExportPage_ErrorInDeviceName", resourceCulture);
            }
        }
        
        public static string CustomDeviceExportPage_ErrorInSerialNumber {
            get {
                return ResourceManager.GetString("CustomDeviceExportPage_ErrorInSerialNumber", resourceCulture);
            }
        }
        
        public static string CustomDeviceExportPage_ResetToDefault {
            get {
                return ResourceManager.GetString("CustomDeviceExportPage_ResetToDefault", resourceCulture);
            }
        }
        
        public static string CustomDeviceExportPage_SerialNumber {
            get {
                return ResourceManager.GetString("CustomDeviceExportPage_SerialNumber", resourceCulture);
            }
        }
        
        public static string ExportSettings_CanceledByUser {
            get {
                return ResourceManager.GetString("ExportSettings_CanceledByUser", resourceCulture);
            }
        }
        
        public static string ExportSettings_CannotCreateFileDatabaseAccessFailed {
            get {
                return ResourceManager.GetString("ExportSettings_CannotCreateFileDatabaseAccessFailed", resourceCulture);
            }
        }
        
        public static string ExportSettings_ErrorCannotCreateFile {
            get {
                return ResourceManager.GetString("ExportSettings_ErrorCannotCreateFile", resourceCulture);
            }
        }
        
        public static string ExportSettings_ErrorCannotOverwriteExistingFile {
            get {
                return ResourceManager.GetString("ExportSettings_ErrorCannotOverwriteExistingFile", resourceCulture);
            }
        }
        
        public static string ExportSettings_ProgressInfo {
            get {
                return ResourceManager.GetString("ExportSettings_ProgressInfo", resourceCulture);
            }
        }
        
        public static string Str_Action {
            get {
                return ResourceManager.GetString("Str_Action", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_Average {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_Average", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_ChargeEnergy {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_ChargeEnergy", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_Counter {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_Counter", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_DeficitCounter {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_DeficitCounter", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_DischargeEnergy {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_DischargeEnergy", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_EnergyPower {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_EnergyPower", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_EnvelopeCurveMax {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_EnvelopeCurveMax", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_EnvelopeCurveMin {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_EnvelopeCurveMin", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_HeatCounter {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_HeatCounter", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_Inactive {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_Inactive", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_Instantaneous {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_Instantaneous", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_InstantaneousAndCounter {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_InstantaneousAndCounter", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathAverage {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathAverage", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathCurrent {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathCurrent", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathDigitalCounter {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathDigitalCounter", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathDigitalOperationTime {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathDigitalOperationTime", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathDigitalState {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathDigitalState", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathEnvelopeCurveMax {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathEnvelopeCurveMax", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathEnvelopeCurveMin {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathEnvelopeCurveMin", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathMax {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathMax", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathMin {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathMin", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_MathOff {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_MathOff", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_Max {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_Max", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_Min {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_Min", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_TemperatureCold {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_TemperatureCold", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_TemperatureWarm {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_TemperatureWarm", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_VolumeCounter {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_VolumeCounter", resourceCulture);
            }
        }
        
        public static string Str_AnalogChannelValueType_VolumeFlow {
            get {
                return ResourceManager.GetString("Str_AnalogChannelValueType_VolumeFlow", resourceCulture);
            }
        }
        
        public static string Str_BinaryFiles {
            get {
                return ResourceManager.GetString("Str_BinaryFiles", resourceCulture);
            }
        }
        
        public static string Str_Canceled {
            get {
                return ResourceManager.GetString("Str_Canceled", resourceCulture);
            }
        }
        
        public static string Str_CD {
            get {
                return ResourceManager.GetString("Str_CD", resourceCulture);
            }
        }
        
        public static string Str_ChangeExportedDevices {
            get {
                return ResourceManager.GetString("Str_ChangeExportedDevices", resourceCulture);
            }
        }
        
        public static string Str_CompletedErrors {
            get {
                return ResourceManager.GetString("Str_CompletedErrors", resourceCulture);
            }
        }
        
        public static string Str_CompletedSuccess {
            get {
                return ResourceManager.GetString("Str_CompletedSuccess", resourceCulture);
            }
        }
        
        public static string Str_CreateNewTemplate {
            get {
                return ResourceManager.GetString("Str_CreateNewTemplate", resourceCulture);
            }
        }
        
        public static string Str_CSV {
            get {
                return ResourceManager.GetString("Str_CSV", resourceCulture);
            }
        }
        
        public static string Str_CSVEnergyMonitoringFiles {
            get {
                return ResourceManager.GetString("Str_CSVEnergyMonitoringFiles", resourceCulture);
            }
        }
        
        public static string Str_CSVFiles {
            get {
                return ResourceManager.GetString("Str_CSVFiles", resourceCulture);
            }
        }
        
        public static string Str_Data {
            get {
                return ResourceManager.GetString("Str_Data", resourceCulture);
            }
        }
        
        public static string Str_Days {
            get {
                return ResourceManager.GetString("Str_Days", resourceCulture);
            }
        }
        
        public static string Str_DeleteDataAfterExport {
            get {
                return ResourceManager.GetString("Str_DeleteDataAfterExport", resourceCulture);
            }
        }
        
        public static string Str_DeleteNotSuccessful {
            get {
                return ResourceManager.GetString("Str_DeleteNotSuccessful", resourceCulture);
            }
        }
        
        public static string Str_DeviceSettings {
            get {
                return ResourceManager.GetString("Str_DeviceSettings", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_ControlInput {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_ControlInput", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_EventAndOperationTime {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_EventAndOperationTime", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_MathDigitalCounter {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_MathDigitalCounter", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_MathDigitalOperationTime {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_MathDigitalOperationTime", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_MathDigitalState {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_MathDigitalState", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_MathOff {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_MathOff", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_Off {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_Off", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_OffEvent {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_OffEvent", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_OperationalTime {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_OperationalTime", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_ProfibusDb {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_ProfibusDb", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_PulseCounter {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_PulseCounter", resourceCulture);
            }
        }
        
        public static string Str_DigitalChannelValueType_QuantityFromTime {
            get {
                return ResourceManager.GetString("Str_DigitalChannelValueType_QuantityFromTime", resourceCulture);
            }
        }
        
        public static string Str_DontUseTemplates {
            get {
                return ResourceManager.GetString("Str_DontUseTemplates", resourceCulture);
            }
        }
        
        public static string Str_DVD {
            get {
                return ResourceManager.GetString("Str_DVD", resourceCulture);
            }
        }
        
        public static string Str_Events {
            get {
                return ResourceManager.GetString("Str_Events", resourceCulture);
            }
        }
        
        public static string Str_ExcelFiles {
            get {
                return ResourceManager.GetString("Str_ExcelFiles", resourceCulture);
            }
        }
        
        public static string Str_Export {
            get {
                return ResourceManager.GetString("Str_Export", resourceCulture);
            }
        }
        
        public static string Str_Exporting {
            get {
                return ResourceManager.GetString("Str_Exporting", resourceCulture);
            }
        }
        
        public static string Str_ExportingStatus {
            get {
                return ResourceManager.GetString("Str_ExportingStatus", resourceCulture);
            }
        }
        
        public static string Str_ExportInProgress {
            get {
                return ResourceManager.GetString("Str_ExportInProgress", resourceCulture);
            }
        }
        
        public static string Str_ExportSettings {
            get {
                return ResourceManager.GetString("Str_ExportSettings", resourceCulture);
            }
        }
        
        public static string Str_ExportSettings2 {
            get {
                return ResourceManager.GetString("Str_ExportSettings2", resourceCulture);
            }
        }
        
        public static string Str_FileName {
            get {
                return ResourceManager.GetString("Str_FileName", resourceCulture);
            }
        }
        
        public static string Str_FileType {
            get {
                return ResourceManager.GetString("Str_FileType", resourceCulture);
            }
        }
        
        public static string Str_GroupBoxSelectedDevice {
            get {
                return ResourceManager.GetString("Str_GroupBoxSelectedDevice", resourceCulture);
            }
        }
        
        public static string Str_Hours {
            get {
                return ResourceManager.GetString("Str_Hours", resourceCulture);
            }
        }
        
        public static string Str_ManipulatedDataDetected {
            get {
                return ResourceManager.GetString("Str_ManipulatedDataDetected", resourceCulture);
            }
        }
        
        public static string Str_MaximumFileSize {
            get {
                return ResourceManager.GetString("Str_MaximumFileSize", resourceCulture);
            }
        }
        
        public static string Str_NoFileCreated {
            get {
                return ResourceManager.GetString("Str_NoFileCreated", resourceCulture);
            }
        }
        
        public static string Str_OpenTemplate {
            get {
                return ResourceManager.GetString("Str_OpenTemplate", resourceCulture);
            }
        }
        
        public static string Str_OutputFile {
            get {
                return ResourceManager.GetString("Str_OutputFile", resourceCulture);
            }
        }
        
        public static string Str_OverrideFileText {
            get {
                return ResourceManager.GetString("Str_OverrideFileText", resourceCulture);
            }
        }
        
        public static string Str_OverrideFileTitle {
            get {
                return ResourceManager.GetString("Str_OverrideFileTitle", resourceCulture);
            }
        }
        
        public static string Str_RepeatExportPeriodically {
            get {
                return ResourceManager.GetString("Str_RepeatExportPeriodically", resourceCulture);
            }
        }
        
        public static string Str_Seconds {
            get {
                return ResourceManager.GetString("Str_Seconds", resourceCulture);
            }
        }
        
        public static string Str_SettingsFiles {
            get {
                return ResourceManager.GetString("Str_SettingsFiles", resourceCulture);
            }
        }
        
        public static string Str_Sheet {
            get {
                return ResourceManager.GetString("Str_Sheet", resourceCulture);
            }
        }
        
        public static string Str_Template {
            get {
                return ResourceManager.GetString("Str_Template", resourceCulture);
            }
        }
        
        public static string Str_TemplateName {
            get {
                return ResourceManager.GetString("Str_TemplateName", resourceCulture);
            }
        }
        
        public static string Str_Title_Automatic {
            get {
                return ResourceManager.GetString("Str_Title_Automatic", resourceCulture);
            }
        }
        
        public static string Str_Title_CommonSteps {
            get {
                return ResourceManager.GetString("Str_Title_CommonSteps", resourceCulture);
            }
        }
        
        public static string Str_Title_ExportingData {
            get {
                return ResourceManager.GetString("Str_Title_ExportingData", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectBatches {
            get {
                return ResourceManager.GetString("Str_Title_SelectBatches", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectChannels {
            get {
                return ResourceManager.GetString("Str_Title_SelectChannels", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectDevice {
            get {
                return ResourceManager.GetString("Str_Title_SelectDevice", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectDevices {
            get {
                return ResourceManager.GetString("Str_Title_SelectDevices", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectFileName {
            get {
                return ResourceManager.GetString("Str_Title_SelectFileName", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectFileNameAndSize {
            get {
                return ResourceManager.GetString("Str_Title_SelectFileNameAndSize", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectFormat {
            get {
                return ResourceManager.GetString("Str_Title_SelectFormat", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectTemplate {
            get {
                return ResourceManager.GetString("Str_Title_SelectTemplate", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectTimeSlot {
            get {
                return ResourceManager.GetString("Str_Title_SelectTimeSlot", resourceCulture);
            }
        }
        
        public static string Str_Title_SelectTimeSlots {
            get {
                return ResourceManager.GetString("Str_Title_SelectTimeSlots", resourceCulture);
            }
        }
        
        public static string Str_Unlimited {
            get {
                return ResourceManager.GetString("Str_Unlimited", resourceCulture);
            }
        }
        
        public static string Str_Values {
            get {
                return ResourceManager.GetString("Str_Values", resourceCulture);
            }
        }
        
        public static string Str_ValuesAndEvents {
            get {
                return ResourceManager.GetString("Str_ValuesAndEvents", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateAllDevicesMissingMBox {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateAllDevicesMissingMBox", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateAllDevicesMissingMBoxTitle {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateAllDevicesMissingMBoxTitle", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateMissingDeviceMBox {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateMissingDeviceMBox", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateMissingDeviceMBoxTitle {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateMissingDeviceMBoxTitle", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateMissingMBox {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateMissingMBox", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateMissingMBoxTitle {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateMissingMBoxTitle", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateNoAccessRightsMBox {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateNoAccessRightsMBox", resourceCulture);
            }
        }
        
        public static string Str_VisualizationTemplateNoAccessRightsMBoxTitle {
            get {
                return ResourceManager.GetString("Str_VisualizationTemplateNoAccessRightsMBoxTitle", resourceCulture);
            }
        }
    }
}
