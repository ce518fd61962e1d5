namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic {
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Help;
  using Infragistics.Win.Misc;
  using Interfaces.AuditTrailService;
  using Interfaces.DatabaseService;
  using Interfaces.Enums;
  using Interfaces.OptionService;
  using Interfaces.PrintService;
  using Interfaces.TemplateService;
  using BusinessEntities.Automatic;

  /// <summary>
  /// Configuration dialog class for automatic print jobs
  /// </summary>
  public partial class AutomaticPrintJobDialog : AutomaticJobDialogBase {

    /// <summary>
    /// Constructor
    /// </summary>
    public AutomaticPrintJobDialog() {
      InitializeComponent();
    }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="auditTrailService">Audit trail service</param>
    /// <param name="databaseService">Database service</param>
    /// <param name="template">Visualization template</param>
    /// <param name="optionService">Option service</param>
    /// <param name="printService">Print service</param>
    /// <param name="printerSettings">Printer settings</param>
    /// <param name="isModifyAccessAllowed">Is modify access granted.</param>
    /// <param name="isStartStopAccessAllowed">Is start/stop access allowed.</param>
    public AutomaticPrintJobDialog(
      IAuditTrailService auditTrailService,
      IDatabaseService databaseService,
      IVisualizationTemplate template,
      IOptionService optionService,
      IPrintService printService,
      IPrinterSettings printerSettings,
      bool isModifyAccessAllowed,
      bool isStartStopAccessAllowed
    )
      : base(databaseService, optionService, isModifyAccessAllowed, isStartStopAccessAllowed) {
      InitializeComponent();

      AuditTrailService = auditTrailService;
      PrinterSettings = printerSettings;
      PrintService = printService;
      Template = template;
    }

    /// <summary>
    /// Initializes the user interface
    /// </summary>
    private void InitializeUI() {
      InitialzeUICulture();
      Size okBtnText = TextRenderer.MeasureText(okButton1.Text, Font);
      ultraGridBagLayoutPanel1.SetPreferredSize(okButton1, okBtnText);

      Size cancelBtnText = TextRenderer.MeasureText(cancelButton.Text, Font);
      ultraGridBagLayoutPanel1.SetPreferredSize(cancelButton, cancelBtnText);
    }

    /// <summary>
    /// Localize the user interface.
    /// </summary>
    private void InitialzeUICulture() {
      Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_PrintJobDialogTitle;
      cancelButton.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_Cancel;
      okButton1.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrOk;
      printJobGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_PrintJobGropBoxText;
      helpButton.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrHelp;
    }

    /// <summary>
    /// Visualization template
    /// </summary>
    private IVisualizationTemplate Template { get; set; }

     /// <summary>
    /// Printer settings
    /// </summary>
    private IPrinterSettings PrinterSettings { get; set; }

     /// <summary>
    /// Print service
    /// </summary>
    private IPrintService PrintService { get; set; }

    /// <summary>
    /// Audit trail service 
    /// </summary>
    private IAuditTrailService AuditTrailService { get; set; }

    /// <summary>
    /// Job reference
    /// </summary>
    private AutomaticPrintJob Job { get; set; }

    /// <summary>
    /// Initializes the print job dialog
    /// </summary>
    public void Initialize() {
      InitializeUI();
      printJobControl.Initialize(DatabaseService, Template, OptionService, PrintService, PrinterSettings, Job);
      printJobControl.SetModifyAccess(IsModifyAccessAllowed);
      printJobControl.SetStartStopAccess(IsStartStopAccessAllowed);
      Job = (AutomaticPrintJob)printJobControl.Job.Clone();
    }

    /// <summary>
    /// Dirty flag
    /// </summary>
    public bool IsDirty { get; private set; }

    /// <summary>
    /// Saves the print job.
    /// </summary>
    /// <param name="template">Visualization template</param>
    /// <returns></returns>
    public bool Save( IVisualizationTemplate template ) {

      // Check if anything has changed. 
      if (!printJobControl.IsDirty) {
        return true;
      }
      #region Argument checking
      if (template == null) {
        throw new NullReferenceException("AutomaticPrintJobDialog Template Reference is null.");
      }
      if (Job == null) {
        throw new NullReferenceException("AutomaticPrintJobDialog Job Reference is null.");
      }
      #endregion

      Job.Template = template;
      if (SaveAutomaticJob(Job)) {
        AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticPrintUpdated);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Event handler for testing of validation state.
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event args</param>
    private void AutomaticPrintJobDialog_FormClosing( object sender, FormClosingEventArgs e ) {
      if (DialogResult == DialogResult.OK) {
        e.Cancel = !printJobControl.IsValid;
        if (e.Cancel) {
          return;
        }
        Job = printJobControl.Job;
        IsDirty = printJobControl.IsDirty;
      }
    }

    /// <summary>
    /// Releases the print job control.
    /// </summary>
    public void Release() {
      if (printJobControl != null) {
        printJobControl.Release();
      }
    }

    /// <summary>
    /// Event handler for help.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ultraButton1_Click( object sender, EventArgs e ) {
      OnlineHelp.OpenHelp(this, OnlineHelpKey.AutomaticConfiguration);
    }

  }
}
