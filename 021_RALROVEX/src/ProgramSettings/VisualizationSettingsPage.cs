/*
 * Shows a settings page with one check box that switches bunkering on or off. Initialize loads the
 * check box from BunkeringInformation, using the access control service's licensing and the
 * database service, and enables it only when the license allows bunkering. OnOK writes the check
 * box state back through the database service, but only after Initialize has run and only while
 * the license allows it. Initialize must therefore be called before OnOK for anything to be saved.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    /// <summary>
    /// Settings page for general visualization settings.
    /// </summary>
    public partial class VisualizationSettingsPage : UserControl, Interfaces.ISettingsPageInfo
    {
        private readonly IAccessControlService _accessControlService;
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// Set by Initialize. OnOK saves nothing while it is false, so a page that was never loaded
        /// does not overwrite the stored setting with the check box's unloaded state.
        /// </summary>
        private bool _isInitialized;

        public VisualizationSettingsPage(IAccessControlService accessControlService, IDatabaseService databaseService)
        {
            _databaseService = databaseService;
            _accessControlService = accessControlService;

            InitializeComponent();

            // Runs after InitializeComponent, which sets a fixed caption, so the resource text
            // replaces it.
            _enableBunkeringCheckEditor.Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.BunkeringProfilePage_BunkerMeteringProfile;
        }

        /// <summary>
        /// Initialization of data field
        /// </summary>
        public Control Initialize()
        {
            InitBunkeringSettings();
            _isInitialized = true;
            return this;
        }

        /// <summary>
        /// Validates the Data
        /// </summary>
        public bool ValidateSettings()
        {
            // A single check box cannot hold an invalid value, so validation always passes.
            return true;
        }

        /// <summary>
        /// Returns the Name of the Page
        /// </summary>
        public string PageName => Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Visualization;

        /// <summary>
        /// OnOk - button pressed
        /// </summary>
        public void OnOK()
        {
            if (_isInitialized)
            {
                SaveBunkeringSettings();
            }
        }

        /// <summary>
        /// On help
        /// </summary>
        public void OnHelp()
        {
            Help.OnlineHelp.OpenHelp(this, Help.OnlineHelpKey.VisualizationOverview);
        }

        /// <summary>
        /// Called when dialog gets closed
        /// </summary>
        public void OnDialogClosed()
        {
        }

        private void InitBunkeringSettings()
        {
            _enableBunkeringCheckEditor.Checked = BusinessEntities.Helper.BunkeringInformation.IsBunkeringEnabled(_accessControlService.Licensing, _databaseService);
            // Without a license, the check box still shows the stored state but cannot be changed.
            _enableBunkeringCheckEditor.Enabled = BusinessEntities.Helper.BunkeringInformation.IsBunkeringAllowedByLicense(_accessControlService.Licensing);
        }

        private void SaveBunkeringSettings()
        {
            if (BusinessEntities.Helper.BunkeringInformation.IsBunkeringAllowedByLicense(_accessControlService.Licensing))
            {
               BusinessEntities.Helper.BunkeringInformation.EnableOrDisableBunkering(_enableBunkeringCheckEditor.Checked, _databaseService);
            }
        }
    }
}
