/*
 * Lets the user pick either saved configurations or live devices in a plant view tree and, when
 * the wizard reads IsValid, writes that choice into the shared VisuWizardState. The Saved Data
 * radio button switches VisuType and rebuilds the selector for configuration nodes or device
 * nodes, re-attaching its NodeSelectionChanged handler each time. Selection changes in the
 * selector are passed on as PageStateChanged with the same AllowNext flag. IsValid reuses any
 * earlier ConfigurationSelection with the same database id, so that object and whatever it already
 * holds stay in the wizard state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using VisuResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  /// <summary>
  /// this page selects the loggers and configurations
  /// only logger configuration can be selected...
  /// </summary>
  /// <remarks>
  /// it implements the IWizardSelectDevicesPage hence it is designed 
  /// to interact with the cmn wizard control
  /// </remarks>
  [ToolboxItem(false)]
  public class SelectConfigurationsPage : UserControl, IWizardPage
  {
    private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();
    private readonly VisuWizardState _visuWizardState;

    /// <summary>
    /// Ctor
    /// </summary>
    public SelectConfigurationsPage(VisuWizardState visuWizardState)
    {
      _visuWizardState = visuWizardState;
      InitializeComponent();
      this.DisplayGroup.Text = VisuResources.SelectConfigurationsPageDisplay;
      this.rb_CurrentData.Text = VisuResources.SelectConfigurationsPageCurrentData;
      this.rb_SavedData.Text = VisuResources.SelectConfigurationsPageSavedData;

      LicenseType currentLicense = _visuWizardState.AccessControlService.Licensing.CurrentLicense;
      // Only EXPERT and VISUKIT licenses see the saved/current choice; under any other license the
      // panel is hidden and the page stays in the designer default, Saved Data with configuration
      // nodes.
      if (currentLicense != LicenseType.EXPERT && currentLicense != LicenseType.VISUKIT)
      {
        DisplayPanel.Visible = false;
      }

      // Configuration mode matches rb_SavedData being checked by default in InitializeComponent.
      m_PlantViewSelector.Initialize(
        new PlantViewSelectorInfo(PlantNodeType.Configuration, DataManagementResources.Str_GroupBoxSelectedDevices));
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
    {
      // Services are bound and the handler attached only when arriving forward; coming back keeps
      // the existing tree and its selection.
      if (forward)
      {
        m_PlantViewSelector.Init(
          _visuWizardState.TopologyService, _visuWizardState.DatabaseService,
          _visuWizardState.AccessControlService, _visuWizardState.AuditTrailService,
          _visuWizardState.OptionService, _visuWizardState.DeviceAccessService);
        m_PlantViewSelector.NodeSelectionChanged += OnPageStateChanged;
      }

      // Runs after the subscription above, so any state the selector reports reaches
      // OnPageStateChanged.
      m_PlantViewSelector.ChangePageState();
      m_PlantViewSelector.Size = Size;
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is deactivated (visible -> invisible)
    /// </summary>
    public void Deactivate()
    {
    }

    #region IWizardPage Members

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public IToolBarItemCollection ToolBarItems
    {
      get
      {
        return _toolbarItems;
      }
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public string HeaderString
    {
      get
      {
        return VisuResources.Str_SelectDevices;
      }
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public UserControl Page
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// This gets called if all pages of the collection signalized ok -> why ever
    /// at least one channel for a logger or a configuration setting has to be selected
    /// </summary>
    public bool IsValid
    {
      get
      {
        // Copy of the previous selection taken before the list is cleared, so matching entries can
        // still be found below.
        List<ConfigurationSelection> existingSelection = new List<ConfigurationSelection>(
          _visuWizardState.SelectedConfigurations);

        // Saved data fills SelectedConfigurations; current data only refills SelectedDevices and
        // leaves SelectedConfigurations as it was.
        if (_visuWizardState.VisuType == VisuType.SavedData)
        {
          _visuWizardState.SelectedConfigurations.Clear();
          foreach (ISelectedNodeBinding selection in m_PlantViewSelector.SelectedNodes)
          {
            // Casts each node to SelectedNodeBinding; any other ISelectedNodeBinding
            // implementation throws InvalidCastException here.
            SelectedNodeBinding selectedNodeBinding = (SelectedNodeBinding)selection;
            ConfigurationSelection selectedConfiguration;
            {
              SelectedNodeBinding selectedNode = selectedNodeBinding;
              //find if the node has already been selected
              selectedConfiguration = existingSelection.Find(
                delegate(ConfigurationSelection s)
                {
                  // Matches by Configuration.DatabaseId: if configuration 7 was selected before
                  // and still is, the same object is added back with its existing selections,
                  // while configurations no longer selected drop out.
                  return s.Configuration.DatabaseId
                    == selectedNode.Configuration.DatabaseId;
                });
            }

            if (selectedConfiguration == null)
            {
              // A newly selected configuration starts with AnalysisType.None.
              selectedConfiguration = new ConfigurationSelection(
                selectedNodeBinding.Name, selectedNodeBinding.DeviceType,
                selectedNodeBinding.Configuration, selectedNodeBinding.Device,
                AnalysisType.None, _visuWizardState.DatabaseService);
            }

            _visuWizardState.SelectedConfigurations.Add(
              selectedConfiguration);
          }
        }
        else
        {
          _visuWizardState.SelectedDevices.Clear();
          foreach (ISelectedNodeBinding selection in m_PlantViewSelector.SelectedNodes)
          {
            SelectedNodeBinding selectedNodeBinding = (SelectedNodeBinding)selection;
            _visuWizardState.SelectedDevices.Add(selectedNodeBinding.Node);
          }
        }

        // Taken from the selector's checksum flag in both modes; the designer sets that flag to
        // true initially.
        _visuWizardState.DataIntegrityConfigurations = m_PlantViewSelector.IsChecksumValid
             ? VisualizationDataIntegrityType.ValidityOk
             : VisualizationDataIntegrityType.ValidityFailed;

        // Never blocks the wizard; whether the user may continue is signalled through
        // PageStateChanged instead.
        return true;
      }
    }

    #endregion

    /// <summary>
    /// Event (IWizardPageCollection) signalizes the parent page control that the page has changed
    /// with if next and or revert this class is holding the subscription of the event
    /// </summary>
    public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

    /// <summary>
    /// method which fires the PageStateChanged event
    /// </summary>
    private void FirePageStateChanged(bool allowNext)
    {
      // With no subscribers nothing is raised.
      if (PageStateChanged != null)
      {
        PageStateChanged(this,
          new PageStateChangedEventArgs(allowNext));
      }
    }

    private void OnPageStateChanged(object sender, PageStateChangedEventArgs e)
    {
      // Passes the selector's AllowNext on unchanged.
      FirePageStateChanged(e.AllowNext);
    }

    /// <summary>
    /// Attached only to rb_SavedData, so it runs both when that button becomes checked and when it
    /// becomes unchecked; unchecked means Current Data was chosen.
    /// </summary>
    private void OnSavedDataRadioCheckedChanged(object sender, EventArgs e)
    {
      RadioButton radioButton = sender as RadioButton;
      if (radioButton == null)
        return;

      // Disables Next while the selector is rebuilt, until it reports a new state.
      FirePageStateChanged(false);

      // Detached before rebuilding so that, after the re-attach at the end, the handler is
      // subscribed once.
      m_PlantViewSelector.NodeSelectionChanged -= OnPageStateChanged;

      if (radioButton.Checked)
      {
        _visuWizardState.VisuType = VisuType.SavedData;

        m_PlantViewSelector.Initialize(new PlantViewSelectorInfo(PlantNodeType.Configuration,
        DataManagementResources.Str_GroupBoxSelectedDevices));
      }
      else
      {
        _visuWizardState.VisuType = VisuType.CurrentData;

        // Device mode shows serial numbers, hides time ranges and turns on live view support.
        m_PlantViewSelector.Initialize(new PlantViewSelectorInfo(PlantNodeType.Device,
          DataManagementResources.Str_GroupBoxSelectedDevices)
        {
          ShowSerialNumber = true,
          ShowTimeRanges = false,
          SupportLiveView = true
        });
      }
      // Initialize is followed by Init with the services, as in Activate, before selection events
      // are listened to again.
      m_PlantViewSelector.Init(
          _visuWizardState.TopologyService, _visuWizardState.DatabaseService,
          _visuWizardState.AccessControlService, _visuWizardState.AuditTrailService,
          _visuWizardState.OptionService, _visuWizardState.DeviceAccessService);
      m_PlantViewSelector.NodeSelectionChanged += OnPageStateChanged;
    }

    #region Component Designer generated code

    private PlantViewSelector m_PlantViewSelector;
    /// <summary>
    /// DisplayPanel holds DisplayGroup with both radio buttons and is docked above the selector.
    /// </summary>
    private System.Windows.Forms.GroupBox DisplayGroup;
    private System.Windows.Forms.RadioButton rb_CurrentData;
    private System.Windows.Forms.RadioButton rb_SavedData;
    private System.Windows.Forms.Panel DisplayPanel;

    private void InitializeComponent()
    {
      this.m_PlantViewSelector = new PlantViewSelector();
      this.DisplayGroup = new System.Windows.Forms.GroupBox();
      this.rb_CurrentData = new System.Windows.Forms.RadioButton();
      this.rb_SavedData = new System.Windows.Forms.RadioButton();
      this.DisplayPanel = new System.Windows.Forms.Panel();
      this.DisplayGroup.SuspendLayout();
      this.DisplayPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_PlantViewSelector
      // 
      this.m_PlantViewSelector.AutoScroll = true;
      this.m_PlantViewSelector.AutoScrollMinSize = new System.Drawing.Size(600, 300);
      this.m_PlantViewSelector.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_PlantViewSelector.IsChecksumValid = true;
      this.m_PlantViewSelector.Location = new System.Drawing.Point(0, 55);
      this.m_PlantViewSelector.Margin = new System.Windows.Forms.Padding(3, 40, 3, 3);
      this.m_PlantViewSelector.Name = "m_PlantViewSelector";
      this.m_PlantViewSelector.Size = new System.Drawing.Size(650, 300);
      this.m_PlantViewSelector.TabIndex = 2;
      // 
      // DisplayGroup
      // 
      this.DisplayGroup.Controls.Add(this.rb_CurrentData);
      this.DisplayGroup.Controls.Add(this.rb_SavedData);
      this.DisplayGroup.Dock = System.Windows.Forms.DockStyle.Fill;
      this.DisplayGroup.Location = new System.Drawing.Point(5, 3);
      this.DisplayGroup.Name = "DisplayGroup";
      this.DisplayGroup.Size = new System.Drawing.Size(642, 49);
      this.DisplayGroup.TabIndex = 1;
      this.DisplayGroup.TabStop = false;
      this.DisplayGroup.Text = "Display";
      // 
      // rb_CurrentData
      // 
      this.rb_CurrentData.AutoSize = true;
      this.rb_CurrentData.Location = new System.Drawing.Point(149, 20);
      this.rb_CurrentData.Name = "rb_CurrentData";
      this.rb_CurrentData.Size = new System.Drawing.Size(85, 17);
      this.rb_CurrentData.TabIndex = 1;
      this.rb_CurrentData.Text = "Current Data";
      this.rb_CurrentData.UseVisualStyleBackColor = true;
      // 
      // rb_SavedData
      // 
      this.rb_SavedData.AutoSize = true;
      this.rb_SavedData.Checked = true;
      this.rb_SavedData.Location = new System.Drawing.Point(7, 20);
      this.rb_SavedData.Name = "rb_SavedData";
      this.rb_SavedData.Size = new System.Drawing.Size(82, 17);
      this.rb_SavedData.TabIndex = 0;
      this.rb_SavedData.TabStop = true;
      this.rb_SavedData.Text = "Saved Data";
      this.rb_SavedData.UseVisualStyleBackColor = true;
      this.rb_SavedData.CheckedChanged += new System.EventHandler(this.OnSavedDataRadioCheckedChanged);
      // 
      // DisplayPanel
      // 
      this.DisplayPanel.Controls.Add(this.DisplayGroup);
      this.DisplayPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.DisplayPanel.Location = new System.Drawing.Point(0, 0);
      this.DisplayPanel.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
      this.DisplayPanel.Name = "DisplayPanel";
      this.DisplayPanel.Padding = new System.Windows.Forms.Padding(5, 3, 3, 3);
      this.DisplayPanel.Size = new System.Drawing.Size(650, 55);
      this.DisplayPanel.TabIndex = 2;
      // 
      // SelectConfigurationsPage
      // 
      this.AccessibleName = "";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(500, 350);
      this.Controls.Add(this.m_PlantViewSelector);
      this.Controls.Add(this.DisplayPanel);
      this.Name = "SelectConfigurationsPage";
      this.Size = new System.Drawing.Size(650, 355);
      this.DisplayGroup.ResumeLayout(false);
      this.DisplayGroup.PerformLayout();
      this.DisplayPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
