/*
 * Hosts the binary export job editor as the last wizard step and sits between the wizard state and
 * a shared job control. Loading reads the current device, hands it and the wizard's services to
 * the control, and gates the control's modify and start/stop rights on both permission and
 * licensing. Saving first runs the base save and then, when the network identity is valid,
 * separately persists any pending login settings and audits them. Validity, dirtiness and the job
 * itself are all read back from the control, and every settings change in the control refreshes
 * the page state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    using Automatic = Jalvirio.Fdm.Common.Resources.Automatic;
    [ToolboxItem(false)]
    public partial class AutomaticBinaryExportPage : AutomaticJobPageBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Nothing to do.")]
        public AutomaticBinaryExportPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            // Creates binaryExportBox and the job control, so it must run before InitializeUI,
            // which sets the box's text.
            InitializeComponent();

            InitializeUI();
        }

        /// <summary>
        /// Loads the data necessary to display the wizard page.
        /// </summary>
        protected override void LoadAutomaticJob()
        {
            try
            {
                var deviceResult = WizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(WizardState.DeviceId);
                // Unlike the other job pages, this control also receives the option service along
                // with the database service and the looked-up device.
                binaryExportJobControl.Initialize(WizardState.DatabaseService, WizardState.OptionService, deviceResult.Result);
                // Each right needs both the user permission and a valid license, so an unlicensed
                // installation shows a read-only control however the permissions are set.
                binaryExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                binaryExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
                // The dialog is shown after the control is fully initialized, so the user still
                // sees the current job settings, just without edit rights.
                if (!IsAccessLicensed)
                    ShowUnsupportedDialog(this);
            }
            catch (Exception exception)
            {
                // Any failure in the device lookup or control setup is logged and reported as a
                // database error instead of being rethrown, leaving the page open in whatever
                // state it reached.
                Logger.Error(exception, "AutomaticBinaryExportPage Can't Read the Job settings.");
                System.Windows.Forms.MessageBox.Show(this,
                    Automatic.Resources.StrCommonDatabaseError,
                    Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the data set in the wizard page.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override bool SaveAutomaticJobChanges()
        {
            // The Synchronized attribute makes overlapping calls on the same page instance run one
            // at a time, so two saves cannot interleave the job save with the login save.
            try
            {
                // If the base save fails, the login settings are not attempted and false is
                // returned; the finally block still refreshes the page state.
                if (!base.SaveAutomaticJobChanges())
                    return false;

                // With an invalid network identity the login step is skipped entirely and the
                // method still returns true.
                if (binaryExportJobControl.IsNetworkIdentityValid())
                {
                    if (binaryExportJobControl.ServiceSettings != null)
                    {
                        if (SaveAutomaticSettings(binaryExportJobControl.ServiceSettings))
                            WizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.BinaryAutomaticExportEditLogin);
                        else
                        {
                            Logger.Error("AutomaticBinaryExportPage: Can't save the automatic xls/csv export login changes!");
                            // ServiceSettings is left set on failure, so a later save attempt
                            // retries the same pending login changes.
                            return false;
                        }
                    }
                    // Clearing the pending settings after a successful save stops the next save
                    // from writing and auditing them again.
                    binaryExportJobControl.ServiceSettings = null;
                }
            }
            finally
            {
                // Runs on every exit path, including a false return or an exception propagating
                // from the save calls.
                UpdatePageState();
            }

            return true;
        }

        /// <summary>
        /// Gets the automatic export job displayed on the page.
        /// </summary>
        protected override IAutomaticJob Job
        {
            get
            {
                // The field stays null until InitializeComponent assigns it, so the property
                // yields no job instead of throwing.
                if (binaryExportJobControl == null)
                    return null;

                return binaryExportJobControl.Job;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the state of this page has been changed relative to
        /// what was loaded.
        /// </summary>
        protected override bool IsDirty
        {
            // The page counts as dirty only when the control has unsaved edits and the base class
            // allows saving an AutomaticBinaryExportJob.
            get { return (binaryExportJobControl.IsDirty && IsSavingAllowed<AutomaticBinaryExportJob>()); }
        }

        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.BinaryAutomaticExportEdited; }
        }

        private void InitializeUI()
        {
            binaryExportBox.Text = Automatic.Resources.StrAutomaticBinaryExportPageText;
        }

        #region IWizardPage Members

        /// <summary>
        /// Validity is decided entirely by the job control's own checks.
        /// </summary>
        public override bool IsValid
        {
            get { return binaryExportJobControl.IsValid; }
        }

        public override void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            // Page state is raised right after base activation so the wizard buttons reflect this
            // page as soon as it is shown.
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            get
            {
                // The step numbers are fixed at 3 and 3, so this page always reports itself as the
                // last of three steps.
                return string.Format(Automatic.Resources.StrStepOf, 3, 3, Automatic.Resources.StrAutomaticBinaryExportPageText);
            }
        }

        #endregion

        /// <summary>
        /// Wired to the control's OnSettingsChanged event, so each edit re-evaluates the page
        /// state.
        /// </summary>
        private void binaryExportJobControl_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdatePageState();
        }
    }
}
