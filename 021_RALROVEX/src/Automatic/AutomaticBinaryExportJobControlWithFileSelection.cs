/*
 * Wraps an inner export-job editor and passes it the database, option and device services. Its
 * edit and start/stop functions are gated by both permission and license. Construction sets the
 * captions and initializes the inner control, and it shows a not-licensed dialog at once when the
 * device type is not licensed for binary export jobs. Save writes the inner control's current job
 * through the automatic database layer and then records an audit trail event. IsValid and Release
 * forward to the inner control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    public partial class AutomaticBinaryExportJobControlWithFileSelection : UserControl
    {
        #region [Members]

        private readonly EventLogger m_logger = EventLogger.Instance;

        #region [Managers]

        private readonly IDevice m_device;
        private readonly IAccessControlService m_accessControlService;
        private readonly IAuditTrailService m_auditTrailService;
        private readonly IDatabaseService m_databaseService;
        private readonly IOptionService m_optionService;

        #endregion

        #endregion


        #region [Constructors]

        /// <summary>
        /// Constructor for AutomaticBinaryExportJobControlWithFileSelection ...
        /// </summary>
        public AutomaticBinaryExportJobControlWithFileSelection(IAccessControlService accessControlService,
                                              IAuditTrailService auditTrailService,
                                              IDatabaseService databaseService,
                                              IOptionService optionService,
                                              IDevice device)
        {
            // InitializeComponent runs before the null check so the designer-created child
            // controls exist by the time InitialzeUI uses them; only the device and database
            // service are checked, and the other services are stored as given.
            InitializeComponent();
            if (device == null || databaseService == null)
            {
                throw new NullReferenceException("AutomaticBinaryExportJobControlWithFileSelection Constructor Error.");
            }

            m_device = device;
            m_optionService = optionService;
            m_databaseService = databaseService;
            m_auditTrailService = auditTrailService;
            m_accessControlService = accessControlService;

            InitialzeUI();
        }
        
        #endregion


        #region [Private Helpers]

        private void InitialzeUI()
        {
            exportJobGroupBox.Text = Resources.Automatic.Resources.StrBinaryGroupBox;
            Text = Resources.Automatic.Resources.StrAutomaticBinJobsText;

            binaryExportJobControl.Initialize(m_databaseService, m_optionService, m_device);

            // Each access flag is ANDed with the license check, so on an unlicensed device even a
            // user holding both permissions gets an editor that can neither modify nor start or
            // stop the job.
            binaryExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
            binaryExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
            
            if (!IsAccessLicensed)
            {
                ShowUnsupportedDialog();
            }
        }

        private bool IsModifyAccessAllowed
        {
            get { return m_accessControlService.IsAllowed(PermissionType.CanChangeAutomaticBinaryExportLogJob); }
        }
        private bool IsStartStopAccessAllowed
        {
            get { return m_accessControlService.IsAllowed(PermissionType.CanStartStopAutomaticBinaryExportLogJob); }
        }
        private bool IsAccessLicensed
        {
            get 
            {
                // A null device maps to DeviceType.Undefined, and the license decision is left to
                // the shared helper, given the job type, device type and current license.
                var fdmDeviceType = m_device == null ? DeviceType.Undefined : m_device.DeviceType;
                var license = m_accessControlService.Licensing.CurrentLicense;
                return AutomaticEntityHelper.Instance.IsAccessLicensed(typeof(AutomaticBinaryExportJob), fdmDeviceType, license);
            }
        }

        private void ShowUnsupportedDialog()
        {
            AutomaticEntityHelper.Instance.ShowNotLicensedDialog(this);
        }

        /// <summary>
        /// Returns true only for an AutomaticBinaryExportJob whose Id the database layer reports as
        /// stored; any other job type gives false, and so does a null job or service or a database
        /// exception, with those last cases logged.
        /// </summary>
        private bool ExistsAutomaticJob(IAutomaticJob job)
        {
            if (job == null || m_databaseService == null)
            {
                m_logger.Fatal("AutomaticBinaryExportJobControl ExistsAutomaticJob Error.");
                return false;
            }


            try
            {
                IAutomaticDatabaseLayer layer = m_databaseService.AutomaticDatabaseLayer;
                if (job is AutomaticBinaryExportJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticBinaryExportJob>(job.Id);
                }

            }
            catch (Exception ex)
            {
                m_logger.Error(ex, "AutomaticBinaryExportJobControl ExistsAutomaticJob Database Error");
            }

            return false;
        }

        #endregion


        #region [Public Interface]

        public void Release()
        {
            binaryExportJobControl.Release();
        }
        
        public bool IsValid
        {
            get { return binaryExportJobControl.IsValid; }
        }

        
        /// <summary>
        /// Saves the settings of the currently configured export job.
        /// </summary>
        public bool Save()
        {
            if (binaryExportJobControl.Job == null || m_databaseService == null)
            {
                m_logger.Fatal("AutomaticBinaryExportJobControlWithFileSelection Save Error. Model or DatabaseService == null");
                return false;
            }

            try
            {
                // A job with a negative Id that is also inactive has never been stored and is not
                // wanted, so nothing is written and the save counts as successful; an active
                // negative-Id job falls through and is inserted.
                if (binaryExportJobControl.Job.Id < 0 && !binaryExportJobControl.Job.Activ)
                {
                    //no job defined, nothing to save here...
                    return true;
                }

                IAutomaticDatabaseLayer layer = m_databaseService.AutomaticDatabaseLayer;
                // The single job is wrapped in a list for the batch write, and the audit event is
                // created only after this call returns. An exception from either call makes Save
                // return false, even when the write has already gone through.
                layer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob>
                    {binaryExportJobControl.Job});

                m_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AUTO_DataExport_ExportJobChanged);

                return true;
            }
            catch (Exception ex)
            {
                m_logger.Error(ex, "AutomaticBinaryExportJobControlWithFileSelection SaveAutomaticJobModel Database Error");
            }
            return false;
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            // Only the designer components are disposed here; the inner control's database hookup
            // is released by Release, which Dispose does not call.
            if (disposing && (components != null)) components.Dispose();
            
            base.Dispose(disposing);
        }
    }
}
