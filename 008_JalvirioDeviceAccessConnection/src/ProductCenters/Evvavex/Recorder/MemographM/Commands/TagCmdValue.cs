/*
 * Parses the text reply to TAG on MemographM recorders. The first entry is a return code that must
 * not be positive, the second is the tag string, and any further entry makes the value invalid.
 * Clone copies Tag through the private copy constructor.
 */
using System;
using System.Collections.Generic;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
  internal class TagCmdValue : RecorderCmdValue
  {
    #region Construction

    #region Construct

    public TagCmdValue(String result)
      : base(result)
    {
      Initialize();
    }
    #endregion

    #region ConstructPrivate

    private TagCmdValue(TagCmdValue orig)
      : base(orig)
    {
      Tag = orig.Tag;
    }
    #endregion

    #region Initialize

    private void Initialize()
    {
      List<String> values = base.Value<List<String>>(typeof(TagCmdDataKeys));
      for (int i = 0; i < values.Count; i++)
      {
        switch (i)
        {
          case 0:
            // A code of 0 or below passes, and 1 or above logs an error and clears IsValid. A
            // non-integer code makes Int32.Parse throw out of the constructor.
            if (Int32.Parse(values[i]) > 0)
            {
              Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
              base.IsValid = false;
            }
            break;
          case 1:
            Tag = values[i];
            break;
          default:
            Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
            base.IsValid = false;
            break;
        }
      }
    }
    #endregion

    #region Properties

    public String Tag
    {
      get;
      private set;
    }
    #endregion

    #region Clone

    public override object Clone()
    {
      return new TagCmdValue(this);
    }
    #endregion

    #endregion
  }
}
