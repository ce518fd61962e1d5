/*
 * Runs a multi-step export wizard. Every page is built once in Initialize and shares a single
 * ExportWizardState, so choices made on one page steer the pages after it. NextPage and
 * PreviousPage choose a route by the selected file format, and each route is a chain of type
 * checks on _currentPage that ends in GoToPage. GoToPage looks the page up by its full type name
 * and stores it as the new current page. Initialize must run before any navigation, help or close
 * call, because the page table, the toolbar items and the starting page are all filled in there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Plugin.Export.Properties;
using ExportResources = Jalvirio.Fdm.Common.Resources.Export.Resources;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Wizard engine that the host drives through IWizardEngine. _currentPage is its only
    /// navigation state, and every branch in the navigation, help and close members is chosen by
    /// the runtime type of that page.
    /// </summary>
    internal class ExportWizardEngine: IWizardEngine
    {
        /// <summary>
        /// Taken from the channel selection page in Initialize, and Size.Empty until then.
        /// </summary>
        private Size _maxPageSize;
        /// <summary>
        /// Null before Initialize and after a route clears it from its final page. While it is
        /// null, NextPageAvailable and PreviousPageAvailable both return false and HelpRequest does
        /// nothing.
        /// </summary>
        private IWizardPage _currentPage;
        /// <summary>
        /// Keyed by Type.FullName, so the engine holds one instance per page class and GoToPage can
        /// find a page from its type alone.
        /// </summary>
        private readonly IDictionary<string, IWizardPage> _pages = new Dictionary<string, IWizardPage>();
        /// <summary>
        /// Gathers the toolbar items of every page in the order the pages are added, followed by
        /// the export settings button, and is handed to the host through ToolBarItems.
        /// </summary>
        private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();
        /// <summary>
        /// One state object shared by every page and by both export activities. It carries the
        /// format, template action, repeat and custom-device choices that the routing reads.
        /// </summary>
        private readonly ExportWizardState _wizardState;
        private readonly IOptionService _optionService;
        private readonly IAccessControlService _accessControlService;
        private readonly IMessageService _messageService;

        /// <summary>
        /// Builds the shared wizard state from the service manager's services and keeps the three
        /// services the engine uses itself. No pages are created here.
        /// </summary>
        internal ExportWizardEngine(IServiceManager serviceManager)
        {
            _wizardState = new ExportWizardState(serviceManager.TopologyService,
                serviceManager.DeviceAccessService,
                serviceManager.DatabaseService,
                serviceManager.OptionService,
                serviceManager.ArchivService,
                serviceManager.TemplateService,
                serviceManager.AuditTrailService,
                serviceManager.AccessControlService,
                serviceManager.SettingsArchiveService);
            _optionService = serviceManager.OptionService;
            _messageService = serviceManager.MessageService;
            _accessControlService = serviceManager.AccessControlService;
        }

        /// <summary>
        /// Create all Pages which are required
        /// </summary>
        public IWizardPage Initialize(IWizardHost wizardHost)
        {
            // The page variables are declared outside the try so the catch block can dispose
            // whichever pages were already constructed when a later constructor or AddPage call
            // throws.
            SelectFormatPage fileExportFormatPage = null;
            SelectDevicePage deviceSelectPage = null;
            BinarySelectTimeSlotPage binarySelectTimeSlotPage = null;
            SelectBatchesPage selectBatchesPage = null;
            SelectTemplatePage templateSelectPage = null;
            SelectDevicesPage devicesSelectPage = null;
            SelectChannelsPage channelSelectPage = null;
            SelectTimeSlotsPage timeSlotSelectPage = null;
            SelectFileNameAndSizePage fileNameAndSizeSelectPage = null;
            AutomaticBinaryPage automaticPage = null;
            AutomaticExcelPage automaticExcelPage = null;
            ExportingDataPage exportingPage = null;
            SelectSettingsFileNamePage selectSettingsFleNamePage = null;
            ExportingSettingsPage exportSettingsPage = null;
            CustomDeviceExportPage customDeviceExportPage = null;

            // The order of these calls sets the order of toolbar items in _customButtons but not
            // the route, because routing finds pages by type.
            try
            {
                fileExportFormatPage = new SelectFormatPage(_wizardState);
                AddPage(fileExportFormatPage);
                
                deviceSelectPage = new SelectDevicePage(_wizardState);
                AddPage(deviceSelectPage);

                customDeviceExportPage = new CustomDeviceExportPage(_wizardState);
                AddPage(customDeviceExportPage);

                binarySelectTimeSlotPage = new BinarySelectTimeSlotPage(_wizardState);
                AddPage(binarySelectTimeSlotPage);

                selectBatchesPage = new SelectBatchesPage(_wizardState);
                AddPage(selectBatchesPage);

                templateSelectPage = new SelectTemplatePage(_wizardState);
                AddPage(templateSelectPage);

                devicesSelectPage = new SelectDevicesPage(_wizardState);
                AddPage(devicesSelectPage);

                channelSelectPage = new SelectChannelsPage(_wizardState);
                AddPage(channelSelectPage);

                timeSlotSelectPage = new SelectTimeSlotsPage(_wizardState);
                AddPage(timeSlotSelectPage);

                fileNameAndSizeSelectPage = new SelectFileNameAndSizePage(_wizardState);
                AddPage(fileNameAndSizeSelectPage);

                selectSettingsFleNamePage = new SelectSettingsFileNamePage(_wizardState);
                AddPage(selectSettingsFleNamePage);

                automaticPage = new AutomaticBinaryPage(_wizardState);
                AddPage(automaticPage);

                automaticExcelPage = new AutomaticExcelPage(_wizardState);
                AddPage(automaticExcelPage);

                // The activity and its page refer to each other. The activity is passed into the
                // page's constructor, and only then can the activity's Owner be set back to that
                // page.
                ExportSettingsActivity exportSettingsActivity = new ExportSettingsActivity(_wizardState);
                exportSettingsPage = new ExportingSettingsPage(exportSettingsActivity, _wizardState);
                exportSettingsActivity.Owner = exportSettingsPage;
                AddPage(exportSettingsPage);

                // Same two-way wiring as above for the data export. This activity also receives
                // the message service.
                ExportWizardActivity exportingDataActivity = new ExportWizardActivity(_wizardState, _messageService);
                exportingPage = new ExportingDataPage(exportingDataActivity, _wizardState);
                exportingDataActivity.Owner = exportingPage;
                AddPage(exportingPage);

                // Added after every page's own toolbar items, so this button comes last in the
                // collection.
                ToolBarButtonInfo exportSettingsToolBarButton = new ToolBarButtonInfo(ExportResources.Str_ExportSettings2, Resources.settings) { Enabled = true };
                exportSettingsToolBarButton.ButtonClick += this.OnExportSettingsToolBarButtonClick;
                _customButtons.Add(exportSettingsToolBarButton);

                // Uses the channel selection page's size as the size reported through MaxPageSize.
                _maxPageSize = channelSelectPage.Size;

                // Every route starts at the format page, which is also the only page where
                // PreviousPageAvailable reports false.
                _currentPage = fileExportFormatPage;
                return _currentPage;
            }
            catch
            {
                // Each page is disposed only if its constructor had finished. Pages not yet
                // reached are still null and are skipped.
                if (fileExportFormatPage != null)
                    fileExportFormatPage.Dispose();
                if (deviceSelectPage != null)
                    deviceSelectPage.Dispose();
                if (binarySelectTimeSlotPage != null)
                    binarySelectTimeSlotPage.Dispose();
                if (selectBatchesPage != null)
                    selectBatchesPage.Dispose();
                if (templateSelectPage != null)
                    templateSelectPage.Dispose();
                if (devicesSelectPage != null)
                    devicesSelectPage.Dispose();
                if (channelSelectPage != null)
                    channelSelectPage.Dispose();
                if (timeSlotSelectPage != null)
                    timeSlotSelectPage.Dispose();
                if (fileNameAndSizeSelectPage != null)
                    fileNameAndSizeSelectPage.Dispose();
                if (automaticPage != null)
                    automaticPage.Dispose();
                if (automaticExcelPage != null)
                    automaticExcelPage.Dispose();
                if (exportingPage != null)
                    exportingPage.Dispose();
                if (selectSettingsFleNamePage != null)
                    selectSettingsFleNamePage.Dispose();
                if (exportSettingsPage != null)
                    exportSettingsPage.Dispose();
                if (customDeviceExportPage != null)
                    customDeviceExportPage.Dispose();

                // Rethrows with throw; so the caller gets the original exception and its stack
                // trace.
                throw;
            }
         }

        /// <summary>
        ///  Add a Page to the Engine
        /// </summary>
        private void AddPage(IWizardPage wizardPage)
        {
            // Docks the page to fill the host and sends its F1 help to the engine. It then copies
            // the page's toolbar items and registers the page under its full type name.
            UserControl page = wizardPage.Page;
            page.Dock = DockStyle.Fill;
            page.HelpRequested += this.OnHelpRequested;
            _customButtons.AddRange(wizardPage.ToolBarItems.ToArray());

            string fullName = wizardPage.GetType().FullName;

            // FullName is null only for types such as open generic parameters. The concrete page
            // classes used here always have one, so registration happens.
            if (fullName != null)
            {
                // Dictionary.Add throws ArgumentException if the same page type is registered
                // twice.
                _pages.Add(fullName, wizardPage);
            }
        }

        public IToolBarItemCollection ToolBarItems
        {
            get { return _customButtons; }
        }

        /// <summary>
        /// Returns the Page after Current Page
        /// </summary>
        public IWizardPage NextPage()
        {
            // Returns null when no forward step is allowed, which is the case on a null current
            // page or on either exporting page. A format outside the listed cases throws
            // NotSupportedException.
            if(NextPageAvailable)
            {
                switch (SelectedFileType)
                {
                    case FileFormatType.Binary:
                        return NextBinaryExportPage();

                    case FileFormatType.Settings:
                        return NextSettingsPage();

                    // Excel 2003 and both CSV variants share one route.
                    case FileFormatType.Excel2003:   
                    case FileFormatType.CSV:
                    case FileFormatType.CSVEnergyMonitoring:
                        return NextExcelCsvPage();

                    default:
                        throw new NotSupportedException("Export type not supported.");
                }
            }
            return null;
        }

        /// <summary>
        /// Settings route: format page, then the custom device page only if custom device settings
        /// are on, then the file name page, then the exporting settings page. With custom devices
        /// off the route is Format, FileName, Exporting.
        /// </summary>
        private IWizardPage NextSettingsPage()
        {
            if (_currentPage is SelectFormatPage)
            {
                if (_wizardState.IsCustomDeviceSettingsActivated)
                {
                    return GoToPage(typeof(CustomDeviceExportPage));
                }

                return GoToPage(typeof(SelectSettingsFileNamePage));
            }
            
            if (_currentPage is CustomDeviceExportPage)
            {
                return GoToPage(typeof(SelectSettingsFileNamePage));
            }

            if (_currentPage is SelectSettingsFileNamePage)
            {
                return GoToPage(typeof(ExportingSettingsPage));
            }

            if (_currentPage is ExportingSettingsPage)
            {
                // Clears the current page, after which both availability properties report false.
                _currentPage = null;
                return _currentPage;
            }

            return null;
        }

        /// <summary>
        /// Walks the settings route backwards. From the file name page it checks the same
        /// custom-device flag as the forward route, so both directions skip or include that page in
        /// the same way.
        /// </summary>
        private IWizardPage PreviousSettingsPage()
        {
            if (_currentPage is ExportingSettingsPage)
            {
                return GoToPage(typeof(SelectSettingsFileNamePage));
            }

            if (_currentPage is SelectSettingsFileNamePage)
            {
                if (_wizardState.IsCustomDeviceSettingsActivated)
                {
                    return GoToPage(typeof(CustomDeviceExportPage));
                }

                return GoToPage(typeof(SelectFormatPage));
            }

            if (_currentPage is CustomDeviceExportPage)
            {
                return GoToPage(typeof(SelectFormatPage));
            }

            // No previous page here, for example on SelectFormatPage. PreviousPage does not reach
            // this point then, because PreviousPageAvailable is false on that page.
            return null;
        }

        /// <summary>
        /// Binary route: format, single device, binary time slot, file name and size, then
        /// AutomaticBinaryPage only when the export repeats, then exporting. With no repeat that is
        /// five pages.
        /// </summary>
        private IWizardPage NextBinaryExportPage()
        {
            if (_currentPage is SelectFormatPage)
            {
                return GoToPage(typeof(SelectDevicePage));
            }
            
            if (_currentPage is SelectDevicePage)
            {
                return GoToPage(typeof(BinarySelectTimeSlotPage));
            }
            
            if (_currentPage is BinarySelectTimeSlotPage)
            {
                return GoToPage(typeof(SelectFileNameAndSizePage));
            }
            
            if (_currentPage is SelectFileNameAndSizePage)
            {
                // The repeat flag is read when the file name page is left.
                // PreviousBinaryExportPage reads it again when stepping back from exporting, so a
                // flag changed in between changes the way back.
                if (IsExportRepeated)
                {
                    return GoToPage(typeof (AutomaticBinaryPage));
                }
                return GoToPage(typeof (ExportingDataPage));
            }

            if (_currentPage is AutomaticBinaryPage)
            {
                return GoToPage(typeof (ExportingDataPage));
            }

            if (_currentPage is ExportingDataPage)
            {
                _currentPage = null;
                return _currentPage;
            }
            
            return null;
        }

        /// <summary>
        /// Exact reverse of the binary route, including the automatic page when the export repeats.
        /// </summary>
        private IWizardPage PreviousBinaryExportPage()
        {
            if (_currentPage is ExportingDataPage)
            {
                if (IsExportRepeated)
                {
                    return GoToPage(typeof (AutomaticBinaryPage));
                }
                return GoToPage(typeof (SelectFileNameAndSizePage));
            }

            if (_currentPage is AutomaticBinaryPage)
            {
                return GoToPage(typeof(SelectFileNameAndSizePage));
            }
            
            if (_currentPage is SelectFileNameAndSizePage)
            {
                return GoToPage(typeof(BinarySelectTimeSlotPage));
            }
            
            if (_currentPage is BinarySelectTimeSlotPage)
            {
                return GoToPage(typeof(SelectDevicePage));
            }
            
            if (_currentPage is SelectDevicePage)
            {
                return GoToPage(typeof (SelectFormatPage));
            }

            return null;
        }
        
        /// <summary>
        /// Excel and CSV route. An opened template skips device and channel selection and goes
        /// straight to the time choice. Any other template action goes through devices and channels
        /// first. The time choice is batches when IsBatchSettingsSelected holds for the selected
        /// configurations, and time slots otherwise.
        /// </summary>
        private IWizardPage NextExcelCsvPage()
        {
            if(_currentPage is SelectFormatPage)
            {
                return GoToPage(typeof(SelectTemplatePage));
            }
            if (_currentPage is SelectTemplatePage)
            {
                // True only for TemplateAction.Open. Within that branch the Open-or-New test
                // passes, so only the batch check decides between batches and time slots.
                if (IsExistingTemplateSelected)
                {
                    if (_wizardState.TemplateAction == TemplateAction.Open || _wizardState.TemplateAction == TemplateAction.New)
                    {
                        if (ExportWizardState.IsBatchSettingsSelected(_wizardState.SelectedConfigurations))
                        {
                            return GoToPage(typeof(SelectBatchesPage));
                        }
                    }
                    
                    return GoToPage(typeof(SelectTimeSlotsPage));
                }

                // Any template action other than Open, New included, goes on to device selection.
                return GoToPage(typeof(SelectDevicesPage));
            }
            
            if(_currentPage is SelectDevicesPage)
            {
                return GoToPage(typeof(SelectChannelsPage));
            }

            if (_currentPage is SelectChannelsPage)
            {
                // After channels the same static batch check is applied to the selected
                // configurations. Example: with a batch-based configuration the route is Devices,
                // Channels, Batches, FileName.
                if (ExportWizardState.IsBatchSettingsSelected(_wizardState.SelectedConfigurations))
                {
                    return GoToPage(typeof(SelectBatchesPage));
                }
                return GoToPage(typeof(SelectTimeSlotsPage));
            }

            // Batch and time slot selection are alternatives, and either one leads on to the file
            // name page.
            if ((_currentPage is SelectTimeSlotsPage) || (_currentPage is SelectBatchesPage))
            {
                return GoToPage(typeof(SelectFileNameAndSizePage));
            }

            if(_currentPage is SelectFileNameAndSizePage)
            {
                // Same repeat branch as the binary route, but through the Excel automation page.
                if (IsExportRepeated)
                {
                    return GoToPage(typeof(AutomaticExcelPage));
                }
                return GoToPage(typeof(ExportingDataPage));
            }

            if (_currentPage is AutomaticExcelPage)
            {
                return GoToPage(typeof(ExportingDataPage));
            }

            if(_currentPage is ExportingDataPage)
            {
                _currentPage = null;
                return _currentPage;
            }
            
            return null;
        }
        
        /// <summary>
        /// Reverse of the Excel and CSV route. From the file name page the batch check chooses
        /// between batches and time slots. From there the template action chooses between the
        /// template page for an opened template and the channel page.
        /// </summary>
        private IWizardPage PreviousExcelCsvPage()
        {
            if (_currentPage is ExportingDataPage)
            {
                if (IsExportRepeated)
                {
                    return GoToPage(typeof(AutomaticExcelPage));
                }
                return GoToPage(typeof(SelectFileNameAndSizePage));
            }

            if (_currentPage is AutomaticExcelPage)
            {
                return GoToPage(typeof(SelectFileNameAndSizePage));
            }

            if (_currentPage is SelectFileNameAndSizePage)
            {
                if (ExportWizardState.IsBatchSettingsSelected(_wizardState.SelectedConfigurations))
                {
                    return GoToPage(typeof(SelectBatchesPage));
                }
                return GoToPage(typeof(SelectTimeSlotsPage));
            }

            if (_currentPage is SelectTimeSlotsPage || _currentPage is SelectBatchesPage)
            {
                if(IsExistingTemplateSelected)
                {
                    return GoToPage(typeof(SelectTemplatePage));
                }
                return GoToPage(typeof(SelectChannelsPage));
            }

            if ( _currentPage is SelectChannelsPage)
            {
                return GoToPage(typeof(SelectDevicesPage));
            }

            if (_currentPage is SelectTemplatePage)
            {
                return GoToPage(typeof(SelectFormatPage));
            }

            // Device selection is reached only from the template page, so Back returns there.
            if ( _currentPage is SelectDevicesPage)
            {
                return GoToPage(typeof(SelectTemplatePage));
            }

            return null;
        }

        /// <summary>
        /// Sets _currentPage as a side effect and returns it, which lets each route return
        /// GoToPage's result directly. A type that was never registered in Initialize throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        private IWizardPage GoToPage(Type pageType)
        {
            string fullName = pageType.FullName;
            if (fullName != null)
            {
                _currentPage = _pages[fullName];
                return _currentPage;
            }

            // Reached only when the type has no full name, and then clears the current page.
            _currentPage = null;
            return null;
        }

        /// <summary>
        /// Returns the Page before Current Page
        /// </summary>
        public IWizardPage PreviousPage()
        {
            // Mirrors NextPage: it returns null when PreviousPageAvailable is false and dispatches
            // on the same format cases. An unknown format throws.
            if(PreviousPageAvailable)
            {
                switch (SelectedFileType)
                {
                    case FileFormatType.Binary:
                        return PreviousBinaryExportPage();

                    case FileFormatType.Settings:
                        return PreviousSettingsPage();

                    case FileFormatType.Excel2003:
                    case FileFormatType.CSV:
                    case FileFormatType.CSVEnergyMonitoring:
                        return PreviousExcelCsvPage();

                    default:
                        throw new NotSupportedException("File format not supported.");
                }
            }
            return null;
        }

        /// <summary>
        /// Show Help for Current Page
        /// </summary>
        public void HelpRequest()
        {
            // Help is ignored while no page is current, since there is then no control to own the
            // help window.
            if (_currentPage == null)
            {
                return;
            }
            
            // Fallback key for pages not matched below, such as the custom device page, the
            // settings file name page and the exporting settings page.
            OnlineHelpKey helpKey = OnlineHelpKey.ExportOverview;

            if (_currentPage is SelectFormatPage)
            {
                helpKey = OnlineHelpKey.ExportSelectFormat;
            }
            else if (_currentPage is SelectDevicePage)
            {
                helpKey = OnlineHelpKey.ExportBinarySelectDevice;
            }
            else if (_currentPage is BinarySelectTimeSlotPage)
            {
                helpKey = OnlineHelpKey.ExportBinarySelectTimeslot;
            }
            else if (_currentPage is SelectFileNameAndSizePage)
            {
                helpKey = OnlineHelpKey.ExportSelectFilename;
            }
            else if (_currentPage is AutomaticBinaryPage)
            {
                helpKey = OnlineHelpKey.ExportBinaryConfigureAutomatic;
            }
            else if (_currentPage is ExportingDataPage)
            {
                helpKey = OnlineHelpKey.ExportShowProgressInfo;
            }
            else if (_currentPage is SelectTemplatePage)
            {
                helpKey = OnlineHelpKey.ExportSelectTemplate;
            }
            else if (_currentPage is SelectDevicesPage)
            {
                helpKey = OnlineHelpKey.ExportSelectDevices;
            }
            else if (_currentPage is SelectChannelsPage)
            {
                helpKey = OnlineHelpKey.ExportSelectChannels;
            }
            else if (_currentPage is SelectTimeSlotsPage)
            {
                helpKey = OnlineHelpKey.ExportSelectTimeslots;
            }
            else if (_currentPage is SelectBatchesPage)
            {
                helpKey = OnlineHelpKey.ExportSelectBatches;
            }
            else if (_currentPage is AutomaticExcelPage)
            {
                helpKey = OnlineHelpKey.ExportConfigureAutomatic;
            }

            // The current page's control is passed to OnlineHelp.OpenHelp together with the chosen
            // key.
            Control hostPage = _currentPage.Page;

            OnlineHelp.OpenHelp(hostPage, helpKey);
        }

        /// <summary>
        /// Returns the Default Size of the Page
        /// </summary>
        public Size MaxPageSize
        {
            get { return _maxPageSize; }
        }

        /// <summary>
        /// Called when the User try to close the Wizard
        /// </summary>
        public bool CloseRequested(bool isForced)
        {
            // While either exporting page is current, that page decides whether the wizard may
            // close, with the forced flag passed on. Every other page allows closing.
            ExportingDataPage exportingDataPage = _currentPage as ExportingDataPage;
            if (exportingDataPage != null)
            {
                return exportingDataPage.CloseRequested(isForced);
            }

            ExportingSettingsPage exportingSettingsPage = _currentPage as ExportingSettingsPage;
            if (exportingSettingsPage != null)
            {
                return exportingSettingsPage.CloseRequested(isForced);
            }
            
            return true;
        }

        public Image HeaderImage
        {
            get { return Resources.export; }
        }

        /// <summary>
        /// Is Used to determine which Pages are availiable
        /// </summary>
        public bool NextPageAvailable
        {
            get
            {
                if (_currentPage == null)
                {
                    return false;
                }

                // Uses exact type equality rather than is, so only these two classes block the
                // Next step.
                if (_currentPage.GetType() == typeof (ExportingDataPage) ||
                    _currentPage.GetType() == typeof (ExportingSettingsPage))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Is Used to determine which Pages are availiable
        /// </summary>
        public bool PreviousPageAvailable
        {
            get
            {
                if (_currentPage == null)
                {
                    return false;
                }

                // The format page is the first page of every route, so Back is blocked only there.
                if (_currentPage is SelectFormatPage)
                {
                    return false;
                }

                return true;
            }
        }

        private FileFormatType SelectedFileType
        {
            get { return _wizardState.FileType; }
        }

        private bool IsExistingTemplateSelected
        {
            // Only an opened template counts as existing, and New does not. This decides whether
            // device and channel selection are skipped.
            get { return _wizardState.TemplateAction == TemplateAction.Open; }
        }

        public bool IsExportRepeated
        {
            get { return _wizardState.IsExportRepeated; }
        }

        public ExportWizardState ExportWizardState
        {
            get { return _wizardState; }
        }

        /// <summary>
        /// Runs the engine's page-specific help and marks the event handled, so WinForms does not
        /// pass the request on to the parent controls.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpRequest();
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Opens the program settings dialog with the export settings page only after the state's
        /// access-control service grants the ExportSettings permission. A refusal returns without
        /// showing anything. The dialog is modal.
        /// </summary>
        private void OnExportSettingsToolBarButtonClick(object sender, EventArgs e)
        {
            var accessControlService = _wizardState.AccessControlService;
            if (!accessControlService.RequestFdaPermission(PermissionType.ExportSettings))
                return;

            ProgramSettingsDialog dlg = new ProgramSettingsDialog();
            dlg.AddPage(new ExportSettingsPage(_optionService, _accessControlService), Resources.export);

            dlg.ShowDialog();
        }
    }
}
