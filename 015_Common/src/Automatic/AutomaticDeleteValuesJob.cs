/*
 * Defines a scheduled job that deletes stored values for one device, plus the SQL that stores and
 * loads it on Oracle, SQL Server and PostgreSQL. Beyond the base job it holds a device reference,
 * a time slot string and a TimeSpanType. Five constructors fill that state: from defaults, from a
 * given device, by copying another job, from parallel name/value arrays, or from .NET
 * serialization. GetObjectData writes the same keys the serialization constructor reads, and Clone
 * goes through the copy constructor.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    // Each of the three database keys carries the same eight named queries: Insert, Delete,
    // Update, SelectAll, SelectById, SelectByHost, SelectByDevice and SelectByHostAndDevice.
    // Params lists, separated by semicolons, the parameter names each query uses. Inserts hand
    // back the new key: PostgreSQL through RETURNING, SQL Server through SCOPE_IDENTITY(), and
    // Oracle by reading the sequence CURRVAL into an output bind inside one PL/SQL block. The
    // selects join each job to its trigger and device rows and alias the ids and the job name as
    // jobid, triggerid, deviceid and jobname, so the three tables' columns called id stay apart in
    // the result.
    [Serializable]
    [AutomaticQuery(Name="Insert", DatabaseKey=AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = @"BEGIN INSERT INTO ""AutomaticDeleteValuesJob"" (id, name, host, activ, timeSlot, timeSpanType, trigxer, device) VALUES (automaticdeletevaluesjob_seq.NEXTVAL, :name, :host, :activ, :timeSlot, :timeSpanType, :trigger, :device); SELECT AutomaticDeleteValuesJob_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = "name;host;activ;timeSlot;timeSpanType;trigger;device;id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticDeleteValuesJob"" WHERE ""AutomaticDeleteValuesJob"".id=:id",
        Params = "id")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host"" = @host;",
        Params = "host")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.name, j.host, j.activ, j.timeSlot, j.timeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticDeleteValuesJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (t.id=j.trigxer AND d.id=j.device)")]
    [AutomaticQuery(Name = "SelectByHostAndDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host""=@host AND d.""id""= @deviceId;",
        Params = "host;deviceId")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host"" = @host;",
        Params = "host")]
    [AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.id AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.id AS triggerid FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE d.""id""= @deviceId;",
        Params = "deviceId")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.id AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.id AS triggerid FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""id""= @id;",
        Params = "id")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device;")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = @"INSERT INTO ""AutomaticDeleteValuesJob"" (""name"", ""host"", ""activ"", ""trigger"", ""timeSlot"", ""timeSpanType"", ""device"") VALUES (@name, @host, @activ, @trigger, @timeSlot, @timeSpanType, @device)  RETURNING ""id"";",
        Params = "name;host;activ;trigger;timeSlot;timeSpanType;device")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticDeleteValuesJob"" WHERE ""id""=@id;",
        Params = "id")]
    [AutomaticQuery(Name="Update", DatabaseKey=AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = @"UPDATE ""AutomaticDeleteValuesJob"" SET ""name""= @name, ""host""=@host, ""activ""=@activ, ""timeSlot""=@timeSlot, ""timeSpanType""=@timeSpanType ,""device""= @device WHERE ""id""=@id;",
        Params = "name;host;activ;timeSlot;timeSpanType;device;id")]
    [AutomaticQuery(Name = "SelectByHostAndDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host""=@host AND d.""id""= @deviceId;",
        Params = "host;deviceId")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = @"UPDATE ""AutomaticDeleteValuesJob"" SET ""name""= @name, ""host""=@host, ""activ""=@activ, ""timeSlot""=@timeSlot, ""timeSpanType""=@timeSpanType ,""device""= @device WHERE ""id""=@id;",
        Params = "name;host;activ;timeSlot;timeSpanType;device;id")]
    [AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE d.""id""= @deviceId;",
        Params = "deviceId")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""id""= @id;",
        Params = "id")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticDeleteValuesJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device;")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = @"INSERT INTO ""AutomaticDeleteValuesJob"" (""name"", ""host"", ""activ"", ""trigxer"", ""timeSlot"", ""timeSpanType"", ""device"") VALUES (@name, @host, @activ, @trigger, @timeSlot, @timeSpanType, @device)  ; SELECT SCOPE_IDENTITY();",
        Params = "name;host;activ;trigger;timeSlot;timeSpanType;device")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticDeleteValuesJob"" WHERE ""id""=@id;",
        Params = "id")]
    [AutomaticQuery(Name="Update", DatabaseKey=AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = @"UPDATE ""AutomaticDeleteValuesJob"" SET name=:name, host=:host, activ=:activ, timeSlot=:timeSlot, timeSpanType=:timeSpanType, device=:device WHERE ""AutomaticDeleteValuesJob"".id=:id",
        Params = "name;host;activ;timeSlot;timeSpanType;device;id")]
    [AutomaticQuery(Name = "SelectByHostAndDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.name, j.host, j.activ, j.timeSlot, j.timeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticDeleteValuesJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (j.host=:host AND d.id=:deviceId AND j.device=:deviceId AND j.trigxer=t.id)",
        Params = "host;deviceId")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.name, j.host, j.activ, j.timeSlot, j.timeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticDeleteValuesJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.device)",
        Params = "host")]
    [AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.name, j.host, j.activ, j.timeSlot, j.timeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticDeleteValuesJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (t.id=j.trigxer AND d.id=:deviceId AND j.device=:deviceId)",
        Params = "deviceId")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.name, j.host, j.activ, j.timeSlot, j.timeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticDeleteValuesJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (t.id=j.trigxer AND d.id=j.device AND j.id=:id)",
        Params = "id")]
    public sealed class AutomaticDeleteValuesJob : AutomaticJobBase
    {
        #region Constructors                     
        /// <summary>
        /// Entspricht AutomaticJob.GenerateNewAutomaticJob(ExecutedJobTypes.DeleteValues);
        /// </summary>
        public AutomaticDeleteValuesJob() : this( new Device() )
        {
        }

        /// <summary>
        /// Deprecated, use ctor().
        /// Entspricht AutomaticJob.GenerateNewAutomaticJob(ExecutedJobTypes.DeleteValues);
        /// </summary>
        public AutomaticDeleteValuesJob(IDevice device)
        {
                // The device is kept by reference, not copied; the parameterless constructor
                // passes a freshly created Device here.
                this.Device = device;

                // The slot is kept as a string in TimeSpan's d.hh:mm:ss form, so this default
                // reads as 100 days, and it is paired with TimeSpanType.Custom.
                TimeSlot     = "100.00:00:00";
                TimeSpanType = TimeSpanType.Custom;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="orig">Original object</param>
        public AutomaticDeleteValuesJob(AutomaticDeleteValuesJob orig) : base( orig)
        {
            // base(orig) has already copied the inherited job state. The device is assigned by
            // reference, so the original and the copy share one device object.
            Device = orig.Device;
            TimeSlot = orig.TimeSlot;
            TimeSpanType = orig.TimeSpanType;            
        }

        /// <summary>
        /// Constructor für den AutomaticJobAccessDbDAO.
        /// </summary>
        /// <param name="objs"></param>
        public AutomaticDeleteValuesJob (params object[] objs) : base(objs)
        {
            // objs[0] must be a string[] of column names and objs[1] an object[] of values at the
            // same indexes. Names are matched case-insensitively and unknown ones are skipped. For
            // example, names {"TIMESLOT", "timeSpanType"} with values {"7.00:00:00", "2"} set
            // TimeSlot to that string and TimeSpanType to (TimeSpanType)2. Unlike the device
            // constructor, no default slot is set here, so a missing timeslot column leaves
            // TimeSlot null.
            try
            {                
                // The loop runs over the length of the name array, so a value array that is
                // shorter makes the indexer throw, and the catch below handles it.
                for (var i = 0; i < ((string[])objs[0]).Length; ++i)
                {
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        case "timeslot":
                            // as string gives null instead of throwing when the value is not a
                            // string, for example DBNull.Value.
                            TimeSlot = ((object[])objs[1])[i] as string;
                            break;
                        case "timespantype":
                            // Enum.Parse accepts either a member name or a numeric string, so both
                            // "Custom" and its number work. A null value or an unknown name throws
                            // and ends up in the catch below.
                            TimeSpanType = (TimeSpanType)Enum.Parse(typeof(TimeSpanType), ((object[])objs[1])[i].ToString() );
                            break;
                        default:
                            break;
                    }
                }

                // A new Device is built from the same argument arrays, so each job created this
                // way gets its own device instance.
                Device = new Device( objs );
            }
            catch (Exception e)
            {
                // Every failure is logged and swallowed, so the constructor still returns an
                // object. Fields not yet reached keep their defaults, and Device stays null if the
                // failure came before it was assigned.
                logger.Fatal(e, "AutomaticDeleteValuesJob Error while initialization!");
            }
        }

        /// <summary>
        /// This is a deserialisation constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public AutomaticDeleteValuesJob(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The version byte decides which keys exist: TimeSpanType is only present in streams
            // written with version 1 or later.
            Byte fdmVersion = info.GetByte("FdmVersionNumber");

            // Device is read as IDevice, and the formatter rebuilds whatever concrete type was
            // written.
            Device = (IDevice)info.GetValue("Device", typeof(IDevice));
            TimeSlot = info.GetString("TimeSlot");

            if (fdmVersion > 0)
            {
                // GetObjectData adds the enum value itself, and GetInt16 converts it through the
                // formatter's converter. Version 0 streams skip this, leaving TimeSpanType at its
                // zero value.
                TimeSpanType = (TimeSpanType)info.GetInt16("TimeSpanType");
            }
        }       

        #endregion // Constructors

        /// <summary>
        /// Version-Nummer des FDM
        /// </summary>
        private const Byte FDM_VERSION_NUMBER = 1;
        
        /// <summary>
        /// Gibt die Zeitspanne an die in einem Vorgang abgefragt werden soll.
        /// </summary>
        [AutomaticField( Name = "timeSlot", DbType = DbType.String )]
        public string TimeSlot { get; set;}

        /// <summary>
        /// Gibt die Zeitspannenart zur Berechnung des TimeSlots an
        /// </summary>
        [AutomaticField(Name = "timeSpanType", DbType = DbType.Int16)]
        public TimeSpanType TimeSpanType { get; set; }
        
        /// <summary>
        /// Device auf das der Vorgang angewandt wird.
        /// </summary>
        [AutomaticField(Name = "device", DbType = DbType.Object, IsRef=true, SaveRef=false)]
        public IDevice Device { get; set; }

        /// <summary>
        /// Gibt die Vorgangart an (Automatischer Export / Druck / Löschen / Job mit Programm)
        /// </summary>
        public override ExecutedJobTypes JobType { get { return ExecutedJobTypes.DeleteValues; } }

        /// <summary>
        /// Compares two automatic delete values jobs
        /// </summary>
        /// <param name="other">The job to compare to</param>
        /// <returns>true for equality</returns>
        public override Boolean Equals(IAutomaticJob other)
        {
            // The concrete type must match exactly, so null or any IAutomaticJob of another type
            // is unequal before any field is looked at.
            if ((other == null) || (other.GetType() != typeof(AutomaticDeleteValuesJob)))
            {
                return false;
            }

            AutomaticDeleteValuesJob otherDeleteValuesJob = (AutomaticDeleteValuesJob)other;

            // base.Equals compares the inherited job fields, and only when those match are the
            // slot and span type checked. Device is not part of the comparison.
            if (base.Equals(other))
            {
                // This is a null-safe, ordinal string comparison. Two null slots are equal, and a
                // null and a non-null slot are not. Also, "01:00:00" and "1:00:00" count as
                // different even though both parse to one hour.
                if (TimeSlot != null ? TimeSlot.Equals(otherDeleteValuesJob.TimeSlot) : otherDeleteValuesJob.TimeSlot == null)
                {
                    // Both the slot text and the span type must match for the jobs to be equal.
                    return TimeSpanType == otherDeleteValuesJob.TimeSpanType;
                }
            }

            return false;
        }

        /// <summary>
        /// Erzeugt eine Kopie der aktuellen Instanz der Klasse AutomaticDeleteValuesJob.
        /// </summary>
        /// <returns>shallow copie of AutomaticDeleteValuesJob</returns>
        public override object Clone()
        {
            // Clone goes through the copy constructor, so the clone shares its device object with
            // this job.
            return new AutomaticDeleteValuesJob(this);
        }
                   
        #region ISerializable Members

        /// <summary>
        /// Gibt die Informationen zur Serialisierung dieser Objektinstanz an den
        /// angegebenen SerializationInfo-Container zurück.
        /// </summary>
        /// <param name="info">
        /// Das zu füllende SerializationInfo-Objekt.
        /// </param>
        /// <param name="context">
        /// Zieldestination der Serialisierung.
        /// </param>
        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand,
            SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base entries are written first. The keys added below must stay spelled exactly
            // as the serialization constructor reads them.
            base.GetObjectData(info, context);

            // Version 1 tells readers that TimeSpanType follows. Raising it needs a matching
            // branch in the deserialization constructor.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);

            // The device is stored as part of the object graph, so its concrete type must itself
            // be serializable.
            info.AddValue("Device", Device);
            info.AddValue("TimeSlot", TimeSlot);
            // TimeSpanType is added as the enum value, and the reading side converts it back with
            // GetInt16.
            info.AddValue("TimeSpanType", TimeSpanType);
        }

        #endregion
    }
}
