/*
 * Parses the version reply of a Memograph recorder by entry position into return code, program
 * name, version, CPU number and options. The return code and options are handed to VCmdBaseValue
 * helpers. This override decides which entry goes where and normalizes the version text. It also
 * clears IsValid when any of the three text fields ends up empty.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal sealed class VCmdValue : VCmdBaseValue
   {
      #region Constructors

      public VCmdValue(String result) : base(result)
      {
      }

      private VCmdValue(VCmdValue orig) : base(orig)
      {
      }

      #endregion

      protected override void Initialize()
      {
         List<String> dataArray = Value<List<String>>(typeof (VCmdMemographDataKeys));
         for (Int32 i = 0; i < dataArray.Count; i++)
         {
            switch (i)
            {
               case 0:
                  // Only the first character of the return code entry is passed on.
                  InitialzeRtnCode(dataArray[i][0]);
                  break;

               case 1:
                  Programm = dataArray[i];
                  break;

               case 2:
                  // The first character is dropped and a one-digit major part is zero-padded. For
                  // example, "V1.02" becomes "1.02" and then "01.02", while "V12.3" becomes "12.3"
                  // and stays that way.
                  Version = dataArray[i].Remove(0, 1);
                  if (String.IsNullOrEmpty(Version) == false)
                  {
                     String[] version = Version.Split('.');
                     if (version.Length > 0 && version[0].Length < 2)
                     {
                        Version = "0" + Version;
                     }
                  }
                  break;

               case 3:
                  CpuNr = dataArray[i];
                  break;

               case 4:
                  InitializeOptions(dataArray[i]);
                  break;
            }
         }

         // The check is combined with the current IsValid, so an earlier failure is kept even when
         // all three fields are filled.
         IsValid = IsValid && !(String.IsNullOrEmpty(Programm) || String.IsNullOrEmpty(Version) || String.IsNullOrEmpty(CpuNr));
      }

      #region Overrides

      public override Object Clone()
      {
         return new VCmdValue(this);
      }

      #endregion
   }
}
