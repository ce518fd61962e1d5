using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using VisuResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  /// <summary>
  /// this user control enables to select channels for a group of loggtags
  /// the selections are in the context of the "SelectChannelsPage" of a wizard -> the IWizardPage implementation part
  /// </summary>
  [ToolboxItem(false)]
  public class SelectChannelsPage : UserControl, IWizardPage
  {
    private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();
    private readonly VisuWizardState m_visuWizardState;

    /// <summary>
    /// Ctor
    /// </summary>
    public SelectChannelsPage(VisuWizardState visuWizardState)
    {
      InitializeComponent();
      m_visuWizardState = visuWizardState;
    }

    #region IWizardPage Members

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is activated (invisible -> visible)
    /// </summary>
    public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
    {
      if (forward)
      {
        // we are activated in forward direction
        m_selectBatchSettingsAndChannels.Init(m_visuWizardState.SelectedConfigurations, m_visuWizardState.DatabaseService);
      }
      else
      {
        // clear selection, because the user can select a different batch (same selected device) and go forward again
        ClearSelectedTimeSlots();
        ClearSelectedBatches();
        m_visuWizardState.TemplateNotSavedYet = true;
      }

      // register the handler after clearing the stuff, not before...
      m_selectBatchSettingsAndChannels.PageStateChanged += PageStateChanged;

      // visit the checks... 
      m_selectBatchSettingsAndChannels.FirePageStateChanged();
    }

    /// <summary>
    /// Is used by the IWizardPageCollection
    /// Is always called when this page is deactivated (visible -> invisible)
    /// </summary>
    public void Deactivate()
    {
      m_selectBatchSettingsAndChannels.SaveSelectedChildren();

      // dereg the handler to avoid memory leaks...
      m_selectBatchSettingsAndChannels.PageStateChanged -= PageStateChanged;
    }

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
        return VisuResources.Str_SelectChannels;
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
        bool result = false;
        m_selectBatchSettingsAndChannels.SaveSelectedChildren();
        m_visuWizardState.SelectedReportType = m_selectBatchSettingsAndChannels.SelectedReportType;
        foreach (ConfigurationSelection deviceSel in m_visuWizardState.SelectedConfigurations)
        {
          deviceSel.IsReport = (m_selectBatchSettingsAndChannels.SelectedReportType == Jalvirio.Fdm.Common.Interfaces.Enums.AnalysisType.Instantaneous ? false : true);
          // the time slots
          if (deviceSel.IsConfigurationSelected.HasValue)
          {
            if (deviceSel.IsConfigurationSelected.Value)
            {
              result = true;
              continue;
            }            
          }
          // the channels...
          foreach (ChildSelection chanSel in deviceSel.SelectedChildren)
          {
            if (chanSel.DeviceType == (DisplayDeviceTypes.AnalogChannel) || chanSel.DeviceType == (DisplayDeviceTypes.DigitalChannel))
            {
              result = true;
              break;
            }
          }
        }
        return result;
      }
    }

    #endregion

    /// <summary>
    /// Event (IWizardPageCollection) signalizes the parent page control that the page has changed
    /// with if next and or revert this class is holding the subscription of the event
    /// </summary>
    public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

    /// <summary>
    /// clear not validated time slots...
    /// </summary>
    private void ClearSelectedTimeSlots()
    {
      m_visuWizardState.TimeSlots.Clear();
    }

    /// <summary>
    /// clear all not validated batch ids
    /// </summary>
    private void ClearSelectedBatches()
    {
      foreach (ConfigurationSelection deviceSel in m_visuWizardState.SelectedConfigurations)
      {
        deviceSel.SelectedBatches.Clear();
      }
    } 

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;
    private SelectBatchSettingsAndChannels m_selectBatchSettingsAndChannels;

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
      this.m_selectBatchSettingsAndChannels = new SelectBatchSettingsAndChannels();
      this.SuspendLayout();
      // 
      // m_selectBatchSettingsAndChannels
      // 
      this.m_selectBatchSettingsAndChannels.AutoScroll = true;
      this.m_selectBatchSettingsAndChannels.AutoScrollMinSize = new System.Drawing.Size(620, 370);
      this.m_selectBatchSettingsAndChannels.BackColor = System.Drawing.SystemColors.Window;
      this.m_selectBatchSettingsAndChannels.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_selectBatchSettingsAndChannels.Location = new System.Drawing.Point(0, 0);
      this.m_selectBatchSettingsAndChannels.Name = "m_selectBatchSettingsAndChannels";
      this.m_selectBatchSettingsAndChannels.Size = new System.Drawing.Size(150, 150);
      this.m_selectBatchSettingsAndChannels.TabIndex = 0;
      // 
      // SelectChannelsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_selectBatchSettingsAndChannels);
      this.Name = "SelectChannelsPage";
      this.ResumeLayout(false);
    }

    #endregion
  }
}
