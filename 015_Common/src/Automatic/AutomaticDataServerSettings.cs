/*
 * Holds one data server's connection settings (port, host name, active flag), together with the
 * SQL that stores and loads them on Oracle, SQL Server and PostgreSQL. The queries are declared as
 * class attributes, and the properties carry AutomaticField attributes that map them to columns. A
 * loaded row comes back through the params constructor, which takes parallel arrays of column
 * names and values. Clone and the copy constructor produce an independent instance with the same
 * four values.
 */
using System;
using System.Data;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;
    // Each of the three databases gets one Select, Insert, Update and Delete query. Oracle uses
    // :name placeholders and the other two use @name. Params lists, separated by semicolons, the
    // parameter names each query binds.
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticDataServerSettings\" WHERE \"AutomaticDataServerSettings\".id=:id", Params = "id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticDataServerSettings\" SET \"port\"= @port, \"hostname\"=@hostname, \"activ\"=@activ WHERE \"id\"=@id;", Params = "port;hostname;activ;id")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticDataServerSettings\" SET \"port\"= @port, \"hostname\"=@hostname, \"activ\"=@activ WHERE \"id\"=@id;", Params = "port;hostname;activ;id")]
	[AutomaticQuery(Name = "Select", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDataServerSettings\" j;", Params = "")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "INSERT INTO \"AutomaticDataServerSettings\" (\"port\", \"hostname\", \"activ\") VALUES (@port, @hostname, @activ)  RETURNING \"id\";", Params = "port;hostname;activ")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticDataServerSettings\" WHERE \"id\"=@id;", Params = "id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticDataServerSettings\" WHERE \"id\"=@id;", Params = "id")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "BEGIN INSERT INTO \"AutomaticDataServerSettings\" (id, port, hostname, activ) VALUES (automaticdataserver_seq.NEXTVAL, :port, :hostname, :activ); SELECT automaticdataserver_seq.CURRVAL INTO :1 FROM DUAL; END;", Params = "port;hostname;activ;id")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "INSERT INTO \"AutomaticDataServerSettings\" (\"port\", \"hostname\", \"activ\") VALUES (@port, @hostname, @activ)  ; SELECT SCOPE_IDENTITY();", Params = "port;hostname;activ")]
    [AutomaticQuery(Name = "Select", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticDataServerSettings\" j;", Params = "")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticDataServerSettings\" SET port=:port, hostname=:hostname, activ=:activ WHERE \"AutomaticDataServerSettings\".id=:id", Params = "port;hostname;activ;id")]
    [AutomaticQuery(Name = "Select", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.port, j.hostname, j.activ, j.id AS \"exeid\" FROM \"AutomaticDataServerSettings\" j", Params = "")]
    public class AutomaticDataServerSettings : IAutomaticDataServerSettings
    {
        // Field initializers run before any constructor body, so the logger is already set when
        // the params constructor's catch block uses it.
        private readonly EventLogger logger = EventLogger.Instance;

        public AutomaticDataServerSettings()
        {
            // int.Parse throws a FormatException if the branding resource is not a number. The Id
            // and Activ properties keep their defaults, 0 and false.
            Port = int.Parse(Resources.LiveDataServerDefaultPort);
            HostName = String.Empty;
        }

        // Copies all four values, so changing the copy does not touch the original. A null orig
        // throws a NullReferenceException.
        public AutomaticDataServerSettings(AutomaticDataServerSettings orig)
        {
            Id = orig.Id;
            Port = orig.Port;
            HostName = orig.HostName;
            Activ = orig.Activ;
        }

        // Expects objs[0] to be a string[] of column names and objs[1] an object[] of values at
        // the same positions. Names are lower-cased before matching, so "ExeId" matches exeid.
        // Columns with any other name are ignored.
        public AutomaticDataServerSettings(params object[] objs)
        {
            try
            {
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        case "exeid":
                            // A decimal id such as 42m is converted to 42L. Any other value must
                            // be a boxed long, or the cast throws.
                            if (((object[])objs[1])[i] is decimal)
                            {
                            Id = Convert.ToInt64(((decimal) ((object[])objs[1])[i]));
                            }
                            else
                            {
                                Id = (long)((object[])objs[1])[i];
                            }
                            break;
                        case "port":
                            // Only int and long values are accepted. Any other type leaves Port at
                            // 0, because this constructor does not apply the resource default.
                            if (((object[])objs[1])[i] is int)
                            {
                                Port = ((int)((object[])objs[1])[i]);
                            }
                            else if (((object[])objs[1])[i] is long)
                            {
                                Port = Convert.ToInt32((long)(((object[])objs[1])[i]));
                            }
                            break;
                        case "hostname":
                            HostName = ((object[])objs[1])[i] as string;
                            // Null or non-string values become an empty string, so HostName is
                            // never null.
                            HostName = HostName ?? String.Empty;
                            break;
                        case "activ":
                            if (((object[])objs[1])[i] is bool)
                            {
                                Activ = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                // A non-bool value must be a boxed short: 1 gives true and 0 gives
                                // false. Other types throw an InvalidCastException.
                                Activ = (short)((object[])objs[1])[i] > 0;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // When a cast fails, the exception is logged and the remaining columns are
                // skipped, so the object keeps only the values assigned up to that point.
                logger.Fatal(ex, "AutomaticDataServerSettings Error while initialization!");
            }
        }

        // The alias exeid matches the name every Select query gives the id column. IsAuto marks
        // the value as one the database generates on insert.
        [AutomaticField(Name = "id", IsAuto = true, Alias = "exeid",DbType = DbType.Int64, IsKey = true)]
        public long Id { get; set; }
        [AutomaticField(Name = "hostname", DbType = DbType.String)]
        public string HostName { get; set; }
        [AutomaticField(Name = "port", DbType = DbType.Int32)]
        public int Port { get; set; }
        [AutomaticField(Name = "activ", DbType = DbType.Boolean)]
        public bool Activ { get; set; }

        public object Clone()
        {
            // Goes through the copy constructor, so the clone carries the same Id and is not a new
            // database row.
            return new AutomaticDataServerSettings(this);
        }
    }
}
