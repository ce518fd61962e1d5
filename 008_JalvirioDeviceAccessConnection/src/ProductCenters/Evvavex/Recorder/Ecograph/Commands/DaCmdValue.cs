namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Jalvirio.Shared.Logging;
  using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

  /// <summary>
  /// Defines the <see cref="DaCmdValue" />
  /// </summary>
  internal class DaCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DaCmdValue"/> class.
    /// </summary>
    /// <param name="result">The result<see cref="byte[]"/></param>
    public DaCmdValue(byte[] result) : base(result)
    {
      Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DaCmdValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="DaCmdValue"/></param>
    private DaCmdValue(DaCmdValue orig) : base(orig)
    {
      this.Number = orig.Number;
      this.Data = orig.Data;
      this.ExistMore = orig.ExistMore;
      this.PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
    }
    #endregion
    #region Implementation

    /// <summary>
    /// The Initialize
    /// </summary>
    private void Initialize()
    {
      try
      {
        PCIdAlreadyInUse = false;
        List<byte[]> values = Value<List<byte[]>>(typeof(DaCmdDataKey));
        for (int i = 0; i < values.Count; i++)
        {
          if ((values[i] == null) || (values[i].Length <= 0))
          {
            Logger.Error($"DaCmdValue.Initialize entry (i={i}) empty or null.");
            continue;
          }

          switch (i)
          {
            case 0: // DaCmdDataKey.ReturnCode
              {
                ExistMore = false;
                string returnCode = Encoding.Default.GetString(values[i]);
                switch (returnCode)
                {
                  case "F":
                    break;
                  case "D":
                    ExistMore = true;
                    break;
                  default:
                    Logger.Error($"DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                    IsValid = false;
                    break;
                }
              }
              break;
            case 1: // DaCmdDataKey.Number
              {
                UInt16 number;
                if (!UInt16.TryParse(Encoding.Default.GetString(values[i]), out number))
                {
                  continue;
                }
                else
                {
                  Number = number;
                }
              }
              break;
            case 2: // DaCmdDataKey.Data
              Data = values[i];
              if (Data == null)
              {
                IsValid = false;
              }
              break;
            default:
              {
                Logger.Error($"DaCmdValue.Initialize Unknown Value.");
                IsValid = false;
              }
              break;
          }
        }
      }
      catch (Exception e)
      {
        Logger.Error($"DaCmdValue.Initialize General Error. {e}");
        IsValid = false;
      }
    }   
    #endregion
    #region Properties

    /// <summary>
    /// Gets or sets the Number
    /// </summary>
    public UInt16 Number
    {
      get; set;
    }

    /// <summary>
    /// Gets or sets the Data
    /// </summary>
    public byte[] Data
    {
      get; set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether ExistMore
    /// </summary>
    public bool ExistMore
    {
      get; set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether PCIdAlreadyInUse
    /// </summary>
    public bool PCIdAlreadyInUse
    {
      get; set;
    }
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new DaCmdValue(this);
    }
    #endregion
  }
}
