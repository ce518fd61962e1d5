/*
 * Parses the binary reply of a read-out data request into a continuation flag, a byte count and a
 * raw data block. The base class splits the reply bytes into a list of entries using the
 * DaCmdDataKey layout. Initialize walks that list by position and sets ExistMore, Number and Data,
 * clearing IsValid on anything it cannot use. Clone goes through the private copy constructor,
 * which copies the parsed properties and shares the same Data array reference.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal class DaCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
   {
      public DaCmdValue(byte[] result) : base(result)
      {
         Initialize();
      }

      private DaCmdValue(DaCmdValue orig) : base(orig)
      {
         Number = orig.Number;
         // The array reference is copied, so the clone and the original share the same block
         // bytes.
         Data = orig.Data;
         ExistMore = orig.ExistMore;
         PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
      }

      private void Initialize()
      {
         try
         {
            PCIdAlreadyInUse = false;
            var dataArray = Value<List<byte[]>>(typeof (DaCmdDataKey));
            for (Int32 i = 0; i < dataArray.Count; i++)
            {
               var entry = dataArray[i];
               // Null or empty entries are logged and skipped, so the matching property keeps its
               // default; for example, a missing count leaves Number at 0.
               if (entry == null || entry.Length <= 0)
               {
                  Logger.Error("DaCmdValue.Initialize entry (i=" + i + ") empty or null.");
                  continue;
               }

               switch (i)
               {
                  case 0:
                     // ExistMore is reset first, so only an exact "D" leaves it true and "F" keeps
                     // it false. Inside this inner switch, continue moves on to the next entry of
                     // the outer loop.
                     ExistMore = false;
                     String stringValue = Encoding.Default.GetString(dataArray[i]);
                     switch (stringValue)
                     {
                        case "F": // end of file (es gibt kein weiteres read, wenn close kommt)
                           continue;
                        case "D": // data (es gibt weitere Daten)
                           ExistMore = true;
                           continue;
                        default:
                           Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                           IsValid = false;
                           break;
                     }
                     break;

                  case 1: // anzahl gelesen Bytes
                     UInt16 numberValue;
                     // A count that is not an unsigned 16-bit decimal, such as "70000" or "-1", is
                     // skipped without clearing IsValid, and Number stays at 0.
                     if (!UInt16.TryParse(Encoding.Default.GetString(dataArray[i]), out numberValue))
                     {
                        continue;
                     }
                     Number = numberValue;
                     break;

                  case 2: // data
                     Data = dataArray[i];
                     if (Data == null)
                     {
                        IsValid = false;
                     }
                     break;

                  // Any non-empty entry at position 3 or later makes the whole reply invalid.
                  default:
                     Logger.Error("DaCmdValue.Initialize Unknown Value.");
                     IsValid = false;
                     break;
               }
            }
         }
         catch (Exception exp)
         {
            // Any exception during parsing is logged and turns into an invalid value instead of
            // reaching the caller.
            Logger.Error("DaCmdValue.Initialize General Error. " + exp);
            IsValid = false;
         }
      }

      #region Properites

      public UInt16 Number { get; set; }
      public Byte[] Data { get; set; }
      public Boolean ExistMore { get; set; }
      public Boolean PCIdAlreadyInUse { get; set; }

      #endregion

      #region Overrides of RecorderCmdValue

      public override Object Clone()
      {
         return new DaCmdValue(this);
      }

      #endregion
   }
}
