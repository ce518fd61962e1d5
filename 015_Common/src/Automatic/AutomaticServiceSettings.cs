/*
 * Represents one row of the "AutomaticSettings" table, holding an id, a user name and a password.
 * Class attributes carry the delete, select, insert and update SQL for PostgreSql, SqlServer and
 * Oracle, and each lists its parameter names in Params, separated by semicolons. The
 * AutomaticField attributes on the properties map each property to a column name and DbType. An
 * instance is created either empty or from parallel arrays of column names and values.
 */
using System;
using System.Data;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    // Each of the three database keys has exactly one query for each QueryKey. Oracle queries bind
    // with ':' and the others with '@'. Each insert hands back the new id: PostgreSql with
    // RETURNING, SqlServer with SCOPE_IDENTITY(), and Oracle by reading
    // AutomaticSettings_seq.CURRVAL into :1.
    [AutomaticQuery(Name = "Delete",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticSettings"" WHERE ""id""=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Delete",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticSettings"" WHERE ""AutomaticSettings"".id=:id",
        Params = "id")]
    [AutomaticQuery(Name = "Select",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT * FROM ""AutomaticSettings"";",
        Params = "")]
    [AutomaticQuery(Name = "Select",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT * FROM ""AutomaticSettings"";",
        Params = "")]
    [AutomaticQuery(Name = "Insert",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = @"INSERT INTO ""AutomaticSettings"" (""userName"", ""password"") VALUES (@userName, @password)RETURNING ""id"";",
        Params = "userName;password")]
    [AutomaticQuery(Name = "Update",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = @"UPDATE ""AutomaticSettings"" SET ""userName""= @userName, ""password""=@password WHERE ""id""=@id;",
        Params = "userName;password;id")]
    [AutomaticQuery(Name = "Update",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = @"UPDATE ""AutomaticSettings"" SET ""userName""= @userName, ""password""=@password WHERE ""id""=@id;",
        Params = "userName;password;id")]
    [AutomaticQuery(Name = "Delete",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticSettings"" WHERE ""id""=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Insert",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = @"INSERT INTO ""AutomaticSettings"" (""userName"", ""password"") VALUES (@userName, @password); SELECT SCOPE_IDENTITY();",
        Params = "userName;password")]
    [AutomaticQuery(Name = "Update",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = @"UPDATE ""AutomaticSettings"" SET userName=:userName, password=:password WHERE ""AutomaticSettings"".id=:id",
        Params = "userName;password;id")]
    [AutomaticQuery(Name = "Select",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT * FROM ""AutomaticSettings""",
        Params = "")]
    [AutomaticQuery(Name = "Insert",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = @"BEGIN INSERT INTO ""AutomaticSettings"" (id, userName, password) VALUES (AutomaticSettings_seq.NEXTVAL, :userName, :password); SELECT AutomaticSettings_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = "userName;password;id")]
    public sealed class AutomaticServiceSettings : IAutomaticServiceSettings
    {
        // The shared logger instance; its Fatal method is used both to log and to produce the
        // exception that gets thrown.
        private readonly EventLogger logger = EventLogger.Instance;

        // Fields start as Id -1 and empty strings, not nulls.
        public AutomaticServiceSettings()
        {
            Id = -1;
            UserName = string.Empty;
            Password = string.Empty;
        }

        // Expects exactly two arguments: a string[] of column names and an object[] of values with
        // the same length. For example, passing ["id","userName"] and [5m,"bob"] gives Id 5 and
        // UserName "bob". Password stays null because this constructor does not run the defaults.
        public AutomaticServiceSettings(params object[] objs)
        {
            // Any other shape is rejected before any field is set.
            if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) || ((string[])objs[0]).Length != ((object[])objs[1]).Length)
            {
                throw logger.Fatal(new ArgumentException("Can't initialize AutomaticServiceSettings! Invalid arguments"));
            }
            try
            {
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    // Names are matched case-insensitively. Unknown names are ignored, and if a
                    // name repeats, its last value wins.
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        case "id":
                            // A boxed decimal cannot be unboxed straight to long, so it goes
                            // through Convert.ToInt64. That call rounds fractions and throws
                            // OverflowException when the value is out of range.
                            if (((object[])objs[1])[i] is decimal)
                            {
                                Id = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                // Unboxing works only for a boxed long. Any other type, such as a
                                // boxed int, throws InvalidCastException.
                                Id = (long)((object[])objs[1])[i];
                            }
                            break;
                        case "username":
                            // The 'as' cast gives null for any value that is not a string, such as
                            // DBNull.
                            UserName = ((object[])objs[1])[i] as string;
                            break;
                        case "password":
                            Password = ((object[])objs[1])[i] as string;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown, so fields assigned before the failure
                // keep their values and the rest keep their defaults.
                logger.Fatal(ex, "AutomaticServiceSettings Error while initialization!");
            }
        }

        // The key column, marked IsAuto because its value comes from the database on insert.
        [AutomaticField(Name = "id", IsAuto = true, DbType = DbType.Int64, IsKey = true)]
        public long Id { get; set; }

        [AutomaticField(Name = "userName", DbType = DbType.String)]
        public string UserName { get; set; }

        [AutomaticField(Name = "password", DbType = DbType.String)]
        public string Password { get; set; }
    }
}
