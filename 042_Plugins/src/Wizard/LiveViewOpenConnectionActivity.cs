/*
 * Drives one wizard step that connects to the live data server if needed, updates the
 * communication settings of the selected devices, subscribes to their live channels and reports
 * success once every selected device has delivered data or a connected data state. Begin attaches
 * three live-client handlers and then calls BeginConnect. The device step then runs either at
 * once, when the client is already connected, or from the server-connection handler.
 * _isConnectToDevicesPending makes it run at most once per Begin, and _liveDevicesNotOpenedYet
 * tracks which devices are still awaited. A missing device, a server or device error, an exception
 * or Cancel ends the step as an interrupt, and all callbacks are posted to the captured
 * synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.PrintService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;
using IDevice = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  public class LiveViewOpenConnectionActivity : IActivity, IDisposable
  {
    #region private fields
    private readonly ILiveDataClient _liveDataClient;
    private readonly IOptionService _optionService;
    private readonly IDatabaseService _databaseService;
    private readonly ITopologyService _topologyService;
    /// <summary>
    /// Captured when the field initializer runs, so it is the context of the thread that constructs
    /// the activity; every progress and result callback is posted here.
    /// </summary>
    private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;
    /// <summary>
    /// Ids of the selected devices that have not yet reported data or a connected data state;
    /// completion fires when it becomes empty.
    /// </summary>
    private readonly List<long> _liveDevicesNotOpenedYet = new List<long>();
    /// <summary>
    /// Set by Begin and cleared by the first device step, so repeated server success or data-sync
    /// events do not resubscribe the channels.
    /// </summary>
    private bool _isConnectToDevicesPending;
    private ILiveViewTemplate _liveViewTemplate;
    private readonly VisuWizardState _visuWizardState;
    /// <summary>
    /// Keeps Completed from firing success more than once after the list empties.
    /// </summary>
    private bool _isCompleted;
    #endregion

    #region constructor
    public LiveViewOpenConnectionActivity(VisuWizardState visuWizardState)
    {
      _visuWizardState = visuWizardState;
      _liveDataClient = visuWizardState.LiveDataClient;
      _optionService = visuWizardState.OptionService;
      _databaseService = visuWizardState.DatabaseService;
      _topologyService = visuWizardState.TopologyService;
    }
    #endregion

    /// <summary>
    /// Throws InvalidCastException if the wizard state's template is not an ILiveViewTemplate.
    /// </summary>
    public void Begin()
    {
      _isConnectToDevicesPending = true;
      _isCompleted = false;
      _liveViewTemplate = (ILiveViewTemplate)_visuWizardState.VisualizationTemplate;
      // Handlers are attached before connecting so that no server event raised by BeginConnect is
      // missed.
      _liveDataClient.OnLiveServerConnectionChangedEvent += LiveDataClientOnOnLiveServerConnectionChangedEvent;
      _liveDataClient.OnLiveDeviceConnectionChangedEvent += OnLiveDeviceConnectionChangedEvent;
      _liveDataClient.OnLiveDeviceDataUpdateEvent += OnLiveDeviceDataUpdateEvent;

      BeginConnect();
    }

    public void Cancel()
    {
      // Starts unsubscribing from the channels, then ends the step as an interrupt with the
      // canceled text.
      _visuWizardState.BeginUnSubscribeFromLiveChannels();
      ReportInterrupt(Jalvirio.Fdm.Common.Resources.Visualization.Resources.LiveViewFindChannelsCanceled);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Removing a handler that is not attached does nothing, so Dispose still works after a
        // report has already detached them.
        _liveDataClient.OnLiveServerConnectionChangedEvent -= LiveDataClientOnOnLiveServerConnectionChangedEvent;
        _liveDataClient.OnLiveDeviceConnectionChangedEvent -= OnLiveDeviceConnectionChangedEvent;
        _liveDataClient.OnLiveDeviceDataUpdateEvent -= OnLiveDeviceDataUpdateEvent;
      }
    }

    #region private methods

    private void BeginConnect()
    {
      try
      {
        // Progress runs 0 for the server connection, 50 for the devices and 100 when interrupted.
        if (!_liveDataClient.IsConnected)
        {
          ReportProgress(new ActivityProgressInfo(
            0, Jalvirio.Fdm.Common.Resources.Visualization.Resources.OpenConnectionToLiveDataServer, String.Empty));

          IAutomaticDataServerSettings dataServerSettings =
            VisuHelpClass.GetDataServerSettings(_optionService, _databaseService);
          if (dataServerSettings != null)
          {
            // A port outside the 16-bit unsigned range makes Convert.ToUInt16 throw, and the catch
            // below turns that into an interrupt carrying the exception message.
            _liveDataClient.BeginConnect(dataServerSettings.HostName, Convert.ToUInt16(dataServerSettings.Port));
          }
          else
          {
            ReportInterrupt(Jalvirio.Fdm.Common.Resources.Visualization.Resources.StrNoDataServerSettingAvailable);
          }
        }

        // If the client is already connected here, the devices are handled at once; otherwise the
        // server-connection handler starts them on success or data-sync.
        if (_isConnectToDevicesPending && _liveDataClient.IsConnected)
        {
          BeginConnectToDevices();
        }
      }
      catch (Exception exception)
      {
        ReportInterrupt(exception.Message);
      }
    }

    private void BeginConnectToDevices()
    {
      _isConnectToDevicesPending = false;

      // make sure that all selected devices are actually connected
      bool dataRetrieved = UpdateCommunicationSettingsInSelectedChannels();
      // UpdateCommunicationSettingsInSelectedChannels has already reported the interrupt, so this
      // only stops.
      if(!dataRetrieved)
        return;
      
      ReportProgress(new ActivityProgressInfo(50, Jalvirio.Fdm.Common.Resources.Visualization.Resources.OpenConnectionToLiveDevices, String.Empty));
      OpenConnectionToDevices();
    }

    // return if it was successful
    private bool UpdateCommunicationSettingsInSelectedChannels()
    {
      try
      {
        foreach (long id in _liveViewTemplate.SelectedLiveDevices)
        {
          DatabaseResult<IDevice> dbResult = _databaseService.StructuralDatabaseLayer.GetDevice(id);
          if (dbResult.Result == null)
          {
            ReportInterrupt(Jalvirio.Fdm.Common.Resources.Visualization.Resources.OpenLiveViewDeviceUnknown);
            return false;
          }

          IPlantNode deviceNode = _topologyService.GetDeviceNode(dbResult.Result);
          ILiveDevice ld = VisuHelpClass.CreateLiveDevice(dbResult.Result, deviceNode);
          bool changed = false;

          // update the selected live channels
          foreach (ILiveChannelSelection selectedChannel in _liveViewTemplate.SelectedLiveChannels)
          {
            if (selectedChannel.LiveChannel.Device.DatabaseId == ld.DatabaseId && selectedChannel.LiveChannel.Device.Communication.CompareTo(ld.Communication) != 0)
            {
              ((LiveDevice)selectedChannel.LiveChannel.Device).Communication = ld.Communication;
              changed = true;
            }
          }

          if (changed)
          {
            _liveDataClient.ChangeCommunication(id, ld.Communication);
          }
        }
      }
      catch (DatabaseException)
      {
        ReportInterrupt(Jalvirio.Fdm.Common.Resources.Visualization.Resources.OpenLiveViewDeviceUnknown);
        return false;
      }
      // if we make it here, everything was successful
      return true;
    }

    private void OpenConnectionToDevices()
    {
      _liveDevicesNotOpenedYet.Clear();
      // Refills the awaited set from the selected devices before subscribing, so that events from
      // the subscription can be checked off against it.
      _liveDevicesNotOpenedYet.AddRange(_liveViewTemplate.SelectedLiveDevices);
      _visuWizardState.BeginSubscribeToLiveChannels();
    }

    private void LiveDataClientOnOnLiveServerConnectionChangedEvent(object sender, LiveConnectEventArgs args)
    {
      // We have to set the current culture of the working thread to the current culture of the business layer.
      Thread.CurrentThread.CurrentUICulture = _visuWizardState.OptionService.Culture;

      // Success and data-sync both count as connected; any other key is translated into a server
      // error text and ends the step.
      switch (args.Data.InfoKey)
      {
        case ConnectInfoKeys.ServerOpenConnectionSucceeded:
        case ConnectInfoKeys.ServerDataSync:
          if (_isConnectToDevicesPending)
          {
            BeginConnectToDevices();
          }
          break;
        default:
          string serverErrorText = VisualizationTranslationHelper.GetServerErrorText(args.Data.InfoKey);
          ReportInterrupt(serverErrorText);
          break;
      }
    }

    private void OnLiveDeviceDataUpdateEvent(object sender, LiveDataEventArgs args)
    {
      // Each device id in the update batch counts as opened.
      foreach (var data in args.Data.Next)
      {
        CheckIsCompleted(data.DeviceId);
      }
    }

    private void OnLiveDeviceConnectionChangedEvent(object sender, LiveDeviceConnectionEventArgs args)
    {
      // We have to set the current culture of the working thread to the current culture of the business layer.
      Thread.CurrentThread.CurrentUICulture = _visuWizardState.OptionService.Culture;

      switch (args.Data.InfoKey)
      {
        // Open and close successes are ignored; only a data state with IsConnected true marks a
        // device as opened.
        case ConnectInfoKeys.DeviceOpenConnectionSucceeded:
        case ConnectInfoKeys.DeviceCloseConnectionSucceeded:
          return;
        case ConnectInfoKeys.DeviceDataStateSuccess:
          if (args.Data.IsConnected)
          {
            CheckIsCompleted(args.Data.DeviceId);
          }
          return;
      }

      // Only CommunicationError to handle!

      var deviceErrorText = string.Empty;

      // search for the device 
      ILiveDevice foundDevice = null;
      foreach (var selectedChannel in _liveViewTemplate.SelectedLiveChannels)
      {
        if (selectedChannel.LiveChannel.Device.DatabaseId == args.Data.DeviceId)
        {
          foundDevice = selectedChannel.LiveChannel.Device;
          break;
        }
      }

      // If no selected channel matches the id, the prefix stays empty and only the translated
      // error text is reported.
      if (foundDevice != null) // Should always be filled ...
      {
        // The prefix has the form "<name> (<serial label> <serial>): ", or "<serial label>
        // <serial>: " when the topology gives no name.
        if (string.IsNullOrEmpty(_topologyService.GetDeviceName(foundDevice)))
        {
          // No device name, use the serial number
          deviceErrorText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}: ",
            Jalvirio.Fdm.Common.Resources.PrintService.Resources.Str_SerialNumber, foundDevice.SerialNumber);
        }
        else
        {
          deviceErrorText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1} {2}): ",
            _topologyService.GetDeviceName(foundDevice), Jalvirio.Fdm.Common.Resources.PrintService.Resources.Str_SerialNumber, foundDevice.SerialNumber);
        }
      }

      ReportInterrupt(deviceErrorText +
        VisualizationTranslationHelper.GetDeviceErrorText(args.Data.InfoKey));
    }

    /// <summary>
    /// For example, with selected devices {7, 9}, an update for 7 leaves {9}, and a connected data
    /// state for 9 empties the list and reports success. Later events return at the first check,
    /// and removing an id that is not in the list changes nothing.
    /// </summary>
    private void CheckIsCompleted(long newDeviceId)
    {
      if (_isCompleted)
        return;

      _liveDevicesNotOpenedYet.Remove(newDeviceId);

      if (_liveDevicesNotOpenedYet.Count == 0)
      {
        _isCompleted = true;
        ReportCompleted();
      }
    }

    private void ReportCompleted()
    {
      // The local copy keeps the null check and the call on the same delegate even if subscribers
      // change in between.
      var tempHandler = Completed;
      if (tempHandler != null)
      {
        // The handlers are detached only when Completed has a subscriber, and then no further
        // client events reach this activity.
        _liveDataClient.OnLiveServerConnectionChangedEvent -= LiveDataClientOnOnLiveServerConnectionChangedEvent;
        _liveDataClient.OnLiveDeviceConnectionChangedEvent -= OnLiveDeviceConnectionChangedEvent;
        _liveDataClient.OnLiveDeviceDataUpdateEvent -= OnLiveDeviceDataUpdateEvent;

        // AllowWizardRestart is set only on success; the interrupt result leaves it at its
        // default.
        var info = new ActivityResultInfo(string.Empty, ActivityResultState.Success) {AllowWizardRestart = true};
        PostViaSyncContext(delegate { tempHandler(info); });
      }
    }

    private void ReportInterrupt(string resultDescription)
    {
      // Before the result is posted, progress is sent as 100 with empty texts.
      ReportProgress(new ActivityProgressInfo(100, String.Empty, String.Empty));

      var tempHandler = Completed;
      if (tempHandler != null)
      {
        _liveDataClient.OnLiveServerConnectionChangedEvent -= LiveDataClientOnOnLiveServerConnectionChangedEvent;
        _liveDataClient.OnLiveDeviceConnectionChangedEvent -= OnLiveDeviceConnectionChangedEvent;
        _liveDataClient.OnLiveDeviceDataUpdateEvent -= OnLiveDeviceDataUpdateEvent;

        var info = new ActivityResultInfo(resultDescription, ActivityResultState.Interrupt);
        PostViaSyncContext(delegate { tempHandler(info); });
      }
    }

    private void ReportProgress(ActivityProgressInfo progressInfo)
    {
      var tempHandler = ProgressChanged;
      if (tempHandler != null)
      {
        PostViaSyncContext(delegate { tempHandler(progressInfo); });
      }
    }

    private void PostViaSyncContext(SendOrPostCallback action)
    {
      try
      {
        // Post queues the callback and returns without waiting, so handlers run later on the
        // context's thread.
        _syncContext.Post(action, null);
      }
      catch (InvalidOperationException)
      {
        // InvalidOperationException could occur if user clicks Work and closes the Dialog in the same time.
      }
    }
    #endregion

    #region events
    public event Action<ActivityProgressInfo> ProgressChanged;
    public event Action<ActivityResultInfo> Completed;
    public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert;
    #endregion
  }
}
