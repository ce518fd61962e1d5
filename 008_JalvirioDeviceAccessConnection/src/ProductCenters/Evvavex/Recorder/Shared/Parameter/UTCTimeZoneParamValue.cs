/*
 * Converts a one-byte time-zone index from the device into an enum key plus a signed hour and a
 * non-negative minute part. TotalInMinutes combines these into one offset in minutes. A null
 * array, an empty array or an index outside the enum leaves the value invalid, and the copy
 * constructor carries over the key, hour and minutes.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  internal sealed class UTCTimeZoneParamValue : ParamValueBase
  {
    /// <summary>
    /// The byte read from the device is a position in this list, not an offset. Example: 0 is
    /// UTC-12, 14 is UTC 0, 38 is UTC+14. Fractional zones sit between their neighbours, so the
    /// byte value and the hour do not line up.
    /// </summary>
    public enum TimeZoneKeys
    {
      utc2_Minus_12 = 0,	//	UTC-12
      utc2_Minus_11,		//	UTC-11
      utc2_Minus_10,		//	UTC-10
      utc2_Minus_9_5,		//	UTC-9.5
      utc2_Minus_9,			//	UTC-9
      utc2_Minus_8,			//	UTC-8
      utc2_Minus_7,			//	UTC-7
      utc2_Minus_6,			//	UTC-6
      utc2_Minus_5,			//	UTC-5
      utc2_Minus_4,			//	UTC-4
      utc2_Minus_3_5,		//	UTC-3.5
      utc2_Minus_3,			//	UTC-3
      utc2_Minus_2,			//	UTC-2
      utc2_Minus_1,			//	UTC-1
      utc2_Null,			  //	UTC 0
      utc2_Plus_1,			//	UTC+1
      utc2_Plus_2,			//	UTC+2
      utc2_Plus_3,			//	UTC+3
      utc2_Plus_3_5,		//	UTC+3.5
      utc2_Plus_4,			//	UTC+4
      utc2_Plus_4_5,		//	UTC+4.5
      utc2_Plus_5,			//	UTC+5
      utc2_Plus_5_5,		//	UTC+5.5
      utc2_Plus_5_75,		//	UTC+5.75
      utc2_Plus_6,			//	UTC+6
      utc2_Plus_6_5,		//	UTC+6.5
      utc2_Plus_7,			//	UTC+7
      utc2_Plus_8,			//	UTC+8
      utc2_Plus_8_75,   //	UTC+8.75
      utc2_Plus_9,			//	UTC+9
      utc2_Plus_9_5,		//	UTC+9.5
      utc2_Plus_10,			//	UTC+10
      utc2_Plus_10_5,		//	UTC+10.5
      utc2_Plus_11,			//	UTC+11
      utc2_Plus_11_5,		//	UTC+11.5
      utc2_Plus_12,			//	UTC+12
      utc2_Plus_12_75,  //	UTC+12.75
      utc2_Plus_13,			//	UTC+13
      utc2_Plus_14,			//	UTC+14
    }

    public UTCTimeZoneParamValue(byte[] result)
      : base(result)
    {
      Initialize();
    }

    private UTCTimeZoneParamValue(UTCTimeZoneParamValue orig)
      : base(orig)
    {
      Key = orig.Key;
      Hour = orig.Hour;
      Minutes = orig.Minutes;
    }

    private void Initialize()
    {
      try
      {
        // On null, Key reads as utc2_Minus_12 (value 0) while Hour is 0, so check IsValid before
        // trusting Key.
        if (Result == null)
        {
          Logger.Error("UTCTimeZoneParamValue.Initialize Unknown Value.");
          return;
        }

        IsValid = true;

        // Assigned before validation, so an unknown byte such as 39 stays in Key as an undefined
        // enum value after the default branch throws.
        Key = (TimeZoneKeys)Result[0];
        switch (Key)
        {
          case TimeZoneKeys.utc2_Minus_12:
            Hour = -12;
            break;
          case TimeZoneKeys.utc2_Minus_11:
            Hour = -11;
            break;
          case TimeZoneKeys.utc2_Minus_10:
            Hour = -10;
            break;
          case TimeZoneKeys.utc2_Minus_9_5:
            // The minute part is always positive, and the sign of the offset is carried only by
            // Hour. Minutes is 0 unless a fractional case sets it, because every instance starts
            // fresh.
            Hour = -9;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Minus_9:
            Hour = -9;
            break;

          case TimeZoneKeys.utc2_Minus_8:
            Hour = -8;
            break;
          case TimeZoneKeys.utc2_Minus_7:
            Hour = -7;
            break;
          case TimeZoneKeys.utc2_Minus_6:
            Hour = -6;
            break;
          case TimeZoneKeys.utc2_Minus_5:
            Hour = -5;
            break;
          case TimeZoneKeys.utc2_Minus_4:
            Hour = -4;
            break;
          case TimeZoneKeys.utc2_Minus_3_5:
            Hour = -3;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Minus_3:
            Hour = -3;
            break;
          case TimeZoneKeys.utc2_Minus_2:
            Hour = -2;
            break;
          case TimeZoneKeys.utc2_Minus_1:
            Hour = -1;
            break;


          case TimeZoneKeys.utc2_Null:
            Hour = 0;
            break;


          case TimeZoneKeys.utc2_Plus_1:
            Hour = 1;
            break;
          case TimeZoneKeys.utc2_Plus_2:
            Hour = 2;
            break;
          case TimeZoneKeys.utc2_Plus_3:
            Hour = 3;
            break;
          case TimeZoneKeys.utc2_Plus_3_5:
            Hour = 3;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_4:
            Hour = 4;
            break;
          case TimeZoneKeys.utc2_Plus_4_5:
            Hour = 4;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_5:
            Hour = 5;
            break;
          case TimeZoneKeys.utc2_Plus_5_5:
            Hour = 5;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_5_75:
            Hour = 5;
            Minutes = 45;
            break;
          case TimeZoneKeys.utc2_Plus_6:
            Hour = 6;
            break;
          case TimeZoneKeys.utc2_Plus_6_5:
            Hour = 6;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_7:
            Hour = 7;
            break;
          case TimeZoneKeys.utc2_Plus_8:
            Hour = 8;
            break;
          case TimeZoneKeys.utc2_Plus_8_75:
            Hour = 8;
            Minutes = 45;
            break;
          case TimeZoneKeys.utc2_Plus_9:
            Hour = 9;
            break;
          case TimeZoneKeys.utc2_Plus_9_5:
            Hour = 9;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_10:
            Hour = 10;
            break;
          case TimeZoneKeys.utc2_Plus_10_5:
            Hour = 10;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_11:
            Hour = 11;
            break;
          case TimeZoneKeys.utc2_Plus_11_5:
            Hour = 11;
            Minutes = 30;
            break;
          case TimeZoneKeys.utc2_Plus_12:
            Hour = 12;
            break;
          case TimeZoneKeys.utc2_Plus_12_75:
            Hour = 12;
            Minutes = 45;
            break;
          case TimeZoneKeys.utc2_Plus_13:
            Hour = 13;
            break;
          case TimeZoneKeys.utc2_Plus_14:
            Hour = 14;
            break;

          default:
            // Caught below, which turns an unknown index into IsValid false with Hour and Minutes
            // left at 0.
            throw new ArgumentOutOfRangeException();
        }

      }
      catch (Exception ex)
      {
        // Also reached on an empty array, where Result[0] throws.
        IsValid = false;
        Logger.Error("UTCTimeZoneParamValue Error. Message: ", ex.Message);
      }
    }

    public TimeZoneKeys Key
    {
      get;
      private set;
    }

    public int Hour
    {
      get;
      private set;
    }

    public int Minutes
    {
      get;
      private set;
    }

    public int TotalInMinutes
    {
      // Applies the sign of Hour to the minute part. Examples: utc2_Minus_3_5 gives -3*60-30 =
      // -210, and utc2_Plus_5_75 gives 5*60+45 = 345. No key pairs hour 0 with minutes, so 0 only
      // ever comes from UTC 0 or an invalid value.
      get { return Hour < 0 ? Hour * 60 - Minutes : Hour * 60 + Minutes; }
    }

    public override object Clone()
    {
      return new UTCTimeZoneParamValue(this);
    }
  }
}
