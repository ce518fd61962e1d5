/*
 * Shows one device's legend entries as fixed-height rows in a scrolling panel, under the device
 * name and an optional time range, with up and down buttons that move through the rows one at a
 * time. The constructor only stores the data. The first parent change sizes the control and sets
 * the scroll range, and Initialize creates one ChartLegendItem per legend entry. The scroll offset
 * is kept in _currentPosition, which moves in steps of ChartLegendItem.LEGEND_ITEM_HEIGHT between
 * StartPosition and _stopPosition and is written into the panel's vertical scroll value. The
 * group's width only ever grows, to fit the widest item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    public partial class ChartLegendItemGroup : UserControl
    {
        /// <summary>
        /// Number of rows shown before the user extends the list; groups with fewer entries show
        /// all of them.
        /// </summary>
        private const int InitialMaxItemCount = 5;
        /// <summary>
        /// Scroll offset of the top row; later positions are StartPosition plus whole multiples of
        /// the row height.
        /// </summary>
        private const int StartPosition = 1;

        private readonly int _totalItemCount;
        private readonly bool _showTimeRange;
        private readonly LegendItemsCollection _legendItems;

        private int _currentPosition;
        private int _visibleItemCount;
        /// <summary>
        /// Largest scroll offset, reached when the last row sits at the bottom of the visible area.
        /// </summary>
        private int _stopPosition;
        /// <summary>
        /// Makes the parent-change handler size the control and capture OriginalHeight only on the
        /// first parent change.
        /// </summary>
        private bool _isControlAdded;

        private readonly IList<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// The parameterless constructor leaves the item count at zero and does not hook
        /// ParentChanged, so Initialize adds no rows.
        /// </summary>
        public ChartLegendItemGroup()
        {
            InitializeComponent();
        }

        public ChartLegendItemGroup(string deviceName, bool showTimeRange, string timeRange,
                                    LegendItemsCollection legendItems)
        {
            if (legendItems == null)
            {
                throw new ArgumentNullException("legendItems");
            }

            InitializeComponent();

            var totalLength = legendItems.Count;
            _showTimeRange = showTimeRange;
            m_deviceName.Text = deviceName;
            if (showTimeRange)
            {
                m_timeRange.Visible = true;
                m_timeRange.Text = timeRange;
            }
            else
            {
                m_timeRange.Visible = false;
            }
            
            _totalItemCount = totalLength;
            // Example: 8 entries show 5 rows, while 3 entries show 3.
            _visibleItemCount = totalLength >= InitialMaxItemCount ? InitialMaxItemCount : totalLength;
            _legendItems = legendItems;
            // Sizing waits for the first parent change, which runs ShowVisibleItems.
            ParentChanged += OnChartLegendItemGroupParentChanged;
        }

        public event EventHandler<LegendItemCheckEventArgs> CheckChanged;

        public event EventHandler<LegendItemCheckEventArgs> LegendItemClick;

        /// <summary>
        /// Initializing the control and building the items in the control.
        /// </summary>
        public void Initialize()
        {
            int maxWidth = 100;
            for(int i = 0; i < _totalItemCount; i++)
            {
                ChartLegendItem legendItem = new ChartLegendItem(m_deviceName.Text, _legendItems[i]);
                _disposables.Add(legendItem);
                // This adds the group's current handler list to the item, so only subscribers
                // attached to this group before Initialize runs receive the forwarded events.
                legendItem.CheckChanged += CheckChanged;
                legendItem.LegendItemClick += LegendItemClick;
                // Items that resize later can widen the group through IncreaseWidthIfNecessary.
                legendItem.SizeChanged += LegendItemOnSizeChanged;
                m_panel.Controls.Add(legendItem);
                if (maxWidth < legendItem.MaxWidth)
                {
                    maxWidth = legendItem.MaxWidth;
                }
            }

            // Width is set to the widest item, but never less than 100.
            Width = maxWidth;

            // When binding the data, the top item position might change, hence set the position back.
            m_panel.VerticalScroll.Value = _currentPosition;
        }

        /// <summary>
        /// Extending one visible item in the list. Typically this should be called when 
        /// the device is expanded by user.
        /// </summary>
        public void ExtendOneVisibleItem()
        {
            // Each call adds one row until every entry is visible, and through ShowVisibleItems it
            // scrolls back to the top.
            if(_visibleItemCount < _totalItemCount)
            {
                ++_visibleItemCount;
                ShowVisibleItems();
            }
        }

        /// <summary>
        /// Resetting the visible items. Typically this should be called when the device is closed by user.
        /// </summary>
        public void ResetVisibleItems()
        {
            _visibleItemCount = _totalItemCount >= InitialMaxItemCount ? InitialMaxItemCount : _totalItemCount;
            ShowVisibleItems();
        }

        public void RefreshLegendItemColor()
        {
            // Every control in the panel is cast to ChartLegendItem, so the panel must hold only
            // the items that Initialize added.
            foreach (var item in m_panel.Controls)
            {
                ((ChartLegendItem)item).RefreshLegendItemColor();
            }
        }

        public void DrawLiveLegend(ITopologyService topologyService, ILiveViewTemplate liveViewTemplate, List<ILiveChannelData> liveData)
        {
            foreach (var item in m_panel.Controls)
            {
                ((ChartLegendItem)item).DrawLiveLegend(topologyService, liveViewTemplate, liveData);
                IncreaseWidthIfNecessary((ChartLegendItem)item);
            }
        }

        #region PrivateMethods
        
        private void ShowVisibleItems()
        {
            // Resets to the top row. With 8 entries, 5 visible and 22-pixel rows, the stop
            // position is 22 * 3 + 1 = 67, so the top row can sit at 1, 23, 45 or 67.
            _currentPosition = StartPosition;
            // we have a fixed height for chart legend item which is 22.
            _stopPosition = ChartLegendItem.LEGEND_ITEM_HEIGHT * (_totalItemCount - _visibleItemCount) + StartPosition;

            // The height fits exactly the visible rows plus the device name label, and also the
            // time range label when it is shown.
            Height = ChartLegendItem.LEGEND_ITEM_HEIGHT * _visibleItemCount + m_deviceName.Height;
            if (_showTimeRange)
            {
                Height += m_timeRange.Height;
            }

            // The buttons appear only when some entries are hidden; at the top, only downward
            // scrolling is possible.
            m_up.Visible = _totalItemCount  > _visibleItemCount;
            m_down.Visible = _totalItemCount  > _visibleItemCount;
            m_up.Enabled = false;
            m_down.Enabled = true;
            m_panel.VerticalScroll.Minimum = _currentPosition;
            m_panel.VerticalScroll.Maximum = _stopPosition;
            m_panel.VerticalScroll.Value = m_panel.VerticalScroll.Minimum;
        }       
       
        /// <summary>
        /// Moves up one row if that stays at or above StartPosition, and disables Up on reaching
        /// it; Down is re-enabled whenever a row below can still be scrolled to.
        /// </summary>
        private void OnUpButtonClick(object sender, EventArgs e)
        {
            // we have a fixed height for chart legend item which is 22.
            if (_currentPosition - ChartLegendItem.LEGEND_ITEM_HEIGHT >= StartPosition)
            {
                _currentPosition -= ChartLegendItem.LEGEND_ITEM_HEIGHT;
                m_panel.VerticalScroll.Value = _currentPosition;
                if(_currentPosition == StartPosition)
                {
                    m_up.Enabled = false;
                }
            }
            // we have a fixed height for chart legend item which is 22.
            if (_currentPosition + ChartLegendItem.LEGEND_ITEM_HEIGHT <= _stopPosition)
            {
                m_down.Enabled = true;
            }
        }

        /// <summary>
        /// Mirrors OnUpButtonClick: with a stop of 67, a click at 45 moves to 67 and disables Down,
        /// and Up becomes enabled.
        /// </summary>
        private void OnDownButtonClick(object sender, EventArgs e)
        {
            // we have a fixed height for chart legend item which is 22.
            if (_currentPosition + ChartLegendItem.LEGEND_ITEM_HEIGHT <= _stopPosition)
            {
                _currentPosition += ChartLegendItem.LEGEND_ITEM_HEIGHT;
                m_panel.VerticalScroll.Value = _currentPosition;
                if (_currentPosition == _stopPosition)
                {
                    m_down.Enabled = false;
                }
            }
            // we have a fixed height for chart legend item which is 22.
            if (_currentPosition - ChartLegendItem.LEGEND_ITEM_HEIGHT >= StartPosition)
            {
                m_up.Enabled = true;
            }
        }

        private void OnChartLegendItemGroupParentChanged(object sender, EventArgs e)
        {
            if (!_isControlAdded)
            { 
                ShowVisibleItems();
                // Records the collapsed height, with at most InitialMaxItemCount rows, as set by
                // this first sizing.
                OriginalHeight = Height;
                _isControlAdded = true;
            }
        }

        private void LegendItemOnSizeChanged(object sender, EventArgs e)
        {
            ChartLegendItem item = (ChartLegendItem) sender;
            IncreaseWidthIfNecessary(item);
        }

        /// <summary>
        /// Only ever widens the group; a narrower item leaves Width unchanged.
        /// </summary>
        private void IncreaseWidthIfNecessary(ChartLegendItem legendItem)
        {
            if (Width < legendItem.MaxWidth)
            {
                Width = legendItem.MaxWidth;
            }
        }

        public int OriginalHeight { get; private set; }

        #endregion
    }
}
