// Stand-in for Infragistics NetAdvantage (Infragistics.Win.UltraWinToolTip, .UltraWinProgressBar, .UltraWinTabControl,
// .Printing): tool tips, a progress bar, a tab control and a print document, each on the nearest WinForms or .NET
// part. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    /// <summary>The title and text of a control's tool tip.</summary>
    public class UltraToolTipInfo : IDisposable
    {
        public UltraToolTipInfo() { }

        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText;
            ToolTipImage = toolTipImage;
            ToolTipTitle = toolTipTitle;
            Enabled = enabled;
        }

        public string ToolTipText { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public DefaultableBoolean Enabled { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();

        public void Dispose()
        {
            Appearance.Dispose();
        }
    }

    public enum ToolTipImage { Default, None, Error, Info, Warning, Custom }

    /// <summary>Shows each control's tool tip (a WinForms tool tip with a title).</summary>
    public class UltraToolTipManager : Component, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private readonly ToolTip m_toolTip = new ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> m_infos = new Dictionary<Control, UltraToolTipInfo>();

        public UltraToolTipManager() { }

        public UltraToolTipManager(IContainer container)
        {
            container?.Add(this);
        }

        public Control ContainingControl { get; set; }
        public int InitialDelay { get { return m_toolTip.InitialDelay; } set { m_toolTip.InitialDelay = value; } }
        public int AutoPopDelay { get { return m_toolTip.AutoPopDelay; } set { m_toolTip.AutoPopDelay = value; } }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            m_infos[control] = info;
            // This stub shows the title and text as one plain WinForms tool tip string with a line
            // break between them, and it ignores ToolTipImage and Appearance; Infragistics draws
            // the title apart from the text, with the chosen image.
            m_toolTip.SetToolTip(control, info == null || info.Enabled == DefaultableBoolean.False ? null :
                string.IsNullOrEmpty(info.ToolTipTitle) ? info.ToolTipText : info.ToolTipTitle + Environment.NewLine + info.ToolTipText);
        }

        public void ResetUltraToolTip(Control control)
        {
            m_infos.Remove(control);
            m_toolTip.SetToolTip(control, null);
        }

        public UltraToolTipInfo GetUltraToolTip(Control control)
        {
            UltraToolTipInfo info;
            if (!m_infos.TryGetValue(control, out info))
            {
                info = new UltraToolTipInfo();
                m_infos[control] = info;
            }
            return info;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    public enum ProgressBarStyle { Default, Continuous, Segmented, SegmentedPartial }

    /// <summary>A progress bar (a WinForms progress bar) that also shows a text.</summary>
    public class UltraProgressBar : ProgressBar, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private string m_text;

        /// <summary>
        /// Both appearances and Style are only stored here and never affect how the bar is drawn,
        /// unlike Infragistics, where they set the fill, colors and segmented look.
        /// </summary>
        public Appearance FillAppearance { get; set; } = new Appearance();
        public Appearance Appearance { get; set; } = new Appearance();
        public new ProgressBarStyle Style { get; set; }
        public bool UseAppStyling { get; set; }

        public override string Text
        {
            get { return m_text; }
            set { m_text = value; Invalidate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != 0x000F || string.IsNullOrEmpty(m_text))
                return;
            using (var graphics = CreateGraphics())
            {
                // Only the [Formatted] token is replaced here, with the raw Value and a percent
                // sign. So a bar with Minimum 0 and Maximum 200 at Value 50 reads "50 %" rather
                // than 25 %, unlike Infragistics, which formats the token from the bar's range.
                TextRenderer.DrawText(graphics, m_text.Replace("[Formatted]", Value + " %"), Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>The page of a tab (a child of the tab control).</summary>
    public class UltraTabPageControl : Panel
    {
        public UltraTab Tab { get; internal set; }
    }

    /// <summary>Controls shown on every page.</summary>
    public class UltraTabSharedControlsPage : Panel
    {
    }

    /// <summary>A tab of a tab control and its page.</summary>
    public class UltraTab
    {
        private UltraTabPageControl m_tabPage;

        public UltraTab() { }
        public UltraTab(string key, string text) { Key = key; Text = text; }

        public string Key { get; set; }
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public string ForceApplyResources { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public UltraTabControl TabControl { get; internal set; }
        public int Index { get { return TabControl == null ? -1 : TabControl.Tabs.IndexOf(this); } }

        public UltraTabPageControl TabPage
        {
            get { return m_tabPage; }
            set { m_tabPage = value; if (value != null) value.Tab = this; }
        }

        public bool Selected
        {
            get { return TabControl != null && ReferenceEquals(TabControl.SelectedTab, this); }
            set { if (value && TabControl != null) TabControl.SelectedTab = this; }
        }
    }

    public class UltraTabsCollection : IEnumerable
    {
        private readonly List<UltraTab> m_tabs = new List<UltraTab>();
        private readonly UltraTabControl m_control;

        internal UltraTabsCollection(UltraTabControl control)
        {
            m_control = control;
        }

        public int Count { get { return m_tabs.Count; } }
        public UltraTab this[int index] { get { return m_tabs[index]; } }
        public UltraTab this[string key] { get { return m_tabs.First(t => t.Key == key); } }

        public int IndexOf(UltraTab tab)
        {
            return m_tabs.IndexOf(tab);
        }

        public bool Exists(string key)
        {
            return m_tabs.Any(t => t.Key == key);
        }

        public UltraTab Add(string key, string text)
        {
            var tab = new UltraTab(key, text);
            AddRange(new[] { tab });
            return tab;
        }

        public void AddRange(UltraTab[] tabs)
        {
            foreach (var tab in tabs)
            {
                tab.TabControl = m_control;
                m_tabs.Add(tab);
            }
            m_control.RefreshTabs();
        }

        public IEnumerator GetEnumerator()
        {
            return m_tabs.ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// A tab control: a strip of tab buttons over the selected tab's page. The page controls are the control's own
    /// children (as in Infragistics); a page taken out of Controls loses its tab.
    /// </summary>
    public class UltraTabControl : Panel, ISupportInitialize
    {
        private readonly ToolStrip m_strip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Name = "Tabs" };
        private UltraTab m_selectedTab;
        private int m_initializing;

        public UltraTabControl()
        {
            Tabs = new UltraTabsCollection(this);
            Controls.Add(m_strip);
        }

        public event EventHandler<SelectedTabChangedEventArgs> SelectedTabChanged;

        public UltraTabsCollection Tabs { get; private set; }
        public UltraTabSharedControlsPage SharedControlsPage { get; set; }
        public Appearance ClientAreaAppearance { get; set; } = new Appearance();
        public Appearance Appearance { get; set; } = new Appearance();
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; }

        /// <summary>The tab whose page shows; setting it raises SelectedTabChanged.</summary>
        public UltraTab SelectedTab
        {
            get { return m_selectedTab; }
            set
            {
                if (ReferenceEquals(m_selectedTab, value))
                    return;
                m_selectedTab = value;
                RefreshTabs();
                SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(value));
            }
        }

        private bool IsShown(UltraTab tab)
        {
            return tab.Visible && tab.TabPage != null && tab.TabPage.Parent == this;
        }

        /// <summary>A button per shown tab; only the selected tab's page is visible.</summary>
        internal void RefreshTabs()
        {
            if (m_initializing > 0)
                return;
            var shown = Tabs.Cast<UltraTab>().Where(IsShown).ToList();
            if (m_selectedTab == null || !shown.Contains(m_selectedTab))
                m_selectedTab = shown.FirstOrDefault();
            m_strip.Items.Clear();
            foreach (var tab in shown)
            {
                var current = tab;
                var button = new ToolStripButton(tab.Text) { Checked = ReferenceEquals(tab, m_selectedTab), Enabled = tab.Enabled, Name = tab.Key };
                button.Click += (sender, e) => BeginInvoke((MethodInvoker)(() => SelectedTab = current));
                m_strip.Items.Add(button);
            }
            foreach (UltraTab tab in Tabs)
            {
                if (tab.TabPage == null)
                    continue;
                tab.TabPage.Dock = DockStyle.Fill;
                tab.TabPage.Visible = ReferenceEquals(tab, m_selectedTab);
                if (tab.TabPage.Visible)
                    tab.TabPage.BringToFront();
            }
            if (SharedControlsPage != null)
                SharedControlsPage.Visible = SharedControlsPage.Controls.Count > 0;
            m_strip.SendToBack();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (e.Control is UltraTabPageControl)
                RefreshTabs();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ClientAreaAppearance.ApplyTo(this);
        }

        public void BeginInit()
        {
            m_initializing++;
        }

        public void EndInit()
        {
            m_initializing--;
            RefreshTabs();
        }
    }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab)
        {
            Tab = tab;
        }

        public UltraTab Tab { get; private set; }
    }
}

namespace Infragistics.Win.Printing
{
    using Infragistics.Shared;

    /// <summary>Texts of the built-in print preview.</summary>
    public static class Resources
    {
        public static readonly ResourceCustomizer Customizer = new ResourceCustomizer();
    }

    /// <summary>A print document (the .NET one) with a header and footer text.</summary>
    public class UltraPrintDocument : PrintDocument
    {
        public UltraPrintDocument() { }

        public UltraPrintDocument(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>
        /// Header and Footer are only stored in this stub and nothing draws them on the printed
        /// page, unlike Infragistics, which prints a header and footer on each page.
        /// </summary>
        public string Header { get; set; }
        public string Footer { get; set; }
        public int Page { get; private set; }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            Page = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Page++;
            base.OnPrintPage(e);
        }
    }

    /// <summary>A preview (the WinForms one) of a print document.</summary>
    public class UltraPrintPreviewControl : PrintPreviewControl, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        public Color BackColorInternal
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        public bool UseAppStyling { get; set; }
    }
}
