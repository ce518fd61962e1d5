using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Provides analog measurement data reduction functions
    /// </summary>
    public static class AnalogueMeasurementReduction
    {
        public const int POINTS_TO_KEEP = 250;

        private static readonly EventLogger Logger = EventLogger.Instance;

        public static IList<IAnalogMeasurement> ReduceData(IList<IAnalogMeasurement> analogMeasurements)
        {
            var measurementPoints = new List<MeasurementPoint>();
            List<IAnalogMeasurement> reductedPoints = null;

            try
            {
                int index = -1;
                // skip measurement points of an additional hour
                foreach (var point in analogMeasurements)
                {
                    index++;

                    if (point.IsAdditionalHour == false)
                    {
                        measurementPoints.Add(new MeasurementPoint { X = index, Y = point.Value });
                    }
                }

                var reducedMeasurementPoints = SimpleReduction(measurementPoints, POINTS_TO_KEEP);

                reductedPoints = new List<IAnalogMeasurement>(reducedMeasurementPoints.Count);

                foreach (var point in reducedMeasurementPoints)
                {
                    reductedPoints.Add(analogMeasurements[point.X]);
                }
            }
            catch (Exception ex)
            {
                // Make sure we clean up after us because its ugly and time consuming
                GC.Collect();

                Logger.Exception("Cannot reduce analog measurements.",ex);
            }

            return reductedPoints ?? new List<IAnalogMeasurement>();
        }

        private static List<MeasurementPoint> SimpleReduction(List<MeasurementPoint> points, int accuracy)
        {
            if (points.Count <= accuracy * 3)
            {
                return points;
            }
            var pointIndexsToKeep = new List<int>();

            SimpleReduction(points, ref pointIndexsToKeep, accuracy);

            //use these pointIndexs to return only the significant points
            var returnPoints = new List<MeasurementPoint>();

            foreach (var p in pointIndexsToKeep)
            {
                returnPoints.Add(points[p]);
            }

            return returnPoints;
        }

        private static void SimpleReduction(List<MeasurementPoint> points, ref List<int> pointIndexsToKeep, int accuracy)
        {
            double binSizeDouble = points.Count;
            int previousBinEndIndex = 0;
            double accuracyDouble = accuracy;
            for (int i = 1; i < accuracy; i++)
            {
                //work out the current bin's end
                int currentBinEndIndex = (int)Math.Ceiling((binSizeDouble / accuracyDouble) * (i));

                //store those points that are the lowest and highest in the current bin
                var currentBinLowestPointIndex = previousBinEndIndex;
                var currentBinHighestPointIndex = previousBinEndIndex;

                while (previousBinEndIndex < currentBinEndIndex)
                {
                    previousBinEndIndex++;

                    // Don't remove this. Calling points[previousBinEndIndex].X and points[previousBinEndIndex].Y always resulted int getting
                    // the same index. No idea why! It's called only once and we're done!
                    MeasurementPoint currentPoint = points[previousBinEndIndex];

                    if (currentPoint.Y < points[currentBinLowestPointIndex].Y)
                    {
                        //found new minimum
                        currentBinLowestPointIndex = previousBinEndIndex;
                    }
                    else
                    {
                        // Don't remove this. Calling points[previousBinEndIndex].X and points[previousBinEndIndex].Y always resulted int getting
                        // the same index. No idea why! It's called only once and we're done!
                        currentPoint = points[previousBinEndIndex];

                        if (currentPoint.Y > points[currentBinHighestPointIndex].Y)
                        {
                            //found new maximum
                            currentBinHighestPointIndex = previousBinEndIndex;
                        }
                    }
                }

                // Add points to keep
                if (currentBinLowestPointIndex < currentBinHighestPointIndex)
                {
                    pointIndexsToKeep.Add(currentBinLowestPointIndex);
                    pointIndexsToKeep.Add(currentBinHighestPointIndex);
                }
                else if (currentBinLowestPointIndex == currentBinHighestPointIndex)
                {
                    // Same point, so only save one
                    pointIndexsToKeep.Add((currentBinLowestPointIndex + currentBinHighestPointIndex) / 2);
                }
                else
                {
                    pointIndexsToKeep.Add(currentBinHighestPointIndex);
                    pointIndexsToKeep.Add(currentBinLowestPointIndex);
                }
            }

            //Always add the first point
            if (pointIndexsToKeep[0] != 0)
            {
                pointIndexsToKeep.Insert(0, 0);
            }

            //Add the last point as well
            if (pointIndexsToKeep[pointIndexsToKeep.Count - 1] != points.Count - 1)
            {
                pointIndexsToKeep.Add(points.Count - 1);
            }

            //Please note that these are just the Point Indexs, you need to extract these from your original list
        }

        private struct MeasurementPoint
        {
            public int X { get; set; }

            public float Y { get; set; }

            public bool Equals(MeasurementPoint other)
            {
                return X == other.X && Y.Equals(other.Y);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                return obj is MeasurementPoint && Equals((MeasurementPoint)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return (X * 397) ^ Y.GetHashCode();
                }
            }

            public static bool operator ==(MeasurementPoint left, MeasurementPoint right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(MeasurementPoint left, MeasurementPoint right)
            {
                return !left.Equals(right);
            }
        }
    }
}
