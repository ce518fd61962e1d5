/*
 * Lists the online help topics as a public enum, one member per screen or wizard page. Each value
 * is set explicitly, and the numbers run from 0 to 89 without gaps. Members are grouped by feature
 * area, and most groups start with an Overview entry followed by that area's pages in order.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Help
{
    /// <summary>
    /// Keys of the online help topics.
    /// </summary>
    public enum OnlineHelpKey
    {
        /// <summary>
        /// Because every value is written out, reordering or inserting members does not shift the
        /// numbers of existing topics. A new member given the value 90 keeps the sequence gapless.
        /// </summary>
        Overview = 0,

        AuditTrailWindow = 1,

        DataManagementWindow = 2,

        /// <summary>
        /// Visualization keys 3 to 21 cover the pages for stored data. From 13 on they cover the
        /// live-device pages: chart, bargraph, digital gauge and their settings.
        /// </summary>
        VisualizationOverview = 3,

        VisualizationSelectDevice = 4,

        VisualizationSelectChannel = 5,

        VisualizationSelectTimeslots = 6,

        VisualizationSelectBatches = 7,

        VisualizationShowGraph = 8,

        VisualizationSelectTemplate = 9,

        VisualizationPrint = 10,

        VisualizationChartSettings = 11,

        VisualizationSaveTemplate = 12,

        VisualizationSelectLiveDevice = 13,

        VisualizationReadLiveChannels = 14,

        VisualizationSelectLiveChannels = 15,

        VisualizationLiveChart = 16,

        VisualizationLiveBargraph = 17,

        VisualizationLiveDigitalGauge = 18,

        VisualizationLiveChartSettings = 19,

        VisualizationLiveBargraphSettings = 20,

        VisualizationLiveDigitalGaugeSettings = 21,

        /// <summary>
        /// Mass-storage readout pages use values 22 to 25.
        /// </summary>
        ReadMassStorageOverview = 22,

        ReadMassStorageFolderSelection = 23,

        ReadMassStorageSelectDevices = 24,

        ReadMassStorageShowProgressInfo = 25,

        ReadDataOnlineOverview = 26,

        ReadDataOnlineSelectDevice = 27,

        ReadDataOnlineConfigureInterface = 28,

        ReadDataOnlineConfigureAutomatic = 29,

        ReadDataOnlineShowDeviceInfo = 30,

        ReadDataOnlineShowProgressInfo = 31,

        MergeDevicesOverview = 32,

        MergeDevicesSelectDevices = 33,

        MergeDevicesShowResultInfo = 34,

        MergeConfigurationsOverview = 35,

        MergeConfigurationsSelectConfigurations = 36,

        MergeConfigurationsShowResultInfo = 37,

        ImportOverview = 38,

        ImportSelectDataSource = 39,

        ImportSelectTopologyNode = 40,

        ImportShowProgressInformation = 41,

        /// <summary>
        /// Export spans values 42 to 56. The ExportBinary entries 44 to 48 sit between
        /// ExportSelectFormat and the general export pages that start at 49.
        /// </summary>
        ExportOverview = 42,

        ExportSelectFormat = 43,

        ExportBinarySelectDevice = 44,

        ExportBinarySelectTimeslot = 45,

        ExportBinarySelectFilename = 46,

        ExportBinaryConfigureAutomatic = 47,

        ExportBinaryShowProgressInfo = 48,

        ExportSelectFilename = 49,

        ExportShowProgressInfo = 50,

        ExportSelectTemplate = 51,

        ExportSelectDevices = 52,

        ExportSelectChannels = 53,

        ExportSelectTimeslots = 54,

        ExportSelectBatches = 55,

        ExportConfigureAutomatic = 56,

        SettingsOverview = 57,

        SettingsLanguage = 58,

        SettingsDatabase = 59,

        SettingsExport = 60,

        SettingsAdministration = 61,

        SettingsPrinter = 62,

        SettingsAutomatic = 63,

        SettingsGeneral = 64,

        SettingsCodemeterLicenseServer = 65,

        /// <summary>
        /// DeviceInfo keys 66 to 71 have no overview entry of their own, unlike most groups above.
        /// </summary>
        DeviceInfoConfigureInterface = 66,

        DeviceInfoDatabaseInfo = 67,

        DeviceInfoAutomaticReadoutTasks = 68,

        DeviceInfoAutomaticDeleteTasks = 69,

        DeviceInfoAutomaticTimeSyncTasks = 70,

        /// <summary>
        /// Enum.ToString and Enum.Parse use the member name exactly as spelled here.
        /// </summary>
        DeviceInfoAutomaticBinaryExportTaks = 71,

        UserAdministration = 72,

        UserAdministrationAddUser = 73,

        UserAdministrationEditUser = 74,

        TemplateManagement = 75,

        TemplateManagementSelectDevice = 76,

        TemplateManagementSelectChannels = 77,

        TemplateManagementWorkingPage = 78,

        AutomaticOverviewSelectJob = 79,

        AutomaticOverviewPage = 80,

        AutomaticEventLogSelectJob = 81,

        AutomaticEventLogPage = 82,

        AutomaticConfigSelectJob = 83,

        AutomaticConfigSelectDeviceTemplate = 84,

        AutomaticConfiguration = 85,

#pragma warning disable 1591
        ReportingNew = 86,
        ReportingProject = 87,
        ReportingOpen = 88,
        ReportingError = 89,
#pragma warning restore 1591
    }
}
