using System;
using System.Collections.Generic;
using System.IO.Ports;
using Jalvirio.Shared.Logging;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  /// <summary>
  /// Defines the <see cref="DiCmdValue" />
  /// </summary>
  internal class DiCmdValue : RecorderCmdValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DiCmdValue"/> class.
    /// </summary>
    /// <param name="result">The result<see cref="string"/></param>
    public DiCmdValue(string result) : base(result)
    {
      Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DiCmdValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="DiCmdValue"/></param>
    private DiCmdValue(DiCmdValue orig) : base(orig)
    {
      this.ExistValues = orig.ExistValues;
    }
    #endregion
    #region Implementation

    /// <summary>
    /// The Initialize
    /// </summary>
    private void Initialize()
    {
      List<string> values = Value<List<string>>(typeof(DiCmdDataKey));
      for (int i = 0; i < values.Count; i++)
      {
        int result;
        switch (i)
        {
          case 0:
            if (Int32.TryParse(values[i][0].ToString(), out result))
            {
              //free
              if (result != 0)
              {
                switch (result)
                {
                  case 1:
                    ExistValues = true;
                    break;
                  case 0:
                    ExistValues = false;
                    break;
                  default:
                    Logger.Error($"DiCmdValue Unknown DiCmdDataKey Cmd.");
                    IsValid = false;
                    break;
                }
              }
            }
            break;
          default:
            break;
        }
      }
    }
    #endregion
    #region Properties

    /// <summary>
    /// Gets a value indicating whether ExistValues
    /// </summary>
    public bool ExistValues
    {
      get; private set;
    } = false;
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new DiCmdValue(this);
    }
    #endregion
  }
}
