/*
 * Keeps the access control, audit trail and database services plus one device, and gives derived
 * page classes shared helpers for automatic jobs. ExistsAutomaticJob and SaveAutomaticJob go
 * through the database service's automatic layer; both log database exceptions and return false
 * instead of throwing. The permission properties and IsAccessLicensed go through the access
 * control service: the first two check fixed permissions, the last combines job type, device type
 * and current license. Nothing is cached, so each call queries the services again.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    ///<summary>
    /// Checks if automatic job is valid for the selected device.
    /// Members:
    ///     - devices <see cref="Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice"/> for checking which jobs are valid
    ///     - access control service <see cref="Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService"/>
    ///     - database service <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService"/>
    ///     - audit trail service <see cref="Jalvirio.Fdm.Common.Interfaces.AuditTrailService.IAuditTrailService"/>
    /// </summary>
    internal class AutomaticPageInfoBase
    {
        /// <summary>
        /// Stores the dependencies as passed; the private setters mean only this constructor
        /// assigns them.
        /// </summary>
        public AutomaticPageInfoBase(IAccessControlService accessControlService, IAuditTrailService auditTrailService, IDatabaseService databaseService, IDevice device)
        {
            AccessControlService = accessControlService;
            DatabaseService = databaseService;
            AuditTrailService = auditTrailService;
            Device = device;
        }

        public IAccessControlService AccessControlService { get; private set; }

        public IAuditTrailService AuditTrailService { get; private set; }

        public IDatabaseService DatabaseService { get; private set; }

        public IDevice Device { get; private set; }

        /// <summary>
        /// Shared logger instance used by both database helpers to record failures.
        /// </summary>
        protected readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// Returns true only when the job's runtime type is one of five automatic job types and the
        /// typed database query finds a record with that Id; any other job type falls through to
        /// false.
        /// </summary>
        protected bool ExistsAutomaticJob(IAutomaticJob job)
        {
            // A null job or missing database service is logged as fatal and answered with false,
            // so callers cannot tell this case from a job that does not exist.
            if (job == null || DatabaseService == null)
            {
                m_logger.Fatal("AutomaticPageInfoBase ExistsAutomaticJob Error.");
                return false;
            }

            try
            {
                // The generic type argument of each query comes from the runtime type test below,
                // not from the declared IAutomaticJob type.
                IAutomaticDatabaseLayer automaticDatabaseLayer = DatabaseService.AutomaticDatabaseLayer;
                
                if (job is AutomaticBinaryExportJob)
                {
                    return automaticDatabaseLayer.ExistsAutomaticJob<AutomaticBinaryExportJob>(job.Id);
                }

                if (job is AutomaticDeleteValuesJob)
                {
                    return automaticDatabaseLayer.ExistsAutomaticJob<AutomaticDeleteValuesJob>(job.Id);
                }

                if (job is AutomaticReadJob)
                {
                    return automaticDatabaseLayer.ExistsAutomaticJob<AutomaticReadJob>(job.Id);
                }

                if (job is AutomaticTimeSynchronizeJob)
                {
                    return automaticDatabaseLayer.ExistsAutomaticJob<AutomaticTimeSynchronizeJob>(job.Id);
                }

                if (job is AutomaticCertificationExportJob)
                {
                    return automaticDatabaseLayer.ExistsAutomaticJob<AutomaticCertificationExportJob>(job.Id);
                }
            }
            catch (Exception e)
            {
                // A database exception is logged and the method then returns false, the same
                // answer as "not found".
                m_logger.Error(e, "AutomaticPageInfoBase ExistsAutomaticJob Database Error");
            }

            return false;
        }

        /// <summary>
        /// Writes one job through the automatic layer and reports success as true; a null argument,
        /// missing database service or database exception gives false.
        /// </summary>
        protected bool SaveAutomaticJob(IAutomaticJob job)
        {
            if (job == null || DatabaseService == null)
            {
                m_logger.Fatal("AutomaticPageInfoBase SaveAutomaticJob Error. Job or DatabaseService == null");
                return false;
            }

            try
            {
                // A job with a negative Id that is not active counts as saved without any database
                // call; for example Id -1 with Activ false returns true at once.
                if (job.Id < 0 && !job.Activ)
                {
                    return true;
                }

                var automaticDatabaseLayer = DatabaseService.AutomaticDatabaseLayer;
                // The layer takes a collection, so the single job is wrapped in a one-element
                // list.
                automaticDatabaseLayer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob> {job});
                return true;
            }
            catch (Exception e)
            {
                m_logger.Error(e, "AutomaticPageInfoBase SaveAutomaticJob Database Error");
            }

            return false;
        }

        /// <summary>
        /// Queried on every read, so a permission change takes effect without recreating the page
        /// info.
        /// </summary>
        protected bool IsModifyAccessAllowed
        {
            get
            {
                return AccessControlService.IsAllowed(PermissionType.AllowSelectedAutomaticReadoutTaskModification);
            }
        }

        protected bool IsStartStopAccessAllowed
        {
            get
            {
                return AccessControlService.IsAllowed(PermissionType.AllowSelectedAutomaticReadoutTaskStart);
            }
        }

        /// <summary>
        /// A null device is mapped to DeviceType.Unknown, and the licensing decision is left to the
        /// shared entity helper.
        /// </summary>
        protected bool IsAccessLicensed(Type jobType, IDevice device)
        {
            var deviceType = device == null ? DeviceType.Unknown : device.DeviceType;
            var licenseType = AccessControlService.Licensing.CurrentLicense;
            return AutomaticEntityHelper.Instance.IsAccessLicensed(jobType, deviceType, licenseType);
        }

        protected static void ShowUnsupportedDialog()
        {
            // Passes null as the dialog argument, so no specific owner is supplied.
            AutomaticEntityHelper.Instance.ShowNotLicensedDialog(null);
        }
    }
}
