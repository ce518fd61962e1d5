/*
 * Collapsible panel with a header, holding a collapse button and a title, above a host area for
 * one child control. The Collapsed setter is ignored while the panel is disabled. On a real change
 * it updates the button image, header height and filter visibility, then raises CollapsedChanged.
 * CollapsedHeight is simply the current header height, so ClientHeight and
 * MinimumUncollapsedHeight are derived from the header.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class GenericSplitterPanel : UserControl
    {
        private bool _collapsed;

        public event EventHandler CollapsedChanged;

        public GenericSplitterPanel()
        {
            InitializeComponent();

            Collapsed = false;
            SetButtonImage(false);
            // The header starts at the designer's 25 pixels, so this gives 25 + 20 = 45.
            MinimumUncollapsedHeight = CollapsedHeight + 20;
        }

        public bool Collapsed
        {
            get
            {
                return _collapsed;
            }
            set
            {
                //Sollte das Control disabled sein, dann soll eine Änderung auch nicht möglich sein
                if (!Enabled)
                    return;

                if (_collapsed != value)
                {
                    _collapsed = value;
                    SetButtonImage(_collapsed);
                    SetHeaderHeight(_collapsed);
                    HideFiltersOnTitle(_collapsed);
                    OnCollapsedChanged();
                }
            }
        }

        public bool ChangeCollapsedViaMouseClick { get; set; }

        public bool DisableSmallerSizeForCollapsedState { get; set; }

        public int MinimumUncollapsedHeight { get; protected set; }

        public int CalculatedHeight { get; set; }

        /// <summary>
        /// Example: with Height 219 and a 25-pixel header, ClientHeight is 194. Setting it to 401
        /// makes Height 426. A later change to the header height shifts this value.
        /// </summary>
        public int ClientHeight
        {
            get { return Height - CollapsedHeight; }
            set { Height = value + CollapsedHeight; }

        }

        public double Percentage { get; set; }

        public virtual void HideFiltersOnTitle(bool hide)
        {
        }

        private void SetButtonImage(bool up)
        {
            if (up)
            {
                btnCollapse.Image = imageList.Images["up"];
                return;
            }

            btnCollapse.Image = imageList.Images["down"];
        }

        private void SetHeaderHeight(bool isCollapsed)
        {
            // When set, the header keeps its current size in both states; only the image and
            // filters change.
            if(DisableSmallerSizeForCollapsedState)
                return;

            if (isCollapsed)
                SetMinPanelHeight();
            else
            {
                headerPanel.Height = 25;
                btnCollapse.Location = new Point(6, 7);
                titleLabel.Location = new Point(23, 6);
            }
        }
        public void SetMinPanelHeight()
        {
            // The collapsed header fits the title text plus 2 pixels: a text height of 13 gives a
            // 15-pixel header, with both controls moved to Y 1.
            var textSize = TextRenderer.MeasureText(titleLabel.Text, titleLabel.Font);
            this.headerPanel.Height = textSize.Height + 2;
            this.titleLabel.Location = new Point(23, 1);
            this.btnCollapse.Location = new Point(6, 1);
        }
        /// <summary>
        /// Returns the collapsed height of the current panel.
        /// </summary>
        public int CollapsedHeight
        {
            get
            {
                return headerPanel.Height;
            }
        }

        /// <summary>
        /// The title that appears in the header
        /// </summary>
        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        private void OnCollapsedChanged()
        {
            var handler = CollapsedChanged;
            handler?.Invoke(this, EventArgs.Empty);

            // Runs after the handlers, so the image and header height match whatever Collapsed is
            // once the subscribers return.
            SetButtonImage(Collapsed);
            SetHeaderHeight(Collapsed);
        }

        private void ButtonCollapseOnClick(object sender, EventArgs e)
        {
            Collapsed = !Collapsed;
        }

        public void SetControl(Control control)
        {
            // The previous child is removed from the host, not disposed. Passing null leaves the
            // host empty.
            controlHost.Controls.Clear();
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                controlHost.Controls.Add(control);
            }
        }

        /// <summary>
        /// True when allowed to collapse/unclpase panel.
        /// </summary>
        public bool AllowCollapse
        {
            // Only the button is disabled. Header and title clicks, and direct calls to the
            // Collapsed setter, still toggle the panel.
            get { return btnCollapse.Enabled; }
            set { btnCollapse.Enabled = value; }
        }

        private void TitleLabelOnMouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on the title or header toggle the panel only when this option is set; by
            // default only the button does.
            if (ChangeCollapsedViaMouseClick)
                Collapsed = !Collapsed;
        }

        private void HeaderPanelOnMouseClickClient(object sender, MouseEventArgs e)
        {
            if (ChangeCollapsedViaMouseClick)
                Collapsed = !Collapsed;
        }
    }
}
