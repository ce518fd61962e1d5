/*
 * Hosts the automatic time synchronization job editor as the last wizard step on top of a shared
 * job control. Loading fetches the current device and initializes the control with the database
 * service, the device and that device's type, then grants modify and start/stop rights only when
 * both the permission and the license allow them. The job, its dirty state and its validity are
 * all read from the control, and the base class drives saving. Settings changes in the control
 * lead to a page state refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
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
    public partial class AutomaticTimeSynchronizePage : AutomaticJobPageBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Nothing to do.")]
        public AutomaticTimeSynchronizePage(AutomaticWizardEngine engine)
            : base(engine)
        {
            // Creates timeSyncGroupBox and the job control, so it has to run before InitializeUI
            // uses them.
            InitializeComponent();

            InitializeUI();
        }

        private void InitializeUI()
        {
            timeSyncGroupBox.Text = Automatic.Resources.StrAutomaticTimeSync;
        }

        /// <summary>
        /// Loads the data necessary to display the wizard page.
        /// </summary>
        protected override void LoadAutomaticJob()
        {
            try
            {
                var deviceData =  WizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(WizardState.DeviceId);
                // The device type comes from the same lookup result; if that result is null, the
                // resulting exception is caught below and shown as a database error.
                timeSyncJobControl.Initialize(WizardState.DatabaseService, deviceData.Result, deviceData.Result.DeviceType);
                // Combining permission with licensing means an unlicensed installation always gets
                // a read-only control.
                timeSyncJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                timeSyncJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
                // Shown after initialization, so the settings remain visible even though editing
                // is disabled.
                if (!IsAccessLicensed)
                    ShowUnsupportedDialog(this);
            }
            catch (Exception exception)
            {
                // Failures are logged and reported to the user rather than rethrown, so the wizard
                // page stays open.
                Logger.Error(exception, "AutomaticTimeSynchronizePage Can't Read the Job settings.");
                System.Windows.Forms.MessageBox.Show(this,
                    Automatic.Resources.StrCommonDatabaseError,
                    Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        protected override IAutomaticJob Job
        {
            get
            {
                // Guards against the control field still being null before InitializeComponent has
                // assigned it.
                if (timeSyncJobControl == null)
                    return null;

                return timeSyncJobControl.Job;
            }
        }

        protected override bool IsDirty
        {
            // Unsaved control edits count as dirty only when the base class allows saving an
            // AutomaticTimeSynchronizeJob.
            get { return (timeSyncJobControl.IsDirty && IsSavingAllowed<AutomaticTimeSynchronizeJob>()); }
        }

        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.TimeSyncAutomaticEdited; }
        }

        #region IWizardPage Members

        public override bool IsValid
        {
            get { return timeSyncJobControl.IsValid; }
        }

        public override void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            // Raises a state change right after base activation so the wizard refreshes its
            // buttons for this page.
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            get
            {
                // With the fixed values 3 and 3, this page always presents itself as the third of
                // three steps.
                return string.Format(Automatic.Resources.StrStepOf, 3, 3, Automatic.Resources.StrAutomaticTimeSyncPageText);
            }
        }

        #endregion

        /// <summary>
        /// Re-evaluates the page state each time the control reports a settings change.
        /// </summary>
        private void automaticTimeSyncJobControl1_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdatePageState();
        }
    }
}
