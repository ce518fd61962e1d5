/*
 * Checks the reply to a MemographM keep-alive command. The public constructor passes the raw
 * result string to RecorderCmdValue and then runs Initialize, which fetches the parsed entries by
 * the keys in KeepAliveCmdDataKeys and marks the value invalid when an entry breaks the expected
 * shape. Clone copies through a private constructor that does not run Initialize again.
 */
using System;
using System.Collections.Generic;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;



namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
  internal class KeepAliveValue : RecorderCmdValue
  {
    #region Construction

    #region Construct

    public KeepAliveValue(String result)
      : base(result)
    {
      // Runs after the base constructor, so the base has already taken in the result string before
      // the entries are checked.
      Initialize();
    }
    #endregion

    #region ConstructPrivate

    private KeepAliveValue(KeepAliveValue orig)
      : base(orig)
    {
    }
    #endregion

    #region Initialize

    private void Initialize()
    {
      // IsValid is only ever set to false here, never to true, so a reply that passes every check
      // keeps whatever validity the base assigned.
      List<String> values = base.Value<List<String>>(typeof(KeepAliveCmdDataKeys));
      for (int i = 0; i < values.Count; i++)
      {
        switch (i)
        {
          case 0:
            // The first entry is parsed as an integer; with "0" the value stays as the base left
            // it, with "3" it is marked invalid. A non-numeric or out-of-range entry makes
            // Int32.Parse throw, which propagates out of the constructor.
            if (Int32.Parse(values[i]) > 0)
            {
              Logger.Error("KeepAliveValue.Initialize Unknown Value == 0.");
              base.IsValid = false;
            }
            break;
          default:
            // Any entry past the first marks the value invalid, so a list such as "0", "1" fails
            // on its second entry even though the first passed.
            Logger.Error("KeepAliveValue.Initialize Unknown DbCmdDataKey.");
            base.IsValid = false;
            break;
        }
      }
    }
    #endregion

    #region Clone

    public override object Clone()
    {
      // The copy takes its state from the base copy constructor and skips Initialize, so the
      // checks are not repeated.
      return new KeepAliveValue(this);
    }
    #endregion

    #endregion
  }
}
