/*
 * Hosts a PDF export job control as one wizard step. The job is loaded for the first template id
 * in the wizard state and saved through the base class. Loading hands the control the database
 * service, the template and the option service, then grants modify and start/stop access only when
 * both permission and licence allow it; any failure is logged and shown as a database error.
 * Saving runs the base save first, then stores any pending service login settings and clears them.
 * Settings changes in the control, and each save attempt, refresh the page state.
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
    public partial class AutomaticPdfExportPage : AutomaticJobPageBase
    {
        public AutomaticPdfExportPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the group box it labels is created there.
            InitializeUI();
        }

        private void InitializeUI()
        {
            xlsCsvGroupBox.Text = Resources.StrAutoWizardPdf;
        }

        protected override void LoadAutomaticJob()
        {
            try
            {
                // Only the first template id is used; the `as` cast below passes null if the
                // result is not an IVisualizationTemplate.
                var template = WizardState.DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(WizardState.TemplateIds.First());
                pdfExportJobControl.Initialize(WizardState.DatabaseService, template as Jalvirio.Fdm.Common.Interfaces.TemplateService.IVisualizationTemplate, WizardState.OptionService, null);

                // Both flags need the licence, so an unlicensed page can neither edit nor start or
                // stop the job.
                pdfExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                pdfExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);

                if (!IsAccessLicensed)
                {
                    ShowUnsupportedDialog(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "AutomaticPdfCsvExportPage Can't Read the Job settings.");
                MessageBox.Show(this, Resources.StrCommonDatabaseError, Resources.StrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Locks on this instance, so overlapping saves on the same page run one after another.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override bool SaveAutomaticJobChanges()
        {
            try
            {
                // A failed base save stops here, before any login settings are written; the
                // finally block still refreshes the page state.
                if (!base.SaveAutomaticJobChanges())
                    return false;

                // With an invalid network identity, pending login settings are kept rather than
                // cleared, and the method still returns true.
                if (pdfExportJobControl.IsNetworkIdentityValid())
                {
                    if (pdfExportJobControl.ServiceSettings != null)
                    {
                        if (SaveAutomaticSettings(pdfExportJobControl.ServiceSettings))
                            WizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceLoginChanged);
                        else
                        {
                            Logger.Error("AutomaticPdfExportPage: Can't save the automatic PDF export login changes!");
                            return false;
                        }
                    }
                    // Cleared after a successful save so the next save does not write the login or
                    // its audit event again.
                    pdfExportJobControl.ServiceSettings = null;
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
            get { return (pdfExportJobControl == null) ? null : pdfExportJobControl.Job; }
        }

        protected override bool IsDirty
        {
            // A page with changes still counts as clean when saving this job type is not allowed.
            get { return pdfExportJobControl.IsDirty && IsSavingAllowed<AutomaticPdfExportJob>(); }
        }

        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.AutomaticPdfExportJobSettingsChangedEvent; }
        }

        public override bool IsValid
        {
            get { return pdfExportJobControl.IsValid; }
        }

        public override void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            get
            {
                // The header always reads as step 3 of 3.
                return string.Format(Resources.StrStepOf, 3, 3, Resources.StrAutomaticPdfExportPageText);
            }
        }

        protected override void OnAutomaticTemplateIdsChanged(object sender, AutomaticReplaceTemplateIdsEventArgs evtArgs)
        {
            // Reacts only when a PDF export job's current template id equals the template being
            // replaced.
            if (evtArgs.JobType == typeof(AutomaticPdfExportJob) && pdfExportJobControl.Job != null && pdfExportJobControl.Job.Template != null && pdfExportJobControl.Job.Template.Id == evtArgs.OldTemplate)
            {
                MessageBox.Show("The template referenz has changed...");
            }
        }

        private void automaticPdfExportJobControl_OnSettingsChanged(object sender, EventArgs e)
        {
            // Page State must be updated...
            UpdatePageState();
        }
    }
}
