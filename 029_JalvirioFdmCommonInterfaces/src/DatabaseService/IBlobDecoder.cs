using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	/// <summary>
	/// IBlobDecoder.
	/// </summary>
	public interface IBlobDecoder
	{
		/// <summary>
		/// Gets the analog measurements.
		/// </summary>
		/// <value>The analog measurements.</value>
		IList<IAnalogMeasurement> AnalogMeasurements { get; }

		/// <summary>
		/// Gets the digital measurements.
		/// </summary>
		/// <value>The digital measurements.</value>
		IList<IDigitalMeasurement> DigitalMeasurements { get; }

		/// <summary>
		/// Gets a value indicating whether this instance contains manipulated data.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance contains manipulated data; otherwise, <c>false</c>.
		/// </value>
		bool ContainsManipulatedData { get; }

		/// <summary>
		/// Decodes the specified blob.
		/// </summary>
		/// <param name="blob">The blob.</param>
		/// <param name="isAnalog">if true the blob contains analog measurements.</param>
		/// <param name="timeSpan">The delivered time span is used to get the channel from the blobs.
		/// The channel is stored in the BlobDecoder to set the channel for every measurement.
		/// It also stores the measuring time span. During decoding the analog and digital measurements,
		/// the first measurement gets the start time of the time span and the last measurement gets
		/// the stop time of the time span. The measurements in between are evenly spreaded over the time span.</param>
		void Decode(IBlob blob, IPeriod timeSpan, bool isAnalog);

		/// <summary>
		/// Decodes the specified blobs.
		/// </summary>
		/// <param name="blobs">The blobs.</param>
		/// <param name="timeSpan">The time span.</param>
		/// <param name="isAnalog">if set to <c>true</c> [is analog].</param>
		void Decode(IList<IBlob> blobs, IPeriod timeSpan, bool isAnalog);
	}
}
