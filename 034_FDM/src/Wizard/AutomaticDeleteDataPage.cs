/*
 * Hosts the automatic delete-data job editor as the last wizard step, using a shared job control
 * for the actual settings. Loading looks up the current device and passes it with the database
 * service to the control, then limits modify and start/stop rights to users who both have
 * permission and are licensed. Saving goes entirely through the base class, which reads the job,
 * dirtiness and validity through the overrides here, all delegated to the control. Changes in the
 * control lead to a page state refresh.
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
    public partial class AutomaticDeleteDataPage : AutomaticJobPageBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Nothing to do.")]
        public AutomaticDeleteDataPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            // Must precede InitializeUI, which writes to deleteDataGroupBox created here.
            InitializeComponent();

            InitializeUI();
        }

        private void InitializeUI()
        {
            deleteDataGroupBox.Text = Automatic.Resources.StrAutomaticDeleteData;
        }

        /// <summary>
        /// Loads the data necessary to display the wizard page.
        /// </summary>
        protected override void LoadAutomaticJob()
        {
            try
            {
                var deviceResult = WizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(WizardState.DeviceId);
                deleteJobControl.Initialize(WizardState.DatabaseService, deviceResult.Result);
                // Both rights require the license as well as the permission, so an unlicensed
                // installation gets a read-only control.
                deleteJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                deleteJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
                // The control is already populated at this point, so an unlicensed user still sees
                // the job settings after the dialog.
                if (!IsAccessLicensed)
                    ShowUnsupportedDialog(this);
            }
            catch (Exception exception)
            {
                // Lookup or initialization failures are logged and shown as a generic database
                // error instead of propagating out of the page.
                Logger.Error(exception, "AutomaticDeleteDataPage Can't Read the Job settings.");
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
                // Returns null instead of throwing while the control field is still unassigned,
                // before InitializeComponent.
                if (deleteJobControl == null)
                    return null;

                return deleteJobControl.Job;
            }
        }

        protected override bool IsDirty 
        {
            get 
            { 
                // Unsaved control edits count only when the base class permits saving an
                // AutomaticDeleteValuesJob.
                return (deleteJobControl.IsDirty && IsSavingAllowed<AutomaticDeleteValuesJob>()); 
            } 
        }

        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.DeleteAutomaticEdited; }
        }

        #region IWizardPage Members

        public override bool IsValid
        {
            get { return deleteJobControl.IsValid; }
        }

        public override void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            // Signals a state change as soon as the page is activated so the wizard updates its
            // buttons for this page.
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            get
            {
                // The fixed numbers 3 and 3 always present this page as the final step of three.
                return string.Format(Automatic.Resources.StrStepOf, 3, 3, Automatic.Resources.StrAutomaticDeleteDataPageText);
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the page state whenever the control reports a settings change.
        /// </summary>
        private void automaticDeleteJobControl1_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdatePageState();
        }
    }
}
