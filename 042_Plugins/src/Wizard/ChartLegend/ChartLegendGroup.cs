/*
 * Stacks one item group per device in a scrolling panel and widens itself to fit the widest group.
 * A resize hands spare height out to the groups one item at a time, then sets up up/down buttons
 * that scroll the panel one group per click. The initializing flag stops the resize handler from
 * refilling while the constructor or SetHeight changes the size. The check and click events are
 * passed on by attaching this control's current handlers to each group as it is added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.LiveDataInterfaces;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolTip;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    public partial class ChartLegendGroup : UserControl
    {
        public event EventHandler<LegendItemCheckEventArgs> CheckChanged;
        public event EventHandler<LegendItemCheckEventArgs> LegendItemClick;

        public ITopologyService TopologyService { get; set; }

        /// <summary>
        /// Pixels kept back from Height before the spare room for extra items is worked out.
        /// </summary>
        private const int MARGIN_HEIGHT = 60;

        private readonly IList<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// Index of the group scrolled to the top by the buttons; a resize resets it to 0.
        /// </summary>
        private int _currentControlIndex = 0;
        private bool _isInitialzing;
        private bool _allowFillUpBlankHeight = true;

        public ChartLegendGroup()
        {
            _isInitialzing = true;
            InitializeComponent();

            // The panel starts at the top, so only scrolling down makes sense at first.
            m_up.Enabled = false;
            m_down.Enabled = true;
            m_up.Visible = false;
            m_down.Visible = false;

            _isInitialzing = false;
        }

        // 高度可能変動したとき、高さ計算をスキップする。
        public void SetHeight(int height)
        {
            // Setting Height raises Resize, and the flag makes ChartLegendGroupResize skip
            // FillUpBlankHeight for this change.
            _isInitialzing = true;
            Height = height;
            _isInitialzing = false;
        }

        public void SetReduceData(string reduceData)
        {
            m_reduceData.Text = reduceData;
            var info = new UltraToolTipInfo();
            _disposables.Add(info);
            info.ToolTipText = reduceData;
            _ultraToolTipManager.SetUltraToolTip(m_reduceData, info);
        }

        public void SetInvalidCheckSum(string invalidCheckSum)
        {
            m_invalidCheckSum.Text = invalidCheckSum;
            var info = new UltraToolTipInfo();
            _disposables.Add(info);
            info.ToolTipText = invalidCheckSum;
            _ultraToolTipManager.SetUltraToolTip(m_invalidCheckSum, info);
        }

        public void AddLegendItems(string deviceName, bool showTimeRange, string timeRange, LegendItemsCollection legendItems)
        {
            var groupControl = new ChartLegendItemGroup(deviceName, showTimeRange, timeRange, legendItems);
            _disposables.Add(groupControl);
            // This subscribes the handlers attached at this moment, so handlers added to this
            // control later are not passed on by groups already added.
            groupControl.CheckChanged += CheckChanged;
            groupControl.LegendItemClick += LegendItemClick;
            groupControl.SizeChanged += ChartLegendItemGroupOnSizeChanged;
            groupControl.Initialize();
            m_panel.Controls.Add(groupControl);

            // The first group sets the width to its own width plus 20 pixels of padding, and later
            // groups can only widen it: with groups 180, 150 and 210 wide, the width goes 200,
            // 200, 230.
            if (m_panel.Controls.Count == 1)
            {
                Width = groupControl.Width + 20;
            }
            else if (Width < groupControl.Width + 20)
            {
                Width = groupControl.Width + 20;
            }
        }

        public void RefreshLegendItemColor()
        {
            foreach (ChartLegendItemGroup groupControl in m_panel.Controls)
            {
                groupControl.RefreshLegendItemColor();
            }
        }

        public void FillUpBlankHeight()
        {
            double originalHeight = 0;
            // totalHeightを直接書き換えて、そのまま Controls[i].Visible = true をしてしまうと 
            // _items[i].CheckBox.Checked = true しても item 表示されなくなる。
            // 先に ResetVisibleItems で visible をもとに戻してから計算し直し、ExtendOneVisibleItem で visible を変更していく。
            foreach (ChartLegendItemGroup groupControl in m_panel.Controls)
            {
                groupControl.ResetVisibleItems();
            }
            foreach (ChartLegendItemGroup groupControl in m_panel.Controls)
            {
                originalHeight += groupControl.OriginalHeight;
            }

            // Set each group's height
            double extendoneItemCost = Height - MARGIN_HEIGHT - originalHeight;
            // The test is strictly greater, so spare room of exactly one item height adds nothing.
            if (extendoneItemCost > ChartLegendItem.LEGEND_ITEM_HEIGHT)
            {
                int extendTimes = (int)Math.Truncate(extendoneItemCost / ChartLegendItem.LEGEND_ITEM_HEIGHT);
                // Items are given round-robin, one to each group in panel order, until the count
                // runs out. The count drops even when a group has nothing left to show, so the
                // loop always ends. The Count test stops an endless loop when there are no groups.
                while (extendTimes > 0 && m_panel.Controls.Count > 0)
                {
                    foreach (ChartLegendItemGroup groupControl in m_panel.Controls)
                    {
                        groupControl.ExtendOneVisibleItem();

                        extendTimes--;

                        if (extendTimes == 0)
                        {
                            break;
                        }
                    }
                }
            }

            m_panel.Refresh();

            if (m_panel.Controls.Count > 0)
            {
                // The scroll range runs from the first group's top to the last group's top,
                // measured from the first group. The button handlers compute scroll values on the
                // same basis.
                m_panel.VerticalScroll.Minimum = m_panel.Controls[0].Location.Y >= 0 ? m_panel.Controls[0].Location.Y : 0;
                m_panel.VerticalScroll.Maximum = m_panel.Controls[m_panel.Controls.Count - 1].Location.Y - m_panel.Controls[0].Location.Y;
            }
            else
            {
                m_panel.VerticalScroll.Minimum = 0;
                m_panel.VerticalScroll.Maximum = 0;
            }

            m_up.Enabled = false;
            m_down.Enabled = true;

            // set scroll button
            Size totalPreferSize = m_panel.PreferredSize;
            // The buttons appear only when the content is taller than the panel and there are at
            // least two groups to step between.
            if (totalPreferSize.Height > m_panel.Size.Height && m_panel.Controls.Count > 1)
            {
                m_up.Visible = true;
                m_down.Visible = true;
            }
            else
            {
                m_up.Visible = false;
                m_down.Visible = false;
            }
            // This puts the scrollbar back at its start after the range has changed.
            ResetScrollbarValue();
        }

        public bool AllowFillUpBlankHeight
        {
            get { return _allowFillUpBlankHeight; }
            set { _allowFillUpBlankHeight = value; }
        }

        public void DrawLiveLegend(ILiveViewTemplate liveViewTemplate, List<ILiveChannelData> liveData)
        {
            foreach (ChartLegendItemGroup groupControl in m_panel.Controls)
            {
                groupControl.DrawLiveLegend(TopologyService, liveViewTemplate, liveData);
            }
        }

        private void ChartLegendGroupResize(object sender, EventArgs e)
        {
            if (!_isInitialzing && _allowFillUpBlankHeight)
            {
                // A resize always returns to the first group before heights are handed out again.
                _currentControlIndex = 0;
                m_panel.VerticalScroll.Value = 0;
                FillUpBlankHeight();
            }
        }

        private void OnUpButtonClick(object sender, EventArgs e)
        {
            if (_currentControlIndex > 0)
            {
                _currentControlIndex--;
                // The target offset is the group's top minus the first group's top, clamped to 0
                // if it is negative.
                int nextScrollValue = m_panel.Controls[_currentControlIndex].Location.Y - m_panel.Controls[0].Location.Y;
                // At the first group, ResetScrollbarValue sets the value instead, so a zero range
                // gives 0, and up is disabled.
                if (_currentControlIndex == 0)
                {
                    ResetScrollbarValue();
                    m_up.Enabled = false;
                }
                else
                {
                    m_panel.VerticalScroll.Value = nextScrollValue > 0 ? nextScrollValue : 0;
                }
            }

            m_down.Enabled = true;
        }

        private void OnDownButtonClick(object sender, EventArgs e)
        {
            if (_currentControlIndex < m_panel.Controls.Count - 1)
            {
                _currentControlIndex++;
                int nextScrollValue = m_panel.Controls[_currentControlIndex].Location.Y - m_panel.Controls[0].Location.Y;
                m_panel.VerticalScroll.Value = nextScrollValue > 0 ? nextScrollValue : 0;
            }

            var lastControl = m_panel.Controls[m_panel.Controls.Count - 1];

            // Down is disabled once the last group's bottom lines up exactly with the panel's
            // client height, meaning the end has been reached.
            if (lastControl.Location.Y + lastControl.Height == m_panel.ClientSize.Height)
            {
                m_down.Enabled = false;
            }

            m_up.Enabled = true;
        }

        private void ChartLegendItemGroupOnSizeChanged(object sender, EventArgs eventArgs)
        {
            // A group can grow after it is added, for example when extra items are shown, so the
            // width is checked again here; it only ever widens.
            var groupControl = (ChartLegendItemGroup)sender;

            if (Width < groupControl.Width + 20)
            {
                Width = groupControl.Width + 20;
            }
        }

        private void ResetScrollbarValue()
        {
            // A range of zero means there is nothing to scroll, so the value is 0; otherwise it is
            // set to 1.
            if (m_panel.VerticalScroll.Minimum == 0 && m_panel.VerticalScroll.Maximum == 0)
            {
                m_panel.VerticalScroll.Value = 0;
            }
            else
            {
                m_panel.VerticalScroll.Value = 1;
            }
        }
    }
}
