/*
 * Wizard page that wraps an inner time-slot selection control and connects it to the shared
 * VisuWizardState. Activate enables the Next button and, when moving forward, loads the inner
 * control from the state. Reading IsValid checks the inner control, then checks each chosen period
 * for available data. It stops at the first period that has none. If every period passes, it
 * copies the periods into the state's TimeSlots and initializes the data manager, so reading
 * IsValid changes the state. Validity changes in the inner control are passed on through
 * PageStateChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using SharedResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    [ToolboxItem(false)]
    public partial class SelectTimeSlotPage : UserControl, IWizardPage
    {
        private readonly VisuWizardState m_visuWizardState;

        public SelectTimeSlotPage(VisuWizardState visuWizardState)
        {
            InitializeComponent();
            m_visuWizardState = visuWizardState;
            // The inner control takes this page's size once, at construction.
            m_selectTimeSlotPage.Size = Size;
        }

        #region IWizardPage members


        public IToolBarItemCollection ToolBarItems
        {
            // Each read builds a new collection, so changes to a returned collection are not kept.
            get { return new ToolBarItemCollection  (); }
        }

        public void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            if(defaultButtons == null)
            {
                throw new ArgumentNullException("defaultButtons");
            }
            foreach (IDefaultButton button in defaultButtons)
            {
                if (button.ButtonType == DefaultButtonType.Next)
                {
                    button.Enabled = true;
                    // Only the first Next button found is enabled.
                    break;
                }
            }
            // Going back to this page skips Init, so the inner control keeps what the user
            // selected before.
            if(forward)
            {
                m_selectTimeSlotPage.Init(m_visuWizardState.DatabaseService, m_visuWizardState.SelectedConfigurations,
                                          m_visuWizardState.TimeSlots, m_visuWizardState.SelectedReportType, true);
            }
        }

        public void Deactivate()
        {
            
        }

        public string HeaderString
        {
            get { return VisualizationResources.Str_SelectTimeSlots; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        public bool IsValid
        {
            get
            {
                if (! m_selectTimeSlotPage.IsValid)
                {
                    return false;
                }
                // One tester serves every period and uses the configurations and report type
                // chosen on earlier pages.
                var tester = new AvailableDataTester(m_visuWizardState.DatabaseService, m_visuWizardState.SelectedConfigurations, m_visuWizardState.SelectedReportType);
                //check all TimeScales
                foreach(IPeriod period in m_selectTimeSlotPage.TimeScales)
                {
                    if(! tester.IsDataAvailable(period))
                    {
                        string noDataFoundMBox = String.Format(System.Globalization.CultureInfo.CurrentCulture, SharedResources.NoDataAvailableMBox, period.StartTime, period.StopTime);
                        MessageBox.Show(this, noDataFoundMBox, SharedResources.NoDataAvailableMBoxTitle,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // Returning here leaves the state's TimeSlots as they were.
                                    return false;
                    }
                }
                // Clearing before copying means TimeSlots holds exactly the checked periods.
                m_visuWizardState.TimeSlots.Clear();
                foreach (IPeriod period in m_selectTimeSlotPage.TimeScales)
                {
                    m_visuWizardState.TimeSlots.Add(period);
                }
                // This runs only after every period has passed and TimeSlots holds the new list.
                m_visuWizardState.InitializeDataManager();
                return true;
            }
        }


        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;
        #endregion

        protected virtual void OnPageStateChanged(PageStateChangedEventArgs args)
        {
            // Copying to a local means a handler removed after the null check is still called
            // safely.
            var eh = PageStateChanged;
            if(eh == null)
            {
                return;
            }
            eh(this, args);
        }

        private void SelectTimeSlotPageOnIsValidChanged(object sender, EventArgs e)
        {
            OnPageStateChanged(new PageStateChangedEventArgs(m_selectTimeSlotPage.IsValid));
        }
 
    }
}
