namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
	using System;
	using System.IO;
	using System.Runtime.Serialization;
	using Jalvirio.Fdm.Common.Interfaces;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
	using Jalvirio.Fdm.Common.Interfaces.Enums;
	using Jalvirio.Fdm.Common.Interfaces.Exceptions;

	/// <summary>
	/// Report class containing all report entries for ReportId using ReportType as the aggregation method.
	/// This report is normalized for easyer traversing and manipulation.
	/// </summary>
	[Serializable]
	public class AnalogChannelReport : ReportBase, IAnalogChannelReport, IDigitalChannelReport, IEquatable<IDigitalChannelReport>, IBinaryDataAccess, IEquatable<IAnalogChannelReport>, ISerializable
	{
		#region Version Management

		/// <summary>
		/// Version of this class.
		/// </summary>
		private const byte FdmVersionNumber = 3;

		#endregion Version Management

		/// <summary>
		/// Initializes a new instance of the <see cref="AnalogChannelReport"/> class.
		/// </summary>
		public AnalogChannelReport()
		{
		}

		/// <summary>
		/// Gets or sets the minimum.
		/// </summary>
		/// <value>The minimum.</value>
		public Single Min
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public DateTime MinTimestamp
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public TimeSpan MinTimestampOffset
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the maximum.
		/// </summary>
		/// <value>The maximum.</value>
		public Single Max
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the max timestamp.
		/// </summary>
		/// <value>The max timestamp.</value>
		public DateTime MaxTimestamp
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the max timestamp.
		/// </summary>
		/// <value>The max timestamp.</value>
		public TimeSpan MaxTimestampOffset
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the average.
		/// </summary>
		/// <value>The average.</value>
		public Single Average
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets type of the value state.
		/// </summary>
		/// <value>State.</value>
		public StateType ValueState
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets type of the value limit.
		/// </summary>
		/// <value>Limit.</value>
		public LimitType ValueLimit
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets type of the value mode.
		/// </summary>
		/// <value> Mode. </value>
		public CounterType ValueMode
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the counter.
		/// </summary>
		/// <value>The Counter.</value>
		public Double Counter
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the total counter for day, month, year.
		/// </summary>
		/// <value>The Counter.</value>
		public Double TotalCounter
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets type of the counter state.
		/// </summary>
		/// <value> The state. </value>
		public StateType CounterState
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets type of the counter limit.
		/// </summary>
		/// <value>The limit.</value>
		public LimitType CounterLimit
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets type of the counter mode.
		/// </summary>
		/// <value>The mode.</value>
		public CounterType CounterMode
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the precision.
		/// </summary>
		/// <value>The precision.</value>
		public byte Precision
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the batch information.
		/// </summary>
		/// <value>The batch information.</value>
		public IAnalogChannelReportBatch BatchInformation
		{
			get; set;
		}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AnalogChannelReport"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public AnalogChannelReport(SerializationInfo info, StreamingContext context)
		{
			byte version = info.GetByte("FdmVersionNumber");

			DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
			Min = info.GetSingle("Min");
			MinTimestamp = info.GetDateTime("MinTimestamp");
			Max = info.GetSingle("Max");
			MaxTimestamp = info.GetDateTime("MaxTimestamp");
			Average = info.GetSingle("Average");
			ValueState = (StateType)info.GetValue("ValueState", typeof(StateType));
			ValueLimit = (LimitType)info.GetValue("ValueLimit", typeof(LimitType));
			ValueMode = (CounterType)info.GetValue("ValueMode", typeof(CounterType));
			Counter = info.GetDouble("Counter");
			TotalCounter = info.GetDouble("TotalCounter");
			Precision = info.GetByte("Precision");
			CounterState = (StateType)info.GetValue("CounterState", typeof(StateType));
			CounterLimit = (LimitType)info.GetValue("CounterLimit", typeof(LimitType));
			CounterMode = (CounterType)info.GetValue("CounterMode", typeof(CounterType));
			StartTime = info.GetDateTime("StartTime");
			StopTime = info.GetDateTime("StopTime");
			AnalysisKind = (AnalysisType)info.GetValue("AnalysisKind", typeof(AnalysisType));

			// Added in version 0
			if (version > 0)
			{
				Int64 ticks = info.GetInt64("Timespan");
				TimePeriod = new TimeSpan(ticks);
				IsAdditionalHour = info.GetBoolean("IsAdditionalHour");
			}

			// Added in version 1
			if (version > 1)
			{
				StartTimeOffset = new TimeSpan(info.GetInt64("StartTimeOffset"));
				StopTimeOffset = new TimeSpan(info.GetInt64("StopTimeOffset"));
				MinTimestampOffset = new TimeSpan(info.GetInt64("MinTimestampOffset"));
				MaxTimestampOffset = new TimeSpan(info.GetInt64("MaxTimestampOffset"));
			}

			// Added in version 2
			if (version > 2)
			{
				BatchInformation = new AnalogChannelReportBatch(info, context);
			}
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			
			info.AddValue("FdmVersionNumber", FdmVersionNumber);
			info.AddValue("DataIntegrity", DataIntegrity);
			info.AddValue("Min", Min);
			info.AddValue("MinTimestamp", MinTimestamp);
			info.AddValue("Max", Max);
			info.AddValue("MaxTimestamp", MaxTimestamp);
			info.AddValue("Average", Average);
			info.AddValue("ValueState", ValueState);
			info.AddValue("ValueLimit", ValueLimit);
			info.AddValue("ValueMode", ValueMode);
			info.AddValue("Counter", Counter);
			info.AddValue("TotalCounter", TotalCounter);
			info.AddValue("Precision", Precision);
			info.AddValue("CounterState", CounterState);
			info.AddValue("CounterLimit", CounterLimit);
			info.AddValue("CounterMode", CounterMode);
			info.AddValue("StartTime", StartTime);
			info.AddValue("StopTime", StopTime);
			info.AddValue("AnalysisKind", AnalysisKind);
			
			// Added in version 0
			info.AddValue("Timespan", TimePeriod.Ticks);
			info.AddValue("IsAdditionalHour", IsAdditionalHour);

			// Added in version 1
			info.AddValue("StartTimeOffset", StartTimeOffset.Ticks);
			info.AddValue("StopTimeOffset", StopTimeOffset.Ticks);
			info.AddValue("MinTimestampOffset", MinTimestampOffset.Ticks);
			info.AddValue("MaxTimestampOffset", MaxTimestampOffset.Ticks);

			// Added in version 2
			((AnalogChannelReportBatch)(BatchInformation ?? new AnalogChannelReportBatch())).GetObjectData(info, context);
		}
		#endregion

		#region IEquatable<IAnalogChannelReport> Members

		/// <summary>
		/// Determines whether the specified <see cref="IAnalogChannelReport"/> is equal to the current <see cref="IAnalogChannelReport"/>.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="other">The other.</param>
		public bool Equals(Interfaces.BusinessEntities.Reports.IAnalogChannelReport other)
		{
			if (other == null)
			{
				return false;
			}

			bool isEqual = Equals((IDigitalChannelReport)other);

			if (!isEqual)
			{
				return false;
			}

			// value
			isEqual = Min == other.Min
				&& MinTimestamp == other.MinTimestamp
				&& MinTimestampOffset == other.MinTimestampOffset
				&& Max == other.Max
				&& MaxTimestamp == other.MaxTimestamp
				&& MaxTimestampOffset == other.MaxTimestampOffset
				&& StartTime == other.StartTime
				&& StartTimeOffset == other.StartTimeOffset
				&& StopTime == other.StopTime
				&& StopTimeOffset == other.StopTimeOffset
				&& Average == other.Average
				&& ValueState == other.ValueState
				&& ValueLimit == other.ValueLimit
				&& ValueMode == other.ValueMode
				&& TimePeriod == other.TimePeriod;
			
			if (!isEqual)
			{
				return false;
			}

			if (BatchInformation == null)
			{
				return other.BatchInformation == null;
			}

			return ((IEquatable<IAnalogChannelReportBatch>)BatchInformation).Equals(other.BatchInformation);
		}
		#endregion

		#region IEquatable<IDigitalChannelReport> Members

		/// <summary>
		/// Determines whether the specified <see cref="IDigitalChannelReport"/> is equal to the current <see cref="IDigitalChannelReport"/>.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="other">The other.</param>
		public bool Equals(IDigitalChannelReport other)
		{
			if (other == null)
			{
				return false;
			}

			bool isEqual = 
				DataIntegrity == other.DataIntegrity
				&& StartTime == other.StartTime
				&& StartTimeOffset == other.StartTimeOffset
				&& StopTime == other.StopTime
				&& StopTimeOffset == other.StopTimeOffset
				&& AnalysisKind == other.AnalysisKind
				&& Counter == other.Counter
				&& TotalCounter == other.TotalCounter
				&& CounterState == other.CounterState
				&& CounterLimit == other.CounterLimit
				&& CounterMode == other.CounterMode
				&& Precision == other.Precision
				&& IsAdditionalHour == other.IsAdditionalHour;
			
			return isEqual;
		}
		#endregion

		/// <summary>
		/// Writes the binary data.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteBinaryData(BinaryWriter writer)
		{
			if (writer == null)
			{
				return;
			}

			writer.Write(FdmVersionNumber);
			writer.Write((byte)DataIntegrity);
			
			writer.Write(Min);
			writer.Write(MinTimestamp.ToBinary());
			writer.Write(Max);
			writer.Write(MaxTimestamp.ToBinary());
			writer.Write(Average);
			writer.Write((byte)ValueState);
			writer.Write((byte)ValueLimit);
			writer.Write((byte)ValueMode);
			writer.Write(Counter);
			writer.Write(TotalCounter);
			writer.Write(Precision);
			writer.Write((byte)CounterState);
			writer.Write((byte)CounterLimit);
			writer.Write((byte)CounterMode);
			writer.Write(StartTime.ToBinary());
			writer.Write(StopTime.ToBinary());
			writer.Write((byte)AnalysisKind);
			
			// Added in version 0
			writer.Write(TimePeriod.Ticks);
			writer.Write(IsAdditionalHour);

			// Added in version 1
			writer.Write(StartTimeOffset.Ticks);
			writer.Write(StopTimeOffset.Ticks);
			writer.Write(MinTimestampOffset.Ticks);
			writer.Write(MaxTimestampOffset.Ticks);

			// Added in version 2
			writer.Write(BatchInformation == null);

			if (BatchInformation != null)
			{
				BatchInformation.WriteBinaryData(writer);
			}
		}

		/// <summary>
		/// Reads the binary data.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void ReadBinaryData(BinaryReader reader)
		{
			if (reader == null)
			{
				return;
			}
			
			byte version = reader.ReadByte();
			DataIntegrity = (DataIntegrityType)reader.ReadByte();
			Min = reader.ReadSingle();
			MinTimestamp = DateTime.FromBinary(reader.ReadInt64());
			Max = reader.ReadSingle();
			MaxTimestamp = DateTime.FromBinary(reader.ReadInt64());
			Average = reader.ReadSingle();
			ValueState = (StateType)reader.ReadByte();
			ValueLimit = (LimitType)reader.ReadByte();
			ValueMode = (CounterType)reader.ReadByte();
			Counter = reader.ReadDouble();
			TotalCounter = reader.ReadDouble();
			Precision = reader.ReadByte();
			CounterState = (StateType)reader.ReadByte();
			CounterLimit = (LimitType)reader.ReadByte();
			CounterMode = (CounterType)reader.ReadByte();
			StartTime = DateTime.FromBinary(reader.ReadInt64());
			StopTime = DateTime.FromBinary(reader.ReadInt64());
			AnalysisKind = (AnalysisType)reader.ReadByte();
			
			// Added in version 0
			if (version > 0)
			{
				Int64 ticks = reader.ReadInt64();
				TimePeriod = new TimeSpan(ticks);
				IsAdditionalHour = reader.ReadBoolean();
			}

			// Added in version 1
			if (version > 1)
			{
				StartTimeOffset = new TimeSpan(reader.ReadInt64());
				StopTimeOffset = new TimeSpan(reader.ReadInt64());
				MinTimestampOffset = new TimeSpan(reader.ReadInt64());
				MaxTimestampOffset = new TimeSpan(reader.ReadInt64());
			}

			// Added in version 2
			if (version > 2)
			{
				bool isEntityNull = reader.ReadBoolean();
				if (!isEntityNull)
				{
					BatchInformation = new AnalogChannelReportBatch();
					BatchInformation.ReadBinaryData(reader);
				}
			}
		}
	}
}
