/*
 * Runs the wizard step that edits a visualization template's bunkering settings and lets the user
 * either update the existing template or save it under a new name. Activate borrows the host's
 * Update and CreateNew buttons, relabels them and, on forward navigation, loads the template's
 * bunkering into the settings control. Deactivate undoes the relabeling and the click
 * subscription. Reading IsValid has side effects: it selects every analysis and channel of each
 * selected configuration and copies the edited bunkering into the shared wizard state. The Save As
 * button records its outcome in that same state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
   internal class ChangeBunkeringProfilePage : UserControl, IWizardPage
   {
      /// <summary>
      /// Shared with the other wizard pages; this page writes ReportType, Bunkering,
      /// TemplateAction, NewTemplateName and NewParentNode into it.
      /// </summary>
      private readonly ChangeTemplateWizardState _wizardState;
      /// <summary>
      /// Assigned only in Activate, so Deactivate and the click handler depend on Activate having
      /// run first.
      /// </summary>
      private IDefaultButton _updateButton;
      private DefaultButton _createNewButton;
      private BunkeringSettingsControl _bunkeringSettings;

      private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

      public ChangeBunkeringProfilePage(ChangeTemplateWizardState changeTemplateWizardState)
      {
         InitializeComponent();

         _wizardState = changeTemplateWizardState;
      }

      #region IWizardPage Members

      public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

      public IToolBarItemCollection ToolBarItems
      {
         get { return _toolBarItems; }
      }

      public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
      {
         // The collection must contain an Update button and a CreateNew button of concrete type
         // DefaultButton; otherwise the cast fails or the relabeling below dereferences null.
         foreach (IDefaultButton defaultButton in defaultButtons)
         {
            if (defaultButton.ButtonType == DefaultButtonType.Update)
            {
               _updateButton = defaultButton;
            }

            if (defaultButton.ButtonType == DefaultButtonType.CreateNew)
            {
               _createNewButton = (DefaultButton)defaultButton;
               _createNewButton.Visible = true;
            }
         }

         _updateButton.Text = Resources.Str_Update;
         _createNewButton.Text = Resources.Str_SaveAs;
         // Deactivate removes this handler, so each Activate must be paired with a Deactivate to
         // keep a single subscription.
         _createNewButton.ButtonClick += CreateNewButtonOnButtonClick;
         // Only forward navigation reloads from the template; returning to this page keeps the
         // values the user already edited in the control.
         if (forward)
         {
            // If the template is missing or not an IVisualizationTemplate, the control keeps its
            // current bunkering.
            var template = _wizardState.VisualizationTemplate as IVisualizationTemplate;
            if (template != null)
            {
               _bunkeringSettings.Bunkering = template.Bunkering;
            }
         }

         OnPageStateChanged(new PageStateChangedEventArgs(true, true, true));
      }

      public void Deactivate()
      {
         _createNewButton.ButtonClick -= CreateNewButtonOnButtonClick;
         _createNewButton.Visible = false;
         // Restores the label the other pages expect on this button.
         _updateButton.Text =
            Common.Resources.SharedUserInterface.Resources.Str_Next;
      }

      public string HeaderString
      {
         get { return Resources.BunkeringProfilePage_SelectBunkeringProfile; }
      }

      public UserControl Page
      {
         get { return this; }
      }

      /// <summary>
      /// Always returns true; the getter is used as the point where this page commits its choices
      /// to the wizard state.
      /// </summary>
      public bool IsValid
      {
         get
         {
            SelectAllChannelsAndBatches();
            _wizardState.Bunkering = _bunkeringSettings.Bunkering;
            return true;
         }
      }

      #endregion

      protected virtual void OnPageStateChanged(PageStateChangedEventArgs e)
      {
         EventHandler<PageStateChangedEventArgs> handler = PageStateChanged;
         if (handler != null)
         {
            handler(this, e);
         }
      }

      /// <summary>
      /// Clears each configuration's selection and re-adds every available child, so earlier
      /// per-channel choices are discarded. Analog and digital channels are also marked
      /// instantaneous; other children are added without that flag. For example, two analog
      /// channels and one other child give three selected children, two of them instantaneous.
      /// </summary>
      private void SelectAllChannelsAndBatches()
      {
         _wizardState.ReportType = Common.Interfaces.Enums.AnalysisType.AllAnalyses;

         foreach (ConfigurationSelection selectedConfiguration in _wizardState.SelectedConfigurations)
         {
            selectedConfiguration.AnalysisType = Common.Interfaces.Enums.AnalysisType.AllAnalyses;
            selectedConfiguration.SelectedChildren.Clear();

            foreach (var channel in selectedConfiguration.AvailableChildren)
            {
               if (channel.DeviceType == DisplayDeviceTypes.AnalogChannel || channel.DeviceType == DisplayDeviceTypes.DigitalChannel)
               {
                  channel.IsInstantaneousSelected = true;
               }

               selectedConfiguration.SelectedChildren.Add(channel);
            }
         }
      }

      private void CreateNewButtonOnButtonClick(object sender, EventArgs e)
      {
         bool saveAs = ShowSaveTemplateDialog();

         //if the user confirmed the save dialog, the template is saved under a new name and the wizard goes on
         //else the existing template is updated
         if (saveAs == true)
         {
            _wizardState.TemplateAction = ChangeTemplateAction.SaveTemplateUnderNewName;
            // Clicking the Update button programmatically lets the wizard continue with the
            // new-name action already set.
            _updateButton.OnButtonClick();
         }
         else
         {
            // The wizard does not advance in this branch; only the action is reset.
            _wizardState.TemplateAction = ChangeTemplateAction.UpdateExistingTemplate;
         }
      }

      /// <summary>
      /// Returns true only when the dialog is confirmed with OK and the write permission for
      /// visualization templates is granted.
      /// </summary>
      private bool ShowSaveTemplateDialog()
      {
         using (var saveTemplateDialog = new Jalvirio.Fdm.Plugin.Visualization.Wizard.SaveTemplateDialog(_wizardState.DatabaseService, _wizardState.TemplateService, _wizardState.AccessControlService))
         {
            saveTemplateDialog.StartPosition = FormStartPosition.CenterParent;
            DialogResult result = saveTemplateDialog.ShowDialog(this);

            if (result == DialogResult.OK)
            {
               // The name and parent node are stored before the permission check, so they stay in
               // the wizard state even when false is returned.
               _wizardState.NewTemplateName = saveTemplateDialog.TemplateName;
               _wizardState.NewParentNode = saveTemplateDialog.SelectedTemplateNode;

               // check permissions
               if (!_wizardState.AccessControlService.RequestFdaPermission(Common.Interfaces.Enums.PermissionType.WriteVisualizationTemplates))
               {
                  MessageBox.Show(
                     this, 
                     Common.Resources.DataManagement.Resources.Str_ErrorTemplateNotSavedMbox, 
                     Common.Resources.DataManagement.Resources.Str_ErrorTemplateNotSavedMboxTitle, 
                     MessageBoxButtons.OK, 
                     MessageBoxIcon.Error);
                  return false;
               }

               return true;
            }

            return false;
         }
      }

      #region Designer Code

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

      private System.ComponentModel.IContainer components;

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this._bunkeringSettings = new Jalvirio.Fdm.Plugin.Visualization.Wizard.BunkeringSettingsControl();
         this.SuspendLayout();
         // 
         // _bunkeringSettings
         // 
         this._bunkeringSettings.Dock = System.Windows.Forms.DockStyle.Fill;
         this._bunkeringSettings.Location = new System.Drawing.Point(0, 0);
         this._bunkeringSettings.Name = "_bunkeringSettings";
         this._bunkeringSettings.Size = new System.Drawing.Size(420, 200);
         this._bunkeringSettings.TabIndex = 0;
         // 
         // ChangeBunkeringProfilePage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.AutoScroll = true;
         this.AutoScrollMinSize = new System.Drawing.Size(410, 180);
         this.Controls.Add(this._bunkeringSettings);
         this.Name = "ChangeBunkeringProfilePage";
         this.Size = new System.Drawing.Size(420, 200);
         this.ResumeLayout(false);
      }

      #endregion

      #endregion
   }
}
