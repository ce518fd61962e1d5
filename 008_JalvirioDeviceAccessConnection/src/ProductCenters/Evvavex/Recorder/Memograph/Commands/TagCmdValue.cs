/*
 * Parses a text TAG reply whose first entry is a numeric return code and whose second entry is the
 * tag string. A return code of zero or less is accepted; a positive one clears IsValid, and so
 * does any third entry. Clone copies Tag through the private copy constructor.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal class TagCmdValue : RecorderCmdValue
   {
      public TagCmdValue(String result) : base(result)
      {
         Initialize();
      }

      private TagCmdValue(TagCmdValue orig) : base(orig)
      {
         Tag = orig.Tag;
      }

      private void Initialize()
      {
         var dataArray = Value<List<String>>(typeof(TagCmdDataKeys));
         for (Int32 i = 0; i < dataArray.Count; i++)
         {
            switch (i)
            {
               case 0:
                  // Int32.Parse throws on text that is not an integer, and nothing here catches
                  // it, so such a return code escapes the constructor.
                  if (Int32.Parse(dataArray[i]) <= 0) // == 0 ok
                  {
                     continue;
                  }
                  Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
                  IsValid = false;
                  break;

               case 1: // Tag
                  Tag = dataArray[i];
                  break;

               default:
                  Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
                  IsValid = false;
                  break;
            }
         }
      }

      #region Properites

      public String Tag { get; private set; }

      #endregion
      
      #region Overrides of RecorderCmdValue

      public override Object Clone()
      {
         return new TagCmdValue(this);
      }

      #endregion
   }
}
