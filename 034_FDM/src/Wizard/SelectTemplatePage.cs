using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;
using System;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Template selection page for the wizard.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public partial class AutomaticSelectTemplatePage : System.Windows.Forms.UserControl, IWizardPage
    {
        /// <summary>
        /// Singleton logger class.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// Fires, if the page state changes
        /// </summary>
        public event System.EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Toolbars
        /// </summary>
        private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state">Wizard state</param>
        public AutomaticSelectTemplatePage(AutomaticWizardState state)
        {
            InitializeComponent();
            this.Initialize(state);
        }

        /// <summary>
        /// Initialize the view.
        /// </summary>
        /// <param name="state">Wizard state</param>
        private void Initialize(AutomaticWizardState state)
        {
            this.InitializeUI();
            this.WizardState = state;
        }

        /// <summary>
        /// Initial the view layout.
        /// </summary>
        private void InitializeUI()
        {
            this.templateGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrTemplateView;
        }

        /// <summary>
        /// AreTemplateDevicesSupported.
        /// </summary>
        /// <returns>True, if supported, false otherwise.</returns>
        private bool AreTemplateDevicesSupported()
        {            
            // all of them are supported
            return true;
        }

        /// <summary>
        /// Selected node changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void SelectedTemplateNodeChanged(object sender, EventArgs e)
        {
            this.FirePageStateChanged(this.IsValid);
        }

        #region IWizardPage Members

        /// <summary>
        /// Toolbars
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get { return m_toolbarItems; }
        }

        /// <summary>
        /// Deactivates the page. Cleanup and such can be done here.
        /// </summary>
        public virtual void Deactivate()
        {
            this.templateView.SelectedTemplateNodeChanged -= this.SelectedTemplateNodeChanged;
            this.templateView.Terminate();
        }

        /// <summary>
        /// True if valid, false otherwise.
        /// </summary>
        public bool IsValid
        {
            get
            {
                this.WizardState.TemplateIds.Clear();
                if (this.templateView != null && this.templateView.SelectedTemplateNode != null && this.templateView.SelectedTemplateNode.VisualizationTemplateRef > 0 && this.templateView.SelectedTemplateNode.NodeType != TemplateNodeType.OTHER)
                {
                    this.WizardState.TemplateIds.Add(this.templateView.SelectedTemplateNode.VisualizationTemplateRef);
                }

                return this.WizardState.TemplateIds.Count > 0 && this.AreTemplateDevicesSupported();
            }
        }

        /// <summary>
        /// Page.
        /// </summary>
        public System.Windows.Forms.UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Wizard state.
        /// </summary>
        public AutomaticWizardState WizardState { get; private set; }

        /// <summary>
        /// FirePageStateChanged.
        /// </summary>
        /// <param name="allowNext">Next is allowed, true, false otherwise.</param>
        private void FirePageStateChanged(bool allowNext)
        {
            if (this.PageStateChanged != null)
            {
                this.PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        /// <summary>
        /// Activates the page.
        /// </summary>
        /// <param name="defaultButtons">The default buttons.</param>
        /// <param name="goForward">True, if going forward, false otherwise.</param>
        public void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            this.templateView.Initialize(TemplateViewOperationModes.Select, this.WizardState.TemplateService, this.WizardState.DatabaseService, this.WizardState.AccessControlService);
            this.templateView.SelectedTemplateNodeChanged += this.SelectedTemplateNodeChanged;

            this.FirePageStateChanged(this.IsValid);
        }

        /// <summary>
        /// Returns the header string.
        /// </summary>
        public string HeaderString
        {
            get { return String.Format(Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrStepOf, 2, 3, Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomaticSelectTemplatePageHeaderText); }
        }
        #endregion
    }
}
