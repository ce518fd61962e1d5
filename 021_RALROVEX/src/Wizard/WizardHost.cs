namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.Interfaces.Wizard;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Properties;

    using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
    using Visualization = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

    /// <summary>
    /// The WizardHost is a <see cref="UserControl"/> that contains all 
    /// controls that are common to the wizard pages:
    /// <list type="bullet">
    /// <item>A toolbar with the defined <see cref="ToolBarItemCollection" />.</item>
    /// <item>A Header with a title, description and icon.</item>
    /// <item>A panel for the page itself.</item>
    /// <item>A collection of <see cref="DefaultButton" />.</item>
    /// </list>
    /// </summary>
    [ToolboxItem(false)]
    public partial class WizardHost : UserControl, IWizardHost
    {
        private const int ToolbarBack = 0;

        private const int ToolbarNext = 1;

        private const int ToolbarHelp = 2;

        private const int DefaultbuttonCancel = 0;

        private const int DefaultbuttonNext = 1;

        private const int DefaultbuttonBack = 2;

        private readonly IWizardEngine _wizardEngine;

        private readonly IExtendedWizardEngine _extendedWizardEngine;

        private DefaultButtonCollection _defaultButtonCollection;

        private IToolBarItemCollection _defaulToolBarItemCollection;

        private IToolBarItemCollection _customToolBarItemCollection;

        private WizardToolbarButton _maximizeButton;

        private IWizardPage _currentPage;

        private IWizardPageExtendedInfo _lastPageExtendedInfo;

        /// <summary>
        /// Receives all disposable objects this instance has to dispose.
        /// </summary>
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// The vertical resolution of the control's surface.
        /// </summary>
        private readonly float _dpiY = 96f;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardHost" /> class.
        /// </summary>
        /// <param name="wizardEngine">The wizard engine to use.</param>
        public WizardHost(object wizardEngine)
        {
            this.InitializeComponent();

            using (var graphics = this.CreateGraphics())
            {
                this._dpiY = graphics.DpiY;
            }

            // Set wizard logo and remove extended header at wizrd surface
            this._headerPanel.ExtendedTitle = string.Empty;
            this._headerPanel.ExtendedText = string.Empty;
            this._headerPanel.Logo = EH.Fdm.Common.Branding.Properties.Resources.WizardLogo;

            this._wizardEngine = wizardEngine as IWizardEngine;
            this._extendedWizardEngine = wizardEngine as IExtendedWizardEngine;
            if (this._wizardEngine == null)
            {
                return;
            }

            this._currentPage = this._wizardEngine.Initialize(this);
            this.Size = this._wizardEngine.MaxPageSize;

            this.CreateDefaultButtons();
            this.AddButtonsToToolbar();
            this.UpdateDefaultButtons();
            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonNext]).Visible = this._wizardEngine.NextPageAvailable;
            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonBack]).Visible = this._wizardEngine.PreviousPageAvailable;

            if (this._currentPage != null)
            {
                this.m_MainPanel.Controls.Add(this._currentPage.Page);
                this._currentPage.Page.Dock = DockStyle.Fill;
                this._currentPage.PageStateChanged += this.HandleStateChanged;
                this._currentPage.Activate(this._defaultButtonCollection, true);

                this._headerPanel.TitleText = this._currentPage.HeaderString;
                this._headerPanel.Image = this._wizardEngine.HeaderImage;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the header space shall be presented minimized or not.
        /// </summary>
        public bool IsHeaderSpaceMinimized { get; set; }

        /// <summary>
        /// Gets or sets a flag that provides an exclusive visible state acccess to the bottom buttons.
        /// In other words, if this flag is set to true then the <see cref="BottomButtonsVisible"/> is completely 
        /// locked - even a minimize button is not able to influence the visibility.
        /// </summary>
        public bool HasBottomButtonsExclusiveVisibleStateAccess { get; set; }

        /// <summary>
        /// Sets text of default button (toolstrip item tooltip respectively) at passed position to defined value.
        /// </summary>
        /// <param name="buttonIndex">Index of default button to re text.</param>
        /// <param name="buttonText">Text of default button.</param>
        public void SetDefaultButtonText(int buttonIndex, string buttonText)
        {
            if (0 <= buttonIndex && buttonIndex < this._defaultButtonCollection.Count)
            {
                this._defaultButtonCollection[buttonIndex].Text = buttonText;
            }

            if (!this.m_ToolStrip.IsDisposed && 0 <= buttonIndex && buttonIndex < this.m_ToolStrip.Items.Count)
            {
                this.m_ToolStrip.Items[buttonIndex].ToolTipText = buttonText;
            }
        }

        /// <summary>
        /// Toggles the tooltip text of the toolbar icon at the passed index.
        /// </summary>
        /// <param name="buttonIndex">The button index.</param>
        /// <param name="tooltipText">Tooltip text.</param>
        public void SetToolBarButtonTooltipText(int buttonIndex, string tooltipText)
        {
            if (buttonIndex < 0 || buttonIndex >= this._defaulToolBarItemCollection.Count)
            {
                return;
            }

            ((ToolBarButtonInfo)this._defaulToolBarItemCollection[buttonIndex]).TooltipText = tooltipText;
        }

        /// <summary>
        /// Switches the visibility of the bottom buttons collection.
        /// </summary>
        /// <value>
        /// <c>true</c> if toggled on; otherwise, <c>false</c>.
        /// </value>
        public bool BottomButtonsVisible
        {
            get { return Math.Abs(this.m_tablePanel.RowStyles[3].Height - 0) >= 0.0001; }

            set
            {
                // Sets exclusive visible state access
                if (this.HasBottomButtonsExclusiveVisibleStateAccess)
                {
                    return;
                }

                // If the visibility state has changed, change the height of steps buttons
                if (this.BottomButtonsVisible != value)
                {
                    this.m_tablePanel.RowStyles[3].Height = value ? 38 : 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets the delegate method for RequestClose event.
        /// </summary>
        private EventHandler<EventArgs> _requestClose;

        /// <summary>
        /// Occurs when the close event is requested.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose
        {
            add { this._requestClose += (value); }
            remove { this._requestClose -= (value); }
        }

        /// <summary>
        /// Creates the default buttons.
        /// </summary>
        private void CreateDefaultButtons()
        {
            #region ToolBarItemCollection

            this._defaulToolBarItemCollection = new ToolBarItemCollection();

            var back = new ToolBarButtonInfo(SharedUserInterface.Str_Back, Resources.back);
            back.ButtonClick += this.OnBackButtonClick;
            this._defaulToolBarItemCollection.Add(back);

            var next = new ToolBarButtonInfo(SharedUserInterface.Str_Next, Resources.next);
            next.ButtonClick += this.OnNextButtonClick;
            this._defaulToolBarItemCollection.Add(next);

            var help = new ToolBarButtonInfo(SharedUserInterface.Str_Help, Resources.help);
            help.ButtonClick += this.OnHelpButtonClick;
            this._defaulToolBarItemCollection.Add(help);

            #endregion

            #region DefaultButtonCollection

            this._defaultButtonCollection = new DefaultButtonCollection();

            var cancel = new DefaultButton(DefaultButtonType.Cancel, SharedUserInterface.Str_Cancel);
            cancel.ButtonClick += this.OnCancelButtonClick;
            this._defaultButtonCollection.Add(cancel);
            var cuttonCancel = new WizardDefaultButton(cancel, null, Resources.cancel);
            this._disposables.Add(cuttonCancel);
            cuttonCancel.TabIndex = 3;
            this.m_FlowLayoutPanel.Controls.Add(cuttonCancel);

            var buttonNext = new DefaultButton(DefaultButtonType.Next, SharedUserInterface.Str_Next);
            buttonNext.ButtonClick += this.OnNextButtonClick;
            this._defaultButtonCollection.Add(buttonNext);
            var buttonNext1 = new WizardDefaultButton(buttonNext, next, Resources.next);
            this._disposables.Add(buttonNext1);
            buttonNext1.TabIndex = 2;
            this.m_FlowLayoutPanel.Controls.Add(buttonNext1);

            var save = new DefaultButton(DefaultButtonType.Save, SharedUserInterface.Str_Save) { Visible = false };
            var buttonSave = new WizardDefaultButton(save, null, Resources.save);
            this._disposables.Add(buttonSave);
            buttonSave.TabIndex = 2;
            buttonSave.Visible = false;
            this.m_FlowLayoutPanel.Controls.Add(buttonSave);

            // Hidden as Save is; a page that takes it gives it its text, image and click (the online read-out's memory card button).
            var options = new DefaultButton(DefaultButtonType.Options, string.Empty) { Visible = false };
            var buttonOptions = new WizardDefaultButton(options, null, null);
            this._disposables.Add(buttonOptions);
            buttonOptions.TabIndex = 2;
            buttonOptions.Visible = false;
            this.m_FlowLayoutPanel.Controls.Add(buttonOptions);

            // Hidden as Options is; a page that takes it gives it its text and click (the visualization's template create-new button).
            var custom1 = new DefaultButton(DefaultButtonType.Custom1, string.Empty) { Visible = false };
            var buttonCustom1 = new WizardDefaultButton(custom1, null, null);
            this._disposables.Add(buttonCustom1);
            buttonCustom1.TabIndex = 2;
            buttonCustom1.Visible = false;
            this.m_FlowLayoutPanel.Controls.Add(buttonCustom1);

            var buttonBack = new DefaultButton(DefaultButtonType.Back, SharedUserInterface.Str_Back);
            buttonBack.ButtonClick += this.OnBackButtonClick;
            this._defaultButtonCollection.Add(buttonBack);
            var buttonBack1 = new WizardDefaultButton(buttonBack, back, Resources.back);
            this._disposables.Add(buttonBack1);
            buttonBack1.TabIndex = 1;
            this.m_FlowLayoutPanel.Controls.Add(buttonBack1);

            this._defaultButtonCollection.Add(save);
            this._defaultButtonCollection.Add(options);
            this._defaultButtonCollection.Add(custom1);

            #endregion
        }

        private void AddButtonsToToolbar()
        {
            // Add all default buttons
            foreach (var item in this._defaulToolBarItemCollection)
            {
                var toolBarButton = item as IToolBarButtonInfo;
                if (toolBarButton != null && toolBarButton != this._defaulToolBarItemCollection[ToolbarHelp])
                {
                    var button = new WizardToolbarButton(toolBarButton);
                    this.m_ToolStrip.Items.Add(button);
                }
            }

            // Add context-specific buttons
            this._customToolBarItemCollection = this._wizardEngine.ToolBarItems;
            foreach (var item in this._customToolBarItemCollection)
            {
                var toolBarButton = item as ToolBarButtonInfo;
                if (toolBarButton != null)
                {
                    WizardToolbarButton button = new WizardToolbarButton(toolBarButton);

                    // Keep the button to dispose it together with this instance
                    this._disposables.Add(button);

                    // Propagate state and visibility information to toolbar button
                    button.Enabled = toolBarButton.Enabled;
                    button.Visible = toolBarButton.Visible;

                    // Check for maximize/minimize button and register click handler method
                    if (toolBarButton.TooltipText == Visualization.Str_Maximize)
                    {
                        toolBarButton.ButtonClick += this.OnMaximizeMinimizeButtonClick;
                        this._maximizeButton = button;
                    }

                    this.m_ToolStrip.Items.Add(button);
                }
                else
                {
                    var toolbarSeparator = item as IToolbarSeparator;
                    if (toolbarSeparator != null)
                    {
                        this.m_ToolStrip.Items.Add(new ToolStripSeparator());
                    }
                }
            }

            // Add help button
            this.m_ToolStrip.Items.Add(new WizardToolbarButton((ToolBarButtonInfo)this._defaulToolBarItemCollection[ToolbarHelp]));
        }

        private void UpdateDefaultButtons()
        {
            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonBack]).Enabled = this._wizardEngine.PreviousPageAvailable;
            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonNext]).Enabled = false;

            ((ToolBarButtonInfo)this._defaulToolBarItemCollection[ToolbarBack]).Enabled = this._wizardEngine.PreviousPageAvailable;
            ((ToolBarButtonInfo)this._defaulToolBarItemCollection[ToolbarNext]).Enabled = false;
        }

        private void LoadPage(IWizardPage wizardPage, bool forward)
        {
            if (wizardPage == null)
            {
                throw new ArgumentNullException("wizardPage");
            }

            this._currentPage.Deactivate();

            this._currentPage.PageStateChanged -= this.HandleStateChanged;
            this.DeregisterLastPageExtendedHeaderChanged();
            this.m_MainPanel.Controls.Clear();

            wizardPage.PageStateChanged += this.HandleStateChanged;
            this._currentPage = wizardPage;

            this.UpdateDefaultButtons();
            this.m_MainPanel.Controls.Add(this._currentPage.Page);
            this._currentPage.Page.Dock = DockStyle.Fill;
            this._currentPage.Activate(this._defaultButtonCollection, forward);

            this._headerPanel.TitleText = this._currentPage.HeaderString;
            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonNext]).Visible = this._wizardEngine.NextPageAvailable;
            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonBack]).Visible = this._wizardEngine.PreviousPageAvailable;

            if (this._extendedWizardEngine != null)
            {
                bool showHorizontalScrollbar;
                this._lastPageExtendedInfo = this._extendedWizardEngine.CurrentPageExtendedInfo;
                if (this._lastPageExtendedInfo != null)
                {
                    showHorizontalScrollbar = this._lastPageExtendedInfo.ShowHorizontalScrollbar;
                    this._headerPanel.ExtendedTitle = this._lastPageExtendedInfo.ExtendedTitle;
                    this._headerPanel.ExtendedText = this._lastPageExtendedInfo.ExtendedText;
                    this._lastPageExtendedInfo.ExtendedHeaderChanged += this.LastPageExtendedInfoOnExtendedHeaderChanged;
                }
                else
                {
                    showHorizontalScrollbar = false;

                    // For header graphics mode without extended info (e.g. power meter measurement)
                    this._headerPanel.ExtendedText = string.Empty;
                    this._headerPanel.ExtendedTitle = string.Empty;
                }

                this.AutoScrollMinSize = new Size(0, 0);
                if (this.IsHeaderSpaceMinimized)
                {
                    this._dummyPanel.Height = 0;
                    this._headerPanel.Height = Convert.ToInt32(44 * this._dpiY / 96);
                }
                else
                {
                    this._dummyPanel.Height = 20;
                    this._headerPanel.Height = Convert.ToInt32(44 * this._dpiY / 96);
                }

                if (showHorizontalScrollbar)
                {
                    this.AutoScrollMinSize = new Size(1100, 0);
                }
            }
        }

        private void LastPageExtendedInfoOnExtendedHeaderChanged(object sender, EventArgs e)
        {
            this._headerPanel.ExtendedTitle = this._lastPageExtendedInfo.ExtendedTitle;
            this._headerPanel.ExtendedText = this._lastPageExtendedInfo.ExtendedText;
        }

        #region Event handlers
        /// <summary>
        /// Handles the back button event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnBackButtonClick(object sender, EventArgs e)
        {
            if (!this._wizardEngine.PreviousPageAvailable)
            {
                return;
            }

            this.LoadPage(this._wizardEngine.PreviousPage(), false);
        }

        /// <summary>
        /// Handles the next button event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnNextButtonClick(object sender, EventArgs e)
        {
            if (!this._currentPage.IsValid)
            {
                return;
            }

            if (this._wizardEngine.NextPageAvailable)
            {
                this.LoadPage(this._wizardEngine.NextPage(), true);
            }
        }

        /// <summary>
        /// Handles the cancel button event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            var requestClose = this._requestClose;
            if (requestClose != null)
            {
                requestClose(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the help button event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            this._wizardEngine.HelpRequest();
        }

        /// <summary>
        /// Handles the Maximize/minimize button event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnMaximizeMinimizeButtonClick(object sender, EventArgs e)
        {
            this.BottomButtonsVisible = !this.BottomButtonsVisible;
        }

        /// <summary>
        /// Handles the state changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PageStateChangedEventArgs" /> instance containing the event data.</param>
        private void HandleStateChanged(object sender, PageStateChangedEventArgs args)
        {
            if (this._wizardEngine.NextPageAvailable)
            {
                ((DefaultButton)this._defaultButtonCollection[DefaultbuttonNext]).Enabled = args.AllowNext;
                ((ToolBarButtonInfo)this._defaulToolBarItemCollection[ToolbarNext]).Enabled = args.AllowNext;
            }

            if (this._wizardEngine.PreviousPageAvailable)
            {
                ((DefaultButton)this._defaultButtonCollection[DefaultbuttonBack]).Enabled = args.AllowPrevious;
                ((ToolBarButtonInfo)this._defaulToolBarItemCollection[ToolbarBack]).Enabled = args.AllowPrevious;
            }

            ((DefaultButton)this._defaultButtonCollection[DefaultbuttonCancel]).Enabled = args.AllowCancel;
        }

        /// <summary>
        /// Handlers the header panel double click on maximume chart diaplay.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void HandlerHeaderPanelDoubleClick(object sender, EventArgs e)
        {
            if (this._currentPage.HeaderString == Visualization.Str_ChartStep4)
            {
                if (this._maximizeButton == null)
                {
                    throw new ArgumentNullException("sender");
                }

                // Perform same actions as if theb button itself were clicked
                this._maximizeButton.PerformClick();
            }
        }
        #endregion

        private void DeregisterLastPageExtendedHeaderChanged()
        {
            if (this._lastPageExtendedInfo != null)
            {
                this._lastPageExtendedInfo.ExtendedHeaderChanged -= this.LastPageExtendedInfoOnExtendedHeaderChanged;
                this._lastPageExtendedInfo = null;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged 
        /// resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DeregisterLastPageExtendedHeaderChanged();

                if (this._currentPage != null)
                {
                    this._currentPage.PageStateChanged -= this.HandleStateChanged;
                }

                this.m_MainPanel.Controls.Clear();

                if (this.components != null)
                {
                    this.components.Dispose();
                }

                foreach (var disposable in this._disposables)
                {
                    disposable.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
