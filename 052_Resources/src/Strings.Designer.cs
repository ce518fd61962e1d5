namespace Jalvirio.Diagramer.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Zum Hinzufügen oder Entfernen eines Members bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.Diagramer.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcen-Suchvorgänge, die diese stark typisierte Ressourcenklasse verwenden.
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
        
        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }
        
        public static string ApplicationAllowRestart {
            get {
                return ResourceManager.GetString("ApplicationAllowRestart", resourceCulture);
            }
        }
        
        public static string ApplicationAllowRestartCation {
            get {
                return ResourceManager.GetString("ApplicationAllowRestartCation", resourceCulture);
            }
        }
        
        public static string ApplicationCloseCancel {
            get {
                return ResourceManager.GetString("ApplicationCloseCancel", resourceCulture);
            }
        }
        
        public static string ApplicationClosed {
            get {
                return ResourceManager.GetString("ApplicationClosed", resourceCulture);
            }
        }
        
        public static string ApplicationCommonError {
            get {
                return ResourceManager.GetString("ApplicationCommonError", resourceCulture);
            }
        }
        
        public static string ApplicationInitControllerError {
            get {
                return ResourceManager.GetString("ApplicationInitControllerError", resourceCulture);
            }
        }
        
        public static string ApplicationInitControllerOk {
            get {
                return ResourceManager.GetString("ApplicationInitControllerOk", resourceCulture);
            }
        }
        
        public static string ApplicationInitLanguageOk {
            get {
                return ResourceManager.GetString("ApplicationInitLanguageOk", resourceCulture);
            }
        }
        
        public static string ApplicationMaxLogFileSizeOverflow {
            get {
                return ResourceManager.GetString("ApplicationMaxLogFileSizeOverflow", resourceCulture);
            }
        }
        
        public static string ApplicationOpenDocumentError {
            get {
                return ResourceManager.GetString("ApplicationOpenDocumentError", resourceCulture);
            }
        }
        
        public static string ApplicationSaveChangesBeforeExitDialogText {
            get {
                return ResourceManager.GetString("ApplicationSaveChangesBeforeExitDialogText", resourceCulture);
            }
        }
        
        public static string ApplicationSaveChangesBeforeExitDialogTitle {
            get {
                return ResourceManager.GetString("ApplicationSaveChangesBeforeExitDialogTitle", resourceCulture);
            }
        }
        
        public static string ApplicationSaveDocumentError {
            get {
                return ResourceManager.GetString("ApplicationSaveDocumentError", resourceCulture);
            }
        }
        
        public static string ApplicationStarted {
            get {
                return ResourceManager.GetString("ApplicationStarted", resourceCulture);
            }
        }
        
        public static string ApplikationErrorCaption {
            get {
                return ResourceManager.GetString("ApplikationErrorCaption", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancelAppExitCaptionText {
            get {
                return ResourceManager.GetString("CancelAppExitCaptionText", resourceCulture);
            }
        }
        
        public static string CancelAppExitText {
            get {
                return ResourceManager.GetString("CancelAppExitText", resourceCulture);
            }
        }
        
        public static string ChannelNameShownDescription {
            get {
                return ResourceManager.GetString("ChannelNameShownDescription", resourceCulture);
            }
        }
        
        public static string ChannelNameShownName {
            get {
                return ResourceManager.GetString("ChannelNameShownName", resourceCulture);
            }
        }
        
        public static string ChannelNodeChannelNameDescription {
            get {
                return ResourceManager.GetString("ChannelNodeChannelNameDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeChannelNameName {
            get {
                return ResourceManager.GetString("ChannelNodeChannelNameName", resourceCulture);
            }
        }
        
        public static string ChannelNodeChannelNumberDescription {
            get {
                return ResourceManager.GetString("ChannelNodeChannelNumberDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeChannelNumberName {
            get {
                return ResourceManager.GetString("ChannelNodeChannelNumberName", resourceCulture);
            }
        }
        
        public static string ChannelNodeCreationToolText {
            get {
                return ResourceManager.GetString("ChannelNodeCreationToolText", resourceCulture);
            }
        }
        
        public static string ChannelNodeCreationToolTooltip {
            get {
                return ResourceManager.GetString("ChannelNodeCreationToolTooltip", resourceCulture);
            }
        }
        
        public static string ChannelNodeDefaultChannelName {
            get {
                return ResourceManager.GetString("ChannelNodeDefaultChannelName", resourceCulture);
            }
        }
        
        public static string ChannelNodeDefaultText {
            get {
                return ResourceManager.GetString("ChannelNodeDefaultText", resourceCulture);
            }
        }
        
        public static string ChannelNodeDescription {
            get {
                return ResourceManager.GetString("ChannelNodeDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeDeviceTypeDescription {
            get {
                return ResourceManager.GetString("ChannelNodeDeviceTypeDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeDeviceTypeName {
            get {
                return ResourceManager.GetString("ChannelNodeDeviceTypeName", resourceCulture);
            }
        }
        
        public static string ChannelNodeFontSizeDescription {
            get {
                return ResourceManager.GetString("ChannelNodeFontSizeDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeFontSizeName {
            get {
                return ResourceManager.GetString("ChannelNodeFontSizeName", resourceCulture);
            }
        }
        
        public static string ChannelNodeName {
            get {
                return ResourceManager.GetString("ChannelNodeName", resourceCulture);
            }
        }
        
        public static string ChannelNodeTextOrientationDescription {
            get {
                return ResourceManager.GetString("ChannelNodeTextOrientationDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeTextOrientationName {
            get {
                return ResourceManager.GetString("ChannelNodeTextOrientationName", resourceCulture);
            }
        }
        
        public static string ChannelNodeTooltip {
            get {
                return ResourceManager.GetString("ChannelNodeTooltip", resourceCulture);
            }
        }
        
        public static string ChannelNodeUnitDescription {
            get {
                return ResourceManager.GetString("ChannelNodeUnitDescription", resourceCulture);
            }
        }
        
        public static string ChannelNodeUnitName {
            get {
                return ResourceManager.GetString("ChannelNodeUnitName", resourceCulture);
            }
        }
        
        public static string DefaultDocumentFileSaveName {
            get {
                return ResourceManager.GetString("DefaultDocumentFileSaveName", resourceCulture);
            }
        }
        
        public static string DefaultUnit {
            get {
                return ResourceManager.GetString("DefaultUnit", resourceCulture);
            }
        }
        
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        public static string DiagramDefaultName {
            get {
                return ResourceManager.GetString("DiagramDefaultName", resourceCulture);
            }
        }
        
        public static string DocumentAreHorizontalGuidelinesVisibleDescription {
            get {
                return ResourceManager.GetString("DocumentAreHorizontalGuidelinesVisibleDescription", resourceCulture);
            }
        }
        
        public static string DocumentAreHorizontalGuidelinesVisibleName {
            get {
                return ResourceManager.GetString("DocumentAreHorizontalGuidelinesVisibleName", resourceCulture);
            }
        }
        
        public static string DocumentBackgroundImagePathDescription {
            get {
                return ResourceManager.GetString("DocumentBackgroundImagePathDescription", resourceCulture);
            }
        }
        
        public static string DocumentBackgroundImagePathName {
            get {
                return ResourceManager.GetString("DocumentBackgroundImagePathName", resourceCulture);
            }
        }
        
        public static string DocumentBackgroundImageUnknown {
            get {
                return ResourceManager.GetString("DocumentBackgroundImageUnknown", resourceCulture);
            }
        }
        
        public static string DocumentCommonCategory {
            get {
                return ResourceManager.GetString("DocumentCommonCategory", resourceCulture);
            }
        }
        
        public static string DocumentDefaultName {
            get {
                return ResourceManager.GetString("DocumentDefaultName", resourceCulture);
            }
        }
        
        public static string DocumentDeviceTypeDescription {
            get {
                return ResourceManager.GetString("DocumentDeviceTypeDescription", resourceCulture);
            }
        }
        
        public static string DocumentDeviceTypeName {
            get {
                return ResourceManager.GetString("DocumentDeviceTypeName", resourceCulture);
            }
        }
        
        public static string DocumentGroupNumberDescription {
            get {
                return ResourceManager.GetString("DocumentGroupNumberDescription", resourceCulture);
            }
        }
        
        public static string DocumentGroupNumberName {
            get {
                return ResourceManager.GetString("DocumentGroupNumberName", resourceCulture);
            }
        }
        
        public static string DocumentHeightDescription {
            get {
                return ResourceManager.GetString("DocumentHeightDescription", resourceCulture);
            }
        }
        
        public static string DocumentHeightName {
            get {
                return ResourceManager.GetString("DocumentHeightName", resourceCulture);
            }
        }
        
        public static string DocumentIsBorderVisibleDescription {
            get {
                return ResourceManager.GetString("DocumentIsBorderVisibleDescription", resourceCulture);
            }
        }
        
        public static string DocumentIsBorderVisibleName {
            get {
                return ResourceManager.GetString("DocumentIsBorderVisibleName", resourceCulture);
            }
        }
        
        public static string DocumentNameDescription {
            get {
                return ResourceManager.GetString("DocumentNameDescription", resourceCulture);
            }
        }
        
        public static string DocumentNameName {
            get {
                return ResourceManager.GetString("DocumentNameName", resourceCulture);
            }
        }
        
        public static string DocumentSaveDialogTitle {
            get {
                return ResourceManager.GetString("DocumentSaveDialogTitle", resourceCulture);
            }
        }
        
        public static string DocumentSaveFilePathFindError {
            get {
                return ResourceManager.GetString("DocumentSaveFilePathFindError", resourceCulture);
            }
        }
        
        public static string DocumentSavePathFilter {
            get {
                return ResourceManager.GetString("DocumentSavePathFilter", resourceCulture);
            }
        }
        
        public static string DocumentToolCategory {
            get {
                return ResourceManager.GetString("DocumentToolCategory", resourceCulture);
            }
        }
        
        public static string DocumentWidthDescription {
            get {
                return ResourceManager.GetString("DocumentWidthDescription", resourceCulture);
            }
        }
        
        public static string DocumentWidthName {
            get {
                return ResourceManager.GetString("DocumentWidthName", resourceCulture);
            }
        }
        
        public static string EllipseNodeDescription {
            get {
                return ResourceManager.GetString("EllipseNodeDescription", resourceCulture);
            }
        }
        
        public static string EllipseNodeName {
            get {
                return ResourceManager.GetString("EllipseNodeName", resourceCulture);
            }
        }
        
        public static string EllipseNodeTooltip {
            get {
                return ResourceManager.GetString("EllipseNodeTooltip", resourceCulture);
            }
        }
        
        public static string EllipticalArcNodeDescription {
            get {
                return ResourceManager.GetString("EllipticalArcNodeDescription", resourceCulture);
            }
        }
        
        public static string EllipticalArcNodeName {
            get {
                return ResourceManager.GetString("EllipticalArcNodeName", resourceCulture);
            }
        }
        
        public static string EllipticalArcNodeTooltip {
            get {
                return ResourceManager.GetString("EllipticalArcNodeTooltip", resourceCulture);
            }
        }
        
        public static string GroupNodeDescription {
            get {
                return ResourceManager.GetString("GroupNodeDescription", resourceCulture);
            }
        }
        
        public static string GroupNodeName {
            get {
                return ResourceManager.GetString("GroupNodeName", resourceCulture);
            }
        }
        
        public static string GroupNodeTooltip {
            get {
                return ResourceManager.GetString("GroupNodeTooltip", resourceCulture);
            }
        }
        
        public static string HelpDialogAboutText {
            get {
                return ResourceManager.GetString("HelpDialogAboutText", resourceCulture);
            }
        }
        
        public static string HelpDialogDescription {
            get {
                return ResourceManager.GetString("HelpDialogDescription", resourceCulture);
            }
        }
        
        public static string HelpDialogOwner {
            get {
                return ResourceManager.GetString("HelpDialogOwner", resourceCulture);
            }
        }
        
        public static string HelpDialogVersionText {
            get {
                return ResourceManager.GetString("HelpDialogVersionText", resourceCulture);
            }
        }
        
        public static string HelpSettingsFileNotFound {
            get {
                return ResourceManager.GetString("HelpSettingsFileNotFound", resourceCulture);
            }
        }
        
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogAlgorithmLabel {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogAlgorithmLabel", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogFloydKey {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogFloydKey", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogJarvisKey {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogJarvisKey", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogNoneKey {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogNoneKey", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogPercentValue {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogPercentValue", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogQuanitzerKey {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogQuanitzerKey", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogResultMessageCancel {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogResultMessageCancel", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogResultMessageFails {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogResultMessageFails", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogResultMessageOk {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogResultMessageOk", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogResultMessageStarted {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogResultMessageStarted", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogStuckiKey {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogStuckiKey", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogTarget8dppRequirementsInfo {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogTarget8dppRequirementsInfo", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogTargetRequirementsInfo {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogTargetRequirementsInfo", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogTitle {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogTitle", resourceCulture);
            }
        }
        
        public static string ImageQuantizerDialogUseAutoScale {
            get {
                return ResourceManager.GetString("ImageQuantizerDialogUseAutoScale", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        public static string InvalidPath {
            get {
                return ResourceManager.GetString("InvalidPath", resourceCulture);
            }
        }
        
        public static string LicenseInfoTextTitle {
            get {
                return ResourceManager.GetString("LicenseInfoTextTitle", resourceCulture);
            }
        }
        
        public static string LineNodeDescription {
            get {
                return ResourceManager.GetString("LineNodeDescription", resourceCulture);
            }
        }
        
        public static string LineNodeName {
            get {
                return ResourceManager.GetString("LineNodeName", resourceCulture);
            }
        }
        
        public static string LineNodeTooltip {
            get {
                return ResourceManager.GetString("LineNodeTooltip", resourceCulture);
            }
        }
        
        public static string LogDirCreatingError {
            get {
                return ResourceManager.GetString("LogDirCreatingError", resourceCulture);
            }
        }
        
        public static string LogEntryBuildError {
            get {
                return ResourceManager.GetString("LogEntryBuildError", resourceCulture);
            }
        }
        
        public static string LogErrorText {
            get {
                return ResourceManager.GetString("LogErrorText", resourceCulture);
            }
        }
        
        public static string LogFileCreatingError {
            get {
                return ResourceManager.GetString("LogFileCreatingError", resourceCulture);
            }
        }
        
        public static string LogLevel {
            get {
                return ResourceManager.GetString("LogLevel", resourceCulture);
            }
        }
        
        public static string LogText {
            get {
                return ResourceManager.GetString("LogText", resourceCulture);
            }
        }
        
        public static string LogTimestamp {
            get {
                return ResourceManager.GetString("LogTimestamp", resourceCulture);
            }
        }
        
        public static string MenuAlignBottom {
            get {
                return ResourceManager.GetString("MenuAlignBottom", resourceCulture);
            }
        }
        
        public static string MenuAlignCenter {
            get {
                return ResourceManager.GetString("MenuAlignCenter", resourceCulture);
            }
        }
        
        public static string MenuAlignLeft {
            get {
                return ResourceManager.GetString("MenuAlignLeft", resourceCulture);
            }
        }
        
        public static string MenuAlignMiddle {
            get {
                return ResourceManager.GetString("MenuAlignMiddle", resourceCulture);
            }
        }
        
        public static string MenuAlignRight {
            get {
                return ResourceManager.GetString("MenuAlignRight", resourceCulture);
            }
        }
        
        public static string MenuAlignTop {
            get {
                return ResourceManager.GetString("MenuAlignTop", resourceCulture);
            }
        }
        
        public static string MenuBringForwardText {
            get {
                return ResourceManager.GetString("MenuBringForwardText", resourceCulture);
            }
        }
        
        public static string MenuBringToFront {
            get {
                return ResourceManager.GetString("MenuBringToFront", resourceCulture);
            }
        }
        
        public static string MenuCopyText {
            get {
                return ResourceManager.GetString("MenuCopyText", resourceCulture);
            }
        }
        
        public static string MenuDeleteText {
            get {
                return ResourceManager.GetString("MenuDeleteText", resourceCulture);
            }
        }
        
        public static string MenuEditText {
            get {
                return ResourceManager.GetString("MenuEditText", resourceCulture);
            }
        }
        
        public static string MenuEllipseToolText {
            get {
                return ResourceManager.GetString("MenuEllipseToolText", resourceCulture);
            }
        }
        
        public static string MenuEllipticalArcToolText {
            get {
                return ResourceManager.GetString("MenuEllipticalArcToolText", resourceCulture);
            }
        }
        
        public static string MenuExitText {
            get {
                return ResourceManager.GetString("MenuExitText", resourceCulture);
            }
        }
        
        public static string MenuFileText {
            get {
                return ResourceManager.GetString("MenuFileText", resourceCulture);
            }
        }
        
        public static string MenuFlipHorizontalText {
            get {
                return ResourceManager.GetString("MenuFlipHorizontalText", resourceCulture);
            }
        }
        
        public static string MenuFlipVertikalText {
            get {
                return ResourceManager.GetString("MenuFlipVertikalText", resourceCulture);
            }
        }
        
        public static string MenuGridText {
            get {
                return ResourceManager.GetString("MenuGridText", resourceCulture);
            }
        }
        
        public static string MenuGroupText {
            get {
                return ResourceManager.GetString("MenuGroupText", resourceCulture);
            }
        }
        
        public static string MenuHelpText {
            get {
                return ResourceManager.GetString("MenuHelpText", resourceCulture);
            }
        }
        
        public static string MenuItemAboutDescription {
            get {
                return ResourceManager.GetString("MenuItemAboutDescription", resourceCulture);
            }
        }
        
        public static string MenuItemAboutText {
            get {
                return ResourceManager.GetString("MenuItemAboutText", resourceCulture);
            }
        }
        
        public static string MenuItemProjectClose {
            get {
                return ResourceManager.GetString("MenuItemProjectClose", resourceCulture);
            }
        }
        
        public static string MenuItemProjectExit {
            get {
                return ResourceManager.GetString("MenuItemProjectExit", resourceCulture);
            }
        }
        
        public static string MenuItemProjectNew {
            get {
                return ResourceManager.GetString("MenuItemProjectNew", resourceCulture);
            }
        }
        
        public static string MenuItemProjectOpen {
            get {
                return ResourceManager.GetString("MenuItemProjectOpen", resourceCulture);
            }
        }
        
        public static string MenuItemProjectSave {
            get {
                return ResourceManager.GetString("MenuItemProjectSave", resourceCulture);
            }
        }
        
        public static string MenuLineToolText {
            get {
                return ResourceManager.GetString("MenuLineToolText", resourceCulture);
            }
        }
        
        public static string MenuMakeSameHeight {
            get {
                return ResourceManager.GetString("MenuMakeSameHeight", resourceCulture);
            }
        }
        
        public static string MenuMakeSameSize {
            get {
                return ResourceManager.GetString("MenuMakeSameSize", resourceCulture);
            }
        }
        
        public static string MenuMakeSameWidth {
            get {
                return ResourceManager.GetString("MenuMakeSameWidth", resourceCulture);
            }
        }
        
        public static string MenuNudgeBottom {
            get {
                return ResourceManager.GetString("MenuNudgeBottom", resourceCulture);
            }
        }
        
        public static string MenuNudgeLeft {
            get {
                return ResourceManager.GetString("MenuNudgeLeft", resourceCulture);
            }
        }
        
        public static string MenuNudgeRight {
            get {
                return ResourceManager.GetString("MenuNudgeRight", resourceCulture);
            }
        }
        
        public static string MenuNudgeTop {
            get {
                return ResourceManager.GetString("MenuNudgeTop", resourceCulture);
            }
        }
        
        public static string MenuPasteText {
            get {
                return ResourceManager.GetString("MenuPasteText", resourceCulture);
            }
        }
        
        public static string MenuPointerToolText {
            get {
                return ResourceManager.GetString("MenuPointerToolText", resourceCulture);
            }
        }
        
        public static string MenuPolygonToolText {
            get {
                return ResourceManager.GetString("MenuPolygonToolText", resourceCulture);
            }
        }
        
        public static string MenuPolylineToolText {
            get {
                return ResourceManager.GetString("MenuPolylineToolText", resourceCulture);
            }
        }
        
        public static string MenuRectangleToolText {
            get {
                return ResourceManager.GetString("MenuRectangleToolText", resourceCulture);
            }
        }
        
        public static string MenuRedoText {
            get {
                return ResourceManager.GetString("MenuRedoText", resourceCulture);
            }
        }
        
        public static string MenuRotateLeft {
            get {
                return ResourceManager.GetString("MenuRotateLeft", resourceCulture);
            }
        }
        
        public static string MenuRotateRight {
            get {
                return ResourceManager.GetString("MenuRotateRight", resourceCulture);
            }
        }
        
        public static string MenuSelectAllText {
            get {
                return ResourceManager.GetString("MenuSelectAllText", resourceCulture);
            }
        }
        
        public static string MenuSendBackwardText {
            get {
                return ResourceManager.GetString("MenuSendBackwardText", resourceCulture);
            }
        }
        
        public static string MenuSendToBack {
            get {
                return ResourceManager.GetString("MenuSendToBack", resourceCulture);
            }
        }
        
        public static string MenuSettingsText {
            get {
                return ResourceManager.GetString("MenuSettingsText", resourceCulture);
            }
        }
        
        public static string MenuSnapToGridText {
            get {
                return ResourceManager.GetString("MenuSnapToGridText", resourceCulture);
            }
        }
        
        public static string MenuTextToolText {
            get {
                return ResourceManager.GetString("MenuTextToolText", resourceCulture);
            }
        }
        
        public static string MenuToolsText {
            get {
                return ResourceManager.GetString("MenuToolsText", resourceCulture);
            }
        }
        
        public static string MenuUndoText {
            get {
                return ResourceManager.GetString("MenuUndoText", resourceCulture);
            }
        }
        
        public static string MenuUnGroupText {
            get {
                return ResourceManager.GetString("MenuUnGroupText", resourceCulture);
            }
        }
        
        public static string MenuZoomInText {
            get {
                return ResourceManager.GetString("MenuZoomInText", resourceCulture);
            }
        }
        
        public static string MenuZoomOutText {
            get {
                return ResourceManager.GetString("MenuZoomOutText", resourceCulture);
            }
        }
        
        public static string ModelHasChangedNewStart {
            get {
                return ResourceManager.GetString("ModelHasChangedNewStart", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NodeBackgroundImagePathDescription {
            get {
                return ResourceManager.GetString("NodeBackgroundImagePathDescription", resourceCulture);
            }
        }
        
        public static string NodeBackgroundImagePathName {
            get {
                return ResourceManager.GetString("NodeBackgroundImagePathName", resourceCulture);
            }
        }
        
        public static string NodeBaseBorderColorDescription {
            get {
                return ResourceManager.GetString("NodeBaseBorderColorDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseBorderColorName {
            get {
                return ResourceManager.GetString("NodeBaseBorderColorName", resourceCulture);
            }
        }
        
        public static string NodeBaseDefaultCategory {
            get {
                return ResourceManager.GetString("NodeBaseDefaultCategory", resourceCulture);
            }
        }
        
        public static string NodeBaseFillColorDescription {
            get {
                return ResourceManager.GetString("NodeBaseFillColorDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseFillColorName {
            get {
                return ResourceManager.GetString("NodeBaseFillColorName", resourceCulture);
            }
        }
        
        public static string NodeBaseGuidDescription {
            get {
                return ResourceManager.GetString("NodeBaseGuidDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseGuidName {
            get {
                return ResourceManager.GetString("NodeBaseGuidName", resourceCulture);
            }
        }
        
        public static string NodeBaseHeightDescription {
            get {
                return ResourceManager.GetString("NodeBaseHeightDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseHeightName {
            get {
                return ResourceManager.GetString("NodeBaseHeightName", resourceCulture);
            }
        }
        
        public static string NodeBaseNameDescription {
            get {
                return ResourceManager.GetString("NodeBaseNameDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseNameName {
            get {
                return ResourceManager.GetString("NodeBaseNameName", resourceCulture);
            }
        }
        
        public static string NodeBaseTextDescription {
            get {
                return ResourceManager.GetString("NodeBaseTextDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseTextName {
            get {
                return ResourceManager.GetString("NodeBaseTextName", resourceCulture);
            }
        }
        
        public static string NodeBaseWidthDescription {
            get {
                return ResourceManager.GetString("NodeBaseWidthDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseWidthName {
            get {
                return ResourceManager.GetString("NodeBaseWidthName", resourceCulture);
            }
        }
        
        public static string NodeBaseXDescription {
            get {
                return ResourceManager.GetString("NodeBaseXDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseXName {
            get {
                return ResourceManager.GetString("NodeBaseXName", resourceCulture);
            }
        }
        
        public static string NodeBaseYDescription {
            get {
                return ResourceManager.GetString("NodeBaseYDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseYName {
            get {
                return ResourceManager.GetString("NodeBaseYName", resourceCulture);
            }
        }
        
        public static string NodeBaseZOrderDescription {
            get {
                return ResourceManager.GetString("NodeBaseZOrderDescription", resourceCulture);
            }
        }
        
        public static string NodeBaseZOrderName {
            get {
                return ResourceManager.GetString("NodeBaseZOrderName", resourceCulture);
            }
        }
        
        public static string NodeTargetChannelCategory {
            get {
                return ResourceManager.GetString("NodeTargetChannelCategory", resourceCulture);
            }
        }
        
        public static string NodeTreeViewTitleText {
            get {
                return ResourceManager.GetString("NodeTreeViewTitleText", resourceCulture);
            }
        }
        
        public static string NoTargetSettingsAvailable {
            get {
                return ResourceManager.GetString("NoTargetSettingsAvailable", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OpenDocumentFileDialogFilter {
            get {
                return ResourceManager.GetString("OpenDocumentFileDialogFilter", resourceCulture);
            }
        }
        
        public static string OpenDocumentFileDialogTitle {
            get {
                return ResourceManager.GetString("OpenDocumentFileDialogTitle", resourceCulture);
            }
        }
        
        public static string PolygonNodeDescription {
            get {
                return ResourceManager.GetString("PolygonNodeDescription", resourceCulture);
            }
        }
        
        public static string PolygonNodeName {
            get {
                return ResourceManager.GetString("PolygonNodeName", resourceCulture);
            }
        }
        
        public static string PolygonNodeTooltip {
            get {
                return ResourceManager.GetString("PolygonNodeTooltip", resourceCulture);
            }
        }
        
        public static string PolylineNodeDescription {
            get {
                return ResourceManager.GetString("PolylineNodeDescription", resourceCulture);
            }
        }
        
        public static string PolylineNodeName {
            get {
                return ResourceManager.GetString("PolylineNodeName", resourceCulture);
            }
        }
        
        public static string PolylineNodeTooltip {
            get {
                return ResourceManager.GetString("PolylineNodeTooltip", resourceCulture);
            }
        }
        
        public static string ProjectBackImagePath {
            get {
                return ResourceManager.GetString("ProjectBackImagePath", resourceCulture);
            }
        }
        
        public static string ProjectBackImagePathInfo {
            get {
                return ResourceManager.GetString("ProjectBackImagePathInfo", resourceCulture);
            }
        }
        
        public static string ProjectChannelDescription {
            get {
                return ResourceManager.GetString("ProjectChannelDescription", resourceCulture);
            }
        }
        
        public static string ProjectChannelDescriptionInfo {
            get {
                return ResourceManager.GetString("ProjectChannelDescriptionInfo", resourceCulture);
            }
        }
        
        public static string ProjectChannelIsShownUnknown {
            get {
                return ResourceManager.GetString("ProjectChannelIsShownUnknown", resourceCulture);
            }
        }
        
        public static string ProjectChannelNumberInValidValue {
            get {
                return ResourceManager.GetString("ProjectChannelNumberInValidValue", resourceCulture);
            }
        }
        
        public static string ProjectDeviceNameInfo {
            get {
                return ResourceManager.GetString("ProjectDeviceNameInfo", resourceCulture);
            }
        }
        
        public static string ProjectDeviceType {
            get {
                return ResourceManager.GetString("ProjectDeviceType", resourceCulture);
            }
        }
        
        public static string ProjectFontSize {
            get {
                return ResourceManager.GetString("ProjectFontSize", resourceCulture);
            }
        }
        
        public static string ProjectFontSizeExtraLarge {
            get {
                return ResourceManager.GetString("ProjectFontSizeExtraLarge", resourceCulture);
            }
        }
        
        public static string ProjectFontSizeInfo {
            get {
                return ResourceManager.GetString("ProjectFontSizeInfo", resourceCulture);
            }
        }
        
        public static string ProjectFontSizeLarge {
            get {
                return ResourceManager.GetString("ProjectFontSizeLarge", resourceCulture);
            }
        }
        
        public static string ProjectFontSizeMedium {
            get {
                return ResourceManager.GetString("ProjectFontSizeMedium", resourceCulture);
            }
        }
        
        public static string ProjectFontSizeSmall {
            get {
                return ResourceManager.GetString("ProjectFontSizeSmall", resourceCulture);
            }
        }
        
        public static string ProjectFontSizeUnknown {
            get {
                return ResourceManager.GetString("ProjectFontSizeUnknown", resourceCulture);
            }
        }
        
        public static string ProjectHideChannelDescription {
            get {
                return ResourceManager.GetString("ProjectHideChannelDescription", resourceCulture);
            }
        }
        
        public static string ProjectImagePathDialogFilter {
            get {
                return ResourceManager.GetString("ProjectImagePathDialogFilter", resourceCulture);
            }
        }
        
        public static string ProjectImagePathDialogTitle {
            get {
                return ResourceManager.GetString("ProjectImagePathDialogTitle", resourceCulture);
            }
        }
        
        public static string ProjectLocationUnknown {
            get {
                return ResourceManager.GetString("ProjectLocationUnknown", resourceCulture);
            }
        }
        
        public static string ProjectMaxTargetNodeCount {
            get {
                return ResourceManager.GetString("ProjectMaxTargetNodeCount", resourceCulture);
            }
        }
        
        public static string Projectname {
            get {
                return ResourceManager.GetString("Projectname", resourceCulture);
            }
        }
        
        public static string ProjectNameDefault {
            get {
                return ResourceManager.GetString("ProjectNameDefault", resourceCulture);
            }
        }
        
        public static string ProjectNameInfo {
            get {
                return ResourceManager.GetString("ProjectNameInfo", resourceCulture);
            }
        }
        
        public static string ProjectPleaseChoose {
            get {
                return ResourceManager.GetString("ProjectPleaseChoose", resourceCulture);
            }
        }
        
        public static string ProjectPropertyInactive {
            get {
                return ResourceManager.GetString("ProjectPropertyInactive", resourceCulture);
            }
        }
        
        public static string ProjectSettings {
            get {
                return ResourceManager.GetString("ProjectSettings", resourceCulture);
            }
        }
        
        public static string ProjectSettingsGroupBoxCommonInfo {
            get {
                return ResourceManager.GetString("ProjectSettingsGroupBoxCommonInfo", resourceCulture);
            }
        }
        
        public static string ProjectSettingsImagePathInvalid {
            get {
                return ResourceManager.GetString("ProjectSettingsImagePathInvalid", resourceCulture);
            }
        }
        
        public static string ProjectSettingsInactive {
            get {
                return ResourceManager.GetString("ProjectSettingsInactive", resourceCulture);
            }
        }
        
        public static string ProjectSettingsInvalid {
            get {
                return ResourceManager.GetString("ProjectSettingsInvalid", resourceCulture);
            }
        }
        
        public static string ProjectSettingsNameInvalid {
            get {
                return ResourceManager.GetString("ProjectSettingsNameInvalid", resourceCulture);
            }
        }
        
        public static string ProjectSettingsSignalGroupName {
            get {
                return ResourceManager.GetString("ProjectSettingsSignalGroupName", resourceCulture);
            }
        }
        
        public static string ProjectSettingsSignalGroupTooltip {
            get {
                return ResourceManager.GetString("ProjectSettingsSignalGroupTooltip", resourceCulture);
            }
        }
        
        public static string ProjectSettingsTargetInvalid {
            get {
                return ResourceManager.GetString("ProjectSettingsTargetInvalid", resourceCulture);
            }
        }
        
        public static string ProjectSettingsUnknown {
            get {
                return ResourceManager.GetString("ProjectSettingsUnknown", resourceCulture);
            }
        }
        
        public static string ProjectShowChannelDescription {
            get {
                return ResourceManager.GetString("ProjectShowChannelDescription", resourceCulture);
            }
        }
        
        public static string ProjectTargetDefaultName {
            get {
                return ResourceManager.GetString("ProjectTargetDefaultName", resourceCulture);
            }
        }
        
        public static string ProjectTextAlign {
            get {
                return ResourceManager.GetString("ProjectTextAlign", resourceCulture);
            }
        }
        
        public static string ProjectTextAlignInfo {
            get {
                return ResourceManager.GetString("ProjectTextAlignInfo", resourceCulture);
            }
        }
        
        public static string ProjectTextAlignUnknown {
            get {
                return ResourceManager.GetString("ProjectTextAlignUnknown", resourceCulture);
            }
        }
        
        public static string ProjectTextLeftAlign {
            get {
                return ResourceManager.GetString("ProjectTextLeftAlign", resourceCulture);
            }
        }
        
        public static string ProjectTextRightAlign {
            get {
                return ResourceManager.GetString("ProjectTextRightAlign", resourceCulture);
            }
        }
        
        public static string PropertyFalseText {
            get {
                return ResourceManager.GetString("PropertyFalseText", resourceCulture);
            }
        }
        
        public static string PropertyTrueText {
            get {
                return ResourceManager.GetString("PropertyTrueText", resourceCulture);
            }
        }
        
        public static string RectangleNodeDescription {
            get {
                return ResourceManager.GetString("RectangleNodeDescription", resourceCulture);
            }
        }
        
        public static string RectangleNodeName {
            get {
                return ResourceManager.GetString("RectangleNodeName", resourceCulture);
            }
        }
        
        public static string RectangleNodeTooltip {
            get {
                return ResourceManager.GetString("RectangleNodeTooltip", resourceCulture);
            }
        }
        
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SettingsDialogApplicationGroupBoxText {
            get {
                return ResourceManager.GetString("SettingsDialogApplicationGroupBoxText", resourceCulture);
            }
        }
        
        public static string SettingsDialogAskBeforeExitText {
            get {
                return ResourceManager.GetString("SettingsDialogAskBeforeExitText", resourceCulture);
            }
        }
        
        public static string SettingsDialogCommonTabText {
            get {
                return ResourceManager.GetString("SettingsDialogCommonTabText", resourceCulture);
            }
        }
        
        public static string SettingsDialogDiagramTabText {
            get {
                return ResourceManager.GetString("SettingsDialogDiagramTabText", resourceCulture);
            }
        }
        
        public static string SettingsDialogDirectoryDescription {
            get {
                return ResourceManager.GetString("SettingsDialogDirectoryDescription", resourceCulture);
            }
        }
        
        public static string SettingsDialogDirectoryNotFound {
            get {
                return ResourceManager.GetString("SettingsDialogDirectoryNotFound", resourceCulture);
            }
        }
        
        public static string SettingsDialogEmptyPathText {
            get {
                return ResourceManager.GetString("SettingsDialogEmptyPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogExpertTabText {
            get {
                return ResourceManager.GetString("SettingsDialogExpertTabText", resourceCulture);
            }
        }
        
        public static string SettingsDialogExportBlankImageText {
            get {
                return ResourceManager.GetString("SettingsDialogExportBlankImageText", resourceCulture);
            }
        }
        
        public static string SettingsDialogExportChannelNodesText {
            get {
                return ResourceManager.GetString("SettingsDialogExportChannelNodesText", resourceCulture);
            }
        }
        
        public static string SettingsDialogExportGuidelinesText {
            get {
                return ResourceManager.GetString("SettingsDialogExportGuidelinesText", resourceCulture);
            }
        }
        
        public static string SettingsDialogExportPathText {
            get {
                return ResourceManager.GetString("SettingsDialogExportPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogFileNotFound {
            get {
                return ResourceManager.GetString("SettingsDialogFileNotFound", resourceCulture);
            }
        }
        
        public static string SettingsDialogFileOpenError {
            get {
                return ResourceManager.GetString("SettingsDialogFileOpenError", resourceCulture);
            }
        }
        
        public static string SettingsDialogImportPathText {
            get {
                return ResourceManager.GetString("SettingsDialogImportPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLanguageEnglischText {
            get {
                return ResourceManager.GetString("SettingsDialogLanguageEnglischText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLanguageGermanText {
            get {
                return ResourceManager.GetString("SettingsDialogLanguageGermanText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLanguageLabelText {
            get {
                return ResourceManager.GetString("SettingsDialogLanguageLabelText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLoggingDisableText {
            get {
                return ResourceManager.GetString("SettingsDialogLoggingDisableText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLoggingGroupBoxText {
            get {
                return ResourceManager.GetString("SettingsDialogLoggingGroupBoxText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLoggingLevelText {
            get {
                return ResourceManager.GetString("SettingsDialogLoggingLevelText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLoggingOpenDirButtonText {
            get {
                return ResourceManager.GetString("SettingsDialogLoggingOpenDirButtonText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLoggingOpenFileButtonText {
            get {
                return ResourceManager.GetString("SettingsDialogLoggingOpenFileButtonText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLoggingOpenText {
            get {
                return ResourceManager.GetString("SettingsDialogLoggingOpenText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLogLevelDebugText {
            get {
                return ResourceManager.GetString("SettingsDialogLogLevelDebugText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLogLevelErrorText {
            get {
                return ResourceManager.GetString("SettingsDialogLogLevelErrorText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLogLevelInfoText {
            get {
                return ResourceManager.GetString("SettingsDialogLogLevelInfoText", resourceCulture);
            }
        }
        
        public static string SettingsDialogLogLevelWarnungText {
            get {
                return ResourceManager.GetString("SettingsDialogLogLevelWarnungText", resourceCulture);
            }
        }
        
        public static string SettingsDialogMaxFileSizeText {
            get {
                return ResourceManager.GetString("SettingsDialogMaxFileSizeText", resourceCulture);
            }
        }
        
        public static string SettingsDialogOpenExportPathText {
            get {
                return ResourceManager.GetString("SettingsDialogOpenExportPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogOpenImageFilerAfterExport {
            get {
                return ResourceManager.GetString("SettingsDialogOpenImageFilerAfterExport", resourceCulture);
            }
        }
        
        public static string SettingsDialogOpenIniFileAfterExport {
            get {
                return ResourceManager.GetString("SettingsDialogOpenIniFileAfterExport", resourceCulture);
            }
        }
        
        public static string SettingsDialogOpenLastProjectEnabledText {
            get {
                return ResourceManager.GetString("SettingsDialogOpenLastProjectEnabledText", resourceCulture);
            }
        }
        
        public static string SettingsDialogProjectPathText {
            get {
                return ResourceManager.GetString("SettingsDialogProjectPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogRestartAfterLanguageChangedText {
            get {
                return ResourceManager.GetString("SettingsDialogRestartAfterLanguageChangedText", resourceCulture);
            }
        }
        
        public static string SettingsDialogSelectExportPathText {
            get {
                return ResourceManager.GetString("SettingsDialogSelectExportPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogSelectImportPathText {
            get {
                return ResourceManager.GetString("SettingsDialogSelectImportPathText", resourceCulture);
            }
        }
        
        public static string SettingsDialogSelectProjectPathFileExplorerFilter {
            get {
                return ResourceManager.GetString("SettingsDialogSelectProjectPathFileExplorerFilter", resourceCulture);
            }
        }
        
        public static string SettingsDialogSelectProjectPathFileExplorerText {
            get {
                return ResourceManager.GetString("SettingsDialogSelectProjectPathFileExplorerText", resourceCulture);
            }
        }
        
        public static string SettingsDialogSettingsGroupBoxText {
            get {
                return ResourceManager.GetString("SettingsDialogSettingsGroupBoxText", resourceCulture);
            }
        }
        
        public static string SettingsDialogText {
            get {
                return ResourceManager.GetString("SettingsDialogText", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string TargetColorChooserColor {
            get {
                return ResourceManager.GetString("TargetColorChooserColor", resourceCulture);
            }
        }
        
        public static string TargetColorChooserDialogText {
            get {
                return ResourceManager.GetString("TargetColorChooserDialogText", resourceCulture);
            }
        }
        
        public static string TargetColorChooserNoColorSelected {
            get {
                return ResourceManager.GetString("TargetColorChooserNoColorSelected", resourceCulture);
            }
        }
        
        public static string TargetConfigExportException {
            get {
                return ResourceManager.GetString("TargetConfigExportException", resourceCulture);
            }
        }
        
        public static string TargetConfigImportException {
            get {
                return ResourceManager.GetString("TargetConfigImportException", resourceCulture);
            }
        }
        
        public static string TargetConfigNothingToExport {
            get {
                return ResourceManager.GetString("TargetConfigNothingToExport", resourceCulture);
            }
        }
        
        public static string TargetConfigurationImportError {
            get {
                return ResourceManager.GetString("TargetConfigurationImportError", resourceCulture);
            }
        }
        
        public static string TargetDefaultChannelName {
            get {
                return ResourceManager.GetString("TargetDefaultChannelName", resourceCulture);
            }
        }
        
        public static string TargetExportBackImageBeforeError {
            get {
                return ResourceManager.GetString("TargetExportBackImageBeforeError", resourceCulture);
            }
        }
        
        public static string TargetExportBackImageFileInUseError {
            get {
                return ResourceManager.GetString("TargetExportBackImageFileInUseError", resourceCulture);
            }
        }
        
        public static string TargetExportSuccessInfoText {
            get {
                return ResourceManager.GetString("TargetExportSuccessInfoText", resourceCulture);
            }
        }
        
        public static string TargetExportSuccessInfoText1 {
            get {
                return ResourceManager.GetString("TargetExportSuccessInfoText1", resourceCulture);
            }
        }
        
        public static string TargetExportSuccessInfoTitle {
            get {
                return ResourceManager.GetString("TargetExportSuccessInfoTitle", resourceCulture);
            }
        }
        
        public static string TargetExportSuccessSuccessStateText {
            get {
                return ResourceManager.GetString("TargetExportSuccessSuccessStateText", resourceCulture);
            }
        }
        
        public static string TargetExportSuccessUnSuccessStateText {
            get {
                return ResourceManager.GetString("TargetExportSuccessUnSuccessStateText", resourceCulture);
            }
        }
        
        public static string TargetGlobalSettingsCommandText {
            get {
                return ResourceManager.GetString("TargetGlobalSettingsCommandText", resourceCulture);
            }
        }
        
        public static string TargetImportExistsFilePathError {
            get {
                return ResourceManager.GetString("TargetImportExistsFilePathError", resourceCulture);
            }
        }
        
        public static string TargetSettingsChannelActive {
            get {
                return ResourceManager.GetString("TargetSettingsChannelActive", resourceCulture);
            }
        }
        
        public static string TargetSettingsChannelnameIsShownName {
            get {
                return ResourceManager.GetString("TargetSettingsChannelnameIsShownName", resourceCulture);
            }
        }
        
        public static string TargetSettingsChannelNumberName {
            get {
                return ResourceManager.GetString("TargetSettingsChannelNumberName", resourceCulture);
            }
        }
        
        public static string TargetSettingsdefaultChannelName {
            get {
                return ResourceManager.GetString("TargetSettingsdefaultChannelName", resourceCulture);
            }
        }
        
        public static string TargetSettingsExportBrowserDialogTitle {
            get {
                return ResourceManager.GetString("TargetSettingsExportBrowserDialogTitle", resourceCulture);
            }
        }
        
        public static string TargetSettingsExportMenuName {
            get {
                return ResourceManager.GetString("TargetSettingsExportMenuName", resourceCulture);
            }
        }
        
        public static string TargetSettingsExportOpnFileError {
            get {
                return ResourceManager.GetString("TargetSettingsExportOpnFileError", resourceCulture);
            }
        }
        
        public static string TargetSettingsFontSizeName {
            get {
                return ResourceManager.GetString("TargetSettingsFontSizeName", resourceCulture);
            }
        }
        
        public static string TargetSettingsGroupNumberKeyName {
            get {
                return ResourceManager.GetString("TargetSettingsGroupNumberKeyName", resourceCulture);
            }
        }
        
        public static string TargetSettingsImportBrowserDialogTitle {
            get {
                return ResourceManager.GetString("TargetSettingsImportBrowserDialogTitle", resourceCulture);
            }
        }
        
        public static string TargetSettingsImportMenuName {
            get {
                return ResourceManager.GetString("TargetSettingsImportMenuName", resourceCulture);
            }
        }
        
        public static string TargetSettingsLocationXName {
            get {
                return ResourceManager.GetString("TargetSettingsLocationXName", resourceCulture);
            }
        }
        
        public static string TargetSettingsLocationYName {
            get {
                return ResourceManager.GetString("TargetSettingsLocationYName", resourceCulture);
            }
        }
        
        public static string TargetSettingsPathDialogFilter {
            get {
                return ResourceManager.GetString("TargetSettingsPathDialogFilter", resourceCulture);
            }
        }
        
        public static string TargetSettingsTextOrientationName {
            get {
                return ResourceManager.GetString("TargetSettingsTextOrientationName", resourceCulture);
            }
        }
        
        public static string TargetSettingsUseStandardSettingsInfo {
            get {
                return ResourceManager.GetString("TargetSettingsUseStandardSettingsInfo", resourceCulture);
            }
        }
        
        public static string TargetSettingsValidateBrowserDialogTitle {
            get {
                return ResourceManager.GetString("TargetSettingsValidateBrowserDialogTitle", resourceCulture);
            }
        }
        
        public static string TargetsettingsValidateFileNotFoundError {
            get {
                return ResourceManager.GetString("TargetsettingsValidateFileNotFoundError", resourceCulture);
            }
        }
        
        public static string TargetSettingsValidateMenuName {
            get {
                return ResourceManager.GetString("TargetSettingsValidateMenuName", resourceCulture);
            }
        }
        
        public static string TargetUnknown {
            get {
                return ResourceManager.GetString("TargetUnknown", resourceCulture);
            }
        }
        
        public static string TargetValidationResultDialogTitle {
            get {
                return ResourceManager.GetString("TargetValidationResultDialogTitle", resourceCulture);
            }
        }
        
        public static string TextNodeDefaultText {
            get {
                return ResourceManager.GetString("TextNodeDefaultText", resourceCulture);
            }
        }
        
        public static string TextNodeDescription {
            get {
                return ResourceManager.GetString("TextNodeDescription", resourceCulture);
            }
        }
        
        public static string TextNodeFontFamilyArial {
            get {
                return ResourceManager.GetString("TextNodeFontFamilyArial", resourceCulture);
            }
        }
        
        public static string TextNodeFontFamilyDescription {
            get {
                return ResourceManager.GetString("TextNodeFontFamilyDescription", resourceCulture);
            }
        }
        
        public static string TextNodeFontFamilyName {
            get {
                return ResourceManager.GetString("TextNodeFontFamilyName", resourceCulture);
            }
        }
        
        public static string TextNodeFontFamilyTimes {
            get {
                return ResourceManager.GetString("TextNodeFontFamilyTimes", resourceCulture);
            }
        }
        
        public static string TextNodeFontFamilyVerdana {
            get {
                return ResourceManager.GetString("TextNodeFontFamilyVerdana", resourceCulture);
            }
        }
        
        public static string TextNodeFontSizeDescription {
            get {
                return ResourceManager.GetString("TextNodeFontSizeDescription", resourceCulture);
            }
        }
        
        public static string TextNodeFontSizeName {
            get {
                return ResourceManager.GetString("TextNodeFontSizeName", resourceCulture);
            }
        }
        
        public static string TextNodeFontStyleBold {
            get {
                return ResourceManager.GetString("TextNodeFontStyleBold", resourceCulture);
            }
        }
        
        public static string TextNodeFontStyleDescription {
            get {
                return ResourceManager.GetString("TextNodeFontStyleDescription", resourceCulture);
            }
        }
        
        public static string TextNodeFontStyleItalic {
            get {
                return ResourceManager.GetString("TextNodeFontStyleItalic", resourceCulture);
            }
        }
        
        public static string TextNodeFontStyleName {
            get {
                return ResourceManager.GetString("TextNodeFontStyleName", resourceCulture);
            }
        }
        
        public static string TextNodeFontStyleNormal {
            get {
                return ResourceManager.GetString("TextNodeFontStyleNormal", resourceCulture);
            }
        }
        
        public static string TextNodeName {
            get {
                return ResourceManager.GetString("TextNodeName", resourceCulture);
            }
        }
        
        public static string TextNodeTooltip {
            get {
                return ResourceManager.GetString("TextNodeTooltip", resourceCulture);
            }
        }
        
        public static string ViewLanguageChangeRestartText {
            get {
                return ResourceManager.GetString("ViewLanguageChangeRestartText", resourceCulture);
            }
        }
        
        public static string ViewLanguageChangeRestartTitle {
            get {
                return ResourceManager.GetString("ViewLanguageChangeRestartTitle", resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string XmlInvalidFormat {
            get {
                return ResourceManager.GetString("XmlInvalidFormat", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
