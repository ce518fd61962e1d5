namespace Jalvirio.Fdm.Common.Resources.AuditTrail {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder
    // (Visual Studio によって生成されます) によって
    // ResGen または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Common.Resources.AuditTrail.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        public static string AutoLogoffSettingChangedDetails {
            get {
                return ResourceManager.GetString("AutoLogoffSettingChangedDetails", resourceCulture);
            }
        }
        
        public static string Category_Application {
            get {
                return ResourceManager.GetString("Category_Application", resourceCulture);
            }
        }
        
        public static string Category_Archiving {
            get {
                return ResourceManager.GetString("Category_Archiving", resourceCulture);
            }
        }
        
        public static string Category_Automatic {
            get {
                return ResourceManager.GetString("Category_Automatic", resourceCulture);
            }
        }
        
        public static string Category_Login {
            get {
                return ResourceManager.GetString("Category_Login", resourceCulture);
            }
        }
        
        public static string Category_ReadoutData {
            get {
                return ResourceManager.GetString("Category_ReadoutData", resourceCulture);
            }
        }
        
        public static string Category_Template {
            get {
                return ResourceManager.GetString("Category_Template", resourceCulture);
            }
        }
        
        public static string Category_Topology {
            get {
                return ResourceManager.GetString("Category_Topology", resourceCulture);
            }
        }
        
        public static string Category_UserAdministration {
            get {
                return ResourceManager.GetString("Category_UserAdministration", resourceCulture);
            }
        }
        
        public static string Event_ArchivingExportBinary {
            get {
                return ResourceManager.GetString("Event_ArchivingExportBinary", resourceCulture);
            }
        }
        
        public static string Event_ArchivingExportBinaryWithDelete {
            get {
                return ResourceManager.GetString("Event_ArchivingExportBinaryWithDelete", resourceCulture);
            }
        }
        
        public static string Event_ArchivingExportSettings {
            get {
                return ResourceManager.GetString("Event_ArchivingExportSettings", resourceCulture);
            }
        }
        
        public static string Event_ArchivingImportBinary {
            get {
                return ResourceManager.GetString("Event_ArchivingImportBinary", resourceCulture);
            }
        }
        
        public static string Event_ArchivingImportCSV {
            get {
                return ResourceManager.GetString("Event_ArchivingImportCSV", resourceCulture);
            }
        }
        
        public static string Event_ArchivingImportExcel {
            get {
                return ResourceManager.GetString("Event_ArchivingImportExcel", resourceCulture);
            }
        }
        
        public static string Event_ArchivingImportRsd {
            get {
                return ResourceManager.GetString("Event_ArchivingImportRsd", resourceCulture);
            }
        }
        
        public static string Event_ArchivingImportSettings {
            get {
                return ResourceManager.GetString("Event_ArchivingImportSettings", resourceCulture);
            }
        }
        
        public static string Event_AutoLogoffDisabled {
            get {
                return ResourceManager.GetString("Event_AutoLogoffDisabled", resourceCulture);
            }
        }
        
        public static string Event_AutoLogoffEnabled {
            get {
                return ResourceManager.GetString("Event_AutoLogoffEnabled", resourceCulture);
            }
        }
        
        public static string Event_AutoLogoffLogout {
            get {
                return ResourceManager.GetString("Event_AutoLogoffLogout", resourceCulture);
            }
        }
        
        public static string Event_AutoLogoffSettingChanged {
            get {
                return ResourceManager.GetString("Event_AutoLogoffSettingChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticBinaryExportDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticBinaryExportDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticBinaryExportHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticBinaryExportHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticBinaryExportModified {
            get {
                return ResourceManager.GetString("Event_AutomaticBinaryExportModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticBinaryExportStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticBinaryExportStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticBinaryExportStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticBinaryExportStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticCertificationExportDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticCertificationExportDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticCertificationExportHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticCertificationExportHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticCertificationExportModified {
            get {
                return ResourceManager.GetString("Event_AutomaticCertificationExportModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticCertificationExportStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticCertificationExportStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticCertificationExportStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticCertificationExportStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticDeleteValuesDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticDeleteValuesDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticDeleteValuesHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticDeleteValuesHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticDeleteValuesModified {
            get {
                return ResourceManager.GetString("Event_AutomaticDeleteValuesModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticDeleteValuesStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticDeleteValuesStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticDeleteValuesStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticDeleteValuesStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticExcelExportDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticExcelExportDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticExcelExportHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticExcelExportHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticExcelExportModified {
            get {
                return ResourceManager.GetString("Event_AutomaticExcelExportModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticExcelExportStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticExcelExportStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticExcelExportStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticExcelExportStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticMultiTemplatePdfExportDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticMultiTemplatePdfExportDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticMultiTemplatePdfExportHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticMultiTemplatePdfExportHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticMultiTemplatePdfExportModified {
            get {
                return ResourceManager.GetString("Event_AutomaticMultiTemplatePdfExportModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticMultiTemplatePdfExportStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticMultiTemplatePdfExportStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticMultiTemplatePdfExportStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticMultiTemplatePdfExportStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticNetworkIdentityChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticNetworkIdentityChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPdfExportDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticPdfExportDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPdfExportHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticPdfExportHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPdfExportModified {
            get {
                return ResourceManager.GetString("Event_AutomaticPdfExportModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPdfExportStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticPdfExportStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPdfExportStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticPdfExportStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPrintHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticPrintHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPrintOutDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticPrintOutDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPrintOutModified {
            get {
                return ResourceManager.GetString("Event_AutomaticPrintOutModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPrintOutStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticPrintOutStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticPrintOutStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticPrintOutStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticReadOutDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticReadOutDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticReadOutHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticReadOutHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticReadOutJobFails {
            get {
                return ResourceManager.GetString("Event_AutomaticReadOutJobFails", resourceCulture);
            }
        }
        
        public static string Event_AutomaticReadOutModified {
            get {
                return ResourceManager.GetString("Event_AutomaticReadOutModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticReadOutStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticReadOutStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticReadOutStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticReadOutStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticServiceStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticServiceStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticServiceStartupModified {
            get {
                return ResourceManager.GetString("Event_AutomaticServiceStartupModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticServiceStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticServiceStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTimeSyncDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticTimeSyncDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTimeSyncHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticTimeSyncHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTimeSyncModified {
            get {
                return ResourceManager.GetString("Event_AutomaticTimeSyncModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTimeSyncStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticTimeSyncStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTimeSyncStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticTimeSyncStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTrayIconStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticTrayIconStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTrayIconStartupModified {
            get {
                return ResourceManager.GetString("Event_AutomaticTrayIconStartupModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticTrayIconStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticTrayIconStopped", resourceCulture);
            }
        }
        
        public static string Event_AutomaticWebExportDeleted {
            get {
                return ResourceManager.GetString("Event_AutomaticWebExportDeleted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticWebExportHostChanged {
            get {
                return ResourceManager.GetString("Event_AutomaticWebExportHostChanged", resourceCulture);
            }
        }
        
        public static string Event_AutomaticWebExportModified {
            get {
                return ResourceManager.GetString("Event_AutomaticWebExportModified", resourceCulture);
            }
        }
        
        public static string Event_AutomaticWebExportStarted {
            get {
                return ResourceManager.GetString("Event_AutomaticWebExportStarted", resourceCulture);
            }
        }
        
        public static string Event_AutomaticWebExportStopped {
            get {
                return ResourceManager.GetString("Event_AutomaticWebExportStopped", resourceCulture);
            }
        }
        
        public static string Event_DeviceCreated {
            get {
                return ResourceManager.GetString("Event_DeviceCreated", resourceCulture);
            }
        }
        
        public static string Event_ExcelCsvExportStarted {
            get {
                return ResourceManager.GetString("Event_ExcelCsvExportStarted", resourceCulture);
            }
        }
        
        public static string Event_ExitApplication {
            get {
                return ResourceManager.GetString("Event_ExitApplication", resourceCulture);
            }
        }
        
        public static string Event_FdaActivated {
            get {
                return ResourceManager.GetString("Event_FdaActivated", resourceCulture);
            }
        }
        
        public static string Event_FdaDeActivated {
            get {
                return ResourceManager.GetString("Event_FdaDeActivated", resourceCulture);
            }
        }
        
        public static string Event_LiveViewStarted {
            get {
                return ResourceManager.GetString("Event_LiveViewStarted", resourceCulture);
            }
        }
        
        public static string Event_LiveViewStopped {
            get {
                return ResourceManager.GetString("Event_LiveViewStopped", resourceCulture);
            }
        }
        
        public static string Event_MergingConfigurationsMerged {
            get {
                return ResourceManager.GetString("Event_MergingConfigurationsMerged", resourceCulture);
            }
        }
        
        public static string Event_MergingDeviceMerged {
            get {
                return ResourceManager.GetString("Event_MergingDeviceMerged", resourceCulture);
            }
        }
        
        public static string Event_PdfExportStarted {
            get {
                return ResourceManager.GetString("Event_PdfExportStarted", resourceCulture);
            }
        }
        
        public static string Event_PdfOutputSettingChanged {
            get {
                return ResourceManager.GetString("Event_PdfOutputSettingChanged", resourceCulture);
            }
        }
        
        public static string Event_PrinterOutputSettingChanged {
            get {
                return ResourceManager.GetString("Event_PrinterOutputSettingChanged", resourceCulture);
            }
        }
        
        public static string Event_PrintOutStarted {
            get {
                return ResourceManager.GetString("Event_PrintOutStarted", resourceCulture);
            }
        }
        
        public static string Event_ProtocolUnsupportedWarningDisabled {
            get {
                return ResourceManager.GetString("Event_ProtocolUnsupportedWarningDisabled", resourceCulture);
            }
        }
        
        public static string Event_ProtocolUnsupportedWarningWasShown {
            get {
                return ResourceManager.GetString("Event_ProtocolUnsupportedWarningWasShown", resourceCulture);
            }
        }
        
        public static string Event_Readout_FirmwareWarningDisabledByUser {
            get {
                return ResourceManager.GetString("Event_Readout_FirmwareWarningDisabledByUser", resourceCulture);
            }
        }
        
        public static string Event_Readout_FirmwareWarningWasShown {
            get {
                return ResourceManager.GetString("Event_Readout_FirmwareWarningWasShown", resourceCulture);
            }
        }
        
        public static string Event_ReadoutCrcError {
            get {
                return ResourceManager.GetString("Event_ReadoutCrcError", resourceCulture);
            }
        }
        
        public static string Event_ReadoutMassStorage {
            get {
                return ResourceManager.GetString("Event_ReadoutMassStorage", resourceCulture);
            }
        }
        
        public static string Event_ReadoutMassStorageError {
            get {
                return ResourceManager.GetString("Event_ReadoutMassStorageError", resourceCulture);
            }
        }
        
        public static string Event_ReadoutOnline {
            get {
                return ResourceManager.GetString("Event_ReadoutOnline", resourceCulture);
            }
        }
        
        public static string Event_ReadoutOnline_DeviceError {
            get {
                return ResourceManager.GetString("Event_ReadoutOnline_DeviceError", resourceCulture);
            }
        }
        
        public static string Event_ReadoutOnline2 {
            get {
                return ResourceManager.GetString("Event_ReadoutOnline2", resourceCulture);
            }
        }
        
        public static string Event_ReadoutOnlineSdCard {
            get {
                return ResourceManager.GetString("Event_ReadoutOnlineSdCard", resourceCulture);
            }
        }
        
        public static string Event_ReadoutOnlineViaAutomatic {
            get {
                return ResourceManager.GetString("Event_ReadoutOnlineViaAutomatic", resourceCulture);
            }
        }
        
        public static string Event_ReadoutSettingChanged {
            get {
                return ResourceManager.GetString("Event_ReadoutSettingChanged", resourceCulture);
            }
        }
        
        public static string Event_StartApplication {
            get {
                return ResourceManager.GetString("Event_StartApplication", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeCreated {
            get {
                return ResourceManager.GetString("Event_TemplateNodeCreated", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeCreatedWithAdditionalInfo {
            get {
                return ResourceManager.GetString("Event_TemplateNodeCreatedWithAdditionalInfo", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeDeleted {
            get {
                return ResourceManager.GetString("Event_TemplateNodeDeleted", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeMoved {
            get {
                return ResourceManager.GetString("Event_TemplateNodeMoved", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeRenamed {
            get {
                return ResourceManager.GetString("Event_TemplateNodeRenamed", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeRenamed2 {
            get {
                return ResourceManager.GetString("Event_TemplateNodeRenamed2", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeUpdated {
            get {
                return ResourceManager.GetString("Event_TemplateNodeUpdated", resourceCulture);
            }
        }
        
        public static string Event_TemplateNodeUpdatedWithAdditionalInfo {
            get {
                return ResourceManager.GetString("Event_TemplateNodeUpdatedWithAdditionalInfo", resourceCulture);
            }
        }
        
        public static string Event_TopologNodeDeletedWithReason {
            get {
                return ResourceManager.GetString("Event_TopologNodeDeletedWithReason", resourceCulture);
            }
        }
        
        public static string Event_TopologyImported {
            get {
                return ResourceManager.GetString("Event_TopologyImported", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeCreated {
            get {
                return ResourceManager.GetString("Event_TopologyNodeCreated", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeDeleted {
            get {
                return ResourceManager.GetString("Event_TopologyNodeDeleted", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeMoved {
            get {
                return ResourceManager.GetString("Event_TopologyNodeMoved", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeRangeDeleted {
            get {
                return ResourceManager.GetString("Event_TopologyNodeRangeDeleted", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeRangeDeletedWithReason {
            get {
                return ResourceManager.GetString("Event_TopologyNodeRangeDeletedWithReason", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeRenamed {
            get {
                return ResourceManager.GetString("Event_TopologyNodeRenamed", resourceCulture);
            }
        }
        
        public static string Event_TopologyNodeRenamedWithNewName {
            get {
                return ResourceManager.GetString("Event_TopologyNodeRenamedWithNewName", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationActivated {
            get {
                return ResourceManager.GetString("Event_UserAdministrationActivated", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationDatabaseSettingChanged {
            get {
                return ResourceManager.GetString("Event_UserAdministrationDatabaseSettingChanged", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationDeActivated {
            get {
                return ResourceManager.GetString("Event_UserAdministrationDeActivated", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationLoginFailed {
            get {
                return ResourceManager.GetString("Event_UserAdministrationLoginFailed", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationLoginSucceed {
            get {
                return ResourceManager.GetString("Event_UserAdministrationLoginSucceed", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationLoginSucceedPasswordChange {
            get {
                return ResourceManager.GetString("Event_UserAdministrationLoginSucceedPasswordChange", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationLoginSucceedWithMaterPassword {
            get {
                return ResourceManager.GetString("Event_UserAdministrationLoginSucceedWithMaterPassword", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationLogout {
            get {
                return ResourceManager.GetString("Event_UserAdministrationLogout", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationTopologyAccessGranted {
            get {
                return ResourceManager.GetString("Event_UserAdministrationTopologyAccessGranted", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationTopologyAccessRevoked {
            get {
                return ResourceManager.GetString("Event_UserAdministrationTopologyAccessRevoked", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationUserCreated {
            get {
                return ResourceManager.GetString("Event_UserAdministrationUserCreated", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationUserDeleted {
            get {
                return ResourceManager.GetString("Event_UserAdministrationUserDeleted", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationUserLocked {
            get {
                return ResourceManager.GetString("Event_UserAdministrationUserLocked", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationUserUnlocked {
            get {
                return ResourceManager.GetString("Event_UserAdministrationUserUnlocked", resourceCulture);
            }
        }
        
        public static string Event_UserAdministrationUserUpdated {
            get {
                return ResourceManager.GetString("Event_UserAdministrationUserUpdated", resourceCulture);
            }
        }
        
        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        public static string NodeNameAndReason {
            get {
                return ResourceManager.GetString("NodeNameAndReason", resourceCulture);
            }
        }
        
        public static string NodeNameRangeAndReason {
            get {
                return ResourceManager.GetString("NodeNameRangeAndReason", resourceCulture);
            }
        }
        
        public static string OldAndNewSetting {
            get {
                return ResourceManager.GetString("OldAndNewSetting", resourceCulture);
            }
        }
        
        public static string OldNameAndNewName {
            get {
                return ResourceManager.GetString("OldNameAndNewName", resourceCulture);
            }
        }
        
        public static string ReadoutSettingsInfo {
            get {
                return ResourceManager.GetString("ReadoutSettingsInfo", resourceCulture);
            }
        }
        
        public static string Str_ApplyButton {
            get {
                return ResourceManager.GetString("Str_ApplyButton", resourceCulture);
            }
        }
        
        public static string Str_AuditTrail {
            get {
                return ResourceManager.GetString("Str_AuditTrail", resourceCulture);
            }
        }
        
        public static string Str_AuditTrailMenuEntry {
            get {
                return ResourceManager.GetString("Str_AuditTrailMenuEntry", resourceCulture);
            }
        }
        
        public static string Str_CategoryLabel {
            get {
                return ResourceManager.GetString("Str_CategoryLabel", resourceCulture);
            }
        }
        
        public static string Str_CloseButton {
            get {
                return ResourceManager.GetString("Str_CloseButton", resourceCulture);
            }
        }
        
        public static string Str_ColumnCaptionEventCategory {
            get {
                return ResourceManager.GetString("Str_ColumnCaptionEventCategory", resourceCulture);
            }
        }
        
        public static string Str_ColumnCaptionEventText {
            get {
                return ResourceManager.GetString("Str_ColumnCaptionEventText", resourceCulture);
            }
        }
        
        public static string Str_ColumnCaptionEventTimestamp {
            get {
                return ResourceManager.GetString("Str_ColumnCaptionEventTimestamp", resourceCulture);
            }
        }
        
        public static string Str_ColumnCaptionEventUser {
            get {
                return ResourceManager.GetString("Str_ColumnCaptionEventUser", resourceCulture);
            }
        }
        
        public static string Str_DateFromFilterLabel {
            get {
                return ResourceManager.GetString("Str_DateFromFilterLabel", resourceCulture);
            }
        }
        
        public static string Str_DateToFilterLabel {
            get {
                return ResourceManager.GetString("Str_DateToFilterLabel", resourceCulture);
            }
        }
        
        public static string Str_EventsGroupBox {
            get {
                return ResourceManager.GetString("Str_EventsGroupBox", resourceCulture);
            }
        }
        
        public static string Str_ExportPdf {
            get {
                return ResourceManager.GetString("Str_ExportPdf", resourceCulture);
            }
        }
        
        public static string Str_ExportToPdfButton {
            get {
                return ResourceManager.GetString("Str_ExportToPdfButton", resourceCulture);
            }
        }
        
        public static string Str_Filter {
            get {
                return ResourceManager.GetString("Str_Filter", resourceCulture);
            }
        }
        
        public static string Str_FilterAllCategories {
            get {
                return ResourceManager.GetString("Str_FilterAllCategories", resourceCulture);
            }
        }
        
        public static string Str_FilterWildcard {
            get {
                return ResourceManager.GetString("Str_FilterWildcard", resourceCulture);
            }
        }
        
        public static string Str_Header {
            get {
                return ResourceManager.GetString("Str_Header", resourceCulture);
            }
        }
        
        public static string Str_HelpButton {
            get {
                return ResourceManager.GetString("Str_HelpButton", resourceCulture);
            }
        }
        
        public static string Str_MaxEntriesReachedMsgBox {
            get {
                return ResourceManager.GetString("Str_MaxEntriesReachedMsgBox", resourceCulture);
            }
        }
        
        public static string Str_OldNewDatabase {
            get {
                return ResourceManager.GetString("Str_OldNewDatabase", resourceCulture);
            }
        }
        
        public static string Str_PdfFileFilter {
            get {
                return ResourceManager.GetString("Str_PdfFileFilter", resourceCulture);
            }
        }
        
        public static string Str_PreviewButtonToolTip {
            get {
                return ResourceManager.GetString("Str_PreviewButtonToolTip", resourceCulture);
            }
        }
        
        public static string Str_PrintButtonToolTip {
            get {
                return ResourceManager.GetString("Str_PrintButtonToolTip", resourceCulture);
            }
        }
        
        public static string Str_Text {
            get {
                return ResourceManager.GetString("Str_Text", resourceCulture);
            }
        }
        
        public static string Str_UserLabel {
            get {
                return ResourceManager.GetString("Str_UserLabel", resourceCulture);
            }
        }
        
        public static string StrTopologyNodeInfo {
            get {
                return ResourceManager.GetString("StrTopologyNodeInfo", resourceCulture);
            }
        }
        
        public static string Template {
            get {
                return ResourceManager.GetString("Template", resourceCulture);
            }
        }
        
        public static string TemplateContent {
            get {
                return ResourceManager.GetString("TemplateContent", resourceCulture);
            }
        }
        
        public static string TemplateNodeRenamedInfo {
            get {
                return ResourceManager.GetString("TemplateNodeRenamedInfo", resourceCulture);
            }
        }
        
        public static string TemplateNodeType {
            get {
                return ResourceManager.GetString("TemplateNodeType", resourceCulture);
            }
        }
        
        public static string TemplateOldNew {
            get {
                return ResourceManager.GetString("TemplateOldNew", resourceCulture);
            }
        }
    }
}
