/*
 * Decides whether a recorder channel value is flagged as high speed across the Memograph and
 * Ecograph recorder families. Each overload tries the value against eight concrete value types in
 * turn with as-casts. It returns true at the first cast that succeeds and has IsHighSpeed set. A
 * null value, or a value of any type not listed, makes every cast yield null, so the result is
 * false.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    using System.Diagnostics.CodeAnalysis;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Channels;
    using DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels;

    internal static class MeasurementConversion
    {
        /// <summary>
        /// A cast that succeeds with IsHighSpeed false does not end the search; the remaining casts
        /// are still tried. For example, a MemographMAnalogValue with IsHighSpeed false gets null
        /// from the first cast, fails the flag on the second, then falls through to false unless a
        /// later cast also matches.
        /// </summary>
        public static bool IsHighSpeed(RecorderAnalogValue analogValue)
        {
            var memViz = analogValue as MemographAnalogValue;
            if (memViz != null && memViz.IsHighSpeed)
            {
                return true;
            }

            var memM = analogValue as MemographMAnalogValue;
            if (memM != null && memM.IsHighSpeed)
            {
                return true;
            }

            var memMRsg45 = analogValue as MemographM_RSG45AnalogValue;
            if (memMRsg45 != null && memMRsg45.IsHighSpeed)
            {
                return true;
            }

            var memS = analogValue as MemographSAnalogValue;
            if (memS != null && memS.IsHighSpeed)
            {
                return true;
            }

            var ecViz = analogValue as EcographAnalogValue;
            if (ecViz != null && ecViz.IsHighSpeed)
            {
                return true;
            }

            var ecA = analogValue as EcographAAnalogValue;
            if (ecA != null && ecA.IsHighSpeed)
            {
                return true;
            }

            var ecC = analogValue as EcographCAnalogValue;
            if (ecC != null && ecC.IsHighSpeed)
            {
                return true;
            }

            var ecTRsg35 = analogValue as EcographT_RSG35AnalogValue;
            if (ecTRsg35 != null && ecTRsg35.IsHighSpeed)
            {
                return true;
            }

            // Reached for null, for an unlisted value type, or when every cast that matched had
            // IsHighSpeed false.
            return false;
        }

        /// <summary>
        /// Digital counterpart of the analog overload, with the same eight casts in the same order
        /// and the same false result for null or unlisted types. The compiler picks this overload
        /// when the argument's static type is RecorderDigitalValue.
        /// </summary>
        public static bool IsHighSpeed(RecorderDigitalValue digitalValue)
        {
            var memViz = digitalValue as MemographDigitalValue;
            if (memViz != null && memViz.IsHighSpeed)
            {
                return true;
            }

            var memM = digitalValue as MemographMDigitalValue;
            if (memM != null && memM.IsHighSpeed)
            {
                return true;
            }

            var memMRsg45 = digitalValue as MemographM_RSG45DigitalValue;
            if (memMRsg45 != null && memMRsg45.IsHighSpeed)
            {
                return true;
            }

            var memS = digitalValue as MemographSDigitalValue;
            if (memS != null && memS.IsHighSpeed)
            {
                return true;
            }

            var ecViz = digitalValue as EcographDigitalValue;
            if (ecViz != null && ecViz.IsHighSpeed)
            {
                return true;
            }

            var ecA = digitalValue as EcographADigitalValue;
            if (ecA != null && ecA.IsHighSpeed)
            {
                return true;
            }

            var ecC = digitalValue as EcographCDigitalValue;
            if (ecC != null && ecC.IsHighSpeed)
            {
                return true;
            }

            var ecTRsg35 = digitalValue as EcographT_RSG35DigitalValue;
            if (ecTRsg35 != null && ecTRsg35.IsHighSpeed)
            {
                return true;
            }

            // A recorder value type missing from this list, or from the analog overload, is always
            // reported as not high speed, so new types must be added to both.
            return false;
        }
    }
}
