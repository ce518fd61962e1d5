namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
    using Jalvirio.Fdm.LiveDataInterfaces;

    /// <summary>
    /// User Control representing the chart legend item.
    /// </summary>
    public partial class ChartLegendItem : UserControl
    {
        #region constants
        /// <summary>
        /// Value of the item height.
        /// </summary>
        public const int LEGEND_ITEM_HEIGHT = 22;
        #endregion

        #region Fields (1) 

        private readonly Dundas.Charting.WinControl.LegendItem _legendItem;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="deviceName">
        /// Name of the device
        /// </param>
        /// <param name="legendItem">
        /// Item representing legend item.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// legend item is null.
        /// </exception>
        public ChartLegendItem(string deviceName, Dundas.Charting.WinControl.LegendItem legendItem)
        {
            if (legendItem == null)
            {
                throw new ArgumentNullException("legendItem");
            }

            InitializeComponent();
            Height = LEGEND_ITEM_HEIGHT;
            _legendItem = legendItem;

            var series = legendItem.Tag as Dundas.Charting.WinControl.Series;
            if (series != null)
            {
                m_isChecked.Checked = ((Dundas.Charting.WinControl.Series)legendItem.Tag).Enabled;
            }
            else
            {
                m_isChecked.Visible = false;
            }

            m_title.Text = legendItem.Cells[2].Text;
            if (!string.IsNullOrEmpty(deviceName) && legendItem.Cells[2].Text.Contains(deviceName + ": "))
            {
                m_title.Text = legendItem.Cells[2].Text.Substring(
                   legendItem.Cells[2].Text.IndexOf(": ", StringComparison.OrdinalIgnoreCase) + 2);
            }

            m_itemColor.BackColor = legendItem.Color;
            m_title.Refresh();
            var preferedSize = m_title.PreferredSize;
            if (preferedSize.Width > m_title.Size.Width)
            {
                m_title.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            }
        }
        #endregion Constructors 

        #region events
        /// <summary>
        /// Occurs when checkbox of legend item was checked.
        /// </summary>
        public event EventHandler<LegendItemCheckEventArgs> CheckChanged;

        /// <summary>
        /// Occurs when the legend item is clicked.
        /// </summary>
        public event EventHandler<LegendItemCheckEventArgs> LegendItemClick;
        #endregion

        #region Properties 
        /// <summary>
        /// Gets the maximum width of the label.
        /// </summary>
        public int MaxWidth
        {
            get
            {
                return TextRenderer.MeasureText(this.m_title.Text, m_title.Font).Width + m_itemColor.Width + m_isChecked.Width + 43;
            }
        }

        /// <summary>
        /// Gets or sets actual color of the legend item.
        /// </summary>
        /// <value>
        /// The color of the item.
        /// </value>
        public Color LegendColor
        {
            get
            {
                return m_itemColor.BackColor;
            }

            set
            {
                this.m_itemColor.BackColor = value;
            }
        }

        /// <summary>
        /// Gets chart legend item.
        /// </summary>
        /// <value>
        /// The legend item.
        /// </value>
        public Dundas.Charting.WinControl.LegendItem LegendItem
        {
            get
            {
                return _legendItem;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is checked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return m_isChecked.Checked;
            }

            set
            {
                m_isChecked.Checked = value;
            }
        }

        #endregion Properties 

        /// <summary>
        /// Refreshes the color.
        /// </summary>
        public void RefreshLegendItemColor()
        {
            this.m_itemColor.BackColor = _legendItem.Color;
        }

        /// <summary>
        /// Draws the measurement values for given <see cref="LegendItem"/>.
        /// </summary>
        /// <param name="topologyService">
        /// The topology Service
        /// </param>
        /// <param name="liveViewTemplate">
        /// The live View Template.
        /// </param>
        /// <param name="liveData">
        /// The live Data.
        /// </param>
        public void DrawLiveLegend(ITopologyService topologyService, ILiveViewTemplate liveViewTemplate, List<ILiveChannelData> liveData)
        {
            bool isMultiDevice = liveViewTemplate.SelectedLiveDevices.Count > 1;
            foreach (var data in liveData)
            {
                var channelData = data as LiveChannelData;
                if (channelData != null)
                {
                    var key = string.Format("{0}:{1}", channelData.ChannelNumber, channelData.DeviceId);
                    var channel = liveViewTemplate.GetLiveChannel(channelData.DeviceId, channelData.ChannelNumber);
                    if (key.Equals(this.LegendItem.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var itemName = channel.Name;
                        if (channel.Type == ChannelTypes.Measurement || channel.Type == ChannelTypes.MaximumDemand)
                        {
                            itemName = string.Format("{0} ({1})", itemName, TranslationHelper.GetCounterTypeText(((LiveChannel)channel).CounterType));
                        }

                        var value = ControlHelper.GetValueText(channel, channelData, true);

                        m_title.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", itemName, value);
                        
                        var valueTooltip = ControlHelper.GetTooltipText(topologyService, channel, channelData, isMultiDevice);
                        _toolTip.SetToolTip(this, valueTooltip);
                        _toolTip.SetToolTip(m_title, valueTooltip);
                        _toolTip.SetToolTip(m_itemColor, valueTooltip);

                        m_title.BackColor = channelData.State != ValueStates.Valid || channelData.Limit != ValueLimits.None ? System.Drawing.Color.Red : System.Drawing.Color.White;
                        m_title.ForeColor = channelData.State != ValueStates.Valid || channelData.Limit != ValueLimits.None ? System.Drawing.Color.White : System.Drawing.Color.Black;

                        if (this.Width < MaxWidth)
                        {
                            this.Width = MaxWidth;
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the event, which is occured when checkbox value of legend item has been changed.
        /// </summary>
        /// <param name="sender">
        /// Event sender object.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> argument representing the event arguments.
        /// </param>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (CheckChanged != null)
            {
                CheckChanged(sender, new LegendItemCheckEventArgs(this));
            }
        }

        /// <summary>
        /// Handles the event, which is occured when mouse cilck occured on the lable.
        /// </summary>
        /// <param name="sender">
        /// Event sender object.
        /// </param>
        /// <param name="e">
        /// An <see cref="MouseEventArgs"/> argument representing the event arguments.
        /// </param>
        private void OnTitleMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.LegendItemClick != null)
                {
                    this.LegendItemClick(sender, new LegendItemCheckEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Method for safe releasing unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// true for releasing also managed resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                _toolTip.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
