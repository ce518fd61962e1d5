/*
 * Wizard page for an automatic web export job that wraps automaticWebExportJobControl and answers
 * the base class's job, dirty and validity queries from it. LoadAutomaticJob sets up the control
 * from the visualization template of the wizard's first template id, together with the access
 * control service, and then applies the access rights. Saving is left entirely to the base class.
 * UpdatePageState runs after each save attempt and after each settings change in the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    [ToolboxItem(false)]
    public partial class AutomaticWebExportPage : AutomaticJobPageBase
    {
        public AutomaticWebExportPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            InitializeComponent();
            InitializeUI();
        }

        private void InitializeUI()
        {
            webExportGroupBox.Text = Resources.StrAutoWebExport;
        }

        protected override void LoadAutomaticJob()
        {
            try
            {
                // Only the first template id is used; any exception here or below is logged and
                // reported as a database error without being rethrown.
                var template = WizardState.DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(WizardState.TemplateIds.First());
                // A template that is not an IVisualizationTemplate reaches the control as null.
                automaticWebExportJobControl.Initialize(WizardState.DatabaseService, template as Jalvirio.Fdm.Common.Interfaces.TemplateService.IVisualizationTemplate, WizardState.AccessControlService);

                // Each right needs both the permission and the license, so without a license the
                // job can't be edited, started or stopped.
                automaticWebExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                automaticWebExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);

                if (!IsAccessLicensed)
                {
                    ShowUnsupportedDialog(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "AutomaticWebCsvExportPage Can't Read the Job settings.");
                MessageBox.Show(this, Resources.StrCommonDatabaseError, Resources.StrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Synchronized locks on the page instance; the finally block refreshes the page state
        /// whether the base save succeeds, fails or throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override bool SaveAutomaticJobChanges()
        {
            try
            {
                if (!base.SaveAutomaticJobChanges())
                    return false;
            }
            finally
            {
                UpdatePageState();
            }

            return true;
        }

        protected override IAutomaticJob Job
        {
            // Null while the control does not exist.
            get { return (automaticWebExportJobControl == null) ? null : automaticWebExportJobControl.Job; }
        }

        protected override bool IsDirty
        {
            // Edits count only if saving an AutomaticWebExportJob is allowed.
            get { return automaticWebExportJobControl.IsDirty && IsSavingAllowed<AutomaticWebExportJob>(); }
        }

        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.AutomaticWebExportJobSettingsChangedEvent; }
        }

        public override bool IsValid
        {
            get { return automaticWebExportJobControl.IsValid; }
        }

        public override void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            // Fires a page state change each time the page is shown, forward or back.
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            get
            {
                // Gives the header as step 3 of 3 with the web export page title.
                return string.Format(Resources.StrStepOf, 3, 3, Resources.StrAutomaticWebExportPageText);
            }
        }

        protected override void OnAutomaticTemplateIdsChanged(object sender, AutomaticReplaceTemplateIdsEventArgs evtArgs)
        {
            // Warns only for a web export job whose control holds a job and template and whose
            // template id equals the replaced one.
            if (evtArgs.JobType == typeof(AutomaticWebExportJob) && automaticWebExportJobControl.Job != null && automaticWebExportJobControl.Job.Template != null && automaticWebExportJobControl.Job.Template.Id == evtArgs.OldTemplate)
            {
                MessageBox.Show("The template referenz has changed...");
            }
        }

        private void automaticWebExportJobControl_OnSettingsChanged(object sender, EventArgs e)
        {
            // Page State must be updated...
            UpdatePageState();
        }
    }
}
