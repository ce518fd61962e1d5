/*
 * Maps one row of the AutomaticDeviceDataHistory table to an object holding a device id, a
 * configuration id, a fire time, an error code, a current flag and first/last id pairs for analog
 * measurements, digital measurements, reports and events. The class attributes carry the SQL text
 * of each operation for each supported database. The property attributes give the column name and
 * DbType of each value, which code reading those attributes can use to bind parameters. Rows read
 * back arrive through the params constructor as a column-name array plus a parallel value array,
 * and Clone goes through the copy constructor.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    using System;
    using System.Data;

    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Shared.Logging;

    // Each AutomaticQuery pairs a Name and QueryKey with one DatabaseKey, so one logical operation
    // is spelled once per database: PostgreSql and SqlServer bind with @name, Oracle with :name.
    // Every select aliases the key column id as exeid, the name the params constructor looks for.
    // Inserts return the new key differently: PostgreSql through RETURNING id, SqlServer through
    // SELECT SCOPE_IDENTITY(), and Oracle by taking id from a sequence's NEXTVAL and selecting its
    // CURRVAL into an output bind. UpdateCurrentState has QueryKey None and sets hascurrentids on
    // every row of one device id.
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticDeviceDataHistory\" WHERE \"id\"=@id;", Params = "id")]

    [AutomaticQuery(Name = "Select", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j;", Params = "")]

    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticDeviceDataHistory\" WHERE \"id\"=@id;", Params = "id")]

    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticDeviceDataHistory\" SET hascurrentids=:hascurrentids, lastanalogmeasurementid=:lastanalogmeasurementid, firstanalogmeasurementid=:firstanalogmeasurementid, lastdigitalmeasurementid=:lastdigitalmeasurementid, firstdigitalmeasurementid=:firstdigitalmeasurementid, lastreportid=:lastreportid, firstreportid=:firstreportid, lasteventid=:lasteventid, firsteventid=:firsteventid, deviceid=:deviceid, configurationid=:configurationid, firetime=:firetime, errorcode=:errorcode WHERE \"AutomaticDeviceDataHistory\".id=:id", Params = "hascurrentids;lastanalogmeasurementid;firstanalogmeasurementid;lastdigitalmeasurementid;firstdigitalmeasurementid;lastreportid;firstreportid;lasteventid;firsteventid;deviceid;configurationid;firetime;errorcode;id")]

    [AutomaticQuery(Name = "UpdateCurrentState", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.None, Query = "UPDATE \"AutomaticDeviceDataHistory\" SET hascurrentids=:hascurrentids WHERE \"AutomaticDeviceDataHistory\".deviceid=:deviceid", Params = "hascurrentids;deviceid")]

    [AutomaticQuery(Name = "Select", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.hascurrentids, j.lastanalogmeasurementid, j.firstanalogmeasurementid, j.lastdigitalmeasurementid, j.firstdigitalmeasurementid, j.lastreportid, j.firstreportid, j.lasteventid, j.firsteventid, j.deviceid, j.configurationid, j.firetime, j.errorcode, j.id AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j", Params = "")]

    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.hascurrentids, j.lastanalogmeasurementid, j.firstanalogmeasurementid, j.lastdigitalmeasurementid, j.firstdigitalmeasurementid, j.lastreportid, j.firstreportid, j.lasteventid, j.firsteventid, j.deviceid, j.configurationid, j.firetime, j.errorcode, j.id AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j WHERE (j.id=:id)", Params = "id")]

    [AutomaticQuery(Name = "SelectByDeviceAndCurrent", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.hascurrentids, j.lastanalogmeasurementid, j.firstanalogmeasurementid, j.lastdigitalmeasurementid, j.firstdigitalmeasurementid, j.lastreportid, j.firstreportid, j.lasteventid, j.firsteventid, j.deviceid, j.configurationid, j.firetime, j.errorcode, j.id AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j WHERE (j.deviceid=:deviceid AND j.hascurrentids=:hascurrentids)", Params = "deviceid;hascurrentids")]

    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "BEGIN INSERT INTO \"AutomaticDeviceDataHistory\" (id, hascurrentids, lastanalogmeasurementid, firstanalogmeasurementid, lastdigitalmeasurementid, firstdigitalmeasurementid, lastreportid, firstreportid, lasteventid, firsteventid, deviceid, configurationid, firetime, errorcode) VALUES (automaticdevicedatahistory_seq.NEXTVAL, :hascurrentids, :lastanalogmeasurementid, :firstanalogmeasurementid, :lastdigitalmeasurementid, :firstdigitalmeasurementid, :lastreportid, :firstreportid, :lasteventid, :firsteventid, :deviceid, :configurationid, :firetime, :errorcode); SELECT automaticdevicedatahistory_seq.CURRVAL INTO :1 FROM DUAL; END;", Params = "hascurrentids;lastanalogmeasurementid;firstanalogmeasurementid;lastdigitalmeasurementid;firstdigitalmeasurementid;lastreportid;firstreportid;lasteventid;firsteventid;deviceid;configurationid;firetime;errorcode;id")]

    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticDeviceDataHistory\" WHERE \"AutomaticDeviceDataHistory\".id=:id", Params = "id")]

    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "INSERT INTO \"AutomaticDeviceDataHistory\" (\"hascurrentids\", \"lastanalogmeasurementid\", \"firstanalogmeasurementid\", \"lastdigitalmeasurementid\", \"firstdigitalmeasurementid\", \"lastreportid\", \"firstreportid\", \"lasteventid\", \"firsteventid\", \"deviceid\", \"configurationid\", \"firetime\", \"errorcode\") VALUES (@hascurrentids, @lastanalogmeasurementid, @firstanalogmeasurementid, @lastdigitalmeasurementid, @firstdigitalmeasurementid, @lastreportid, @firstreportid, @lasteventid, @firsteventid, @deviceid, @configurationid, @firetime, @errorcode)  ; SELECT SCOPE_IDENTITY();", Params = "hascurrentids;lastanalogmeasurementid;firstanalogmeasurementid;lastdigitalmeasurementid;firstdigitalmeasurementid;lastreportid;firstreportid;lasteventid;firsteventid;deviceid;configurationid;firetime;errorcode")]

    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j WHERE j.\"id\" = @id;", Params = "id")]

    [AutomaticQuery(Name = "SelectByDeviceAndCurrent", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j WHERE j.\"deviceid\"=@deviceid AND j.\"hascurrentids\"= @hascurrentids;", Params = "hascurrentids;deviceid")]

    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticDeviceDataHistory\" SET \"hascurrentids\"= @hascurrentids, \"lastanalogmeasurementid\"=@lastanalogmeasurementid, \"firstanalogmeasurementid\"=@firstanalogmeasurementid, \"lastdigitalmeasurementid\"=@lastdigitalmeasurementid, \"firstdigitalmeasurementid\"=@firstdigitalmeasurementid, \"lastreportid\"= @lastreportid, \"firstreportid\"= @firstreportid, \"lasteventid\"= @lasteventid, \"firsteventid\"= @firsteventid, \"deviceid\"= @deviceid, \"configurationid\"= @configurationid, \"firetime\"= @firetime, \"errorcode\"= @errorcode WHERE \"id\"=@id;", Params = "hascurrentids;lastanalogmeasurementid;firstanalogmeasurementid;lastdigitalmeasurementid;firstdigitalmeasurementid;lastreportid;firstreportid;lasteventid;firsteventid;deviceid;configurationid;firetime;errorcode;id")]

    [AutomaticQuery(Name = "UpdateCurrentState", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.None, Query = "UPDATE \"AutomaticDeviceDataHistory\" SET \"hascurrentids\"= @hascurrentids WHERE \"deviceid\"=@deviceid;", Params = "hascurrentids,deviceid")]

    [AutomaticQuery(Name = "Select", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j;", Params = "")]

    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j WHERE j.\"id\" = @id;", Params = "id")]

    [AutomaticQuery(Name = "SelectByDeviceAndCurrent", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDeviceDataHistory\" j WHERE j.\"deviceid\"=@deviceid AND j.\"hascurrentids\"= @hascurrentids;", Params = "hascurrentids;deviceid")]

    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "INSERT INTO \"AutomaticDeviceDataHistory\" (\"hascurrentids\", \"lastanalogmeasurementid\", \"firstanalogmeasurementid\", \"lastdigitalmeasurementid\", \"firstdigitalmeasurementid\", \"lastreportid\", \"firstreportid\", \"lasteventid\", \"firsteventid\", \"deviceid\", \"configurationid\", \"firetime\", \"errorcode\") VALUES (@hascurrentids, @lastanalogmeasurementid, @firstanalogmeasurementid, @lastdigitalmeasurementid, @firstdigitalmeasurementid, @lastreportid, @firstreportid, @lasteventid, @firsteventid, @deviceid, @configurationid, @firetime, @errorcode)  RETURNING \"id\";", Params = "hascurrentids;lastanalogmeasurementid;firstanalogmeasurementid;lastdigitalmeasurementid;firstdigitalmeasurementid;lastreportid;firstreportid;lasteventid;firsteventid;deviceid;configurationid;firetime;errorcode")]

    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticDeviceDataHistory\" SET \"hascurrentids\"= @hascurrentids, \"lastanalogmeasurementid\"=@lastanalogmeasurementid, \"firstanalogmeasurementid\"=@firstanalogmeasurementid, \"lastdigitalmeasurementid\"=@lastdigitalmeasurementid, \"firstdigitalmeasurementid\"=@firstdigitalmeasurementid, \"lastreportid\"= @lastreportid, \"firstreportid\"= @firstreportid, \"lasteventid\"= @lasteventid, \"firsteventid\"= @firsteventid, \"deviceid\"= @deviceid, \"configurationid\"= @configurationid, \"firetime\"= @firetime, \"errorcode\"= @errorcode WHERE \"id\"=@id;", Params = "hascurrentids;lastanalogmeasurementid;firstanalogmeasurementid;lastdigitalmeasurementid;firstdigitalmeasurementid;lastreportid;firstreportid;lasteventid;firsteventid;deviceid;configurationid;firetime;errorcode;id")]

    [AutomaticQuery(Name = "UpdateCurrentState", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.None, Query = "UPDATE \"AutomaticDeviceDataHistory\" SET \"hascurrentids\"= @hascurrentids WHERE \"deviceid\"=@deviceid;", Params = "hascurrentids,deviceid")]
    public class AutomaticDeviceDataHistory : IAutomaticDeviceDataHistory
    {
        // Only the params constructor uses this, to log a failed initialization instead of letting
        // the exception leave the constructor.
        private readonly EventLogger logger = EventLogger.Instance;

        // Starts every id, the fire time and the error code at 0 and the flag at false; Id is not
        // set here, so it stays 0 until a row or an insert supplies it.
        public AutomaticDeviceDataHistory()
        {
            this.FirstAnalogMeasurementId = 0;
            this.LastAnalogMeasurementId = 0;
            this.FirstDigitalMeasurementId = 0;
            this.LastDigitalMeasurementId = 0;
            this.FirstReportId = 0;
            this.LastReportId = 0;
            this.FirstEventId = 0;
            this.LastEventId = 0;
            this.DeviceId = 0;
            this.ConfigurationId =0;
            this.FireTime = 0;
            this.ErrorCode = 0;
            // Starting false means a freshly built row does not match SelectByDeviceAndCurrent
            // queries that filter for hascurrentids true.
            this.HasCurrentIds = false;
        }

        // Copies every property, Id included; all of them are value types, so the new object
        // shares no state with orig. A null orig throws NullReferenceException at the first read.
        public AutomaticDeviceDataHistory(AutomaticDeviceDataHistory orig)
        {
            this.Id = orig.Id;
            this.FirstAnalogMeasurementId = orig.FirstAnalogMeasurementId;
            this.LastAnalogMeasurementId = orig.LastAnalogMeasurementId;
            this.LastDigitalMeasurementId = orig.LastDigitalMeasurementId;
            this.FirstDigitalMeasurementId = orig.FirstDigitalMeasurementId;
            this.FirstReportId = orig.FirstReportId;
            this.LastReportId = orig.LastReportId;
            this.FirstEventId = orig.FirstEventId;
            this.LastEventId = orig.LastEventId;
            this.DeviceId = orig.DeviceId;
            this.ConfigurationId = orig.ConfigurationId;
            this.FireTime = orig.FireTime;
            this.ErrorCode = orig.ErrorCode;
            this.HasCurrentIds = orig.HasCurrentIds;
        }
            

        // Builds an instance from a result row: objs[0] must be a string[] of column names and
        // objs[1] an object[] of values at the same indexes. For example, names
        // {"exeid","deviceid"} with values {5m, 12L} give Id 5 and DeviceId 12. Names are
        // lowercased before matching, so column case does not matter, and names without a case
        // below are ignored. Properties whose column is absent stay at the CLR default of 0 or
        // false.
        public AutomaticDeviceDataHistory(params object[] objs)
        {
            try
            {
                // A missing or wrongly typed objs[0] or objs[1] throws here or inside the loop and
                // ends in the catch below.
                string[] names = (string[])objs[0];

                for (int i = 0; i < names.Length; i++)
                {
                    // There is no case for a plain id column, so rows from SELECT * still take Id
                    // only from the exeid alias that every select adds.
                    switch (names[i].ToLower())
                    {
                        // Numeric values come either as decimal, converted by Convert.ToInt64,
                        // which rounds a fractional value and throws OverflowException outside the
                        // long range, or already boxed as long and unboxed directly. Any other
                        // boxed type, such as int or DBNull, makes the unbox throw
                        // InvalidCastException. The same pattern repeats for every long column
                        // below.
                        case "exeid": if (((object[])objs[1])[i] is decimal) { this.Id = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.Id = (long)((object[])objs[1])[i]; } break;
                        case "lastanalogmeasurementid": if (((object[])objs[1])[i] is decimal) { this.LastAnalogMeasurementId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.LastAnalogMeasurementId = (long)((object[])objs[1])[i]; } break;
                        case "firstanalogmeasurementid": if (((object[])objs[1])[i] is decimal) { this.FirstAnalogMeasurementId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.FirstAnalogMeasurementId = (long)((object[])objs[1])[i]; } break;
                        case "lastdigitalmeasurementid": if (((object[])objs[1])[i] is decimal) { this.LastDigitalMeasurementId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.LastDigitalMeasurementId = (long)((object[])objs[1])[i]; } break;
                        case "firstdigitalmeasurementid": if (((object[])objs[1])[i] is decimal) { this.FirstDigitalMeasurementId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.FirstDigitalMeasurementId = (long)((object[])objs[1])[i]; } break;
                        case "lastreportid": if (((object[])objs[1])[i] is decimal) { this.LastReportId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.LastReportId = (long)((object[])objs[1])[i]; } break;
                        case "firstreportid": if (((object[])objs[1])[i] is decimal) { this.FirstReportId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.FirstReportId = (long)((object[])objs[1])[i]; } break;
                        case "lasteventid": if (((object[])objs[1])[i] is decimal) { this.LastEventId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.LastEventId = (long)((object[])objs[1])[i]; } break;
                        case "firsteventid": if (((object[])objs[1])[i] is decimal) { this.FirstEventId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.FirstEventId = (long)((object[])objs[1])[i]; } break;
                        case "deviceid": if (((object[])objs[1])[i] is decimal) { this.DeviceId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.DeviceId = (long)((object[])objs[1])[i]; } break;
                        case "configurationid": if (((object[])objs[1])[i] is decimal) { this.ConfigurationId = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.ConfigurationId = (long)((object[])objs[1])[i]; } break;
                        case "firetime": if (((object[])objs[1])[i] is decimal) { this.FireTime = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.FireTime = (long)((object[])objs[1])[i]; } break;
                        case "errorcode": if (((object[])objs[1])[i] is decimal) { this.ErrorCode = Convert.ToInt64((decimal)((object[])objs[1])[i]); } else { this.ErrorCode = (long)((object[])objs[1])[i]; } break;
                        // A bool is taken as is; anything else goes through Convert.ToInt64 and
                        // counts as true only above 0. So a stored 1 or decimal 1 gives true, 0 or
                        // -1 gives false, and a null reference converts to 0 and gives false.
                        case "hascurrentids": if (((object[])objs[1])[i] is bool) { this.HasCurrentIds = (bool)((object[])objs[1])[i]; } else { this.HasCurrentIds = Convert.ToInt64(((object[])objs[1])[i]) > default(int); } break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Columns handled before the failing one keep their values and later ones keep
                // their defaults; the constructor still completes, and the caller gets the partly
                // filled object.
                this.logger.Fatal(ex, "AutomaticDeviceDataHistory Error while initialization!");
            }
        }

        // Id is the key and is marked IsAuto, matching the inserts that leave id to the database.
        // Alias exeid ties it to the selected alias rather than to the raw column.
        [AutomaticField(Name = "id", IsAuto = true, IsKey = true, Alias = "exeid", DbType = DbType.Int64)]
        public long Id { get; set; }

        // Declared as Boolean here, while the params constructor also accepts a numeric value for
        // it. UpdateCurrentState and SelectByDeviceAndCurrent set or filter rows by this flag
        // together with deviceid.
        [AutomaticField(Name = "hascurrentids", DbType = DbType.Boolean)]
        public bool HasCurrentIds { get; set; }

        // The first/last pairs for analog, digital, report and event ids all use the same long
        // mapping; nothing in this class checks that a first id is not above its last.
        [AutomaticField(Name = "lastanalogmeasurementid", DbType = DbType.Int64)]
        public long LastAnalogMeasurementId { get; set; }

        [AutomaticField(Name = "firstanalogmeasurementid", DbType = DbType.Int64)]
        public long FirstAnalogMeasurementId { get; set; }

        [AutomaticField(Name = "lastdigitalmeasurementid", DbType = DbType.Int64)]
        public long LastDigitalMeasurementId { get; set; }

        [AutomaticField(Name = "firstdigitalmeasurementid", DbType = DbType.Int64)]
        public long FirstDigitalMeasurementId { get; set; }

        [AutomaticField(Name = "lastreportid", DbType = DbType.Int64)]
        public long LastReportId { get; set; }

        [AutomaticField(Name = "firstreportid", DbType = DbType.Int64)]
        public long FirstReportId { get; set; }

        [AutomaticField(Name = "lasteventid", DbType = DbType.Int64)]
        public long LastEventId { get; set; }

        [AutomaticField(Name = "firsteventid", DbType = DbType.Int64)]
        public long FirstEventId { get; set; }

        // DeviceId is the column UpdateCurrentState and SelectByDeviceAndCurrent key on, so many
        // history rows can share one device while each has its own Id.
        [AutomaticField(Name = "deviceid", DbType = DbType.Int64)]
        public long DeviceId { get; set; }

        [AutomaticField(Name = "configurationid", DbType = DbType.Int64)]
        public long ConfigurationId { get; set; }

        // FireTime is held as a plain long like the ids; this class neither converts nor validates
        // it.
        [AutomaticField(Name = "firetime", DbType = DbType.Int64)]
        public long FireTime { get; set; }

        // ErrorCode is not interpreted here; 0 is what both the parameterless constructor and an
        // absent column leave.
        [AutomaticField(Name = "errorcode", DbType = DbType.Int64)]
        public long ErrorCode { get; set; }

        // Returns object, so callers must cast the result; it is a separate instance built by the
        // copy constructor.
        public object Clone() => new AutomaticDeviceDataHistory(this);
    }
}
