/*
 * Builds a settings dialog with an explorer bar on the left and a host panel on the right. Which
 * sub-pages it shows depends on the live view type given to the constructor: no value gives main
 * settings, event filter and channel settings, while line chart, bar graph and digital gauge each
 * get their own main settings page plus a channel settings page. Each sub-page is kept both in
 * _currentPages and as the Tag of its explorer item, so selecting an item can host it directly.
 * Load, save and validate run over _currentPages in insertion order. OK validates every sub-page,
 * saves them and then raises CloseWindow, and the help button opens a topic chosen by the same
 * live view type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView;
using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp {
    /// <summary>
    /// User control providing the view for chart set up. 
    /// </summary>
    public partial class ChartSetUpPage : UserControl, ISetUpPageInfo
    {
        #region Constant Fields

        /// <summary>
        /// Key of the single explorer group. Each setup method adds a group under this key and then
        /// looks it up again by the same key to add items.
        /// </summary>
        private const string EXBAR_GROUP = "MainGroup";
        /// <summary>
        /// Item keys. OnExplorerActiveItemChanged compares the active item's key against these to
        /// choose the group box caption, so an item added under another key leaves the previous
        /// caption in place.
        /// </summary>
        private const string MAIN_SETTINGS = "MainSettings";
        private const string EVENT_FILTER = "EventFilter";
        private const string CHANNEL_SETTINGS = "ChannelSettings";

        #endregion

        #region Private Fields

        /// <summary>
        /// Sub-pages for the chosen view, in the order they were added; LoadSetUp, SaveSetUp,
        /// ValidateBeforeSaving and the cancel handler all walk this order.
        /// </summary>
        private readonly Collection<ISetUpPageInfo> _currentPages = new Collection<ISetUpPageInfo>();
        /// <summary>
        /// Null means the offline chart setup. The value is kept after construction so the help
        /// button can pick the matching topic.
        /// </summary>
        private readonly LiveViewType? _liveViewType;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor of <see cref="ChartSetUpPage"/>
        /// </summary>
        public ChartSetUpPage(IChartSetUpState setUpState,
                              VisuWizardState visuWizardState,
                              IDictionary<string, IChannelSetUpState> channelSetUpStates,
                              LiveViewType? liveViewType) {
            // Must run before any setup method, because those methods add groups and items to
            // m_Explorer, which the designer code creates.
            InitializeComponent();
            _liveViewType = liveViewType;
            // With no live view type the offline layout is built, the only one with an event
            // filter page.
            if (!liveViewType.HasValue) {
                SetupOfflineViewPage(setUpState, visuWizardState, channelSetUpStates);
                return;
            }
            // A value outside these three cases builds no pages. _currentPages then stays empty,
            // so load and save do nothing, validation returns true and the explorer bar has no
            // group.
            switch (liveViewType.Value) {
                case LiveViewType.LineChart:
                    SetupLiveViewPage(setUpState, visuWizardState, channelSetUpStates);
                    break;
                case LiveViewType.Bargraph:
                    SetupBarGraphPage(setUpState, channelSetUpStates);
                    break;
                case LiveViewType.DigitalGauge:
                    SetupDigitalPage(setUpState, channelSetUpStates);
                    break;
            }
        }

        #endregion

        #region Implementation of ISetUpPageInfo

        /// <summary>
        /// Load all the the values currently set up
        /// </summary>
        public void LoadSetUp() {
            // Delegates to each sub-page in insertion order. For example, in the offline layout
            // this is main settings, then event filter, then channel settings.
            foreach (var page in _currentPages) {
                page.LoadSetUp();
            }
        }

        /// <summary>
        /// Save all the the values currently set up
        /// </summary>
        public void SaveSetUp() {
            foreach (var page in _currentPages) {
                page.SaveSetUp();
            }
        }

        /// <summary>
        /// Performs validation checks before saving all the the values currently set up.
        /// </summary>
        /// <returns><c>true</c> if saving succeed, otherwise <c>false</c>.</returns>
        public bool ValidateBeforeSaving() {
            // Stops at the first sub-page that fails, so later pages are not validated. In the
            // offline layout, a failing event filter page means channel settings are never
            // checked.
            foreach (var page in _currentPages) {
                if (!page.ValidateBeforeSaving()) {
                    return false;
                }
            }
            // Also reached when _currentPages is empty, so an empty setup counts as valid.
            return true;
        }

        /// <summary>
        /// Gets the user control linked with this object.
        /// </summary>
        public UserControl Page {
            // Returns the control itself, so a container can host this composite page the same way
            // as any single sub-page.
            get { return this; }
        }

        /// <summary>
        /// Occurs when user cicks on ok or cancel button so that we need to close the containing window.
        /// </summary>
        public event EventHandler<EventArgs> CloseWindow;

        #endregion

        #region Protected methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // components is the designer's container; it is disposed only on an explicit dispose,
            // not from a finalizer.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Setup for offline view.
        /// </summary>
        private void SetupOfflineViewPage(IChartSetUpState setUpState,
                                          VisuWizardState visuWizardState,
                                          IDictionary<string, IChannelSetUpState> channelSetUpStates) {
            // Starts the sub-page list fresh; the order of the Add calls below decides the load,
            // save and validate order.
            _currentPages.Clear();
            var mainSettings = new ChartMainSettingsPage(setUpState) {
                Dock = DockStyle.Fill
            };
            var eventFilter = new EventFilterPage(setUpState, visuWizardState) {
                Dock = DockStyle.Fill
            };
            // Null tells the channel settings page it serves the offline chart rather than a live
            // view type.
            var channelSettings = new ChannelsSettingsPage(channelSetUpStates, null) {
                Dock = DockStyle.Fill
            };
            _currentPages.Add(mainSettings);
            _currentPages.Add(eventFilter);
            _currentPages.Add(channelSettings);
            // The group must be in m_Explorer.Groups before the items below, which fetch it back
            // by EXBAR_GROUP.
            var exbarGroup = new UltraExplorerBarGroup(EXBAR_GROUP);
            m_Explorer.Groups.Add(exbarGroup);
            // Tag holds the sub-page itself, which OnExplorerActiveItemChanged reads to decide
            // what to host.
            var exbarItem = new UltraExplorerBarItem(MAIN_SETTINGS) {
                Text = Resources.Str_MainSettings,
                Tag = mainSettings,
            };
            // StateButton style lets the item show a checked state, and AllowEdit set to False
            // keeps the user from editing the item text in place.
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            exbarItem = new UltraExplorerBarItem(EVENT_FILTER) {
                Text = Resources.Str_EventFilter,
                Tag = eventFilter,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.FilterSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.FilterSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            exbarItem = new UltraExplorerBarItem(CHANNEL_SETTINGS) {
                Text = Resources.Str_ChannelSetting,
                Tag = channelSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            // Marks the first item added, main settings, as active and checked so it is the
            // initial selection.
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Active = true;
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Checked = true;
        }

        /// <summary>
        /// Setup for live chart.
        /// </summary>
        private void SetupLiveViewPage(IChartSetUpState setUpState,
                                       VisuWizardState visuWizardState,
                                       IDictionary<string, IChannelSetUpState> channelSetUpStates) {
            _currentPages.Clear();
            // The live line chart uses its own main settings page and has no event filter page, so
            // only two items are built.
            var mainSettings = new LiveChartMainSettingsPage(setUpState) {
                Dock = DockStyle.Fill
            };
            // Passing LineChart lets the channel settings page adapt to the live line chart.
            var channelSettings = new ChannelsSettingsPage(channelSetUpStates, LiveViewType.LineChart) {
                Dock = DockStyle.Fill
            };
            _currentPages.Add(mainSettings);
            _currentPages.Add(channelSettings);
            var exbarGroup = new UltraExplorerBarGroup(EXBAR_GROUP);
            m_Explorer.Groups.Add(exbarGroup);
            var exbarItem = new UltraExplorerBarItem(MAIN_SETTINGS) {
                Text = Resources.Str_MainSettings,
                Tag = mainSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            exbarItem = new UltraExplorerBarItem(CHANNEL_SETTINGS) {
                Text = Resources.Str_ChannelSetting,
                Tag = channelSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Active = true;
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Checked = true;
        }

        /// <summary>
        /// Setup for bar graph.
        /// </summary>
        private void SetupBarGraphPage(IChartSetUpState setUpState,
                                       IDictionary<string, IChannelSetUpState> channelSetUpStates) {
            _currentPages.Clear();
            // Bar graph main settings page; like the other live views, it is paired only with
            // channel settings.
            var mainSettings = new BarGraphMainSettingsPagePage(setUpState) {
                Dock = DockStyle.Fill
            };
            // Passing Bargraph lets the channel settings page adapt to the bar graph.
            var channelSettings = new ChannelsSettingsPage(channelSetUpStates, LiveViewType.Bargraph) {
                Dock = DockStyle.Fill
            };
            _currentPages.Add(mainSettings);
            _currentPages.Add(channelSettings);
            var exbarGroup = new UltraExplorerBarGroup(EXBAR_GROUP);
            m_Explorer.Groups.Add(exbarGroup);
            var exbarItem = new UltraExplorerBarItem(MAIN_SETTINGS) {
                Text = Resources.Str_MainSettings,
                Tag = mainSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            exbarItem = new UltraExplorerBarItem(CHANNEL_SETTINGS) {
                Text = Resources.Str_ChannelSetting,
                Tag = channelSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Active = true;
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Checked = true;
        }

        /// <summary>
        /// Setup for digital flake.
        /// </summary>
        private void SetupDigitalPage(IChartSetUpState setUpState,
                                      IDictionary<string, IChannelSetUpState> channelSetUpStates) {
            _currentPages.Clear();
            // Digital gauge main settings page, paired only with channel settings.
            var mainSettings = new DigitalSetUpPage(setUpState) {
                Dock = DockStyle.Fill
            };
            // Passing DigitalGauge lets the channel settings page adapt to the digital gauge.
            var channelSettings = new ChannelsSettingsPage(channelSetUpStates, LiveViewType.DigitalGauge) {
                Dock = DockStyle.Fill
            };
            _currentPages.Add(mainSettings);
            _currentPages.Add(channelSettings);
            var exbarGroup = new UltraExplorerBarGroup(EXBAR_GROUP);
            m_Explorer.Groups.Add(exbarGroup);
            var exbarItem = new UltraExplorerBarItem(MAIN_SETTINGS) {
                Text = Resources.Str_MainSettings,
                Tag = mainSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.GeneralSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            exbarItem = new UltraExplorerBarItem(CHANNEL_SETTINGS) {
                Text = Resources.Str_ChannelSetting,
                Tag = channelSettings,
            };
            exbarItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
            exbarItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AppearancesLarge.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ChannelSettings;
            exbarItem.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            m_Explorer.Groups[EXBAR_GROUP].Items.Add(exbarItem);
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Active = true;
            m_Explorer.Groups[EXBAR_GROUP].Items[0].Checked = true;
        }

        /// <summary>
        /// Event handler for changing explore bar current item.
        /// </summary>
        private void OnExplorerActiveItemChanged(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e) {
            // Cleared first so the host holds at most one sub-page at a time; switching items
            // swaps the control instead of stacking them.
            m_host.Controls.Clear();
            // The caption is chosen by item key, not by the Tag; an item whose key matches none of
            // the three keeps the previous caption.
            if (e.Item.Key == MAIN_SETTINGS) {
                m_pageHostGroupBox.Text = Resources.Str_MainSettings;
            }
            else if (e.Item.Key == EVENT_FILTER) {
                m_pageHostGroupBox.Text = Resources.Str_EventFilter;
            }
            else if (e.Item.Key == CHANNEL_SETTINGS) {
                m_pageHostGroupBox.Text = Resources.Str_ChannelSetting;
            }

            // An item whose Tag is not an ISetUpPageInfo leaves the host empty after the clear
            // above.
            var page = e.Item.Tag as ISetUpPageInfo;
            if (page != null) {
                m_host.Controls.Add(page.Page);
            }
        }

        /// <summary>
        /// Click event of ok button.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e) {
            // If any sub-page rejects its input, nothing is saved and CloseWindow is not raised,
            // so the dialog stays open for correction.
            if (!ValidateBeforeSaving()) {
                return;
            }
            SaveSetUp();
            // The delegate is copied to a local before the null check, so a handler that
            // unsubscribes between the check and the call cannot cause a null reference.
            EventHandler<EventArgs> handler = CloseWindow;
            if (handler != null) {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Click event of cancel button.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e) {
            // Only channel settings pages are asked to undo their changes. No SaveSetUp runs on
            // this path, and CloseWindow is not raised here.
            foreach (var page in _currentPages) {
                var channelsPage = page as ChannelsSettingsPage;
                if (channelsPage != null) {
                    channelsPage.CancelChanges();
                }
            }
        }

        /// <summary>
        /// Used for launching help file online.
        /// </summary>
        private void OnHelpButtonClick(object sender, EventArgs e) {

            // Null live view type means the offline chart, which has its own help topic.
            if (_liveViewType == null) {

                OnlineHelp.OpenHelp(this, OnlineHelpKey.VisualizationChartSettings);
                return;
            }
            // A live view type outside the three cases opens no help.
            switch (_liveViewType.Value) {
                case LiveViewType.LineChart:

                    OnlineHelp.OpenHelp(this, OnlineHelpKey.VisualizationLiveChartSettings);
                    break;
                case LiveViewType.Bargraph:

                    OnlineHelp.OpenHelp(this, OnlineHelpKey.VisualizationLiveBargraphSettings);
                    break;
                case LiveViewType.DigitalGauge:

                    OnlineHelp.OpenHelp(this, OnlineHelpKey.VisualizationLiveDigitalGaugeSettings);
                    break;
            }
        }

        #endregion
    }
}
