namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Globalization;
   using System.Windows.Forms;

   using Jalvirio.Fdm.Common.Interfaces.Wizard;
   using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
   using Jalvirio.Fdm.Common.Resources.Export;

   /// <summary>
   /// The Wizard Page to select the channels.
   /// </summary>
   /// <remarks>
   /// Implements the IWizardPage interface. For more infos look at the documentation of this interface.
   /// </remarks>
   public class SelectChannelsPage : UserControl, IWizardPage
   {
      #region Fields

      /// <summary>
      /// Wizard.
      /// </summary>
      private readonly ExportWizardState m_wizardState;

      /// <summary>
      /// The Toolbar in the bottom of the Wizard Window. Since this page does not need any 
      /// buttons, this property holds an empty collection.
      /// </summary>
      private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private IContainer components;

      /// <summary>
      /// The control to select the batch settings and channels.
      /// </summary>
      private SelectBatchSettingsAndChannels m_selectBatchSettingsAndChannels;

      #endregion

      #region Construction and Destruction

      /// <summary>
      /// Constructor of the SelectChannelsPage class.
      /// </summary>
      /// <param name="wizardState">
      /// The Wizard that runs the page.
      /// </param>
      public SelectChannelsPage(ExportWizardState wizardState)
      {
         this.InitializeComponent();
         this.m_wizardState = wizardState;
      }

      #endregion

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
         if (goForward)
         {
            this.m_selectBatchSettingsAndChannels.Init(this.m_wizardState.SelectedConfigurations, this.m_wizardState.DatabaseService);
         }
         else
         {
            this.m_wizardState.TimeSlots.Clear();
         }

         this.m_selectBatchSettingsAndChannels.PageStateChanged += this.PageStateChanged;
         this.m_selectBatchSettingsAndChannels.FirePageStateChanged();
      }

      /// <summary>
      /// Is being called if the page gets deactivated.
      /// </summary>
      public void Deactivate()
      {
         this.m_selectBatchSettingsAndChannels.SaveSelectedChildren();
         this.m_selectBatchSettingsAndChannels.PageStateChanged -= this.PageStateChanged;
      }

      /// <summary>
      /// Gets the tool bar items.
      /// </summary>
      public IToolBarItemCollection ToolBarItems
      {
         get { return this.m_toolBarItems; }
      }

      /// <summary>
      /// Gets the header string.
      /// </summary>
      public string HeaderString
      {
         get
         {
            return String.Format(CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 4, 8) + Resources.Str_Title_SelectChannels;
         }
      }

      /// <summary>
      /// Gets the user control.
      /// </summary>
      /// <remarks>
      /// Enables the Wizard Window to paint the page.
      /// </remarks>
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
            bool result = false;
            this.m_selectBatchSettingsAndChannels.SaveSelectedChildren();

            this.m_wizardState.SelectedReportType = this.m_selectBatchSettingsAndChannels.SelectedReportType;
            foreach (ConfigurationSelection configurationSelection in this.m_wizardState.SelectedConfigurations)
            {
               configurationSelection.IsReport = (int)this.m_selectBatchSettingsAndChannels.SelectedReportType != -1 ? true : false;

               if (configurationSelection.IsConfigurationSelected != null && configurationSelection.IsConfigurationSelected.Value)
               {
                  // One for all
                  result = true;
                  continue;
               }
               else
               {
                  // One for each child
                  foreach (ChildSelection childSelection in configurationSelection.SelectedChildren)
                  {
                     if (childSelection.DeviceType == DisplayDeviceTypes.DigitalChannel ||
                         childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel)
                     {
                        result = true;
                        break;
                     }
                  }
               }
            }
            
            return result;
         }
      }

      /// <summary>
      /// Event that guides the Wizard to switch to another page.
      /// </summary>
      public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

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
         this.m_selectBatchSettingsAndChannels = new Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.SelectBatchSettingsAndChannels();
         this.SuspendLayout();
         // 
         // m_selectBatchSettingsAndChannels
         // 
         this.m_selectBatchSettingsAndChannels.BackColor = System.Drawing.SystemColors.Window;
         this.m_selectBatchSettingsAndChannels.Dock = System.Windows.Forms.DockStyle.Fill;
         this.m_selectBatchSettingsAndChannels.Location = new System.Drawing.Point(0, 0);
         this.m_selectBatchSettingsAndChannels.Name = "m_selectBatchSettingsAndChannels";
         this.m_selectBatchSettingsAndChannels.Size = new System.Drawing.Size(600, 300);
         this.m_selectBatchSettingsAndChannels.TabIndex = 0;
         // 
         // SelectChannelsPage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.m_selectBatchSettingsAndChannels);
         this.Name = "SelectChannelsPage";
         this.Size = new System.Drawing.Size(600, 300);
         this.ResumeLayout(false);
      }
   }
}
