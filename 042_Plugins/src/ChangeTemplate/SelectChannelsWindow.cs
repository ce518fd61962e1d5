/*
 * Wizard page where the user picks the configurations and channels for the template and chooses
 * between updating the existing template and saving it under a new name. Activate takes the Next
 * button as the update button and shows the Custom1 button as save-as; on a forward entry it fills
 * the selection control from the wizard state. The control's PageStateChanged is relayed to the
 * wizard and also enables or disables save-as. Save-as collects a name and parent node, sets the
 * action in the wizard state, and then clicks the update button so the wizard moves on through its
 * normal Next path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using DisplayDeviceTypes = Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.DisplayDeviceTypes;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    internal class SelectChannelsWindow : UserControl, IWizardPage
    {
        /// <summary>
        /// The wizard's Next button, captioned as update while this page is active.
        /// </summary>
        private IDefaultButton _updateButton;
        /// <summary>
        /// Cast to the concrete DefaultButton so that its visibility and click event can be set. It
        /// is visible only while the page is active.
        /// </summary>
        private DefaultButton _createNewButton;
        private ChangeTemplateWizardState _wizardState;

        private System.ComponentModel.IContainer components;
        private SelectBatchSettingsAndChannels _selectBatchSettingsAndChannels;

        public SelectChannelsWindow()
        {
            InitializeComponent();
        }

        public void Initialize(ChangeTemplateWizardState wizardState)
        {
            _wizardState = wizardState;
        }

        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                // A new empty collection on each call, so this page has no toolbar buttons.
                return new ToolBarItemCollection();
            }
        }

        /// <summary>
        /// Expects both a Next and a Custom1 button. goForward decides whether the selection
        /// control is reinitialized, so coming back from a later page keeps the earlier choices.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (defaultButtons == null)
            {
                throw new ArgumentNullException("defaultButtons");
            }

            foreach (var button in defaultButtons)
            {
                if (button.ButtonType == DefaultButtonType.Next)
                {
                    _updateButton = button;
                }

                if (button.ButtonType == DefaultButtonType.Custom1)
                {
                    _createNewButton = (DefaultButton)button;
                    _createNewButton.Visible = true;
                }
            }

            _updateButton.Text = VisualizationResources.Str_Update;
            _createNewButton.Text = VisualizationResources.Str_SaveAs;
            // Attached on every Activate and detached in Deactivate, so repeated visits don't
            // stack handlers.
            _createNewButton.ButtonClick += CreateNewButtonOnButtonClick;

            if (goForward)
            {
                _selectBatchSettingsAndChannels.Init(_wizardState.SelectedConfigurations, _wizardState.DatabaseService);
            }

            _selectBatchSettingsAndChannels.PageStateChanged += OnPageStateChanged;
            // Pushes the current state at once, so Next and save-as match the selection as soon as
            // the page is entered.
            _selectBatchSettingsAndChannels.FirePageStateChanged();
        }

        public void Deactivate()
        {
            _createNewButton.ButtonClick -= CreateNewButtonOnButtonClick;
            _createNewButton.Visible = false;
            // Saves the control's current choices before the page is left, in either direction.
            _selectBatchSettingsAndChannels.SaveSelectedChildren();
            _selectBatchSettingsAndChannels.PageStateChanged -= OnPageStateChanged;
            _updateButton.Text = SharedUserInterface.Str_Next;
        }

        public string HeaderString
        {
            get
            {
                return VisualizationResources.Str_TemplateManagementStep3;
            }
        }

        public UserControl Page
        {
            get
            {
                return this;
            }
        }

        public bool IsValid
        {
            get
            {
                // Reading this property can show a dialog. With no channel selected it returns
                // false without asking; when updating the existing template it returns the user's
                // Yes or No; otherwise it returns true.
                bool atLeaseOne = AtLeaseOneChannelIsSelected();
                if (!atLeaseOne)
                {
                    return false;
                }

                // If we're updating current template then warn user that this action might remove
                // some channel configurations as well as it add new ones.
                if (_wizardState.TemplateAction == ChangeTemplateAction.UpdateExistingTemplate)
                {
                    DialogResult result = MessageBox.Show(
                        this,
                        VisualizationResources.Str_UpdateTemplateConfirmMbox,
                        VisualizationResources.Str_UpdateTemplateConfirmMboxTitle,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);

                    return result == DialogResult.Yes;
                }

                return true;
            }
        }
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        private void OnPageStateChanged(object sender, PageStateChangedEventArgs args)
        {
            // Save-as follows the same allow or deny as Next. The event is then relayed with the
            // original sender.
            _createNewButton.Enabled = args.AllowNext;

            EventHandler<PageStateChangedEventArgs> handler = PageStateChanged;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// If the dialog succeeds, the action becomes save-under-new-name and the update button's
        /// click is raised, so IsValid skips the update confirmation. On cancel or refused
        /// permission the action goes back to updating the existing template.
        /// </summary>
        private void CreateNewButtonOnButtonClick(object sender, EventArgs e)
        {
            bool ok = ShowSaveTemplateDialog();
            if (ok)
            {
                _wizardState.TemplateAction = ChangeTemplateAction.SaveTemplateUnderNewName;
                _updateButton.OnButtonClick();
            }
            else
            {
                _wizardState.TemplateAction = ChangeTemplateAction.UpdateExistingTemplate;
            }
        }

        /// <summary>
        /// Show <see cref="SaveTemplateDialog"/>
        /// </summary>
        /// <returns>If everything is OK returns true else false.</returns>
        private bool ShowSaveTemplateDialog()
        {
            // The dialog is disposed when the using block ends. Name and parent node are copied
            // into the wizard state before the permission check, so they stay set even when
            // permission is refused.
            using (var dlg = new SaveTemplateDialog(_wizardState.DatabaseService, _wizardState.TemplateService, _wizardState.AccessControlService))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                DialogResult result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    _wizardState.NewTemplateName = dlg.TemplateName;
                    _wizardState.NewParentNode = dlg.SelectedTemplateNode;

                    if (!_wizardState.AccessControlService.RequestFdaPermission(PermissionType.CanCreateVisualizationTemplate))
                    {
                        MessageBox.Show(
                        this,
                        DataManagementResources.Str_ErrorTemplateNotSavedMbox,
                        DataManagementResources.Str_ErrorTemplateNotSavedMboxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop,
                        MessageBoxDefaultButton.Button1);

                        return false;
                    }

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Check if there is at least one channel configuration selected.
        /// </summary>
        /// <returns>Returns true if at lease one configuration is selected else false</returns>
        private bool AtLeaseOneChannelIsSelected()
        {
            bool atLeaseOneSelected = false;
            // Saves first so that the loop reads the current selections. The method also writes
            // the report type into the wizard state and into each configuration.
            _selectBatchSettingsAndChannels.SaveSelectedChildren();

            _wizardState.ReportType = _selectBatchSettingsAndChannels.SelectedReportType;

            foreach (ConfigurationSelection configSelection in _wizardState.SelectedConfigurations)
            {
                // A report type of -1 gives IsReport false; any other value marks the
                // configuration as a report.
                configSelection.IsReport = (int)_selectBatchSettingsAndChannels.SelectedReportType != -1 ? true : false;
                // The nullable flag counts only when it is true. The outer loop never exits early,
                // because IsReport still has to be set on every configuration.
                if (configSelection.IsConfigurationSelected != null && configSelection.IsConfigurationSelected.Value)
                {
                    atLeaseOneSelected = true;
                    continue;
                }

                foreach (var childSelection in configSelection.SelectedChildren)
                {
                    // Leave id card and password only configurations out of this
                    if (childSelection.DeviceType == DisplayDeviceTypes.DigitalChannel ||
                        childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel)
                    {
                        atLeaseOneSelected = true;
                        // One digital or analog channel is enough for this configuration, so the
                        // remaining children are skipped.
                        break;
                    }
                }
            }

            return atLeaseOneSelected;
        }

        /// <summary>
        /// Disposes the designer container only when managed resources are being released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The selection control fills the page and starts scrolling once the page is smaller than
        /// 600 by 300.
        /// </summary>
        private void InitializeComponent()
        {
            this._selectBatchSettingsAndChannels = new Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.SelectBatchSettingsAndChannels();
            this.SuspendLayout();
            // 
            // _selectBatchSettingsAndChannels
            // 
            this._selectBatchSettingsAndChannels.AutoScroll = true;
            this._selectBatchSettingsAndChannels.AutoScrollMinSize = new System.Drawing.Size(600, 300);
            this._selectBatchSettingsAndChannels.BackColor = System.Drawing.SystemColors.Window;
            this._selectBatchSettingsAndChannels.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectBatchSettingsAndChannels.Location = new System.Drawing.Point(0, 0);
            this._selectBatchSettingsAndChannels.Name = "_selectBatchSettingsAndChannels";
            this._selectBatchSettingsAndChannels.Size = new System.Drawing.Size(700, 500);
            this._selectBatchSettingsAndChannels.TabIndex = 0;
            // 
            // SelectChannelsWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._selectBatchSettingsAndChannels);
            this.Name = "SelectChannelsWindow";
            this.Size = new System.Drawing.Size(700, 500);
            this.ResumeLayout(false);
        }
    }
}
