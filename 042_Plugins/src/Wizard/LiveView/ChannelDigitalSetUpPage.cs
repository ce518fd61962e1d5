/*
 * Wizard page that edits only the colour of one channel in a digital display. LoadSetUp copies the
 * colour from the channel set-up state into the colour picker, and SaveSetUp copies it back. There
 * is nothing to validate.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
    /// <summary>
    /// Setup interface for channel in Digital display.
    /// </summary>
    public partial class ChannelDigitalSetUpPage : UserControl, ISetUpPageInfo
    {
        private readonly IChannelSetUpState m_setUpState;

        public UserControl Page
        {
            get { return this; }
        }

        public ChannelDigitalSetUpPage(IChannelSetUpState setUpState)
        {
            m_setUpState = setUpState;
            InitializeComponent();
        }

        public void LoadSetUp()
        {
            m_colorPicker.Color = m_setUpState.Formatting.Color;
        }

        public void SaveSetUp()
        {
            m_setUpState.Formatting.Color = m_colorPicker.Color;
        }

        public bool ValidateBeforeSaving()
        {
            return true;
        }
    }
}
