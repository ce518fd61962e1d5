using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports
{
	/// <summary>
	/// DataManager generic analog report base containing all information about a DataManager analog channel within the report period.
	/// </summary>
	public abstract class DataManagerAnalogReportBase: DeviceAnalogReportBase
	{
		/// <summary>
		/// DataManagerAnalogReportBase Parameterless Constructor.
		/// </summary>
		protected DataManagerAnalogReportBase()
		{
			Interval = DataManagerAnalysisIntervals.Off;
		}
		/// <summary>
		/// DataManagerAnalogReportBase Clone Constructor.
		/// </summary>
		/// <param name="orig">DataManagerAnalogReportBase Instance.</param>
		protected DataManagerAnalogReportBase(DataManagerAnalogReportBase orig)
			: base(orig)
		{
			ChannelType = orig.ChannelType;
			State = orig.State;
			Limit = orig.Limit;
			Counter = orig.Counter;
			TotalCounter = orig.TotalCounter;
			Period = orig.Period;
			Interval = orig.Interval;
			Count = orig.Count;
		}

		/// <summary>
		/// Gets the channel type.
		/// </summary>
		/// <value>
		/// DataManagerChannelTypes enumeration value
		/// </value>
		public DataManagerChannelTypes ChannelType { get; internal set; }
		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <value>
		/// DataManagerAnalysisStates enumeration value.
		/// </value>
		public DataManagerAnalysisState State { get; internal set; }
		/// <summary>
		/// Gets the interval.
		/// </summary>
		/// <value>
		/// DataManagerAnalysisIntervals enumeration value.
		/// </value>
		public DataManagerAnalysisIntervals Interval { get; internal set; }
		/// <summary>
		/// Gets the limit.
		/// </summary>
		/// <value>
		/// DataManagerAnalysisLimit enumeration value.
		/// </value>
		public DataManagerAnalysisLimit Limit { get; internal set; }
		/// <summary>
		/// Gets the counter value of the channel within the period.
		/// </summary>
		/// <value>
		/// Scalar of the data stored as double value with the accuracy of 15 valid digits.
		/// You have to round of as needed. Please use the Precision value 
		/// to check which amounts of the data value are valid and store it with this accuracy.
		/// </value>
		public double Counter { get; internal set; }
		/// <summary>
		/// Gets the total counter value of the channel.
		/// </summary>
		/// <value>
		/// Scalar of the data stored as double value with the accuracy of 15 valid digits.
		/// You have to round of as needed. Please use the Precision value 
		/// to check which amounts of the data value are valid and store it with this accuracy.
		/// </value>
		public double TotalCounter { get; internal set; }
		/// <summary>
		/// Gets the total number of valid of the value within the report period.
		/// </summary>
		/// <value>
		/// Unsigned value of the count within the report period.
		/// </value>
		public uint Count { get; internal set; }

		/// <summary>
		/// Serializes the report by using the specified writer.
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				// Serialize Common Base Class
				base.Serialize(sw);

				// Serialize Members
				sw.Write(Counter);
				sw.Write(TotalCounter);
				sw.Write((Int32)ChannelType);
				sw.Write((Int32)State);
				sw.Write((Int32)Limit);
				// Given in 100ns intervals.
				sw.Write(Period.TotalSeconds * TimeSpan.TicksPerSecond);
				sw.Write((Int32)Interval);
				sw.Write(Count);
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
				// Serialize Common Base Class
				base.Deserialize(sr);
				Counter = sr.ReadDouble();
				TotalCounter = sr.ReadDouble();
				ChannelType = (DataManagerChannelTypes)sr.ReadInt32();
				State = (DataManagerAnalysisState)sr.ReadInt32();
				Limit = (DataManagerAnalysisLimit)sr.ReadInt32();
				// Given in 100ns intervals.
				Period = new TimeSpan((long)sr.ReadDouble());
				Interval = (DataManagerAnalysisIntervals)sr.ReadInt32();
				Count = sr.ReadUInt32();
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// stringify this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("{0}, ChannelType: {1}, State: {2}, Interval: {3}, Limit: {4}, Counter: {5}, TotalCounter: {6}, IsHour25: {7}",
				base.ToString(), ChannelType, State, Interval, Limit, Counter, TotalCounter, IsHour25);
		}
	}
}
