/*
 * A Windows Forms user control that shows one live channel's current reading in large text, with
 * the channel name, counter type and unit in a header row above it. The constructor fills the
 * header labels from the channel once and sizes the control from a font size. UpdateValue can be
 * called from any thread: it queues DoUpdateValue on the control's UI thread, which refreshes the
 * value text, the tooltips and the alarm colours.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.LiveDataInterfaces;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class DigitalControl : UserControl
    {
        public DigitalControl(ITopologyService topologyService, ILiveChannel liveChannel, bool showDeviceName, int fontSize, Color color)
        {
            _topologyService = topologyService;
            LiveChannel = liveChannel;
            _showDeviceName = showDeviceName;
            InitializeComponent();
            SetTitle();
            SetCounterType();
            // The labels get their text before sizing, because SetFontSize reads the channel
            // panel's current height.
            SetFontSize(fontSize);
            SetFontColor(color);
        }

        public ILiveChannel LiveChannel { get; private set; }

        public Size OptimalSize { get; private set; }
        public void SetFontSize(int size)
        {
            // Size is taken as points and converted to pixels at 0.75 points per pixel, so size 24
            // gives a 32 px font.
            ValueLabel.Font = new Font(ValueLabel.Font.FontFamily, size / 0.75f, FontStyle.Regular, GraphicsUnit.Pixel);
            int optimalWidth = 234 + size;
            Width = optimalWidth;
            // Adds whatever height the channel panel has beyond its 21 px single-row height. For
            // example, a panel of 42 with size 24 gives a height of 24+40+21=85 and a width of
            // 258.
            var addon = Math.Max(ChannelPanel.Height - 21, 0); 
            int optimalHeight = size + 40 + addon;
            Height = optimalHeight;
            OptimalSize = new Size(optimalWidth, optimalHeight);
        }

        public void SetFontColor(Color color)
        {
            UnitLabel.ForeColor = color;
            ValueLabel.ForeColor = color;
        }

        public delegate void InvokeDelegate(ILiveChannel liveChannel, ILiveChannelData data);

        private readonly bool _showDeviceName;
        private readonly ITopologyService _topologyService;

        public void UpdateValue(ILiveChannel liveChannel, ILiveChannelData data)
        {
            // BeginInvoke queues the update for the UI thread and returns without waiting, so
            // callers never block on painting.
            BeginInvoke(new InvokeDelegate(DoUpdateValue), liveChannel, data);
        }

        private void DoUpdateValue(ILiveChannel liveChannel, ILiveChannelData data)
        {
            ValueLabel.Text = ControlHelper.GetValueText(liveChannel, data, false);

            var toolTipText = ControlHelper.GetTooltipText(_topologyService, liveChannel, data, _showDeviceName);
            // The same text is set on every part of the control, so hovering anywhere shows it.
            ErrorToolTip.SetToolTip(ChannelLabel, toolTipText);
            ErrorToolTip.SetToolTip(ValueLabel, toolTipText);
            ErrorToolTip.SetToolTip(UnitLabel, toolTipText);
            ErrorToolTip.SetToolTip(CounterTypeLabel, toolTipText);
            ErrorToolTip.SetToolTip(ChannelPanel, toolTipText);

            // The header stays neutral only when the state is Normal and there is no limitation;
            // any other state or limit turns the panel red with white name text.
            if (data.State == ValueStates.Normal && data.Limit == ValueLimits.NoLimitation)
            {
                ChannelPanel.BackColor = Color.Transparent;
                CounterTypeLabel.ForeColor = Color.Black;
                ChannelLabel.ForeColor = Color.Black;
            }
            else
            {
                ChannelPanel.BackColor = Color.Red;
                CounterTypeLabel.ForeColor = Color.Red;
                ChannelLabel.ForeColor = Color.White;
            }
        }

        private void SetTitle()
        {
            ChannelLabel.Text = LiveChannel.Name;
            if (LiveChannel.Type == ChannelTypes.Binar)
            {
                // Binary channels show no unit.
                UnitLabel.Text = string.Empty;
            }
            else
            {
                UnitLabel.Text = LiveChannel.Unit;
            }
        }

        private void SetCounterType()
        {
            // The cast requires LiveChannel to be the concrete LiveChannel class; any other
            // ILiveChannel throws InvalidCastException here.
            var text = TranslationHelper.GetCounterTypeText(((Jalvirio.Fdm.LiveDataInterfaces.LiveChannel)LiveChannel).CounterType);
            // Null or empty text leaves the label blank; otherwise text "X" becomes " (X)".
            CounterTypeLabel.Text = string.IsNullOrEmpty(text) ? string.Empty : " (" + text + ")";
        }

        private IContainer components;
        private Panel MainPanel;
        private ToolTip ErrorToolTip;
        private UltraLabel ValueLabel;
        private UltraLabel UnitLabel;
        private UltraLabel ChannelLabel;
        private TableLayoutPanel UpperTableLayoutPanel;
        private TableLayoutPanel MainTableLayoutPanel;
        private FlowLayoutPanel ChannelPanel;
        private UltraLabel CounterTypeLabel;

        protected override void Dispose(bool disposing)
        {
            // components owns ErrorToolTip, so disposing it releases the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.MainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ValueLabel = new Infragistics.Win.Misc.UltraLabel();
            this.UpperTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ChannelPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ChannelLabel = new Infragistics.Win.Misc.UltraLabel();
            this.CounterTypeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.UnitLabel = new Infragistics.Win.Misc.UltraLabel();
            this.ErrorToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.MainPanel.SuspendLayout();
            this.MainTableLayoutPanel.SuspendLayout();
            this.UpperTableLayoutPanel.SuspendLayout();
            this.ChannelPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.MainPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.MainPanel.Controls.Add(this.MainTableLayoutPanel);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(254, 64);
            this.MainPanel.TabIndex = 0;
            // 
            // MainTableLayoutPanel
            // 
            this.MainTableLayoutPanel.ColumnCount = 1;
            this.MainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MainTableLayoutPanel.Controls.Add(this.ValueLabel, 0, 1);
            this.MainTableLayoutPanel.Controls.Add(this.UpperTableLayoutPanel, 0, 0);
            this.MainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.MainTableLayoutPanel.Name = "MainTableLayoutPanel";
            this.MainTableLayoutPanel.RowCount = 2;
            this.MainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.MainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MainTableLayoutPanel.Size = new System.Drawing.Size(250, 60);
            this.MainTableLayoutPanel.TabIndex = 4;
            // 
            // ValueLabel
            // 
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Bottom";
            this.ValueLabel.Appearance = appearance1;
            this.ValueLabel.AutoSize = true;
            this.ValueLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.ValueLabel.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ValueLabel.Location = new System.Drawing.Point(193, 23);
            this.ValueLabel.Margin = new System.Windows.Forms.Padding(2);
            this.ValueLabel.Name = "ValueLabel";
            this.ValueLabel.Size = new System.Drawing.Size(55, 35);
            this.ValueLabel.TabIndex = 1;
            this.ValueLabel.Text = "----";
            // 
            // UpperTableLayoutPanel
            // 
            this.UpperTableLayoutPanel.AutoSize = true;
            this.UpperTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.UpperTableLayoutPanel.ColumnCount = 2;
            this.UpperTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.UpperTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.UpperTableLayoutPanel.Controls.Add(this.ChannelPanel, 0, 0);
            this.UpperTableLayoutPanel.Controls.Add(this.UnitLabel, 1, 0);
            this.UpperTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UpperTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.UpperTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.UpperTableLayoutPanel.Name = "UpperTableLayoutPanel";
            this.UpperTableLayoutPanel.RowCount = 1;
            this.UpperTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.UpperTableLayoutPanel.Size = new System.Drawing.Size(250, 21);
            this.UpperTableLayoutPanel.TabIndex = 3;
            // 
            // ChannelPanel
            // 
            this.ChannelPanel.AutoSize = true;
            this.ChannelPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ChannelPanel.Controls.Add(this.ChannelLabel);
            this.ChannelPanel.Controls.Add(this.CounterTypeLabel);
            this.ChannelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ChannelPanel.Location = new System.Drawing.Point(0, 0);
            this.ChannelPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ChannelPanel.Name = "ChannelPanel";
            this.ChannelPanel.Size = new System.Drawing.Size(158, 21);
            this.ChannelPanel.TabIndex = 3;
            // 
            // ChannelLabel
            // 
            appearance2.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.ChannelLabel.Appearance = appearance2;
            this.ChannelLabel.AutoSize = true;
            this.ChannelLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChannelLabel.Location = new System.Drawing.Point(2, 2);
            this.ChannelLabel.Margin = new System.Windows.Forms.Padding(2);
            this.ChannelLabel.Name = "ChannelLabel";
            this.ChannelLabel.Size = new System.Drawing.Size(53, 17);
            this.ChannelLabel.TabIndex = 1;
            this.ChannelLabel.Text = "channel ";
            this.ChannelLabel.WrapText = false;
            // 
            // CounterTypeLabel
            // 
            appearance3.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.CounterTypeLabel.Appearance = appearance3;
            this.CounterTypeLabel.AutoSize = true;
            this.CounterTypeLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.CounterTypeLabel.Location = new System.Drawing.Point(59, 2);
            this.CounterTypeLabel.Margin = new System.Windows.Forms.Padding(2);
            this.CounterTypeLabel.Name = "CounterTypeLabel";
            this.CounterTypeLabel.Size = new System.Drawing.Size(97, 17);
            this.CounterTypeLabel.TabIndex = 2;
            this.CounterTypeLabel.Text = "(Counter Type)";
            // 
            // UnitLabel
            // 
            this.UnitLabel.AutoSize = true;
            this.UnitLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.UnitLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UnitLabel.Location = new System.Drawing.Point(221, 2);
            this.UnitLabel.Margin = new System.Windows.Forms.Padding(2);
            this.UnitLabel.Name = "UnitLabel";
            this.UnitLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.UnitLabel.Size = new System.Drawing.Size(27, 17);
            this.UnitLabel.TabIndex = 2;
            this.UnitLabel.Text = "unit";
            // 
            // DigitalControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.MainPanel);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "DigitalControl";
            this.Size = new System.Drawing.Size(254, 64);
            this.MainPanel.ResumeLayout(false);
            this.MainTableLayoutPanel.ResumeLayout(false);
            this.MainTableLayoutPanel.PerformLayout();
            this.UpperTableLayoutPanel.ResumeLayout(false);
            this.UpperTableLayoutPanel.PerformLayout();
            this.ChannelPanel.ResumeLayout(false);
            this.ChannelPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
