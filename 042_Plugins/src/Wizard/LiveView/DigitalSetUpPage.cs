/*
 * Wizard page for the digital display's font size, offered as three option buttons whose data
 * values are 12, 16 and 24. LoadSetUp maps the chart state's size onto a button, and SaveSetUp
 * stores the checked button's value back.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
    /// <summary>
    /// Represents Set-Up interface for Digital display.
    /// </summary>
    public partial class DigitalSetUpPage : UserControl, ISetUpPageInfo
    {
        private readonly IChartSetUpState m_setUpState;

        public DigitalSetUpPage(IChartSetUpState setUpState)
        {
            m_setUpState = setUpState;
            InitializeComponent();
        }

        public void LoadSetUp()
        {
            // Any size other than 12 or 16, e.g. 20, selects the third button, so saving
            // afterwards stores 24.
            switch (m_setUpState.DigitalFontSize)
            {
                case 12:
                    m_fontSize.CheckedIndex = 0;
                    break;
                case 16:
                    m_fontSize.CheckedIndex = 1;
                    break;
                default:
                    m_fontSize.CheckedIndex = 2;
                    break;
            }
        }

        public void SaveSetUp()
        {
            m_setUpState.DigitalFontSize = (int) m_fontSize.CheckedItem.DataValue;
        }

        public bool ValidateBeforeSaving()
        {
            // Fails when no button is checked, which the option set reports as index -1.
            return m_fontSize.CheckedIndex != -1;
        }

        public UserControl Page
        {
            get { return this; }
        }
    }
}
