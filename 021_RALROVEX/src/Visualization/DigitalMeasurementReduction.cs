using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Reduces the number of measurements for better performance
    /// </summary>
    public static class DigitalMeasurementReduction
    {
        /// <summary>
        /// After calling this method, there should be a maximum of 300 digital measurements in the list and some.
        /// There may be more digital measurements in the list than pixels of the df chart. This is because smooth lines
        /// should be drawn instead of ugly zig-zag lines. For the same reason it may come to gaps in the digital values.
        /// Three digital measurements in a row which have the same digital state will be merged to two digital measurements
        /// to save pixels and still draw a smooth channel line.
        /// </summary>
        /// <param name="digitalMeasurements">Data to be reduced</param>
        /// <returns>Reduced data</returns>
        public static IList<IDigitalMeasurement> ReduceData(IList<IDigitalMeasurement> digitalMeasurements)
        {
            if (digitalMeasurements.Count < 3)
            {
                return digitalMeasurements;
            }

            var maximumTimeSpan = digitalMeasurements[digitalMeasurements.Count - 1].Timestamp - digitalMeasurements[0].Timestamp;

            var minimumTimeSpanInMilliSeconds = new TimeSpan((long)maximumTimeSpan.Ticks / POINTS_TO_KEEP);

            var reducedDigitalMeasurements = new List<IDigitalMeasurement>();
            try
            {
                DateTime? previousDigitalMeasurementTime = null;
                bool? previousDigitalMeasurementValue = null;

                IDigitalMeasurement optionalDigitalMeasurement = null;

                IDigitalMeasurement lastDigitalMeasurementExcludingAdditionalHour = null;
                foreach (var currentDigitalMeasurement in digitalMeasurements)
                {
                    if (currentDigitalMeasurement.IsAdditionalHour)
                    {
                        // we don't process additional hours in digital data
                        continue;
                    }

                    lastDigitalMeasurementExcludingAdditionalHour = currentDigitalMeasurement;

                    // Add first Measurement
                    if (previousDigitalMeasurementTime == null)
                    {
                        previousDigitalMeasurementTime = currentDigitalMeasurement.Timestamp;
                        previousDigitalMeasurementValue = currentDigitalMeasurement.Value;
                        reducedDigitalMeasurements.Add(currentDigitalMeasurement);
                    }
                    // too little time has passed since last measurement - this is still the same period
                    else if (currentDigitalMeasurement.Timestamp < previousDigitalMeasurementTime + minimumTimeSpanInMilliSeconds)
                    {   // We have to add a new measurement only if value has changed. Otherwise there is no data change in our interest but just data check to provide connectivity to dsp.
                        if (currentDigitalMeasurement.Value != previousDigitalMeasurementValue)
                        {
                            // This digital measurement is left out for performance reason. But if we don't have a "new period" until the next digital value we store it and add it afterward. -> See else branch
                            if (optionalDigitalMeasurement == null)
                            {
                                optionalDigitalMeasurement = currentDigitalMeasurement;

                            }
                            // Otherwise nothing is done for this digital measurement for performance reason.
                        }
                    }
                    // We have to add a new measurement only if value has changed. Otherwise there is no data change in our interest but just data check to provide connectivity to dsp.
                    else if (currentDigitalMeasurement.Value == previousDigitalMeasurementValue)
                    {
                        if (optionalDigitalMeasurement != null)
                        {
                            reducedDigitalMeasurements.Add(optionalDigitalMeasurement);
                            optionalDigitalMeasurement = null;

                            reducedDigitalMeasurements.Add(currentDigitalMeasurement);

                            previousDigitalMeasurementTime = currentDigitalMeasurement.Timestamp;
                            previousDigitalMeasurementValue = currentDigitalMeasurement.Value;
                        }
                        // Otherwise nothing is done for this digital measurement for performance reason.
                    }
                    else
                    {
                        optionalDigitalMeasurement = null;
                        reducedDigitalMeasurements.Add(currentDigitalMeasurement);

                        previousDigitalMeasurementTime = currentDigitalMeasurement.Timestamp;
                        previousDigitalMeasurementValue = currentDigitalMeasurement.Value;
                    }
                }

                // Make sure, the last digital measurement is added
                if (reducedDigitalMeasurements.Count > 0 && reducedDigitalMeasurements[reducedDigitalMeasurements.Count - 1] != lastDigitalMeasurementExcludingAdditionalHour)
                {
                    reducedDigitalMeasurements.Add(lastDigitalMeasurementExcludingAdditionalHour);
                }
            }
            catch (Exception exc)
            {
                GC.Collect();
                Logger.Exception("Cannot reduce digital data.", exc);
            }

            return reducedDigitalMeasurements;
        }

        #region Members

        #region Settings
        /// <summary>
        /// Maximum number of points in result
        /// </summary>
        private static int POINTS_TO_KEEP = 300;
        #endregion

        private static readonly EventLogger Logger = EventLogger.Instance;
        #endregion
    }
}
