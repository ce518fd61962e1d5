/*
 * Holds the connection string and reporting setting of a PostgreSQL database and builds a WinForms
 * control to edit them. OpenConfigurationControl creates the control on first use and fills it
 * from the stored connection string. While the control is open, ReportingSetting,
 * IsConnectionStringEqual and IsDatabaseConfigurationValid read its current values.
 * CloseConfigurationControl either copies those values back or discards them, and then disposes
 * the control. The database and reporting checks open short-lived Npgsql connections and turn
 * connection failures into error codes instead of exceptions.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using Branding = EH.Fdm.Common.Branding.Properties.Resources;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// The connection settings of a PostgreSQL FDM database and of its reporting server, with the control that edits them.
    /// Defaults: the branding's PostgreSQL server, port, database, user and password.
    /// </summary>
    public class PostgreConnectionSetting : IDatabaseConnectionSetting, IDisposable
    {
        /// <summary>
        /// Passed on to every clone, so clones check the same reporting server.
        /// </summary>
        private readonly IReportingConnectionTester _reportingConnectionTester;
        private PostgreConfigurationControl _control;
        /// <summary>
        /// Used whenever no control is open or the control has reporting disabled; it is replaced
        /// only when the control is closed with its settings accepted.
        /// </summary>
        private IReportingSetting _reportingSetting = Common.BusinessEntities.ReportingSetting.Create();

        public PostgreConnectionSetting(IReportingConnectionTester reportingConnectionTester)
        {
            _reportingConnectionTester = reportingConnectionTester;
            // The branding port is parsed with the invariant culture; a value that is not a plain
            // integer makes the constructor throw.
            ConnectionString = new NpgsqlConnectionStringBuilder
            {
                Host = Branding.PostgreDefaultServer,
                Port = int.Parse(Branding.PostgreDefaultPort, CultureInfo.InvariantCulture),
                Database = Branding.PostgreDefaultDatabaseName,
                Username = Branding.PostgreDefaultUserName,
                Password = Branding.PostgreDefaultPassword
            }.ConnectionString;
            CheckConnectionBehavior = CheckConnectionBehavior.DefaultBehavior;
        }

        public string ConnectionString { get; set; }

        public IConnection Connection
        {
            get { return null; }
        }

        public string ShortInfo
        {
            get
            {
                // Reparses the current string on each call: Host db1, Port 5432 and Database fdm
                // give "PostgreSQL db1:5432/fdm".
                var builder = new NpgsqlConnectionStringBuilder(ConnectionString);
                return string.Format(CultureInfo.InvariantCulture, "PostgreSQL {0}:{1}/{2}", builder.Host, builder.Port, builder.Database);
            }
        }

        public IReportingSetting ReportingSetting
        {
            // Reporting values come from the control only when it is open and has reporting
            // enabled; otherwise the stored setting is returned.
            get { return _control != null && _control.IsReportingEnabled ? _control.ReportingSetting : _reportingSetting; }
        }

        public CheckConnectionBehavior CheckConnectionBehavior { get; set; }

        public DatabaseAdapterType AdapterType
        {
            get { return DatabaseAdapterType.PostgreSql; }
        }

        public object Clone()
        {
            // The copy has no open control and holds the result of _reportingSetting.Clone()
            // rather than the same reference.
            return new PostgreConnectionSetting(_reportingConnectionTester)
            {
                ConnectionString = ConnectionString,
                CheckConnectionBehavior = CheckConnectionBehavior,
                _reportingSetting = (IReportingSetting)_reportingSetting.Clone()
            };
        }

        public bool IsDifferentDatabase(IDatabaseConnectionSetting setting)
        {
            // A null setting or a different adapter type counts as a different database before any
            // parsing.
            if (setting == null || setting.AdapterType != AdapterType)
            {
                return true;
            }
            var mine = new NpgsqlConnectionStringBuilder(ConnectionString);
            var other = new NpgsqlConnectionStringBuilder(setting.ConnectionString);
            // User and password are ignored. The host compares case-insensitively but the database
            // name does not: "DB1:5432/fdm" matches "db1:5432/fdm", while "fdm" and "FDM" differ.
            return !string.Equals(mine.Host, other.Host, StringComparison.OrdinalIgnoreCase) || mine.Port != other.Port ||
                   !string.Equals(mine.Database, other.Database, StringComparison.Ordinal);
        }

        /// <summary>Compares the connection string with the values of the open configuration control, if any.</summary>
        public bool IsConnectionStringEqual(string otherConnectionString)
        {
            // Read writes into a fresh builder, so the comparison sees unsaved edits without
            // changing the stored ConnectionString.
            string current = _control != null ? _control.Read(new NpgsqlConnectionStringBuilder(ConnectionString)).ConnectionString : ConnectionString;
            return string.Equals(current, otherConnectionString, StringComparison.Ordinal);
        }

        public UserControl OpenConfigurationControl(CheckConnectionBehavior behavior, DisplayOptions displayOptions)
        {
            // An open control is reused, but Show refills it from the stored string, dropping
            // unaccepted edits; displayOptions only matter when the control is first created.
            CheckConnectionBehavior = behavior;
            if (_control == null)
            {
                _control = new PostgreConfigurationControl(displayOptions);
            }
            _control.Show(new NpgsqlConnectionStringBuilder(ConnectionString));
            _control.ReportingSetting = _reportingSetting;
            return _control;
        }

        public void CloseConfigurationControl(bool acceptConnectionSettings)
        {
            if (_control == null)
            {
                return;
            }
            if (acceptConnectionSettings)
            {
                // The control's fields overwrite their keywords in a builder made from the stored
                // string, so other keywords already in it are kept.
                ConnectionString = _control.Read(new NpgsqlConnectionStringBuilder(ConnectionString)).ConnectionString;
                // Must run before _control is cleared, because afterwards the getter would return
                // _reportingSetting itself and the control's reporting values would be lost.
                _reportingSetting = ReportingSetting;
            }
            // The control is disposed whether or not the settings are accepted; the next
            // OpenConfigurationControl builds a new one.
            _control.Dispose();
            _control = null;
        }

        public void ResetConfigurationControl()
        {
            if (_control != null)
            {
                // Restores the fields to the stored values; when no control is open, the method
                // does nothing.
                _control.Show(new NpgsqlConnectionStringBuilder(ConnectionString));
                _control.ReportingSetting = _reportingSetting;
            }
        }

        /// <summary>
        /// Takes the values of an open configuration control and tries them on the server (its "postgres" database,
        /// as the FDM database may not exist yet).
        /// </summary>
        public ConnectionSettingsErrorCode IsDatabaseConfigurationValid()
        {
            NpgsqlConnectionStringBuilder builder;
            try
            {
                builder = new NpgsqlConnectionStringBuilder(ConnectionString);
                if (_control != null)
                {
                    builder = _control.Read(builder);
                    // The control's values are saved to ConnectionString here, even if the host
                    // check or the connection attempt below fails.
                    ConnectionString = builder.ConnectionString;
                }
            }
            catch (ArgumentException)
            {
                // A malformed stored string makes the builder throw ArgumentException, which is
                // reported as invalid settings.
                return ConnectionSettingsErrorCode.InvalidSettings;
            }
            // An empty host or database is rejected before any network access.
            if (string.IsNullOrEmpty(builder.Host) || string.IsNullOrEmpty(builder.Database))
            {
                return ConnectionSettingsErrorCode.InvalidSettings;
            }
            // Only the local builder is switched; the stored ConnectionString keeps the FDM
            // database name.
            builder.Database = "postgres";
            try
            {
                // The connection is opened and closed at once; a successful Open is the only test.
                using (var connection = new NpgsqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                }
                return ConnectionSettingsErrorCode.Ok;
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is System.Net.Sockets.SocketException || ex is TimeoutException)
            {
                return ConnectionSettingsErrorCode.NoConnection;
            }
        }

        /// <summary>
        /// Tries the reporting server, then looks in the database server for the read-only reporting user:
        /// missing or outside the reporting group is NoUser, a superuser has too many rights.
        /// </summary>
        public ReportingSettingsErrorCode CheckReportingSettings()
        {
            // Read once, so the server test and both user queries use the same setting.
            IReportingSetting reporting = ReportingSetting;
            // The code starts as ServerReachable or NoServerAvailable, and later findings are
            // OR-ed onto it as flags.
            ReportingSettingsErrorCode code = _reportingConnectionTester.CheckConnection(reporting) == ReportServerConnectionState.Connected
                ? ReportingSettingsErrorCode.ServerReachable : ReportingSettingsErrorCode.NoServerAvailable;
            try
            {
                using (var connection = new NpgsqlConnection(ConnectionString))
                {
                    connection.Open();
                    // The first query's scalar means two things: null marks a missing user and
                    // boolean true a superuser.
                    object isSuperuser = ExecuteScalar(connection, PGResources.SqlCheckThatUserExists, reporting.ReadonlyUserName);
                    // Because of the short-circuit, the group-membership query runs only when the
                    // user exists.
                    if (isSuperuser == null || ExecuteScalar(connection, PGResources.SqlCheckThatUserIsMemberOfReportingGroup, reporting.ReadonlyUserName) == null)
                    {
                        code |= ReportingSettingsErrorCode.NoUser;
                    }
                    // Only a boxed boolean true counts; false or DBNull leaves the code unchanged.
                    if (true.Equals(isSuperuser))
                    {
                        code |= ReportingSettingsErrorCode.UserHasTooManyRights;
                    }
                }
            }
            catch (PostgresException ex) when (ex.SqlState == "28P01")
            {
                code |= ReportingSettingsErrorCode.WrongPasswordForAdministrator;
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is System.Net.Sockets.SocketException || ex is TimeoutException)
            {
                // Both flags are set together for any failure to reach the database server.
                code |= ReportingSettingsErrorCode.DatabaseServerNotAvailable | ReportingSettingsErrorCode.ServerAccessibleButDatabaseNotAccessible;
            }
            return code;
        }

        /// <summary>
        /// Creates the read-only reporting user if it is missing and makes it a plain member of the reporting group,
        /// which may read the FDM tables.
        /// </summary>
        public bool SaveReportingSettings()
        {
            IReportingSetting reporting = ReportingSetting;
            // The user name is spliced into SQL text rather than bound, so embedded double quotes
            // are doubled for a quoted identifier; the password's single quotes are doubled the
            // same way for a literal.
            string user = (reporting.ReadonlyUserName ?? string.Empty).Replace("\"", "\"\"");
            try
            {
                using (var connection = new NpgsqlConnection(ConnectionString))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    // The existence check binds the raw name as a parameter, while the statements
                    // below use the escaped text.
                    if (ExecuteScalar(connection, PGResources.SqlCheckThatUserExists, reporting.ReadonlyUserName) == null)
                    {
                        command.CommandText = PGResources.SqlCreateReadonlyUser.Replace("@userName", user)
                            .Replace("@password", (reporting.ReadonlyUserPassword ?? string.Empty).Replace("'", "''"));
                        command.ExecuteNonQuery();
                    }
                    // Runs on every save, including for a user that already existed.
                    command.CommandText = PGResources.SqlAddUserToReportingGroup.Replace("@userName", user);
                    command.ExecuteNonQuery();
                }
                // True only when every statement ran; connection failures give false, and other
                // exceptions propagate.
                return true;
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is System.Net.Sockets.SocketException || ex is TimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// A null user name is bound as an empty string; the result is null when the query returns
        /// no row.
        /// </summary>
        private static object ExecuteScalar(NpgsqlConnection connection, string sql, string userName)
        {
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@userName", userName ?? string.Empty);
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // Closes without accepting, so unsaved edits are discarded.
            CloseConfigurationControl(false);
        }
    }

    /// <summary>
    /// Edits the server, port, database, user and password of a PostgreSQL connection and, where reporting is
    /// enabled, the reporting server with its read-only user.
    /// </summary>
    internal class PostgreConfigurationControl : GenericAdapter.ConnectionConfigurationControl
    {
        private readonly TextBox _server = new TextBox { Name = "server" };
        /// <summary>
        /// With a range of 1 to 65535, Show throws ArgumentOutOfRangeException for a builder port
        /// outside it, and Read's cast to int cannot overflow.
        /// </summary>
        private readonly NumericUpDown _port = new NumericUpDown { Name = "port", Minimum = 1, Maximum = 65535 };
        private readonly TextBox _database = new TextBox { Name = "database" };
        private readonly TextBox _user = new TextBox { Name = "user" };
        private readonly TextBox _password = new TextBox { Name = "password", UseSystemPasswordChar = true };

        public PostgreConfigurationControl(DisplayOptions displayOptions)
        {
            var layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true };
            AddRow(layout, "Server", _server);
            AddRow(layout, "Port", _port);
            AddRow(layout, "Database", _database);
            AddRow(layout, "User", _user);
            AddRow(layout, "Password", _password);
            // The reporting rows come after the five connection rows; displayOptions is used only
            // here.
            AddReportingRows(layout, displayOptions);
            Controls.Add(layout);
        }

        /// <summary>
        /// Copies the five connection keywords into the fields; other keywords stay only in the
        /// builder.
        /// </summary>
        internal void Show(NpgsqlConnectionStringBuilder builder)
        {
            _server.Text = builder.Host;
            _port.Value = builder.Port;
            _database.Text = builder.Database;
            _user.Text = builder.Username;
            _password.Text = builder.Password;
        }

        /// <summary>
        /// Overwrites the five keywords on the given builder and returns that same instance,
        /// leaving other keywords as they were; an empty server box gives an empty Host.
        /// </summary>
        internal NpgsqlConnectionStringBuilder Read(NpgsqlConnectionStringBuilder builder)
        {
            builder.Host = _server.Text;
            builder.Port = (int)_port.Value;
            builder.Database = _database.Text;
            builder.Username = _user.Text;
            builder.Password = _password.Text;
            return builder;
        }
    }
}
