/*
 * A wizard page that lets the user pick a template or faceplate in an embedded template view and
 * load it into the shared wizard state. Activate initializes the view with the state's services
 * and subscribes to its selection event. Deactivate unsubscribes and terminates the view, so the
 * two calls must be paired. Each selection change stores the node and raises PageStateChanged,
 * judging validity by node type alone. Reading IsValid goes further: LoadTemplate initializes the
 * wizard state from the node and shows a message box for the recognised failure results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;

using Jalvirio.Fdm.Common.Resources.Export;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Select template page
    /// </summary>
    [ToolboxItem(false)]
    public class SelectTemplatePage : UserControl, IWizardPage
    {

        #region Fields

        /// <summary>
        /// Last node reported by the template view; null until a selection arrives. Deactivate does
        /// not reset it, so it is still set when the page is activated again.
        /// </summary>
        private ITemplateNode m_selectedTemplateNode;
        /// <summary>
        /// Shared wizard state, given by the constructor. It provides the services for the view and
        /// receives the template chosen here.
        /// </summary>
        private readonly VisuWizardState m_wizardState;

        /// <summary>
        /// Page state change event
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;
        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="wizardState"></param>
        public SelectTemplatePage(VisuWizardState wizardState)
        {
            m_wizardState = wizardState;

            InitializeComponent();
        }

        #endregion

        #region ToolBarItems

        /// <summary>
        /// Returns an empty state because there are no toolbar items for this page
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            // A new, empty collection is built on each read.
            get { return new ToolBarItemCollection(); }
        }

        #endregion

        #region IWizardPage Members

        /// <summary>
        /// Activate page
        /// </summary>
        /// <param name="defaultButtons"><see cref="IDefaultButton"/></param>
        /// <param name="forward"><code>True</code> if wizard navigates forward, <code>false</code> if wizard navigates backward</param>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // Runs on every activation because Deactivate terminates the view. Both templates and
            // faceplates are offered.
            m_templateView.Initialize(TemplateViewOperationModes.AllowViewTemplates | TemplateViewOperationModes.AllowViewFaceplates,
                m_wizardState.TemplateService, m_wizardState.DatabaseService, m_wizardState.AccessControlService);

            // Paired with the unsubscribe in Deactivate, so repeated activations do not stack
            // handlers.
            m_templateView.SelectedTemplateNodeChanged += OnSelectedTemplateNodeChanged;

            // On a revisit, a node kept from an earlier selection is checked again. Reading
            // IsValid runs LoadTemplate, which reinitializes the wizard state and may show a
            // message box.
            if (IsValid)
                PageStateChanged?.Invoke(this, new PageStateChangedEventArgs(true));

            // When the page is reached by navigating backward, the wizard state's time slots are
            // cleared.
            if (forward == false)
                m_wizardState.TimeSlots.Clear();
        }


        /// <summary>
        /// Deactivate page.
        /// </summary>
        public void Deactivate()
        {
            // Mirrors the subscription made in Activate, and happens before the view is
            // terminated.
            m_templateView.SelectedTemplateNodeChanged -= OnSelectedTemplateNodeChanged;
            m_templateView.Terminate();
        }


        /// <summary>
        /// Returns the header string for the page.
        /// </summary>
        public string HeaderString { get { return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SelectTemplate; } }

        /// <summary>
        /// Returns the user control associated with the page
        /// </summary>
        public UserControl Page { get { return this; } }


        /// <summary>
        /// Gets the validity state of the page.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Rejects a null node, or one whose enum value orders below TemplateNode. Any type
                // at or above TemplateNode goes on to LoadTemplate.
                if ((m_selectedTemplateNode == null) || (m_selectedTemplateNode.NodeType < TemplateNodeType.TemplateNode))
                    return false;

                // Validity depends on the load result, so every read of this property also
                // initializes the wizard state from the selected node.
                return LoadTemplate();
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Raised by the template view whenever its selection changes, including to no selection.
        /// </summary>
        private void OnSelectedTemplateNodeChanged(object sender, EventArgs e)
        {
            m_selectedTemplateNode = m_templateView.SelectedTemplateNode;

            if (PageStateChanged != null)
            {
                // Only TemplateNode and LiveTemplate count as valid here. No loading is attempted,
                // so the page can report valid before LoadTemplate has run.
                var isValid = ((m_selectedTemplateNode != null) && ((m_selectedTemplateNode.NodeType == TemplateNodeType.TemplateNode)
                        || (m_selectedTemplateNode.NodeType == TemplateNodeType.LiveTemplate)));
                PageStateChanged(this, new PageStateChangedEventArgs(isValid));
            }
        }

        #endregion Event Handling

        #region Look up Templates



        /// <summary>
        /// Turns the result of InitializeFromTemplate into a yes or no answer. A missing template,
        /// all configurations missing, and both license cases show a message and return false.
        /// SomeConfigurationsMissing shows a notice and still returns true. Successful returns true
        /// silently, and any other value falls through to false without a message.
        /// </summary>
        private bool LoadTemplate()
        {
            var result = m_wizardState.InitializeFromTemplate(m_selectedTemplateNode);
            switch (result)
            {
                case InitTemplateErrorType.TemplateNotFound:
                    ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingMBoxTitle);
                    return false;
                case InitTemplateErrorType.AllConfigurationsMissing:
                    ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateAllDevicesMissingMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateAllDevicesMissingMBoxTitle);
                    return false;
                case InitTemplateErrorType.SomeConfigurationsMissing:
                    ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Visualization.Resources.StrVisualizationTemplateMissingConfigMBox, Jalvirio.Fdm.Common.Resources.Visualization.Resources.StrVisualizationTemplateMissingConfigMBoxTitle);
                    return true;
                case InitTemplateErrorType.DeviceNotSupportedByLicense:
                    // The two license failures use an error icon instead of the informational
                    // helper.
                    MessageBox.Show(this, Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_DeviceNotSupportedByLicenseMbox,
                        Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_DeviceNotSupportedByLicenseMboxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                    return false;
                case InitTemplateErrorType.MultipleDevicesNotSupportedByLicense:
                    MessageBox.Show(this, Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMbox,
                        Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMboxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                    return false;
                case InitTemplateErrorType.Successful:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a modal box owned by this page, with an OK button and an information icon. The
        /// trailing 0 passes no MessageBoxOptions.
        /// </summary>
        private void ShowInfoMessageBox(string text, string title)
        {
            MessageBox.Show(
                this,
                text,
                title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1,
                0);
        }

        #endregion Look up Templates

        #region MS generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Docked to fill the page. It hosts the selection that drives this page's validity.
        /// </summary>
        private TemplateView m_templateView;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_templateView = new Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView();
            this.SuspendLayout();
            // 
            // m_templateView
            // 
            this.m_templateView.Dock = DockStyle.Fill;
            this.m_templateView.Location = new System.Drawing.Point(0, 0);
            this.m_templateView.Name = "m_templateView";
            this.m_templateView.Size = new System.Drawing.Size(400, 400);
            this.m_templateView.TabIndex = 0;
            // 
            // SelectTemplatePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_templateView);
            this.Name = "SelectTemplatePage";
            this.Size = new System.Drawing.Size(400, 400);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
