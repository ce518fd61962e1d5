using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Service;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic {

  /// <summary>
  /// Controller class for managing the service state processing.
  /// </summary>
  public class AutomaticServiceStateController : IDisposable {

    /// <summary>
    /// Delegate for processing state changes
    /// </summary>
    /// <param name="args">Current state</param>
    public delegate void OnStateChangedDelegate( StateChangeArgs args );

    /// <summary>
    /// occurs on service state changes.
    /// </summary>
    public event OnStateChangedDelegate OnStateChanged;

    private readonly EventLogger logger = EventLogger.Instance;
    private readonly System.Timers.Timer serviceStateCheckProcess = new System.Timers.Timer( 10000 );

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="dbService">Database service</param>
    public AutomaticServiceStateController(IDatabaseService dbService) {
      Key = Guid.NewGuid();
      DatabaseService = dbService;
      CurrentState = StateChangeArgs.ServiceStates.None;
    }

    /// <summary>
    /// Destructor.
    /// </summary>
    ~AutomaticServiceStateController() {
      Stop();
    }
      
    /// <summary>
    /// Database service refererence
    /// </summary>
    private IDatabaseService DatabaseService { get; set; }

    /// <summary>
    /// Fires a statechanged event
    /// </summary>
    /// <param name="stateChange">The state change</param>
    private void FireServiceStateChanged( StateChangeArgs stateChange ) {
      OnStateChangedDelegate handler = OnStateChanged;
      if (handler != null && stateChange != null) {
        foreach (OnStateChangedDelegate target in handler.GetInvocationList()) {
          target.BeginInvoke(stateChange, null, null);
        }
      }
    }

    /// <summary>
    /// Reads the automatic host state from the server.
    /// </summary>
    /// <returns>AutomaticHostState reference. Null is non available.</returns>
    private IAutomaticHostState GetAutomaticHostState() {
      try {
        if (!DatabaseService.IsDatabaseLayerAvailable) {
          DatabaseService.LoadConnectionSettings();
          if (!DatabaseService.IsDatabaseLayerAvailable) {
            logger.Error("AutomaticServiceStateController.DbStateProcessElapsed Database !IsDatabaseLayerAvailable.");
            return null;
          }
        }
        // If the database is not connected then skip this delegate.
        if (DatabaseService.TestDatabaseConnection((short)1) != CheckConnectionSettingsErrorCode.ValidConnection) {
          return null;
        }

        IAutomaticDatabaseLayer automaticLayer = DatabaseService.AutomaticDatabaseLayer;
        if (automaticLayer == null) {
          logger.Error("AutomaticServiceStateController.DbStateProcessElapsed automaticLayer == null.");
          return null;
        }

        IAutomaticHostState hostState = automaticLayer.GetAutomaticHostState(Environment.MachineName);
        if (hostState == null) {
          logger.Error("AutomaticServiceStateController.DbStateProcessElapsed hostState == null.");
          return null;
        }
        return hostState;
      } catch (Exception) {
      }
      return null;
    }

    /// <summary>
    /// The service state
    /// </summary>
    /// <returns></returns>
    private ServiceStatus GetAutomaticServiceState() {
      return  WindowsServiceController.Instance.GetStatus(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName);
    }

    /// <summary>
    /// Checks if the state has changed.
    /// </summary>
    /// <param name="newState">The new state</param>
    /// <returns>True if changed otherwise false</returns>
    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    private bool HasServiceStateChanged(StateChangeArgs.ServiceStates newState) {
      if (CurrentState != newState) {
        CurrentState = newState;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Starts the state polling. If already running
    /// then no action has taken place.
    /// </summary>
    public void Start() {
      if (IsRunning) {
        return;
      }
  
      serviceStateCheckProcess.Elapsed += new System.Timers.ElapsedEventHandler(OnServiceStateCheck);
      serviceStateCheckProcess.AutoReset = true;
      serviceStateCheckProcess.Enabled = true;
      serviceStateCheckProcess.Start();
      IsRunning = true;
    }

    /// <summary>
    /// Stop the state polling
    /// </summary>
    public void Stop() {
      if (!IsRunning) {
        return;
      }
      serviceStateCheckProcess.Stop();
      serviceStateCheckProcess.Elapsed -= new System.Timers.ElapsedEventHandler(OnServiceStateCheck);
      IsRunning = false;
    }

    /// <summary>
    /// Is the state polling running
    /// </summary>
    public bool IsRunning { get; private set; }

    /// <summary>
    /// Unique Key
    /// </summary>
    public Guid Key { get; private set; }

    [DefaultValue(StateChangeArgs.ServiceStates.Uninstalled)]
    public StateChangeArgs.ServiceStates CurrentState { get; private set; }

    /// <summary>
    /// Called on state changes
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    private void OnServiceStateCheck( object sender, ElapsedEventArgs e ) {
      IAutomaticHostState hostState = GetAutomaticHostState();
      if (hostState == null) {
        if (!HasServiceStateChanged( StateChangeArgs.ServiceStates.Unknown )) {
          return;
        }
        FireServiceStateChanged( new StateChangeArgs( StateChangeArgs.ServiceStates.Unknown ) );
        return;
      }

      if (!hostState.IsServiceActiv) {
        if (!HasServiceStateChanged( StateChangeArgs.ServiceStates.Inactiv )) {
          return;
        }
        FireServiceStateChanged( new StateChangeArgs( StateChangeArgs.ServiceStates.Inactiv ) );
        return;
      }

      ServiceStatus status = GetAutomaticServiceState();
      StateChangeArgs sca;

      switch (status) {
        case ServiceStatus.Stopped:
          sca = new StateChangeArgs( StateChangeArgs.ServiceStates.Stopped );
          break;
        case ServiceStatus.Paused:
          sca = new StateChangeArgs( StateChangeArgs.ServiceStates.Paused );
          break;
        case ServiceStatus.Running:
          sca = new StateChangeArgs( StateChangeArgs.ServiceStates.Running );
          break;
        case ServiceStatus.Starting:
        case ServiceStatus.Stopping:
        case ServiceStatus.Continuing:
        case ServiceStatus.Pausing:
          sca = new StateChangeArgs( StateChangeArgs.ServiceStates.Pending );
          break;
        case ServiceStatus.NotInstalled:
          sca = new StateChangeArgs( StateChangeArgs.ServiceStates.Uninstalled );
          break;
        case ServiceStatus.Unknown:
        default:
          sca = new StateChangeArgs( StateChangeArgs.ServiceStates.Unknown );
          break;
      }

      if (!HasServiceStateChanged( sca.State )) {
        return;
      }
      FireServiceStateChanged( sca );
    }

    #region IDisposable Members
    
    public void Dispose() {
      Stop();
    }
    #endregion
  }

  /// <summary>
  /// StateChangeArgs class for processing service state changes.
  /// </summary>
  public class StateChangeArgs : EventArgs {
    /// <summary>
    /// The Enum
    /// </summary>
    public enum ServiceStates { 
      None, 
      Unknown,
      Uninstalled, 
      Pending, 
      Paused, 
      Stopped, 
      Running,
      Inactiv
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="state"></param>
    public StateChangeArgs( ServiceStates state ) {
      State = state;
    }
    /// <summary>
    /// The service State
    /// </summary>
    public ServiceStates State { get; private set; }
  }
}
