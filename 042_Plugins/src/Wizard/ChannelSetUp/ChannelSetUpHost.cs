/*
 * A user control that picks channel set-up sub-pages from the optional live view type, docks them
 * in its panel, and passes each load, validate and save call on to them in list order. With no
 * live view type it hosts a formatting page and a scale page. A line chart, bar graph or digital
 * gauge type gets one matching page, and a dashboard type gets none. ScanChanged is cleared by
 * LoadSetUp and set by SaveSetUp when a scale page reports a change.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    public partial class ChannelSetUpHost : UserControl, ISetUpPageInfo
    {
        /// <summary>
        /// Builds a new ChannelSetUpState, so the sub-pages share a state the caller never holds.
        /// </summary>
        public ChannelSetUpHost(LiveViewType? liveViewType)
            : this(new ChannelSetUpState(), liveViewType)
        {
        }

        /// <summary>
        /// Sets the order in which load, validate and save reach the sub-pages; only InitControls
        /// fills it.
        /// </summary>
        private readonly Collection<ISetUpPageInfo> _subPages = new Collection<ISetUpPageInfo>();

        public ChannelSetUpHost(IChannelSetUpState setUpState, LiveViewType? liveViewType)
        {
            InitControls(setUpState, liveViewType);
        }

        public void LoadSetUp()
        {
            // Cleared first so a flag raised by an earlier save does not outlive a reload.
            ScanChanged = false;
            foreach (var subPage in _subPages)
            {
                subPage.LoadSetUp();
            }
        }

        public void SaveSetUp()
        {
            foreach (var subPage in _subPages)
            {
                subPage.SaveSetUp();
                // Only a ChannelScalePage can raise ScanChanged, and it is checked right after
                // that page's own save; other pages are saved without a check.
                var channelScalePage = subPage as ChannelScalePage;
                if (channelScalePage != null && channelScalePage.IsChanged)
                {
                    ScanChanged = true;
                }
            }
        }

        /// <summary>
        /// Validate parameters before taking them from controls.
        /// </summary>
        /// <returns>
        /// whether it's valid.
        /// </returns>
        public bool ValidateBeforeSaving()
        {
            // Stops at the first sub-page that fails, so later pages are not validated; with no
            // sub-pages the result is true.
            foreach (var subPage in _subPages)
            {
                if (!subPage.ValidateBeforeSaving())
                {
                    return false;
                }
            }
            return true;
        }

        public UserControl Page
        {
            get { return this; }
        }

        public bool ScanChanged { get; private set; }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        /// <param name="setUpState">State of the set up.</param>
        /// <param name="liveViewType">Type of the live view.</param>
        private void InitControls(IChannelSetUpState setUpState, LiveViewType? liveViewType)
        {
            InitializeComponent();
            // Empties both the panel and the list so that only the pages built below are shown and
            // visited.
            m_panel.Controls.Clear();
            _subPages.Clear();

            if (!liveViewType.HasValue)
            {
                var channelFormattingPage = new ChannelFormattingPage(setUpState)
                {
                    Dock = DockStyle.Top
                };
                var channelScalePage = new ChannelScalePage(setUpState)
                {
                    Dock = DockStyle.Top
                };
                _subPages.Add(channelFormattingPage);
                _subPages.Add(channelScalePage);
                // Top-docked controls added later sit higher, so adding the scale page first
                // places the formatting page above it, while the list still visits formatting
                // first.
                m_panel.Controls.Add(channelScalePage.Page);
                m_panel.Controls.Add(channelFormattingPage.Page);
                return;
            }

            Control subPageControl;
            switch (liveViewType.Value)
            {
                case LiveViewType.LineChart:
                    var liveChartChannelSettingsPage = new LiveChartChannelSettingsPage(setUpState)
                    {
                        Dock= DockStyle.Top
                    };
                    _subPages.Add(liveChartChannelSettingsPage);
                    // This page is added to the panel itself rather than through its Page
                    // property.
                    m_panel.Controls.Add(liveChartChannelSettingsPage);
                    break;
                case LiveViewType.Bargraph:
                    // Delete the channel formatting page for the BargraPhndigital setup until all the settings of the BG are allowed.
                    subPageControl = new ChannelBarGraphSetUpPage(setUpState)
                    {
                        Dock = DockStyle.Top
                    };
                    // Cast to the interface so this page joins the load, validate and save loops.
                    _subPages.Add(subPageControl as ISetUpPageInfo);
                    m_panel.Controls.Add(subPageControl);
                    break;
                case LiveViewType.DigitalGauge:
                    // Delete the channel formatting page for the BargraPhndigital setup until all the settings of the 
                    // digital are allowed.

                    subPageControl = new ChannelDigitalSetUpPage(setUpState)
                    {
                        Dock = DockStyle.Top
                    };
                    _subPages.Add(subPageControl as ISetUpPageInfo);
                    m_panel.Controls.Add(subPageControl);
                    break;
                // No page is hosted, so load and save do nothing, validation passes and
                // ScanChanged stays false.
                case LiveViewType.DashBoard:
                    break;
            }
        }
    }
}
