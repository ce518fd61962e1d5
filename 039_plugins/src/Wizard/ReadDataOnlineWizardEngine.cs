/*
 * Builds five wizard pages that all share one ReadFromInterfaceWizardState, keeps them in a
 * dictionary keyed by page type name, and decides forward and backward moves from the flags the
 * pages write into that state: IsDeviceSelected, DeviceMemorySource and IsReadoutRepeated, plus
 * whether the topology root has children. Initialize must run before any navigation; until then
 * _currentPage is null, so both availability properties return false and NextPage and PreviousPage
 * return null. Progress raised on the shared state is re-raised through this engine's Progress
 * event with the engine as sender. A close request is decided by the info or working page when one
 * is current, and on success the state's user is removed from the device access service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.ReadDataOnline.Properties;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    /// <summary>
    /// Handles the logic of the wizard
    /// </summary>
    internal class ReadDataOnlineWizardEngine : IWizardEngine
    {
        /// <summary>
        /// The single state object handed to every page; pages record the user's choices here and
        /// the navigation methods read them back to pick the next page.
        /// </summary>
        private readonly ReadFromInterfaceWizardState _wizardState;

        /// <summary>
        /// saves pointer to all wizard pages
        /// </summary>
        private readonly IDictionary<string, IWizardPage> _pages = new Dictionary<string, IWizardPage>();

        /// <summary>
        /// default size for all wizard pages
        /// </summary>
        private Size _maxPageSize;

        /// <summary>
        /// the current wizard page
        /// </summary>
        private IWizardPage _currentPage;

        /// <summary>
        /// custom buttons for the wizard pages
        /// </summary>
        private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadDataOnlineWizardEngine"/> class.
        /// </summary>
        /// <param name="serviceManager">The service manager.</param>
        internal ReadDataOnlineWizardEngine(IServiceManager serviceManager)
        {
            // The state holds its own references to the services, so pages reach topology, device
            // access and the rest only through this object.
            this._wizardState = new ReadFromInterfaceWizardState(
                serviceManager.TopologyService,
                serviceManager.DeviceAccessService,
                serviceManager.DatabaseService,
                serviceManager.AccessControlService,
                serviceManager.AuditTrailService,
                serviceManager.OptionService,
                serviceManager.TemplateService);
            // Subscribed once, in the constructor, so any progress a page reports through the
            // state's SendProgress reaches whoever listens to this engine's Progress event.
            this._wizardState.Progress += this.OnWizardStateProgress;
        }


        #region Wizard Methods

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <param name="wizardHost">The wizard host.</param>
        /// <returns>the wizard page</returns>
        public IWizardPage Initialize(IWizardHost wizardHost)
        {
            // The 'as' cast leaves _wizardHost null when the host is not a WizardHost, and that
            // null is what DeviceSelectionPage then receives.
            _wizardHost = wizardHost as WizardHost;

            // Declared outside the try block so the catch block can dispose whichever pages had
            // been constructed before an exception.
            var deviceSelectionPage = default(DeviceSelectionPage);
            var selectInterfacePage = default(SelectInterfacePage);
            var automaticPage = default(AutomaticPage);
            var deviceInfoPage = default(DeviceInfoPage);
            var workingPage = default(WorkingPage);

            try
            {
                {
                    // DeviceSelectionPage is the only page that is given the wizard host; the
                    // other pages get only the shared state.
                    deviceSelectionPage = new DeviceSelectionPage(this._wizardState, this._wizardHost);
                    deviceSelectionPage.Dock = DockStyle.Fill;
                    deviceSelectionPage.HelpRequested += this.OnHelpRequested;
                    // Toolbar items from every page are merged into one collection, so
                    // ToolBarItems exposes all of them whichever page is current.
                    this._customButtons.AddRange(deviceSelectionPage.ToolBarItems.ToArray());
                    // Keys are full type names and Dictionary.Add throws on a key that already
                    // exists, so each page type is registered once; a second Initialize on the
                    // same engine throws at this Add, and the catch then disposes the new pages
                    // and rethrows.
                    this._pages.Add(typeof(DeviceSelectionPage).FullName, deviceSelectionPage);
                }

                {
                    selectInterfacePage = new SelectInterfacePage(this._wizardState);
                    selectInterfacePage.Dock = DockStyle.Fill;
                    selectInterfacePage.HelpRequested += this.OnHelpRequested;
                    this._customButtons.AddRange(selectInterfacePage.ToolBarItems.ToArray());
                    this._pages.Add(typeof(SelectInterfacePage).FullName, selectInterfacePage);
                }

                {
                    automaticPage = new AutomaticPage(this._wizardState);
                    automaticPage.Dock = DockStyle.Fill;
                    automaticPage.HelpRequested += this.OnHelpRequested;
                    this._customButtons.AddRange(automaticPage.ToolBarItems.ToArray());
                    this._pages.Add(typeof(AutomaticPage).FullName, automaticPage);
                }

                {
                    deviceInfoPage = new DeviceInfoPage(this._wizardState);
                    deviceInfoPage.Dock = DockStyle.Fill;
                    deviceInfoPage.HelpRequested += this.OnHelpRequested;
                    this._customButtons.AddRange(deviceInfoPage.ToolBarItems.ToArray());
                    this._pages.Add(typeof(DeviceInfoPage).FullName, deviceInfoPage);
                }

                {
                    workingPage = new WorkingPage(this._wizardState);
                    workingPage.Dock = DockStyle.Fill;
                    workingPage.HelpRequested += this.OnHelpRequested;
                    this._customButtons.AddRange(workingPage.ToolBarItems.ToArray());
                    this._pages.Add(typeof(WorkingPage).FullName, workingPage);
                }

                // MaxPageSize comes from SelectInterfacePage alone, not from the largest of the
                // five pages.
                this._maxPageSize = selectInterfacePage.Size; // because the scroller is dynamically in AddDevice; do not use pageSizeAddDevice;

                // A root with children means the project already has devices, so the wizard opens
                // on device selection; otherwise it opens directly on interface selection.
                if (this._wizardState.TopologyService.HasChildren(this._wizardState.TopologyService.RootNode))
                {
                    // start with selected Device
                    this._currentPage = deviceSelectionPage;
                }
                else // no devices defined in current project then start with the interface selection
                {
                    this._currentPage = selectInterfacePage;
                }

                return this._currentPage;
            }
            catch
            {
                if (deviceSelectionPage != null)
                    deviceSelectionPage.Dispose();
                if (selectInterfacePage != null)
                    selectInterfacePage.Dispose();
                if (automaticPage != null)
                    automaticPage.Dispose();
                if (deviceInfoPage != null)
                    deviceInfoPage.Dispose();
                if (workingPage != null)
                    workingPage.Dispose();
                throw;
            }
        }

        /// <summary>
        /// get the tool bar items for the current page
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                // Returns the combined items of all five pages that Initialize gathered; the
                // collection is empty before Initialize.
                return this._customButtons;
            }
        }

        /// <summary>
        /// gets the header image for the wizard
        /// </summary>
        /// <value>The image.</value>
        public Image HeaderImage
        {
            get
            {
                return Resources.data_connection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a next page is available.
        /// </summary>
        /// <value><c>true</c> if a next page is available; otherwise, <c>false</c>.</value>
        public bool NextPageAvailable
        {
            get
            {
                // Null either before Initialize or after a navigation call has set the page to
                // null.
                if (this._currentPage == null)
                    return false;

                // last page reached
                if (this._currentPage.GetType() == typeof(WorkingPage))
                {
                    // WorkingPage is the end of every forward route, so nothing follows it.
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a previous page is available.
        /// </summary>
        /// <value><c>true</c> if a previous page is available; otherwise, <c>false</c>.</value>
        public bool PreviousPageAvailable
        {
            get
            {
                if (this._currentPage == null)
                    return false;

                // first page reached
                if (this._currentPage.GetType() == typeof(DeviceSelectionPage))
                {
                    // DeviceSelectionPage is the start page whenever devices exist, so there is
                    // nothing before it.
                    return false;
                }

                // Mirrors the start-page rule in Initialize: with no devices in the topology,
                // SelectInterfacePage was the first page, so there is nowhere to go back to. The
                // check reads the topology at call time, not the value seen during Initialize.
                if (this._currentPage.GetType() == typeof(SelectInterfacePage) && !this._wizardState.TopologyService.HasChildren(this._wizardState.TopologyService.RootNode))
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// moves the wizard to the next page
        /// </summary>
        /// <returns></returns>
        public IWizardPage NextPage()
        {
            // When moving forward is not allowed the current page stays unchanged and null is
            // returned.
            if (this.NextPageAvailable)
            {
                // From device selection there are three routes: an existing device read from a
                // memory card in the device goes to DeviceInfoPage; an existing device with any
                // other or unset memory source goes straight to WorkingPage; no device selected
                // goes to SelectInterfacePage to set up a new one.
                if (this._currentPage.GetType() == typeof(DeviceSelectionPage))
                {
                    if (this._wizardState.IsDeviceSelected)
                    {
                        if (_wizardState.DeviceMemorySource.HasValue && _wizardState.DeviceMemorySource.Value == DeviceMemorySource.MemoryCardInDevice)
                        {
                            this._currentPage = _pages[typeof(DeviceInfoPage).FullName];
                        }
                        else
                        {
                            this._currentPage = _pages[typeof(WorkingPage).FullName];
                        }
                    }
                    else
                    {
                        this._currentPage = _pages[typeof(SelectInterfacePage).FullName];
                    }
                    return this._currentPage;
                }
                else if (this._currentPage.GetType() == typeof(SelectInterfacePage))
                {
                    // Repeated readouts go through AutomaticPage first to configure the jobs; a
                    // one-off readout skips it and goes straight to DeviceInfoPage.
                    this._currentPage = this.IsReadoutRepeated ? _pages[typeof(AutomaticPage).FullName] : _pages[typeof(DeviceInfoPage).FullName];
                    return this._currentPage;
                }
                else if (this._currentPage.GetType() == typeof(AutomaticPage))
                {
                    // AutomaticPage always continues to DeviceInfoPage, joining the one-off
                    // readout route.
                    this._currentPage = _pages[typeof(DeviceInfoPage).FullName];
                    return this._currentPage;
                }
                else if (this._currentPage.GetType() == typeof(DeviceInfoPage))
                {
                    this._currentPage = _pages[typeof(WorkingPage).FullName];
                    return this._currentPage;
                }
                else if (this._currentPage.GetType() == typeof(WorkingPage))
                {
                    this._currentPage = null;
                    return this._currentPage;
                }
            }
            return null;
        }

        /// <summary>
        /// moves the wizard to the previous page
        /// </summary>
        /// <returns></returns>
        public IWizardPage PreviousPage()
        {
            if (this.PreviousPageAvailable)
            {
                // Going back from WorkingPage retraces the forward route: memory card source leads
                // to DeviceInfoPage, another source with an existing device leads to
                // DeviceSelectionPage, and a new device always came through DeviceInfoPage.
                if (this._currentPage.GetType() == typeof(WorkingPage))
                {
                    if (this._wizardState.IsDeviceSelected)
                    {
                        if (_wizardState.DeviceMemorySource.HasValue && _wizardState.DeviceMemorySource.Value == DeviceMemorySource.MemoryCardInDevice)
                        {
                            this._currentPage = _pages[typeof(DeviceInfoPage).FullName];
                        }
                        else
                        {
                            this._currentPage = _pages[typeof(DeviceSelectionPage).FullName];
                        }
                    }
                    else
                    {
                        this._currentPage = _pages[typeof(DeviceInfoPage).FullName];
                    }

                    return this._currentPage;
                }
                // IsReadoutRepeated is tested before IsDeviceSelected, so a repeated readout
                // returns to AutomaticPage even when a device is also marked selected.
                if (this._currentPage.GetType() == typeof(DeviceInfoPage))
                {
                    if (this.IsReadoutRepeated)
                    {
                        this._currentPage = _pages[typeof(AutomaticPage).FullName];
                    }
                    else if (this._wizardState.IsDeviceSelected)
                    {
                        this._currentPage = _pages[typeof(DeviceSelectionPage).FullName];
                    }
                    else
                    {
                        this._currentPage = _pages[typeof(SelectInterfacePage).FullName];
                    }

                    return this._currentPage;
                }
                if (this._currentPage.GetType() == typeof(AutomaticPage))
                {
                    // AutomaticPage is only reached from SelectInterfacePage, so that is the only
                    // way back.
                    this._currentPage = _pages[typeof(SelectInterfacePage).FullName];
                    return this._currentPage;
                }
                if (this._currentPage.GetType() == typeof(SelectInterfacePage))
                {
                    // Reached only when the topology has devices, because PreviousPageAvailable
                    // blocks this step otherwise.
                    this._currentPage = _pages[typeof(DeviceSelectionPage).FullName];
                    return this._currentPage;
                }
                if (this._currentPage.GetType() == typeof(DeviceSelectionPage))
                {
                    this._currentPage = null;
                    return this._currentPage;
                }
            }
            return null;
        }

        /// <summary>
        /// shows the help for the current page
        /// </summary>
        public void HelpRequest()
        {
            // Before Initialize there is no page to show help for.
            if (this._currentPage == null) return;
            // The overview topic is used when the current page matches none of the five known
            // types.
            OnlineHelpKey key = OnlineHelpKey.ReadDataOnlineOverview;
            if (this._currentPage is DeviceSelectionPage)
                key = OnlineHelpKey.ReadDataOnlineSelectDevice;
            else if (this._currentPage is SelectInterfacePage)
                key = OnlineHelpKey.ReadDataOnlineConfigureInterface;
            else if (this._currentPage is AutomaticPage)
                key = OnlineHelpKey.ReadDataOnlineConfigureAutomatic;
            else if (this._currentPage is DeviceInfoPage)
                key = OnlineHelpKey.ReadDataOnlineShowDeviceInfo;
            else if (this._currentPage is WorkingPage)
                key = OnlineHelpKey.ReadDataOnlineShowProgressInfo;

            // The current page's control is passed as the context for the help window.
            Control ctrl = this._currentPage.Page;

            OnlineHelp.OpenHelp(ctrl, key);
        }

        /// <summary>
        /// The Maximum Page Size used to calculate the needed wizard size
        /// </summary>
        /// <value>The size of the max page.</value>
        public Size MaxPageSize
        {
            get
            {
                return this._maxPageSize;
            }
        }

        /// <summary>
        /// called when the user wants to close the wizard:
        /// </summary>
        /// <param name="isForced">True: The user is about forced to close the app</param>
        /// <returns>False: prevent close</returns>
        public bool IsCloseAllowed(bool isForced)
        {
            // Pages other than DeviceInfoPage and WorkingPage never block closing; when closing is
            // allowed and the state holds a non-empty user identifier, that user is removed from
            // the device access service before returning.
            bool ret = true;
            var infoPage = _currentPage as DeviceInfoPage;
            if (infoPage != null)
            {
                // DeviceInfoPage decides for itself whether it can be closed, given whether the
                // close is forced.
                ret = infoPage.CloseRequested(isForced);
            }
            var workPage = _currentPage as WorkingPage;
            if (workPage != null)
            {
                // The current page has one type, so at most one of the two CloseRequested calls
                // runs and its answer is final.
                ret = workPage.CloseRequested(isForced);
            }

            // remove the user on close of wizard
            if (ret && this._wizardState.UserIdentifier != Guid.Empty)
                this._wizardState.DeviceAccessService.RemoveUser(this._wizardState.UserIdentifier);
            return ret;
        }

        /// <summary>
        /// Read by NextPage and PreviousPage to decide whether the AutomaticPage step is part of
        /// the route.
        /// </summary>
        public bool IsReadoutRepeated
        {
            get
            {
                return _wizardState.IsReadoutRepeated;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only by OnWizardStateProgress, which forwards the state's progress with this
        /// engine as sender.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;
        /// <summary>
        /// Assigned in Initialize and passed to DeviceSelectionPage there; stays null if the host
        /// given was not a WizardHost.
        /// </summary>
        private WizardHost _wizardHost;

        /// <summary>
        /// Called when [help requested].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="hlpevent">The <see cref="HelpEventArgs"/> instance containing the event data.</param>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Help always opens for the engine's current page rather than for the sender of the
            // event; marking the event handled stops further processing of the same help request.
            this.HelpRequest();
            hlpevent.Handled = true;
        }

        private void OnWizardStateProgress(object sender, ProgressEventArgs args)
        {
            // With no subscriber the state's progress is silently dropped.
            if (this.Progress != null)
                this.Progress(this, args);
        }


        #endregion
    }
}
