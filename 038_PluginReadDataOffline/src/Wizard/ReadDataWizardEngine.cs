/*
 * Drives a three-page wizard for reading mass storage data: folder selection, device selection,
 * and a working page that runs a ReadDataOfflineActivity. The constructor takes services from the
 * service manager and creates one ReadDataWizardState that the pages and the activity share, so
 * selections made on earlier pages reach the import. Initialize builds the pages, gathers their
 * toolbar items and wires help, and it must run before navigation. NextPage and PreviousPage move
 * m_currentPage along a fixed order, looking pages up by type name. Help and close decisions
 * depend on the current page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    public class ReadDataWizardEngine : IWizardEngine
    {
        /// <summary>
        /// Keyed by each page type's full name. Dictionary.Add throws on a duplicate key, so a
        /// second Initialize on the same engine fails.
        /// </summary>
        private readonly IDictionary<string, IWizardPage> m_pages = new Dictionary<string, IWizardPage>();

        /// <summary>
        /// Set in Initialize from the device selector page's size alone; the other pages' sizes are
        /// not compared.
        /// </summary>
        private Size m_maxPageSize;

        /// <summary>
        /// Null before Initialize and after navigating past either end, which makes both
        /// availability checks false.
        /// </summary>
        private IWizardPage m_currentPage;

        private readonly ToolBarItemCollection m_customButtons = new ToolBarItemCollection();

        private readonly IDeviceAccessService m_deviceAccessService;
        private readonly IOptionService m_optionService;
        private readonly ITopologyService _topologyService;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly ITemplateService _templateService;
        private readonly ReadDataWizardState m_readDataState;

        // ctor
        public ReadDataWizardEngine(IServiceManager serviceManager)
        {
            if (serviceManager == null) throw new ArgumentNullException("serviceManager");

            _auditTrailService = serviceManager.AuditTrailService;
            m_deviceAccessService = serviceManager.DeviceAccessService;
            m_optionService = serviceManager.OptionService;
            _topologyService = serviceManager.TopologyService;
            _templateService = serviceManager.TemplateService;
            _accessControlService = serviceManager.AccessControlService;

            // This single state object is handed to every page and to the activity; it is the only
            // channel between them.
            m_readDataState = new ReadDataWizardState();
        }

        // IWizardEngine members
        #region IWizardPageProvider Members

        public IWizardPage Initialize(IWizardHost wizardHost)
        {
            // Declared outside the try so the catch can dispose whichever pages were created
            // before a failure and then rethrow the original exception.
            FolderSelectorPage folderSelectorPage = null;
            DeviceSelectorPage deviceSelectorPage = null;
            WorkingPage workingPage = null;

            try
            {
                folderSelectorPage = new FolderSelectorPage(m_readDataState, m_optionService, m_deviceAccessService);
                folderSelectorPage.Dock = DockStyle.Fill;
                folderSelectorPage.HelpRequested += OnHelpRequested;
                m_customButtons.AddRange(folderSelectorPage.ToolBarItems.ToArray());
                m_pages.Add(typeof(FolderSelectorPage).FullName, folderSelectorPage);

                deviceSelectorPage = new DeviceSelectorPage(m_readDataState, m_optionService, m_deviceAccessService,
                    _accessControlService, _auditTrailService, _topologyService);
                deviceSelectorPage.Dock = DockStyle.Fill;
                deviceSelectorPage.HelpRequested += OnHelpRequested;
                m_customButtons.AddRange(deviceSelectorPage.ToolBarItems.ToArray());
                m_pages.Add(typeof(DeviceSelectorPage).FullName, deviceSelectorPage);

                // The activity receives the same state object, so it sees the entries, period and
                // delete flag set on the earlier pages.
                workingPage = new WorkingPage(new ReadDataOfflineActivity(m_readDataState, m_deviceAccessService,
                                                                          _topologyService, _templateService));
                workingPage.Dock = DockStyle.Fill;
                workingPage.HelpRequested += OnHelpRequested;
                m_customButtons.AddRange(workingPage.ToolBarItems.ToArray());
                m_pages.Add(typeof(WorkingPage).FullName, workingPage);

                m_maxPageSize = deviceSelectorPage.Size;

                // Navigation always starts on the folder selector page.
                m_currentPage = folderSelectorPage;
                return m_currentPage;
            }
            catch
            {
                if (folderSelectorPage != null)
                    folderSelectorPage.Dispose();

                if (deviceSelectorPage != null)
                    deviceSelectorPage.Dispose();

                if (workingPage != null)
                    workingPage.Dispose();

                throw;
            }
        }
        
        #endregion

        #region IWizardPageManager Members

        /// <summary>
        /// Moves folder to device and device to working. When no next page is available it returns
        /// null and leaves the current page unchanged.
        /// </summary>
        public IWizardPage NextPage()
        {
            if (NextPageAvailable)
            {
                if (m_currentPage.GetType() == typeof(FolderSelectorPage))
                {
                    m_currentPage = m_pages[typeof(DeviceSelectorPage).FullName];
                }
                else if (m_currentPage.GetType() == typeof(DeviceSelectorPage))
                {
                    m_currentPage = m_pages[typeof(WorkingPage).FullName];
                }
                else if (m_currentPage.GetType() == typeof(WorkingPage))
                {
                    m_currentPage = null;
                }

                return m_currentPage;
            }

            return null;
        }

        /// <summary>
        /// Both the working page and the device page go back to the folder selector, so going back
        /// from the working page skips device selection. On the folder page it returns null without
        /// changing anything.
        /// </summary>
        public IWizardPage PreviousPage()
        {
            if (PreviousPageAvailable)
            {
                if (m_currentPage.GetType() == typeof(WorkingPage))
                {
                    m_currentPage = m_pages[typeof(FolderSelectorPage).FullName];
                }
                else if (m_currentPage.GetType() == typeof(DeviceSelectorPage))
                {
                    m_currentPage = m_pages[typeof(FolderSelectorPage).FullName];
                }
                else if (m_currentPage.GetType() == typeof(FolderSelectorPage))
                {
                    m_currentPage = null;
                }
                return m_currentPage;
            }

            return null;
        }

        #endregion

        #region IWizardEngine Members

        public Size MaxPageSize
        {
            get { return m_maxPageSize; }
        }

        /// <summary>
        /// Chooses a help key from the current page's type and falls back to the overview key for
        /// any other page; without a current page it does nothing.
        /// </summary>
        public void HelpRequest()
        {
            if (m_currentPage == null) return;

            var key = OnlineHelpKey.ReadMassStorageOverview;
            if (m_currentPage is FolderSelectorPage) key = OnlineHelpKey.ReadMassStorageFolderSelection;
            else if (m_currentPage is DeviceSelectorPage) key = OnlineHelpKey.ReadMassStorageSelectDevices;
            else if (m_currentPage is WorkingPage) key = OnlineHelpKey.ReadMassStorageShowProgressInfo;

            Control currentPageControl = m_currentPage.Page;
            OnlineHelp.OpenHelp(currentPageControl, key);
        }

        #endregion

        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                return m_customButtons;
            }
        }

        public Image HeaderImage
        {
            get
            {
                return Properties.Resources.readdata;
            }
        }

        /// <summary>
        /// No forward move from the working page or before Initialize.
        /// </summary>
        public bool NextPageAvailable
        {
            get
            {
                if (m_currentPage == null)
                    return false;

                if (m_currentPage.GetType() == typeof(WorkingPage))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// No backward move from the first page or before Initialize.
        /// </summary>
        public bool PreviousPageAvailable
        {
            get
            {
                if (m_currentPage == null)
                    return false;

                if (m_currentPage.GetType() == typeof(FolderSelectorPage))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Closing is allowed whenever the current page is not a WorkingPageBase, including when it
        /// is null. Otherwise the page decides, given whether the close is forced.
        /// </summary>
        public  bool IsCloseAllowed(bool isForced)
        {
            var page = m_currentPage as WorkingPageBase;
            return (page == null) || page.CloseRequested(isForced);
        }

        /// <summary>
        /// Routes a page's help request through HelpRequest and marks the event handled, so it goes
        /// no further.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpRequest();
            hlpevent.Handled = true;
        }
    }
}
