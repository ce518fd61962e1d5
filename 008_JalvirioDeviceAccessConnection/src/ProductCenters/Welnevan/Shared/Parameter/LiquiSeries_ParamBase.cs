using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
  /// <summary>
  /// All parameter implementations in this class derived from this base class.
  /// This base class interact with the CommunicationUnit.
  /// It's function is to send read and write command to the communicationcstack and also to check for communicationerrors.
  /// In addtion the base class interacts with the veriables in its child classes.
  /// </summary>
  internal abstract class LiquiSeries_ParamBase
  {
    #region Control Delegates
    /// <summary>
    /// Delegate for the event that reads a value in the child class.
    /// </summary>
    /// <returns>The Instance to the ParamValueBase</returns>
    protected delegate LiquiSeries_ParamValueBase ExecuteReadDelegate();

    /// <summary>
    /// Delegate for the event that writes a value in the child class.
    /// </summary>
    /// <returns>True for sucessfull writing.</returns>
    protected delegate Boolean ExecuteWriteDelegate(Byte[] sendData);
    #endregion

    #region Protected-Read/Write events
    
    /// <summary>
    /// Interface for a event where an action is started inside a child class.
    /// The action is to read a value.
    /// The event accepts the class instance that shall be observed.
    /// </summary>
    /// <returns>The Instance to the ParamValueBase</returns>
    private event ExecuteReadDelegate OnExecuteReadEvent;

    /// <summary>
    /// Interface for a event where an action is started inside a child class.
    /// The action is to write a value.
    /// </summary>
    /// <returns>True for sucessfull writing.</returns>
    private event ExecuteWriteDelegate OnExecuteWriteEvent;
    
    #endregion

    protected readonly IDeviceCommunication communication;

    private readonly Guid id = Guid.NewGuid();
    private EventLogger logger;

    #region Construction

    protected LiquiSeries_ParamBase(CDICommunicationBase comm)
    {
      if (comm == null)
      {
        throw Logger.Fatal(new ApplicationException("ParamBase cannot be initialized with comm == null!"));
      }
      communication = comm;

      //Sets the delegates for reading and writing.
      OnExecuteReadEvent += DoReadParameter;
      OnExecuteWriteEvent += DoWriteParameter;
    }

    #endregion

    #region Events-Driven R/W Methods

    /// <summary>
    /// Event driven method to read a parameter.
    /// The parameter to read is fetched from the class through the abstract property Info.
    /// Communication with teh device uses the CDI_Communication class.
    /// This implementation of the method handles ReadExeptions that are reported from the device.
    /// 
    /// The IsValid Property is set accordingly with the result.
    /// The RetCode are written from the device error code into the property RetCode.
    /// </summary>
    /// <returns>returns the value in subtype of LiquiSeriesValue</returns>
    protected virtual LiquiSeries_ParamValueBase DoReadParameter()
    {
      try
      {
        RetCode = 0;

        // 1. Do the read action
        var result = ((CDICommunicationBase)communication).Read(Info);

        // 2. Write the result into the IsValid property
        IsValid = true;
        return Activator.CreateInstance(ResultType ?? typeof (LiquiSeries_ParamValueBase), new object[] {result}) as
          LiquiSeries_ParamValueBase;
      }
      catch (DeviceCommunicationException commEx)
      {
        IsValid = false;

        if (Enum.GetValues(typeof (CDIWelnevanLoggerErrorCodes)).Cast<int>().Any(item => (item & commEx.DeviceError) > 0))
        {
          RetCode = (UInt32) commEx.DeviceError;
        }
        else
        {
          throw;
        }
      }
      catch (Exception e)
      {
        IsValid = false;
        Logger.Error("LiquiSeries_ParamBase.DoReadParameter error. ", e.Message);
        throw;
      }
      return null;
    }


    /// <summary>
    /// Event driven method to write a parameter.
    /// The parameter to read is fetched from the class through the abstract property Info.
    /// The value to write is passed in from the property SendData.
    /// Communication with teh device uses the CDI_Communication class.
    /// This implementation of the method handles ReadExeptions that are reported from the device.
    /// 
    /// The IsValid Property is set accordingly with the result.
    /// The RetCode are written from the device error code into the property RetCode.
    /// </summary>
    protected virtual Boolean DoWriteParameter(Byte[] sendData)
    {
      try
      {
        if (sendData == null)
        {
          return false;
        }

        
        RetCode = 0;
        ((CDICommunicationBase)communication).Write(Info, sendData);
        return IsValid = true;
      }
      catch (DeviceCommunicationException commEx)
      {
        IsValid = false;
        if (Enum.GetValues(typeof (CDIWelnevanLoggerErrorCodes)).Cast<int>().Any(item => (item & commEx.DeviceError) > 0))
        {
          RetCode = (UInt32)commEx.DeviceError;
        }
        else
        {
          throw commEx;
        }
      }
      catch (Exception e)
      {
        Logger.Error("LiquiSeries_ParamBase.DoWriteParameter error. ", e.Message);
        throw e;
      }

      return IsValid = false;
    }

    #endregion
    
    #region Methods

    /// <summary>
    /// Returns the instance for the logger class.
    /// </summary>
    protected EventLogger Logger
    {
      get
      {
        // Get logger instance
        return logger ?? (logger = EventLogger.Instance);
      }
    }

    /// <summary>
    /// Callback method for the abstract member READ from DeviceParameterBase.
    /// Fires the reading event.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    public virtual LiquiSeries_ParamValueBase Read()
    {
       if (OnExecuteReadEvent == null)
      {
         throw logger.Fatal( new ArgumentException("Cannot execute the command, because OnExecuteCmd ref is null."));
      }
      return OnExecuteReadEvent();
    }

    /// <summary>
    /// Callback method for the abstract member Write from DeviceParameterBase.
    /// Fires the writing event.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    public virtual Boolean Write()
    {
      // Check callback state
      if (OnExecuteWriteEvent == null)
      {
        throw logger.Fatal(new ArgumentException("Cannot execute the command, because OnExecuteCmd ref is null."));
      }
      if (SendData == null || SendData.Length <= 0)
      {
        Logger.Error("LiquiSeries_ParamBase can not write data because the array is null or has a invalid length.");
        return false;
      }

      return OnExecuteWriteEvent(SendData);
    }

    #endregion

    #region Properties

    #region Protected

    /// <summary>
    /// This property sets the instance id to the corrsponding communication parameters to krad. 
    /// The class CDICommunciationInfo needs this information.
    /// This method has to be implemented in the subclass.
    /// </summary>
    protected abstract CDIParameterInfo Info { get; }

    /// <summary>
    /// The Type of the RESULT variable inside a subclass can be set here.
    /// This is used to set the type of the result variable inside the performer.
    /// </summary>
    protected virtual Type ResultType { get { return null; } }

    /// <summary>
    /// The Byte[] with the information for writing has to be accessed to the base class.
    /// Within this property the sendData can also be checked before it is passed to the communication unit.
    /// </summary>
    protected virtual byte[] SendData { get; set; }

    #endregion

    #region Public

    /// <summary>
    /// NAME property of the parameterInterface1
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Represents the device or server-side archive id
    /// </summary>
    public virtual Guid Id
    {
      get { return id; }
    }

    /// <summary>
    /// States if the operation execution was successful.
    /// </summary>
    public virtual bool IsValid { get; private set; }

    /// <summary>
    /// The return code of the operation from communication - if IsValid is false.
    /// Otherwise 0 = no error.
    /// </summary>
    public virtual UInt32 RetCode { get; private set; }
    #endregion

    #endregion
    #region Object Members

    /// <summary>
    /// String information of the parameter
    /// </summary>
    public override string ToString()
    {
      return string.Format("Communication: {0}, Id: {1}, Info: {2}, Name: {3}", communication, id,
                           Info.ToString(), Name);
    }

    #endregion
  }
}
