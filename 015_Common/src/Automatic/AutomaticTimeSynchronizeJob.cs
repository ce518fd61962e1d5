/*
 * Defines a serializable time-synchronization job that ties a scheduled job to one device and
 * keeps a tolerance stored as ticks. The class attributes hold the insert, update, delete and
 * select SQL for SQL Server, Oracle and PostgreSQL, each with the list of parameter names its
 * placeholders use. The select queries join each job row to its trigger row and its device row,
 * and alias the ids as jobid, triggerid and deviceid so that all three can sit in one result row.
 * A job is built in one of several ways: from a device with defaults, as a copy, from a database
 * row given as parallel name and value arrays, or from serialized data. GetObjectData writes the
 * Device and Tolerance keys that the deserialization constructor reads back.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using NLog;
using System.Data;


namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// Represents an automatic time synchronize job.
    /// </summary>
    [Serializable]

    [AutomaticQuery(Name = "Update"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Update

    , Query = "UPDATE \"AutomaticTimeSynchronizeJob\" SET"
            + " \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"tolerance\"=@tolerance, \"device\"=@device"
            + " WHERE \"id\"=@id;"

    , Params = "name;host;activ;tolerance;device;id")]

    [AutomaticQuery(Name = "Insert"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Insert

    , Query = "BEGIN INSERT INTO \"AutomaticTimeSynchronizeJob\" (id, name, host, activ, trigxer, tolerance, device)"
            + " VALUES (automatictimesychronizejob_seq.NEXTVAL, :name, :host, :activ, :trigger, :tolerance, :device);"
            + " SELECT automatictimesychronizejob_seq.CURRVAL INTO :1 FROM DUAL; END;"

    , Params = "name;host;activ;trigger;tolerance;device;id")]

    [AutomaticQuery(Name = "Delete"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Delete

    , Query = "DELETE FROM \"AutomaticTimeSynchronizeJob\" WHERE \"AutomaticTimeSynchronizeJob\".id=:id"
    , Params = "id")]

    [AutomaticQuery(Name = "Update"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Update

    , Query = "UPDATE \"AutomaticTimeSynchronizeJob\" SET"
            + " \"name\"= @name, \"host\"=@host, \"activ\"=@activ , \"tolerance\"=@tolerance, \"device\"=@device"
            + " WHERE \"id\"=@id;"

    , Params = "name;host;activ;tolerance;device;id")]

    [AutomaticQuery(Name = "SelectByHostAndDevice"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"host\"=@host AND d.\"id\"= @deviceId;"

    , Params = "host;deviceId")]

    [AutomaticQuery(Name = "SelectByHost"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"host\"=@host;"

    , Params = "host")]

    [AutomaticQuery(Name = "SelectByDevice"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.id AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"device\"= @deviceId;"

    , Params = "deviceId")]

    [AutomaticQuery(Name = "SelectById"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.id AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"id\"= @id;"

    , Params = "id")]

    [AutomaticQuery(Name = "SelectAll"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device;")]

    [AutomaticQuery(Name = "Insert"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Insert

    , Query = "INSERT INTO \"AutomaticTimeSynchronizeJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"tolerance\", \"device\")"
            + " VALUES (@name, @host, @activ, @trigger, @tolerance, @device) "
            + " RETURNING \"id\";"

    , Params = "name;host;activ;trigger;tolerance;device")]

    [AutomaticQuery(Name = "Delete"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Delete

    , Query = "DELETE FROM \"AutomaticTimeSynchronizeJob\" WHERE \"id\"=@id;"
    , Params = "id")]

    [AutomaticQuery(Name = "Insert"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Insert

    , Query = "INSERT INTO \"AutomaticTimeSynchronizeJob\""
    + " (\"name\", \"host\", \"activ\", \"trigxer\", \"tolerance\", \"device\")"
    + " VALUES (@name, @host, @activ, @trigger, @tolerance, @device)"
    + " ; SELECT SCOPE_IDENTITY();"

    , Params = "name;host;activ;trigger;tolerance;device")]

    [AutomaticQuery(Name = "SelectByHostAndDevice"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"host\"=@host AND d.\"id\"= @deviceId;"

    , Params = "host;deviceId")]

    [AutomaticQuery(Name = "SelectByHost"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"host\"=@host;"

    , Params = "host")]

    [AutomaticQuery(Name = "SelectByDevice"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"

            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"device\"= @deviceId;"

    , Params = "deviceId")]

    [AutomaticQuery(Name = "SelectById"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device"
            + " WHERE j.\"id\"= @id;"

    , Params = "id")]

    [AutomaticQuery(Name = "SelectAll"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticTimeSynchronizeJob\" j"
            + " INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer"
            + " INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device;")]

    [AutomaticQuery(Name = "SelectByHostAndDevice"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT j.name, j.host, j.activ, j.tolerance, j.id AS \"jobid\", j.name AS \"jobname\","
                + " t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\","
                + " d.onlineSetting, d.id AS \"deviceid\""
            + " FROM \"AutomaticTimeSynchronizeJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d"
            + " WHERE (j.host=:host AND d.id=:deviceId AND j.device=:deviceId AND j.trigxer=t.id)"

    , Params = "host;deviceId")]

    [AutomaticQuery(Name = "Delete"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Delete

    , Query = "DELETE FROM \"AutomaticTimeSynchronizeJob\" WHERE \"id\"=@id;"

    , Params = "id")]

    [AutomaticQuery(Name = "Update"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Update

    , Query = "UPDATE \"AutomaticTimeSynchronizeJob\" SET"
            + " name=:name, host=:host, activ=:activ, tolerance=:tolerance, device=:device"
            + " WHERE \"AutomaticTimeSynchronizeJob\".id=:id"

    , Params = "name;host;activ;tolerance;device;id")]

    [AutomaticQuery(Name = "SelectByDevice"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT j.name, j.host, j.activ, j.tolerance, j.id AS \"jobid\", j.name AS \"jobname\","
            + " t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\","
            + " d.onlineSetting, d.id AS \"deviceid\""
            + " FROM \"AutomaticTimeSynchronizeJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d"
            + " WHERE (t.id=j.trigxer AND d.id=:deviceId AND j.device=:deviceId)"

    , Params = "deviceId")]

    [AutomaticQuery(Name = "SelectAll"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT j.name, j.host, j.activ, j.tolerance, j.id AS \"jobid\", j.name AS \"jobname\","
            + " t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\","
            + " d.onlineSetting, d.id AS \"deviceid\""
            + " FROM \"AutomaticTimeSynchronizeJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d"
            + " WHERE (t.id=j.trigxer AND d.id=j.device)")]

    [AutomaticQuery(Name = "SelectByHost"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

   , Query = "SELECT j.name, j.host, j.activ, j.tolerance, j.id AS \"jobid\", j.name AS \"jobname\","
            + " t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\","
            + " d.onlineSetting, d.id AS \"deviceid\""
            + " FROM \"AutomaticTimeSynchronizeJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d"
            + " WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.device)"

    , Params = "host")]

    [AutomaticQuery(Name = "SelectById"
    , DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle
    , QueryKey = AutomaticQueryAttribute.QueryKeys.Select

    , Query = "SELECT j.name, j.host, j.activ, j.tolerance, j.id AS \"jobid\", j.name AS \"jobname\","
            + " t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\","
            + " d.onlineSetting, d.id AS \"deviceid\""
            + " FROM \"AutomaticTimeSynchronizeJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d"
            + " WHERE (t.id=j.trigxer AND d.id=j.device AND j.id=:id)"

    , Params = "id")]

    public sealed class AutomaticTimeSynchronizeJob : AutomaticJobBase
    {
        // Written into the serialized data under the key FdmVersionNumber, next to the base class
        // data.
        private const byte FDM_VERSION_NUMBER = 0;

        #region Constructors

        // Chains to the device constructor with a fresh Device, so a default job gets the same
        // 60-second tolerance and daily trigger as any other new job.
        public AutomaticTimeSynchronizeJob()
          : this(new Device())
        { }

        public AutomaticTimeSynchronizeJob(IDevice device)
            : base()
        {
            // Only the reference is kept; the job does not copy the device object.
            this.Device = device;
            // new TimeSpan(0,0,60) is 60 seconds, and its Ticks value counts 100-nanosecond units.
            // That gives 60 × 10,000,000 = 600,000,000, which is stored as a long.
            this.Tolerance = new TimeSpan(0,0,60).Ticks;
            // New jobs fire daily unless the caller changes the trigger's event period afterwards.
            this.Trigger.EventPeriod = AutomaticTriggerTimeEvents.Daily;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="orig">Original AutomaticTimeSynchronizeJob object.</param>
        public AutomaticTimeSynchronizeJob(AutomaticTimeSynchronizeJob orig)
            : base(orig)
        {
            // Reference assignment, so the copy and the original share one Device instance, and
            // changes made to that device through either job show in both.
            this.Device = orig.Device;
            // Tolerance is a long, so the copy gets its own value.
            this.Tolerance = orig.Tolerance;
        }

        /// <summary>
        /// Constructor for database mapping.
        /// </summary>
        /// <param name="objs">Array of name/value list.</param>
        public AutomaticTimeSynchronizeJob(params object[] objs)
            : base(objs)
        {
            // objs[0] is expected to be a string[] of column names and objs[1] an object[] of
            // values at the same indexes. The base constructor has already consumed the same
            // arrays for the shared job and trigger columns.
            try
            {
                // Both casts throw InvalidCastException if objs does not have that shape, and the
                // catch below handles it.
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    // Lower-casing lets a column reported as TOLERANCE or Tolerance match. This
                    // matters for the Oracle selects, which name j.tolerance without quotes.
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        // Columns other than tolerance fall through the switch unmatched here,
                        // because the base constructor and the Device constructor handle them.
                        case "tolerance":
                            // Some providers return numeric columns as Decimal rather than Int64,
                            // so that case is converted explicitly instead of unboxed.
                            if (((object[])objs[1])[i] is Decimal)
                            {
                                // Convert.ToInt64 rounds a fractional Decimal to the nearest
                                // integer, so 600000000.4m gives 600000000. It throws
                                // OverflowException outside the long range.
                                this.Tolerance =
                                    Convert.ToInt64((Decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                // An unbox only succeeds for a boxed long. A boxed int or DBNull
                                // throws InvalidCastException, which leaves Tolerance at 0.
                                this.Tolerance =
                                    (long)((object[])objs[1])[i];
                            }
                            break;
                    }
                }

                // The device is built from the same row arrays after the loop. If the loop throws,
                // this line is skipped and Device stays null.
                this.Device = new Device(objs);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller receives an object that
                // holds whatever fields were set before the failure.
                logger.Fatal(ex, "AutomaticTimeSynchronizeJob Error while initialization!");
            }
        }

        // Reads the same key names that GetObjectData writes. GetInt64 throws
        // SerializationException if the Tolerance key is absent.
        public AutomaticTimeSynchronizeJob(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The value comes back as object, so it is cast to IDevice. An entry that is not an
            // IDevice throws InvalidCastException.
            this.Device = (IDevice)info.GetValue("Device", typeof(IDevice));
            this.Tolerance = info.GetInt64("Tolerance");
        }
        #endregion

        #region Properites

        // Maps to the tolerance column and the @tolerance or :tolerance parameter in the insert
        // and update queries. The value is in ticks, so 600,000,000 means 60 seconds.
        [AutomaticField(Name = "tolerance", DbType = DbType.Int64)]
        public Int64 Tolerance
        {
            get;
            set;
        }

        // Maps to the device column. Every select query joins that column to Device.id and returns
        // the device id aliased as deviceid.
        [AutomaticField(Name = "device", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IDevice Device
        {
            get;
            set;
        }

        /// <summary>
        /// Specify the job type
        /// </summary>
        public override ExecutedJobTypes JobType
        {
            get
            {
                // The same constant for every instance, whatever the trigger or device settings
                // are.
                return ExecutedJobTypes.TimeSync;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Specifies whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="other">Another object to compare to.</param>
        /// <returns>true if obj and this instance are the same type and represent 
        /// the same value; otherwise, false.</returns>
        public override bool Equals(IAutomaticJob other)
        {
            if (other == null || other.GetType() != typeof(AutomaticTimeSynchronizeJob))
                return false;

            AutomaticTimeSynchronizeJob ota = (AutomaticTimeSynchronizeJob)other;

            // The base comparison runs first and short-circuits. Device is not compared, so jobs
            // that match on base fields and Tolerance compare equal even when their devices
            // differ.
            return base.Equals(other) &&
                   (this.Tolerance == ota.Tolerance);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Goes through the copy constructor, so the clone shares the original's Device
            // instance and copies Tolerance.
            return new AutomaticTimeSynchronizeJob(this);
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is added first, so the base deserialization constructor can find its
            // own keys when the object is rebuilt.
            base.GetObjectData(info, context);

            // Stored as a byte under FdmVersionNumber.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            // The device is stored as an object entry, so its runtime type must itself be
            // serializable, or serialization of the job fails.
            info.AddValue("Device", this.Device);
            // Written with the name Tolerance that info.GetInt64 reads back.
            info.AddValue("Tolerance", this.Tolerance);
        }
        #endregion
    }
}
