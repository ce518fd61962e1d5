using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Interfaces.Enums;

using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
  [ToolboxItem(false)]
  internal class AutomaticPage : UserControl, IWizardPage
  {
    private readonly ReadFromInterfaceWizardState wizardState;

    private System.ComponentModel.IContainer components;
    private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
    private Infragistics.Win.Misc.UltraGroupBox timeSyncGroupBox;
    private Infragistics.Win.Misc.UltraGroupBox readOutGroupBox;
    private AutomaticReadJobControl readOutJobControl;
    private AutomaticTimeSyncJobControl timeSyncJobControl;

    private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();

    public AutomaticPage()
    {
      InitializeComponent();
      InitializeUI();
    }

    public AutomaticPage(ReadFromInterfaceWizardState wizardState)
    {
      InitializeComponent();

      this.wizardState = wizardState;
      InitializeUI();
    }

    #region IWizardPage Members

    public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

    public IToolBarItemCollection ToolBarItems
    {
      get { return m_toolbarItems; }
    }

    private bool ExistsClosingListener { get; set; }

    public virtual void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
    {

      if (goForward)
      {
        var convertedDeviceType = DeviceTypeConversion.MapDeviceCommunicationType(wizardState.OnlineCommunicationSetting.DeviceCommunicationType);

        timeSyncJobControl.Enabled = IsTimeSyncJobSupported(convertedDeviceType);

        timeSyncJobControl.Initialize(wizardState.DatabaseService,
          new Device(){CommunicationSetting = wizardState.OnlineCommunicationSetting}, convertedDeviceType);
        readOutJobControl.Initialize(wizardState.DatabaseService, wizardState.TopologyService,
          new Device(){CommunicationSetting = wizardState.OnlineCommunicationSetting});

        wizardState.SyncTimeJobSettings = timeSyncJobControl.Job;
        wizardState.ReadOutJobSettings = readOutJobControl.Job;

        if (ParentForm != null && !ExistsClosingListener)
        {
          // beware, that the wizard page might be reused - the parentForm may have changed!
          ExistsClosingListener = true;
          ParentForm.Closing += AutomaticPage_Closing;
        }

        if (wizardState.OnlineCommunicationSetting.DeviceCommunicationType == DeviceCommunicationType.EnmexChangedValuesOn)
        {
          timeSyncJobControl.SetModifyAccess(IsModifyAccessAllowed);
          timeSyncJobControl.SetStartStopAccess(IsStartStopAccessAllowed);

          readOutJobControl.SetModifyAccess(IsModifyAccessAllowed);
          readOutJobControl.SetStartStopAccess(IsStartStopAccessAllowed);
        }
        else
        {
          timeSyncJobControl.SetModifyAccess(IsModifyAccessAllowed && this.IsAccessLicensed(timeSyncJobControl.Job));
          timeSyncJobControl.SetStartStopAccess(IsStartStopAccessAllowed && this.IsAccessLicensed(timeSyncJobControl.Job));

          readOutJobControl.SetModifyAccess(IsModifyAccessAllowed && this.IsAccessLicensed(readOutJobControl.Job));
          readOutJobControl.SetStartStopAccess(IsStartStopAccessAllowed && this.IsAccessLicensed(readOutJobControl.Job));

          if (!IsAccessLicensed(timeSyncJobControl.Job) || !IsAccessLicensed(readOutJobControl.Job))
          {
            this.ShowUnsupportedDialog(false);
          }
        }       
      }

      FirePageStateChanged(true);
    }

    public virtual void Deactivate()
    {
    }

    public virtual string HeaderString
    {
      get { return Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ConfigureAutomatic; }
    }

    public bool IsValid
    {
      get
      {
        wizardState.IsReadOutDirty = readOutJobControl.IsDirty;
        wizardState.IsTimeSyncDirty = timeSyncJobControl.IsDirty;
        return true;
      }
    }

    public UserControl Page
    {
      get { return this; }
    }

    #endregion

    private bool IsModifyAccessAllowed
    {
      get
      {
        return wizardState.AccessControlService.IsAllowed(Jalvirio.Fdm.Common.Interfaces.Enums.PermissionType.AutomaticModifyActions);
      }
    }

    private bool IsStartStopAccessAllowed
    {
      get
      {
        return wizardState.AccessControlService.IsAllowed(Jalvirio.Fdm.Common.Interfaces.Enums.PermissionType.AutomaticStartStopActions);
      }
    }

    private bool IsAccessLicensed(AutomaticJobBase job)
    {
      LicenseType currentLicence = wizardState.AccessControlService.Licensing.CurrentLicense;

      return AutomaticEntityHelper.Instance.IsAccessLicensed(job, currentLicence);
    }

    private void ShowUnsupportedDialog(bool isUnknownType)
    {
      if (isUnknownType)
      {
        AutomaticEntityHelper.Instance.ShowUnknownDeviceTypeDialog(this);
      }
      else
      {
        AutomaticEntityHelper.Instance.ShowNotLicensedDialog(this);
      }
    }

    private bool IsTimeSyncJobSupported(DeviceType deviceType)
    {
      switch (deviceType)
      {
        // device type 5 is Micropilot M. There is currently a (temporarily) restriction to set the 
        // device time - hence the time sync job is disabled for this device
        case DeviceType.Micropilot:
          return false;

        default:
          return true;
      }
    }

    private void FirePageStateChanged(bool allowNext)
    {
      if (PageStateChanged != null)
      {
        PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
      }
    }

    private void InitializeUI()
    {
      readOutGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrReadOutGroupBox;
      timeSyncGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrTimeSyncGroupBox;
    }

    private void AutomaticPage_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      readOutJobControl.Release();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
    private void InitializeComponent()
    {
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
      Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
      this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
      this.timeSyncGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
      this.timeSyncJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTimeSyncJobControl();
      this.readOutGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
      this.readOutJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticReadJobControl();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
      this.ultraGridBagLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.timeSyncGroupBox)).BeginInit();
      this.timeSyncGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.readOutGroupBox)).BeginInit();
      this.readOutGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // ultraGridBagLayoutPanel1
      // 
      this.ultraGridBagLayoutPanel1.Controls.Add(this.timeSyncGroupBox);
      this.ultraGridBagLayoutPanel1.Controls.Add(this.readOutGroupBox);
      this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
      this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(675, 411);
      this.ultraGridBagLayoutPanel1.TabIndex = 0;
      // 
      // timeSyncGroupBox
      // 
      this.timeSyncGroupBox.Controls.Add(this.timeSyncJobControl);
      gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
      gridBagConstraint1.Insets.Left = 12;
      gridBagConstraint1.Insets.Right = 12;
      gridBagConstraint1.Insets.Top = 13;
      gridBagConstraint1.OriginX = 0;
      gridBagConstraint1.OriginY = 1;
      gridBagConstraint1.WeightX = 100F;
      gridBagConstraint1.WeightY = 100F;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.timeSyncGroupBox, gridBagConstraint1);
      this.timeSyncGroupBox.Location = new System.Drawing.Point(12, 186);
      this.timeSyncGroupBox.MaximumSize = new System.Drawing.Size(0, 180);
      this.timeSyncGroupBox.MinimumSize = new System.Drawing.Size(625, 180);
      this.timeSyncGroupBox.Name = "timeSyncGroupBox";
      this.ultraGridBagLayoutPanel1.SetPreferredSize(this.timeSyncGroupBox, new System.Drawing.Size(651, 180));
      this.timeSyncGroupBox.Size = new System.Drawing.Size(651, 180);
      this.timeSyncGroupBox.TabIndex = 1;
      this.timeSyncGroupBox.Text = "Time synchronize";
      // 
      // timeSyncJobControl
      // 
      this.timeSyncJobControl.AutoScroll = true;
      this.timeSyncJobControl.Location = new System.Drawing.Point(6, 19);
      this.timeSyncJobControl.Name = "timeSyncJobControl";
      this.timeSyncJobControl.Size = new System.Drawing.Size(620, 155);
      this.timeSyncJobControl.TabIndex = 0;
      // 
      // readOutGroupBox
      // 
      this.readOutGroupBox.Controls.Add(this.readOutJobControl);
      gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Horizontal;
      gridBagConstraint2.Insets.Left = 12;
      gridBagConstraint2.Insets.Right = 12;
      gridBagConstraint2.Insets.Top = 13;
      gridBagConstraint2.OriginX = 0;
      gridBagConstraint2.OriginY = 0;
      gridBagConstraint2.WeightX = 100F;
      this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.readOutGroupBox, gridBagConstraint2);
      this.readOutGroupBox.Location = new System.Drawing.Point(12, 13);
      this.readOutGroupBox.MaximumSize = new System.Drawing.Size(0, 160);
      this.readOutGroupBox.MinimumSize = new System.Drawing.Size(625, 160);
      this.readOutGroupBox.Name = "readOutGroupBox";
      this.ultraGridBagLayoutPanel1.SetPreferredSize(this.readOutGroupBox, new System.Drawing.Size(651, 160));
      this.readOutGroupBox.Size = new System.Drawing.Size(651, 160);
      this.readOutGroupBox.TabIndex = 0;
      this.readOutGroupBox.Text = "Read out";
      // 
      // readOutJobControl
      // 
      this.readOutJobControl.AutoScroll = true;
      this.readOutJobControl.AutoScrollMinSize = new System.Drawing.Size(620, 110);
      this.readOutJobControl.Location = new System.Drawing.Point(6, 19);
      this.readOutJobControl.Name = "readOutJobControl";
      this.readOutJobControl.Size = new System.Drawing.Size(620, 135);
      this.readOutJobControl.TabIndex = 0;
      // 
      // AutomaticPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(670, 405);
      this.AutoSize = true;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.ultraGridBagLayoutPanel1);
      this.Name = "AutomaticPage";
      this.Size = new System.Drawing.Size(675, 411);
      ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
      this.ultraGridBagLayoutPanel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.timeSyncGroupBox)).EndInit();
      this.timeSyncGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.readOutGroupBox)).EndInit();
      this.readOutGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
