/*
 * Turns analog or digital measurements into version-tagged byte blobs for the database. Each
 * constructor does all the work at once. It sorts the measurements by time and sends each one
 * either to the earliest-starting existing blob whose period holds it, or to a pending run that is
 * cut into new blobs. It then rewrites every touched existing blob with its decoded contents plus
 * the additions. Results are read afterwards from NewBlobs and MergedBlobs.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    /// <summary>
    /// Encodes measurements into the blobs that <see cref="BlobDecoder"/> reads: a version byte, then one item per
    /// measurement. Measurements inside the period of an existing blob are merged into it (that blob keeps its start
    /// time, by which the database finds it); the others go into new blobs that lie between the existing ones.
    /// </summary>
    public class BlobEncoder
    {
        /// <summary>Most measurements that one new blob takes.</summary>
        public const int MaxValuesPerBlob = 1000;

        /// <summary>
        /// Filled in timestamp order as pending runs are cut; each entry covers a contiguous run of
        /// at most MaxValuesPerBlob measurements.
        /// </summary>
        private readonly List<IBlob> m_newBlobs = new List<IBlob>();
        /// <summary>
        /// Ordered by existing start time and holds only blobs that gained at least one new
        /// timestamp.
        /// </summary>
        private readonly List<IBlob> m_mergedBlobs = new List<IBlob>();

        public BlobEncoder(IList<IAnalogMeasurement> measurements, IList<IBlob> existingBlobs)
        {
            // The list is sized to the input and filled by Encode; true selects the analog item
            // layout with value, state and limit bytes.
            Encode(new List<IMeasurement>(measurements.Count), measurements, existingBlobs, true);
        }

        public BlobEncoder(IList<IDigitalMeasurement> measurements, IList<IBlob> existingBlobs)
        {
            Encode(new List<IMeasurement>(measurements.Count), measurements, existingBlobs, false);
        }

        /// <summary>Gets the blobs to insert.</summary>
        public IList<IBlob> NewBlobs
        {
            get { return m_newBlobs; }
        }

        /// <summary>Gets the existing blobs with the measurements merged in, to update.</summary>
        public IList<IBlob> MergedBlobs
        {
            get { return m_mergedBlobs; }
        }

        private void Encode<T>(List<IMeasurement> measurements, IEnumerable<T> source, IList<IBlob> existingBlobs, bool isAnalog) where T : IMeasurement
        {
            foreach (T measurement in source)
            {
                measurements.Add(measurement);
            }
            // Time order lets a pending run take its first and last entries as the new blob's
            // period.
            measurements.Sort((x, y) => x.Timestamp.CompareTo(y.Timestamp));

            var existing = new List<IBlob>(existingBlobs);
            // Sorting a copy leaves the caller's list untouched and makes FindIndex pick the
            // earliest-starting blob when periods overlap; additions is indexed by this order.
            existing.Sort((x, y) => x.Period.StartTime.CompareTo(y.Period.StartTime));
            var additions = new List<IMeasurement>[existing.Count];
            var pending = new List<IMeasurement>();

            foreach (IMeasurement measurement in measurements)
            {
                // Both bounds are inclusive, so a measurement exactly at a blob's start or stop
                // time is merged into that blob.
                int index = existing.FindIndex(blob => blob.Period.StartTime <= measurement.Timestamp && measurement.Timestamp <= blob.Period.StopTime);
                if (index < 0)
                {
                    // A new blob must not reach over an existing one.
                    if (pending.Count == MaxValuesPerBlob || (pending.Count > 0 && existing.Exists(blob => pending[0].Timestamp < blob.Period.StartTime && blob.Period.StopTime < measurement.Timestamp)))
                    {
                        // A run is cut at 1000 measurements or when an existing blob lies strictly
                        // between its first timestamp and this one: with a run from 09:00, a blob
                        // 10:00–11:00 and a measurement at 12:00, the run becomes a blob and 12:00
                        // opens the next run.
                        m_newBlobs.Add(CreateBlob(pending, isAnalog));
                        pending.Clear();
                    }
                    pending.Add(measurement);
                }
                else
                {
                    (additions[index] ?? (additions[index] = new List<IMeasurement>())).Add(measurement);
                }
            }
            if (pending.Count > 0)
            {
                m_newBlobs.Add(CreateBlob(pending, isAnalog));
            }

            for (int i = 0; i < existing.Count; i++)
            {
                if (additions[i] != null)
                {
                    // Merge returns null when every addition's timestamp is already stored, so
                    // unchanged blobs are not updated.
                    IBlob merged = Merge(existing[i], additions[i], isAnalog);
                    if (merged != null)
                    {
                        m_mergedBlobs.Add(merged);
                    }
                }
            }
        }

        /// <summary>Adds the measurements that the blob doesn't hold yet (by timestamp); null if it holds them all.</summary>
        private static IBlob Merge(IBlob blob, List<IMeasurement> additions, bool isAnalog)
        {
            var measurements = new List<IMeasurement>();
            var timestamps = new Dictionary<DateTime, bool>();
            byte[] values = blob.Values;
            if (values != null && values.Length > 0)
            {
                byte version = values[0];
                // The item length follows the version byte the blob was written with, not the
                // current version.
                for (int index = 1; index < values.Length; index += BlobDecoder.ItemLength(isAnalog, version))
                {
                    IMeasurement measurement = isAnalog
                        ? (IMeasurement)BlobDecoder.DecodeAnalogMeasurement(version, values, index)
                        : BlobDecoder.DecodeDigitalMeasurement(version, values, index);
                    // Items decoded as null are not kept, so they are absent from the rewritten
                    // blob.
                    if (measurement != null)
                    {
                        measurements.Add(measurement);
                        timestamps[measurement.Timestamp] = true;
                    }
                }
            }

            int existingCount = measurements.Count;
            foreach (IMeasurement addition in additions)
            {
                // On duplicate timestamps the stored measurement wins, and among additions the
                // first one seen wins.
                if (!timestamps.ContainsKey(addition.Timestamp))
                {
                    measurements.Add(addition);
                    timestamps[addition.Timestamp] = true;
                }
            }
            if (measurements.Count == existingCount)
            {
                return null;
            }

            // Only the stop can change: it moves to the last measurement's time if that is later
            // than the stored stop; otherwise the stored stop and its offset are kept.
            measurements.Sort((x, y) => x.Timestamp.CompareTo(y.Timestamp));
            IMeasurement last = measurements[measurements.Count - 1];
            var period = new Period(blob.Period.StartTime, blob.Period.StartTimeOffset, last.Timestamp, last.TimestampOffset);
            if (last.Timestamp < blob.Period.StopTime)
            {
                period.StopTime = blob.Period.StopTime;
                period.StopTimeOffset = blob.Period.StopTimeOffset;
            }
            // EncodeValues writes the current version number, so a merged blob is rewritten in
            // that version whatever version it held before.
            return new Blob(period, EncodeValues(measurements, isAnalog), measurements.Count);
        }

        private static IBlob CreateBlob(List<IMeasurement> measurements, bool isAnalog)
        {
            // Requires a non-empty, time-sorted list; Encode only calls it with a non-empty run.
            IMeasurement first = measurements[0];
            IMeasurement last = measurements[measurements.Count - 1];
            var period = new Period(first.Timestamp, first.TimestampOffset, last.Timestamp, last.TimestampOffset);
            return new Blob(period, EncodeValues(measurements, isAnalog), measurements.Count);
        }

        private static byte[] EncodeValues(List<IMeasurement> measurements, bool isAnalog)
        {
            var bytes = new List<byte>(1 + measurements.Count * BlobDecoder.ItemLength(isAnalog, BlobDecoder.BlobVersionNumber));
            bytes.Add(BlobDecoder.BlobVersionNumber);
            foreach (IMeasurement measurement in measurements)
            {
                // Time, MInfoType, Value, (StateType, LimitType,) TimeOffset
                bytes.AddRange(BitConverter.GetBytes(measurement.Timestamp.ToBinary()));
                // The timestamp before this goes in as ToBinary's 8 bytes, which keep the
                // DateTimeKind; the measurement type is cast to one byte.
                bytes.Add((byte)measurement.MeasurementType);
                if (isAnalog)
                {
                    var analog = (IAnalogMeasurement)measurement;
                    bytes.AddRange(BitConverter.GetBytes(analog.Value));
                    bytes.Add((byte)analog.State);
                    bytes.Add((byte)analog.Limit);
                }
                else
                {
                    bytes.AddRange(BitConverter.GetBytes(((IDigitalMeasurement)measurement).Value));
                }
                // The offset is stored as its tick count; multi-byte fields use BitConverter, so
                // their byte order follows the machine's.
                bytes.AddRange(BitConverter.GetBytes(measurement.TimestampOffset.Ticks));
            }
            return bytes.ToArray();
        }
    }
}
