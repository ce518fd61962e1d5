/*
 * Hosts the automatic certification job control as a wizard page and connects it to the wizard
 * state. Loading reads the current device and initializes the control with the database and
 * topology services, then sets its edit and start/stop rights from permission and license. Saving
 * runs the base save first, then persists any pending service login settings from the control and
 * records an audit event. Job, validity and dirty state are read from the control, and its
 * settings-changed event refreshes the page state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    [System.ComponentModel.ToolboxItem(false)]
    public partial class AutomaticCertificationExportPage : AutomaticJobPageBase
    {
        /// <summary>
        /// Constructor
        /// </summary>      
        public AutomaticCertificationExportPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            InitializeComponent();
            InitializeUI();
        }

        private void InitializeUI()
        {
            certificationBox.Text = Resources.StrAutomaticCertificationText;
        }

        protected override void LoadAutomaticJob()
        {
            try
            {
                // Result blocks until the device query finishes; a failure surfaces as an
                // exception caught below, so the control stays uninitialized and the user sees the
                // database error box.
                var device = WizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(WizardState.DeviceId).Result;
                automaticCertificationJobControl.Initialize(WizardState.DatabaseService, WizardState.TopologyService, device);
                // Each right requires both the permission and the license, so an unlicensed page
                // is read-only and cannot start or stop the job.
                automaticCertificationJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                automaticCertificationJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
                if (!IsAccessLicensed)
                {
                    ShowUnsupportedDialog(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "AutomaticCertificationExportPage Can't Read the Job settings.");
                MessageBox.Show(this, Resources.StrCommonDatabaseError, Resources.StrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Synchronized locks on this page instance, so overlapping save calls run one after
        /// another.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override bool SaveAutomaticJobChanges()
        {
            try
            {
                // Stops before touching service settings when the base save fails; the finally
                // block still refreshes the page state.
                if (!base.SaveAutomaticJobChanges())
                {
                    return false;
                }
                // Settings are only saved under a valid network identity; otherwise they stay
                // pending on the control and the method still returns true.
                if (automaticCertificationJobControl.IsNetworkIdentityValid())
                {
                    //Save the new password if we have any changes (query the sever settings from the job control)
                    if (automaticCertificationJobControl.ServiceSettings != null) //do login changes?
                    {
                        if (SaveAutomaticSettings(automaticCertificationJobControl.ServiceSettings))
                        {
                            WizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceSettingsChanged);
                        }
                        else
                        {
                            Logger.Error("AutomaticCertificationExportPage: Can't save the automatic certification Pdf export login changes!");
                            // Returning here skips the reset below, so the pending settings stay
                            // on the control and a later save tries them again.
                            return false;
                        }
                    }
                    //reset the service settings to show, that login changes had been saved
                    automaticCertificationJobControl.ServiceSettings = null;
                }
            }
            finally
            {
                UpdatePageState();
            }
            return true;
        }

        protected override IAutomaticJob Job
        {
            get { return (automaticCertificationJobControl != null ? automaticCertificationJobControl.Job : null); }
        }
        
        protected override bool IsDirty
        {
            get
            {
                // Unsaved edits in the control count only when the base allows saving this job
                // type.
                return automaticCertificationJobControl.IsDirty && IsSavingAllowed<AutomaticCertificationExportJob>();
            }
        }
        
        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.UpdatedAutomaticCertificationPdfExport; }
        }

        public override bool IsValid
        {
            get { return automaticCertificationJobControl.IsValid; }
        }

        public override void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            // Fills the StrStepOf format with 3, 3 and the page title.
            get { return string.Format(Resources.StrStepOf, 3, 3, Resources.StrAutomaticCertificationExportPageText); }
        }

        private void automaticCertificationExportJobControl_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdatePageState();
        }
    }
}
