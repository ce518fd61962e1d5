using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
	/// <summary>
	/// Common base class of all device report implementations on top of the analog report.
	/// </summary>
	public abstract class DeviceAnalogReportBase : DeviceChannelReportBase, IDeviceAnalogReport
	{
		/// <summary>
		/// DeviceAnalogReportBase Parameterless Constructor.
		/// </summary>
		protected DeviceAnalogReportBase()
		{
			MinTimestamp = new DateTime(1800, 1, 1, 0, 0, 0);
			MaxTimestamp = new DateTime(1800, 1, 1, 0, 0, 0);
		}
		/// <summary>
		/// DeviceAnalogReportBase Clone Constructor.
		/// </summary>
		/// <param name="orig">Base class</param>
		protected DeviceAnalogReportBase(DeviceAnalogReportBase orig)
			:base(orig)
		{
			Min = orig.Min;
			Max = orig.Max;
			Average = orig.Average;
			MinTimestamp = orig.MinTimestamp;
			MinTimeUTCOffset = orig.MinTimeUTCOffset;
			MaxTimestamp = orig.MaxTimestamp;
			MaxTimeUTCOffset = orig.MaxTimeUTCOffset;
		}

		/// <summary>
		/// Gets the min value of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// Float value containing the min value within the report period.
		/// </value>
		public float Min { get; internal set; }
		/// <summary>
		/// Gets the min value timestamp of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// DateTime value containing the min value timestamp within the report period.
		/// </value>
		public DateTime MinTimestamp { get; internal set; }
		/// <summary>
		/// Gets the UTC offset from the min value timestamp of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// TimeSpan value containing the UTC offset from the min value timestamp within the report period.
		/// </value>
		/// <remarks>
		///		This value provide information about offset from Universal Time.
		///     Sample: device time +2h offset => +02:00:00
		/// </remarks>
		public TimeSpan MinTimeUTCOffset { get; internal set; }
		/// <summary>
		/// Gets the max value of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// Float value containing the max value within the report period.
		/// </value>
		public float Max { get; internal set; }
		/// <summary>
		/// Gets the max value timestamp of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// DateTime value containing the max value timestamp within the report period.
		/// </value>
		public DateTime MaxTimestamp { get; internal set; }
		/// <summary>
		/// Gets the UTC offset from the max value timestamp of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// TimeSpan value containing the UTC offset from the max value timestamp within the report period.
		/// </value>
		/// <remarks>
		///		This value provide information about offset from Universal Time.
		///     Sample: device time +2h offset => +02:00:00
		/// </remarks>
		public TimeSpan MaxTimeUTCOffset { get; internal set; }
		/// <summary>
		/// Gets the average value of the analog channel within the report period.
		/// </summary>
		/// <value>
		/// Float value containing the average value within the report period.
		/// </value>
		public float Average { get; internal set; }
		/// <summary>
		/// stringify this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("{0}, Min: {1}, MinTimestamp: {2}, MinTimeUTCOffset: {3}, Max: {4}, MaxTimestamp: {5}, MaxTimeUTCOffset: {6}, Average: {7}",
				base.ToString(),
				Min, MinTimestamp, MinTimeUTCOffset, Max, MaxTimestamp, MaxTimeUTCOffset, Average
			);
		}
		/// <summary>
		/// Serializes the report by using the specified writer.
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
				sw.Write(Min);
				sw.Write(MinTimestamp);
				sw.Write(MinTimeUTCOffset.Ticks);
				sw.Write(Max);
				sw.Write(MaxTimestamp);
				sw.Write(MaxTimeUTCOffset.Ticks);
				sw.Write(Average);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		
		/// <summary>
		/// Deserializes the report by using the specified reader.
		/// </summary>
		/// <param name="sr">AnalogReport SerializationReader</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				base.Deserialize(sr);
				Min = sr.ReadSingle();
				MinTimestamp = sr.ReadDateTime();
				MinTimeUTCOffset = new TimeSpan(sr.ReadInt64());
				Max = sr.ReadSingle();
				MaxTimestamp = sr.ReadDateTime();
				MaxTimeUTCOffset = new TimeSpan(sr.ReadInt64());
				Average = sr.ReadSingle();
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
	}
}
