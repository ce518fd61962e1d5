/*
 * Turns DeviceUpdateRateType values into numbers: ConvertToSeconds gives the update interval in
 * seconds, and GetTimeRange gives a live-query span that is ten times that interval for every
 * listed rate.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    /// <summary>
    /// Update-Rate welche das Device unterstützt
    /// Die Zeitraum-Auswahl geht in steigender Reihenfolge der Update-Rate zu terminieren Anfragen an den Client
    /// </summary>
    public class DeviceUpdateRateTypeConverter
    {
        /// <summary>
        /// Umwandeln in Sekunden
        /// </summary>
        public static int ConvertToSeconds(DeviceUpdateRateType deviceUpdateRateType)
        {
            // Each listed rate maps to a fixed number of seconds; e.g. TwoMinutes returns 120 and
            // ThirtyMinutes returns 1800.
            switch (deviceUpdateRateType)
            {
                case DeviceUpdateRateType.OneSecond:
                    return 1;
                case DeviceUpdateRateType.TwoSeconds:
                    return 2;
                case DeviceUpdateRateType.FiveSeconds:
                    return 5;
                case DeviceUpdateRateType.TenSeconds:
                    return 10;
                case DeviceUpdateRateType.FifteenSeconds:
                    return 15;
                case DeviceUpdateRateType.TwentySeconds:
                    return 20;
                case DeviceUpdateRateType.ThirtySeconds:
                    return 30;
                case DeviceUpdateRateType.OneMinute:
                    return 60;
                case DeviceUpdateRateType.TwoMinutes:
                    return 120;
                case DeviceUpdateRateType.FiveMinutes:
                    return 300;
                case DeviceUpdateRateType.TenMinutes:
                    return 600;
                case DeviceUpdateRateType.FifteenMinutes:
                    return 900;
                case DeviceUpdateRateType.ThirtyMinutes:
                    return 1800;
                // Any value not listed, including an integer cast to the enum, falls back to one
                // second instead of throwing.
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Gibt die Zeitspanne für einen Live-Abruf
        /// </summary>
        public static double GetTimeRange(DeviceUpdateRateType deviceUpdateRate)
        {
            // Each span is ten update intervals, e.g. OneMinute gives 10 × 60 = 600 s and
            // ThirtyMinutes gives 10 × 1800 = 18000 s. Editing one table without the other breaks
            // this ratio. The return type is double although every value is whole.
            switch (deviceUpdateRate)
            {
                case DeviceUpdateRateType.OneSecond:
                    return 10; //10 s
                case DeviceUpdateRateType.TwoSeconds:
                    return 20; //20 s
                case DeviceUpdateRateType.FiveSeconds:
                    return 50; //50 s
                case DeviceUpdateRateType.TenSeconds:
                    return 100; //1 min 40 s
                case DeviceUpdateRateType.FifteenSeconds:
                    return 150; //2,5 min
                case DeviceUpdateRateType.TwentySeconds:
                    return 200; //3,33 min
                case DeviceUpdateRateType.ThirtySeconds:
                    return 300; //5 min
                case DeviceUpdateRateType.OneMinute:
                    return 600; //10 min
                case DeviceUpdateRateType.TwoMinutes:
                    return 1200; //20 min
                case DeviceUpdateRateType.FiveMinutes:
                    return 3000; //50 min
                case DeviceUpdateRateType.TenMinutes:
                    return 6000; //1 h 40 min
                case DeviceUpdateRateType.FifteenMinutes:
                    return 9000; //2h 30 min
                case DeviceUpdateRateType.ThirtyMinutes:
                    return 18000; //5 h
                default:
                    // Unlisted values get 10, the same as OneSecond, which matches ten times the
                    // one-second fallback in ConvertToSeconds.
                    return 10;
            }
        }
    }
}
