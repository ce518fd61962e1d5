/*
 * Round-trips measurements through the blob encoder and the decoders, and checks how new
 * measurements merge into a stored blob and how deleting a time range shrinks one. Every
 * measurement is placed at a minute offset from the fixed Start time, which makes periods and
 * timestamps easy to predict.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class BlobTests
  {
    private static readonly DateTime Start = new DateTime(2024, 3, 1, 10, 0, 0);

    private static IAnalogMeasurement Analog(int minute, float value)
    {
      // State, limit and offset are set to non-default values so that a field lost in encoding
      // shows up after decoding.
      return new AnalogMeasurement { Timestamp = Start.AddMinutes(minute), Value = value, State = (StateType)2, Limit = (LimitType)1, TimestampOffset = TimeSpan.FromHours(1) };
    }

    /// <summary>
    /// Covers the whole DateTime range, so decoding never cuts off a value.
    /// </summary>
    private static readonly Period Everything = new Period(DateTime.MinValue, DateTime.MaxValue);

    [Fact]
    public void EncodedMeasurementsAreReadBackByTheDecoders()
    {
      // The input is out of time order (minutes 2, 0, 1). It yields one new blob spanning minutes
      // 0 to 2, and decoding returns the values in time order: 1.25, -3, 7.5.
      var encoder = new BlobEncoder(new List<IAnalogMeasurement> { Analog(2, 7.5f), Analog(0, 1.25f), Analog(1, -3f) }, new List<IBlob>());

      IBlob blob = Assert.Single(encoder.NewBlobs);
      Assert.Empty(encoder.MergedBlobs);
      Assert.Equal(3, blob.ValueCount);
      Assert.Equal(Start, blob.Period.StartTime);
      Assert.Equal(Start.AddMinutes(2), blob.Period.StopTime);

      var decoder = new BlobDecoder();
      decoder.Decode(blob, Everything, true);
      var values = decoder.AnalogMeasurements;
      Assert.Equal(new[] { 1.25f, -3f, 7.5f }, new[] { values[0].Value, values[1].Value, values[2].Value });
      Assert.Equal(Start.AddMinutes(1), values[1].Timestamp);
      Assert.Equal((StateType)2, values[1].State);
      Assert.Equal((LimitType)1, values[1].Limit);
      Assert.Equal(TimeSpan.FromHours(1), values[1].TimestampOffset);

      var timestamps = new ExtendedTimestampBlobDecoder();
      var additional = Analog(3, 0f);
      additional.MeasurementType = MeasurementType.IsAdditionalHour;
      // The additional-hour mark survives encoding on the second measurement only, at minute 3.
      timestamps.Decode(new BlobEncoder(new List<IAnalogMeasurement> { Analog(0, 0f), additional }, new List<IBlob>()).NewBlobs, Everything, true);
      Assert.False(timestamps.Timestamps[0].IsAdditionalHour);
      Assert.True(timestamps.Timestamps[1].IsAdditionalHour);
      Assert.Equal(Start.AddMinutes(3), timestamps.Timestamps[1].TimeStamp);

      var digital = new BlobEncoder(new List<IDigitalMeasurement> { new DigitalMeasurement { Timestamp = Start, Value = true } }, new List<IBlob>());
      // The same decoder is reused for a digital blob; here the third argument is false.
      decoder.Decode(digital.NewBlobs, Everything, false);
      Assert.True(Assert.Single(decoder.DigitalMeasurements).Value);
    }

    [Fact]
    public void MeasurementsInsideAStoredBlobAreMergedIntoItAndDuplicatesSkipped()
    {
      // The stored blob spans minutes 0 to 10.
      IBlob stored = Assert.Single(new BlobEncoder(new List<IAnalogMeasurement> { Analog(0, 1f), Analog(10, 2f) }, new List<IBlob>()).NewBlobs);

      // Three cases: minute 0 already exists, minute 5 lies inside the stored span, and minute 20
      // lies outside it.
      var encoder = new BlobEncoder(new List<IAnalogMeasurement> { Analog(0, 9f), Analog(5, 3f), Analog(20, 4f) }, new List<IBlob> { stored });

      IBlob merged = Assert.Single(encoder.MergedBlobs);
      Assert.Equal(stored.Period.StartTime, merged.Period.StartTime);
      Assert.Equal(3, merged.ValueCount);
      var decoder = new BlobDecoder();
      decoder.Decode(merged, Everything, true);
      // The stored value at minute 0 is kept and the new 9 is dropped, giving 1, 3, 2 over three
      // values. Minute 20 goes into a new blob of its own.
      Assert.Equal(new[] { 1f, 3f, 2f }, new[] { decoder.AnalogMeasurements[0].Value, decoder.AnalogMeasurements[1].Value, decoder.AnalogMeasurements[2].Value });

      IBlob added = Assert.Single(encoder.NewBlobs);
      Assert.Equal(Start.AddMinutes(20), added.Period.StartTime);
      Assert.Equal(1, added.ValueCount);

      // A measurement whose minute is already stored produces no merged blob.
      Assert.Empty(new BlobEncoder(new List<IAnalogMeasurement> { Analog(10, 5f) }, new List<IBlob> { stored }).MergedBlobs);
    }
    [Fact]
    public void DeletingATimeRangeLeavesTheOtherMeasurements()
    {
      IBlob stored = Assert.Single(new BlobEncoder(new List<IAnalogMeasurement> { Analog(0, 1f), Analog(5, 2f), Analog(10, 3f) }, new List<IBlob>()).NewBlobs);

      // Deleting minutes 4 to 6 removes only the minute-5 value. Values 1 and 3 remain, and the
      // non-reduced range still ends at the stored blob's stop time.
      var reduced = Assert.Single(BlobDeleter.DeleteTimeRange(new List<BlobWithChecksum> { new BlobWithChecksum(stored, true) }, new Period(Start.AddMinutes(4), Start.AddMinutes(6)), true));

      Assert.Equal(2, reduced.Blob.Blob.ValueCount);
      Assert.Equal(stored.Period.StopTime, reduced.NonReducedTimeRange.StopTime);
      var decoder = new BlobDecoder();
      decoder.Decode(reduced.Blob.Blob, Everything, true);
      Assert.Equal(new[] { 1f, 3f }, new[] { decoder.AnalogMeasurements[0].Value, decoder.AnalogMeasurements[1].Value });
    }
  }
}
