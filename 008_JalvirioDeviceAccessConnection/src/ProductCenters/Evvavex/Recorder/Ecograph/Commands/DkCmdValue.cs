using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.Shared.Logging;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  /// <summary>
  /// Defines the <see cref="DkCmdValue" />
  /// </summary>
  internal class DkCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DkCmdValue"/> class.
    /// </summary>
    /// <param name="result">The result<see cref="byte[]"/></param>
    public DkCmdValue(byte[] result) : base(result)
    {
      Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DkCmdValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="DkCmdValue"/></param>
    private DkCmdValue(DkCmdValue orig) : base(orig)
    {
      this.Number = orig.Number;
      this.Data = orig.Data;
      this.BlockNotExists = orig.BlockNotExists;
      this.ExistMore = orig.ExistMore;
    }
    #endregion
    #region Implementation

    /// <summary>
    /// The Initialize
    /// </summary>
    private void Initialize()
    {
      PCIdAlreadyInUse = false;
      List<byte[]> values = Value<List<byte[]>>(typeof(DkCmdDataKey));
      for (int i = 0; i < values.Count; i++)
      {
        switch (i)
        {
          case 0: // DkCmdDataKey.ReturnCode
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
                  Logger.Error($"DkCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                  IsValid = false;
                  break;
              }
            }
            break;
          case 1: // DkCmdDataKey.Number
            {
              UInt16 number;
              if (UInt16.TryParse(Encoding.Default.GetString(values[i]), out number))
              {
                Number = number;
              }
            }
            break;
          case 2: // DkCmdDataKey.Data
            Data = values[i];
            if (Data == null)
            {
              IsValid = false;
            }
            break;
          default:
            Logger.Error($"DkCmdValue.Initialize Unknown Value.");
            IsValid = false;
            break;
        }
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

    /// <summary>
    /// Gets or sets a value indicating whether BlockNotExists
    /// </summary>
    public bool BlockNotExists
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
      return new DkCmdValue(this);
    }
    #endregion
  }
}
