using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using VisuResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  /// <summary>
  /// this user control enables to select more than one session id.
  /// Therefore a dataintegritytype is possible
  /// this type is used to get a hint if data will match when we put it in a diagram
  /// the dataintegritytype is supposed to be pulled from the IWizardSelectBatchesPage properties
  /// </summary>
  /// <remarks>
  /// this class implements the IWizardSelectBatchesPage and is designed to interact with the cmn wizard
  /// </remarks>
  [ToolboxItem(false)]
  public class SelectBatchesPage : UserControl, IWizardPage
  {
    private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();
    private readonly VisuWizardState m_visuWizardState;

    /// <summary>
    /// default ctor
    /// </summary>
    public SelectBatchesPage(VisuWizardState visuWizardState)
    {
      m_visuWizardState = visuWizardState;
      InitializeComponent();
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
    {
      m_selectBatches.PageStateChanged += PageStateChanged;
      m_selectBatches.Activate(m_visuWizardState.DatabaseService, m_visuWizardState.SelectedConfigurations, forward);
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is deactivated (visible -> invisible)
    /// </summary>
    public void Deactivate()
    {
      m_selectBatches.PageStateChanged -= PageStateChanged;
      m_selectBatches.Deactivate();
    }

    /// <summary>
    /// Event (IWizardPageCollection) signalizes the parent page control that the page has changed
    /// with if next and or revert this class is holding the subscription of the event
    /// </summary>
    public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public IToolBarItemCollection ToolBarItems
    {
      get
      {
        return m_toolBarItems;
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
        return VisuResources.Str_SelectBatches;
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
        // always true... 

        // clear all first
        foreach (ConfigurationSelection deviceSel in m_visuWizardState.SelectedConfigurations)
        {
          deviceSel.SelectedBatches.Clear();
        }

        // fill in for each "found" device...
        foreach (ConfigurationSelection deviceSel in m_visuWizardState.SelectedConfigurations)
        {
          foreach (Jalvirio.Fdm.Common.SharedUserInterfaces.Batch.BatchBinding batchBinding in m_selectBatches.SelectedBatches)
          {
            // In Visualization the deviceSel.ParentDevice is either an DAU or an logger, but never an ChannelTest.
            // This is because, the wizard only allows to select from recorded data, which leads to a selection 
            // of batches of DAUs and loggers.
            // So we compare the ParentDevice and Object at this point.
            if (batchBinding.ParentDevice.Equals(deviceSel.ParentDevice))
            {
              SelectedBatch selBatch = new SelectedBatch(batchBinding.Batch, batchBinding.BatchSetting);
              deviceSel.SelectedBatches.Add(selBatch);
            }
          }
        }
        m_visuWizardState.DataIntegrityBatches = m_selectBatches.DataIntegrity;
        m_visuWizardState.BatchBindingDataManager = m_selectBatches.BatchBindingDataManager;
        m_visuWizardState.InitializeDataManager();
        return true;
      }
    }

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;
    private SelectBatches m_selectBatches;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.m_selectBatches = new SelectBatches();
      this.SuspendLayout();
      // 
      // m_selectBatches
      // 
      this.m_selectBatches.AutoScroll = true;
      this.m_selectBatches.AutoScrollMinSize = new System.Drawing.Size(750, 400);
      this.m_selectBatches.BackColor = System.Drawing.SystemColors.Window;
      this.m_selectBatches.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_selectBatches.Location = new System.Drawing.Point(0, 0);
      this.m_selectBatches.Name = "m_selectBatches";
      this.m_selectBatches.Size = new System.Drawing.Size(150, 150);
      this.m_selectBatches.TabIndex = 0;
      // 
      // SelectBatchesPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Controls.Add(this.m_selectBatches);
      this.Name = "SelectBatchesPage";
      this.ResumeLayout(false);
    }

    #endregion
  }
}
