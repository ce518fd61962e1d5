using System;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic {
	/// <summary>
	/// Class for the automatic job triggers.
	/// </summary>
	[Serializable]
	[AutomaticQuery(Name = "Update", Query = "UPDATE \"AutomaticJobTrigger\" SET \"eventPeriod\"= @eventPeriod, \"interval\"=@interval, \"month\"=@month, \"day\"=@day, " +
		"\"hour\"=@hour, \"min\"=@min, \"sec\"=@sec WHERE \"id\"=@id;",
					Params = "eventPeriod;interval;month;day;hour;min;sec;id", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Update)]
	[AutomaticQuery(Name = "Insert", Query = "INSERT INTO \"AutomaticJobTrigger\" (\"eventPeriod\", \"interval\", \"month\", \"day\", \"hour\", \"min\", \"sec\") " +
					"VALUES (@eventPeriod, @interval, @month, @day, @hour, @min, @sec)  RETURNING \"id\";",
					Params = "eventPeriod;interval;month;day;hour;min;sec", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Insert)]
	[AutomaticQuery(
		"Delete",
		"DELETE FROM \"AutomaticJobTrigger\" WHERE \"id\"=@id;",
		"id",
		AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		AutomaticQueryAttribute.QueryKeys.Delete)]
	[AutomaticQuery("Insert", "INSERT INTO \"AutomaticJobTrigger\" (\"eventPeriod\", \"interval\", \"month\", \"day\", \"hour\", \"min\", \"sec\") " +
					"VALUES (@eventPeriod, @interval, @month, @day, @hour, @min, @sec); SELECT SCOPE_IDENTITY();",
		"eventPeriod;interval;month;day;hour;min;sec",
		AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		AutomaticQueryAttribute.QueryKeys.Insert)]
	[AutomaticQuery(
		"Delete",
		"DELETE FROM \"AutomaticJobTrigxer\" j WHERE j.id=:id",
		"id",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Delete)]
	[AutomaticQuery(Name = "Delete", Query = "DELETE FROM \"AutomaticJobTrigger\" WHERE \"id\"=@id;", Params = "id", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Delete)]
	[AutomaticQuery("Insert", "BEGIN INSERT INTO \"AutomaticJobTrigxer\" (id, eventPeriod, interval, month, day, hour, min, sec) VALUES (automaticjobtrigxer_seq.NEXTVAL, :eventPeriod, :interval, :month, :day, " +
					":hour, :min, :sec); SELECT automaticjobtrigxer_seq.CURRVAL INTO :1 FROM DUAL; END;",
		"eventPeriod;interval;month;day;hour;min;sec;id",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Insert)]
				[AutomaticQuery("Update", "UPDATE \"AutomaticJobTrigger\" SET \"eventPeriod\"= @eventPeriod, \"interval\"=@interval, \"month\"=@month, \"day\"=@day, \"hour\"=@hour, \"min\"=@min, \"sec\"=@sec WHERE \"id\"=@id;",
		"eventPeriod;interval;month;day;hour;min;sec;id",
		AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		AutomaticQueryAttribute.QueryKeys.Update)]
	[AutomaticQuery(
		"Update",
		"UPDATE \"AutomaticJobTrigxer\" SET eventPeriod=:eventPeriod, interval=:interval, month=:month, day=:day, hour=:hour, min=:min, sec=:sec WHERE \"AutomaticJobTrigxer\".id=:id",
		"eventPeriod;interval;month;day;hour;min;sec;id",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Update)]
	public sealed class AutomaticJobTrigger : IAutomaticJobTrigger, ISerializable {
		/// <summary>Logger for the class.</summary>
		private readonly EventLogger logger = EventLogger.Instance;

		/// <summary>
		/// Initializes a new instance of the <see cref="AutomaticJobTrigger"/> class.
		/// </summary>
		public AutomaticJobTrigger() {
			Interval = 1;
			EventPeriod = AutomaticTriggerTimeEvents.Daily;
			Hour = 9;
			Min = 0;
			Sec = 0;
			Month = 0;
		}

		/// <summary>Copy constructor.</summary>
		/// <param name="orig">The originally.</param>
		public AutomaticJobTrigger(AutomaticJobTrigger orig) : this() {
			EventPeriod = orig.EventPeriod;
			Day = orig.Day;
			Hour = orig.Hour;
			Id = orig.Id;
			Interval = orig.Interval;
			Min = orig.Min;
			Sec = orig.Sec;
			Month = orig.Month;
		}

		/// <summary>Initializes a new instance of the <see cref="AutomaticJobTrigger"/> class.</summary>
		/// <param name="objs">The object data.</param>
		/// <exception cref="System.ArgumentException">If the object data is malformed, an exception is thrown.</exception>
		public AutomaticJobTrigger(params object[] objs) {
			if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) ||
			    ((string[]) objs[0]).Length != ((object[]) objs[1]).Length)
				throw logger.Fatal(new ArgumentException("Can't initialize AutomaticJobTrigger! Invalid arguments"));

			try {
				for (int i = 0; i < ((string[]) objs[0]).Length; i++) {
					switch (((string[]) objs[0])[i].ToLower()) {
						case "triggerid":
							if (((object[]) objs[1])[i] is decimal) Id = Convert.ToInt64((decimal) ((object[]) objs[1])[i]);
							else Id = Convert.ToInt64(((object[]) objs[1])[i]);
							break;
						case "eventperiod":
							EventPeriod =
								(AutomaticTriggerTimeEvents)Enum.Parse(typeof (AutomaticTriggerTimeEvents), ((object[]) objs[1])[i].ToString());
							break;
						case "interval":
							Interval = Convert.ToInt16(((object[]) objs[1])[i]);
							break;
						case "month":
							Month = Convert.ToInt16(((object[]) objs[1])[i]);
							break;
						case "day":
							Day = Convert.ToInt16(((object[]) objs[1])[i]);
							break;
						case "hour":
							Hour = Convert.ToInt16(((object[]) objs[1])[i]);
							break;
						case "min":
							Min = Convert.ToInt16(((object[]) objs[1])[i]);
							break;
						case "sec":
							Sec = Convert.ToInt16(((object[]) objs[1])[i]);
							break;
					}
				}
			} catch (Exception e) {
				logger.Fatal(e, "AutomaticJobTrigger Error while initialization!");
			}
		}

		private const byte FDM_VERSION_NUMBER = 1;

		/// <summary>
		/// Initializes a new instance of the AutomaticJobTrigger class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public AutomaticJobTrigger(SerializationInfo info, StreamingContext context) {
			byte version = info.GetByte("FdmVersionNumber");
			EventPeriod = (AutomaticTriggerTimeEvents) info.GetValue("EventPeriod", typeof (AutomaticTriggerTimeEvents));
			Interval = info.GetInt16("Interval");
			Day = info.GetInt16("Day");
			Hour = info.GetInt16("Hour");
			Min = info.GetInt16("Min");
			Sec = info.GetInt16("Sec");
			if (version > 0) {
				Month = info.GetInt16("Month");
			}
		}

		#region Implementation of IAutomaticJobTrigger

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		[AutomaticField("id", DbType.Int64, true, Alias = "triggerid", IsKey = true)]
		public long Id { get; set; }

		/// <summary>
		/// Gets or sets the event period.
		/// </summary>
		/// <value>The event period.</value>
		[AutomaticField("eventPeriod", DbType.Int16)]
		public AutomaticTriggerTimeEvents EventPeriod { get; set; }

		/// <summary>
		/// Gets or sets the interval.
		/// </summary>
		/// <value>The interval.</value>
		[AutomaticField("interval", DbType.Int16)]
		public short Interval { get; set; }
		
		/// <summary>
		/// Gets or sets the month.
		/// If <coce>MonthJob</coce> is activated then month to job execute. 1- january, 2 - february.... 12 - december
		/// </summary>
		/// <value>The month.</value>
		[AutomaticField("month", DbType.Int16)]
		public short Month { get; set; }
		
		/// <summary>
		/// Gets or sets the day.
		/// If <coce>MonthJob</coce>, <coce>WeekJon</coce> or <coce>DailyJob</coce> is activated then day to job execute.
		/// If <coce>MonthJob</coce> is activated day - 1-31
		/// If <coce>WeekJon</coce> is activated day - 1-7 - Monday-Sunday
		/// If <coce>DailyJob</coce> is activated day - 1-logger memory size, default 1
		/// </summary>
		/// <value>The day.</value>
		[AutomaticField("day", DbType.Int16)]
		public short Day { get; set; }

		/// <summary>
		/// Gets or sets the hour.
		/// If <coce>MonthJob</coce>, <coce>WeekJon</coce>, <coce>DailyJob</coce> or <coce>FixedTimeJob</coce> is activated then hour to job execute.
		/// If <coce>AfterScan</coce> or <coce>HourlyJob</coce> is activated hour - Ignoring
		/// If <coce>DailyJob</coce>, <coce>WeekJon</coce>, <coce>MonthJob</coce>, <coce>FixedTimeJob</coce> is activated hour - 0-23
		/// </summary>
		/// <value>The hour.</value>
		[AutomaticField("hour", DbType.Int16)]
		public short Hour { get; set; }

		/// <summary>
		/// Gets or sets the minute.
		/// If <coce>MonthJob</coce>, <coce>WeekJon</coce>, <coce>DailyJob</coce> or <coce>FixedTimeJob</coce> is activated then min to job execute.
		/// If <coce>AfterScan</coce> or <coce>HourlyJob</coce> is activated min - Ignoring
		/// If <coce>DailyJob</coce>, <coce>WeekJon</coce>, <coce>MonthJob</coce>, <coce>FixedTimeJob</coce> is activated min - 0-59
		/// </summary>
		/// <value>The min.</value>
		[AutomaticField("min", DbType.Int16)]
		public short Min { get; set; }
		/// <summary>
		/// Gets or sets the sec.
		/// If <coce>AfterScan</coce> or <coce>HourlyJob</coce> is activated sec - 0-59
		/// If <coce>DailyJob</coce>, <coce>WeekJon</coce>, <coce>MonthJob</coce>, <coce>FixedTimeJob</coce> is activated Ignoring
		/// </summary>
		/// <value>The sec.</value>
		[AutomaticField("sec", DbType.Int16)]
		public short Sec { get; set; }

		#endregion

		#region Implementation of IEquatable<IAutomaticJobTrigger>

		/// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
		/// <returns>true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.</returns>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(IAutomaticJobTrigger other) {
			if (other == null) return false;
			if (EventPeriod != other.EventPeriod) return false;
			switch (EventPeriod) {
				case AutomaticTriggerTimeEvents.Minutely:
					return Interval == other.Interval;
				case AutomaticTriggerTimeEvents.Hourly:
					return Interval == other.Interval && Min == other.Min && Sec == other.Sec && Hour == other.Hour;
				case AutomaticTriggerTimeEvents.Daily:
					return Min == other.Min && Sec == other.Sec && Hour == other.Hour;
				case AutomaticTriggerTimeEvents.Weekly:
				case AutomaticTriggerTimeEvents.Monthly:
				case AutomaticTriggerTimeEvents.Quarterly:
				case AutomaticTriggerTimeEvents.FixedTimeJob:
					return Min == other.Min && Sec == other.Sec && Hour == other.Hour && Day == other.Day;
				case AutomaticTriggerTimeEvents.Yearly:
					return Min == other.Min && Sec == other.Sec && Hour == other.Hour && Day == other.Day && Month == other.Month;
				case AutomaticTriggerTimeEvents.Extern:
				case AutomaticTriggerTimeEvents.AfterScanJob:
					return EventPeriod == other.EventPeriod;
			}
			throw new ArgumentOutOfRangeException();
		}

		#endregion

		#region Implementation of ICloneable

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone() {
			return new AutomaticJobTrigger(this);
		}

		#endregion

		#region Implementation of ISerializable

		/// <summary>Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.</summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
		/// <param name="context">
		/// The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext" />) for this
		/// serialization.
		/// </param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("EventPeriod", EventPeriod);
			info.AddValue("Interval", Interval);
			info.AddValue("Day", Day);
			info.AddValue("Hour", Hour);
			info.AddValue("Min", Min);
			info.AddValue("Sec", Sec);
			info.AddValue("Month", Month);
		}

		#endregion
	}
}
