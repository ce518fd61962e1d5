namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
   using System;
   using System.ComponentModel;
   using System.Collections.Generic;
   using System.Windows.Forms;
   using System.Globalization;

   using Jalvirio.Fdm.Common.Interfaces.Enums;
   using Jalvirio.Fdm.Common.Interfaces.Wizard;
   using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
    using Jalvirio.Fdm.Common.Resources.Export;

   /// <summary>
   /// The Wizard Page to select a device.
   /// </summary>
   /// <remarks>
   /// Implements the IWizardPage interface. For more infos look at the documentation of this interface.
   /// </remarks>
   [ToolboxItem(false)]
   public class SelectDevicePage : UserControl, IWizardPage
   {
      /// <summary>
      /// Wizard.
      /// </summary>
      private readonly ExportWizardState m_wizardState;

      /// <summary>
      /// The Toolbar in the bottom of the Wizard Window. Since this page does not need any 
      /// buttons, this property holds an empty collection.
      /// </summary>
      private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private IContainer components;

      /// <summary>
      /// The plant view selector.
      /// </summary>
      private PlantViewSelector m_PlantViewSelector;

      /// <summary>
      /// Event that guides the Wizard to switch to another page.
      /// </summary>
      public event EventHandler<PageStateChangedEventArgs> PageStateChanged;
      
      /// <summary>
      /// Constructor of the SelectDevicePage class.
      /// </summary>
      /// <param name="wizardState">
      /// The Wizard that runs the page.
      /// </param>
      public SelectDevicePage(ExportWizardState wizardState)
      {
         if (wizardState == null)
         {
            throw new ArgumentNullException("wizardState");
         }

         // Initialize the plant view selector before UI initialisation
         PlantViewSelectorInfo plantViewSelectorInfo =
            new PlantViewSelectorInfo(PlantNodeType.Configuration, Resources.Str_GroupBoxSelectedDevice)
            {
               MaximumAmount = 1,
               AutoReplaceNode = true
            };

         this.InitializeComponent();
         this.m_PlantViewSelector.Initialize(plantViewSelectorInfo);

         this.m_wizardState = wizardState;

         this.m_PlantViewSelector.Init(this.m_wizardState.TopologyService, this.m_wizardState.DatabaseService, this.m_wizardState.AccessControlService, this.m_wizardState.AuditTrailService, this.m_wizardState.OptionService, this.m_wizardState.DeviceAccessService);
         this.m_PlantViewSelector.NodeSelectionChanged += this.OnNodeSelectionChanged;
      }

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

      #region Properties (5)

      /// <summary>
      /// Gets the tool bar items.
      /// </summary>
      /// <value>The tool bar items.</value>
      public IToolBarItemCollection ToolBarItems
      {
         get { return m_toolbarItems; }
      }

      /// <summary>
      /// Is being called if the page gets activated.
      /// </summary>
      /// <param name="defaultButtons">
      /// The buttons to set up.
      /// </param>
      /// <param name="goForward">
      /// True if the Wizard will lead to the next page.
      /// </param>
      public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
      {
         if (!goForward)
         {
            m_wizardState.TimeSlots.Clear();
         }

         this.m_PlantViewSelector.ChangePageState();
      }
      
      /// <summary>
      /// Is being called if the page gets deactivated.
      /// </summary>
      public void Deactivate()
      {
      }
      
      /// <summary>
      /// Gets the header string.
      /// </summary>
      public string HeaderString
      {
         get
         {
                return String.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_CommonSteps, 2, 6) + Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Title_SelectDevice;
         }
      }

      /// <summary>
      /// Gets the user control.
      /// </summary>
      public UserControl Page
      {
         get { return this; }
      }

      /// <summary>
      /// Gets a flag if the page contents are ok.
      /// </summary>
      /// <remarks>
      /// If its false the Wizard does not let you get to the next page.
      /// </remarks>
      public bool IsValid
      {
         get
         {
            this.m_wizardState.SelectedDevices.Clear();
            this.m_wizardState.SelectedDevices.Add(((SelectedNodeBinding)this.m_PlantViewSelector.SelectedNodes[0]).Device);

            return true;
         }
      }
      #endregion

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (this.components != null))
         {
            this.components.Dispose();
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support.
      /// </summary>
      private void InitializeComponent()
      {
         this.m_PlantViewSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantViewSelector();
         this.SuspendLayout();
         // 
         // m_PlantViewSelector
         // 
         this.m_PlantViewSelector.Dock = System.Windows.Forms.DockStyle.Fill;
         this.m_PlantViewSelector.IsChecksumValid = true;
         this.m_PlantViewSelector.Location = new System.Drawing.Point(0, 0);
         this.m_PlantViewSelector.Name = "m_PlantViewSelector";
         this.m_PlantViewSelector.Size = new System.Drawing.Size(500, 300);
         this.m_PlantViewSelector.TabIndex = 10;
         // 
         // SelectDevicePage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.m_PlantViewSelector);
         this.Name = "SelectDevicePage";
         this.Size = new System.Drawing.Size(500, 300);
         this.ResumeLayout(false);
      }
   }
}
