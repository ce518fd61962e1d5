/*
 * Merges a device's selected configurations on a background thread and reports progress and the
 * outcome back to the UI thread. Begin creates a synchronization context on the calling thread and
 * starts a worker that orders the selected configurations by the stop time of their recorded
 * range. The worker then merges each earlier configuration into the latest one through the
 * database layer. When the merge helper reports warnings, it asks the user on the UI thread and
 * waits for the answer. Successful merges update the target's range and write an audit trail
 * entry. Failures are collected and turned into one message for the Completed event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard
{
    internal class MergeConfigurationsActivity : IActivity
    {
        #region MergeErrorResult

        /// <summary>
        /// Records one failed source/target pair with the reason, so CreateErrorMessage can name
        /// both nodes after all merges have run.
        /// </summary>
        private class MergeErrorResult
        {
            public MergeErrorResult(
                IConfiguration sourceConfiguration,
                IConfiguration targetConfiguration,
                MergeConfigurationsResult result)
            {
                SourceConfiguration = sourceConfiguration;
                TargetConfiguration = targetConfiguration;
                Result = result;
            }

            public IConfiguration SourceConfiguration { get; private set; }

            public IConfiguration TargetConfiguration { get; private set; }

            public MergeConfigurationsResult Result { get; private set; }
        }


        #endregion

        #region Members

        private readonly IStructuralDatabaseLayer _structuralDatabaseLayer;
        private readonly MergeConfigurationsWizardState _wizardState;
        private readonly ITopologyService _topologyService;
        private readonly IAuditTrailService _auditTrailService;
        /// <summary>
        /// Shared logger used for exceptions caught on the worker thread.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Created in Begin; Post and Send calls made from the worker run on the thread that
        /// created it, so Begin must be called on the UI thread.
        /// </summary>
        private WindowsFormsSynchronizationContext _syncContext;
        /// <summary>
        /// Owner window for the warning dialog; stays null until Initialize is called.
        /// </summary>
        private IWin32Window _parent;

        #endregion

        #region Events

        /// <summary>
        /// Each event field starts with an empty delegate, so Invoke works even when no handler has
        /// subscribed.
        /// </summary>
        private Action<ActivityProgressInfo> _progressChangedEvent = delegate { };
        private Action<ActivityResultInfo> _completedEvent = delegate { };
        private Action<ActivityConfirmationAlertInfo> _confirmationAlertEvent = delegate { };

        #endregion

        #region Constructor

        public MergeConfigurationsActivity(MergeConfigurationsWizardState wizardtate,
            IStructuralDatabaseLayer structuralDatabaseLayer, ITopologyService topologyService,
            IAuditTrailService auditTrailService)
        {
            _wizardState = wizardtate;
            _structuralDatabaseLayer = structuralDatabaseLayer;
            _topologyService = topologyService;
            _auditTrailService = auditTrailService;
        }

        #endregion

        #region IActivity Members

        public void Initialize(IWin32Window parentWindow)
        {
            _parent = parentWindow;
        }

        public event Action<ActivityProgressInfo> ProgressChanged
        {
            add { _progressChangedEvent += value; }
            remove { _progressChangedEvent -= value; }
        }

        public event Action<ActivityResultInfo> Completed
        {
            add { _completedEvent += value; }
            remove { _completedEvent -= value; }
        }

        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert
        {
            add { _confirmationAlertEvent += value; }
            remove { _confirmationAlertEvent -= value; }
        }

        public void Begin()
        {
            // Progress 0 is raised directly because Begin still runs on the caller's thread at
            // this point.
            _progressChangedEvent.Invoke(new ActivityProgressInfo(0,
                Resources.Str_MergingConfigurationsInfo,
                Resources.Str_Merging));

            _syncContext = new WindowsFormsSynchronizationContext();
            // The worker copies the caller's cultures, so resource strings and formatting on the
            // background thread match the UI.
            var thread = new Thread(MergeConfigurations)
            {
                CurrentCulture = System.Globalization.CultureInfo.CurrentCulture,
                CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture
            };
            thread.Start();
        }

        public void Cancel()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        private void MergeConfigurations()
        {
            try
            {
                // DoMerge runs entirely on this worker thread. Dialogs and event raising are
                // marshalled through _syncContext.
                ICollection<MergeErrorResult> result = DoMerge();
                // The topology is refreshed whatever the outcome, because some merges may have
                // succeeded even when others failed. It is posted before the completion report, so
                // the refresh is queued first on the UI thread.
                _syncContext.Post(RefreshTopology, null);

                // An empty collection means every pair that was attempted succeeded. Pairs skipped
                // because a configuration was missing from the device are not counted as errors.
                if (result.Count == 0)
                {
                    _syncContext.Post(ReportCompletedCallback,
                        new ActivityResultInfo(Resources.Str_MergingConfigurationsCompleted,
                            ActivityResultState.Success));
                }
                else
                {
                    var failedMessages = CreateErrorMessage(result);
                    _syncContext.Post(ReportFailededCallback,
                        new ActivityResultInfo(failedMessages, ActivityResultState.Error));
                }
            }
            catch (Fdm.Common.Interfaces.Exceptions.DatabaseException e)
            {
                _logger.Error(e, "MergeDevicesResultPage::MergeDevices throws database exception.");
                _syncContext.Post(ReportFailededCallback,
                    new ActivityResultInfo(Resources.Str_MergingConfigurationsFailed, ActivityResultState.Error));
            }
            catch (ArgumentException e)
            {
                _logger.Error(e, "MergeDevicesResultPage::MergeDevices throws argument exception");

                _syncContext.Post(ReportFailededCallback,
                    new ActivityResultInfo(Resources.Str_MergingConfigurationsFailed, ActivityResultState.Error));
            }
        }

        /// <summary>
        /// Builds the merge order: selected configurations keyed by the stop time of their partial
        /// configuration range, ascending, so the last entry is the most recent configuration.
        /// </summary>
        private SortedList<DateTime, IConfiguration> CreateSortedConfigurations()
        {
            var configurationList = new SortedList<DateTime, IConfiguration>();

            //create sorted configuration list
            for (int index = 0; index < _wizardState.SelectedConfigurations.Count; index++)
            {
                IConfiguration configuration = _wizardState.SelectedConfigurations[index];
                IPeriod configurationRange =
                    _structuralDatabaseLayer.GetPartialConfigurationRange(configuration.DatabaseId);

                if (configurationRange != null)
                {
                    // SortedList.Add throws ArgumentException when two configurations share the
                    // same stop time.
                    configurationList.Add(configurationRange.StopTime, configuration);
                }
                else
                {
                    // Configurations without a range get unique keys at the very start. The first
                    // gets DateTime.MinValue and the second MinValue plus one tick, so they sort
                    // before every configuration that has a range.
                    DateTime stopTime = DateTime.MinValue;
                    while (configurationList.ContainsKey(stopTime))
                    {
                        stopTime = stopTime.AddTicks(1);
                    }
                    configurationList.Add(stopTime, configuration);
                }
            }

            return configurationList;
        }

        /// <summary>
        /// Merges every other selected configuration into the one that stops last, walking from the
        /// newest to the oldest. It returns the pairs that did not merge successfully. The target
        /// is never reassigned, so all sources merge into the same configuration.
        /// </summary>
        private ICollection<MergeErrorResult> DoMerge()
        {
            IList<MergeErrorResult> result = new List<MergeErrorResult>();
            // Initial progress step sized by the number of selections. With 3 selected, 100 / 4
            // gives 25. After that the value doubles on each pair: 50, then 100, capped below.
            int progess = 100/(_wizardState.SelectedConfigurations.Count + 1);
            _syncContext.Post(ReportProgressCallback,
                new ActivityProgressInfo(progess, Resources.Str_MergingConfigurationsInfo, Resources.Str_Merging));

            SortedList<DateTime, IConfiguration> configurationList = CreateSortedConfigurations();

            //copy configuration ranges
            IConfiguration target = configurationList.Values[configurationList.Count - 1];
            for (int index = configurationList.Count - 2; index >= 0; index--)
            {
                IConfiguration source = configurationList.Values[index];
                // The database layer merges by position within the device's configuration list, so
                // each entity is mapped to its index by DatabaseId. The indexes are looked up
                // again on every pass because earlier merges may have changed that list.
                int sourceIndex = GetConfigurationIndex(_wizardState.SelectedDevice.Configurations, source);
                int targetIndex = GetConfigurationIndex(_wizardState.SelectedDevice.Configurations, target);

                // A configuration not found on the selected device is skipped without recording an
                // error.
                if ((sourceIndex == -1) || (targetIndex == -1))
                {
                    progess += progess;
                    continue;
                }

                var mergeConfiguration = new MergeConfigurationHelper(source, target);
                // Stays IncompatibleVersion unless the helper reports the pair as compatible.
                MergeConfigurationsResult mergeResult = MergeConfigurationsResult.IncompatibleVersion;
                if (mergeConfiguration.IsCompatible)
                {
                    bool mergeConfirmed = true;
                    if (mergeConfiguration.WarningOccured)
                    {
                        //ask user to confirm for merge
                        IPlantNode rootNode = _topologyService.RootNode;
                        var warningWindow = new WarningWindow();

                        string sourceNodeName = GetNodeName(rootNode, source);
                        string targetNodeName = GetNodeName(rootNode, target);

                        warningWindow.Initialize(sourceNodeName, targetNodeName, mergeConfiguration.Warnings);
                        DialogResult dialogResult = DialogResult.Cancel;
                        // Send blocks the worker until the dialog closes on the UI thread. If the
                        // dialog is not closed with OK, dialogResult keeps the Cancel default and
                        // the merge counts as cancelled by the user.
                        _syncContext.Send(state => dialogResult = warningWindow.ShowDialog(_parent), null);
                        mergeConfirmed = (dialogResult == DialogResult.OK);
                    }

                    if (mergeConfirmed)
                    {
                        mergeResult = _structuralDatabaseLayer.MergeConfigurations(_wizardState.SelectedDevice,
                            sourceIndex,
                            targetIndex);
                    }
                    else
                    {
                        //user cancel
                        mergeResult = MergeConfigurationsResult.UserCancel;
                    }
                }

                progess += progess;
                if (progess > 100)
                {
                    progess = 100;
                }
                _syncContext.Post(ReportProgressCallback,
                    new ActivityProgressInfo(progess, Resources.Str_MergingConfigurationsInfo, Resources.Str_Merging));

                // Failed, incompatible and cancelled pairs are recorded and processing moves on,
                // so one failure does not stop the remaining merges.
                if (mergeResult != MergeConfigurationsResult.Successful)
                {
                    var mergeError = new MergeErrorResult(source, target, mergeResult);
                    result.Add(mergeError);
                    continue;
                }

                // update ConfigurationRange of the target configuration if MergeConfigurations was successful
                if (mergeResult == MergeConfigurationsResult.Successful)
                {
                    // Database errors while updating the target's range are only logged, so the
                    // merge still counts as successful.
                    UpdateConfigurationRange(
                        target.DatabaseId);

                    IDevice device = _wizardState.SelectedDevice; // Current Device
                    IPlantNode targetConfigurationNode = _topologyService.GetConfigurationNode(target);
                    IPlantNode sourceConfigurationNode = _topologyService.GetConfigurationNode(source);

                    // The audit text is filled, in order, with the target node's parent name, the
                    // device serial number, the source node name and the target node name.
                    string description = string.Format(CultureInfo.InvariantCulture,
                                                     Resources.Str_MergeConfigurationsAuditTrail,
                                                     targetConfigurationNode.Parent.Name,
                                                     device.SerialNumber,
                                                     sourceConfigurationNode.Name,
                                                     targetConfigurationNode.Name);

                    _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.MergeConfiguration,
                                                                               description,
                                                                               targetConfigurationNode.DeviceOrConfigurationId);
                }
            }

            // The selection is emptied after the run, whether or not any merge failed.
            _wizardState.SelectedConfigurations.Clear();
            _syncContext.Post(ReportProgressCallback,
                new ActivityProgressInfo(100, Resources.Str_MergingConfigurationsInfo, Resources.Str_Merging));

            return result;
        }

        /// <summary>
        /// Returns the position of the configuration with the same DatabaseId, or -1 when none
        /// matches. The first match wins.
        /// </summary>
        private int GetConfigurationIndex(IList<IConfiguration> allConfigurations,
            IConfiguration configuration)
        {
            for (int index = 0; index < allConfigurations.Count; index++)
            {
                IConfiguration config = allConfigurations[index];
                if (config.DatabaseId == configuration.DatabaseId)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Runs on the UI thread through Post; the argument is unused.
        /// </summary>
        private void RefreshTopology(object objectInfo)
        {
            _topologyService.Refresh();
        }

        private void UpdateConfigurationRange(long configurationDatabaseId)
        {
            try
            {
                _structuralDatabaseLayer.UpdateConfigurationRange(configurationDatabaseId);
            }
            catch (Fdm.Common.Interfaces.Exceptions.DatabaseException e)
            {
                _logger.Error(e);
            }
        }

        /// <summary>
        /// The three callbacks run on the UI thread and cast the posted state back to the info type
        /// the event expects.
        /// </summary>
        private void ReportProgressCallback(object progressInfo)
        {
            _progressChangedEvent.Invoke(progressInfo as ActivityProgressInfo);
        }

        private void ReportCompletedCallback(object resultInfo)
        {
            _completedEvent.Invoke(resultInfo as ActivityResultInfo);
        }

        private void ReportFailededCallback(object resultInfo)
        {
            _completedEvent.Invoke(resultInfo as ActivityResultInfo);
        }

        /// <summary>
        /// Builds one text starting with the general failure line, followed by one line per
        /// recorded error. Names are resolved from the wizard's topology root, and an unresolved
        /// name becomes empty.
        /// </summary>
        private string CreateErrorMessage(IEnumerable<MergeErrorResult> result)
        {
            var message = new StringBuilder();
            message.Append(Resources.Str_MergingConfigurationsFailed);
            message.Append("\n");
            IPlantNode rootNode = _wizardState.TopologyService.RootNode;
            foreach (MergeErrorResult error in result)
            {
                string sourceName = GetNodeName(rootNode, error.SourceConfiguration);
                string targetName = GetNodeName(rootNode, error.TargetConfiguration);
                switch (error.Result)
                {
                    case MergeConfigurationsResult.IncompatibleVersion:
                        message.Append(string.Format(CultureInfo.InvariantCulture,
                            Resources.Str_ConfigurationsNotComaptible,
                            sourceName,
                            targetName));
                        message.Append("\n");
                        break;
                    case MergeConfigurationsResult.TimeOverlap:
                        // For an overlap, the source's range is read again to show its start and
                        // stop times. If no range exists, both times are left empty.
                        IPeriod sourcePeriod =
                            _structuralDatabaseLayer.GetPartialConfigurationRange(
                                error.SourceConfiguration.DatabaseId);
                        string startTime = string.Empty;
                        string endTime = string.Empty;
                        if (sourcePeriod != null)
                        {
                            startTime = DateTimeFormatter.DateTimeFullString(sourcePeriod.StartTime);
                            endTime = DateTimeFormatter.DateTimeFullString(sourcePeriod.StopTime);
                        }

                        message.Append(string.Format(CultureInfo.InvariantCulture,
                            Resources.Str_ConfigurationsOverlap,
                            sourceName,
                            targetName,
                            startTime,
                            endTime));
                        message.Append("\n");
                        break;
                    case MergeConfigurationsResult.UserCancel:
                        // A user cancel replaces everything built so far with the cancel text.
                        // Errors that come later in the collection are still appended after it.
                        message = new StringBuilder();
                        message.Append(string.Format(CultureInfo.InvariantCulture,
                            Resources.Str_MergingConfigurationsUserCancel));
                        message.Append("\n");
                        break;
                }
            }

            return message.ToString();
        }

        /// <summary>
        /// Depth-first search of the plant tree for the configuration node whose
        /// DeviceOrConfigurationId equals the entity's DatabaseId. It returns the first non-empty
        /// name found, or an empty string when there is no match.
        /// </summary>
        private static
            string GetNodeName(IPlantNode node, IBusinessEntity configuration)
        {
            if ((node.PlantNodeType == PlantNodeType.Configuration) &&
                (node.DeviceOrConfigurationId == configuration.DatabaseId))
            {
                return node.Name;
            }

            foreach (IPlantNode child in node.Children)
            {
                string name = GetNodeName(child, configuration);
                // Empty results from a subtree mean there was no match, so the search continues
                // with the next child.
                if (string.IsNullOrEmpty(name) == false)
                {
                    return name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Disposes the synchronization context only when Begin has created it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clean up managed resources here
                if (_syncContext != null)
                {
                    _syncContext.Dispose();
                }
            }
        }

        #endregion
    }
}
