/*
 * Shows a dialog that hosts a PDF export control for configuring one automatic export job. The
 * constructor stores the services and template. Initialize sets localized texts, sizes the
 * buttons, hands services, template, job and access flags to the control, and keeps a clone of the
 * control's job. When the dialog closes with OK, the closing handler takes the job and dirty flag
 * from the control. Save then stores the job and any changed service settings, writing an audit
 * event for each. Release is called last to free the control.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
	public partial class AutomaticPdfJobDialog : AutomaticJobDialogBase
    {
        #region Constructor
        /// <summary>
        /// Only builds the components, so the audit trail service and template stay unset, and
        /// Initialize and Save need the other constructor.
        /// </summary>
        public AutomaticPdfJobDialog()
		{
			this.InitializeComponent();
        }

        /// <summary>
        /// Database, option service and access flags go to the base class, while the audit trail
        /// service and template are kept here.
        /// </summary>
        public AutomaticPdfJobDialog(IAuditTrailService auditTrailService,
                                        IDatabaseService databaseService,
                                        IVisualizationTemplate template,
                                        IOptionService optionService,
                                        bool isModifyAccessAllowed,
                                        bool isStartStopAccessAllowed)
            : base(databaseService, optionService, isModifyAccessAllowed, isStartStopAccessAllowed)
        {
            this.InitializeComponent();

            this.AuditTrailService = auditTrailService;
            this.Template = template;
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Initializes the UI
        /// </summary>
        private void InitializeUI()
        {
            //Set Culture specific strings
            this.InitialzeUICulture();
    
            //Button sizes
            System.Drawing.Size size = TextRenderer.MeasureText(this.okButton.Text, this.Font);
            // The buttons' preferred sizes come from their measured captions. InitialzeUICulture
            // runs first so the measurement uses the localized text.
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.okButton, size);

            size = TextRenderer.MeasureText(this.cancelButton.Text, this.Font);
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.cancelButton, size);           
        }





        /// <summary>
        /// Initialize UI texts
        /// </summary>
        private void InitialzeUICulture()
        {
            //Set window title
            this.Text = Resources.Automatic.Resources.Str_AutomaticPdf;

            //Buttons
            this.cancelButton.Text = Resources.Automatic.Resources.Str_Cancel;
            this.okButton.Text = Resources.Automatic.Resources.StrOk;

            //Pdf group
            this.pdfJobGroupBox.Text = Resources.Automatic.Resources.StrPdfGroupBox;

            //Help button
            this.helpButton.Text = Resources.Automatic.Resources.StrHelp;
        }

        private IVisualizationTemplate Template{ get; set; }

        private AutomaticPdfExportJob Job { get; set; }

        private IAuditTrailService AuditTrailService { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// The control is initialized with the current Job. Job is then replaced by a clone of the
        /// control's job, so the dialog's copy does not change while the user edits until the
        /// dialog closes with OK.
        /// </summary>
        public void Initialize()
        {
            //Set Culture specific strings
            this.InitializeUI();   

            //Initialize new export control
            this.automaticPdfExportControl
                .Initialize(this.DatabaseService, this.Template, this.OptionService, this.Job);
            // The access flags come from the base class and decide what the user may change or
            // start and stop in the control.
            this.automaticPdfExportControl.SetModifyAccess(this.IsModifyAccessAllowed);
            this.automaticPdfExportControl.SetStartStopAccess(this.IsStartStopAccessAllowed);

            //Copy Job
            this.Job = (AutomaticPdfExportJob)this.automaticPdfExportControl.Job.Clone();
        }

        public bool IsDirty { get; private set; }

        /// <summary>
        /// Synchronized locks on the dialog instance, so concurrent Save calls run one after
        /// another.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Save(IVisualizationTemplate template)
        {
            // check if anything was changed
            if (this.automaticPdfExportControl.IsDirty == false)
            {
                // Nothing changed in the control, so nothing is checked or written and the save
                // counts as successful.
                return true;
            }

            if (template == null)
            {
                throw new NullReferenceException("AutomaticExcelExportJobDialog Template Reference is null.");
            }

            if (this.Job == null)
            {
                throw new NullReferenceException("AutomaticExcelExportJobDialog Job Reference is null.");
            }

            // The template passed in replaces the job's template before the job is stored.
            this.Job.Template = template;

            // If storing the job fails, Save returns false before any service settings are
            // touched, and no audit event is written.
            if (SaveAutomaticJob(this.Job))
            {
                this.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticPdfExportUpdated);
            }
            else
            {
                Logger.Error("Can't save the automatic pdf export changes!");
                return false;
            }

            // Service settings are only written when the control holds new settings.
            if (this.automaticPdfExportControl.ServiceSettings != null)
            {
                if (this.SaveAutomaticSettings(this.automaticPdfExportControl.ServiceSettings))
                {
                    this.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticExportServiceSettingsChanged);
                }
                else
                {
                    Logger.Error("Can't save the automatic pdf export login changes!");
                    return false;
                }
            }

            // Clearing the settings after a successful write keeps a later Save from writing them
            // again. The earlier failure return leaves them set, so a retry still includes them.
            this.automaticPdfExportControl.ServiceSettings = null;

            return true;
        }

        public void Release()
        {
            if (this.automaticPdfExportControl != null)
            {
                this.automaticPdfExportControl.Release();
            }
        }
        #endregion

        #region Event Handlers


        /// <summary>
        /// Opens the online help
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ultraButton1_Click(object sender, EventArgs e)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.AutomaticConfiguration);
        }

        /// <summary>
        /// Handles the event if the ok button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // An invalid network identity turns the result into No, which the closing handler
            // cancels so the dialog stays open. Otherwise the result is unchanged.
            DialogResult = this.automaticPdfExportControl.IsNetworkIdentityValid() == false ?
                                                      DialogResult.No : DialogResult;
        }


        private void AutomaticPdfExportJobDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
			{
			    // With OK, closing is cancelled while the control's input is invalid.
			    e.Cancel = !this.automaticPdfExportControl.IsValid;
			    if (e.Cancel) return;

                // The control's job itself, not a clone, becomes the job that Save stores, and
                // IsDirty tells the caller whether Save has work to do.
                this.Job   = this.automaticPdfExportControl.Job;
                this.IsDirty = this.automaticPdfExportControl.IsDirty;
                
            }
            else if (DialogResult == DialogResult.No)
            {
                // No only comes from the failed network identity check, and the dialog must not
                // close in that case.
                e.Cancel = true;
            }
        }

        #endregion


     
	}
}
