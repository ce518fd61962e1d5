/*
 * Shared base for device parameters: each subclass supplies a CDI address through Info and may
 * name a result type, and the base turns Read and Write into calls on the communication object.
 * The constructor binds two private events to DoReadParameter and DoWriteParameter. Read and Write
 * fire those events, and Dispose unbinds them, after which both throw. Device communication
 * failures reach the caller, while other errors are logged and reported as a null result or false,
 * with IsValid recording the outcome.
 */
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.Shared.Logging;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  internal abstract class ParamBase : IDisposable
  {
    #region Private Properties

    /// <summary>
    /// Stored as the interface but only ever assigned from a CDICommunicationBase in the
    /// constructor, which is why the read and write paths can cast it back.
    /// </summary>
    protected readonly IDeviceCommunication communication;
    private readonly Guid id = Guid.NewGuid();

    #endregion Private Properties

    #region Private Delegates

    protected delegate ParamValueBase ExecuteReadDelegate();
    protected delegate bool ExecuteWriteDelegate(byte[] sendData);

    #endregion Private Delegates

    #region Private Events

    private event ExecuteReadDelegate OnExecuteReadEvent;
    private event ExecuteWriteDelegate OnExecuteWriteEvent;

    #endregion Private Events

    #region Construction

    /// <summary>
    /// 
    /// </summary>
    /// <param name="comm"></param>
    protected ParamBase(CDICommunicationBase comm)
    {
      if (comm == null)
      {
        // The exception goes through Logger.Fatal and the result is thrown, so a null comm stops
        // construction before any event is bound.
        throw Logger.Fatal(new ApplicationException("ParamBase cannot be initialized with comm == null!"));
      }

      communication = comm;
      // The events are bound to virtual methods, so a subclass override runs when Read or Write
      // fires them.
      OnExecuteReadEvent += DoReadParameter;
      OnExecuteWriteEvent += DoWriteParameter;
    }

    ~ParamBase()
    {
      Dispose(false);
    }

    #endregion Construction

    #region Protected Methods

    /// <summary>
    /// to override in derived classes
    /// </summary>
    /// <returns></returns>
    protected virtual ParamValueBase DoReadParameter()
    {
      try
      {
        byte[] result = ((CDICommunicationBase)communication).Read(Info);
        IsValid = true;
        // The raw bytes go to the result type's constructor, and with no ResultType a plain
        // ParamValueBase is built. IsValid is already true here, so a constructor failure is
        // caught below and sets it back to false.
        return Activator.CreateInstance(ResultType ?? typeof(ParamValueBase), result) as ParamValueBase;
      }
      catch (DeviceCommunicationException)
      {
        // Rethrown so connection failures reach the caller rather than being logged as a bad
        // value.
        throw;
      }
      catch (Exception ex)
      {
        IsValid = false;
        Logger.Error("ParamBase.DoReadParameter error. ", ex.Message);
      }

      return null;
    }

    /// <summary>
    /// to override in derived classes
    /// </summary>
    /// <returns></returns>
    protected virtual Boolean DoWriteParameter(byte[] sendData)
    {
      try
      {
        if (sendData == null)
        {
          // Null data is rejected without touching the device or IsValid.
          return false;
        }

        ((CDICommunicationBase)communication).Write(Info, sendData);
        return IsValid = true;
      }
      catch (DeviceCommunicationException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Logger.Error("ParamBase.DoWriteParameter error. ", ex.Message);
      }

      return IsValid = false;
    }

    #endregion Protected Methods

    #region Protected Properties

    /// <summary>
    /// to override in derived classes if different
    /// </summary>
    protected virtual Type ResultType
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// to override in derived classes if different
    /// </summary>
    protected virtual byte[] SendData
    {
      get;
      set;
    }

    protected EventLogger Logger
    {
      get
      {
        return logger ?? (logger = EventLogger.Instance);
      }
    }

    #endregion Protected Properties

    #region Public Properties
    private bool isDisposed;
    private EventLogger logger;

    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// to override in derived classes if different
    /// </summary>
    public virtual Guid Id
    {
      get
      {
        return id;
      }
    }

    public virtual bool IsValid
    {
      get;
      private set;
    }

    protected abstract CDIParameterInfo Info { get; }

    #endregion Public Properties

    #region Public Methods

    public void Dispose()
    {
      Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (isDisposed)
      {
        return;
      }
      // Set before unbinding, so a second Dispose, whether from code or the finalizer, returns at
      // once.
      isDisposed = true;

      OnExecuteReadEvent -= DoReadParameter;
      OnExecuteWriteEvent -= DoWriteParameter;
    }

    /// <summary>
    /// to override in derived classes if different or above the base DoReadParameter
    /// </summary>
    public virtual ParamValueBase Read()
    {
      if (OnExecuteReadEvent == null)
      {
        // Only reached after Dispose has removed the handler.
        throw Logger.Fatal(new ArgumentException("Cannot execute the command, because OnExecuteCmd ref is null."));
      }

      return OnExecuteReadEvent();
    }

    /// <summary>
    /// to override in derived classes if different or above the base DoReadParameter
    /// </summary>
    public virtual Boolean Write()
    {
      if (OnExecuteWriteEvent == null)
      {
        throw Logger.Fatal(new ArgumentException("Cannot execute the command, because OnExecuteCmd ref is null."));
      }

      // An unset or empty buffer is refused here, before DoWriteParameter sees it, and IsValid is
      // left unchanged.
      if (SendData == null || SendData.Length <= 0)
      {
        Logger.Error("ParamBase can not write data because the array is null or has a invalid length.");
        return false;
      }

      return OnExecuteWriteEvent(SendData);
    }

    public override string ToString()
    {
      // Info is rebuilt by the subclass getter, so each call formats a fresh address object.
      return string.Format("Communication: {0}, Id: {1}, Info: {2}, Name: {3}", communication, id, Info.ToString(), Name);
    }

    #endregion Public Methods
  }
}
