using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
	/// <summary>
	/// Common base class of all device report implementations. 
	/// </summary>
	public abstract class DeviceReportBase : IDeviceReport
	{
		/// <summary>
		/// Clone this instance.
		/// DeviceReportBase itself is supporting full deep cloning.
		/// </summary>
		/// <returns>Object</returns>
		public abstract object Clone();

		protected DeviceReportBase(){}
		/// <summary>
		/// DeviceReportBase Clone Constructor.
		/// </summary>
		/// <param name="orig">IDeviceReport</param>
		protected DeviceReportBase(IDeviceReport orig)
		{
			Begin = orig.Begin;
			End = orig.End;
			Type = orig.Type;
			Period = orig.Period;
			BeginUTCOffset = orig.BeginUTCOffset;
			EndUTCOffset = orig.EndUTCOffset;
			IsHour25 = orig.IsHour25;
		}

		/// <summary>
		/// Gets the Device 25th hour support flag.
		/// </summary>
		/// <value>
		///   <c>true</c> if device support 25th hour on the value; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>This flag is required to support analysis in a special format for the german market.
		/// Every hour will containing an additional value at midnight as 25th value.</remarks>
		public bool IsHour25 { get; internal set; }
		/// <summary>
		/// Gets the report period.
		/// </summary>
		/// <value>
		/// The report period.
		/// </value>
		public TimeSpan Period { get; internal set; }
		/// <summary>
		/// Gets the Begin Timestamp.
		/// </summary>
		/// <value>
		/// The Begin Timestamp.
		/// </value>
		public DateTime Begin { get; internal set; }
		/// <summary>
		/// Gets the UTC offset from the Begin Timestamp.
		/// </summary>
		/// <value>
		/// The Begin TimeSpan.
		/// </value>
		/// <remarks>
		///		This value provide information about offset from Universal Time.
		///     Sample: device time +2h offset => +02:00:00
		/// </remarks>
		public TimeSpan BeginUTCOffset { get; internal set; }
		/// <summary>
		/// Gets the End Timestamp.
		/// </summary>
		/// <value>
		/// The End Timestamp.
		/// </value>
		public DateTime End { get; internal set; }
		/// <summary>
		/// Gets the UTC offset from the End Timestamp.
		/// </summary>
		/// <value>
		/// The End TimeSpan.
		/// </value>
		/// <remarks>
		///		This value provide information about offset from Universal Time.
		///     Sample: device time +2h offset => +02:00:00
		/// </remarks>
		public TimeSpan EndUTCOffset { get; internal set; }
		/// <summary>
		/// Gets the report type.
		/// </summary>
		/// <value>
		/// The report type.
		/// </value>
		public ReportTypes Type { get; internal set; }

		/// <summary>
		/// stringify this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{

			return string.Format("IsHour25: {0}, Period: {1}, Begin: {2}, BeginUTCOffset: {3}, End: {4}, EndUTCOffset: {5}, Type: {6}",
				IsHour25, Period, Begin, BeginUTCOffset, End, EndUTCOffset, Type);

		}
		/// <summary>
		/// Serializes the report by using the specified writer.
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public virtual void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(Begin);
				sw.Write(BeginUTCOffset.Ticks);
				sw.Write(End);
				sw.Write(EndUTCOffset.Ticks);
				sw.Write((Int32)Type);
				sw.Write(Period.Ticks);
				sw.Write(IsHour25);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// Deserializes the report by using the specified reader.
		/// </summary>
		/// <param name="sr">SerializationReader</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public virtual void Deserialize(SerializationReader sr)
		{
			try
			{
				Begin = sr.ReadDateTime();
				BeginUTCOffset = new TimeSpan(sr.ReadInt64());
				End = sr.ReadDateTime();
				EndUTCOffset = new TimeSpan(sr.ReadInt64());
				Type = (ReportTypes)sr.ReadInt32();
				Period = new TimeSpan(sr.ReadInt64());
				IsHour25 = sr.ReadBoolean();
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// DeviceReportBase report type enumeration.
		/// </summary>
		public enum ReportTypes
		{
			/// <summary>
			/// Report type is not set.
			/// </summary>
			None = -1,
			/// <summary>
			/// Report type is intermediate (#1).
			/// </summary>
			Intermediate = 0,
			/// <summary>
			/// Report type is daily (#2).
			/// </summary>
			Daily = 1,
			/// <summary>
			/// Report type is monthly (#3).
			/// </summary>
			Monthly = 2,
			/// <summary>
			/// Report type is yearly (#4).
			/// </summary>
			Yearly = 3,
			/// <summary>
			/// Report type is billing date (#5).
			/// </summary>
			BillingDate = 4,
			/// <summary>
			/// Report type is weekly (#6).
			/// </summary>
			Weekly = 5,
			/// <summary>
			/// Report type is specific external value (#7).
			/// </summary>
			External = 6,
			/// <summary>
			/// Report type is minimum 1 (#8).
			/// </summary>
			Min1 = 7,
			/// <summary>
			/// Report type is minimum 2 (#9).
			/// </summary>
			Min2 = 8,
			/// <summary>
			/// Report type is minimum 3 (#10).
			/// </summary>
			Min3 = 9,
			/// <summary>
			/// Report type is minimum 4 (#11).
			/// </summary>
			Min4 = 10,
			/// <summary>
			/// Report type is minimum 5 (#12).
			/// </summary>
			Min5 = 11,
			/// <summary>
			/// Report type is minimum 10 (#13).
			/// </summary>
			Min10 = 12,
			/// <summary>
			/// Report type is minimum 15 (#14).
			/// </summary>
			Min15 = 13,
			/// <summary>
			/// Report type is minimum 30 (#15).
			/// </summary>
			Min30 = 14,
			/// <summary>
			/// Report type is hour 1 (#16).
			/// </summary>
			Hour1 = 15,
			/// <summary>
			/// Report type is hour 2 (#17).
			/// </summary>
			Hour2 = 16,
			/// <summary>
			/// Report type is hour 3 (#18).
			/// </summary>
			Hour3 = 17,
			/// <summary>
			/// Report type is hour 4 (#19).
			/// </summary>
			Hour4 = 18,
			/// <summary>
			/// Report type is hour 6 (#20).
			/// </summary>
			Hour6 = 19,
			/// <summary>
			/// Report type is hour 8 (#21).
			/// </summary>
			Hour8 = 20,
			/// <summary>
			/// Report type is hour 12 (#22).
			/// </summary>
			Hour12 = 21,
			/// <summary>
			/// Report type is intermediate 2 (#23).
			/// </summary>
			Intermediate2 = 22,
			/// <summary>
			/// Report type is intermediate 3 (#24).
			/// </summary>
			Intermediate3 = 23,
			/// <summary>
			/// Report type is intermediate 4 (#25).
			/// </summary>
			Intermediate4 = 24,
			/// <summary>
			/// Report type is specific external value 2 (#26).
			/// </summary>
			External2 = 25,
			/// <summary>
			/// Report type is specific external value 3 (#27).
			/// </summary>
			External3 = 26,
			/// <summary>
			/// Report type is specific external value 4 (#28).
			/// </summary>
			External4 = 27,
			AdditionalHour,
			Batch,
			DailySumDailyCutTotalizing,
			DailySumDailyRecordIntervalLast,
			DailySumIntervalTotalizing,
			DifferenceDailyCutDivision,
			DifferenceIntervalDivision,
			EndValue,
			HalfYear,
			Hour,
			Input,
			Interval,
			IntervalTotalizing,
			Manual,
			Minute,
			Period,
			Quarter,
			ScaledValue,
			Shift,
			Signal,
			SummerTime,
			SupplyPower,
			TimeChange,
			Undefined,
			WinterTime
		}
	}
}
