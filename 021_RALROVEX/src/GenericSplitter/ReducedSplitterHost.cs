/*
 * Shows its panels as an accordion: all are stacked at the top with a 5-pixel transparent
 * separator between neighbours, all start collapsed, and opening one collapses all the others. Any
 * change to the Panels list rebuilds the child controls through InitializePanels. An open AutoSize
 * panel gets all the space left after every collapsed header and separator. Any other open panel
 * gets its remembered CalculatedHeight, capped at that space. Both the resize handler and the
 * collapse handler apply this rule.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    public partial class ReducedSplitterHost : UserControl
    {
        private const int SEPARATOR_HEIGHT = 5;
        /// <summary>
        /// Set while PanelOnCollapsedChanged collapses the other panels, so any nested
        /// CollapsedChanged call returns at once instead of recursing.
        /// </summary>
        private bool _isUpdatePanelsInProgress;
        private readonly BindingList<GenericSplitterPanel> _panels = new BindingList<GenericSplitterPanel>();

        public ReducedSplitterHost()
        {
            InitializeComponent();
            _panels.ListChanged += PanelsOnListChanged;
        }

        [Description("Gets or sets the panels shown in this host.")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Custom")]
        public BindingList<GenericSplitterPanel> Panels
        {
            get
            {
                return _panels;
            }
        }

        private int GetAvailableClientHeight()
        {
            int occupiedHeight = 0;
            foreach (GenericSplitterPanel panel in Panels)
            {
                occupiedHeight += panel.CollapsedHeight;
            }
            if (Panels.Count > 1)
            {
                occupiedHeight += SEPARATOR_HEIGHT * (Panels.Count - 1);
            }
            // Example: three panels with collapsed height 24 in a 400-pixel client use 72, plus
            // two 5-pixel separators, so 400 - 82 - 2 = 316 remain.
            return ClientSize.Height - occupiedHeight - 2;
        }

        private void InitializePanels()
        {
            foreach (Control control in Controls)
            {
                GenericSplitterPanel existingPanel = control as GenericSplitterPanel;
                if (existingPanel != null)
                {
                    // Handlers are removed before rebuilding because the same panel objects are
                    // subscribed again below; otherwise each list change would add another
                    // subscription.
                    existingPanel.CollapsedChanged -= PanelOnCollapsedChanged;
                }
            }
            Controls.Clear();

            // docked at the top, so the panels are added in reverse order
            bool addSeparator = false;
            for (int i = Panels.Count - 1; i >= 0; i--)
            {
                if (addSeparator)
                {
                    Panel separator = new Panel
                    {
                        Height = SEPARATOR_HEIGHT,
                        BackColor = Color.Transparent,
                        Dock = DockStyle.Top
                    };
                    Controls.Add(separator);
                }

                GenericSplitterPanel panel = Panels[i];
                // Remembers the panel's open height the first time, since ClientHeight is zeroed
                // just below.
                if (panel.CalculatedHeight == 0)
                {
                    panel.CalculatedHeight = panel.ClientHeight;
                }
                panel.DisableSmallerSizeForCollapsedState = true;
                panel.Width = Width;
                panel.Dock = DockStyle.Top;
                panel.ChangeCollapsedViaMouseClick = true;
                panel.ClientHeight = 0;
                panel.Collapsed = true;
                // Subscribed only after Collapsed is set, so forcing every panel closed here does
                // not run the collapse handler.
                panel.CollapsedChanged += PanelOnCollapsedChanged;
                Controls.Add(panel);
                addSeparator = true;
            }
        }

        private void ReducedSplitterHostOnResize(object sender, EventArgs e)
        {
            foreach (GenericSplitterPanel panel in Panels)
            {
                if (!panel.Collapsed)
                {
                    if (panel.AutoSize)
                    {
                        panel.ClientHeight = GetAvailableClientHeight();
                    }
                    else
                    {
                        // A panel that is not AutoSize never exceeds its remembered height, and it
                        // shrinks to the available space when the control is smaller.
                        panel.ClientHeight = Math.Min(panel.CalculatedHeight, GetAvailableClientHeight());
                    }
                }
            }
        }

        private void PanelsOnListChanged(object sender, ListChangedEventArgs args)
        {
            InitializePanels();
        }

        private void PanelOnCollapsedChanged(object sender, EventArgs e)
        {
            if (_isUpdatePanelsInProgress)
            {
                return;
            }
            _isUpdatePanelsInProgress = true;

            GenericSplitterPanel changedPanel = (GenericSplitterPanel)sender;

            // only one panel may be open at a time
            foreach (GenericSplitterPanel panel in Panels)
            {
                if (panel != changedPanel)
                {
                    panel.Collapsed = true;
                    panel.ClientHeight = 0;
                }
            }

            if (changedPanel.Collapsed)
            {
                changedPanel.ClientHeight = 0;
            }
            else if (changedPanel.AutoSize)
            {
                changedPanel.ClientHeight = GetAvailableClientHeight();
            }
            else
            {
                changedPanel.ClientHeight = Math.Min(changedPanel.CalculatedHeight, GetAvailableClientHeight());
            }

            _isUpdatePanelsInProgress = false;
        }
    }
}
