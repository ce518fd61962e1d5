/*
 * Rebuilds blobs so that only measurements whose timestamps fall outside a given period remain,
 * keeping each blob's checksum flag and original period alongside. DeleteTimeRange walks the list
 * and hands each blob to DeleteTimeRangeFromBlob. That method reads the header byte and steps
 * through fixed-size items decoded by BlobDecoder. It copies the surviving item bytes after the
 * header and builds a new Blob from them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public static class BlobDeleter
	{
		public static IList<ReducedBlob> DeleteTimeRange(IList<BlobWithChecksum> blobs, IPeriod timeSpan, bool isAnalog)
		{
			var resultList = new List<ReducedBlob>(blobs.Count);
			foreach (var blob in blobs)
			{
				var result = DeleteTimeRangeFromBlob(blob.Blob, timeSpan, isAnalog);
				var reducedBlob = new BlobWithChecksum(result, blob.IsChecksumValid);
				// The original period is passed along so callers still know the span the blob
				// covered before reduction.
				resultList.Add(new ReducedBlob(reducedBlob, blob.Blob.Period));
			}
			return resultList;
		}

		
		private static IBlob DeleteTimeRangeFromBlob(IBlob inputBlob, IPeriod timeRange, bool isAnalog)
		{
			var inputValues = inputBlob.Values;
			// Only header values 0 and 1 are accepted; a null or empty payload is rejected the
			// same way.
			if (inputValues == null || inputValues.Length == 0 || inputValues[0] > 1)
			{
				throw new ArgumentException("Unknown Blob header!", "inputBlob");
			}

			var header = inputValues[0];
			var newRawBlob = new List<byte> { header }; // Only EXTENDED_TIMESTAMP_FLAG at the moment...
			var deletedMeasurementCount = 0;
			// Starts inverted, from the latest to the earliest possible time, so the first copied
			// timestamp pulls both bounds onto itself.
			var deletedMeasurementTimeSpan = new Period(Period.AllDataAvailable.StopTime, Period.AllDataAvailable.StartTime);
			var index = 1;
			var itemLength = BlobDecoder.ItemLength(isAnalog, header);
			while (index < inputValues.Length)
			{
				IMeasurement measurement;
				if (isAnalog)
				{
					measurement = BlobDecoder.DecodeAnalogMeasurement(header, inputValues, index);
				}
				else
				{
					measurement = BlobDecoder.DecodeDigitalMeasurement(header, inputValues, index);
				}
				
				// Both bounds are inclusive: a timestamp equal to StartTime or StopTime is
				// dropped, and every other item is copied and counted.
				if (measurement.Timestamp < timeRange.StartTime || timeRange.StopTime < measurement.Timestamp)
				{
					var itemValues = new byte[itemLength];
					Array.Copy(inputValues, index, itemValues, 0, itemLength);
					newRawBlob.AddRange(itemValues);
					if (measurement.Timestamp < deletedMeasurementTimeSpan.StartTime)
					{
						deletedMeasurementTimeSpan.StartTime = measurement.Timestamp;
					}
					if (deletedMeasurementTimeSpan.StopTime < measurement.Timestamp)
					{
						deletedMeasurementTimeSpan.StopTime = measurement.Timestamp;
					}
					deletedMeasurementCount++;
				}
				index += BlobDecoder.ItemLength(isAnalog, header);
			}
			return new Blob(deletedMeasurementTimeSpan, newRawBlob.ToArray(), deletedMeasurementCount);
		}
	}
}
