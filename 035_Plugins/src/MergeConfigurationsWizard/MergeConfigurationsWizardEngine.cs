using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Plugin.DataManagementPlugin.Properties;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard
{
	/// <summary>
	/// Implementation of the merge configurations wizard which changes target configuration references from given target configuration to given destination configuration.
	/// </summary>
	internal class MergeConfigurationsWizardEngine : IWizardEngine
	{
		// ------------------------------------------------ Class Members --------------------------------------------

		#region Class members

		/// <summary>
		/// Maximum size of wizard page.
		/// </summary>
		private Size m_maxPageSize;

		/// <summary>
		/// Dictionary with available pages.
		/// </summary>
		private readonly IDictionary<string, IWizardPage> m_pages = new Dictionary<string, IWizardPage>();

		/// <summary>
		/// Current wizard state.
		/// </summary>
		private readonly MergeConfigurationsWizardState m_wizardState;

		/// <summary>
		/// Service manager instance.
		/// </summary>
		private readonly IServiceManager m_serviceManager;

		/// <summary>
		/// Current page.
		/// </summary>
		private IWizardPage m_currentPage;

		/// <summary>
		/// List of buttons or toolbar items that are specific to this wizard task.
		/// </summary>
		private readonly ToolBarItemCollection m_customButtons = new ToolBarItemCollection();

		#endregion

		// ------------------------------------------------ Construction ---------------------------------------------

		#region Construction / Destruction

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="serviceManager">The service manager instance.</param>
		/// <param name="selectedConfigNode">The configuration the wizard was started for.</param>
		public MergeConfigurationsWizardEngine(IServiceManager serviceManager, IPlantNode selectedConfigNode)
		{
			m_serviceManager = serviceManager;
			m_wizardState = new MergeConfigurationsWizardState(serviceManager.TopologyService, serviceManager.DatabaseService, serviceManager.AccessControlService,
															   serviceManager.AuditTrailService, serviceManager.OptionService, serviceManager.DeviceAccessService);

			// preset the selected node in wizard
			m_wizardState.SelectedNode = selectedConfigNode;
		}

		#endregion

		// ------------------------------------------------ Implementation of IWizardEngine --------------------------

		#region Implementation of IWizardEngine

		/// <summary>
		/// Initialize wizard step processing.
		/// </summary>
		/// <param name="wizardHost">WizardHost instance for current wizard</param>
		/// <returns>First page which has to be shown at start. Will return null if no pages are queued.</returns>
		public IWizardPage Initialize(IWizardHost wizardHost)
		{
			SelectConfigurationsPage selectConfigurationsPage = null;
			MergingPage mergingPage = null;

			try
			{
				selectConfigurationsPage = new SelectConfigurationsPage(m_wizardState)
										   {
											   Dock = DockStyle.Fill
										   };

				selectConfigurationsPage.HelpRequested += OnHelpRequested;
				// add the custom buttons
				m_customButtons.AddRange(selectConfigurationsPage.ToolBarItems.ToArray());

				// add the destination target selection page to page list
				m_pages.Add(typeof(SelectConfigurationsPage).FullName, selectConfigurationsPage);

				// create activity

				var activity = new MergeConfigurationsActivity(m_wizardState, m_serviceManager.DatabaseService.StructuralDatabaseLayer, m_serviceManager.TopologyService, m_serviceManager.AuditTrailService);
				mergingPage = new MergingPage(activity);
				activity.Initialize(mergingPage);
				mergingPage.Dock = DockStyle.Fill;
				mergingPage.HelpRequested += OnHelpRequested;
				// add the custom buttons
				m_customButtons.AddRange(mergingPage.ToolBarItems.ToArray());

				m_pages.Add(typeof(MergingPage).FullName, mergingPage);

				// remember maximum size of all pages
				m_maxPageSize = selectConfigurationsPage.Size;

				// memorize the page
				m_currentPage = selectConfigurationsPage;

				// show first page in wizard window
				return m_currentPage;
			}
			catch
			{
				// dispose just failed created pages
				if (selectConfigurationsPage != null)
				{
					selectConfigurationsPage.Dispose();
				}
				if (mergingPage != null)
				{
					mergingPage.Dispose();
				}

				// forward the exception
				throw;
			}
		}

		/// <summary>
		/// Proceed wizard step outer world.
		/// </summary>
		/// <returns>Next page wizard should activate. Null if there are no more pages in list.</returns>
		public IWizardPage NextPage()
		{
			// check if we're here and are supposed to switch pages
			if (NextPageAvailable)
			{
				// selecting configurations page? -> move to merging page
				if (m_currentPage.GetType() == typeof(SelectConfigurationsPage))
				{
					m_currentPage = m_pages[typeof(MergingPage).FullName];
					return m_currentPage;
				}
				// merging page? -> move to ... well none ...
				if (m_currentPage.GetType() == typeof(MergingPage))
				{
					m_currentPage = null;
					return m_currentPage;
				}
			}

			// no more pages available/implemented
			return null;
		}

		/// <summary>
		/// Goes to previous page - if any.
		/// </summary>
		/// <returns>Previous button.</returns>
		public IWizardPage PreviousPage()
		{
			// check if we're here and are supposed to switch pages
			if (PreviousPageAvailable)
			{
				// merging page? -> no page to go back to
				if(m_currentPage.GetType() == typeof(MergingPage))
				{
					m_currentPage = null;
					return m_currentPage;
				}
				// selecting configurations page? No previous page available
				if (m_currentPage.GetType() == typeof(SelectConfigurationsPage))
				{
					m_currentPage = m_pages[typeof(SelectConfigurationsPage).FullName];
					return m_currentPage;
				}
			}

			// no more pages available/implemented
			return null;
		}

		/// <summary>
		/// Returns the maximum wizard page size.
		/// </summary>
		public Size MaxPageSize
		{
			get
			{
				return m_maxPageSize;
			}
		}

		/// <summary>
		/// Display the help.
		/// </summary>
		public void HelpRequest()
		{
			if (m_currentPage == null)
			{
				return;
			}

			var key = OnlineHelpKey.MergeConfigurationsOverview;
			if (m_currentPage is SelectConfigurationsPage)
			{
				key = OnlineHelpKey.MergeConfigurationsSelectConfigurations;
			} 
			else if(m_currentPage is MergingPage)
			{
				key = OnlineHelpKey.MergeConfigurationsShowResultInfo;
			}

			var sender = (Control) m_currentPage.Page;
			OnlineHelp.OpenHelp(sender, key);
		}

		/// <summary>
		/// List of buttons or toolbar items that are specific to this wizard task.
		/// </summary>
		public IToolBarItemCollection ToolBarItems
		{
			get
			{
				return m_customButtons;
			}
		}

		/// <summary>
		/// Getter for header image.
		/// </summary>
		public Image HeaderImage
		{
			get
			{
				return Resources.mergeDevices;
			}
		}

		/// <summary>
		/// If false navigation button will be completely hidden. Changes will become effective on
		/// next call of Activate on any page.
		/// </summary>
		public bool NextPageAvailable
		{
			get
			{
				// if current page is null: no more pages available/implemented
				if (m_currentPage == null)
				{
					return false;
				}

				// last page? -> no next page, sorry!
				if (m_currentPage.GetType() == typeof(MergingPage))
				{
					return false;
				}

				// select target configuration page? We have a next page
				return true;
			}
		}

		/// <summary>
		/// If false navigation button will be completely hidden. Changes will become effective on
		/// next call of Activate on any page.
		/// </summary>
		public bool PreviousPageAvailable
		{
			get
			{
				if (m_currentPage == null)
				{
					return false;
				}

				// first page? -> no previous one
				if (m_currentPage.GetType() == typeof(SelectConfigurationsPage))
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Internal helper which routes a help request triggered in wizard page to specification methoch.
		/// </summary>
		/// <param name="sender">Source object.</param>
		/// <param name="hlpevent">Event args.</param>
		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpRequest();
			hlpevent.Handled = true;
		}

		#endregion
	}
}
