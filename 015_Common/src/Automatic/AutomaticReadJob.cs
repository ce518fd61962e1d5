/*
 * Describes database statements with attributes: AutomaticQueryAttribute holds one named SQL
 * statement plus the backend and query kind it belongs to, and AutomaticReadJob stacks one per
 * combination of PostgreSQL, SQL Server or Oracle with Insert, Update, Delete and several Select
 * statements. The selects join each job to its trigger and device rows and alias their ids as
 * jobid, triggerid and deviceid. Inserts return the new id through RETURNING, SCOPE_IDENTITY or
 * the Oracle sequence. AutomaticReadJob adds a device and an additional-extern flag to
 * AutomaticJobBase and can be built empty, copied, filled from name/value arrays or deserialized.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

using System.Security.Permissions;
using System.Data;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{

    /// <summary>
    /// AllowMultiple is required because one entity class stacks an attribute per backend and
    /// statement; the Constructor target lets constructors carry statements as well.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Constructor, AllowMultiple = true)]
    public class AutomaticQueryAttribute : System.Attribute
    {
        /// <summary>
        /// SqlServer through Access use the values 1 to 4; None (0) and Invalid (5) lie outside
        /// that range of real backends.
        /// </summary>
        public enum DatabaseKeys : int
        {
            None = 0, SqlServer = 1, PostgreSql = 2, Oracle = 3, Access = 4, Invalid = 5
        }
        /// <summary>
        /// Insert through Delete use 1 to 4, with None (0) and Invalid (5) outside them, the same
        /// layout as DatabaseKeys.
        /// </summary>
        public enum QueryKeys : int
        {
            None = 0, Insert = 1, Update = 2, Select = 3, Delete = 4, Invalid = 5
        }

        /// <summary>Names of the queries that the automatic entities carry.</summary>
        public static class QueryNames
        {
            public const string Insert = "Insert";
            public const string Update = "Update";
            public const string Delete = "Delete";
            public const string SelectAll = "SelectAll";
            public const string SelectById = "SelectById";
            public const string SelectByHost = "SelectByHost";
            public const string SelectByTemplate = "SelectByTemplate";
            public const string SelectByHostAndTemplate = "SelectByHostAndTemplate";
            public const string SelectWhereLayoutSettingsNull = "SelectWhereLayoutSettingsNull";
        }

        /// <summary>
        /// Needed for the named-argument form used on AutomaticReadJob, where DatabaseKey,
        /// QueryKey, Name, Query and Params are set as properties after this empty constructor
        /// runs.
        /// </summary>
        public AutomaticQueryAttribute()
        {
        }

        public AutomaticQueryAttribute(string name, string query, string @params, DatabaseKeys databaseKey, QueryKeys queryKey)
        {
            Name = name;
            Query = query;
            Params = @params;
            DatabaseKey = databaseKey;
            QueryKey = queryKey;
        }

        public DatabaseKeys DatabaseKey
        {
            get;
            set;
        }
        public QueryKeys QueryKey
        {
            get;
            set;
        }
        public string Query
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Semicolon-separated placeholder names; for the PostgreSQL Insert,
        /// name;host;activ;trigger;device;additionalextern splits into six names, one for each of
        /// its six @ placeholders. Statements without parameters, such as every SelectAll, leave it
        /// null.
        /// </summary>
        public string Params
        {
            get;
            set;
        }

    }



    /// <summary>
    /// Den Prozess des Types AutomaticReadJob einlesen, das können Prozesse sein bei denen ein Zähler ausgelsen wird.
    /// </summary>
    [Serializable]

    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
                    Name = "Insert",
                    Query =

"INSERT INTO \"AutomaticReadJob\" " +
    "(\"name\", \"host\", \"activ\", \"trigger\", \"device\", \"additionalextern\") " +
    "VALUES (@name, @host, @activ, @trigger, @device, @additionalextern)" +
" " +
" RETURNING \"id\";",
                    Params = "name;host;activ;trigger;device;additionalextern")]

    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
                    Name = "Insert",
                    Query =

"INSERT INTO \"AutomaticReadJob\" " +
    "(\"name\", \"host\", \"activ\", \"trigxer\", \"device\", \"additionalextern\") " +
    "VALUES (@name, @host, @activ, @trigger, @device, @additionalextern)" +
" " +
"; SELECT SCOPE_IDENTITY();",
                    Params = "name;host;activ;trigger;device;additionalextern")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
                    Name = "Insert",
                    Query =

// Statt '@' wird bei Oracle ':' verwendet
"BEGIN " +
"INSERT INTO \"AutomaticReadJob\" " +
    "(id, name, host, activ, trigxer, device, additionalextern) " +
    "VALUES (automaticreadjob_seq.NEXTVAL, " +
            ":name, :host, :activ, " + // Oracle verwendet ':' statt '@'
            ":trigger, :device, " +
            ":additionalextern); " + // 7 Werte, 7 Platzhalter
"SELECT automaticreadjob_seq.CURRVAL INTO :1 FROM DUAL; " +
"END;",
                    Params = "name;host;activ;trigger;device;additionalextern;id")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
                    Name = "Update",
                    Query =

"UPDATE \"AutomaticReadJob\" SET " +
"\"name\"= @name, \"host\"=@host, \"additionalextern\"=@additionalextern, \"activ\"=@activ" +
" WHERE \"id\"=@id;",
                    Params = "name;host;activ;additionalextern;id")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
                    Name = "Update",
                    Query =

"UPDATE \"AutomaticReadJob\" SET " +
"\"name\"= @name, \"host\"=@host, \"additionalextern\"=@additionalextern, \"activ\"=@activ" +
" WHERE \"id\"=@id;",
                    Params = "name;host;activ;additionalextern;id")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
                    Name = "Update",
                    Query =

// Statt '@' wird bei Oracle ':' verwendet
"UPDATE \"AutomaticReadJob\" SET " +
"name=:name, host=:host, activ=:activ, " + // Oracle verwendet ':' statt '@'
"device=:device, additionalextern=:additionalextern " +
"WHERE \"AutomaticReadJob\".id=:id",
                    Params = "name;host;activ;device;additionalextern;id")]




    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
                    Name = "Delete",
                    Query =

"DELETE FROM \"AutomaticReadJob\" WHERE \"id\"=@id;",
                    Params = "id")]

    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
                    Name = "Delete",
                    Query =

"DELETE FROM \"AutomaticReadJob\" WHERE \"id\"=@id;",
                    Params = "id")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
                    Name = "Delete",
                    Query =

"DELETE FROM \"AutomaticReadJob\" WHERE \"AutomaticReadJob\".id=:id",
                    Params = "id")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByHostAndDevice",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"host\"=@host AND d.\"id\"= @deviceId;",
                    Params = "host;deviceId")]


    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByHostAndDevice",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"host\"=@host AND d.\"id\"= @deviceId;",
                    Params = "host;deviceId")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByHostAndDevice",
                    Query =

"SELECT j.name, j.host, j.activ, j.additionalextern, " +
"j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, " +
"t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" " +
"FROM \"AutomaticReadJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d " +
"WHERE (j.host=:host AND d.id=:deviceId AND j.device=:deviceId AND j.trigxer=t.id)",
                    Params = "host;deviceId")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByHost",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"host\"=@host;",
                    Params = "host")]

    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByHost",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"host\"=@host;",
                    Params = "host")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByHost",
                    Query =

"SELECT j.name, j.host, j.activ, j.additionalextern, " +
"j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, " +
"t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" " +
"FROM \"AutomaticReadJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d " +
"WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.device)",
                    Params = "host")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByDevice",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"device\"= @deviceId;",
                    Params = "deviceId")]


    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByDevice",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"device\"= @deviceId;",
                    Params = "deviceId")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectByDevice",
                    Query =

"SELECT j.name, j.host, j.activ, j.additionalextern, " +
"j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, " +
"t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" " +
"FROM \"AutomaticReadJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d " +
"WHERE (t.id=j.trigxer AND d.id=:deviceId AND j.device=:deviceId)",
                    Params = "deviceId")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectById",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"id\"= @id;",
                    Params = "id")]


    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectById",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device " +
"WHERE j.\"id\"= @id;",
                    Params = "id")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectById",
                    Query =

"SELECT j.name, j.host, j.activ, j.additionalextern, " +
"j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, " +
"t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" " +
"FROM \"AutomaticReadJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d " +
"WHERE (t.id=j.trigxer AND d.id=j.device AND j.id=:id)",
                    Params = "id")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectAll",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device;")]



    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectAll",
                    Query =

"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
"FROM \"AutomaticReadJob\" j " +
"INNER JOIN" +
"(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
"INNER JOIN" +
"(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device;")]
    [AutomaticQuery(DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
                    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
                    Name = "SelectAll",
                    Query =

"SELECT j.name, j.host, j.activ, j.additionalextern, " +
"j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, " +
"t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" " +
"FROM \"AutomaticReadJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d " +
"WHERE (t.id=j.trigxer AND d.id=j.device)")]
    public sealed class AutomaticReadJob : AutomaticJobBase
    {
        // Written as a byte under the key FdmVersionNumber by GetObjectData.
        private const byte FDM_VERSION_NUMBER = 0;

        #region Constructors
        // Chains to the device constructor with a freshly created Device, so a job built this way
        // starts with its own device object.
        public AutomaticReadJob()
            : this(new Device()) { }
        // Sets only this class's two properties; the base part comes from the parameterless
        // AutomaticJobBase constructor, and the flag starts false.
        public AutomaticReadJob(Common.Interfaces.BusinessEntities.IDevice device)
        {

            this.Device = device;
            this.IsAdditionalExtern = false;

        }
        #endregion
        #region Copy Constructors
        /// <summary>
        /// Kopiert alle Parameter des Prozesses aus orig in den aktuellen Prozess
        /// </summary>
        /// <param name="orig">Der Ausgangsprozess</param>
        public AutomaticReadJob(AutomaticReadJob orig)
            : base(orig)
        {

            // Copies the reference, so the copy and orig share one device object and changes made
            // through either job's Device show in both; Clone relies on this constructor and
            // inherits the same sharing.
            this.Device = orig.Device;
            this.IsAdditionalExtern = orig.IsAdditionalExtern;

        }
        #endregion
        #region Givin Objs Constructor
        /// <summary>
        /// Erstellt den Prozess mit den übergebenenParametern
        /// </summary>
        /// <param name="objs">Arrays Objects im Aufbau {string[] name, object[] value}</param>
        public AutomaticReadJob(params object[] objs)
            : base(objs)
        {

            // objs[0] holds column names and objs[1] the values at the same indexes; names are
            // compared after ToLower, so ADDITIONALEXTERN and additionalextern both match, and any
            // other name is skipped here.
            try
            {
                // The loop bound is the length of the names array, so objs[1] must be at least as
                // long or the indexing throws into the catch below.
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        case "additionalextern":
                            // A boxed bool is taken as it is.
                            if (((object[])objs[1])[i] is bool)
                            {
                                IsAdditionalExtern = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                // Other values are unboxed as short and any positive value counts
                                // as true: (short)1 gives true, (short)0 or (short)-1 gives false.
                                // A boxed int or any other type makes this cast throw, which lands
                                // in the catch below.
                                IsAdditionalExtern = ((short)((object[])objs[1])[i] > 0 ? true : false);
                            }

                            break;

                        default: break;
                    }
                }
                // Device gets the same name/value arrays, which for the select statements above
                // also carry the joined Device columns and the deviceid alias.
                Device = new Device(objs);

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the constructor returns normally with
                // only the values set before the failure; a throw inside the loop also skips the
                // Device assignment.
                logger.Fatal(ex, "AutomaticReadJob Error while initialization!");
            }


        }
        #endregion
        #region Serializable Constructor
        // Reads the keys Device and IsAdditionalExtern, which must match the names GetObjectData
        // writes; a missing key makes the SerializationInfo getters throw.
        public AutomaticReadJob(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Device = (IDevice)info.GetValue("Device", typeof(IDevice));
            IsAdditionalExtern = info.GetBoolean("IsAdditionalExtern");

        }
        #endregion

        #region Properties
        // Mapped to the column device, which the inserts bind through their device placeholder and
        // the selects join against the Device table's id.
        [AutomaticField(Name = "device", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IDevice Device
        {
            get;
            set;
        }


        // Mapped to additionalextern, the column that every insert and update statement above
        // sets.
        [AutomaticField(Name = "additionalextern", DbType = DbType.Boolean)]
        public bool IsAdditionalExtern
        {
            get;
            set;
        }


        #endregion

        #region Methods
        // Fixed to ReadValues for every instance, independent of device or flag.
        public override ExecutedJobTypes JobType
        {
            get { return ExecutedJobTypes.ReadValues; }
        }
        // The exact type check rejects null and any other IAutomaticJob; beyond the base
        // comparison only IsAdditionalExtern is compared, so two jobs with different devices can
        // still be equal.
        public override bool Equals(IAutomaticJob other)
        {
            if ((object)other == null || other.GetType() != typeof(AutomaticReadJob))
                return false;

            return base.Equals(other) && (IsAdditionalExtern == ((AutomaticReadJob)other).IsAdditionalExtern);
        }
        // Goes through the copy constructor, so the clone shares this job's Device object.
        public override object Clone()
        {
            return new AutomaticReadJob(this);
        }
        #endregion

        // Demands the serialization formatter permission from callers before any data is written.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base values go in first, then the version byte, Device and the flag; the keys Device
            // and IsAdditionalExtern are the ones the serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);

            info.AddValue("Device", Device);
            info.AddValue("IsAdditionalExtern", IsAdditionalExtern);

        }
    }
}
