/*
 * Singleton helper for the automatic-job UI. It finds externally triggered automatic jobs that
 * depend on a given device, either directly through the job's device or through the device entries
 * of the visualization template the job uses. It reports those jobs to the user in a message box,
 * decides whether a license type permits a job, maps job instances to ExecutedJobTypes values and
 * shows fixed "not supported" dialogs. ExistsExternTriggeredConflicts and
 * ShowExternTriggeredConflicts both delegate the search to GetExternTriggeredAutomaticJobs. The
 * only shared state is the lazily created instance and the central logger used to record swallowed
 * exceptions.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Shared.Logging;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Automatic;
using System.Text;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    /// Helper class for accessing common functionality of automatic entities
    /// </summary>
    public class AutomaticEntityHelper
    {
        /// <summary>
        /// Single static instance of the singleton
        /// </summary>
        private static AutomaticEntityHelper instance = null;

        /// <summary>
        /// Central logging
        /// </summary>
        protected readonly EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// prevent external instance creation
        /// </summary>
        private AutomaticEntityHelper()
        {
        }

        /// <summary>
        /// Checks for automatic jobs that may conflict when the device is deleted.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="dbService"></param>
        /// <returns></returns>
        public bool ExistsExternTriggeredConflicts(IDevice device, IDatabaseService dbService)
        {
            // A null device fails here before any other check, so the caller gets an
            // ArgumentNullException rather than a false result.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Only devices communicating as EnergyWebServerNT or EnergyWebEdgeP10, or whose device
            // type is CSV or Unknown, go on to the database search. Every other device returns
            // false without dbService being used, so a null dbService goes unnoticed on that path.
            if (device.CommunicationSetting.CommunicationType != OnlineCommunicationType.EnergyWebServerNT
                && device.DeviceType != DeviceType.CSV
                && device.DeviceType != DeviceType.Unknown
                    && device.CommunicationSetting.CommunicationType != OnlineCommunicationType.EnergyWebEdgeP10)
            {
                return false;
            }

            // GetExternTriggeredAutomaticJobs returns null when the search fails, and the next
            // line treats null like an empty list.
            var conflicts = GetExternTriggeredAutomaticJobs(device, dbService);

            // A failed lookup and a device with no dependent jobs both give false. For example,
            // one matching read job gives Count 1 and true.
            return conflicts != null && conflicts.Count > 0;
        }

        /// <summary>
        /// Checks for automatic jobs that may conflict when the device is deleted.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="dbService"></param>
        /// <returns></returns>
        public List<IAutomaticJob> GetExternTriggeredAutomaticJobs(IDevice device, IDatabaseService dbService)
        {
            // Both argument checks sit outside the try block below, so these exceptions reach the
            // caller instead of being logged and turned into a null result.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (dbService == null)
            {
                throw new ArgumentNullException("dbService");
            }

            List<IAutomaticJob> conflicts;

            try
            {
                // The list is created inside the try so that a failure part way through is
                // replaced by null rather than returning a partial list.
                conflicts = new List<IAutomaticJob>();

                IAutomaticDatabaseLayer dlAutomatic = dbService.AutomaticDatabaseLayer;
                // Every externally triggered job is loaded and then filtered in memory by device
                // id.
                var externJobs = dlAutomatic.GetAllExternTriggeredAutomaticJobs();

                foreach (var externJob in externJobs)
                {
                    // Because && binds tighter than ||, each type test is paired with its own
                    // device id comparison. The five device-bound job types are matched by their
                    // Device.DatabaseId, and a job matched here is added once.
                    if (externJob is AutomaticBinaryExportJob
                            && ((AutomaticBinaryExportJob)externJob).Device.DatabaseId == device.DatabaseId
                        || externJob is AutomaticDeleteValuesJob
                            && ((AutomaticDeleteValuesJob)externJob).Device.DatabaseId == device.DatabaseId
                        || externJob is AutomaticReadJob
                            && ((AutomaticReadJob)externJob).Device.DatabaseId == device.DatabaseId
                        || externJob is AutomaticCertificationExportJob
                            && ((AutomaticCertificationExportJob)externJob).Device.DatabaseId == device.DatabaseId
                        || (externJob is AutomaticTimeSynchronizeJob
                            && ((AutomaticTimeSynchronizeJob)externJob).Device.DatabaseId == device.DatabaseId))
                    {
                        conflicts.Add(externJob);
                    }

                    // Template-based jobs have no device of their own, so the template is loaded
                    // by id and each of its data entries is compared with the device. The job is
                    // added once per matching entry, so one job can appear several times in the
                    // result. If the loaded object is not an IVisualizationTemplate, template is
                    // null, the foreach throws and the catch below turns the whole result into
                    // null.
                    if (externJob is AutomaticExcelExportJob)
                    {
                        var template =
                            dbService.StructuralDatabaseLayer.GetVisualizationTemplate(
                                ((AutomaticExcelExportJob)externJob).Template.Id) as IVisualizationTemplate;

                        foreach (var templateData in template.TemplateData)
                        {
                            if (templateData.DeviceDatabaseId == device.DatabaseId)
                            {
                                conflicts.Add(externJob);
                            }
                        }
                    }

                    // PDF export jobs follow the same template lookup and per-entry matching as
                    // the Excel case above, including repeated additions for several matching
                    // entries.
                    if (externJob is AutomaticPdfExportJob)
                    {
                        var template =
                            dbService.StructuralDatabaseLayer.GetVisualizationTemplate(
                                ((AutomaticPdfExportJob)externJob).Template.Id) as IVisualizationTemplate;

                        foreach (var templateData in template.TemplateData)
                        {
                            if (templateData.DeviceDatabaseId == device.DatabaseId)
                            {
                                conflicts.Add(externJob);
                            }
                        }
                    }

                    // Print jobs use the same template lookup and per-entry matching.
                    if (externJob is AutomaticPrintJob)
                    {
                        var template =
                            dbService.StructuralDatabaseLayer.GetVisualizationTemplate(
                                ((AutomaticPrintJob)externJob).Template.Id) as IVisualizationTemplate;

                        foreach (var templateData in template.TemplateData)
                        {
                            if (templateData.DeviceDatabaseId == device.DatabaseId)
                            {
                                conflicts.Add(externJob);
                            }
                        }
                    }

                    // Web export jobs use the same template lookup and per-entry matching. This is
                    // the last template-based type checked.
                    if (externJob is AutomaticWebExportJob)
                    {
                        var template =
                            dbService.StructuralDatabaseLayer.GetVisualizationTemplate(
                                ((AutomaticWebExportJob)externJob).Template.Id) as IVisualizationTemplate;

                        foreach (var templateData in template.TemplateData)
                        {
                            if (templateData.DeviceDatabaseId == device.DatabaseId)
                            {
                                conflicts.Add(externJob);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and null is returned so that callers can
                // tell a failure apart from an empty list.
                this.logger.Error(ex, "WorkingPage.GetExternTriggeredAutomaticJobs General Error.");

                // Discards any jobs collected before the failure.
                conflicts = null;
            }

            return conflicts;
        }

        /// <summary>
        /// Shows the user about occurred conflicts after delete the device.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="dbService"></param>
        public void ShowExternTriggeredConflicts(IDevice device, IDatabaseService dbService)
        {
            try
            {
                // Any exception raised in this body is caught below, including the argument checks
                // of the called method. This method therefore only logs a failure and never throws
                // it to the caller.
                var conficts = GetExternTriggeredAutomaticJobs(device, dbService);

                // Nothing is shown when the search failed (null) or found no jobs, so the user
                // gets no message in either case.
                if (conficts != null && conficts.Count > 0)
                {
                    // The message is the conflict text, a blank line, the types heading, then one
                    // line per list entry. For example, a read job plus an Excel job whose
                    // template references the device in two entries gives three type lines, with
                    // the Excel text repeated.
                    var sb = new StringBuilder(Resources.Automatic.Resources.StrBatchTriggerAutomaticConflict + "\n\n");

                    sb.Append(string.Format("{0}\n", Resources.Automatic.Resources.StrTypes));

                    foreach (var conflict in conficts)
                    {
                        string typeName = string.Empty;

                        // Each conflict is mapped to the display text for its job type, and the
                        // first matching test decides the text.
                        if (conflict is AutomaticBinaryExportJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticBinJobsText;
                        }
                        else if (conflict is AutomaticDeleteValuesJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticDeleteJobsText;
                        }
                        else if (conflict is AutomaticExcelExportJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticXlsExportJobsText;
                        }
                        else if (conflict is AutomaticTimeSynchronizeJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticTimeSyncJobsText;
                        }
                        else if (conflict is AutomaticReadJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticReadJobsText;
                        }
                        else if (conflict is AutomaticPdfExportJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticPdfExportJobsText;
                        }
                        else if (conflict is AutomaticPrintJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticPrintJobsText;
                        }
                        else if (conflict is AutomaticWebExportJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticWebExportJobsText;
                        }
                        else if (conflict is AutomaticCertificationExportJob)
                        {
                            typeName = Resources.Automatic.Resources.StrAutomaticCertificationExportJobsText;
                        }
                        else
                        {
                            // A job of any other type aborts the whole message. The exception is
                            // caught by the outer handler, so the box is not shown at all.
                            throw new NotImplementedException("Not implemented... .");
                        }

                        sb.Append(string.Format("{0}\n", typeName));
                    }

                    // The box is shown without an owner window, unlike the dialogs further down
                    // that take one.
                    MessageBox.Show(sb.ToString(), Resources.Automatic.Resources.StrInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // The log text names the calling context, not this class.
                this.logger.Error(ex, "WorkingPage.ShowExternTriggeredConflicts General Error.");
            }
        }

        /// <summary>
        /// Is entity compliant with license rules
        /// </summary>
        /// <param name="job"></param>
        /// <param name="license"></param>
        /// <returns></returns>
        public bool IsAccessLicensed(IAutomaticJob job, LicenseType license)
        {
            // A null job is reported as not licensed instead of throwing.
            if (job == null)
            {
                return false;
            }

            // Starts as permitted. License types other than Unknown, Advanced and OEMAdvanced skip
            // the switch and keep this value.
            bool licensed = true;

            switch (license)
            {
                // An Unknown license denies every job type.
                case LicenseType.Unknown:
                    {
                        licensed = false;

                        break;
                    }

                // Advanced license should not export.
                case LicenseType.Advanced:
                // Advanced and OEM Advanced share one branch. That branch first denies the print
                // and export job types, then applies the device restriction below without ever
                // resetting licensed back to true.
                case LicenseType.OEMAdvanced:
                    {
                        if (job is AutomaticPrintJob
                            || job is AutomaticExcelExportJob
                            || job is AutomaticPdfExportJob
                            || job is AutomaticWebExportJob)
                        {
                            licensed = false;
                        }

                        /*
                         * Device level license restriction
                         */
                        var deviceCommunicationType = DeviceCommunicationType.Unknown;

                        // Only the five device-bound job types with a non-null Device supply a
                        // communication type. Template jobs, device-less jobs and any other type
                        // keep Unknown.
                        if (job is AutomaticReadJob && ((AutomaticReadJob)job).Device != null)
                        {
                            deviceCommunicationType =
                                ((AutomaticReadJob)job).Device.CommunicationSetting.DeviceCommunicationType;
                        }
                        else if (job is AutomaticBinaryExportJob && ((AutomaticBinaryExportJob)job).Device != null)
                        {
                            deviceCommunicationType =
                                ((AutomaticBinaryExportJob)job).Device.CommunicationSetting.DeviceCommunicationType;
                        }
                        else if (job is AutomaticTimeSynchronizeJob && ((AutomaticTimeSynchronizeJob)job).Device != null)
                        {
                            deviceCommunicationType =
                                ((AutomaticTimeSynchronizeJob)job).Device.CommunicationSetting.DeviceCommunicationType;
                        }
                        else if (job is AutomaticDeleteValuesJob && ((AutomaticDeleteValuesJob)job).Device != null)
                        {
                            deviceCommunicationType =
                                ((AutomaticDeleteValuesJob)job).Device.CommunicationSetting.DeviceCommunicationType;
                        }
                        else if (job is AutomaticCertificationExportJob && ((AutomaticCertificationExportJob)job).Device != null)
                        {
                            deviceCommunicationType =
                                ((AutomaticCertificationExportJob)job).Device.CommunicationSetting.DeviceCommunicationType;
                        }

                        // Unknown is on the deny list, so under these licenses every job that did
                        // not yield a communication type is denied. For example, an Advanced
                        // license allows an AutomaticReadJob on a device whose type is not listed
                        // here, but denies the same job when its device communicates as
                        // GenericLogger.
                        switch (deviceCommunicationType)
                        {
                            case DeviceCommunicationType.Unknown:
                            case DeviceCommunicationType.EhWiLogger:
                            case DeviceCommunicationType.GenericLogger:
                            case DeviceCommunicationType.GdsServer:
                            case DeviceCommunicationType.SitHttpServer:
                            case DeviceCommunicationType.EhWebServerNT:
                            case DeviceCommunicationType.SitServerSdSg:
                            case DeviceCommunicationType.SitServerPdSg:
                            case DeviceCommunicationType.SitServerTSunnySg:
                            case DeviceCommunicationType.SitServerPeslSg:
                            case DeviceCommunicationType.LogicServer:
                            case DeviceCommunicationType.ECAN:
                            case DeviceCommunicationType.FRONIUS_REST:
                                {
                                    licensed = false;

                                    break;
                                }
                        }

                        // Leaves the outer switch. The inner break only ends the device-type case.
                        break;
                    }
            }

            return licensed;
        }

        /// <summary>
        /// Is entity compliant with license rules
        /// </summary>
        /// <param name="jobType"></param>
        /// <param name="deviceType"></param>
        /// <param name="license"></param>
        /// <returns></returns>
        public bool IsAccessLicensed(Type jobType, DeviceType deviceType, LicenseType license)
        {
            // This overload decides from a job type and a device type when no job instance exists.
            // A null type is treated as not licensed.
            if (jobType == null)
            {
                return false;
            }

            // License types not handled below keep this permitted result.
            bool licensed = true;

            switch (license)
            {
                // An Unknown license denies every job type, whatever the device type.
                case LicenseType.Unknown:
                    {
                        licensed = false;

                        break;
                    }

                // Advanced license should not export.
                case LicenseType.Advanced:
                case LicenseType.OEMAdvanced:
                    {
                        // Exact Type equality is used, so a subclass of a listed job type is not
                        // caught by this test.
                        if (jobType == typeof(AutomaticPrintJob)
                                || jobType == typeof(AutomaticExcelExportJob)
                                || jobType == typeof(AutomaticPdfExportJob)
                                || jobType == typeof(AutomaticWebExportJob))
                        {
                            licensed = false;
                        }

                        /*
                         * Device level license restriction
                         */
                        switch (deviceType)
                        {
                            // This restriction uses DeviceType values instead of the communication
                            // type used by the other overload. DeviceType.Unknown is not listed,
                            // so an unknown device type alone does not deny a job here.
                            case DeviceType.Jalvirio_UHW:
                            case DeviceType.Jalvirio_UHW_1:
                            case DeviceType.Jalvirio_UMG_5xx:
                            case DeviceType.Gds_Server:
                            case DeviceType.http_PacNetSatellit:
                            case DeviceType.Jalvirio_WebServerNT:
                            case DeviceType.SITServer_gsold:
                            case DeviceType.SITServer_gsnew:
                            case DeviceType.SITServer_pvsold:
                            case DeviceType.SITServer_slrold:
                            case DeviceType.SITServer_slrnew:
                            case DeviceType.JalvirioLogic:
                            case DeviceType.ECAN:
                            case DeviceType.Fronius_Rest:
                                {
                                    licensed = false;

                                    break;
                                }
                        }

                        // Ends the Advanced branch. A job denied by the export test above stays
                        // denied whatever the device type.
                        break;
                    }
            }

            // For example, an AutomaticReadJob for ECAN under an Advanced license returns false,
            // while the same pair under a license type not named in the switch returns true.
            return licensed;
        }

        /// <summary>
        /// Shows a generic feedback that the tranform task type is not supported.
        /// </summary>
        /// <param name="owner"></param>
        public void ShowNotLicensedDialog(IWin32Window owner)
        {
            // Modal error box owned by owner, with the application name from the branding
            // resources inserted into the text. (MessageBoxOptions)0 requests no extra options.
            MessageBox.Show(
                owner,
                string.Format(Resources.Automatic.Resources.StrAutomaticTypeNotSupported, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName),
                Resources.Automatic.Resources.StrAutomaticNotSupported,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0);
        }

        /// <summary>
        /// Shows a generic feedback that the device type is unknown.
        /// </summary>
        /// <param name="owner"></param>
        public void ShowUnknownDeviceTypeDialog(IWin32Window owner)
        {
            // Uses the same text, caption, icon and buttons as ShowNotLicensedDialog, so the user
            // sees the same message for an unknown device type.
            MessageBox.Show(
                owner,
                string.Format(Resources.Automatic.Resources.StrAutomaticTypeNotSupported, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName),
                Resources.Automatic.Resources.StrAutomaticNotSupported,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0);
        }

        /// <summary>
        /// Transform the job instance type into an executed job type enum type.
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public ExecutedJobTypes GetExecutedJobType(IAutomaticJob job)
        {
            // A null job maps to Unknown instead of throwing.
            if (job == null)
            {
                return ExecutedJobTypes.Unknown;
            }

            // The type tests return on the first match, so their order decides the result for an
            // object matching more than one test.
            if (job is AutomaticBinaryExportJob)
            {
                return ExecutedJobTypes.BinaryExport;
            }

            if (job is AutomaticDeleteValuesJob)
            {
                return ExecutedJobTypes.DeleteValues;
            }

            if (job is AutomaticExcelExportJob)
            {
                return ExecutedJobTypes.ExcelExport;
            }

            if (job is AutomaticPdfExportJob)
            {
                return ExecutedJobTypes.PdfExport;
            }

            if (job is AutomaticPrintJob)
            {
                return ExecutedJobTypes.PrintTemplate;
            }

            if (job is AutomaticReadJob)
            {
                return ExecutedJobTypes.ReadValues;
            }

            if (job is AutomaticTimeSynchronizeJob)
            {
                return ExecutedJobTypes.TimeSync;
            }

            if (job is AutomaticWebExportJob)
            {
                return ExecutedJobTypes.WebExport;
            }

            if (job is AutomaticCertificationExportJob)
            {
                return ExecutedJobTypes.CertificationExport;
            }

            // Any unrecognized job type maps to Unknown here. ShowExternTriggeredConflicts throws
            // for such types instead.
            return ExecutedJobTypes.Unknown;
        }

        /// <summary>
        /// Expose the static singleton instance .
        /// </summary>
        public static AutomaticEntityHelper Instance
        {
            // The instance is created on first access and the same object is returned on every
            // later call. No lock is taken around the null check.
            get
            {
                if (instance == null)
                {
                    instance = new AutomaticEntityHelper();
                }

                return instance;
            }
        }
    }
}
