/*
 * Hosts a template tree view as a wizard page where the user picks a visualization template to
 * edit. Initialize takes the services from the shared wizard state and configures the view, and it
 * has to run before Activate. Activate relabels the wizard's Cancel and Next buttons and
 * subscribes to selection changes; Deactivate undoes both and disables the page toolbar. Each
 * selection change copies the view's enablement flags onto the page's own toolbar buttons, loads
 * the selected template into the wizard state, and raises PageStateChanged to allow or block Next.
 * IsValid then checks the loaded template against the current license before the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;
using DeviceLicenseInfo = Jalvirio.Fdm.Common.BusinessEntities.Devices.DeviceLicenseInfo;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using SharedUserInterfaces = Jalvirio.Fdm.Common.SharedUserInterfaces;
using TemplateServiceResources = Jalvirio.Fdm.Common.Resources.TemplateService.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    /// <summary>
    /// Wizard page whose toolbar forwards every click to the embedded TemplateView, and whose
    /// selection handling stores the chosen template in the shared ChangeTemplateWizardState for
    /// later steps.
    /// </summary>
    internal class EditTemplateWindow : UserControl, IWizardPage
    {
        /// <summary>
        /// Used only to record database failures while devices are checked against the license.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Created once in the constructor; Enabled is copied from the view on each selection
        /// change and cleared in Deactivate.
        /// </summary>
        private readonly ToolBarButtonInfo _createFolderButton;
        private readonly ToolBarButtonInfo _deleteButton;
        private readonly ToolBarButtonInfo _cutButton;
        private readonly ToolBarButtonInfo _pasteButton;
        private readonly ToolBarButtonInfo _renameButton;
        private readonly ToolBarButtonInfo _refreshButton;
        /// <summary>
        /// Null until Initialize runs, so selection handling and template loading depend on
        /// Initialize being called first.
        /// </summary>
        private ITemplateService _templateService;
        private IDatabaseService _databaseService;
        private ChangeTemplateWizardState _wizardState;
        private readonly ToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

        /// <summary>
        /// Captured in Activate so that Deactivate can restore the default captions.
        /// </summary>
        private IDefaultButton _nextButton;
        private IDefaultButton _cancelButton;

        private System.ComponentModel.IContainer components;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView _templateView;

        /// <summary>
        /// Raised through UpdateNextButton to tell the wizard whether Next may be pressed.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        public EditTemplateWindow()
        {
            InitializeComponent();

            // The order of the Add calls is the order shown on the toolbar, with a separator at
            // each end of the button group.
            _toolBarItems.Add(new ToolbarSeparator());

            _createFolderButton = new ToolBarButtonInfo(SharedUserInterface.Str_TemplateAddFolder, SharedUserInterfaces.Properties.Resources.folder_add);
            _createFolderButton.ButtonClick += OnCreateFolderButtonClick;
            _toolBarItems.Add(_createFolderButton);

            _deleteButton = new ToolBarButtonInfo(SharedUserInterface.Str_TemplateDelete, SharedUserInterfaces.Properties.Resources.delete2);
            _deleteButton.ButtonClick += OnDeleteButtonClick;
            _toolBarItems.Add(_deleteButton);

            _cutButton = new ToolBarButtonInfo(SharedUserInterface.Str_TemplateCut, SharedUserInterfaces.Properties.Resources.cut);
            _cutButton.ButtonClick += OnCutButtonClick;
            _toolBarItems.Add(_cutButton);

            _pasteButton = new ToolBarButtonInfo(SharedUserInterface.Str_TemplatePaste, SharedUserInterfaces.Properties.Resources.paste);
            _pasteButton.ButtonClick += OnPasteButtonClick;
            _toolBarItems.Add(_pasteButton);

            _renameButton = new ToolBarButtonInfo(SharedUserInterface.Str_TemplateRename, SharedUserInterfaces.Properties.Resources.document_edit);
            _renameButton.ButtonClick += OnRenameButtonClick;
            _toolBarItems.Add(_renameButton);

            // Only refresh is explicitly enabled here; the other buttons get their state from the
            // first selection update in Activate.
            _refreshButton = new ToolBarButtonInfo(SharedUserInterface.Str_TemplateRefresh, SharedUserInterfaces.Properties.Resources.refresh) { Enabled = true };
            _refreshButton.ButtonClick += OnRefreshButtonButtonClick;
            _toolBarItems.Add(_refreshButton);

            _toolBarItems.Add(new ToolbarSeparator());
        }

        public void Initialize(ChangeTemplateWizardState wizardState)
        {
            _wizardState = wizardState;
            _templateService = wizardState.TemplateService;
            _databaseService = wizardState.DatabaseService;

            // The flags are combined with bitwise OR, so the view edits visualization templates
            // and shows the database tree, the editor panel and its toolbar together.
            _templateView.Initialize(TemplateViewOperationModes.EditVisualizationTemplate
                | TemplateViewOperationModes.DisplayDatabaseTree
                | TemplateViewOperationModes.DisplayEditorPanel
                | TemplateViewOperationModes.ShowToolbar,
                _templateService,
                wizardState.DatabaseService,
                wizardState.AccessControlService);
        }

        public void Terminate()
        {
            _templateView.Terminate();
        }

        /// <summary>
        /// Returns the same collection every time, so the host sees the Enabled changes made later
        /// on the stored buttons.
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                return _toolBarItems;
            }
        }

        /// <summary>
        /// Only Cancel and Next are captured and relabeled, and other button types are ignored.
        /// goForward is not read, so entering from either direction behaves the same.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (defaultButtons == null)
            {
                throw new ArgumentNullException("defaultButtons");
            }

            foreach (var button in defaultButtons)
            {
                switch (button.ButtonType)
                {
                    case DefaultButtonType.Cancel:
                        _cancelButton = button;
                        _cancelButton.Text = SharedUserInterface.Str_Close;
                        break;
                    case DefaultButtonType.Next:
                        _nextButton = button;
                        _nextButton.Text = VisualizationResources.Str_TemplateEdit;
                        break;
                }
            }

            _wizardState.SetTabTitle(VisualizationResources.Str_EditTemplateTabHeader);
            // Subscribing keeps the toolbar and Next in sync with later selections, and the direct
            // call applies the current selection at once, including loading its template.
            _templateView.SelectedTemplateNodeChanged += OnTemplateViewSelectedTemplateNodeChanged;
            OnTemplateViewSelectedTemplateNodeChanged(this, EventArgs.Empty);
        }

        public void Deactivate()
        {
            // Unsubscribing stops template loading while the page is hidden.
            _templateView.SelectedTemplateNodeChanged -= OnTemplateViewSelectedTemplateNodeChanged;
            _createFolderButton.Enabled = false;
            _deleteButton.Enabled = false;
            _cutButton.Enabled = false;
            _pasteButton.Enabled = false;
            _renameButton.Enabled = false;
            _refreshButton.Enabled = false;
            _cancelButton.Text = SharedUserInterface.Str_Cancel;
            _nextButton.Text = SharedUserInterface.Str_Next;
        }

        public string HeaderString
        {
            get
            {
                return VisualizationResources.Str_TemplateManagementStep1;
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
                // Checked when the wizard tries to move on. A loaded template is required, and the
                // license check may show a message box explaining a refusal.
                return _wizardState.VisualizationTemplate != null && IsEditTemplateAllowedByCurrentLicense();
            }
        }

        /// <summary>
        /// F1 on the page opens the template management help topic; setting Handled keeps the
        /// request from reaching parent controls.
        /// </summary>
        private void OnDeleteTemplateWindowHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.TemplateManagement);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Runs on every selection change and once per Activate.
        /// </summary>
        private void OnTemplateViewSelectedTemplateNodeChanged(object sender, EventArgs e)
        {
            _createFolderButton.Enabled = _templateView.IsAddFolderButtonEnabled;
            _deleteButton.Enabled = _templateView.IsDeleteButtonEnabled;
            _cutButton.Enabled = _templateView.IsCutButtonEnabled;
            _pasteButton.Enabled = _templateView.IsPasteButtonEnabled;
            _renameButton.Enabled = _templateView.IsRenameButtonEnabled;
            _refreshButton.Enabled = _templateView.IsRefreshButtonEnabled;

            ITemplateNode selectedTemplateNode = _templateView.SelectedTemplateNode;

            if (selectedTemplateNode != null)
            {
                // Only template and live-template nodes load a template. A null selection or a
                // folder falls through and disables Next, but it leaves any template stored
                // earlier in the wizard state.
                if (selectedTemplateNode.NodeType == TemplateNodeType.TemplateNode || selectedTemplateNode.NodeType == TemplateNodeType.LiveTemplate)
                {
                    // The result is stored even when it is null, so a failed load replaces the
                    // earlier template and IsValid then fails.
                    _wizardState.VisualizationTemplate = LoadTemplate(selectedTemplateNode);
                    if (_wizardState.VisualizationTemplate != null)
                    {
                        UpdateNextButton(true);
                        return;
                    }
                }
            }

            UpdateNextButton(false);
        }

        private void OnCreateFolderButtonClick(object sender, EventArgs e)
        {
            // The toolbar handlers only forward to the view's matching commands, and the view
            // decides what the current selection allows.
            _templateView.AddFolderNodeClick();
        }

        private void OnCutButtonClick(object sender, EventArgs e)
        {
            _templateView.CutClick();
        }

        private void OnPasteButtonClick(object sender, EventArgs e)
        {
            _templateView.PasteClick();
        }

        private void OnDeleteButtonClick(object sender, EventArgs e)
        {
            _templateView.DeleteNodeClick();
        }

        private void OnRenameButtonClick(object sender, EventArgs e)
        {
            _templateView.RenameNodeClick();
        }

        private void OnRefreshButtonButtonClick(object sender, EventArgs e)
        {
            _templateView.RefreshTreeClick();
        }

        private void UpdateNextButton(bool allowNext)
        {
            // Copying to a local keeps the null check and the call on the same delegate. With no
            // subscriber the state change is dropped.
            var handler = PageStateChanged;
            if (handler == null)
            {
                return;
            }

            var pageStateChangedEventArgs = new PageStateChangedEventArgs(allowNext);
            handler(this, pageStateChangedEventArgs);
        }

        /// <summary>
        /// Load <paramref name="node"/>'s template
        /// </summary>
        /// <param name="node">Template node which to fetch template for</param>
        private ITemplate LoadTemplate(ITemplateNode node)
        {
            // With no structural layer there is nothing to read, so null is returned and the
            // caller disables Next.
            if (_databaseService.StructuralDatabaseLayer == null)
            {
                return null;
            }

            try
            {
                return _databaseService.StructuralDatabaseLayer.GetVisualizationTemplate(node);
            }
            catch (DatabaseException ex)
            {
                // Database errors are shown to the user and turned into a null result instead of
                // being propagated.
                ExceptionDialog.Show(this, ex);
            }
            return null;
        }

        /// <summary>
        /// Determine is it allowed to edit current template
        /// </summary>
        private bool IsEditTemplateAllowedByCurrentLicense()
        {
            ITemplate template;
            template = _wizardState.VisualizationTemplate;

            if (template == null)
            {
                return false;
            }

            var license = _wizardState.AccessControlService.Licensing.CurrentLicense;

            // Templates that are not visualization templates pass without any device checks.
            var visualizationTemplate = template as IVisualizationTemplate;
            if (visualizationTemplate == null)
            {
                return true;
            }

            // Each TemplateData entry counts as one device. For example, if the license allows 1
            // device per template, a template with 2 entries is refused with a message.
            int deviceCount = visualizationTemplate.TemplateData.Count;
            if (deviceCount > TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(license))
            {
                MessageBox.Show(
                    this,
                    TemplateServiceResources.Str_TemplateContainsMultipleDevicesMbox,
                    TemplateServiceResources.Str_TemplateContainsMultipleDevicesMboxTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop,
                    MessageBoxDefaultButton.Button1);
                return false;
            }

            // Without a database layer the devices can't be checked, so the template is refused.
            IStructuralDatabaseLayer databaseLayer = _wizardState.DatabaseService.StructuralDatabaseLayer;

            if (databaseLayer == null)
            {
                return false;
            }

            // The first device whose type has NoAccess under the license shows a message and
            // refuses the template; later devices are not checked.
            foreach (var templateData in visualizationTemplate.TemplateData)
            {
                IDevice device;
                try
                {
                    var dbResult = databaseLayer.GetDevice(templateData.DeviceDatabaseId);
                    device = dbResult.Result;
                }
                catch (DatabaseException exception)
                {
                    // A device that can't be read is logged and skipped, so a lookup failure on
                    // its own does not refuse the template.
                    _logger.Fatal(exception);
                    continue;
                }
                if (DeviceLicenseInfo.DeviceAccessLevel(license, device.DeviceType) == AccessLevel.NoAccess)
                {
                    MessageBox.Show(
                        this,
                        TemplateServiceResources.Str_DeviceNotSupportedByLicenseMbox,
                        TemplateServiceResources.Str_DeviceNotSupportedByLicenseMboxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop,
                        MessageBoxDefaultButton.Button1);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Disposes the designer container only when managed resources are being released; base
        /// disposal handles the control itself.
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
        /// The view fills the page and shows its help button, and the page's HelpRequested handler
        /// is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this._templateView = new Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView();
            this.SuspendLayout();
            // 
            // _templateView
            // 
            this._templateView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._templateView.IsHelpButtonVisible = true;
            this._templateView.Location = new System.Drawing.Point(0, 0);
            this._templateView.Name = "_templateView";
            this._templateView.Size = new System.Drawing.Size(300, 600);
            this._templateView.TabIndex = 0;
            // 
            // EditTemplateWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._templateView);
            this.Name = "EditTemplateWindow";
            this.Size = new System.Drawing.Size(300, 600);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnDeleteTemplateWindowHelpRequested);
            this.ResumeLayout(false);
        }
    }
}
