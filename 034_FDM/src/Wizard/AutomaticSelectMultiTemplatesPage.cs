using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Shared.Logging;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
  /// <summary>
  /// Wizard page to select the templates for a multi template PDF export job.
  /// </summary>
  [ToolboxItem(false)]
  public class AutomaticSelectMultiTemplatesPage : UserControl, IWizardPage
  {
    #region Fields
    private readonly EventLogger _logger = EventLogger.Instance;
    private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticSelectMultiTemplatesPage"/> class.
    /// </summary>
    public AutomaticSelectMultiTemplatesPage(AutomaticWizardState state)
    {
      InitializeComponent();

      _jobLabel.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrSelectAction;

      this.WizardState = state;

      _templateSelection.Initialize(state.DatabaseService, state.TemplateService, state.AccessControlService);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the wizard state.
    /// </summary>
    /// <value>The wizard state.</value>
    public AutomaticWizardState WizardState { get; private set; }

    #endregion

    #region IWizardPage Members

    /// <summary>
    /// Occurs when the state of the wizard page changes.
    /// </summary>
    public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

    /// <summary>
    /// Gets the tool bar items shown in the tool bar of the wizard for this page.
    /// </summary>
    public IToolBarItemCollection ToolBarItems
    {
      get
      {
        return _toolbarItems;
      }
    }

    /// <summary>
    /// Activates the page.
    /// </summary>
    /// <param name="defaultButtons">The default buttons.</param>
    /// <param name="forward">if set to <c>true</c> [forward].</param>
    public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
    {
      if (forward)
      {
        InitMultiTemplateJobs();
      }

      FirePageStateChanged(IsValid);
    }

    /// <summary>
    /// Deactivates the page.
    /// </summary>
    public void Deactivate()
    {
    }

    /// <summary>
    /// Gets the header string.
    /// </summary>
    /// <value>The header string.</value>
    public string HeaderString
    {
      get
      {
        return string.Format(Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrStepOf, 2, 3, Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomaticSelectMultiTemplatesPageHeaderText);
      }
    }

    /// <summary>
    /// Gets the page control.
    /// </summary>
    /// <value>The page control.</value>
    public UserControl Page
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="IWizardPage"/> is valid.
    /// </summary>
    /// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
    public bool IsValid
    {
      get
      {
        WizardState.TemplateIds.Clear();

        foreach (var templateNode in _templateSelection.SelectedTemplateNodes)
        {
          WizardState.TemplateIds.Add(templateNode.VisualizationTemplateRef);
        }

        WizardState.MultiTemplateJobInfo = _jobSelection.SelectedItem.DataValue as MultiTemplateJobInfo;

        return WizardState.TemplateIds.Count > 0;
      }
    }
    #endregion

    #region Private Event Handlers

    /// <summary>
    /// Is called on change of selected templates.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void TemplateSelectionOnSelectedTemplatesChanged(object sender, EventArgs e)
    {
      FirePageStateChanged(IsValid);
    }

    /// <summary>
    /// Selects the templates of the chosen multi template job.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void JobSelectionOnValueChanged(object sender, EventArgs e)
    {
      var jobInfo = _jobSelection.SelectedItem.DataValue as MultiTemplateJobInfo;

      if (jobInfo == null)
      {
        _templateSelection.SelectedTemplateNodes = new List<ITemplateNode>();
      }
      else
      {
        _templateSelection.SelectedTemplateNodes = jobInfo.SelectedNodes;
      }

      FirePageStateChanged(IsValid);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Inits the multi template jobs combo editor.
    /// </summary>
    private void InitMultiTemplateJobs()
    {
      _jobSelection.Items.Clear();

      _jobSelection.Items.Add(null, Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrNewMultiTemplatePdfExportJob);

      foreach (var jobInfo in LoadJobInfo())
      {
        _jobSelection.Items.Add(jobInfo, jobInfo.DisplayName);
      }

      _jobSelection.SelectedIndex = 0;
    }


    /// <summary>
    /// Raises the page state changed event.
    /// </summary>
    /// <param name="allowNext">if set to <c>true</c> than the next button is enabled.</param>
    private void FirePageStateChanged(bool allowNext)
    {
      var handler = PageStateChanged;

      if (handler != null)
      {
        handler(this, new PageStateChangedEventArgs(allowNext));
      }
    }

    /// <summary>
    /// Loads the job info.
    /// </summary>
    private IEnumerable<MultiTemplateJobInfo> LoadJobInfo()
    {
      var jobInfos = new List<MultiTemplateJobInfo>();

      try
      {
        var automaticJobs = WizardState.DatabaseService.AutomaticDatabaseLayer.GetAutomaticJobs<AutomaticMultiTemplatePdfExportJob>();

        foreach (var exportJob in automaticJobs)
        {
          var jobInfo = GetJobInfo(exportJob);

          if (jobInfo != null)
          {
            jobInfos.Add(jobInfo);
          }
        }
      }
      catch (Exception ex)
      {
        _logger.Error(ex);
      }

      return jobInfos;
    }

    /// <summary>
    /// Gets the job info for a multi template job.
    /// </summary>
    /// <param name="exportJob">The export job.</param>
    /// <returns>JobInfo.</returns>
    private MultiTemplateJobInfo GetJobInfo(AutomaticMultiTemplatePdfExportJob exportJob)
    {
      try
      {
        var multiTemplates = WizardState.DatabaseService.AutomaticDatabaseLayer.GetMultiTemplates(exportJob.Id);
        var nodesOfJob = multiTemplates.Select(GetNode).Where(node => node != null).ToList();
        var nodeNames = nodesOfJob.Select(node => node.Name);
        var treeNodeText = string.Join(", ", nodeNames.ToArray());
        var customDisplayName = string.Format(CultureInfo.InvariantCulture, "{0} - ({1})", treeNodeText, Path.Combine(exportJob.FilePath, exportJob.FileName));

        var jobInfo = new MultiTemplateJobInfo(exportJob, nodesOfJob, customDisplayName);

        return jobInfo;
      }
      catch (Exception ex)
      {
        _logger.Error(ex, "Cannot create job info from multi template export job.");
      }

      return null;
    }

    /// <summary>
    /// Gets the node for a multi template element.
    /// </summary>
    /// <param name="multiTemplate">The multi template element.</param>
    /// <returns>node.</returns>
    private ITemplateNode GetNode(IAutomaticMultiTemplate multiTemplate)
    {
      return _templateSelection.AllTemplateNodes.FirstOrDefault(n => n.VisualizationTemplateRef == multiTemplate.Template.Id);
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._templateSelection = new Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateSelection();
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._jobLabel = new Infragistics.Win.Misc.UltraLabel();
      this._jobSelection = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this._tableLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._jobSelection)).BeginInit();
      this.SuspendLayout();
      // 
      // _templateSelection
      // 
      this._templateSelection.BackColor = System.Drawing.Color.White;
      this._tableLayoutPanel.SetColumnSpan(this._templateSelection, 2);
      this._templateSelection.Dock = System.Windows.Forms.DockStyle.Fill;
      this._templateSelection.Location = new System.Drawing.Point(8, 35);
      this._templateSelection.Name = "_templateSelection";
      this._templateSelection.Size = new System.Drawing.Size(584, 357);
      this._templateSelection.TabIndex = 0;
      this._templateSelection.SelectedTemplateNodesChanged += new System.EventHandler<System.EventArgs>(this.TemplateSelectionOnSelectedTemplatesChanged);
      // 
      // _tableLayoutPanel
      // 
      this._tableLayoutPanel.ColumnCount = 2;
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.Controls.Add(this._templateSelection, 0, 1);
      this._tableLayoutPanel.Controls.Add(this._jobLabel, 0, 0);
      this._tableLayoutPanel.Controls.Add(this._jobSelection, 1, 0);
      this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(5);
      this._tableLayoutPanel.RowCount = 2;
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.Size = new System.Drawing.Size(600, 400);
      this._tableLayoutPanel.TabIndex = 1;
      // 
      // _jobLabel
      // 
      this._jobLabel.AutoSize = true;
      this._jobLabel.Location = new System.Drawing.Point(8, 11);
      this._jobLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
      this._jobLabel.Name = "_jobLabel";
      this._jobLabel.Size = new System.Drawing.Size(60, 14);
      this._jobLabel.TabIndex = 1;
      this._jobLabel.Text = "ultraLabel1";
      // 
      // _jobSelection
      // 
      this._jobSelection.Dock = System.Windows.Forms.DockStyle.Top;
      this._jobSelection.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
      this._jobSelection.Location = new System.Drawing.Point(74, 8);
      this._jobSelection.Name = "_jobSelection";
      this._jobSelection.Size = new System.Drawing.Size(518, 21);
      this._jobSelection.TabIndex = 2;
      this._jobSelection.ValueChanged += new System.EventHandler(this.JobSelectionOnValueChanged);
      // 
      // AutomaticSelectMultiTemplatesPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this._tableLayoutPanel);
      this.Name = "AutomaticSelectMultiTemplatesPage";
      this.Size = new System.Drawing.Size(600, 400);
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._jobSelection)).EndInit();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    private System.ComponentModel.IContainer components = null;
    private Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateSelection _templateSelection;
    private TableLayoutPanel _tableLayoutPanel;
    private UltraLabel _jobLabel;
    private UltraComboEditor _jobSelection;
  }
}
