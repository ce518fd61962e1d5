#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Enums = Jalvirio.Fdm.Common.Interfaces.Enums;

#endregion

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
	/// <summary>
	/// Implementation of a wizard user interface for the import. It is independent of the UI interaction technology.
	/// </summary>
	internal class ImportWizardEngine : IWizardEngine
	{
		private readonly IDictionary<Type, IWizardPage>	_pages = new Dictionary<Type, IWizardPage>();	// pages of the wizard by their type
		private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();	// toolbar items provided by the pages
		private ImportWizardState _wizardState;											// state shared between pages
		private Size _maxPageSize;														// necessary space for the pages
		private IWizardPage _currentPage;												// current page on the wizard

		/// <summary>
		/// Creates a new instance of the wizard engine.
		/// </summary>
		/// <param name="serviceManager">provides the services used by the import</param>
		internal ImportWizardEngine(IServiceManager serviceManager)
		{
			_wizardState = new ImportWizardState(serviceManager.TopologyService, serviceManager.DatabaseService, serviceManager.OptionService,
				serviceManager.ArchivService, serviceManager.AccessControlService, serviceManager.AuditTrailService,
				serviceManager.DeviceAccessService, serviceManager.SettingsArchiveService);
		}

		#region IWizardEngine Members

		/// <summary>
		/// Creates the wizard pages and initializes the wizard engine.
		/// </summary>
		/// <param name="wizardHost">host for the user interface</param>
		/// <returns>returns the first page</returns>
		public IWizardPage Initialize(IWizardHost wizardHost)
		{
			SelectDataSourcePage selectFilePage = null;
			SelectDevicePage selectDevicePage = null;
			ImportingDataPage importDataPage = null;
            ImportingSettingsPage importSettingsPage = null;

            ImportWizardActivity importActivity = null;

            SelectHostNamePage selectHostNamePage = null;

            try
            {
                selectFilePage = new SelectDataSourcePage(_wizardState);
                selectFilePage.Dock = DockStyle.Fill;
                selectFilePage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(selectFilePage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectDataSourcePage), selectFilePage);

                selectDevicePage = new SelectDevicePage(_wizardState);
                selectDevicePage.Dock = DockStyle.Fill;
                selectDevicePage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(selectDevicePage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectDevicePage), selectDevicePage);

                selectHostNamePage = new SelectHostNamePage(_wizardState);
                selectHostNamePage.Dock = DockStyle.Fill;
                selectHostNamePage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(selectHostNamePage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectHostNamePage), selectHostNamePage);

                importActivity = new ImportWizardActivity(_wizardState);
                importDataPage = new ImportingDataPage(importActivity, _wizardState);
                importDataPage.Dock = DockStyle.Fill;
                importDataPage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(importDataPage.ToolBarItems.ToArray());
                _pages.Add(typeof(ImportingDataPage), importDataPage);
                
                importSettingsPage = new ImportingSettingsPage(_wizardState);
                importSettingsPage.Dock = DockStyle.Fill;
                importSettingsPage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(importSettingsPage.ToolBarItems.ToArray());
                _pages.Add(typeof(ImportingSettingsPage), importSettingsPage);
                
                _maxPageSize = selectFilePage.Size;
                _currentPage = selectFilePage;
                return _currentPage;
            } 
            catch
            {
                if (selectFilePage != null)
                {
                    selectFilePage.Dispose();
                }
                if (selectDevicePage != null)
                {
                    selectDevicePage.Dispose();
                }
                if (importDataPage != null)
                {
                    importDataPage.Dispose();
                }
                if (importActivity != null)
                {
                    importActivity.Dispose();
                }
                if (importSettingsPage != null)
                {
                    importSettingsPage.Dispose();
                }
                if (selectHostNamePage != null)
                {
                    selectHostNamePage.Dispose();
                }
                throw;
            }
		}

		/// <summary>
		/// The toolbar items which are provided by the pages.
		/// </summary>
		public IToolBarItemCollection ToolBarItems
		{
			get { return _customButtons; }
		}

		/// <summary>
		/// A small image for the title bar.
		/// </summary>
		public Image HeaderImage
		{
			get { return Jalvirio.Fdm.Plugin.Import.Properties.Resources.Import; }
		}

		/// <summary>
		/// Returns whether next page available in this moment.
		/// </summary>
		public bool NextPageAvailable
		{
			get
			{
				if ( _currentPage == null )
				{
					return false;
				}
				if ( _currentPage.GetType( ) == typeof( ImportingDataPage ) )
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Returns whether previous page available in this moment.
		/// </summary>
		public bool PreviousPageAvailable
		{
			get
			{
				if ( _currentPage == null )
				{
					return false;
				}
				if ( _currentPage is SelectDataSourcePage )
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Returns the page of the wizard that is located after the page currently shown to the user.
		/// </summary>
		/// <returns>next page</returns>
		public IWizardPage NextPage()
		{
			if ( NextPageAvailable )
			{
				if ( _currentPage is SelectDataSourcePage )
				{
					// Import from CSV file - no additional information required
					if ( _wizardState.FileType == Enums.FileFormatType.CSV || _wizardState.FileType == Enums.FileFormatType.CSVPlain )
					{
						return GoToPage( typeof( ImportingDataPage ) );
					}

					// Import from factory DB file - ask user for the host name
					if ( _wizardState.FileType == Enums.FileFormatType.Settings )
					{
						return GoToPage( typeof( SelectHostNamePage ) );
					}

				    return GoToPage(typeof (SelectDevicePage));
				}
			    if ( _currentPage is SelectHostNamePage )
			    {
			        return GoToPage( typeof( ImportingSettingsPage ) );
			    }
			    if ( _currentPage is SelectDevicePage )
			    {
			        return GoToPage( typeof( ImportingDataPage ) );
			    }
			    if ( _currentPage is ImportingDataPage )
			    {
			        _currentPage = null;
			        return _currentPage;
			    }
			}
		    return null;
		}

		/// <summary>
		/// Returns the page of the wizard that is located before the page currently shown to the user.
		/// </summary>
		/// <returns>previous page</returns>
		public IWizardPage PreviousPage()
		{
			if ( PreviousPageAvailable )
			{
			    if ( _currentPage is ImportingSettingsPage )
			    {
			        return GoToPage( typeof( SelectHostNamePage ) );
			    }
			    if ( _currentPage is SelectHostNamePage )
			    {
			        return GoToPage( typeof( SelectDataSourcePage ) );
			    }

			    if ( _currentPage is ImportingDataPage )
				{
					// Import from CSV file - no additional information required, so return to file selection page
					if ( _wizardState.FileType == Enums.FileFormatType.CSV || _wizardState.FileType == Enums.FileFormatType.CSVPlain )
					{
					    return GoToPage( typeof( SelectDataSourcePage ) );
					}

				    return GoToPage(typeof (SelectDevicePage));
				}
			    if ( _currentPage is SelectDevicePage )
			    {
			        return GoToPage( typeof( SelectDataSourcePage ) );
			    }
			    if ( _currentPage is SelectDataSourcePage )
			    {
			        _currentPage = null;
			        return _currentPage;
			    }
			}

		    return null;
		}

		/// <summary>
		/// Shows the online help for the actual page.
		/// </summary>
		public void HelpRequest()
		{
			if ( _currentPage == null )
			{
				return;
			}
			OnlineHelpKey helpKey = OnlineHelpKey.ImportOverview;

			if ( _currentPage is SelectDataSourcePage )
			{
				helpKey = OnlineHelpKey.ImportSelectDataSource;
			}
			else if ( _currentPage is SelectDevicePage )
			{
				helpKey = OnlineHelpKey.ImportSelectTopologyNode;
			}
			else if ( _currentPage is ImportingDataPage )
			{
				helpKey = OnlineHelpKey.ImportShowProgressInformation;
			}

			Control wizardPage = _currentPage.Page;
			OnlineHelp.OpenHelp( wizardPage, helpKey );
		}

		/// <summary>
		/// Property on the maximum necessary size for all pages.
		/// </summary>
		public Size MaxPageSize
		{
			get { return _maxPageSize; }
		}

		/// <summary>
		/// Must return whether the last pages allow to close the wizard or whether the wizard should remain active.
		/// </summary>
		/// <param name="isForced">
		/// TRUE if the user or windows itself wants to close the wizard (hitting escape or
		/// cancel button), FALSE when the wizard is closign normally.
		/// </param>
		/// <returns>If TRUE is returned the wizard is closed the wizard is not closed when FALSE is returned.</returns>
		public bool CloseRequested( bool isForced )
		{
		    ImportingDataPage importingDataPage = _currentPage as ImportingDataPage;
		    if ( importingDataPage != null )
		    {
		        return importingDataPage.CloseRequested( isForced );
		    }

            ImportingSettingsPage importingSettingsPage = _currentPage as ImportingSettingsPage;
		    if ( importingSettingsPage != null )
		    {
		        return importingSettingsPage.CloseRequested( isForced );
		    }

		    SelectHostNamePage selectHostNamePage = _currentPage as SelectHostNamePage;
		    return selectHostNamePage == null || selectHostNamePage.CloseRequested( isForced );
		}

	    #endregion

		/// <summary>
		/// Handles requests for help by opening the online help for the current page.
		/// </summary>
		/// <param name="sender">event source of the help event</param>
		/// <param name="hlpevent">event argument for identifying the control with its help entry in the help file</param>
		private void OnHelpRequested( object sender, HelpEventArgs hlpevent )
		{
			HelpRequest();
			hlpevent.Handled = true;
		}

		private IWizardPage GoToPage( Type pageType )
		{
			if ( _pages.TryGetValue( pageType, out _currentPage ) )
			{
				return _currentPage;
			}
			return null;
		}
	}
}
