/*
 * Adds a print toolbar button to the generic splitter panel. Row-selection events from outside
 * enable or disable the button, and the enabled-changed handler picks an icon to match. Hiding the
 * title filters also hides the button. A click is passed on to whatever handler the owner
 * assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Properties;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    using Resources = Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources;
    public partial class LogbooksSplitterPanel : GenericSplitterPanel
    {
        /// <summary>
        /// Set only at the end of the constructor, so HideFiltersOnTitle does nothing if it is
        /// called during construction.
        /// </summary>
        private readonly bool m_isIntialized;
        public EventHandler<EventArgs> ReportPrintHandler;

        public LogbooksSplitterPanel()
        {
            InitializeComponent();

            // Printing stays off until a selection event reports a selected row.
            m_print.Enabled = false;
            m_isIntialized = true;
        }

        public void OnRowSelectionChanged(object sender, RowSelectionChangedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            m_print.Enabled = args.IsSelected;
        }

        /// <summary>
        /// Hides/shows filter buttons on title.
        /// </summary>
        /// <param name="hide"></param>
        public override void HideFiltersOnTitle(bool hide)
        {
            if (m_isIntialized)
            {
                m_print.Visible = !hide;
            }
        }

        /// <summary>
        /// ReportPrintHandler must be assigned before a click; the sender passed on is the button,
        /// not this panel.
        /// </summary>
        private void OnPrintToolBarButtonClick(object sender, EventArgs e)
        {
            // Invoke outer event handler.
            ReportPrintHandler.Invoke(sender, e);
        }

        private void OnLogbookButtonEnabledChanged(object sender, EventArgs e)
        {
            // Reads the button's current state, so the icon follows each enable or disable set by
            // OnRowSelectionChanged.
            m_print.Image = m_print.Enabled ? Resources.LogbookEnabled : Resources.LogbookDisabled;
        }
    }
}
