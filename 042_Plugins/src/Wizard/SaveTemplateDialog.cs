/*
 * A modal form lets the user choose a folder in an embedded template tree and type a new template
 * name, and returns both through TemplateName and SelectedTemplateNode. The constructor stores the
 * three services, builds the controls, then initializes the template view in management mode and
 * subscribes to its selection changes. Each selection change updates the folder label, replaces a
 * selected template or live template with its parent, and re-runs the name check that enables OK.
 * Closing the form unsubscribes from and terminates the view, and Cancel clears both results.
 */
using System;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;
using Jalvirio.Fdm.Plugin.Visualization.Properties;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>Provides a dialog to save a template.</summary>
    public partial class SaveTemplateDialog : Form
    {
        private readonly IDatabaseService m_databaseService;
        private readonly ITemplateService m_templateService;
        private readonly IAccessControlService m_accessControlService;

        /// <summary>Initializes a new instance of <see cref="SaveTemplateDialog"/>.</summary>
        /// <param name="databaseService"><see cref="IDatabaseService"/>.</param>
        /// <param name="templateService"><see cref="ITemplateService"/>.</param>
        /// <param name="accessControlService"><see cref="IAccessControlService"/>.</param>
        public SaveTemplateDialog(IDatabaseService databaseService, ITemplateService templateService, IAccessControlService accessControlService)
        {
            m_templateService = templateService;
            m_databaseService = databaseService;
            m_accessControlService = accessControlService;

            InitializeComponent();

            // This must come after InitializeComponent, which creates m_templateView; hiding the
            // help button here overrides the true value the designer set.
            m_templateView.Initialize(TemplateViewOperationModes.Management, m_templateService, m_databaseService, m_accessControlService);
            m_templateView.SelectedTemplateNodeChanged += OnTemplateViewSelectedTemplateNodeChanged;
            m_templateView.IsHelpButtonVisible = false;
        }

        /// <summary>Gets the template name.</summary>
        /// <value>The template name.</value>
        public string TemplateName { get; private set; }

        /// <summary>Gets the selected template node.</summary>
        /// <value>The selected template node.</value>
        public ITemplateNode SelectedTemplateNode { get; private set; }

        #region Event Handlers

        private void OnTemplateViewSelectedTemplateNodeChanged(object sender, EventArgs eventArgs)
        {
            var templateNode = m_templateView.SelectedTemplateNode;
            m_folderLabel.Text = m_templateView.SelectedTemplateNodeFullPath;

            SelectedTemplateNode = templateNode;

            // If you've selected a file (either a file object or a design file), use the parent folder instead.
            if (SelectedTemplateNode != null)
            {
                // At this point SelectedTemplateNode and templateNode are the same object, so
                // choosing a template inside folder A makes folder A the result.
                if (SelectedTemplateNode.NodeType == TemplateNodeType.TemplateNode ||
                    templateNode.NodeType == TemplateNodeType.LiveTemplate)
                {
                    SelectedTemplateNode = SelectedTemplateNode.Parent;
                }
            }

            // The OK state depends on the selection as well as the text, so it is re-evaluated
            // here.
            OnTemplateNameTextChanged(this, EventArgs.Empty);
        }

        private void OnTemplateNameTextChanged(object sender, EventArgs eventArgs)
        {
            // Enable the OK button only when both a folder and a non-blank template name are selected.
            var templateNode = m_templateView.SelectedTemplateNode;
            // A 51-character name disables OK when MaxTemplateNameLength is 50; the existence
            // lookup passes only the name, not the chosen folder.
            m_buttonOk.Enabled = (templateNode != null) && !string.IsNullOrEmpty(m_templateName.Text) && (m_templateName.Text.Length <= m_templateService.MaxTemplateNameLength) && !TemplateExists(m_templateName.Text);

            // TemplateName follows every edit, even while OK is disabled.
            TemplateName = m_templateName.Text;
        }

        private bool TemplateExists(string name)
        {
            var node = m_templateService.GetTemplateNodeByName(name);
            return node != null;
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // when you're done, disconnect from view to avoid memory leaks
            m_templateView.SelectedTemplateNodeChanged -= OnTemplateViewSelectedTemplateNodeChanged;
            // Terminate follows the unsubscribe, so the handler cannot run against a terminated
            // view.
            m_templateView.Terminate();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form, and the caller then reads the two
            // properties as the handlers last set them.
            DialogResult = DialogResult.OK;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            // Because m_buttonCancel is the CancelButton, pressing Esc also runs this and clears
            // both results.
            SelectedTemplateNode = null;
            TemplateName = string.Empty;
            DialogResult = DialogResult.Cancel;
        }

        private void OnSaveTemplateDialogHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.VisualizationSaveTemplate);
            // Marking the event handled stops it from reaching parent controls.
            hlpevent.Handled = true;
        }

        #endregion
    }
}
