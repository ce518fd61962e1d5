/*
 * Holds the raw bytes of a parameter response and a validity flag for the value classes built on
 * top of it. Each of those classes parses Result in its own constructor and copies its parsed
 * fields in a private copy constructor.
 */
using Jalvirio.Shared.Logging;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  public class ParamValueBase : ICloneable
  {
    #region Logging members

    private EventLogger logger;

    #endregion Logging members

    #region Construction

    public ParamValueBase(byte[] result)
    {
      Result = result;
    }

    protected ParamValueBase(ParamValueBase orig)
    {
      // Copies the array reference, not its contents, so a clone shares its bytes with the
      // original.
      Result = orig.Result;
      IsValid = orig.IsValid;
    }

    #endregion Construction

    #region Protected Methods

    /// <summary>
    /// The argument is not used. The bytes are decoded as UTF-8 only when T is string; any other T
    /// gives default(T), and so does a null Result.
    /// </summary>
    protected virtual T Value<T>(Type entryType)
    {
      if (Result != null && typeof(T) == typeof(String))
      {
        return (T)(Object)System.Text.Encoding.UTF8.GetString(Result);
      }

      return default(T);
    }

    /// <summary>
    /// Behaves like the overload above and also ignores its argument.
    /// </summary>
    protected virtual T Value<T>(char splitter)
    {
      if (Result != null && typeof(T) == typeof(String))
      {
        return (T)(Object)System.Text.Encoding.UTF8.GetString(Result);
      }

      return default(T);
    }

    #endregion Protected Methods

    #region Protected Properties

    protected byte[] Result
    {
      get;
      set;
    }

    protected EventLogger Logger
    {
      get
      {
        // Fetched lazily on first use and then cached for this instance.
        if (logger == null)
        {
          logger = EventLogger.Instance;
        }
        return logger;
      }
    }

    #endregion Protected Properties

    #region Public Methods

    public virtual Object Clone()
    {
      return new ParamValueBase(this);
    }

    public override string ToString()
    {
      return string.Format("Result: {0}", Result);
    }

    #endregion Public Methods

    #region Public Properties

    /// <summary>
    /// False until a subclass sets it, so a value built from null bytes stays invalid.
    /// </summary>
    public bool IsValid
    {
      get;
      protected set;
    }

    #endregion Public Properties
  }
}
