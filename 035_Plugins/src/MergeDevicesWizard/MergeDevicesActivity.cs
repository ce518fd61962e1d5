/*
 * Runs a device merge as a wizard activity. Begin reports the start, captures a synchronization
 * context on the calling thread and starts a worker thread. The worker merges each later selected
 * device into the first through the structural database layer, writes an audit-trail entry for
 * each success and collects a text line for each failure. Progress, the topology refresh and the
 * final result are posted back through the captured context, so subscribers run on the thread that
 * called Begin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard
{
    /// <summary>
    /// Merges the other selected devices into the first selected device (the one the wizard was opened on),
    /// as MergeConfigurationsActivity does for the configurations of one device.
    /// </summary>
    internal class MergeDevicesActivity : IActivity
    {
        private readonly MergeDevicesWizardState _wizardState;
        private readonly IStructuralDatabaseLayer _structuralDatabaseLayer;
        private readonly ITopologyService _topologyService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly EventLogger _logger = EventLogger.Instance;
        private WindowsFormsSynchronizationContext _syncContext;

        /// <summary>
        /// Each event starts with an empty delegate, so invoking it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        private Action<ActivityProgressInfo> _progressChangedEvent = delegate { };
        private Action<ActivityResultInfo> _completedEvent = delegate { };
        private Action<ActivityConfirmationAlertInfo> _confirmationAlertEvent = delegate { };

        public MergeDevicesActivity(MergeDevicesWizardState wizardState,
            IStructuralDatabaseLayer structuralDatabaseLayer, ITopologyService topologyService,
            IAuditTrailService auditTrailService)
        {
            _wizardState = wizardState;
            _structuralDatabaseLayer = structuralDatabaseLayer;
            _topologyService = topologyService;
            _auditTrailService = auditTrailService;
        }

        public void Initialize(IWin32Window parentWindow)
        {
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
            // This first report is raised directly on the caller's thread before the worker
            // exists; later reports are posted.
            _progressChangedEvent.Invoke(new ActivityProgressInfo(0, Resources.Str_MergingDevicesInfo, Resources.Str_MergingDevices));
            // This must be created on the UI thread that calls Begin, so that posts run on that
            // thread's message loop. MergeDevices relies on it being set before the worker starts.
            _syncContext = new WindowsFormsSynchronizationContext();
            // The worker copies the caller's cultures, so formatting and resource strings on the
            // worker match the UI.
            var thread = new Thread(MergeDevices)
            {
                CurrentCulture = CultureInfo.CurrentCulture,
                CurrentUICulture = CultureInfo.CurrentUICulture
            };
            thread.Start();
        }

        public void Cancel()
        {
        }

        public void Dispose()
        {
            if (_syncContext != null)
            {
                _syncContext.Dispose();
            }
        }

        private void MergeDevices()
        {
            ActivityResultInfo resultInfo;
            try
            {
                IList<string> errors = DoMerge();
                // Any collected error turns the result into Error, with the failure text followed
                // by one error per line.
                resultInfo = errors.Count == 0
                    ? new ActivityResultInfo(Resources.Str_MergingDevicesCompleted, ActivityResultState.Success)
                    : new ActivityResultInfo(Resources.Str_MergingDevicesFailed + "\n" + string.Join("\n", errors), ActivityResultState.Error);
            }
            catch (Fdm.Common.Interfaces.Exceptions.DatabaseException e)
            {
                _logger.Error(e, "MergeDevicesActivity::MergeDevices throws database exception.");
                resultInfo = new ActivityResultInfo(Resources.Str_MergingDevicesFailed, ActivityResultState.Error);
            }
            catch (ArgumentException e)
            {
                _logger.Error(e, "MergeDevicesActivity::MergeDevices throws argument exception");
                resultInfo = new ActivityResultInfo(Resources.Str_MergingDevicesFailed, ActivityResultState.Error);
            }

            // Posts run in order, so the topology is refreshed before Completed fires. The result
            // travels as the post state and is cast back in the callback.
            _syncContext.Post(state => _topologyService.Refresh(), null);
            _syncContext.Post(state => _completedEvent.Invoke((ActivityResultInfo)state), resultInfo);
        }

        private IList<string> DoMerge()
        {
            var errors = new List<string>();
            // Index 0 is the merge target and every other selected device is a source, so with a
            // single selection the loop does nothing and the merge reports success.
            IPlantNode targetNode = _wizardState.SelectedDevices[0];
            IDevice targetDevice = _topologyService.GetDevice(targetNode);
            int count = _wizardState.SelectedDevices.Count;
            for (int index = 1; index < count; index++)
            {
                IPlantNode sourceNode = _wizardState.SelectedDevices[index];
                IDevice sourceDevice = _topologyService.GetDevice(sourceNode);
                MergeDevicesResult result = _structuralDatabaseLayer.MergeDevices(sourceNode, targetNode, sourceDevice, targetDevice);
                // This is the integer percentage of sources handled, reported whatever the merge
                // result. With four selected devices it reports 25, 50 and 75, and the Completed
                // event stands for the end.
                int progress = 100 * index / count;
                _syncContext.Post(state => _progressChangedEvent.Invoke((ActivityProgressInfo)state),
                    new ActivityProgressInfo(progress, Resources.Str_MergingDevicesInfo, Resources.Str_MergingDevices));

                // Only successful merges are audited, and each entry is recorded against the
                // target device's id.
                if (result == MergeDevicesResult.Successful)
                {
                    string description = string.Format(CultureInfo.InvariantCulture, "{0}: {1} -> {2}",
                        Resources.Str_MergeDevicesAuditTrail, sourceNode.Name, targetNode.Name);
                    _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.MergingDevicesMerged, description, targetNode.DeviceOrConfigurationId);
                }
                else
                {
                    // Any result other than success or overlapping timespans is reported as
                    // incompatible devices, and the line reads "A -> B: reason".
                    string reason = result == MergeDevicesResult.ErrorOverlappingTimespans ? Resources.Str_DevicesOverlap : Resources.Str_DevicesNotComaptible;
                    errors.Add(string.Format(CultureInfo.InvariantCulture, "{0} -> {1}: {2}", sourceNode.Name, targetNode.Name, reason));
                }
            }

            return errors;
        }
    }
}
