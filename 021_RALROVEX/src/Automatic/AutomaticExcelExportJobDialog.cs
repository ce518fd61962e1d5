using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Infragistics.Win.Layout;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
  public class AutomaticExcelExportJobDialog : AutomaticJobDialogBase
  {
    public AutomaticExcelExportJobDialog()
    {
      InitializeComponent();
    }

    public AutomaticExcelExportJobDialog( IWin32Window parent, IAuditTrailService auditTrailService,
                                          IDatabaseService databaseService, IVisualizationTemplate template,
                                          IOptionService optionService, IAccessControlService accessControl,
                                          bool isModifyAccessAllowed, bool isStartStopAccessAllowed)
      : base(databaseService, optionService, isModifyAccessAllowed, isStartStopAccessAllowed)
    {
      InitializeComponent();

      ParentWindow = parent;
      AuditTrailService = auditTrailService;
      AccessControl = accessControl;
      Template = template;
    }

    private void InitializeUI()
    {
      InitialzeUICulture();

      Size s = TextRenderer.MeasureText(okButton.Text, Font);
      ultraGridBagLayoutPanel1.SetPreferredSize(okButton, s);

      s = TextRenderer.MeasureText(cancelButton.Text, Font);
      ultraGridBagLayoutPanel1.SetPreferredSize(cancelButton, s);
    }

    private void InitialzeUICulture()
    {
      Text = Resources.Automatic.Resources.Str_AutomaticXlsExport;
      cancelButton.Text = Resources.Automatic.Resources.Str_Cancel;
      okButton.Text = Resources.Automatic.Resources.StrOk;
      printJobGroupBox.Text = Resources.Automatic.Resources.StrExcelCSVGroupBox;
      helpButton.Text = Resources.Automatic.Resources.StrHelp;
    }

    private IVisualizationTemplate Template { get; set; }
    private AutomaticExcelExportJob Job { get; set; }
    private IAuditTrailService AuditTrailService { get; set; }
    private IAccessControlService AccessControl { get; set; }
    private IWin32Window ParentWindow { get; set; }

    public void Initialize()
    {
      InitializeUI();

      excelExportJobControl.Initialize(DatabaseService, Template, OptionService, AccessControl, Job);

      excelExportJobControl.SetModifyAccess(IsModifyAccessAllowed);
      excelExportJobControl.SetStartStopAccess(IsStartStopAccessAllowed);

      // clone the job so that if user cancels we don't need to care about changes
      Job = (AutomaticExcelExportJob)excelExportJobControl.Job.Clone();
    }

    public bool IsDirty { get; private set; }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Save(IVisualizationTemplate template)
    {
      if (excelExportJobControl.IsDirty == false)
        return true;

      if (template == null)
        throw new NullReferenceException("AutomaticExcelExportJobDialog Template Reference is null.");
      
      if (Job == null)
        throw new NullReferenceException("AutomaticExcelExportJobDialog Job Reference is null.");

      Job.Template = template;

      // try to save the new job
      if( SaveAutomaticJob(Job) )
        AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticExcelCsvExportUpdated);
      else
      {
        Logger.Error("Can't save the automatic xls/csv export changes!");
        return false;
      }

      
      if (excelExportJobControl.ServiceSettings != null)
      {
        if (SaveAutomaticSettings(excelExportJobControl.ServiceSettings))
          AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ConfigurationChangedAutomaticLogin);
        else
        {
          Logger.Error("Can't save the automatic xls/csv export login changes!");
          return false;
        }
      }
      excelExportJobControl.ServiceSettings = null;

      return true;
    }

    public void Release()
    {
      if (excelExportJobControl != null)
      {
        excelExportJobControl.Release();
      }

    }

    private void AutomaticExcelExportJobDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      // dont validate the ui if cancel button pressed
      if (DialogResult == DialogResult.OK)
      {
        e.Cancel = !excelExportJobControl.IsValid;

        if (e.Cancel)
          return;

        // save the clones properties
        Job = excelExportJobControl.Job;

        IsDirty = excelExportJobControl.IsDirty;
      }
      else if (DialogResult == DialogResult.No)
      {
        e.Cancel = true;
      }
    }

    private void ultraButton1_Click(object sender, EventArgs e)
    {
      OnlineHelp.OpenHelp(this, OnlineHelpKey.AutomaticConfiguration);
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      if (!excelExportJobControl.IsNetworkIdentityValid())
      {
        DialogResult = DialogResult.No;
      }

    }

    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
    [System.CodeDom.Compiler.GeneratedCode( "Visual Studio Designer", "10.0.0.0" )]
    private void InitializeComponent()
		{
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
      Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint51 = new Infragistics.Win.Layout.GridBagConstraint();
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint52 = new Infragistics.Win.Layout.GridBagConstraint();
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint55 = new Infragistics.Win.Layout.GridBagConstraint();
      Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticExcelExportJobDialog));
      Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.spacerLabel = new Infragistics.Win.Misc.UltraLabel();
      this.printJobGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
      this.excelFilePathEditor = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
      this.excelExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticExcelExportJobControl2();
      this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
      this.helpButton = new Infragistics.Win.Misc.UltraButton();
      this.okButton = new Infragistics.Win.Misc.UltraButton();
      this.cancelButton = new Infragistics.Win.Misc.UltraButton();
      this.backgroundPanel = new Infragistics.Win.Misc.UltraPanel();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
      this.ultraGridBagLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.printJobGroupBox)).BeginInit();
      this.printJobGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.excelFilePathEditor)).BeginInit();
      this.excelFilePathEditor.SuspendLayout();
      this.ultraPanel1.ClientArea.SuspendLayout();
      this.ultraPanel1.SuspendLayout();
      this.backgroundPanel.ClientArea.SuspendLayout();
      this.backgroundPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // ultraGridBagLayoutPanel1
      // 
      this.ultraGridBagLayoutPanel1.BackColor = Color.Transparent;
      this.ultraGridBagLayoutPanel1.Controls.Add(this.panel1);
      this.ultraGridBagLayoutPanel1.Controls.Add(this.spacerLabel);
      this.ultraGridBagLayoutPanel1.Controls.Add(this.printJobGroupBox);
      this.ultraGridBagLayoutPanel1.Controls.Add(this.ultraPanel1);
      this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
      this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(601, 317);
      this.ultraGridBagLayoutPanel1.TabIndex = 0;
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
      gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.Top;
      gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Horizontal;
      gridBagConstraint1.Insets.Top = 8;
      gridBagConstraint1.OriginX = 0;
      gridBagConstraint1.OriginY = 1;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.panel1, gridBagConstraint1);
      this.panel1.Location = new System.Drawing.Point(0, 270);
      this.panel1.Name = "panel1";
      this.ultraGridBagLayoutPanel1.SetPreferredSize(this.panel1, new System.Drawing.Size(200, 1));
      this.panel1.Size = new System.Drawing.Size(601, 1);
      this.panel1.TabIndex = 5;
      // 
      // spacerLabel
      // 
      gridBagConstraint2.Anchor = Infragistics.Win.Layout.AnchorType.BottomRight;
      gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Horizontal;
      gridBagConstraint2.OriginX = 0;
      gridBagConstraint2.OriginY = 2;
      gridBagConstraint2.WeightX = 100F;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.spacerLabel, gridBagConstraint2);
      this.spacerLabel.Location = new System.Drawing.Point(0, 271);
      this.spacerLabel.Name = "spacerLabel";
      this.ultraGridBagLayoutPanel1.SetPreferredSize(this.spacerLabel, new System.Drawing.Size(100, 4));
      this.spacerLabel.Size = new System.Drawing.Size(601, 4);
      this.spacerLabel.TabIndex = 3;
      // 
      // printJobGroupBox
      // 
      appearance45.BorderColor = System.Drawing.Color.Red;
      this.printJobGroupBox.Appearance = appearance45;
      this.printJobGroupBox.Controls.Add(this.excelFilePathEditor);
      gridBagConstraint51.Fill = Infragistics.Win.Layout.FillType.Both;
      gridBagConstraint51.Insets.Bottom = 5;
      gridBagConstraint51.Insets.Left = 10;
      gridBagConstraint51.Insets.Right = 10;
      gridBagConstraint51.Insets.Top = 10;
      gridBagConstraint51.OriginX = 0;
      gridBagConstraint51.OriginY = 0;
      gridBagConstraint51.SpanX = 4;
      gridBagConstraint51.WeightX = 100F;
      gridBagConstraint51.WeightY = 100F;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.printJobGroupBox, gridBagConstraint51);
      this.printJobGroupBox.Location = new System.Drawing.Point(10, 10);
      this.printJobGroupBox.Name = "printJobGroupBox";
      this.ultraGridBagLayoutPanel1.SetPreferredSize(this.printJobGroupBox, new System.Drawing.Size(200, 110));
      this.printJobGroupBox.Size = new System.Drawing.Size(581, 247);
      this.printJobGroupBox.TabIndex = 0;
      this.printJobGroupBox.Text = "Excel export job settings";
      // 
      // excelFilePathEditor
      // 
      this.excelFilePathEditor.Controls.Add(this.excelExportJobControl);
      this.excelFilePathEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      this.excelFilePathEditor.Location = new System.Drawing.Point(3, 16);
      this.excelFilePathEditor.Name = "excelFilePathEditor";
      this.excelFilePathEditor.Size = new System.Drawing.Size(575, 228);
      this.excelFilePathEditor.TabIndex = 0;
      // 
      // excelExportJobControl
      // 
      this.excelExportJobControl.AutoScroll = true;
      this.excelExportJobControl.AutoScrollMinSize = new System.Drawing.Size(400, 150);
      this.excelExportJobControl.BackColor = System.Drawing.Color.White;
      this.excelExportJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
      gridBagConstraint52.Anchor = Infragistics.Win.Layout.AnchorType.Bottom;
      gridBagConstraint52.Fill = Infragistics.Win.Layout.FillType.Horizontal;
      gridBagConstraint52.Insets.Bottom = 5;
      gridBagConstraint52.Insets.Left = 5;
      gridBagConstraint52.Insets.Right = 5;
      gridBagConstraint52.Insets.Top = 5;
      gridBagConstraint52.OriginX = 0;
      gridBagConstraint52.OriginY = 0;
      gridBagConstraint52.SpanX = 4;
      gridBagConstraint52.WeightX = 100F;
      this.excelFilePathEditor.SetGridBagConstraint(this.excelExportJobControl, gridBagConstraint52);
      this.excelExportJobControl.IsFileHandlingVisible = true;
      this.excelExportJobControl.IsReloadAllowed = true;
      this.excelExportJobControl.Location = new System.Drawing.Point(0, 0);
      this.excelExportJobControl.Margin = new System.Windows.Forms.Padding(4);
      this.excelExportJobControl.Name = "excelExportJobControl";
      this.excelFilePathEditor.SetPreferredSize(this.excelExportJobControl, new System.Drawing.Size(895, 200));
      this.excelExportJobControl.ServiceSettings = null;
      this.excelExportJobControl.Size = new System.Drawing.Size(575, 228);
      this.excelExportJobControl.TabIndex = 0;
      this.excelExportJobControl.TabStop = false;
      // 
      // ultraPanel1
      // 
      // 
      // ultraPanel1.ClientArea
      // 
      this.ultraPanel1.ClientArea.Controls.Add(this.helpButton);
      this.ultraPanel1.ClientArea.Controls.Add(this.okButton);
      this.ultraPanel1.ClientArea.Controls.Add(this.cancelButton);
      gridBagConstraint55.Fill = Infragistics.Win.Layout.FillType.Both;
      gridBagConstraint55.Insets.Bottom = 8;
      gridBagConstraint55.Insets.Left = 10;
      gridBagConstraint55.Insets.Right = 10;
      gridBagConstraint55.Insets.Top = 8;
      gridBagConstraint55.OriginX = 0;
      gridBagConstraint55.OriginY = 3;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.ultraPanel1, gridBagConstraint55);
      this.ultraPanel1.Location = new System.Drawing.Point(10, 283);
      this.ultraPanel1.Name = "ultraPanel1";
      this.ultraGridBagLayoutPanel1.SetPreferredSize(this.ultraPanel1, new System.Drawing.Size(200, 26));
      this.ultraPanel1.Size = new System.Drawing.Size(581, 26);
      this.ultraPanel1.TabIndex = 4;
      // 
      // helpButton
      // 
      appearance44.Image = ((object)(resources.GetObject("appearance1.Image")));
      this.helpButton.Appearance = appearance44;
      this.helpButton.Dock = System.Windows.Forms.DockStyle.Left;
      this.helpButton.Location = new System.Drawing.Point(0, 0);
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size(75, 26);
      this.helpButton.TabIndex = 2;
      this.helpButton.Text = "Help";
      this.helpButton.Click += new System.EventHandler(this.ultraButton1_Click);
      // 
      // okButton
      // 
      appearance24.Image = ((object)(resources.GetObject("appearance4.Image")));
      this.okButton.Appearance = appearance24;
      this.okButton.AutoSize = true;
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
      this.okButton.Location = new System.Drawing.Point(426, 0);
      this.okButton.MinimumSize = new System.Drawing.Size(70, 0);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(70, 26);
      this.okButton.TabIndex = 1;
      this.okButton.Text = "Ok";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancelButton
      // 
      appearance23.Image = ((object)(resources.GetObject("appearance3.Image")));
      this.cancelButton.Appearance = appearance23;
      this.cancelButton.AutoSize = true;
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
      this.cancelButton.Location = new System.Drawing.Point(496, 0);
      this.cancelButton.MinimumSize = new System.Drawing.Size(85, 0);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(85, 26);
      this.cancelButton.TabIndex = 0;
      this.cancelButton.Text = "Cancel";
      // 
      // backgroundPanel
      // 
      appearance1.BackColor = System.Drawing.Color.White;
      appearance1.BackColor2 = System.Drawing.SystemColors.ControlLight;
      appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      this.backgroundPanel.Appearance = appearance1;
      // 
      // backgroundPanel.ClientArea
      // 
      this.backgroundPanel.ClientArea.Controls.Add(this.ultraGridBagLayoutPanel1);
      this.backgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.backgroundPanel.Location = new System.Drawing.Point(0, 0);
      this.backgroundPanel.Name = "backgroundPanel";
      this.backgroundPanel.Size = new System.Drawing.Size(601, 317);
      this.backgroundPanel.TabIndex = 1;
      // 
      // AutomaticExcelExportJobDialog
      // 
      this.AcceptButton = this.okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(601, 317);
      this.Controls.Add(this.backgroundPanel);
      this.MinimumSize = new System.Drawing.Size(400, 250);
      this.Name = "AutomaticExcelExportJobDialog";
      this.Text = "Configure Automatic Excel Export Job ";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutomaticExcelExportJobDialog_FormClosing);
      ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
      this.ultraGridBagLayoutPanel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.printJobGroupBox)).EndInit();
      this.printJobGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.excelFilePathEditor)).EndInit();
      this.excelFilePathEditor.ResumeLayout(false);
      this.ultraPanel1.ClientArea.ResumeLayout(false);
      this.ultraPanel1.ClientArea.PerformLayout();
      this.ultraPanel1.ResumeLayout(false);
      this.backgroundPanel.ClientArea.ResumeLayout(false);
      this.backgroundPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

    private System.ComponentModel.IContainer components;
    private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
    private Infragistics.Win.Misc.UltraLabel spacerLabel;
    private Infragistics.Win.Misc.UltraButton cancelButton;
    private Infragistics.Win.Misc.UltraButton okButton;
    private Infragistics.Win.Misc.UltraGroupBox printJobGroupBox;
    private Infragistics.Win.Misc.UltraGridBagLayoutPanel excelFilePathEditor;
    private AutomaticExcelExportJobControl2 excelExportJobControl;
    private Infragistics.Win.Misc.UltraPanel ultraPanel1;
    private System.Windows.Forms.Panel panel1;
    private Infragistics.Win.Misc.UltraButton helpButton;
    private Infragistics.Win.Misc.UltraPanel backgroundPanel;
  }
}
