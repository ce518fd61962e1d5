/*
 * Holds the shared state of a visualization wizard: service references taken from a service
 * manager, the selected configurations, devices, time slots and live channels, and the data
 * managers built from them. InitializeFromTemplate reads a template from the structural database
 * and fills either the saved-data selection or the live-channel selection. InitializeDataManager
 * then builds or refreshes the event, program logbook and measurement or report data managers from
 * that selection. For live views, BeginSubscribeToLiveChannels groups the selected channels per
 * device and subscribes them on the live data client, and BeginUnSubscribeFromLiveChannels undoes
 * that. The hosting tab title follows the template name and the saved flag, and Dispose detaches
 * from template topology events and disconnects the live client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;

using Jalvirio.Fdm.Common.Interfaces.PrintService;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    using System.Collections.Generic;
    using System.Globalization;

    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.OptionService;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

    /// <summary>
    /// Acts as the state object that the wizard pages share, and also as a service provider for
    /// them: the service getters hand out the references captured at construction.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class VisuWizardState : IDisposable, ILiveDataClientWizardState
    {
        private readonly EventLogger _logger = EventLogger.Instance;

        private readonly ITopologyService _topologyService;

        private readonly IDatabaseService _databaseService;

        private readonly IOptionService _optionService;

        private readonly IAccessControlService _accessControlService;

        private readonly IAuditTrailService _auditTrailService;

        private readonly IPrintService _printService;

        private readonly ITemplateService _templateService;

        private readonly IArchivService _archivService;

        private readonly IDeviceAccessService _deviceAccessService;

        private readonly IMessageService _messageService;

        private readonly IWindowManager _windowManager;

        /// <summary>
        /// Per-device channel lists currently subscribed on LiveDataClient; a non-empty list makes
        /// BeginSubscribeToLiveChannels do nothing until BeginUnSubscribeFromLiveChannels has
        /// cleared it.
        /// </summary>
        private readonly List<LiveChannelList> _subscribedLiveChannelLists = new List<LiveChannelList>();

        /// <summary>
        /// Backing field for TemplateNotSavedYet; it is written through the property so that each
        /// change refreshes the tab title.
        /// </summary>
        private bool _templateNotSavedYet;

        /// <summary>
        /// Only serviceManager is null-checked; windowManager is stored as given and is later cast
        /// to WindowManager in SetTabHeaderTitle once a DockingWindow is set.
        /// </summary>
        public VisuWizardState(IServiceManager serviceManager, IWindowManager windowManager)
        {
            if (serviceManager == null)
            {
                throw new ArgumentNullException("serviceManager");
            }

            // Each service reference is read once here, so later changes on the service manager
            // are not seen by this state.
            _topologyService = serviceManager.TopologyService;
            _databaseService = serviceManager.DatabaseService;
            _optionService = serviceManager.OptionService;
            _accessControlService = serviceManager.AccessControlService;
            _printService = serviceManager.PrintService;
            _templateService = serviceManager.TemplateService;
            _auditTrailService = serviceManager.AuditTrailService;
            _archivService = serviceManager.ArchivService;
            _deviceAccessService = serviceManager.DeviceAccessService;
            _messageService = serviceManager.MessageService;
            // The live data client is only created here; connecting and subscribing happen later
            // through the live-channel methods.
            LiveDataClient = new Jalvirio.Fdm.LiveDataClients.LiveDataClient();

            _windowManager = windowManager;

            SelectedConfigurations = new Collection<ConfigurationSelection>();

            SelectedDevices = new List<IPlantNode>();

            // A new wizard starts as a saved-data visualization with empty selections and both
            // integrity flags at NoErrors.
            VisuType = VisuType.SavedData;

            TimeSlots = new BindingList<IPeriod>();
            LiveChannels = new Collection<ILiveChannel>();
            SelectedLiveChannels = new Collection<ILiveChannelSelection>();

            DataIntegrityConfigurations = VisualizationDataIntegrityType.NoErrors;
            DataIntegrityBatches = VisualizationDataIntegrityType.NoErrors;
            // Going through the property calls UpdateTabHeaderTitle, which has no effect yet
            // because DockingWindow is still null.
            TemplateNotSavedYet = true;
        }

        /// <summary>
        /// The finalizer passes false, and Dispose(bool) does nothing in that case, so event
        /// detachment and disconnection happen only on an explicit Dispose call.
        /// </summary>
        ~VisuWizardState()
        {
            Dispose(false);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        /// <summary>
        /// When disposing, this detaches OnTemplateChanged and starts a disconnect of the live
        /// client if it is connected. Any exception from the client is logged and swallowed, so
        /// Dispose does not throw because of the live connection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a handler that was never added is allowed in C#, so this is fine for a
                // wizard that never loaded a template.
                _templateService.TopologyChanged -= OnTemplateChanged;

                try
                {
                    if (LiveDataClient.IsConnected)
                    {
                        LiveDataClient.BeginDisconnect();
                    }
                }
                catch (Exception ex)
                {
                    _logger.Exception("Exception when trying to close the connection to the live data server.", ex);
                }

                GC.Collect();
            }
        }

        #region Public events


        /// <summary>
        /// Raised synchronously by the SendProgress overloads on the calling thread.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;


        #endregion

        /// <summary>
        /// Gets or sets the visualization type.
        /// </summary>
        public VisuType VisuType { get; set; }

        public IWizardHost WizardHost { get; set; }


        #region IServiceManager

        public ITopologyService TopologyService
        {
            get { return _topologyService; }
        }

        public IDatabaseService DatabaseService
        {
            get { return _databaseService; }
        }

        public IOptionService OptionService
        {
            get { return _optionService; }
        }

        public IAccessControlService AccessControlService
        {
            get { return _accessControlService; }
        }

        public IAuditTrailService AuditTrailService
        {
            get { return _auditTrailService; }
        }

        public IPrintService PrintService
        {
            get { return _printService; }
        }

        public ITemplateService TemplateService
        {
            get { return _templateService; }
        }

        public IArchivService ArchivService
        {
            get { return _archivService; }
        }

        public IWindowManager WindowManager
        {
            get { return _windowManager; }
        }

        public IDeviceAccessService DeviceAccessService
        {
            get { return _deviceAccessService; }
        }

        #endregion
        #region Docking


        /// <summary>
        /// Gets or sets the DockingWindow, if this Wizard is hosted in a
        /// DockingWindow this reference is necessary to change the Header
        /// of the DockingWindow
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "We want this to be set by WindowManager")]
        public DockingWindow DockingWindow { get; set; }


        #endregion

        /// <summary>
        /// Gets the list of selected configurations.
        /// </summary>
        /// <value>The selected configurations.</value>
        public Collection<ConfigurationSelection> SelectedConfigurations { get; private set; }

        /// <summary>
        /// Gets the list of selected devices.
        /// </summary>
        /// <value>The selected devices.</value>
        public IList<IPlantNode> SelectedDevices { get; private set; }

        public IList<IPeriod> TimeSlots { get; private set; }

        /// <summary>
        /// Builds a new list on each call: every time slot followed by one period per selected
        /// batch, made from the batch start and stop times. For example, two time slots and one
        /// configuration with three batches give five periods. Changing the returned list does not
        /// change the state.
        /// </summary>
        public IList<IPeriod> SelectedTimespans
        {
            get
            {
                List<IPeriod> selectedTimespans = new List<IPeriod>();

                if (TimeSlots != null)
                {
                    foreach (IPeriod timeslot in TimeSlots)
                    {
                        selectedTimespans.Add(timeslot);
                    }
                }

                if (SelectedConfigurations != null)
                {
                    foreach (ConfigurationSelection configurationSelection in SelectedConfigurations)
                    {
                        foreach (SelectedBatch selectedBatch in configurationSelection.SelectedBatches)
                        {
                            IBatch batch = selectedBatch.Batch;
                            IPeriod batchPeriod = new Period(batch.StartTime, batch.StopTime);
                            selectedTimespans.Add(batchPeriod);
                        }
                    }
                }

                return selectedTimespans;
            }
        }

        /// <summary>
        /// Flattens the batches of all selected configurations in selection order; an empty
        /// selection gives an empty list.
        /// </summary>
        public IList<IBatch> SelectedBatches
        {
            get
            {
                IList<IBatch> selectedBatches = new List<IBatch>();
                foreach (ConfigurationSelection configurationSelection in SelectedConfigurations)
                {
                    foreach (SelectedBatch selectedBatch in configurationSelection.SelectedBatches)
                    {
                        selectedBatches.Add(selectedBatch.Batch);
                    }
                }

                return selectedBatches;
            }
        }

        /// <summary>
        /// True as soon as any selected configuration's parent device supports events; false for an
        /// empty selection.
        /// </summary>
        public bool DevicesSupportEvents
        {
            get
            {
                foreach (ConfigurationSelection configSelection in SelectedConfigurations)
                {
                    if (
                        Jalvirio.Fdm.Common.BusinessEntities.Helper.DeviceInformation.SupportsEvents(
                            configSelection.ParentDevice))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool DevicesSupportLogbooks
        {
            get
            {
                foreach (ConfigurationSelection configSelection in SelectedConfigurations)
                {
                    if (
                        Jalvirio.Fdm.Common.BusinessEntities.Helper.DeviceInformation.SupportsLogbook(
                            configSelection.ParentDevice))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// A device counts when its check returns True. A result of IsFdmLiteSupport counts only
        /// when an EventDataManager is already loaded and reports a program logbook, so before
        /// InitializeDataManager only devices returning True count.
        /// </summary>
        public bool DevicesSupportProgramLogbook
        {
            get
            {
                foreach (ConfigurationSelection configSelection in SelectedConfigurations)
                {
                    var supportsProgLogbook =
                        Jalvirio.Fdm.Common.BusinessEntities.Helper.DeviceInformation.SupportsProgramLogbook(
                            configSelection.ParentDevice);
                    if (supportsProgLogbook == Common.BusinessEntities.Helper.SupportsProgramLogbookResult.True)
                    {
                        return true;
                    }
                    else if (supportsProgLogbook
                             == Common.BusinessEntities.Helper.SupportsProgramLogbookResult.IsFdmLiteSupport
                             && this.EventDataManager != null && this.EventDataManager.ContainsProgramLogbook)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool DevicesSupportAnalyzerLogbooks
        {
            get
            {
                foreach (ConfigurationSelection configSelection in this.SelectedConfigurations)
                {
                    if (
                        Jalvirio.Fdm.Common.BusinessEntities.Helper.DeviceInformation.SupportsAnalyzerLogbook(
                            configSelection.ParentDevice))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public AnalysisType SelectedReportType { get; set; }

        public VisualizationDataIntegrityType DataIntegrityConfigurations { get; set; }

        public VisualizationDataIntegrityType DataIntegrityBatches { get; set; }

        public EventDataManager2 EventDataManager { get; set; }

        public ProgramLogbookManager ProgLogbookManager { get; set; }

        public BatchBindingDataManager BatchBindingDataManager { get; set; }

        /// <summary>
        /// Set only by InitializeDataManager. It holds a MeasurementDataManager3 for instantaneous
        /// reports and a ReportDataManager3 otherwise.
        /// </summary>
        public IDataManager2 DataManager2 { get; private set; }

        public ITemplate VisualizationTemplate { get; set; }

        #region Live

        public ILiveDataClient LiveDataClient { get; private set; }

        public IList<ILiveChannel> LiveChannels { get; set; }

        public IList<ILiveChannelSelection> SelectedLiveChannels { get; set; }

        public LiveViewType LiveViewType { get; set; }

        #endregion

        /// <summary>
        /// Every assignment, even one that leaves the value unchanged, refreshes the tab header
        /// title.
        /// </summary>
        public bool TemplateNotSavedYet
        {
            get
            {
                return _templateNotSavedYet;
            }

            set
            {
                _templateNotSavedYet = value;

                UpdateTabHeaderTitle();
            }
        }

        /// <summary>
        /// Needs both EventDataManager and DataManager2, so it is meant for use after
        /// InitializeDataManager. Loading is forced when both hold no data at all. Otherwise it
        /// follows either manager's own flag.
        /// </summary>
        public bool IsLoadingNecessary
        {
            get
            {
                if ((EventDataManager.AllEvents.Count == 0) && (DataManager2.RowCount == 0))
                {
                    return true;
                }

                return DataManager2.IsLoadingNecessary || EventDataManager.IsLoadingNecessary;
            }
        }

        /// <summary>
        /// False when the license and database do not enable bunkering, or when any selected
        /// configuration is incompatible. With bunkering enabled and no configurations selected, it
        /// returns true.
        /// </summary>
        public bool IsBunkeringConditionFulfilled
        {
            get
            {
                if (!Jalvirio.Fdm.Common.BusinessEntities.Helper.BunkeringInformation.IsBunkeringEnabled(_accessControlService.Licensing, DatabaseService))
                {
                    return false;
                }

                foreach (var selectedConfig in SelectedConfigurations)
                {
                    if (
                        !Jalvirio.Fdm.Common.BusinessEntities.Helper.BunkeringInformation.IsCompatible(selectedConfig.ParentDevice, selectedConfig.Configuration))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Call this after the selection is final. The event manager is created once and then
        /// updated in place, while the program logbook manager is rebuilt on every call. The event
        /// and logbook managers see only TimeSlots; the measurement or report manager sees
        /// SelectedTimespans, which also includes batch periods.
        /// </summary>
        public void InitializeDataManager()
        {

            if (EventDataManager == null)
            {
                EventDataManager = new EventDataManager2(DatabaseService, _messageService);
            }

            EventDataManager.InitOrUpdate(SelectedConfigurations, TimeSlots);

            ProgLogbookManager = new ProgramLogbookManager(DatabaseService.MeasurementDatabaseLayer, SelectedConfigurations, TimeSlots, _messageService);

            if (SelectedReportType == AnalysisType.Instantaneous)
            {
                // The measurement manager is replaced only when it is missing or is not the
                // instantaneous kind, so repeated calls with the same report type reuse it and
                // only update its selection.
                if ((DataManager2 == null) || !(DataManager2 is MeasurementDataManager3))
                {
                    DataManager2 = new MeasurementDataManager3(DatabaseService);
                    GC.Collect();
                }

                DataManager2.InitOrUpdate(SelectedConfigurations, SelectedTimespans);
            }
            else
            {
                // Any non-instantaneous report type uses the report data manager; switching
                // between types swaps the manager instance.
                if ((DataManager2 == null) || !(DataManager2 is ReportDataManager3))
                {
                    DataManager2 = new ReportDataManager3(DatabaseService);
                    GC.Collect();
                }

                DataManager2.InitOrUpdate(SelectedConfigurations, SelectedTimespans);
            }
        }


        /// <summary>
        /// Returns TemplateNotFound when no database layer is available, when the lookup throws a
        /// DatabaseException, or when it yields nothing. A template that is not an
        /// IVisualizationTemplate is handed to the live-view path.
        /// </summary>
        public InitTemplateErrorType InitializeFromTemplate(ITemplateNode node)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                _logger.Fatal("No database available");

                return InitTemplateErrorType.TemplateNotFound;
            }

            var structuralDatabaseLayer = _databaseService.StructuralDatabaseLayer;
            ITemplate template;
            try
            {
                template = structuralDatabaseLayer.GetVisualizationTemplate(node);
            }
            catch (Common.Interfaces.Exceptions.DatabaseException ex)
            {
                _logger.Fatal(ex, "InitializeFromTemplate::LoadConfigurationsFromTemplate");

                return InitTemplateErrorType.TemplateNotFound;
            }

            if (template == null)
            {
                return InitTemplateErrorType.TemplateNotFound;
            }

            var savedDataTemplate = template as IVisualizationTemplate;
            if (savedDataTemplate == null)
            {
                // The as-cast passes null to the live-view path when the template is neither kind.
                return InitializeLiveViewTemplate(template as ILiveViewTemplate);
            }

            return InitializeSavedDataTemplate(savedDataTemplate);
        }

        /// <summary>
        /// Same flow as the node overload, but the template is looked up by its database id.
        /// </summary>
        public InitTemplateErrorType InitializeFromTemplate(long templateDatabaseId)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                _logger.Fatal("No database available");

                return InitTemplateErrorType.TemplateNotFound;
            }

            var structuralDatabaseLayer = DatabaseService.StructuralDatabaseLayer;
            ITemplate template;
            try
            {
                template = structuralDatabaseLayer.GetVisualizationTemplate(templateDatabaseId);
            }
            catch (Common.Interfaces.Exceptions.DatabaseException ex)
            {
                _logger.Fatal(ex, "InitializeFromTemplate::LoadConfigurationsFromTemplate");

                return InitTemplateErrorType.TemplateNotFound;
            }

            if (template == null)
            {
                return InitTemplateErrorType.TemplateNotFound;
            }

            var savedDataTemplate = template as IVisualizationTemplate;
            if (savedDataTemplate == null)
            {
                return InitializeLiveViewTemplate(template as ILiveViewTemplate);
            }

            return InitializeSavedDataTemplate(savedDataTemplate);
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        public void SendProgress(int progress, Guid sender)
        {
            EventHandler<ProgressEventArgs> eventHandler = Progress;
            if (eventHandler == null)
            {
                return;
            }

            var e = new ProgressEventArgs(progress, sender);
            eventHandler(this, e);
        }

        public void SendProgress(int progress, Guid sender, string text)
        {
            EventHandler<ProgressEventArgs> eventHandler = Progress;
            if (eventHandler == null)
            {
                return;
            }

            var e = new ProgressEventArgs(progress, sender) { InformationText = text };
            eventHandler(this, e);
        }

        /// <summary>
        /// Forwards a caller-built argument object unchanged, so it can carry fields that the other
        /// overloads do not set.
        /// </summary>
        public void SendProgress(ProgressEventArgs e)
        {
            EventHandler<ProgressEventArgs> eventHandler = Progress;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// When called off the UI thread, the call is sent through Invoke on the window manager's
        /// owner control. It then runs again on that thread and applies the title there; Invoke
        /// blocks until that finishes.
        /// </summary>
        public void SetTabHeaderTitle(string title)
        {
            // Dockingwindow could be null if wizard is running standalone
            if (DockingWindow != null)
            {
                var wndControl = ((WindowManager)this._windowManager).OwnerControl;
                if (wndControl.InvokeRequired)
                {
                    wndControl.Invoke(
                       (System.Windows.Forms.MethodInvoker)(() => { this.SetTabHeaderTitle(title); }));
                }
                else
                {
                    DockingWindow.ApplyTitle(title);
                }
            }
        }

        /// <summary>
        /// Configuration integrity wins over batch integrity. For example, configurations at
        /// DataErrorIsChecksum and batches at some other error give DataErrorIsChecksum. The batch
        /// value is returned only when configurations are at NoErrors.
        /// </summary>
        public VisualizationDataIntegrityType GetMainDataIntegrity()
        {
            var type = VisualizationDataIntegrityType.NoErrors;
            if (type == VisualizationDataIntegrityType.NoErrors
                && DataIntegrityConfigurations != VisualizationDataIntegrityType.NoErrors)
            {
                type = DataIntegrityConfigurations;
            }

            if (type == VisualizationDataIntegrityType.NoErrors
                && DataIntegrityBatches != VisualizationDataIntegrityType.NoErrors)
            {
                type = DataIntegrityBatches;
            }

            return type;
        }

        /// <summary>
        /// Builds one LiveChannelList per device, keyed by the device database id. For example,
        /// channels A and B on device 5 and channel C on device 7 give two lists and two
        /// BeginSubscribe calls. The lists are recorded so that they can be unsubscribed later.
        /// </summary>
        public void BeginSubscribeToLiveChannels()
        {
            if (_subscribedLiveChannelLists.Count > 0)
            {
                return;
            }

            // Collect all channels for each device
            var liveChannelListsPerDevice = new Dictionary<long, LiveChannelList>();

            foreach (var s in SelectedLiveChannels)
            {
                LiveChannelList liveChannelList;
                if (liveChannelListsPerDevice.TryGetValue(s.LiveChannel.Device.DatabaseId, out liveChannelList))
                {
                    liveChannelList.Add(s.LiveChannel);
                }
                else
                {
                    liveChannelList = new LiveChannelList(s.LiveChannel.Device);
                    liveChannelList.Add(s.LiveChannel);
                    liveChannelListsPerDevice.Add(s.LiveChannel.Device.DatabaseId, liveChannelList);
                }
            }

            foreach (var list in liveChannelListsPerDevice.Values)
            {
                LiveDataClient.BeginSubscribe(list);
            }

            _subscribedLiveChannelLists.AddRange(liveChannelListsPerDevice.Values);
        }

        /// <summary>
        /// Starts an unsubscribe for each recorded list, then forgets all of them, so a later
        /// BeginSubscribeToLiveChannels subscribes the current selection again.
        /// </summary>
        public void BeginUnSubscribeFromLiveChannels()
        {
            foreach (var list in _subscribedLiveChannelLists)
            {
                LiveDataClient.BeginUnSubscribe(list);
            }

            _subscribedLiveChannelLists.Clear();
        }

        /// <summary>
        /// Shows the plain visualization caption until a template is loaded and marked saved. After
        /// that it shows the caption followed by the template name in brackets.
        /// </summary>
        private void UpdateTabHeaderTitle()
        {
            if (TemplateNotSavedYet || VisualizationTemplate == null)
            {
                SetTabHeaderTitle(Common.Resources.Visualization.Resources.Str_Visualization);
            }
            else
            {
                string tabText = string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", Common.Resources.Visualization.Resources.Str_Visualization, VisualizationTemplate.Name);
                SetTabHeaderTitle(tabText);
            }
        }

        /// <summary>
        /// Reacts only to topology events whose node refers to the loaded template's id. A rename
        /// copies the new name into the template and refreshes the tab title; other reasons are
        /// ignored.
        /// </summary>
        private void OnTemplateChanged(object sender, TopologyChangedEventArgs e)
        {
            var linkedToMyTemplate = VisualizationTemplate != null && e.Node != null
                                     && e.Node.VisualizationTemplateRef == VisualizationTemplate.Id;

            if (!linkedToMyTemplate)
            {
                return;
            }

            if (e.Reason == TopologyChangeReason.NodeRenamed)
            {
                VisualizationTemplate.Name = e.NodeName;
                UpdateTabHeaderTitle();
            }
        }

        /// <summary>
        /// Rebuilds SelectedConfigurations from the template. An early error return leaves it empty
        /// or partly filled, and it leaves the loaded template unchanged.
        /// </summary>
        private InitTemplateErrorType InitializeSavedDataTemplate(IVisualizationTemplate template)
        {
            LicenseType licenseType = _accessControlService.Licensing.CurrentLicense;
            var structuralDatabaseLayer = _databaseService.StructuralDatabaseLayer;

            SelectedConfigurations.Clear();

            var configurationAccessRights = _accessControlService.GetUserConfigurationAccessRights();

            // For each configuration outside the user's access rights, the configuration is read
            // without an access check. A configuration that no longer exists is skipped. One that
            // exists, or whose read throws, ends the load with NoAccessRights.
            if (configurationAccessRights != null)
            {
                foreach (ITemplateData devData in template.TemplateData)
                {
                    if (!configurationAccessRights.Contains(devData.ConfigurationDatabaseId))
                    {
                        try
                        {
                            // get configuration without access check
                            var resultConfiguration = structuralDatabaseLayer.GetConfiguration(devData.ConfigurationDatabaseId);
                            if (resultConfiguration.Result == null)
                            {
                                continue;
                            }
                        }
                        catch (Common.Interfaces.Exceptions.DatabaseException ex)
                        {
                            _logger.Exception("Exception during database access.", ex);
                        }

                        return InitTemplateErrorType.NoAccessRights;
                    }
                }
            }

            var someConfigsMissing = false;
            var dataIntegrityOk = true;

            var devicesCount = template.TemplateData.Count;

            // The template's device count is checked against the license limit before any device
            // is read.
            if (devicesCount
                > Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(
                    licenseType))
            {
                return InitTemplateErrorType.MultipleDevicesNotSupportedByLicense;
            }

            foreach (ITemplateData devData in template.TemplateData)
            {
                IDevice device;
                try
                {
                    var result = structuralDatabaseLayer.GetDevice(devData.DeviceDatabaseId);
                    device = result.Result;
                    // Once one device fails its checksum, dataIntegrityOk stays false for the rest
                    // of the loop.
                    dataIntegrityOk = dataIntegrityOk && result.IsChecksumValid;
                }
                catch (Common.Interfaces.Exceptions.DatabaseException e)
                {
                    // A device that cannot be read is counted as missing and skipped rather than
                    // ending the load.
                    _logger.Fatal(e);
                    someConfigsMissing = true;
                    continue;
                }

                // A single device type without license access ends the whole load.
                if (Common.BusinessEntities.Devices.DeviceLicenseInfo.DeviceAccessLevel(licenseType, device.DeviceType)
                    == AccessLevel.NoAccess)
                {
                    return InitTemplateErrorType.DeviceNotSupportedByLicense;
                }

                IConfiguration config = null;
                // Finds the template's configuration among the device's configurations by database
                // id; if none matches, the device is recorded as missing.
                foreach (IConfiguration c in device.Configurations)
                {
                    if (c.DatabaseId == devData.ConfigurationDatabaseId)
                    {
                        config = c;
                        break;
                    }
                }

                if (config == null)
                {
                    _logger.Warn(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Configuration {0} not found!",
                            devData.ConfigurationDatabaseId));
                    someConfigsMissing = true;
                }
                else
                {
                    // The name stored in the template is used only when the configuration has no
                    // topology node; otherwise the node's current device name is shown.
                    var deviceName = devData.Name;
                    var devicePlantNode = _topologyService.GetConfigurationNode(config);

                    if (devicePlantNode != null)
                    {
                        deviceName = _topologyService.GetDeviceNodeName(devicePlantNode);
                    }

                    var configSelec = new ConfigurationSelection(deviceName,
                                                             Jalvirio.Fdm.Common.BusinessEntities.Helper.TranslationHelper.GetDeviceTypeName(
                                                             device.DeviceType,
                                                             device.Subtype,
                                                             device.HumanReadableDeviceName),
                                                             config,
                                                             device,
                                                             devData.AnalysisType,
                                                             _databaseService)
                    {
                        IsReport = template.IsReportTemplate
                    };

                    foreach (ITemplateChannelData channelData in devData.ChannelData)
                    {
                        // Instantaneous is always selected; the min, max, average, counter and
                        // total counter flags and setups are copied from the template channel
                        // data.
                        var childSelection = new ChildSelection(channelData.Channel)
                        {
                            IsInstantaneousSelected = true,
                            ChannelSetUp = channelData.ChannelSetUp,
                            IsMinSelected = channelData.IsMin,
                            MinChannelState = channelData.MinChannelSetUp,
                            IsMaxSelected = channelData.IsMax,
                            MaxChannelState = channelData.MaxChannelSetUp,
                            IsAverageSelected = channelData.IsAverage,
                            AverageChannelState = channelData.AverageChannelSetUp,
                            IsCounterSelected = channelData.IsCounter,
                            CounterChannelState = channelData.CounterChannelSetUp,
                            IsTotalCounterSelected = channelData.IsTotalCounter,
                            TotalCounterChannelState = channelData.TotalCounterChannelSetUp
                        };
                        configSelec.SelectedChildren.Add(childSelection);
                    }

                    // Batch setting ids from the template are matched against the configuration's
                    // current batch settings. Ids that no longer match add nothing.
                    foreach (long bsId in devData.BatchSettingsDatabaseId)
                    {
                        foreach (IBatchSetting bs in config.BatchSettings)
                        {
                            if (bs.DatabaseId == bsId)
                            {
                                var batchSelection = new ChildSelection(bs);
                                configSelec.SelectedChildren.Add(batchSelection);
                            }
                        }
                    }

                    SelectedConfigurations.Add(configSelec);
                }
            }

            // Fails only when something was missing and nothing was selected. A template with no
            // device entries passes this check with an empty selection.
            if (someConfigsMissing && SelectedConfigurations.Count == 0)
            {
                return InitTemplateErrorType.AllConfigurationsMissing;
            }

            VisualizationTemplate = template;
            TemplateNotSavedYet = false;

            // The topology subscription is added only after a successful load, so
            // OnTemplateChanged can track renames of the loaded template.
            _templateService.TopologyChanged += OnTemplateChanged;

            // Any checksum failure among the template's devices marks the configuration integrity
            // as a checksum error.
            DataIntegrityConfigurations = dataIntegrityOk
                                              ? VisualizationDataIntegrityType.NoErrors
                                              : VisualizationDataIntegrityType.DataErrorIsChecksum;

            SelectedReportType = template.TemplateType;

            // Partial loads still keep the template and the selection, but the caller is told that
            // some configurations were skipped.
            if (someConfigsMissing)
            {
                return InitTemplateErrorType.SomeConfigurationsMissing;
            }

            return InitTemplateErrorType.Successful;
        }

        /// <summary>
        /// Allowed only under the AnalysisOnly and AnalysisAndInitialData licenses. The device
        /// selection is cleared, and the template's live channels replace the current channel
        /// selection.
        /// </summary>
        private InitTemplateErrorType InitializeLiveViewTemplate(ILiveViewTemplate template)
        {
            LicenseType licenseType = _accessControlService.Licensing.CurrentLicense;

            if (licenseType != LicenseType.AnalysisOnly
                && licenseType != LicenseType.AnalysisAndInitialData)
            {
                return InitTemplateErrorType.DeviceNotSupportedByLicense;
            }

            SelectedDevices.Clear();

            SelectedLiveChannels.Clear();
            foreach (var channel in template.SelectedLiveChannels)
            {
                SelectedLiveChannels.Add(channel);
            }

            // A live-view template with no channels is reported as AllConfigurationsMissing, and
            // the previously loaded template is kept.
            if (SelectedLiveChannels.Count == 0)
            {
                return InitTemplateErrorType.AllConfigurationsMissing;
            }

            VisualizationTemplate = template;
            TemplateNotSavedYet = false;

            _templateService.TopologyChanged += OnTemplateChanged;

            LiveViewType = template.LiveViewType;

            return InitTemplateErrorType.Successful;
        }
    }
}
