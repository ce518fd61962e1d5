/*
 * Parses the recorder's reply to an acknowledgement into a return code, a block number and a data
 * block. The read-out key passed in by the command picks whether the reply is split with the DA or
 * the DK field layout. The base class holds the raw bytes in Result and splits them through Value,
 * and Initialize then walks the resulting list by index. Clone copies the fields and gives the
 * copy its own Data array.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Jalvirio.Shared.Logging;
  using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

  /// <summary>
  /// Defines the <see cref="AckCmdValue" />
  /// </summary>
  internal class AckCmdValue : RecorderBinaryCmdValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AckCmdValue"/> class.
    /// </summary>
    /// <param name="bytes">The bytes<see cref="byte[]"/></param>
    public AckCmdValue(byte[] bytes, ReadOutCmdKeys readOutKey) : base(bytes)
    {
      // Runs after the base constructor, so Result already holds the reply bytes.
      Initialize(readOutKey);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AckCmdValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="AckCmdValue"/></param>
    private AckCmdValue(AckCmdValue orig) : base(orig)
    {
      Number = orig.Number;
      // The array is cloned so that the copy and the original never share one Data buffer.
      Data = orig.Data == null ? null : (byte[])orig.Data.Clone();
      ExistMore = orig.ExistMore;
    }
    #endregion
    #region Implementation

    /// <summary>
    /// The Initialize
    /// </summary>
    private void Initialize(ReadOutCmdKeys readOutKey)
    {
      try
      {
        // A null or empty reply marks the value invalid, sets Number to -1 and still reports
        // ExistMore as true.
        if ((Result == null) || (Result.Length <= 0))
        {
          ExistMore = true;
          IsValid = false;
          Number = -1;

          return;
        }

        // The DA key selects the DaCmdDataKey layout, and every other key falls back to the
        // DkCmdDataKey layout.
        List<byte[]> values = readOutKey == ReadOutCmdKeys.DA ? Value<List<byte[]>>(typeof(DaCmdDataKey)) : Value<List<byte[]>>(typeof(DkCmdDataKey));
        for (int i = 0; i < values.Count; i++)
        {
          // An empty entry is logged and skipped, so its property keeps its earlier value; for
          // example, Number stays 0.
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
                // "F" leaves ExistMore false and "D" sets it, while any other code clears IsValid
                // but still lets the later entries be parsed.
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
                int number;
                // Text that does not parse as an int leaves Number unchanged; the continue has the
                // same effect as break here.
                if (!int.TryParse(Encoding.Default.GetString(values[i]), out number))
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
              // Data refers to the list entry itself and is not copied.
              Data = values[i];
              if (Data == null)
              {
                IsValid = false;
              }
              break;
            // Any entry after the third makes the whole value invalid.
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
        // Any exception during parsing is logged and clears IsValid, and fields set before it keep
        // their values.
        Logger.Error($"DaCmdValue.Initialize General Error. {e}");
        IsValid = false;
      }
    }   
    #endregion
    #region Properties

    /// <summary>
    /// -1 when the reply was empty, otherwise the parsed block number or 0 if none was parsed.
    /// </summary>
    public int Number
    {
      get; set;
    }

    public byte[] Data
    {
      get; set;
    }

    public bool ExistMore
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
      return new AckCmdValue(this);
    }
    #endregion
  }
}
