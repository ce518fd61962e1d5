using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard
{
  /// <summary>
  /// The Engine for the MergeDevices Wizard
  /// </summary>
  internal class MergeDevicesWizardEngine : IWizardEngine
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceManager">Service Manager</param>
    /// <param name="selectedDeviceNode">The selected node</param>
    public MergeDevicesWizardEngine(IServiceManager serviceManager, IPlantNode selectedDeviceNode)
    {
      _serviceManager = serviceManager;
      _mergeDevicesWizardState = new MergeDevicesWizardState(serviceManager.TopologyService, serviceManager.DatabaseService, serviceManager.AccessControlService, serviceManager.AuditTrailService, serviceManager.OptionService, serviceManager.DeviceAccessService);
      _mergeDevicesWizardState.SelectedDevices.Add(selectedDeviceNode);
    }

    /// <summary>
    /// This method is called from the WizardHost to initialize the WizardEngine.
    /// </summary>
    /// <param name="wizardHost">The wizard host.</param>
    /// <returns>Returns the first WizardPage to show.</returns>
    public IWizardPage Initialize(IWizardHost wizardHost)
    {
			SelectDevicesPage selectDevCfgPage = null;
			MergingPage mergingPage = null;

      try
      {
        // Select Device Page
        selectDevCfgPage = new SelectDevicesPage(_mergeDevicesWizardState);
        selectDevCfgPage.Dock = DockStyle.Fill;
        selectDevCfgPage.HelpRequested += OnHelpRequested;
        _customButtons.AddRange(selectDevCfgPage.ToolBarItems.ToArray());
        _pages.Add(typeof(SelectDevicesPage).FullName, selectDevCfgPage);

        // Merging Page
        mergingPage = new MergingPage(new MergeDevicesActivity(_mergeDevicesWizardState, _serviceManager.DatabaseService.StructuralDatabaseLayer, _serviceManager.TopologyService, _serviceManager.AuditTrailService));
        mergingPage.Dock = DockStyle.Fill;
        mergingPage.HelpRequested += OnHelpRequested;
        _customButtons.AddRange(mergingPage.ToolBarItems.ToArray());
        _pages.Add(typeof(MergingPage).FullName, mergingPage);

        _maxPageSize = selectDevCfgPage.Size;

        _currentPage = selectDevCfgPage;

        return _currentPage;
      }
      catch
      {
				if (selectDevCfgPage != null)
				{
					selectDevCfgPage.Dispose();
				}

	      if (mergingPage != null)
				{
					mergingPage.Dispose();
				}
        throw;  // rethrow the exception and let the host handle it.  We cannot do anything here to recover.      
      }
    }

    /// <summary>
    /// Called from the host when the next button is pressed.
    /// </summary>
    /// <returns></returns>
    public IWizardPage NextPage()
    { // Go forward...
      if (NextPageAvailable)
      {
        if (_currentPage.GetType() == typeof(SelectDevicesPage))
        {
          _currentPage = _pages[typeof(MergingPage).FullName];
        }
        else if (_currentPage.GetType() == typeof(MergingPage))
        {
          _currentPage = null;
        }
        return _currentPage;
      }
      return null;
    }

    /// <summary>
    /// Called from the host when the back button is pressed.
    /// </summary>
    /// <returns></returns>
    public IWizardPage PreviousPage()
    { // Go backwards...
      if (PreviousPageAvailable)
      {
        if (_currentPage.GetType() == typeof(SelectDevicesPage))
        {
          _currentPage = null;
        }
        else if (_currentPage.GetType() == typeof(MergingPage))
        {
          _currentPage = _pages[typeof(SelectDevicesPage).FullName];
        }
        return _currentPage;
      }
      return null;
    }

    /// <summary>
    /// Gets the max size of the page.
    /// </summary>
    /// <value>The size of the max page.</value>
    public Size MaxPageSize
    {
      get { return _maxPageSize; }
    }


    /// <summary>
    /// Called from the host when the user wants help.
    /// </summary>
    public void HelpRequest()
    {
      if(_currentPage == null)
      {
        return;
      }
      OnlineHelpKey key = OnlineHelpKey.MergeDevicesOverview;
      if(_currentPage is SelectDevicesPage)
      {
        key = OnlineHelpKey.MergeDevicesSelectDevices;
      }
      else if(_currentPage is MergingPage)
      {
        key = OnlineHelpKey.MergeDevicesShowResultInfo;
      }

      var activeControl = _currentPage.Page;
      OnlineHelp.OpenHelp(activeControl, key);
    }

    /// <summary>
    /// Gets the custom buttons.
    /// </summary>
    /// <value>The custom buttons.</value>
    public IToolBarItemCollection ToolBarItems
    {
      get
      {
        return _customButtons;
      }
    }

    /// <summary>
    /// The header image
    /// </summary>
    public Image HeaderImage
    {
      get { return Properties.Resources.mergeDevices; }
    }

    /// <summary>
    /// Determines if the next page is available
    /// </summary>
    /// <value></value>
    public bool NextPageAvailable
    {
      get
      {
        if (_currentPage == null)
        {
          return false;
        }

        if (_currentPage is MergingPage)
        {
          return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Determines if the previous page is available
    /// </summary>
    /// <value></value>
    public bool PreviousPageAvailable
    {
      get
      {
        if (_currentPage == null)
        {
          return false;
        }

        if(_currentPage is SelectDevicesPage || _currentPage is MergingPage)
        {
        	return false;
        }

        return true;
      }
    }

    private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
    {
      HelpRequest();
      hlpevent.Handled = true;
    }


		/// <summary>
		/// A service object that gives access to typical services found within applications
		/// </summary>
		private readonly IServiceManager _serviceManager;
		
		/// <summary>
		/// Our pages
		/// </summary>
		private readonly IDictionary<string, IWizardPage> _pages = new Dictionary<string, IWizardPage>();

		/// <summary>
		/// Our buttons
		/// </summary>
		private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();

		/// <summary>
		/// Our maximum size (more of the Form size, than what pages need).
		/// </summary>
		private Size _maxPageSize;

		/// <summary>
		/// The current page
		/// </summary>
		private IWizardPage _currentPage;

		/// <summary>
		/// The state of the wizard
		/// </summary>
    private readonly MergeDevicesWizardState _mergeDevicesWizardState;
  }
}
