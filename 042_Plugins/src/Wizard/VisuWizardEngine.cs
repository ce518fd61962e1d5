/*
 * Builds every page of the visualization wizard once, up front, and then moves between them using
 * the shared wizard state. There are two routes. Saved data goes from configuration, to bunkering
 * profile or channels, to batches or time slot, through an optional loading page, and ends at the
 * graph. Live data goes from configuration, to reading channels, to selecting live channels, to
 * the live view. Each page adds its toolbar items to one shared collection, the engine then
 * appends its own generic items, and the graph and live pages receive that same collection. Until
 * Initialize runs there is no current page, so navigation returns null; Dispose releases the pages
 * and the state and clears the live-view visibility flag.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Plugin.Visualization.Properties;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using VisuResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using AuditTrailResources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;
using AutomaticResources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

#endregion

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Keeps one instance of each page in a dictionary keyed by the page type's full name. The
    /// single current page decides what next, back and help do.
    /// </summary>
    public class VisuWizardEngine : IExtendedWizardEngine
    {
        /// <summary>
        /// Set only at the end of a successful Initialize, from the graph page's size; until then
        /// it stays Size.Empty (0 by 0).
        /// </summary>
        private Size _maxPageSize;

        #region Page-Management
        /// <summary>
        /// Keys are Type.FullName strings, and Dictionary.Add throws on a key that already exists.
        /// A second Initialize on the same engine therefore throws at the first page, goes through
        /// the catch block and rethrows.
        /// </summary>
        private readonly IDictionary<string, IWizardPage> _pages = new Dictionary<string, IWizardPage>();
        /// <summary>
        /// Passed into every page and activity constructor, and read by NextPage, PreviousPage and
        /// HelpRequest to choose between branches; the engine owns it and disposes it.
        /// </summary>
        private readonly VisuWizardState _visuWizardState;
        /// <summary>
        /// Filled in order: each page's own items as it is created, then the generic items from
        /// InitializeToolBarItems. The graph and live pages hold this same object rather than
        /// adding to it.
        /// </summary>
        private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();
        /// <summary>
        /// Null before Initialize, after moving forward past the graph page, and after moving back
        /// from the configuration page. Both availability properties return false while it is null.
        /// </summary>
        private IWizardPage _currentPage;

        #endregion

        #region Constructors
        /// <summary>
        /// The constructor only sets up the state and wiring; no page exists until Initialize is
        /// called.
        /// </summary>
        public VisuWizardEngine(IServiceManager serviceManager,
                                IWindowManager windowManager)
        {
            // The state is created here rather than in Initialize, so the Progress forwarding
            // below is already in place before any page uses it.
            _visuWizardState = new VisuWizardState(serviceManager, windowManager);
            _visuWizardState.Progress += OnVisuWizardStateProgress;
            // Kept so that Dispose and the live-view transitions can report visibility under this
            // engine's Guid.
            _autoLogoffService = serviceManager.AutoLogoffService;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Each page is handed either to _disposables or to the catch block below, so ownership is
        /// never actually lost.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public IWizardPage Initialize(IWizardHost wizardHost)
        {
            // Assigned before any page is built, so the state already carries the host when each
            // constructor receives it.
            _visuWizardState.WizardHost = wizardHost;

            // If an exception occurs it is dispose all created pages.
            SelectConfigurationsPage selectConfigurationsPage = null;
            // These locals exist only so that the catch block can dispose whatever was created
            // before a failure; each one stays null until its constructor returns.
            SelectChannelsPage selectSingleOrMultipleChannelsPage = null;
            BunkeringProfilePage bunkeringProfilePage = null;
            SelectTimeSlotPage selectTimeSlotPage = null;
            SelectBatchesPage selectBatchesPage = null;
            ShowGraphPage showGraphPage = null;
            LoadingDataPage loadingDataPage = null;
            ReadingChannelsActivity readingChannelsActivity = null;
            ReadingChannelsPage readingChannelsPage = null;
            SelectLiveViewChannelsPage selectLiveViewChannelsPage = null;
            LiveViewPage liveViewPage = null;

            // Every page follows the same steps: construct it on the state, dock it to fill, route
            // its help to this engine, append its toolbar items, register it by type name, and
            // record it for disposal. Because the items are appended in this order, the pages'
            // items come before the generic ones in the shared collection.
            try
            {
                // 1. page, select configuration
                selectConfigurationsPage = new SelectConfigurationsPage(_visuWizardState);
                selectConfigurationsPage.Dock = DockStyle.Fill;
                selectConfigurationsPage.HelpRequested += OnHelpRequested;

                //add the to the list with the button definitions
                _customButtons.AddRange(selectConfigurationsPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectConfigurationsPage).FullName, selectConfigurationsPage);
                _disposables.Add(selectConfigurationsPage);

                // 2. page, select channel
                selectSingleOrMultipleChannelsPage = new SelectChannelsPage(_visuWizardState);
                selectSingleOrMultipleChannelsPage.Dock = DockStyle.Fill;
                selectSingleOrMultipleChannelsPage.HelpRequested += OnHelpRequested;

                //add the buttons to the list with the button definitions
                _customButtons.AddRange(selectSingleOrMultipleChannelsPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectChannelsPage).FullName, selectSingleOrMultipleChannelsPage);
                _disposables.Add(selectSingleOrMultipleChannelsPage);

                // 3. page, BunkeringProfilePage
                bunkeringProfilePage = new BunkeringProfilePage(_visuWizardState);
                bunkeringProfilePage.Dock = DockStyle.Fill;
                bunkeringProfilePage.HelpRequested += OnHelpRequested;

                //add the to the list with the button definitions
                _customButtons.AddRange(bunkeringProfilePage.ToolBarItems.ToArray());
                _pages.Add(typeof(BunkeringProfilePage).FullName, bunkeringProfilePage);
                _disposables.Add(bunkeringProfilePage);

                // 4. page, Select Timeslot
                selectTimeSlotPage = new SelectTimeSlotPage(_visuWizardState);
                selectTimeSlotPage.Dock = DockStyle.Fill;
                selectTimeSlotPage.HelpRequested += OnHelpRequested;

                _customButtons.AddRange(selectTimeSlotPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectTimeSlotPage).FullName, selectTimeSlotPage);
                _disposables.Add(selectTimeSlotPage);

                // 4. page, Select Batches
                selectBatchesPage = new SelectBatchesPage(_visuWizardState);
                selectBatchesPage.Dock = DockStyle.Fill;
                selectBatchesPage.HelpRequested += OnHelpRequested;

                //add the to the list with the button definitions
                _customButtons.AddRange(selectBatchesPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectBatchesPage).FullName, selectBatchesPage);
                _disposables.Add(selectBatchesPage);

                // 5. Loading Page (only if necessary)
                var loadingDataActivity = new LoadingDataActivity(_visuWizardState);
                // The loading page is not built on the state directly; it wraps an activity that
                // is.
                loadingDataPage = new LoadingDataPage(loadingDataActivity);
                loadingDataPage.Dock = DockStyle.Fill;
                loadingDataPage.HelpRequested += OnHelpRequested;

                //add the to the list with the button definitions
                _customButtons.AddRange(loadingDataPage.ToolBarItems.ToArray());
                _pages.Add(typeof(LoadingDataPage).FullName, loadingDataPage);
                _disposables.Add(loadingDataPage);

                // 6. Page, Show Chart
                showGraphPage = new ShowGraphPage(_visuWizardState, _customButtons);
                showGraphPage.Dock = DockStyle.Fill;
                showGraphPage.HelpRequested += OnHelpRequested;
                _pages.Add(typeof(ShowGraphPage).FullName, showGraphPage);
                _disposables.Add(showGraphPage);

                // The activity is recorded for disposal on its own, ahead of its page, so engine
                // disposal releases it first.
                readingChannelsActivity = new ReadingChannelsActivity(_visuWizardState);
                readingChannelsPage = new ReadingChannelsPage(readingChannelsActivity);
                readingChannelsPage.Dock = DockStyle.Fill;
                readingChannelsPage.HelpRequested += OnHelpRequested;

                //add the to the list with the button definitions
                _customButtons.AddRange(readingChannelsPage.ToolBarItems.ToArray());
                _pages.Add(typeof(ReadingChannelsPage).FullName, readingChannelsPage);
                _disposables.Add(readingChannelsActivity);
                _disposables.Add(readingChannelsPage);

                // 7. Select Live View Channels
                selectLiveViewChannelsPage = new SelectLiveViewChannelsPage(_visuWizardState);
                selectLiveViewChannelsPage.Dock = DockStyle.Fill;
                selectLiveViewChannelsPage.HelpRequested += OnHelpRequested;

                _customButtons.AddRange(selectLiveViewChannelsPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectLiveViewChannelsPage).FullName, selectLiveViewChannelsPage);
                _disposables.Add(selectLiveViewChannelsPage);

                // 8. Live View
                liveViewPage = new LiveViewPage(_visuWizardState, _customButtons);
                liveViewPage.Dock = DockStyle.Fill;
                liveViewPage.HelpRequested += OnHelpRequested;
                _pages.Add(typeof(LiveViewPage).FullName, liveViewPage);
                _disposables.Add(liveViewPage);

                // Runs after every page has added its items, so the separators and generic buttons
                // always end up at the end of the collection.
                InitializeToolBarItems();

                // set the maximum page size that is needed be all pages
                _maxPageSize = showGraphPage.Size;
                // Every run starts on configuration selection, and PreviousPageAvailable is false
                // there.
                _currentPage = selectConfigurationsPage;
                return _currentPage;
            }
            catch
            {
                // dispose all created pages
                if (selectConfigurationsPage != null) selectConfigurationsPage.Dispose();
                if (selectSingleOrMultipleChannelsPage != null) selectSingleOrMultipleChannelsPage.Dispose();
                if (bunkeringProfilePage != null) bunkeringProfilePage.Dispose();
                if (selectTimeSlotPage != null) selectTimeSlotPage.Dispose();
                if (selectBatchesPage != null) selectBatchesPage.Dispose();
                if (showGraphPage != null) showGraphPage.Dispose();
                if (loadingDataPage != null) loadingDataPage.Dispose();
                if (readingChannelsActivity != null) readingChannelsActivity.Dispose();
                if (readingChannelsPage != null) readingChannelsPage.Dispose();
                if (selectLiveViewChannelsPage != null) selectLiveViewChannelsPage.Dispose();
                if (liveViewPage != null) liveViewPage.Dispose();

                // throw exception so that caller are informed and can release his resources
                throw;
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Standard dispose pattern: the managed cleanup runs once here, and finalization is then
        /// suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, which is what the finalizer passes, nothing is touched,
            // because the referenced objects may already have been finalized.
            if (disposing)
            {
                // Runs in the order the items were registered: pages in creation order, with the
                // reading activity just before its page.
                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }

                _visuWizardState.Dispose();
                // Resets this engine's live-view flag to false. This matches the true set on
                // entering the live view, so a wizard closed while on the live view does not leave
                // the flag set.
                _autoLogoffService.SetLiveViewVisibility(_liveViewGuid, false);
            }
        }

        /// <summary>
        /// Only calls Dispose(false), which releases nothing.
        /// </summary>
        ~VisuWizardEngine()
        {
            Dispose(false);
        }

        #endregion

        #region Progress event

        /// <summary>
        /// Raised only by forwarding the state's own Progress event; the engine never creates
        /// progress itself.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;
        /// <summary>
        /// Holds every page and the reading activity registered during Initialize, so that Dispose
        /// can release them.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private readonly IAutoLogoffService _autoLogoffService;
        /// <summary>
        /// A new Guid per engine; every SetLiveViewVisibility call made by this engine uses it.
        /// </summary>
        private readonly Guid _liveViewGuid = Guid.NewGuid();

        #endregion

        #region Als Helfer interaktiv implementierte Methode NextPage()

        /// <summary>
        /// Returns the next page and makes it current, or returns null when NextPageAvailable is
        /// false. For example, on the time slot page with IsLoadingNecessary false, it jumps
        /// straight to the graph page. On LiveViewPage none of the branches match, so the method
        /// returns null and the current page stays the same.
        /// </summary>
        public IWizardPage NextPage()
        {
            if (!NextPageAvailable) return null;
            // The page is matched by exact GetType equality, so only the registered page classes
            // take each branch.
            if (_currentPage.GetType() == typeof(SelectConfigurationsPage))
            {
                // Any VisuType other than SavedData takes the live route through the
                // reading-channels page.
                if (_visuWizardState.VisuType == VisuType.SavedData)
                {
                    // A fulfilled bunkering condition replaces channel selection with the
                    // bunkering profile page.
                    _currentPage = _visuWizardState.IsBunkeringConditionFulfilled ? _pages[typeof(BunkeringProfilePage).FullName] : _pages[typeof(SelectChannelsPage).FullName];
                }
                else
                {
                    _currentPage = _pages[typeof(ReadingChannelsPage).FullName];
                }
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(SelectChannelsPage) ||
                _currentPage.GetType() == typeof(BunkeringProfilePage))
            {
                // Reached from either the channels page or the bunkering page. If the selected
                // configurations use batch settings, the batches page comes next; otherwise the
                // time slot page does.
                _currentPage = VisualizationTools.IsBatchSettingsSelected(_visuWizardState.SelectedConfigurations)
                                   ? _pages[typeof(SelectBatchesPage).FullName]
                                   : _pages[typeof(SelectTimeSlotPage).FullName];
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(SelectBatchesPage) ||
                _currentPage.GetType() == typeof(SelectTimeSlotPage))
            {
                // The loading page is shown only when the state says data must be loaded first.
                _currentPage = _visuWizardState.IsLoadingNecessary
                                    ? _pages[typeof(LoadingDataPage).FullName]
                                    : _pages[typeof(ShowGraphPage).FullName];
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(LoadingDataPage))
            {
                _currentPage = _pages[typeof(ShowGraphPage).FullName];
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(ShowGraphPage))
            {
                _currentPage = null;
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(ReadingChannelsPage))
            {
                _currentPage = _pages[typeof(SelectLiveViewChannelsPage).FullName];
                return _currentPage;
            }
            if(_currentPage.GetType() == typeof(SelectLiveViewChannelsPage))
            {
                _currentPage = _pages[typeof(LiveViewPage).FullName];
                // Entering the live view marks it visible for this engine's Guid. PreviousPage and
                // Dispose set it back to false.
                _autoLogoffService.SetLiveViewVisibility(_liveViewGuid, true);
                return _currentPage;
            }
            return null;
        }

        #endregion

        #region Als Helfer interaktiv implementierte Methode PreviousPage()

        /// <summary>
        /// Mirrors NextPage: the branch is re-evaluated from the current state rather than from a
        /// recorded history. It returns null, leaving the current page unchanged, when
        /// PreviousPageAvailable is false.
        /// </summary>
        public IWizardPage PreviousPage()
        {
            if (!PreviousPageAvailable) return null;
            if (_currentPage.GetType() == typeof(SelectConfigurationsPage))
            {
                _currentPage = null;
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(SelectChannelsPage))
            {
                _currentPage = _pages[typeof(SelectConfigurationsPage).FullName];
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(BunkeringProfilePage))
            {
                // Going back from the bunkering page drops the template from the state when it has
                // not been saved yet, then returns to configuration selection.
                if(_visuWizardState.TemplateNotSavedYet)
                {
                    _visuWizardState.VisualizationTemplate = null;
                }
                _currentPage = _pages[typeof(SelectConfigurationsPage).FullName];
                return _currentPage;
            }

            // The bunkering condition is checked again now, so if the state changed, going back
            // can land on a different page than the one actually visited.
            if (_currentPage.GetType() == typeof(SelectBatchesPage))
            {
                _currentPage = _visuWizardState.IsBunkeringConditionFulfilled ? _pages[typeof(BunkeringProfilePage).FullName] : _pages[typeof(SelectChannelsPage).FullName];
                return _currentPage;
            }

            if (_currentPage.GetType() == typeof(SelectTimeSlotPage))
            {
                _currentPage = _visuWizardState.IsBunkeringConditionFulfilled ? _pages[typeof(BunkeringProfilePage).FullName] : _pages[typeof(SelectChannelsPage).FullName];
                return _currentPage;
            }

            // Going back from the graph or the loading page skips the loading page and lands on
            // batches or time slot, using the same batch-settings test as going forward.
            if (_currentPage.GetType() == typeof(ShowGraphPage) ||
                _currentPage.GetType() == typeof(LoadingDataPage))
            {
                _currentPage = VisualizationTools.IsBatchSettingsSelected(_visuWizardState.SelectedConfigurations)
                                    ? _pages[typeof(SelectBatchesPage).FullName]
                                    : _pages[typeof(SelectTimeSlotPage).FullName];
                return _currentPage;
            }
            if(_currentPage.GetType() == typeof(LiveViewPage))
            {
                _currentPage = _pages[typeof(SelectLiveViewChannelsPage).FullName];
                // Leaving the live view clears its visibility, undoing the true set in NextPage.
                _autoLogoffService.SetLiveViewVisibility(_liveViewGuid, false);
                return _currentPage;
            }
            // Going back from live channel selection skips the reading-channels page and returns
            // straight to configuration selection.
            if(_currentPage.GetType() == typeof(SelectLiveViewChannelsPage))
            {
                _currentPage = _pages[typeof(SelectConfigurationsPage).FullName];
                return _currentPage;
            }
            if (_currentPage.GetType() == typeof(ReadingChannelsPage))
            {
                _currentPage = _pages[typeof(SelectConfigurationsPage).FullName];
                return _currentPage;
            }
            return null;
        }

        #endregion

        #region Größe bestimmen

        /// <summary>
        /// Returns Size.Empty until Initialize succeeds.
        /// </summary>
        public Size MaxPageSize
        {
            get { return _maxPageSize; }
        }
        #endregion

        #region Hilfe ...
        /// <summary>
        /// Maps the current page to an online help key and opens it on that page's control. The
        /// overview key is the fallback: it is used for the bunkering and loading pages, and for a
        /// live view whose LiveViewType matches no case.
        /// </summary>
        public void HelpRequest()
        {
            if (_currentPage == null) return;
            var currentOnlineKey = OnlineHelpKey.VisualizationOverview;

            // Uses an is-test, so unlike navigation a subclass of a page type would also match
            // here.
            if (_currentPage is SelectConfigurationsPage)
            {
                // Configuration selection has separate help topics for saved and live devices,
                // chosen by VisuType.
                if (_visuWizardState.VisuType == VisuType.SavedData)
                {
                    currentOnlineKey = OnlineHelpKey.VisualizationSelectDevice;
                }
                else
                {
                    currentOnlineKey = OnlineHelpKey.VisualizationSelectLiveDevice;
                }
            }
            else if (_currentPage is SelectChannelsPage)
            {
                currentOnlineKey = OnlineHelpKey.VisualizationSelectChannel;
            }
            else if (_currentPage is SelectTimeSlotPage)
            {
                currentOnlineKey =  OnlineHelpKey.VisualizationSelectTimeslots;
            }
            else if (_currentPage is SelectBatchesPage)
            {
                currentOnlineKey = OnlineHelpKey.VisualizationSelectBatches;
            }
            else if (_currentPage is ShowGraphPage)
            {
                currentOnlineKey = OnlineHelpKey.VisualizationShowGraph;
            }
            else if (_currentPage is ReadingChannelsPage)
            {
                currentOnlineKey = OnlineHelpKey.VisualizationReadLiveChannels;
            }
            else if (_currentPage is SelectLiveViewChannelsPage)
            {
                currentOnlineKey = OnlineHelpKey.VisualizationSelectLiveChannels;
            }
            else if (_currentPage is LiveViewPage)
            {
                // The live view has a help topic for each display kind; any other LiveViewType
                // keeps the overview key.
                switch(_visuWizardState.LiveViewType)
                {
                    case LiveViewType.DigitalGauge:
                        currentOnlineKey = OnlineHelpKey.VisualizationLiveDigitalGauge;
                        break;
                    case LiveViewType.Bargraph:
                        currentOnlineKey = OnlineHelpKey.VisualizationLiveBargraph;
                        break;
                    case LiveViewType.LineChart:
                        currentOnlineKey = OnlineHelpKey.VisualizationLiveChart;
                        break;
                }
            }
            if (_currentPage != null)
            {
                var pageControl = _currentPage.Page;
                OnlineHelp.OpenHelp(pageControl, currentOnlineKey);
            }
        }


        #endregion

        #region interne Eigenschaften

        /// <summary>
        /// Exposes the same collection that the pages and InitializeToolBarItems fill, not a copy
        /// built here.
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get { return _customButtons; }
        }
        #endregion

        #region Properties: Image, NextPageAvailable, PreviousPageAvailable
        public Image HeaderImage
        {
            get { return Resources.showgraph; }
        }

        /// <summary>
        /// False only when there is no current page or it is the graph page, which ends the
        /// saved-data route. It is true on the live view, where NextPage nevertheless returns null.
        /// </summary>
        public bool NextPageAvailable
        {
            get
            {
                if (_currentPage == null) return false;

                return _currentPage.GetType() != typeof(ShowGraphPage);
            }
        }

        /// <summary>
        /// False on configuration selection, so the host cannot step back from the first page.
        /// </summary>
        public bool PreviousPageAvailable
        {
            get
            {
                if (_currentPage == null) return false;

                return _currentPage.GetType() != typeof(SelectConfigurationsPage);
            }
        }
        #endregion

        /// <summary>
        /// Gives callers direct access to the same state object the pages share.
        /// </summary>
        public VisuWizardState VisuWizardState
        {
            get
            {
                return _visuWizardState;
            }
        }

        /// <summary>
        /// Null when there is no current page or when the current page does not implement the
        /// extended-info interface.
        /// </summary>
        public IWizardPageExtendedInfo CurrentPageExtendedInfo
        {
            get
            {
                var extInfo = _currentPage  as  IWizardPageExtendedInfo;
                return extInfo;
            }
        }
        
        /// <summary>
        /// Asks the current page whether the wizard may close. The casts are tried in order and the
        /// first match decides; with no current page, or a page of any other type, closing is
        /// allowed.
        /// </summary>
        public bool IsCloseAllowed(bool isForced)
        {
            var page = _currentPage as WorkingPageBase;
            if (page != null)
                return page.CloseRequested(isForced);
            
            var graphPage = _currentPage as ShowGraphPage;
            if(graphPage != null)
                return graphPage.IsCloseAllowed(isForced);

            var livePage = _currentPage as LiveViewPage;
            if (livePage != null)
                return livePage.IsCloseAllowed(isForced);

            return true;
        }

        /// <summary>
        /// Shared by every page, so it shows help for the current page, whichever control raised
        /// the event.
        /// </summary>
        private void OnHelpRequested(Object sender, HelpEventArgs hlpevent)
        {
            HelpRequest();

            // Setting this property to true prevents the event
            // from being passed to the parent control.
            hlpevent.Handled = true;

        }

        private void OnVisuWizardStateProgress(object sender, ProgressEventArgs e)
        {
            // Copies the handler to a local first, so a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = Progress;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Appends the engine's own buttons in four groups divided by separators: generic file and
        /// print actions, chart tools, automatic jobs, and maximize. Every button starts disabled.
        /// The certificate button also starts hidden, and the value cursor and maximize buttons
        /// show a check state.
        /// </summary>
        private void InitializeToolBarItems()
        {
            // start with separator because when the first item is visible the separator shall be also visible
            _customButtons.Add(new ToolbarSeparator());

            //"generic" icons - can be used in all windows
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_Save, Resources.save) { Enabled = false });
            // The order of these Add calls sets where each button sits in the shared collection
            // after all the page items.
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_SaveAs, Resources.saveas) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_Export, Resources.export) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_Print, Resources.print) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_Preview, Resources.printpreview) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(AuditTrailResources.Str_ExportPdf, Resources.PdfExport) { Enabled = false});
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.SaveSelfCalibrationCertificatesTooltip, Resources.PdfCert_24) { Enabled = false, Visible = false});
            _customButtons.Add(new ToolbarSeparator());

            // chart specific
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_ChartConfig, Resources.chartconfiguration) { Enabled = false});
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_ResetLineChart, Resources.Reset_LineChart) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_EnableDisableValueCursor, Resources.valuecursor) { Enabled = false, ShowCheckState = true });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_AddComment, Resources.addcomment) { Enabled = false});
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.RefreshButtonToolTip, Resources.refresh) { Enabled = false });

            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_ZoomIn, Resources.zoom_in) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_ZoomOut, Resources.zoom_out) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_ResetZoom, Resources.reset_zoom) { Enabled = false });

            _customButtons.Add(new ToolbarSeparator());

            // automatic
            _customButtons.Add(new ToolBarButtonInfo(AutomaticResources.Str_AutomaticPrint, Resources.AutomaticPrintJobIcon) { Enabled = false});
            _customButtons.Add(new ToolBarButtonInfo(AutomaticResources.Str_AutomaticXlsExport, Resources.AutomaticExcelExportJobIcon) { Enabled = false});
            _customButtons.Add(new ToolBarButtonInfo(AutomaticResources.Str_AutomaticPdf, Resources.PdfAutomatic) { Enabled = false });
            _customButtons.Add(new ToolbarSeparator());

            _customButtons.Add(new ToolBarButtonInfo(VisuResources.Str_Maximize, Resources.Maximize) { Enabled = false, ShowCheckState = true });
        }
    }
}
