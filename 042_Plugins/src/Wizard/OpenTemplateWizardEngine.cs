/*
 * Runs a Windows Forms wizard that opens a visualization template as either a recorded-data graph
 * or a live view. Initialize builds every page once and gives them all a single VisuWizardState.
 * It registers the pages by full type name, gathers their toolbar items plus a fixed set of
 * buttons into one collection, and picks the start page. The start page is either template
 * selection or, when a database id was given, a page chosen from the result of loading that
 * template. NextPage and PreviousPage then move _currentPage along fixed routes by comparing its
 * exact runtime type. The live-view visibility flag on the auto-logoff service is raised on
 * entering the live view page and cleared on leaving it backwards or on Dispose.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.Interfaces.Wizard;
    using Jalvirio.Fdm.Common.SharedUserInterfaces;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
    using Jalvirio.Fdm.Plugin.Visualization.Properties;

    /// <summary>
    /// Wizard engine whose whole navigation state is the single _currentPage reference; a null page
    /// disables both directions and ends the wizard.
    /// </summary>
    internal class OpenTemplateWizardEngine : IExtendedWizardEngine
    {
        /// <summary>
        /// Stays Size.Empty (0 by 0) until Initialize copies the graph page's size into it.
        /// </summary>
        private Size m_maxPageSize;
        /// <summary>
        /// Shared by every page and activity, so a selection made on one page is what later pages
        /// and the routing checks in NextPage and PreviousPage read.
        /// </summary>
        private readonly VisuWizardState _visuWizardState;
        /// <summary>
        /// Keyed by Type.FullName, so each page type can appear only once; a second Initialize call
        /// would hit an existing key and throw from Dictionary.Add.
        /// </summary>
        private readonly IDictionary<string, IWizardPage> _pages = new Dictionary<string, IWizardPage>();
        /// <summary>
        /// Page toolbar items are added first and the fixed buttons after them; the graph page and
        /// live view page get this same instance instead of adding items of their own.
        /// </summary>
        private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();
        /// <summary>
        /// Null before Initialize, after NextPage leaves the graph page, and after PreviousPage
        /// leaves the template selection page.
        /// </summary>
        private IWizardPage _currentPage;
        /// <summary>
        /// -1 means no template was preselected, which makes Initialize start on the template
        /// selection page.
        /// </summary>
        private readonly long m_templateDatabaseId = -1;
        /// <summary>
        /// Filled during Initialize and disposed in insertion order by Dispose(true).
        /// </summary>
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();
        private readonly IAutoLogoffService _autoLogoffService;
        /// <summary>
        /// A new value per engine instance, identifying this engine's live view in calls to the
        /// auto-logoff service.
        /// </summary>
        private readonly Guid _liveViewGuid = Guid.NewGuid();
        private readonly IWindowManager _windowManager;

        /// <summary>
        /// Subscribes to the state's Progress before any page exists, so every progress report from
        /// the state is re-raised by this engine.
        /// </summary>
        public OpenTemplateWizardEngine(IServiceManager serviceManager, IWindowManager windowManager)
        {
            _visuWizardState = new VisuWizardState(serviceManager, windowManager);
            _visuWizardState.Progress += OnVisuWizardStateProgress;

            _autoLogoffService = serviceManager.AutoLogoffService;
            _windowManager = windowManager;
        }

        /// <summary>
        /// Creates a new OpenTemplateWizardEngine that opens the template with the given database id.
        /// </summary>
        public OpenTemplateWizardEngine(IServiceManager serviceManager, IWindowManager windowManager, long templateDatabaseId)
            : this(serviceManager, windowManager)
        {
            // Any value other than -1 makes Initialize load this template right away and, if
            // loading succeeds, skip past the selection page.
            m_templateDatabaseId = templateDatabaseId;
        }

        /// <summary>
        /// Standard dispose pattern; suppressing finalization stops the finalizer from running
        /// again once managed cleanup is done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true, because the finalizer path must not
        /// touch other managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }
                _visuWizardState.Dispose();

                // Clears the flag set in NextPage so the auto-logoff service is not left thinking
                // this engine's live view is still on screen.
                _autoLogoffService.SetLiveViewVisibility(_liveViewGuid, false);
            }
        }

        /// <summary>
        /// Passes false, so a finalizer run releases nothing.
        /// </summary>
        ~OpenTemplateWizardEngine()
        {
            Dispose(false);
        }

        /// <summary>
        /// Raised with this engine as sender whenever the shared wizard state reports progress.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Builds every page, registers each for navigation and disposal, sets the maximum page
        /// size and returns the first page to show; if construction fails, the pages built so far
        /// are disposed and the exception is rethrown.
        /// </summary>
        public IWizardPage  Initialize(IWizardHost wizardHost)
        {
            // Assigned before any page is constructed, so the state the pages receive already
            // carries the host.
            _visuWizardState.WizardHost = wizardHost;

            // Declared outside the try so the catch block can dispose whichever pages were built
            // before a failure.
            SelectTemplatePage selectTemplatePage = null;
            SelectTimeSlotPage selectTimeSlotPage = null;
            SelectBatchesPage selectBatchesPage = null;
            ShowGraphPage showGraphPage = null;
            LoadingDataPage loadingDataPage = null;

            LiveViewOpenConnectionActivity liveViewOpenConnectionActivity = null;
            LiveViewOpenConnectionPage liveViewOpenConnectionPage = null;
            LiveViewPage liveViewPage = null;

            try
            {
                // Each page follows the same steps: fill the host, route its help requests here,
                // add its toolbar items, register under its full type name and queue it for
                // disposal.
                selectTemplatePage = new SelectTemplatePage(_visuWizardState) { Dock = DockStyle.Fill };
                selectTemplatePage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(selectTemplatePage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectTemplatePage).FullName, selectTemplatePage);
                _disposables.Add(selectTemplatePage);


                selectTimeSlotPage = new SelectTimeSlotPage(_visuWizardState) { Dock = DockStyle.Fill };
                selectTimeSlotPage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(selectTimeSlotPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectTimeSlotPage).FullName, selectTimeSlotPage);
                _disposables.Add(selectTimeSlotPage);

                selectBatchesPage = new SelectBatchesPage(_visuWizardState) { Dock = DockStyle.Fill };
                selectBatchesPage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(selectBatchesPage.ToolBarItems.ToArray());
                _pages.Add(typeof(SelectBatchesPage).FullName, selectBatchesPage);
                _disposables.Add(selectBatchesPage);

                // The loading page is driven by this activity rather than by the state directly.
                var loadingDataActivity = new LoadingDataActivity(_visuWizardState);

                loadingDataPage = new LoadingDataPage(loadingDataActivity) { Dock = DockStyle.Fill };
                loadingDataPage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(loadingDataPage.ToolBarItems.ToArray());
                _pages.Add(typeof(LoadingDataPage).FullName, loadingDataPage);
                _disposables.Add(loadingDataPage);

                // Receives the shared button collection instead of contributing items, so it sees
                // every page item and, after InitializeToolBarItems, the fixed buttons too.
                showGraphPage = new ShowGraphPage(_visuWizardState, _customButtons) { Dock = DockStyle.Fill };
                showGraphPage.HelpRequested += OnHelpRequested;
                _pages.Add(typeof(ShowGraphPage).FullName, showGraphPage);
                _disposables.Add(showGraphPage);

                // Both the activity and its page are queued for disposal, the activity first.
                liveViewOpenConnectionActivity = new LiveViewOpenConnectionActivity(_visuWizardState);
                liveViewOpenConnectionPage = new LiveViewOpenConnectionPage(liveViewOpenConnectionActivity) { Dock = DockStyle.Fill };
                liveViewOpenConnectionPage.HelpRequested += OnHelpRequested;
                _customButtons.AddRange(liveViewOpenConnectionPage.ToolBarItems.ToArray());
                _pages.Add(typeof(LiveViewOpenConnectionPage).FullName, liveViewOpenConnectionPage);
                _disposables.Add(liveViewOpenConnectionActivity);
                _disposables.Add(liveViewOpenConnectionPage);

                liveViewPage = new LiveViewPage(_visuWizardState, _customButtons) { Dock = DockStyle.Fill };
                liveViewPage.HelpRequested += OnHelpRequested;
                _pages.Add(typeof(LiveViewPage).FullName, liveViewPage);
                _disposables.Add(liveViewPage);

                // Runs after all pages have added their items, so the fixed buttons come last in
                // the collection.
                InitializeToolBarItems();

                // We save the size of the graphpage as maximum for the Wizard
                m_maxPageSize = showGraphPage.Size;

                // No preselected template: start at template selection without loading anything.
                if (m_templateDatabaseId == -1)
                {
                    _currentPage = selectTemplatePage;
                    return _currentPage;
                }

                // Loads the template into the shared state; the switch below turns the result into
                // a message box and a flag saying whether to skip the selection page.
                var initTemplatePageResult = _visuWizardState.InitializeFromTemplate(m_templateDatabaseId);
                bool returnValue;

                switch (initTemplatePageResult)
                {
                    case InitTemplateErrorType.TemplateNotFound:
                        ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingMBoxTitle);
                        returnValue = false;
                        break;
                    case InitTemplateErrorType.NoAccessRights:
                        ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateNoAccessRightsMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateNoAccessRightsMBoxTitle);
                        returnValue = false;
                        break;
                    case InitTemplateErrorType.AllConfigurationsMissing:
                        ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateAllDevicesMissingMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateAllDevicesMissingMBoxTitle);
                        returnValue = false;
                        break;
                    // The only warning that still continues: the user is told some configurations
                    // are missing and the wizard goes on with the template as loaded.
                    case InitTemplateErrorType.SomeConfigurationsMissing:
                        ShowInfoMessageBox(Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingDeviceMBox, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_VisualizationTemplateMissingDeviceMBoxTitle);
                        returnValue = true;
                        break;
                    // License problems use a stop (Hand) icon instead of the information icon used
                    // by ShowInfoMessageBox; the final 0 passes no MessageBoxOptions.
                    case InitTemplateErrorType.DeviceNotSupportedByLicense:
                        MessageBox.Show(_windowManager.MainWindow, Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_DeviceNotSupportedByLicenseMbox, Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_DeviceNotSupportedByLicenseMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                        returnValue = false;
                        break;
                    case InitTemplateErrorType.MultipleDevicesNotSupportedByLicense:
                        MessageBox.Show(_windowManager.MainWindow, Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMbox, Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                        returnValue = false;
                        break;
                    case InitTemplateErrorType.Successful:
                        returnValue = true;
                        break;
                    // Any result not listed falls back to the template selection page without a
                    // message.
                    default:
                        returnValue = false;
                        break;
                }

                // Same routing as NextPage from the selection page: a live view template goes to
                // the connection page, otherwise batch settings choose batches over time slot; for
                // example, a non-live template with batch settings starts on SelectBatchesPage.
                if (returnValue)
                {
                    if (_visuWizardState.VisualizationTemplate is ILiveViewTemplate)
                    {
                        _currentPage = liveViewOpenConnectionPage;
                    }
                    else if (VisualizationTools.IsBatchSettingsSelected(_visuWizardState.SelectedConfigurations))
                    {
                        _currentPage = selectBatchesPage;                        
                    }
                    else
                    {
                        _currentPage = selectTimeSlotPage;
                    }
                }
                else
                {
                    // After a failed load the user starts on template selection to pick another
                    // template.
                    _currentPage = selectTemplatePage;
                }

                return _currentPage;
            }
            catch
            {
                // Disposes each local that was assigned before the failure; a null entry means
                // construction never reached that page.
                if(selectTemplatePage != null)
                {
                    selectTemplatePage.Dispose();
                }
                if(selectTimeSlotPage != null)
                {
                    selectTimeSlotPage.Dispose();
                }
                if(selectBatchesPage != null)
                {
                    selectBatchesPage.Dispose();
                }
                if(showGraphPage != null)
                {
                    showGraphPage.Dispose();
                }
                if (loadingDataPage != null)
                {
                    loadingDataPage.Dispose();
                }
                if(liveViewPage != null)
                {
                    liveViewPage.Dispose();
                }
                if(liveViewOpenConnectionPage != null)
                {
                    liveViewOpenConnectionPage.Dispose();
                }
                if(liveViewOpenConnectionActivity != null)
                {
                    liveViewOpenConnectionActivity.Dispose();
                }

                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Returns the new current page, or null when no next page is available; matching is on
        /// exact type, so a subclass of a page type would not be routed.
        /// </summary>
        public IWizardPage NextPage()
        {
            if (NextPageAvailable)
            {
                // From template selection the route depends on the template and configurations
                // chosen there, checked live view first as in Initialize.
                if (_currentPage.GetType() == typeof(SelectTemplatePage))
                {
                    if (_visuWizardState.VisualizationTemplate is ILiveViewTemplate)
                    {
                        _currentPage = _pages[typeof (LiveViewOpenConnectionPage).FullName];
                        return _currentPage;                        
                    }
                    if(VisualizationTools.IsBatchSettingsSelected(_visuWizardState.SelectedConfigurations))
                    {
                        _currentPage = _pages[typeof(SelectBatchesPage).FullName];
                        return _currentPage;
                    }
                    else
                    {
                        _currentPage = _pages[typeof(SelectTimeSlotPage).FullName];
                        return _currentPage;
                    }
                }
                if (_currentPage.GetType() == typeof(LiveViewOpenConnectionPage))
                {
                    _currentPage = _pages[typeof(LiveViewPage).FullName];
                    // Marks this engine's live view as visible once the live page is entered;
                    // PreviousPage and Dispose clear it again.
                    _autoLogoffService.SetLiveViewVisibility(_liveViewGuid, true);
                    return _currentPage;
                }
                if (_currentPage.GetType() == typeof(SelectBatchesPage))
                {
                    // Skips the loading page when the state says no loading is needed; for
                    // example, with IsLoadingNecessary true the path is SelectTimeSlotPage, then
                    // LoadingDataPage, then ShowGraphPage.
                    _currentPage = _visuWizardState.IsLoadingNecessary ? _pages[typeof(LoadingDataPage).FullName] : _pages[typeof(ShowGraphPage).FullName];
                    return _currentPage;
                }
                if (_currentPage.GetType() == typeof(SelectTimeSlotPage))
                {
                    _currentPage = _visuWizardState.IsLoadingNecessary ? _pages[typeof(LoadingDataPage).FullName] : _pages[typeof(ShowGraphPage).FullName];
                    return _currentPage;
                }
                // After loading, the graph page always follows.
                if (_currentPage.GetType() == typeof (LoadingDataPage))
                {
                    _currentPage = _pages[typeof (ShowGraphPage).FullName];
                    return _currentPage;                    
                }
                if (_currentPage.GetType() == typeof(ShowGraphPage))
                {
                    _currentPage = null;
                    return _currentPage;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the new current page, or null when going back is not available; stepping back
        /// from template selection sets the current page to null.
        /// </summary>
        public IWizardPage PreviousPage()
        {
            if (PreviousPageAvailable)
            {
                if (_currentPage.GetType() == typeof(SelectTemplatePage))
                {
                    _currentPage = null;
                    return _currentPage;
                }
                if (_currentPage.GetType() == typeof(SelectTimeSlotPage))
                {
                    _currentPage = _pages[typeof(SelectTemplatePage).FullName];
                    return _currentPage;
                }
                if (_currentPage.GetType() == typeof(SelectBatchesPage))
                {
                    _currentPage = _pages[typeof(SelectTemplatePage).FullName];
                    return _currentPage;
                }
                // Going back from the graph or loading page picks the selection page from the
                // current batch setting, not from the page the user actually came through.
                if (_currentPage.GetType() == typeof(ShowGraphPage) || _currentPage.GetType() == typeof(LoadingDataPage))
                {
                    if (VisualizationTools.IsBatchSettingsSelected(_visuWizardState.SelectedConfigurations))
                    {
                        _currentPage = _pages[typeof (SelectBatchesPage).FullName];
                        return _currentPage;
                    }
                    _currentPage = _pages[typeof (SelectTimeSlotPage).FullName];
                    return _currentPage;
                }
                // Both live pages return directly to template selection and skip the connection
                // step.
                if (_currentPage.GetType() == typeof(LiveViewOpenConnectionPage))
                {
                    _currentPage = _pages[typeof(SelectTemplatePage).FullName];
                    return _currentPage;
                }
                if (_currentPage.GetType() == typeof(LiveViewPage))
                {
                    _currentPage = _pages[typeof(SelectTemplatePage).FullName];
                    // Mirrors the flag raised in NextPage so leaving the live view clears its
                    // visibility.
                    _autoLogoffService.SetLiveViewVisibility(_liveViewGuid, false);
                    return _currentPage;
                }
            }

            return null;
        }

        /// <summary>
        /// Read by the host to size the wizard; it is empty until Initialize has run.
        /// </summary>
        public Size MaxPageSize
        {
            get
            {
                return m_maxPageSize;
            }
        }
        
        /// <summary>
        /// Chooses an online help key from the current page's type and opens help for that page's
        /// control; with no current page it does nothing.
        /// </summary>
        public void HelpRequest()
        {
            if (_currentPage == null)
            {
                return;
            }

            // Default key, kept for any page type not matched below.
            var helpKey = OnlineHelpKey.VisualizationOverview;

            if (_currentPage is SelectTemplatePage)
            {
                helpKey = OnlineHelpKey.VisualizationSelectTemplate;
            }
            else if(_currentPage is SelectTimeSlotPage)
            {
                helpKey = OnlineHelpKey.VisualizationSelectTimeslots;
            }
            else if(_currentPage is SelectBatchesPage)
            {
                helpKey = OnlineHelpKey.VisualizationSelectBatches;
            }
            else if(_currentPage is ShowGraphPage)
            {
                helpKey = OnlineHelpKey.VisualizationShowGraph;
            }
            else if(_currentPage is SelectLiveViewChannelsPage)
            {
                helpKey = OnlineHelpKey.VisualizationSelectLiveChannels;
            }
            else if(_currentPage is LiveViewOpenConnectionPage)
            {
                helpKey = OnlineHelpKey.VisualizationSelectLiveDevice;
            }
            else if (_currentPage is LiveViewPage)
            {
                // Bargraph shares the line-chart help key; a live view type not listed keeps the
                // overview key.
                switch (_visuWizardState.LiveViewType)
                {
                    case LiveViewType.LineChart:
                        helpKey = OnlineHelpKey.VisualizationLiveChart;
                        break;
                    case LiveViewType.DigitalGauge:
                        helpKey = OnlineHelpKey.VisualizationLiveDigitalGauge;
                        break;
                    case LiveViewType.Bargraph:
                        helpKey = OnlineHelpKey.VisualizationLiveChart;
                        break;
                }
            }

            // Let's get the Help for the current page
            if (_currentPage != null)
            {
                var control = _currentPage.Page;
                OnlineHelp.OpenHelp(control, helpKey);    
            }
        }

        /// <summary>
        /// The single collection holding the page items and the fixed buttons built in Initialize.
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                return _customButtons;
            }
        }

        public Image HeaderImage
        {
            get
            {
                return Resources.opengraph;
            }
        }

        /// <summary>
        /// False with no current page and on the two end pages, the graph page and the live view
        /// page.
        /// </summary>
        public bool NextPageAvailable
        {
            get
            {
                if (_currentPage == null) return false;
                if(_currentPage.GetType() == typeof(ShowGraphPage)) return false;
                if (_currentPage.GetType() == typeof(LiveViewPage)) return false;

                return true;
            }
        }

        /// <summary>
        /// Template selection is the first page, so going back is disabled there and with no
        /// current page.
        /// </summary>
        public bool PreviousPageAvailable
        {
            get
            {
                if (_currentPage == null) return false;
                if (_currentPage.GetType() == typeof(SelectTemplatePage)) return false;
                return true;
            }
        }

        /// <summary>
        /// Null when the current page does not implement IWizardPageExtendedInfo or when there is
        /// no current page.
        /// </summary>
        public IWizardPageExtendedInfo CurrentPageExtendedInfo
        {
            get
            {
                var nextPage = _currentPage as IWizardPageExtendedInfo;
                return nextPage;
            }
        }

        /// <summary>
        /// Lets the current page veto closing, passing isForced through; working pages are checked
        /// first, and any other page, or no page, allows closing.
        /// </summary>
        public bool IsCloseAllowed(bool isForced)
        {
            // If a job is active we ask the user
            var baseWorkingPage = _currentPage as Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard.WorkingPageBase;
            if (baseWorkingPage != null)
            {
                return baseWorkingPage.CloseRequested(isForced);
            }

            var showGraphPage = _currentPage as ShowGraphPage;
            if (showGraphPage != null)
            {
                return showGraphPage.IsCloseAllowed(isForced);
            }

            var liveViewPage = _currentPage as LiveViewPage;
            if (liveViewPage != null)
            {
                return liveViewPage.IsCloseAllowed(isForced);
            }

            return true;
        }

        #region Internal members

        /// <summary>
        /// Exposes the shared state to other code in this assembly.
        /// </summary>
        internal VisuWizardState VisuWizardState
        {
            get
            {
                return _visuWizardState;
            }
        }

        #endregion

        /// <summary>
        /// Marking the event handled stops it from bubbling to parent controls, so one help request
        /// opens help only once.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpRequest();
            hlpevent.Handled = true;
        }

        private void OnVisuWizardStateProgress(object sender, ProgressEventArgs e)
        {
            // Copying the handler first means an unsubscribe between the null check and the call
            // cannot cause a null reference.
            var handler = Progress;
            if(handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Shows an information message box owned by the main window, with only an OK button.
        /// </summary>
        private void ShowInfoMessageBox(string text, string title)
        {
            MessageBox.Show(_windowManager.MainWindow, text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #region Initialize ToolBar Items

        /// <summary>
        /// Adds the fixed button groups, split by separators, all starting disabled; the
        /// certificate button also starts hidden, and the value cursor and maximize buttons show a
        /// check state.
        /// </summary>
        private void InitializeToolBarItems()
        {
            _customButtons.Add(new ToolbarSeparator());
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Save, Resources.save) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_SaveAs, Resources.saveas) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Export, Resources.export) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Print, Resources.print) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Preview, Resources.printpreview) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.AuditTrail.Resources.Str_ExportPdf, Resources.PdfExport) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.SaveSelfCalibrationCertificatesTooltip, Resources.PdfCert_24) { Enabled = false, Visible = false });

            _customButtons.Add(new ToolbarSeparator());
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ChartConfig, Resources.chartconfiguration) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ResetLineChart, Resources.Reset_LineChart) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_EnableDisableValueCursor, Resources.valuecursor) { Enabled = false, ShowCheckState = true });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_AddComment, Resources.addcomment) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.RefreshButtonToolTip, Resources.refresh) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ZoomIn, Resources.zoom_in) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ZoomOut, Resources.zoom_out) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ResetZoom, Resources.reset_zoom) { Enabled = false });
            _customButtons.Add(new ToolbarSeparator());
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_AutomaticPrint, Resources.AutomaticPrintJobIcon) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_AutomaticXlsExport, Resources.AutomaticExcelExportJobIcon) { Enabled = false });
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Automatic.Resources.Str_AutomaticPdf, Resources.PdfAutomatic) { Enabled = false });
            _customButtons.Add(new ToolbarSeparator());
            _customButtons.Add(new ToolBarButtonInfo(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Maximize, Resources.Maximize) { Enabled = false, ShowCheckState = true });
        }
        #endregion
    }
}
