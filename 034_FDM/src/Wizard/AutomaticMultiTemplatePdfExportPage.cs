/*
 * Wizard page that sets up an automatic job exporting several visualization templates to PDF.
 * Loading turns the template ids chosen earlier in the wizard into templates, compares them with
 * the templates already stored for an existing job, and passes both to the embedded job control.
 * Saving runs the base save, then rewrites the job's stored template list from the control's
 * ordered list, then stores service settings when the control reports a valid network identity.
 * The page counts as dirty when either the control has edits or the template selection differs
 * from what the job had stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Infragistics.Win;
using Infragistics.Win.Layout;
using Infragistics.Win.Misc;
using Resources=Jalvirio.Fdm.Common.Resources.Automatic.Resources;

// ReSharper disable once CheckNamespace
namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    [ToolboxItem(false)]
    public class AutomaticMultiTemplatePdfExportPage : AutomaticJobPageBase
    {
        /// <summary>
        /// Set by LoadAutomaticJob; makes IsDirty true even when the control itself has no edits,
        /// so a changed template selection can be saved.
        /// </summary>
        private bool _templatesHaveChanged;
        private IContainer components;
        private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private UltraGroupBox xlsCsvGroupBox;
        private AutomaticMultiTemplatePdfExportJobControl pdfExportJobControl;

        public AutomaticMultiTemplatePdfExportPage(AutomaticWizardEngine engine)
            : base(engine)
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the group box whose placeholder title
            // it replaces.
            InitializeUI();
        }

        #region InitializeUI

        private void InitializeUI()
        {
            xlsCsvGroupBox.Text = Resources.StrAutoWizardPdf;
        }

        protected override void LoadAutomaticJob()
        {
            try
            {
                // Templates that fail to load are logged and dropped, so this list can be shorter
                // than the selected ids.
                IList<IVisualizationTemplate> selectedTemplates = LoadSelectedTemplates();
                AutomaticMultiTemplatePdfExportJob exportJob = null;
                if (WizardState.MultiTemplateJobInfo != null)
                {
                    exportJob = WizardState.MultiTemplateJobInfo.Job;
                }

                // Reset on every load so a new job (no stored job info) is never flagged as
                // changed.
                _templatesHaveChanged = false;
                if (exportJob != null)
                {
                    IList<IAutomaticMultiTemplate> jobTemplates = LoadJobTemplates(exportJob);
                    _templatesHaveChanged = HaveTemplatesChanged(selectedTemplates, jobTemplates);
                }

                pdfExportJobControl.Initialize(WizardState.DatabaseService, WizardState.OptionService,
                                               selectedTemplates, exportJob);
                // Both permissions also require a license; without one both are disabled and the
                // unsupported dialog is shown.
                pdfExportJobControl.SetModifyAccess(IsModifyAccessAllowed && IsAccessLicensed);
                pdfExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed && IsAccessLicensed);
                if (!IsAccessLicensed)
                {
                    ShowUnsupportedDialog(this);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "AutomaticMultiTemplatePdfExportPage Can't Read the Job settings.");
                MessageBox.Show(this, Resources.StrCommonDatabaseError, Resources.StrError, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Synchronized locks on the page instance for the whole method, so overlapping save calls
        /// on one page run one after another.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected override bool SaveAutomaticJobChanges()
        {
            try
            {
                // Templates are written only after the base save succeeds; a base failure leaves
                // the stored template list untouched.
                if (!base.SaveAutomaticJobChanges())
                {
                    return false;
                }

                if (!SaveMultiTemplates())
                {
                    return false;
                }

                // Service settings are stored only when the network identity is valid; the audit
                // event is raised only after a successful store.
                if (pdfExportJobControl.IsNetworkIdentityValid())
                {
                    if (pdfExportJobControl.ServiceSettings != null)
                    {
                        if (!SaveAutomaticSettings(pdfExportJobControl.ServiceSettings))
                        {
                            Logger.Error("AutomaticMultiTemplatePdfExportPage: Can't save the automatic multi PDF export login changes!");
                            return false;
                        }
                        WizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceSettingsUpdated);
                    }
                    // Cleared after a store so the next save does not write the same settings
                    // again.
                    pdfExportJobControl.ServiceSettings = null;
                }
            }
            finally
            {
                // Runs on every exit, including the false returns and exceptions, so the page
                // state is always refreshed.
                UpdatePageState();
            }

            return true;
        }

        protected override IAutomaticJob Job
        {
            get
            {
                // The control is null until InitializeComponent has created it.
                if (pdfExportJobControl == null)
                {
                    return null;
                }

                return pdfExportJobControl.Job;
            }
        }

        protected override bool IsDirty
        {
            // Dirtiness only counts when saving is allowed for AutomaticPdfExportJob.
            get { return (pdfExportJobControl.IsDirty || _templatesHaveChanged) && IsSavingAllowed<AutomaticPdfExportJob>(); }
        }

        #endregion

        #region Audittrail

        protected override AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.AutoMultiPdfExportJob;} 
        }

        #endregion

        #region IWizardPage implementation

        public override bool IsValid
        {
            get
            {
                return pdfExportJobControl.IsValid;
            }
        }
        
        public override void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            base.Activate(defaultButtons, goForward);
            // Signals a page-state change right after base activation.
            FirePageStateChanged(true);
        }

        public override string HeaderString
        {
            get
            {
                // Fixed step numbers: this page is always shown as step 3 of 3.
                return string.Format(Resources.StrStepOf, 3, 3, Resources.StrAutomaticPdfExportPageText);
            }
        }

        
        #endregion

        private IList<IVisualizationTemplate> LoadSelectedTemplates()
        {
            IStructuralDatabaseLayer databaseLayer = WizardState.DatabaseService.StructuralDatabaseLayer;

            // Example: ids {4, 7, 9} where loading 7 throws gives two templates, 4 and 9.
            return WizardState.TemplateIds
                        .Select(delegate(long id) {
                                    try
                                    {
                                        return (IVisualizationTemplate)databaseLayer.GetVisualizationTemplate(id);
                                    }
                                    catch(Exception e)
                                    {
                                        Logger.Error(e, "Exception during loading of templates.");
                                        return null;
                                    }
                                })
                        .Where(IsNotNull)
                        .ToList();
        }

        /// <summary>
        /// Order is ignored: selected {4, 9} against stored {9, 4} is unchanged, while {4, 9}
        /// against {4, 7} is changed when 9 is not found.
        /// </summary>
        private bool HaveTemplatesChanged(IList<IVisualizationTemplate> selectedTemplates, IList<IAutomaticMultiTemplate> previousTemplates)
        {
            // Different counts end the comparison at once.
            if (selectedTemplates.Count != previousTemplates.Count)
            {
                return true;
            }

            List<long> previousTemplateIds = previousTemplates.Select(t => t.Template.Id).ToList();
            foreach (IVisualizationTemplate template in selectedTemplates)
            {
                if (!previousTemplateIds.Contains(template.Id))
                {
                    return true;
                }
            }

            return false;
        }

        private IList<IAutomaticMultiTemplate> LoadJobTemplates(AutomaticMultiTemplatePdfExportJob exportJob)
        {
            try
            {
                // On failure an empty list is returned, so any non-empty selection then counts as
                // changed.
                return WizardState.DatabaseService.AutomaticDatabaseLayer.GetMultiTemplates(exportJob.Id);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Cannot load multi templates from database.");
            }

            return new List<IAutomaticMultiTemplate>();
        }

        private static bool IsNotNull(IVisualizationTemplate template)
        {
            return (template != null);
        }

        /// <summary>
        /// Deletes every stored template row for the job, then inserts the control's templates in
        /// display order with positions 0, 1, 2 and so on.
        /// </summary>
        protected virtual bool SaveMultiTemplates()
        {
            try
            {
                IList<IAutomaticMultiTemplate> previousTemplates = WizardState.DatabaseService.AutomaticDatabaseLayer.GetMultiTemplates(Job.Id);
                WizardState.DatabaseService.AutomaticDatabaseLayer.DeleteMultiTemplates(previousTemplates);

                int position = 0;
                // The Select is lazy, so position is incremented only while the foreach enumerates
                // it; enumerating it a second time would keep counting on from the last position.
                IEnumerable<AutomaticMultiTemplate> templates = pdfExportJobControl.Templates.Select(t => new AutomaticMultiTemplate()
                {
                    JobId = Job.Id,
                    Position = position++,
                    Template = t
                });

                foreach (AutomaticMultiTemplate template in templates)
                {
                    try
                    {
                        WizardState.DatabaseService.AutomaticDatabaseLayer.InsertOrUpdateMultiTemplate(template);
                    }
                    catch
                    {
                        // A template with no attached visualization template is logged as "-".
                        string templateIdentifier = (template.Template == null) ? "-" : template.Template.Id.ToString();
                        Logger.Error(string.Format("Cannot save multi template. JobId: {0}, Position: {1}, Template: {2}.",
                                                       template.JobId, template.Position, templateIdentifier));
                        // Rethrown so the outer catch shows the save error and the method returns
                        // false.
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Cannot update templates.");
                MessageBox.Show(this, Resources.StrDatabaseSaveError, Resources.StrError, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any settings change in the control re-evaluates the page state.
        /// </summary>
        private void automaticPdfExportJobControl_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdatePageState();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the group box fills the grid-bag panel with insets and a maximum
        /// height of 300, the job control fills the group box, and the control's settings-changed
        /// event is wired to the page.
        /// </summary>
        private void InitializeComponent()
        {
            GridBagConstraint groupBoxConstraint = new GridBagConstraint();
            ultraGridBagLayoutPanel1 = new UltraGridBagLayoutPanel();
            xlsCsvGroupBox = new UltraGroupBox();
            pdfExportJobControl = new AutomaticMultiTemplatePdfExportJobControl();
            ((ISupportInitialize)ultraGridBagLayoutPanel1).BeginInit();
            ultraGridBagLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)xlsCsvGroupBox).BeginInit();
            xlsCsvGroupBox.SuspendLayout();
            SuspendLayout();

            // ultraGridBagLayoutPanel1
            ultraGridBagLayoutPanel1.Controls.Add(xlsCsvGroupBox);
            ultraGridBagLayoutPanel1.Dock = DockStyle.Fill;
            ultraGridBagLayoutPanel1.Location = new Point(0, 0);
            ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            ultraGridBagLayoutPanel1.Size = new Size(841, 331);
            ultraGridBagLayoutPanel1.TabIndex = 3;

            // xlsCsvGroupBox
            xlsCsvGroupBox.ContentPadding.Bottom = 10;
            xlsCsvGroupBox.ContentPadding.Left = 10;
            xlsCsvGroupBox.ContentPadding.Right = 10;
            xlsCsvGroupBox.ContentPadding.Top = 15;
            xlsCsvGroupBox.Controls.Add(pdfExportJobControl);
            groupBoxConstraint.Fill = FillType.Both;
            groupBoxConstraint.Insets.Bottom = 10;
            groupBoxConstraint.Insets.Left = 10;
            groupBoxConstraint.Insets.Right = 10;
            groupBoxConstraint.Insets.Top = 15;
            groupBoxConstraint.OriginX = 0;
            groupBoxConstraint.OriginY = 0;
            groupBoxConstraint.WeightX = 100F;
            groupBoxConstraint.WeightY = 100F;
            ultraGridBagLayoutPanel1.SetGridBagConstraint(xlsCsvGroupBox, groupBoxConstraint);
            xlsCsvGroupBox.Location = new Point(10, 15);
            xlsCsvGroupBox.MaximumSize = new Size(0, 300);
            xlsCsvGroupBox.Name = "xlsCsvGroupBox";
            ultraGridBagLayoutPanel1.SetPreferredSize(xlsCsvGroupBox, new Size(200, 110));
            xlsCsvGroupBox.Size = new Size(821, 300);
            xlsCsvGroupBox.TabIndex = 0;
            xlsCsvGroupBox.Text = "ultraGroupBox1";

            // pdfExportJobControl
            pdfExportJobControl.AutoScroll = true;
            pdfExportJobControl.Dock = DockStyle.Fill;
            pdfExportJobControl.IsFileHandlingVisible = true;
            pdfExportJobControl.IsReloadAllowed = true;
            pdfExportJobControl.Location = new Point(13, 31);
            pdfExportJobControl.Margin = new Padding(4);
            pdfExportJobControl.Name = "pdfExportJobControl";
            pdfExportJobControl.Size = new Size(795, 256);
            pdfExportJobControl.TabIndex = 0;
            pdfExportJobControl.OnSettingsChanged += new EventHandler<EventArgs>(automaticPdfExportJobControl_OnSettingsChanged);

            // AutomaticMultiTemplatePdfExportPage
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoScrollMinSize = new Size(500, 250);
            BackColor = Color.White;
            Controls.Add(ultraGridBagLayoutPanel1);
            Name = "AutomaticPdfExportPage";
            Size = new Size(841, 331);
            ((ISupportInitialize)ultraGridBagLayoutPanel1).EndInit();
            ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)xlsCsvGroupBox).EndInit();
            xlsCsvGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }

    }
}
