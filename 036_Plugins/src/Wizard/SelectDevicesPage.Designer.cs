namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Globalization;
   using System.Windows.Forms;

   using Jalvirio.Fdm.Common.BusinessEntities.Templates;
   using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
   using Jalvirio.Fdm.Common.Interfaces.Enums;
   using Jalvirio.Fdm.Common.Interfaces.Wizard;
   using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
   using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;

   /// <summary>
   /// The Wizard Page to select the devices.
   /// </summary>
   /// <remarks>
   /// Implements the IWizardPage interface. For more infos look at the documentation of this interface.
   /// </remarks>
   public class SelectDevicesPage : UserControl, IWizardPage
   {
      #region Fields (3)

      /// <summary>
      /// The Toolbar in the bottom of the Wizard Window. Since this page does not need any 
      /// buttons, this property holds an empty collection.
      /// </summary>
      private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();

      /// <summary>
      /// Wizard.
      /// </summary>
      private readonly ExportWizardState _wizardState;

      /// <summary>
      /// The plant view selector.
      /// </summary>
      private PlantViewSelector m_PlantViewSelector;

      #endregion Fields

      #region Constructors (1)

      /// <summary>
      /// Constructor of the SelectDevicesPage class.
      /// </summary>
      /// <param name="wizardState">
      /// The Wizard that runs the page.
      /// </param>
      public SelectDevicesPage(ExportWizardState wizardState)
      {
         this._wizardState = wizardState;

         this.InitializeComponent();
         PlantViewSelectorInfo plantViewSelectorInfo = new PlantViewSelectorInfo(PlantNodeType.Device, Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_GroupBoxSelectedDevices);
         this.m_PlantViewSelector.Initialize(plantViewSelectorInfo);

         this.m_PlantViewSelector.Init(this._wizardState.TopologyService, this._wizardState.DatabaseService, this._wizardState.AccessControlService, this._wizardState.AuditTrailService, this._wizardState.OptionService, this._wizardState.DeviceAccessService);
         this.m_PlantViewSelector.NodeSelectionChanged += this.OnNodeSelectionChanged;
      }

      #endregion Constructors

      #region Events

      /// <summary>
      /// Event is raised when the node selection has changed.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.PageStateChangedEventArgs"/>
      /// instance containing the event data.</param>
      private void OnNodeSelectionChanged(object sender, PageStateChangedEventArgs e)
      {
         if (this.PageStateChanged != null)
         {
            this.PageStateChanged(this, e);
         }
      }

      #endregion Events

      #region Delegates and Events

      /// <summary>
      /// Event that guides the Wizard to switch to another page.
      /// </summary>
      public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

      #endregion Delegates and Events

      #region Public Methods

      /// <summary>
      /// Is being called if the page gets activated.
      /// </summary>
      /// <param name="defaultButtons">The buttons to set up.</param>
      /// <param name="forward">
      /// In which direction the Wizard is moved.
      /// </param>
      public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
      {
         this.m_PlantViewSelector.ChangePageState();
      }

      /// <summary>
      /// Is being called if the page gets deactivated.
      /// </summary>
      public void Deactivate()
      {
      }

      #endregion Public Methods

      #region Public Properties

      /// <summary>
      /// Gets the tool bar items.
      /// </summary>
      /// <value>The tool bar items.</value>
      public IToolBarItemCollection ToolBarItems
      {
         get { return this._toolbarItems; }
      }

      #endregion Public Properties

      #region Private Methods

      /// <summary>
      /// Method InitializeComponent is a method template.
      /// </summary>
      private void InitializeComponent()
      {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDevicesPage));
          this.m_PlantViewSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantViewSelector();
          this.SuspendLayout();
          // 
          // m_PlantViewSelector
          // 
          resources.ApplyResources(this.m_PlantViewSelector, "m_PlantViewSelector");
          this.m_PlantViewSelector.IsChecksumValid = true;
          this.m_PlantViewSelector.Name = "m_PlantViewSelector";
          // 
          // SelectDevicesPage
          // 
          resources.ApplyResources(this, "$this");
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Controls.Add(this.m_PlantViewSelector);
          this.Name = "SelectDevicesPage";
          this.ResumeLayout(false);

      }

      #endregion Private Methods

      #region Properties (5)

      /// <summary>
      /// Gets the header string.
      /// </summary>
      /// <value>The header string.</value>
      public string HeaderString
      {
         get
         {
            // 2 preceding steps, since being on this page
            return String.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 3, 8) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_SelectDevices;
         }
      }

      /// <summary>
      /// Gets a flag if the page contents are ok.
      /// </summary>
      /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
      /// <remarks>
      /// If its false the Wizard does not let you get to the next page.
      /// </remarks>
      public bool IsValid
      {
         get
         {
            // This is a simple implementation which does not take into account that the user could have selected 
            // new devices or Configurations and then changed back to another previous step.
            // In this case we copy the devices already selected so that the user doesn't loose them.
            List<ConfigurationSelection> configurationSelections = new List<ConfigurationSelection>(this._wizardState.SelectedConfigurations);

            this._wizardState.SelectedConfigurations.Clear();
            foreach (SelectedNodeBinding selectedNodeBinding in this.m_PlantViewSelector.SelectedNodes)
            foreach (IConfiguration configuration in selectedNodeBinding.Device.Configurations)
            {
               ConfigurationSelection configurationSelection = configurationSelections.Find(s => s.Configuration.DatabaseId == configuration.DatabaseId);
               if (configurationSelection == null)
               {
                  // Add a new selection with no child.
                  configurationSelection = new ConfigurationSelection(
                     selectedNodeBinding.Name,
                     selectedNodeBinding.DeviceType,
                     configuration,
                     selectedNodeBinding.Device,
                     AnalysisType.TimeHistory,
                     this._wizardState.DatabaseService);
               }

               // This is a reference to the Reporting Wizard state, therefore it doesn't matter if we add a new selection or the one from the "cached" list:
               this._wizardState.SelectedConfigurations.Add(configurationSelection);
            }

            // Test for License restrictions:
            if (this._wizardState.TemplateAction == TemplateAction.New)
            {
               Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType currentLicense = this._wizardState.AccessControlService.Licensing.CurrentLicense;
               int count = this._wizardState.SelectedConfigurations.Count;
               if (count > TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(currentLicense))
               {
                  MessageBox.Show(this,
                     Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMbox,
                     Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMboxTitle,
                     MessageBoxButtons.OK,
                     MessageBoxIcon.Error,
                     MessageBoxDefaultButton.Button1);

                  return false;
               }
            }

            return true;
         }
      }

      /// <summary>
      /// Gets the user control.
      /// </summary>
      /// <value>The page.</value>
      /// <remarks>
      /// Enables the Wizard Window to paint the page.
      /// </remarks>
      public UserControl Page
      {
         get { return this; }
      }

      #endregion Properties
   }
}
