/*
 * Runs one wizard step that connects to the live data server and collects the active channels of
 * the devices selected in the shared wizard state. Begin subscribes to server connection changes
 * and either opens a connection or, if one is already open, starts the channel search directly.
 * Successful server connection triggers BeginReadChannels, which builds per-device progress
 * records and asks the client to search each device. Channel-found and device-connection callbacks
 * update that shared progress list until every device is finished and connected. All outcomes
 * reach the wizard as events posted through the synchronization context captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;
using Resources1 = Jalvirio.Fdm.Common.Resources.PrintService.Resources;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Drives the channel search as an IActivity, keeping per-device progress so that several
    /// devices searched in parallel report one combined percentage and a single completion.
    /// </summary>
    public class ReadingChannelsActivity : IActivity, IDisposable
    {
        #region Constructor and members

        /// <summary>
        /// Captured from the thread that constructs the activity, so progress and completion events
        /// raised on client callback threads are posted back to that thread.
        /// </summary>
        private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;
        private readonly EventLogger _logger = EventLogger.Instance;
        private readonly ILiveDataClientWizardState _wizardState;
        private readonly IOptionService _optionService;
        private readonly IDatabaseService _databaseService;
        private readonly ITopologyService _topologyService;

        /// <summary>
        /// One entry per selected device that resolved to a topology device; reset to null by Begin
        /// and rebuilt by BeginReadChannels, so callbacks arriving before a search see null.
        /// </summary>
        private List<LiveDeviceFindChannelsProgress> _currentDevices;
        /// <summary>
        /// True from the start of the search until completion or interrupt; device connection
        /// events and cancellation act only while it is set.
        /// </summary>
        private bool _isReadChannelsInProgress;
        /// <summary>
        /// One-shot flag set by Begin and cleared by BeginReadChannels, so a repeated server
        /// Connected notification cannot start a second search in the same run.
        /// </summary>
        private bool _isReadChannelsRequested;
        /// <summary>
        /// Last status text, reused by every progress report until a newly found active channel
        /// replaces it.
        /// </summary>
        private string _progressMessage;

        /// <summary>
        /// Keeps direct references to the wizard state's services so the callbacks do not reach
        /// through the state each time.
        /// </summary>
        public ReadingChannelsActivity(ILiveDataClientWizardState wizardState)
        {
            _wizardState = wizardState;
            _optionService = wizardState.OptionService;
            _databaseService = wizardState.DatabaseService;
            _topologyService = wizardState.TopologyService;
        }

        #endregion

        #region Implementation of IActivity

        public event Action<ActivityProgressInfo> ProgressChanged;
        public event Action<ActivityResultInfo> Completed;
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert;

        /// <summary>
        /// Resets per-run state, shows a zero progress bar with the estimated-time hint, then
        /// starts connecting.
        /// </summary>
        public void Begin()
        {
            //Empty list of live devices and live channels.
            _currentDevices = null;

            //Set flag for beginning detect live channel.
            _isReadChannelsRequested = true;

            if (ProgressChanged != null)
            {
                ProgressChanged(new ActivityProgressInfo(0,
                                                         string.Empty,
                                                         Resources.StrRemainingTimeIsEstimated));
            }

            // Subscribed before BeginConnect so a Connected notification raised by the connect
            // call is not missed; detached again in ReportCompleted, ReportInterrupt or Dispose.
            _wizardState.LiveDataClient.OnLiveServerConnectionChangedEvent += OnLiveServerConnectionChangedEvent;

            BeginConnect();
        }

        /// <summary>
        /// Sends cancel requests for unfinished devices, then reports the activity as interrupted
        /// at once rather than waiting for the client to confirm.
        /// </summary>
        public void Cancel()
        {
            CancelFindChannels();
            //Fire current activity is canceled.
            ReportInterrupt(Resources.LiveViewFindChannelsCanceled);
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// When already connected it goes straight to the channel search; otherwise the search
        /// starts later from OnLiveServerConnectionChangedEvent once the server reports success.
        /// </summary>
        private void BeginConnect()
        {
            try
            {
                if (!_wizardState.LiveDataClient.IsConnected)
                {
                    //Fire first stage.
                    ReportProgress(new ActivityProgressInfo(0,
                                                            Resources.OpenConnectionToLiveDataServer,
                                                            string.Empty));

                    // Server host and port come from stored options or the database; without them
                    // no connection is attempted and the run ends as an interrupt.
                    IAutomaticDataServerSettings dataServerSetting = VisuHelpClass.GetDataServerSettings(_optionService, _databaseService);

                   
                    if(dataServerSetting != null)
                    {
                        // Asynchronous connect; the outcome arrives as a server connection event,
                        // not as a return value. A port value outside the unsigned 16-bit range
                        // makes the conversion throw, which the catch below turns into an
                        // interrupt.
                        _wizardState.LiveDataClient.BeginConnect(dataServerSetting.HostName, 
                                                                 Convert.ToUInt16(dataServerSetting.Port));
                    }
                    else
                    {
                        ReportInterrupt(Resources.StrNoDataServerSettingAvailable);
                    }
                    
                }
                else
                {
                    //Already connected to server. New we read all channels.
                    BeginReadChannels();
                }
            }
            catch (Exception ex)
            {
                // Any failure while connecting is logged and ends the activity with the exception
                // message as the error text.
                _logger.Exception("Exception when calling BeginConnect.", ex);
                ReportInterrupt(ex.Message);
            }
        }

        /// <summary>
        /// Starts the search on every selected device at once; results arrive through
        /// OnLiveChannelFoundEvent and OnLiveDeviceConnectionChangedEvent.
        /// </summary>
        private void BeginReadChannels()
        {
            //Fire read all channels, only if flag for read channels is true.
            if (!_isReadChannelsRequested)
            {
                return;
            }

            // Marks the search as running before any device events can arrive, so the connection
            // handler below treats them as belonging to this search.
            _isReadChannelsInProgress = true;
            _isReadChannelsRequested = false;

            _progressMessage = Resources.LiveViewBeginFindChannels;

            //Clear list channels every time.
            _wizardState.LiveChannels.Clear();

            // Device-to-live-device conversion happens here, not in Begin, so it reflects the
            // selection at the moment the search actually starts.
            _currentDevices = ToLiveDevices(_wizardState.SelectedDevices);

            // Handlers are attached before BeginFindChannels so early channel or connection events
            // are not lost.
            _wizardState.LiveDataClient.OnLiveDeviceChannelFoundEvent +=
                OnLiveChannelFoundEvent;
            _wizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent +=
                OnLiveDeviceConnectionChangedEvent;

            try
            {
                var progress = new StringBuilder();
             
                // With one device the message names it; otherwise every name is quoted and comma
                // separated, for example devices A and B give "'A', 'B'". A device with an empty
                // topology name is shown by its serial number instead.
                if (_currentDevices.Count == 1)
                {
                    string devName = string.IsNullOrEmpty(_topologyService.GetDeviceName(_currentDevices[0].LiveDevice))
                                         ? _currentDevices[0].LiveDevice.SerialNumber
                                         : _topologyService.GetDeviceName(_currentDevices[0].LiveDevice);

                    progress.Append(string.Format(Resources.OpenConnectionToLiveDevice, devName));
                }
                else
                {
                    var devNames = new StringBuilder("");

                    for (int i = 0; i < _currentDevices.Count; i++)
                    {
                        var devName = string.IsNullOrEmpty(_topologyService.GetDeviceName(_currentDevices[i].LiveDevice)) 
                            ? _currentDevices[i].LiveDevice.SerialNumber 
                            : _topologyService.GetDeviceName(_currentDevices[i].LiveDevice);

                        devNames.Append(string.Format("'{0}'", devName));

                        if (i < _currentDevices.Count - 1)
                        {
                            devNames.Append(", ");
                        }
                    }

                    progress.Append(string.Format(Resources.OpenConnectionToLiveAllDevices, devNames));
                }

                ReportProgress(new ActivityProgressInfo(
                                   0,
                                   progress.ToString(),
                                   string.Empty));

                //Beginning read all live channels all by one.
                foreach (LiveDeviceFindChannelsProgress device in _currentDevices)
                {
                    // One request per device; the calls return immediately and the devices are
                    // searched concurrently.
                    _wizardState.LiveDataClient.BeginFindChannels(device.LiveDevice);
                }
            }
            catch (Exception ex)
            {
                _logger.Exception("Exception when calling BeginFindChannels.", ex);
                ReportInterrupt(ex.Message);
            }
        }

        /// <summary>
        /// Runs on a client callback thread, so the UI culture is set first to make resource
        /// lookups use the configured language.
        /// </summary>
        private void OnLiveDeviceConnectionChangedEvent(object sender, LiveDeviceConnectionEventArgs args)
        {
            Thread.CurrentThread.CurrentUICulture = _optionService.Culture;

            // Matches the event to a progress record by database id; an unknown id leaves
            // currentDevice null and only the reporting steps run.
            LiveDeviceFindChannelsProgress currentDevice = 
                _currentDevices.Find(d => d.LiveDevice.DatabaseId == args.Data.DeviceId);

            //Live device connection changed, when we are connected to regular live device.
            if (_isReadChannelsInProgress)
            {
                //Set IsConnect and return.
                if (args.Data.InfoKey == ConnectInfoKeys.Connected
                    || args.Data.InfoKey == ConnectInfoKeys.NoError)
                {
                    // A successful device connection only marks the record; completion still
                    // depends on UpdateProgressForFindChannels seeing all devices done.
                    if (currentDevice != null)
                    {
                        currentDevice.IsConnected = true;
                    }
                    return;
                }

                //Has some error, and interrupt connect.
                //Display error for every error condition.
                String strDevice = string.Empty;

                // The prefix identifies the failing device, for example "Name (Serial number 123):
                // ", or only the serial label and number when the device has no topology name.
                if (currentDevice != null)
                {
                    currentDevice.IsConnected = false;

                    if (string.IsNullOrEmpty(_topologyService.GetDeviceName(currentDevice.LiveDevice)))
                    {
                        strDevice = String.Format(CultureInfo.InvariantCulture, "{0} {1}: ",
                                                          Resources1.Str_SerialNumber,
                                                          currentDevice.LiveDevice.SerialNumber);
                    }
                    else
                    {
                      
                        strDevice = String.Format(CultureInfo.InvariantCulture, "{0} ({1} {2}): ",
                                                          _topologyService.GetDeviceName(currentDevice.LiveDevice),
                                                          Resources1.Str_SerialNumber,
                                                          currentDevice.LiveDevice.SerialNumber);

                    }
                }

                //Fire error info.
                ReportInterrupt(strDevice + VisualizationTranslationHelper.GetDeviceErrorText(args.Data.InfoKey));
            }
        }


        /// <summary>
        /// Success starts the channel search; any other info key ends the activity with the
        /// translated server error.
        /// </summary>
        private void OnLiveServerConnectionChangedEvent(object sender, LiveConnectEventArgs args)
        {
            //Set actually culture.
            Thread.CurrentThread.CurrentUICulture = _optionService.Culture;

            //Live server connection changed, when we are connected to regular Live-SERVER.
            switch (args.Data.InfoKey)
            {
                case ConnectInfoKeys.Connected:
                case ConnectInfoKeys.NoError:
                    // Safe to reach more than once, since BeginReadChannels does nothing after its
                    // one-shot request flag is cleared.
                    BeginReadChannels();
                    break;
                default:
                    //Has some error, and interrupt connect.
                    //Display error for every error condition.
                    ReportInterrupt(VisualizationTranslationHelper.GetServerErrorText(args.Data.InfoKey));
                    break;
            }
        }

        /// <summary>
        /// Synchronized locks on the instance, so channel events from several devices are handled
        /// one at a time and the channel list, progress values and completion check do not
        /// interleave.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnLiveChannelFoundEvent(object sender, LiveChannelFoundEventArgs e)
        {
            //Set actually culture.
            Thread.CurrentThread.CurrentUICulture = _optionService.Culture;

           
            //Set actually culture.
            Thread.CurrentThread.CurrentUICulture = _optionService.Culture;

            //Test if current live channel is active.
            ILiveChannel liveChannel = e.Data.Channel;

            //Add active channels only.
            if (liveChannel != null && liveChannel.IsActive)
            {
                // Only active channels are collected; inactive ones still advance progress, and a
                // null channel marks its device as finished.
                _wizardState.LiveChannels.Add(liveChannel);
                _progressMessage = string.Format(CultureInfo.InvariantCulture,
                                            Resources.LiveViewFindChannelsFoundChannel,
                                            liveChannel.Name,
                                            string.IsNullOrEmpty(_topologyService.GetDeviceName(liveChannel.Device))
                                                    ? liveChannel.Device.SerialNumber
                                                    : _topologyService.GetDeviceName(liveChannel.Device));
            }

            //Calculate progress, and test if all are finished.
            bool finished = UpdateProgressForFindChannels(e.Data.Progress, e.Data.DeviceId, liveChannel);

            // Cancellation is checked after the progress update so the bar reflects the final
            // values before the interrupt is reported.
            if (e.Data.IsCanceled)
            {
                //Find channels canceled.
                ReportInterrupt(Resources.LiveViewFindChannelsCanceled);
                return;
            }
            // Completion fires on the event that leaves every device finished and connected.
            if (finished)
            {
                //Find channels completed.
                ReportCompleted();
            }
        }

        /// <summary>
        /// Update process value.
        /// </summary>
        /// <param name="progress">Progress in percent.</param>
        /// <param name="deviceId">id of actual live device.</param>
        /// <param name="liveChannel">The Live Channel.</param>
        /// <returns>true, if all device are ready.</returns>
        private bool UpdateProgressForFindChannels(float progress, long deviceId, ILiveChannel liveChannel)
        {
            //We have no device to check, return false.
            if (_currentDevices == null)
            {
                // No search has been set up yet, so the event cannot complete anything.
                return false;
            }

            // Progress is kept per device, so one fast device cannot push the total to 100 on its
            // own.
            LiveDeviceFindChannelsProgress currentDevice = _currentDevices.Find(d => d.LiveDevice.DatabaseId == deviceId);

            // In ALPHA-E sind die Progresswerte beim GetChannels teilweise unzuverlässig.
            // Wir schieben deshalb den Wert in keinem Fall zurück.
            currentDevice.Progress = Math.Max(currentDevice.Progress, progress);

            //Check if device is finished.
            currentDevice.IsFindChannelsCompleted = liveChannel == null;

            //Calculate progress value by devices.
            double progressInPercent = 0;
            // The total is the mean of device percentages, for example 40 and 80 give 120 / 2 =
            // 60; Math.Min caps it at 100 if devices report more.
            foreach (LiveDeviceFindChannelsProgress device in _currentDevices)
            {
                progressInPercent += device.Progress;
            }
            progressInPercent = Math.Min(100, progressInPercent/_currentDevices.Count);

            // Truncated to an int, so 59.9 is shown as 59.
            ReportProgress(new ActivityProgressInfo(
                               (int)progressInPercent,
                               _progressMessage,
                               string.Empty));

            //Check if all devices are not finished or error occured
            // (return true@list-empty-condition -> OnLiveChannelFoundEvent -> ReportCompleted -> Wizard leave -> Client.Disconnect -> LiveGuard error!).
            if (_currentDevices.Exists(d => d.IsFindChannelsCompleted == false) ||
                _currentDevices.Exists(d => d.IsConnected == false))
            {
                return false;
            }

            //Match.
            return true;
        }

        /// <summary>
        /// Only devices still searching get a cancel request; an exception on one device is logged
        /// and reported, and the loop goes on with the rest.
        /// </summary>
        private void CancelFindChannels()
        {
            if (_isReadChannelsInProgress && _currentDevices != null)
            {
                //Canceling find channels.
                foreach (LiveDeviceFindChannelsProgress device in _currentDevices)
                {
                    try
                    {
                        if (!device.IsFindChannelsCompleted)
                        {
                            _wizardState.LiveDataClient.BeginCancelFindChannels(device.LiveDevice);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Exception("Exception when calling BeginCancelFindChannels", ex);
                        ReportInterrupt(ex.Message);
                    }
                }
            }
        }

        #endregion

        #region Report

        /// <summary>
        /// Copying the delegate first means a handler removed on another thread after the null
        /// check is not invoked as null.
        /// </summary>
        private void ReportProgress(ActivityProgressInfo progressInfo)
        {
            //Get progressChanged for save.
            Action<ActivityProgressInfo> progressChanged = ProgressChanged;

            if (progressChanged != null)
            {
                // Posted, not sent, so the client callback thread does not wait for the UI thread.
                PostViaSyncContext(_ => progressChanged(progressInfo));
            }
        }

        /// <summary>
        /// Success result with AllowWizardRestart set, followed by detaching all three client event
        /// handlers so later client events no longer reach this activity.
        /// </summary>
        private void ReportCompleted()
        {
            //Set global reading flag to false.
            _isReadChannelsInProgress = false;

            //Get completed for save.
            Action<ActivityResultInfo> completed = Completed;

            if (completed != null)
            {
                var info = new ActivityResultInfo(
                    string.Empty,
                    ActivityResultState.Success)
                               {
                                   AllowWizardRestart = true
                               };

                PostViaSyncContext(_ => completed(info));

                _wizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent -=
                    OnLiveDeviceConnectionChangedEvent;

                _wizardState.LiveDataClient.OnLiveServerConnectionChangedEvent -=
                    OnLiveServerConnectionChangedEvent;

                _wizardState.LiveDataClient.OnLiveDeviceChannelFoundEvent -=
                    OnLiveChannelFoundEvent;
            }
        }

        /// <summary>
        /// Shows the bar at 100 before reporting the Error result, so the progress display ends
        /// full whichever path interrupted the run.
        /// </summary>
        private void ReportInterrupt(string resultDescription)
        {
            ReportProgress(new ActivityProgressInfo(
                               100, string.Empty, string.Empty));

            //Set global reading flag to false.
            _isReadChannelsInProgress = false;

            //Get completed for save.
            Action<ActivityResultInfo> completed = Completed;

            if (completed != null)
            {
                _wizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent -=
                    OnLiveDeviceConnectionChangedEvent;

                _wizardState.LiveDataClient.OnLiveServerConnectionChangedEvent -=
                    OnLiveServerConnectionChangedEvent;

                _wizardState.LiveDataClient.OnLiveDeviceChannelFoundEvent -=
                    OnLiveChannelFoundEvent;


                var info = new ActivityResultInfo(
                    resultDescription,
                    ActivityResultState.Error);

                PostViaSyncContext(_ => completed(info));
            }
        }

        /// <summary>
        /// Every event sent to the wizard goes through here; an InvalidOperationException from
        /// posting is swallowed so a closed panel does not surface as an error.
        /// </summary>
        private void PostViaSyncContext(SendOrPostCallback action)
        {
            try
            {
                _syncContext.Post(action, null);
            }
            catch (InvalidOperationException)
            {
                // Not actually legal, but when the wizard panel is closed, the main window can be inaccessible
                // We simply ignore these situations.
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Detaches the client event handlers so the long-lived client no longer holds a reference
        /// to this activity.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _wizardState.LiveDataClient.OnLiveDeviceConnectionChangedEvent -=
                    OnLiveDeviceConnectionChangedEvent;

                _wizardState.LiveDataClient.OnLiveServerConnectionChangedEvent -=
                    OnLiveServerConnectionChangedEvent;

                _wizardState.LiveDataClient.OnLiveDeviceChannelFoundEvent -=
                    OnLiveChannelFoundEvent;
            }
        }

        #endregion

        #region Update LiveDevice by IPlantNode

        /// <summary>
        /// Plant nodes with no topology device are skipped, so the result may hold fewer entries
        /// than the selection, or none.
        /// </summary>
        private List<LiveDeviceFindChannelsProgress> ToLiveDevices(IEnumerable<IPlantNode> plantNodes)
        {
            var ret = new List<LiveDeviceFindChannelsProgress>();

            foreach (IPlantNode node in plantNodes)
            {
                IDevice device = _wizardState.TopologyService.GetDevice(node);

                if (device != null)
                {
                    // Each live device is wrapped in a fresh progress record, so every run starts
                    // from zero progress for each device.
                    ILiveDevice liveDevice = VisuHelpClass.CreateLiveDevice(device, node);
                    ret.Add(new LiveDeviceFindChannelsProgress(liveDevice));
                }
            }

            return ret;
        }

        #endregion
    }
}
