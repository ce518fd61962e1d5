/*
 * Parses a text reply whose first entry says whether at least one value is present, and exposes
 * the result as ExistValues. Initialize looks only at the first character of the first entry and
 * ignores all later entries. The private copy constructor behind Clone carries ExistValues over.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal class DiCmdValue : RecorderCmdValue
   {
      public DiCmdValue(String result) : base(result)
      {
         Initialize();
      }

      private DiCmdValue(DiCmdValue orig) : base(orig)
      {
         ExistValues = orig.ExistValues;
      }

      private void Initialize()
      {
         var dataArray = Value<List<String>>(typeof(DiCmdDataKey));
         for (Int32 i = 0; i < dataArray.Count; i++)
         {
            Int32 result;
            switch (i)
            {
               // Only the first character is parsed. "1" sets ExistValues; "0" or a non-digit
               // leaves it at its default false; any other digit, such as "7", logs an error and
               // clears IsValid.
               case 0: // Information (0 bzw 1)
                  if (Int32.TryParse(dataArray[i][0].ToString(), out result) == false || result == 0)
                  {
                     continue;
                  }
                  switch (result)
                  {
                     case 1: // d.h. mind. ein Wert ist vorhanden
                        ExistValues = true;
                        break;

                     case 0: // d.h. es ist kein Wert vorhanden
                        ExistValues = false;
                        break;

                     default:
                        Logger.Error("DiCmdValue Unknown DiCmdDataKey Cmd.");
                        IsValid = false;
                        break;
                  }
                  break;
            }
         }
      }

      #region Properites

      public Boolean ExistValues { get; private set; }

      #endregion
      
      #region Overrides of RecorderCmdValue

      public override Object Clone()
      {
         return new DiCmdValue(this);
      }

      #endregion
   }
}
