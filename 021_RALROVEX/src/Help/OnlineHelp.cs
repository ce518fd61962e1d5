/*
 * Opens context-sensitive help pages and a license document, both located in the application's
 * base directory. OpenHelp first copies the language stored in the saved settings into the calling
 * thread's UI culture. It then builds the help file path and asks WinForms to show the topic page
 * that HelpKeyToString picks for the given key. OpenLicenseInfo hands a document from the same
 * folder to the shell. Failures are absorbed: a missing or unreadable settings file keeps the
 * current culture, and a missing license document makes the call return without effect.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Help
{
    using EH.Fdm.Common.Branding.Properties;

    public static class OnlineHelp
    {
        /// <summary>
        /// Rebuilt on every read rather than cached, so the help file name resource is read again
        /// each time, after OpenHelp has already updated the UI culture.
        /// </summary>
        private static string HelpFileFullPath
        {
            get
            {
                var documentationPath = AppDomain.CurrentDomain.BaseDirectory;
                var documentationName = Resources.HelpFileName;
                return Path.Combine(documentationPath, documentationName);
            }
        }

        /// <summary>
        /// Maps each help key to the file name of one topic page inside the help file. Several keys
        /// share a page, as the stacked case labels show. Any key without a case of its own,
        /// Overview included, falls through to the default start page.
        /// </summary>
        private static string HelpKeyToString(OnlineHelpKey key)
        {
            switch (key)
            {
                case OnlineHelpKey.TemplateManagementWorkingPage:
                    return "3.4.4.htm";
                case OnlineHelpKey.TemplateManagementSelectChannels:
                    return "3.4.3.htm";
                case OnlineHelpKey.TemplateManagementSelectDevice:
                    return "3.4.2.htm";
                case OnlineHelpKey.TemplateManagement:
                    return "3.4.1.htm";
                case OnlineHelpKey.VisualizationOverview:
                    return "3.1.htm";
                case OnlineHelpKey.VisualizationSelectDevice:
                    return "3.1.1.1.htm";
                case OnlineHelpKey.VisualizationSelectLiveDevice:
                    return "3.2.1.1.htm";
                case OnlineHelpKey.VisualizationSelectChannel:
                    return "3.1.1.2.htm";
                // Time slot and batch selection are covered by one shared page, so both keys
                // return the same name.
                case OnlineHelpKey.VisualizationSelectTimeslots:
                case OnlineHelpKey.VisualizationSelectBatches:
                    return "3.1.1.3.htm";
                case OnlineHelpKey.VisualizationShowGraph:
                case OnlineHelpKey.VisualizationChartSettings:
                case OnlineHelpKey.VisualizationSaveTemplate:
                    return "3.1.1.4.htm";
                case OnlineHelpKey.VisualizationSelectTemplate:
                    return "3.3.1.htm";
                case OnlineHelpKey.VisualizationPrint:
                    return "5.1.5.htm";
                case OnlineHelpKey.VisualizationReadLiveChannels:
                    return "3.2.1.2.htm";
                case OnlineHelpKey.VisualizationSelectLiveChannels:
                    return "3.2.1.3.htm";
                case OnlineHelpKey.VisualizationLiveChart:
                case OnlineHelpKey.VisualizationLiveBargraph:
                case OnlineHelpKey.VisualizationLiveDigitalGauge:
                case OnlineHelpKey.VisualizationLiveChartSettings:
                case OnlineHelpKey.VisualizationLiveBargraphSettings:
                case OnlineHelpKey.VisualizationLiveDigitalGaugeSettings:
                    return "3.2.1.4.htm";
                case OnlineHelpKey.ReadDataOnlineOverview:
                    return "2.2.htm";
                case OnlineHelpKey.ReadDataOnlineSelectDevice:
                    return "2.2.2.1.htm";
                case OnlineHelpKey.ReadDataOnlineConfigureInterface:
                    return "2.2.2.2.htm";
                case OnlineHelpKey.ReadDataOnlineConfigureAutomatic:
                    return "2.2.2.3.htm";
                case OnlineHelpKey.ReadDataOnlineShowDeviceInfo:
                    return "2.2.2.4.htm";
                case OnlineHelpKey.ReadDataOnlineShowProgressInfo:
                    return "2.2.2.5.htm";
                case OnlineHelpKey.ReadMassStorageOverview:
                    return "2.1.htm";
                case OnlineHelpKey.ReadMassStorageFolderSelection:
                    return "2.1.1.htm";
                case OnlineHelpKey.ReadMassStorageSelectDevices:
                    return "2.1.2.htm";
                case OnlineHelpKey.ReadMassStorageShowProgressInfo:
                    return "2.1.3.htm";
                case OnlineHelpKey.ImportOverview:
                    return "5.3.htm";
                case OnlineHelpKey.ImportSelectDataSource:
                    return "5.3.1.htm";
                case OnlineHelpKey.ImportSelectTopologyNode:
                    return "5.3.2.htm";
                case OnlineHelpKey.ImportShowProgressInformation:
                    return "5.3.3.htm";
                case OnlineHelpKey.ExportOverview:
                    return "5.2.htm";
                case OnlineHelpKey.ExportSelectFormat:
                    return "5.2.1.1.htm";
                case OnlineHelpKey.ExportBinarySelectDevice:
                    return "5.2.1.2.htm";
                case OnlineHelpKey.ExportBinarySelectTimeslot:
                    return "5.2.1.3.htm";
                case OnlineHelpKey.ExportBinarySelectFilename:
                    return "5.2.1.4.htm";
                case OnlineHelpKey.ExportBinaryConfigureAutomatic:
                    return "5.2.1.5.htm";
                case OnlineHelpKey.ExportBinaryShowProgressInfo:
                    return "5.2.1.6.htm";
                case OnlineHelpKey.ExportSelectTemplate:
                    return "5.2.2.2.htm";
                case OnlineHelpKey.ExportSelectDevices:
                    return "5.2.2.3.htm";
                case OnlineHelpKey.ExportSelectChannels:
                    return "5.2.2.4.htm";
                case OnlineHelpKey.ExportSelectTimeslots:
                case OnlineHelpKey.ExportSelectBatches:
                    return "5.2.2.5.htm";
                case OnlineHelpKey.ExportSelectFilename:
                    return "5.2.2.6.htm";
                case OnlineHelpKey.ExportConfigureAutomatic:
                    return "5.2.2.7.htm";
                case OnlineHelpKey.ExportShowProgressInfo:
                    return "5.2.2.8.htm";
                case OnlineHelpKey.SettingsOverview:
                    return "6.1.htm";
                case OnlineHelpKey.SettingsLanguage:
                    return "6.1.1.htm";
                case OnlineHelpKey.SettingsDatabase:
                    return "6.1.2.htm";
                case OnlineHelpKey.SettingsExport:
                    return "6.1.3.htm";
                case OnlineHelpKey.SettingsAdministration:
                    return "6.1.4.htm";
                case OnlineHelpKey.SettingsPrinter:
                    return "6.1.5.htm";
                case OnlineHelpKey.SettingsAutomatic:
                    return "6.1.6.htm";
                case OnlineHelpKey.SettingsGeneral:
                    return "6.1.7.htm";
                case OnlineHelpKey.SettingsCodemeterLicenseServer:
                    return "6.1.8.htm";
                case OnlineHelpKey.DeviceInfoConfigureInterface:
                    return "7.1.htm";
                case OnlineHelpKey.DeviceInfoDatabaseInfo:
                    return "7.2.htm";
                case OnlineHelpKey.DeviceInfoAutomaticReadoutTasks:
                    return "7.3.htm";
                case OnlineHelpKey.DeviceInfoAutomaticDeleteTasks:
                    return "7.4.htm";
                case OnlineHelpKey.DeviceInfoAutomaticTimeSyncTasks:
                    return "7.5.htm";
                case OnlineHelpKey.DeviceInfoAutomaticBinaryExportTaks:
                    return "7.6.htm";
                // The administration window and its add and edit dialogs all open the same page.
                case OnlineHelpKey.UserAdministration:
                case OnlineHelpKey.UserAdministrationAddUser:
                case OnlineHelpKey.UserAdministrationEditUser:
                    return "6.3.htm";
                case OnlineHelpKey.AutomaticOverviewSelectJob:
                    return "5.4.1.1.htm";
                case OnlineHelpKey.AutomaticOverviewPage:
                    return "5.4.1.3.htm";
                case OnlineHelpKey.AutomaticEventLogSelectJob:
                    return "5.4.2.1.htm";
                case OnlineHelpKey.AutomaticEventLogPage:
                    return "5.4.2.3.htm";
                case OnlineHelpKey.AutomaticConfigSelectJob:
                    return "5.4.3.1.htm";
                case OnlineHelpKey.AutomaticConfigSelectDeviceTemplate:
                    return "5.4.3.2.htm";
                case OnlineHelpKey.AutomaticConfiguration:
                    return "5.4.3.3.htm";
                case OnlineHelpKey.ReportingNew:
                    return "9.1.2.1.htm";
                case OnlineHelpKey.ReportingError:
                    return "9.1.8.htm";
                case OnlineHelpKey.ReportingProject:
                    return "9.1.7.1.htm";
                case OnlineHelpKey.ReportingOpen:
                    return "9.1.3.htm";
                case OnlineHelpKey.DataManagementWindow:
                    return "5.htm";
                case OnlineHelpKey.AuditTrailWindow:
                    return "6.2.htm";
                case OnlineHelpKey.MergeConfigurationsOverview:
                    return "5.1.1.htm";
                case OnlineHelpKey.MergeConfigurationsSelectConfigurations:
                    return "5.1.1.1.htm";
                case OnlineHelpKey.MergeConfigurationsShowResultInfo:
                    return "5.1.1.2.htm";
                case OnlineHelpKey.MergeDevicesOverview:
                    return "5.1.2.htm";
                case OnlineHelpKey.MergeDevicesSelectDevices:
                    return "5.1.2.1.htm";
                case OnlineHelpKey.MergeDevicesShowResultInfo:
                    return "5.1.2.2.htm";
                // Also reached by any other OnlineHelpKey value that has no case here, so such a
                // key opens the start page instead of failing.
                default:    // Overview
                    return "1.htm";
            }
        }

        /// <summary>
        /// The control is passed to Help.ShowHelp as the parent of the help window, and the key
        /// defaults to the start page. The culture is applied first because both arguments of the
        /// next call are evaluated only after EnsureCorrectCulture has returned.
        /// </summary>
        public static void OpenHelp(Control control, OnlineHelpKey onlineHelpKey = OnlineHelpKey.Overview)
        {
            // Changes the thread's UI culture for good, not just for this call, so later
            // culture-dependent lookups on this thread also use the saved language.
            EnsureCorrectCulture();

            // HelpKeyToString never returns an empty string, so Help.ShowHelp always treats the
            // value as a topic to open rather than showing the table of contents.
            System.Windows.Forms.Help.ShowHelp(control, HelpFileFullPath, HelpKeyToString(onlineHelpKey));
        }

        /// <summary>
        /// Process.Start with a file path goes through the shell, so the document opens in whatever
        /// program is registered for its type, and the call does not wait for that program. The
        /// LinkDemand requires the immediate caller to hold unrestricted environment permission.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public static void OpenLicenseInfo()
        {
            var applicationPath = AppDomain.CurrentDomain.BaseDirectory;
            var licensesInfoFile = Path.Combine(applicationPath, Resources.LicenseInfoName);
            // A missing file, or no program registered for its type, raises one of the two
            // exceptions caught below, and either one is swallowed.
            try
            {
                Process.Start(licensesInfoFile);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            catch (FileNotFoundException)
            {
            }
        }

        /// <summary>
        /// Reads the saved language setting and makes it the current thread's UI culture. Any
        /// exception, from malformed XML to an unknown culture name, ends in the empty catch below
        /// and leaves the culture unchanged.
        /// </summary>
        private static void EnsureCorrectCulture()
        {
            try
            {
                // A missing settings file is a normal case that simply keeps the current culture.
                var settingsFile = PathUtilities.GetLoadFile(Resources.SettingsPath, Resources.SettingsFileName);

                if (File.Exists(settingsFile))
                {
                    // The file must hold a serialized LanguageSetting as its root element; any
                    // other document makes Deserialize throw.
                    XmlSerializer serializer = new XmlSerializer(typeof(LanguageSetting));
                    // Opened read-only and shared for reading, so other readers are not blocked.
                    // If another process holds the file open for writing, the open fails and the
                    // catch-all keeps the culture. The using block closes the stream even when
                    // deserializing throws.
                    using (var fs = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var languageSetting = (LanguageSetting)serializer.Deserialize(fs);
                        if (languageSetting != null)
                        {
                            // An empty or missing culture name keeps the current UI culture.
                            if (!string.IsNullOrEmpty(languageSetting.Culture))
                            {
                                // CreateSpecificCulture turns a bare language name into that
                                // language with its default region, and it throws for an unknown
                                // name.
                                var culture = CultureInfo.CreateSpecificCulture(languageSetting.Culture);
                                Thread.CurrentThread.CurrentUICulture = culture;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
