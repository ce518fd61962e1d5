using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// UI to create an automatic Read-Out trigger for basics.
    /// </summary>
    [ToolboxItem(false)]
    public partial class AutomaticReadOutPage : AutomaticJobPageBase
    {
        /// <summary>
        /// Constructor where the engine is passed to the base page.
        /// </summary>
        /// <param name="engine">wizard engin</param>
        public AutomaticReadOutPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            InitializeComponent();
            InitializeUI();
        }

        private void InitializeUI()
        {
            readOutBox.Text = Resources.StrAutomaticReadOut;
        }

        /// <summary>
        /// Fill the UI for adding a new Job with the data of the loaded job.
        /// </summary>
        protected override void LoadAutomaticJob()
        {
            try
            {
                var device = WizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(WizardState.DeviceId);
                automaticReadJobControl.Initialize(WizardState.DatabaseService, WizardState.TopologyService, device.Result);
                automaticReadJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                automaticReadJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
                if (!IsAccessLicensed)
                    ShowUnsupportedDialog(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "AutomaticReadOutPage Can't Read the Job settings.");
                MessageBox.Show(this, Resources.StrCommonDatabaseError, Resources.StrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Get the Job from the UI controls.
        /// </summary>
        /// <value>The automatic job.</value>
        protected override IAutomaticJob Job
        {
            get
            {
                if (automaticReadJobControl == null)
                    return null;
                return automaticReadJobControl.Job;
            }
        }

        /// <summary>
        /// Indicates whether the read job has changes that may be saved.
        /// </summary>
        protected override bool IsDirty
        {
            get
            {
                return automaticReadJobControl.IsDirty && IsSavingAllowed<AutomaticReadJob>();
            }
        }

        /// <summary>
        /// Set the event for update job in database.
        /// </summary>
        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get
            {
                return AuditTrailEventType.AutomaticReadOutUpdated;
            }
        }

        /// <summary>
        /// Returns a value <see cref="AutomaticReadJobControl.IsValid"/> whether the automatic job is valid or not.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public override bool IsValid
        {
            get
            {
                return automaticReadJobControl.IsValid;
            }
        }

        /// <summary>
        /// Override the base activation function and reports the page state.
        /// </summary>
        /// <param name="defaultButtons">All toolbar buttons</param>
        /// <param name="goForward">Allow to go forwards</param>
        public override void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            FirePageStateChanged(true);
        }

        /// <summary>
        /// returns the page name.
        /// </summary>
        public override string HeaderString
        {
            get { return string.Format(Resources.StrStepOf, AutomaticWizardEngine.STEP_THREE, 3, Resources.StrAutomaticReadOutPageText); }
        }

        private void automaticReadJobControl_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdatePageState();
        }
    }
}
