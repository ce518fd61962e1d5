using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Device selection page for the wizard.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public partial class AutomaticSelectDevicePage : System.Windows.Forms.UserControl, IWizardPage
    {
        /// <summary>
        /// Singleton logger class.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// Fires, if the page state changes
        /// </summary>
        public event System.EventHandler<PageStateChangedEventArgs> PageStateChanged;

        private AutomaticWizardSelection defaultWizardSelection;

        /// <summary>
        /// Toolbars
        /// </summary>
        private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state">Wizard state</param>
        public AutomaticSelectDevicePage(AutomaticWizardState state)
        {
            InitializeComponent();
            this.Initialize(state);            
        }

        /// <summary>
        /// Initialize the view.
        /// </summary>
        /// <param name="state">Wizard state</param>
        private void Initialize(AutomaticWizardState state)
        {
            this.InitializeUI();
            this.WizardState = state;

            this.defaultWizardSelection = this.WizardState.ViewSelection;
        }

        /// <summary>
        /// GetDisabledTypes.
        /// </summary>
        /// <returns>The disabled DeviceTypes.</returns>
        private List<DeviceType> GetDisabledTypes()
        {
            switch(this.WizardState.ViewSelection)
            {
                case AutomaticWizardSelection.TimeSynchronizeJob:
                    return new List<DeviceType>(){DeviceType.OFFLINE_DEVICE};
                case AutomaticWizardSelection.CertificateExportJob:
                    return new List<DeviceType>(){
                        DeviceType.OFFLINE_DEVICE,
                        DeviceType.C99,
                        DeviceType.C99_PREMIUM,
                        DeviceType.E2_PLUS,
                        DeviceType.E30,
                        DeviceType.E4,
                        DeviceType.E2_USB,
                        DeviceType.SPORT1,
                        DeviceType.FUN,
                        DeviceType.CX,
                        DeviceType.GENERIC_ISERIES,
                        DeviceType.sanaspot};
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Initial the view layout.
        /// </summary>
        private void InitializeUI()
        {
            this.selectDeviceBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomaticSelectDevice;
        }

        /// <summary>
        /// Initialize the plant view.
        /// </summary>
        private void InitializePlantView()
        {
            Cursor currentCursor = Cursor.Current;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                this.plantView.TimeColumnsVisible = false; 
                this.plantView.DisableFilter = this.GetDisabledTypes();
                this.plantView.AreOfflineDevicesEnabled = false; // disabled because we can't start the job immediately in this case
                this.plantView.Init(this.WizardState.DatabaseService, 
                    this.WizardState.TopologyService, 
                    this.WizardState.AccessControlService, 
                    this.WizardState.AuditTrailService,
                    this.WizardState.OptionService,
                    this.WizardState.DeviceAccessService,
                    DeviceType.Invalid,
                    false,
                    false,
                    false);
                this.plantView.SelectedNodeChanged += this.OnPlantViewSelectedNodeChanged;
            }
            catch(Exception)
            {
            }
            finally
            {
                Cursor.Current = currentCursor;
            }
        }

        /// <summary>
        /// Fires, if the selected node changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The PlantNodeEventArgs.</param>
        private void OnPlantViewSelectedNodeChanged(object sender, PlantNodeEventArgs e)
        {
            this.FirePageStateChanged(this.IsValid);
        }

        #region IWizardPage Members

        /// <summary>
        /// Toolbars
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get { return m_toolbarItems; }
        }

        /// <summary>
        /// Deactivates the page. Cleanup and such can be done here.
        /// </summary>
        public virtual void Deactivate()
        {
        }

        /// <summary>
        /// True if valid, false otherwise.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.plantView != null && this.plantView.SelectedNode != null && this.WizardState != null)
                {                    
                    return (this.WizardState.DeviceId = this.plantView.SelectedNode.DeviceOrConfigurationId) > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Page.
        /// </summary>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Wizard state.
        /// </summary>
        public AutomaticWizardState WizardState { get; private set; }

        /// <summary>
        /// FirePageStateChanged.
        /// </summary>
        /// <param name="allowNext">Next is allowed, true, false otherwise.</param>
        private void FirePageStateChanged(bool allowNext)
        {
            if (this.PageStateChanged != null)
            {
                this.PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        /// <summary>
        /// Activates the page.
        /// </summary>
        /// <param name="defaultButtons">The default buttons.</param>
        /// <param name="goForward">True, if going forward, false otherwise.</param>
        public void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (this.defaultWizardSelection != this.WizardState.ViewSelection)
            {
                this.defaultWizardSelection = this.WizardState.ViewSelection;
                this.InitializePlantView();
            }

            this.FirePageStateChanged(this.IsValid);
        }

        /// <summary>
        /// Returns the header string.
        /// </summary>
        public string HeaderString
        {
            get { return String.Format(Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrStepOf, 2, 3, Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomaticSelectDevicePageHeaderText); }
        }

        #endregion
    }
}
