/*
 * Drives a multi-page wizard for setting up automatic jobs. Initialize builds every page once,
 * stores each under its type's full name, and collects one shared toolbar from the engine's own
 * buttons followed by each page's toolbar items. Going forward depends on both the current page's
 * exact type and WizardState.ViewSelection: the type page leads to an overview, event log, device,
 * template or multi-template selection page, and those lead to the matching job page. Going back
 * depends only on the current page's type, with each page returning to its fixed predecessor.
 * CurrentPage holds all navigation state and stays null until Initialize runs. Selection pages
 * share the AutomaticWizardState, while the other pages receive the engine itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard;
using Resources = Jalvirio.Fdm.Common.Resources;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Pages built with this instance can reach the shared state and the host through the public
    /// WizardState and WizardHost properties.
    /// </summary>
    public class AutomaticWizardEngine : IWizardEngine
    {
        internal const int STEP_THREE = 3;

        /// <summary>
        /// One instance per page, keyed by typeof(Page).FullName, and navigation looks pages up
        /// with the same key. Looking up a key that was never added throws KeyNotFoundException,
        /// and adding a second page of the same type makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private readonly IDictionary<string, IWizardPage> m_pages = new Dictionary<string, IWizardPage>();
        /// <summary>
        /// Filled only in Initialize and returned as ToolBarItems. A second Initialize call would
        /// append the buttons again and then throw at the first m_pages.Add, so Initialize must run
        /// once.
        /// </summary>
        private readonly ToolBarItemCollection m_customButtons = new ToolBarItemCollection();

        /// <summary>
        /// Null until Initialize. After that, every navigation method either assigns a new page
        /// here and returns it, or leaves it unchanged and returns null.
        /// </summary>
        private IWizardPage CurrentPage { get; set; }
        private IServiceManager ServiceManager {get;set;}
        private IOptionService OptionServices { get; set; }

        /// <summary>
        /// Builds one AutomaticWizardState from the manager's services. NextPage reads
        /// ViewSelection from this same object, so it sees whatever the selection pages store in
        /// it.
        /// </summary>
        internal AutomaticWizardEngine(IServiceManager serviceManager)
        {
            WizardState = new AutomaticWizardState(
                                                serviceManager.TopologyService,
                                                serviceManager.DeviceAccessService,
                                                serviceManager.DatabaseService,
                                                serviceManager.OptionService,
                                                serviceManager.PrintService,
                                                serviceManager.ArchivService,
                                                serviceManager.TemplateService,
                                                serviceManager.AuditTrailService,
                                                serviceManager.AccessControlService);
            OptionServices = serviceManager.OptionService;
            // Kept so that OnCommonSettingsButtonClick can pass it to AutomaticSettingsPage.
            ServiceManager = serviceManager;
        }

        /// <summary>
        /// Creates all pages, routes each page's HelpRequested to OnHelpRequested, and appends page
        /// toolbar items after the engine's buttons. The resulting toolbar order is separator,
        /// Delete, separator, Save, separator, Settings, separator, then the page items in
        /// construction order. Returns the type-selection page as the first current page.
        /// </summary>
        public IWizardPage Initialize(IWizardHost wizardHost)
        {
            // The as-cast gives null instead of throwing when the host is some other IWizardHost
            // implementation, so WizardHost can be null afterwards.
            WizardHost = wizardHost as WizardHost;

            m_customButtons.Add(new ToolbarSeparator());
            // Starts disabled. Clicks are forwarded to whichever page is current at click time
            // through OnDeleteButtonClicked, not to a fixed page.
            var deleteButton = new ToolBarButtonInfo(Resources.Automatic.Resources.StrDelete, Properties.Resources.delete16x16) {Enabled = false};
            deleteButton.ButtonClick += OnDeleteButtonClicked;
            m_customButtons.Add(deleteButton);

            m_customButtons.Add(new ToolbarSeparator());
            // Created disabled and with no click handler here. This same instance is later
            // assigned to every job page through SaveToolbarItem, so all of those pages share one
            // Save button.
            var saveButton = new ToolBarButtonInfo(Resources.Automatic.Resources.StrSaveTooltip, Properties.Resources.disk_blue16x16) { Enabled = false };
            m_customButtons.Add(saveButton);

            m_customButtons.Add(new ToolbarSeparator());
            // The only engine button that starts enabled. It opens the settings dialog regardless
            // of the current page.
            var commonSettings = new ToolBarButtonInfo(Resources.Automatic.Resources.StrGeneralSettings, Properties.Resources.wrench16x16) {Enabled = true};
            commonSettings.ButtonClick += OnCommonSettingsButtonClick;
            m_customButtons.Add(commonSettings);

            m_customButtons.Add(new ToolbarSeparator());

            // Selection pages are given the shared WizardState directly. DockStyle.Fill lets each
            // page take the whole area of its container.
            var selectTypePage = new AutomaticSelectTypePage(WizardState) {Dock = DockStyle.Fill};
            selectTypePage.HelpRequested += OnHelpRequested;
            m_customButtons.AddRange(selectTypePage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticSelectTypePage).FullName, selectTypePage);

            var selectDevicePage = new AutomaticSelectDevicePage(WizardState) {Dock = DockStyle.Fill};
            selectDevicePage.HelpRequested += OnHelpRequested;
            m_customButtons.AddRange(selectDevicePage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticSelectDevicePage).FullName, selectDevicePage);

            var selectTemplatePage = new AutomaticSelectTemplatePage(WizardState) {Dock = DockStyle.Fill};
            selectTemplatePage.HelpRequested += OnHelpRequested;
            m_customButtons.AddRange(selectTemplatePage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticSelectTemplatePage).FullName, selectTemplatePage);

            // From here on, pages receive the engine instead of the state object.
            var overviewPage = new AutomaticOverviewPage(this) {Dock = DockStyle.Fill};
            overviewPage.HelpRequested += OnHelpRequested;
            m_customButtons.AddRange(overviewPage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticOverviewPage).FullName, overviewPage);

            var eventLogPage = new AutomaticEventLogPage(this) {Dock = DockStyle.Fill};
            eventLogPage.HelpRequested += OnHelpRequested;
            m_customButtons.AddRange(eventLogPage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticEventLogPage).FullName, eventLogPage);

            var multiTemplateSelectPage = new AutomaticSelectMultiTemplatesPage(WizardState) {Dock = DockStyle.Fill};
            multiTemplateSelectPage.HelpRequested += OnHelpRequested;
            m_customButtons.AddRange(multiTemplateSelectPage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticSelectMultiTemplatesPage).FullName, multiTemplateSelectPage);

            var binaryExport = new AutomaticBinaryExportPage(this) {Dock = DockStyle.Fill};
            binaryExport.HelpRequested += OnHelpRequested;
            // Job pages from here on are wired to the shared Save button created above.
            binaryExport.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(binaryExport.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticBinaryExportPage).FullName, binaryExport);

            var dataDeletePage = new AutomaticDeleteDataPage(this) {Dock = DockStyle.Fill};
            dataDeletePage.HelpRequested += OnHelpRequested;
            dataDeletePage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(dataDeletePage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticDeleteDataPage).FullName, dataDeletePage);

            var readOutPage = new AutomaticReadOutPage(this){Dock = DockStyle.Fill};
            readOutPage.HelpRequested += OnHelpRequested;
            readOutPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(readOutPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticReadOutPage).FullName, readOutPage);

            var timeSyncPage = new AutomaticTimeSynchronizePage(this){Dock = DockStyle.Fill};
            timeSyncPage.HelpRequested += OnHelpRequested;
            timeSyncPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(timeSyncPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticTimeSynchronizePage).FullName, timeSyncPage);

            var csvExportPage = new AutomaticXlsCsvExportPage(this) {Dock = DockStyle.Fill};
            csvExportPage.HelpRequested += OnHelpRequested;
            csvExportPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(csvExportPage.ToolBarItems.ToArray());
            m_pages.Add(typeof (AutomaticXlsCsvExportPage).FullName, csvExportPage);

            var printPage = new AutomaticPrintOutPage(this){Dock = DockStyle.Fill};
            printPage.HelpRequested += OnHelpRequested;
            printPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(printPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticPrintOutPage).FullName, printPage);

            var pdfPage = new AutomaticPdfExportPage(this){Dock = DockStyle.Fill};
            pdfPage.HelpRequested += OnHelpRequested;
            pdfPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(pdfPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticPdfExportPage).FullName, pdfPage);

            var webPage = new AutomaticWebExportPage(this){Dock = DockStyle.Fill};
            webPage.HelpRequested += OnHelpRequested;
            webPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(webPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticWebExportPage).FullName, webPage);

            var certificationPage = new AutomaticCertificationExportPage(this){Dock = DockStyle.Fill};
            certificationPage.HelpRequested += OnHelpRequested;
            certificationPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(certificationPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticCertificationExportPage).FullName, certificationPage);

            var multiTemplatePdfPage = new AutomaticMultiTemplatePdfExportPage(this){Dock = DockStyle.Fill};
            multiTemplatePdfPage.HelpRequested += OnHelpRequested;
            multiTemplatePdfPage.SaveToolbarItem = saveButton;
            m_customButtons.AddRange(multiTemplatePdfPage.ToolBarItems.ToArray());
            m_pages.Add(typeof(AutomaticMultiTemplatePdfExportPage).FullName, multiTemplatePdfPage);
            
            // Taken from the type page's Size as it is at this point, before the page is shown;
            // the other pages' sizes play no part.
            MaxPageSize = selectTypePage.Size;

            // The assignment expression yields the page, so the returned page and CurrentPage are
            // always the same object.
            return CurrentPage = selectTypePage;
        }

        public IToolBarItemCollection ToolBarItems
        {
            get { return m_customButtons; }
        }

        public Image HeaderImage
        {
            get { return Properties.Resources.gear32x32; }
        }

        public bool NextPageAvailable
        {
            // False before Initialize and on any page implementing IAutomaticLastPage.
            // IsAssignableFrom also matches subclasses and interface implementations, unlike the
            // exact GetType comparisons used in NextPage.
            get { return CurrentPage != null && !typeof(IAutomaticLastPage).IsAssignableFrom(CurrentPage.GetType()); }
        }

        public bool PreviousPageAvailable
        {
            // Mirrors NextPageAvailable with IAutomaticFirstPage, so a page marked as first blocks
            // PreviousPage entirely.
            get { return CurrentPage != null && !typeof(IAutomaticFirstPage).IsAssignableFrom(CurrentPage.GetType()); }
        }

        /// <summary>
        /// Picks the next page from the current page's exact runtime type together with
        /// WizardState.ViewSelection. For example, with ViewSelection = PdfExportJob, the type page
        /// leads to AutomaticSelectTemplatePage and that page leads to AutomaticPdfExportPage. When
        /// no branch returns, CurrentPage is left unchanged and the method returns null.
        /// </summary>
        public IWizardPage NextPage()
        {
            if (NextPageAvailable)
            {
                if (CurrentPage.GetType() == typeof (AutomaticSelectTypePage))
                {
                    // None hits break, which exits the switch but not the method. The later type
                    // checks cannot match the type page, so the call returns null and the wizard
                    // stays on the type page.
                    switch (WizardState.ViewSelection)
                    {
                        case AutomaticWizardSelection.None:
                            break;
                        case AutomaticWizardSelection.StateOverview:
                            return CurrentPage = m_pages[typeof (AutomaticOverviewPage).FullName];
                        case AutomaticWizardSelection.EventLog:
                            return CurrentPage = m_pages[typeof(AutomaticEventLogPage).FullName];
                        case AutomaticWizardSelection.ReadOutJob:
                        case AutomaticWizardSelection.BinaryExportJob:
                        case AutomaticWizardSelection.DeleteDataJob:
                        case AutomaticWizardSelection.TimeSynchronizeJob:
                        case AutomaticWizardSelection.CertificateExportJob:
                            return CurrentPage = m_pages[typeof (AutomaticSelectDevicePage).FullName];
                        case AutomaticWizardSelection.XlsCsvExportJob:
                        case AutomaticWizardSelection.PrintOutJob:
                        case AutomaticWizardSelection.PdfExportJob:
                        case AutomaticWizardSelection.WebExportJob:
                            return CurrentPage = m_pages[typeof (AutomaticSelectTemplatePage).FullName];
                        case AutomaticWizardSelection.MultiTemplatePdfExportJob:
                            return CurrentPage = m_pages[typeof (AutomaticSelectMultiTemplatesPage).FullName];
                        default:
                            // Any ViewSelection value not named in a case above, including a
                            // numeric value outside the enum, throws here instead of returning
                            // null.
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // Device-scoped jobs pass through this page: read-out, binary export, delete, time
                // synchronization and certificate export. Each of these maps to its own job page.
                if (CurrentPage.GetType() == typeof(AutomaticSelectDevicePage))
                {
                    switch (WizardState.ViewSelection)
                    {
                        case AutomaticWizardSelection.None:
                        case AutomaticWizardSelection.StateOverview:
                        case AutomaticWizardSelection.EventLog:
                        case AutomaticWizardSelection.XlsCsvExportJob:
                        case AutomaticWizardSelection.PrintOutJob:
                        case AutomaticWizardSelection.PdfExportJob:
                        case AutomaticWizardSelection.WebExportJob:
                            break;
                        case AutomaticWizardSelection.ReadOutJob:
                            return CurrentPage = m_pages[typeof(AutomaticReadOutPage).FullName];
                        case AutomaticWizardSelection.BinaryExportJob:
                            return CurrentPage = m_pages[typeof (AutomaticBinaryExportPage).FullName];
                        case AutomaticWizardSelection.DeleteDataJob:
                            return CurrentPage = m_pages[typeof (AutomaticDeleteDataPage).FullName];
                        case AutomaticWizardSelection.TimeSynchronizeJob:
                            return CurrentPage = m_pages[typeof(AutomaticTimeSynchronizePage).FullName];
                        case AutomaticWizardSelection.CertificateExportJob:
                            return CurrentPage = m_pages[typeof(AutomaticCertificationExportPage).FullName];
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // Single-template jobs pass through this page: XLS/CSV export, print-out, PDF
                // export and web export. Selections with no case here fall to default and throw.
                if (CurrentPage.GetType() == typeof(AutomaticSelectTemplatePage))
                {
                    switch (WizardState.ViewSelection)
                    {
                        case AutomaticWizardSelection.None:
                        case AutomaticWizardSelection.StateOverview:
                        case AutomaticWizardSelection.EventLog:
                        case AutomaticWizardSelection.ReadOutJob:
                        case AutomaticWizardSelection.BinaryExportJob:
                        case AutomaticWizardSelection.DeleteDataJob:
                        case AutomaticWizardSelection.TimeSynchronizeJob:
                        case AutomaticWizardSelection.CertificateExportJob:
                            break;
                        case AutomaticWizardSelection.XlsCsvExportJob:
                            return CurrentPage = m_pages[typeof (AutomaticXlsCsvExportPage).FullName];
                        case AutomaticWizardSelection.PrintOutJob:
                            return CurrentPage = m_pages[typeof (AutomaticPrintOutPage).FullName];
                        case AutomaticWizardSelection.PdfExportJob:
                            return CurrentPage = m_pages[typeof(AutomaticPdfExportPage).FullName];
                        case AutomaticWizardSelection.WebExportJob:
                            return CurrentPage = m_pages[typeof(AutomaticWebExportPage).FullName];
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                // Only MultiTemplatePdfExportJob moves on from the multi-template page. The other
                // listed selections break, so the method returns null.
                if (CurrentPage.GetType() == typeof (AutomaticSelectMultiTemplatesPage))
                {
                    switch (WizardState.ViewSelection)
                    {
                        case AutomaticWizardSelection.None:
                        case AutomaticWizardSelection.StateOverview:
                        case AutomaticWizardSelection.EventLog:
                        case AutomaticWizardSelection.ReadOutJob:
                        case AutomaticWizardSelection.BinaryExportJob:
                        case AutomaticWizardSelection.DeleteDataJob:
                        case AutomaticWizardSelection.TimeSynchronizeJob:
                        case AutomaticWizardSelection.XlsCsvExportJob:
                        case AutomaticWizardSelection.PrintOutJob:
                        case AutomaticWizardSelection.PdfExportJob:
                        case AutomaticWizardSelection.WebExportJob:
                        case AutomaticWizardSelection.CertificateExportJob:
                            break;
                        case AutomaticWizardSelection.MultiTemplatePdfExportJob:
                            return CurrentPage = m_pages[typeof (AutomaticMultiTemplatePdfExportPage).FullName];
                        default:
                            throw new ArgumentOutOfRangeException();
                    }                    
                }
            }
            // Reached on a last page, before Initialize, after a break, or from a page type that
            // none of the checks above name, such as a job page that does not implement
            // IAutomaticLastPage.
            return null;
        }

        /// <summary>
        /// Goes back using only the current page's exact type and ignores ViewSelection. Each page
        /// returns to the page NextPage reached it from, for example AutomaticPdfExportPage to
        /// AutomaticSelectTemplatePage and then to AutomaticSelectTypePage.
        /// </summary>
        public IWizardPage PreviousPage()
        {
            if (PreviousPageAvailable)
            {
                // The type page is not listed. It either stops earlier through IAutomaticFirstPage
                // or falls through every check to the null return.
                if (CurrentPage.GetType() == typeof(AutomaticSelectDevicePage) ||
                    CurrentPage.GetType() == typeof(AutomaticSelectTemplatePage) ||
                    CurrentPage.GetType() == typeof(AutomaticOverviewPage) ||
                    CurrentPage.GetType() == typeof(AutomaticEventLogPage) ||
                    CurrentPage.GetType() == typeof (AutomaticSelectMultiTemplatesPage))
                {
                    return CurrentPage = m_pages[typeof (AutomaticSelectTypePage).FullName];
                }

                if (CurrentPage.GetType() == typeof(AutomaticReadOutPage) ||
                    CurrentPage.GetType() == typeof(AutomaticBinaryExportPage) ||
                    CurrentPage.GetType() == typeof(AutomaticDeleteDataPage) ||
                    CurrentPage.GetType() == typeof(AutomaticCertificationExportPage) ||
                    CurrentPage.GetType() == typeof(AutomaticTimeSynchronizePage))
                {
                    return CurrentPage = m_pages[typeof(AutomaticSelectDevicePage).FullName];
                }

                if (CurrentPage.GetType() == typeof(AutomaticXlsCsvExportPage) ||
                    CurrentPage.GetType() == typeof(AutomaticPrintOutPage) ||
                    CurrentPage.GetType() == typeof(AutomaticPdfExportPage) ||
                    CurrentPage.GetType() == typeof(AutomaticWebExportPage))
                {
                    return CurrentPage = m_pages[typeof(AutomaticSelectTemplatePage).FullName];
                }

                if (CurrentPage.GetType() == typeof (AutomaticMultiTemplatePdfExportPage))
                {
                    return CurrentPage = m_pages[typeof (AutomaticSelectMultiTemplatesPage).FullName];
                }
            }
            // Null means no move happened and CurrentPage is unchanged.
            return null;
        }

        /// <summary>
        /// Maps the current page to an OnlineHelpKey, falling back to Overview for any page type
        /// not listed. Because the checks use is, subclasses of these pages match as well.
        /// </summary>
        public void HelpRequest()
        {
            // Before Initialize there is no page to anchor the help to, so nothing opens.
            if (CurrentPage == null)
                return;

            var module = OnlineHelpKey.Overview;

            if (CurrentPage is AutomaticSelectTypePage)
            {
                module = OnlineHelpKey.AutomaticConfigSelectJob;
            }
            else if (CurrentPage is AutomaticOverviewPage)
            {
                module = OnlineHelpKey.AutomaticOverviewPage;
            }
            else if (CurrentPage is AutomaticEventLogPage)
            {
                module = OnlineHelpKey.AutomaticEventLogPage;
            }
            else if (CurrentPage is AutomaticSelectDevicePage)
            {
                // The device and template selection pages share one help key.
                module = OnlineHelpKey.AutomaticConfigSelectDeviceTemplate;
            }
            else if (CurrentPage is AutomaticSelectTemplatePage)
            {
                module = OnlineHelpKey.AutomaticConfigSelectDeviceTemplate;
            }
            else if (CurrentPage is AutomaticXlsCsvExportPage ||
                    CurrentPage is AutomaticPrintOutPage ||
                    CurrentPage is AutomaticPdfExportPage ||
                    CurrentPage is AutomaticWebExportPage ||
                    CurrentPage is AutomaticReadOutPage ||
                    CurrentPage is AutomaticBinaryExportPage ||
                    CurrentPage is AutomaticDeleteDataPage ||
                    CurrentPage is AutomaticTimeSynchronizePage ||
                    CurrentPage is AutomaticCertificationExportPage ||
                    CurrentPage is AutomaticSelectMultiTemplatesPage || 
                    CurrentPage is AutomaticMultiTemplatePdfExportPage)
            {
                // Every job page shares one configuration help key, and so does the multi-template
                // selection page.
                module = OnlineHelpKey.AutomaticConfiguration;
            }
            OnlineHelp.OpenHelp(CurrentPage.Page, module);
        }

        public Size MaxPageSize { get; private set; }

        /// <summary>
        /// Lets the current page react when it implements IAutomaticClosePage, passing isForced
        /// through. The method returns true in every case, so the engine never blocks a close.
        /// </summary>
        public bool CloseRequested(bool isForced)
        {
            var closePage = CurrentPage as IAutomaticClosePage;
            if(closePage != null)
            {
                closePage.Close(isForced);
            }               

            return true;
        }

        /// <summary>
        /// Set only in the constructor, so every page handed this state in Initialize works on this
        /// one instance.
        /// </summary>
        public AutomaticWizardState WizardState { get; private set; }

        /// <summary>
        /// Assigned in Initialize; it is null before that and also when the host is not a
        /// WizardHost.
        /// </summary>
        public WizardHost WizardHost { get; private set; }

        /// <summary>
        /// Shared handler for every page's HelpRequested. It delegates to HelpRequest, so the help
        /// shown matches the current page rather than the page that raised the event.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpRequest();
            // Marking the event handled stops WinForms from passing the same help request on to
            // parent controls.
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Acts only when the current page implements IAutomaticDeletePage; on any other page the
        /// click does nothing.
        /// </summary>
        private void OnDeleteButtonClicked(object sender, EventArgs e)
        {
            var deletePage = CurrentPage as IAutomaticDeletePage;
            if(deletePage != null)
                deletePage.OnDeleteAutomaticJob();
        }

        /// <summary>
        /// Opens a modal program-settings dialog holding one automatic-settings page built from the
        /// stored service manager. The dialog's result is not read.
        /// </summary>
        private void OnCommonSettingsButtonClick(object sender, EventArgs e)
        {
            var dlg = new ProgramSettingsDialog();
            dlg.AddPage(new AutomaticSettingsPage(ServiceManager), Properties.Resources.gear32x32);
            dlg.ShowDialog();
        }
    }
}
