/*
 * Holds and edits the settings for connecting to a SQL Server FDM database and its reporting
 * server, keeping them as a connection string plus a reporting setting. While a
 * SqlServerConfigurationControl is open, several members read the user's unsaved values from it
 * instead of the stored ones. CloseConfigurationControl either copies those values back or drops
 * them, and Dispose drops them. The check methods open test connections built from these values
 * and turn a SqlException into an error code rather than letting it propagate.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>
    /// The connection settings of a SQL Server FDM database: server, database, user and password
    /// (integrated security when no user is given), and of its reporting server. Default: database "FDM" on the local server.
    /// </summary>
    public class SqlServerConnectionSetting : IDatabaseConnectionSetting, IDisposable
    {
        /// <summary>
        /// Used only by CheckReportingSettings to reach the reporting server, and handed on to
        /// clones.
        /// </summary>
        private readonly IReportingConnectionTester _reportingConnectionTester;
        /// <summary>
        /// Null whenever no configuration control is open. It is created by the first
        /// OpenConfigurationControl, then disposed and cleared by CloseConfigurationControl.
        /// </summary>
        private SqlServerConfigurationControl _control;
        /// <summary>
        /// The stored reporting setting. Edits in an open control replace it only when the control
        /// is closed with acceptance.
        /// </summary>
        private IReportingSetting _reportingSetting = Common.BusinessEntities.ReportingSetting.Create();

        public SqlServerConnectionSetting(IReportingConnectionTester reportingConnectionTester)
        {
            _reportingConnectionTester = reportingConnectionTester;
            ConnectionString = new SqlConnectionStringBuilder { DataSource = "localhost", InitialCatalog = "FDM", IntegratedSecurity = true }.ConnectionString;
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
                // Parsed afresh from ConnectionString on each call; for example "Data
                // Source=srv1;Initial Catalog=FDM" gives "SQL Server srv1/FDM".
                var builder = new SqlConnectionStringBuilder(ConnectionString);
                return string.Format(CultureInfo.InvariantCulture, "SQL Server {0}/{1}", builder.DataSource, builder.InitialCatalog);
            }
        }

        public IReportingSetting ReportingSetting
        {
            // While a control is open with reporting enabled, its unsaved reporting values win.
            // Otherwise the stored setting is returned, which includes the case where the control
            // has reporting disabled.
            get { return _control != null && _control.IsReportingEnabled ? _control.ReportingSetting : _reportingSetting; }
        }

        public CheckConnectionBehavior CheckConnectionBehavior { get; set; }

        public DatabaseAdapterType AdapterType
        {
            get { return DatabaseAdapterType.SqlServer2005; }
        }

        public object Clone()
        {
            // The clone gets no control and its own copy of the stored reporting setting, so
            // changing one does not affect the other. Values still being edited in an open control
            // are not carried over.
            return new SqlServerConnectionSetting(_reportingConnectionTester)
            {
                ConnectionString = ConnectionString,
                CheckConnectionBehavior = CheckConnectionBehavior,
                _reportingSetting = (IReportingSetting)_reportingSetting.Clone()
            };
        }

        public bool IsDifferentDatabase(IDatabaseConnectionSetting setting)
        {
            // A null setting, or one for another adapter type, always counts as a different
            // database.
            if (setting == null || setting.AdapterType != AdapterType)
            {
                return true;
            }
            var mine = new SqlConnectionStringBuilder(ConnectionString);
            var other = new SqlConnectionStringBuilder(setting.ConnectionString);
            // Only server and database name are compared, ignoring case. So "SRV1/FDM" and
            // "srv1/fdm" with different users or passwords count as the same database.
            return !string.Equals(mine.DataSource, other.DataSource, StringComparison.OrdinalIgnoreCase) ||
                   !string.Equals(mine.InitialCatalog, other.InitialCatalog, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Compares the connection string with the values of the open configuration control, if any.</summary>
        public bool IsConnectionStringEqual(string otherConnectionString)
        {
            // With a control open, its values are written into a fresh builder parsed from
            // ConnectionString, leaving the stored string unchanged. The comparison is ordinal, so
            // the same settings in a different key order or casing compare unequal.
            string current = _control != null ? _control.Read(new SqlConnectionStringBuilder(ConnectionString)).ConnectionString : ConnectionString;
            return string.Equals(current, otherConnectionString, StringComparison.Ordinal);
        }

        public UserControl OpenConfigurationControl(CheckConnectionBehavior behavior, DisplayOptions displayOptions)
        {
            // The behavior is stored even when the control already exists.
            CheckConnectionBehavior = behavior;
            // The control is created once and reused. Each call refills its fields from the stored
            // connection string and reporting setting, discarding edits that were not accepted
            // earlier.
            if (_control == null)
            {
                _control = new SqlServerConfigurationControl(displayOptions);
            }
            _control.Show(new SqlConnectionStringBuilder(ConnectionString));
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
                // Both values are taken while the control is still set, because the
                // ReportingSetting getter reads from it; after the control is cleared, the getter
                // would return the old stored setting. If reporting is disabled in the control,
                // the stored setting stays as it was.
                ConnectionString = _control.Read(new SqlConnectionStringBuilder(ConnectionString)).ConnectionString;
                _reportingSetting = ReportingSetting;
            }
            // The control is disposed and cleared whether or not the edits were accepted, so a
            // later open builds a new one.
            _control.Dispose();
            _control = null;
        }

        public void ResetConfigurationControl()
        {
            // Without an open control there is nothing to reset.
            if (_control != null)
            {
                _control.Show(new SqlConnectionStringBuilder(ConnectionString));
                _control.ReportingSetting = _reportingSetting;
            }
        }

        /// <summary>
        /// Takes the values of an open configuration control and tries them on the server (its "master" database,
        /// as the FDM database may not exist yet).
        /// </summary>
        public ConnectionSettingsErrorCode IsDatabaseConfigurationValid()
        {
            var builder = new SqlConnectionStringBuilder(ConnectionString);
            if (_control != null)
            {
                // Unlike IsConnectionStringEqual, the control's values are saved into
                // ConnectionString here, even when the check then fails.
                builder = _control.Read(builder);
                ConnectionString = builder.ConnectionString;
            }
            // An empty server or database name fails before any connection attempt.
            if (string.IsNullOrEmpty(builder.DataSource) || string.IsNullOrEmpty(builder.InitialCatalog))
            {
                return ConnectionSettingsErrorCode.InvalidSettings;
            }
            // Only the copy in the builder is switched to master; the stored ConnectionString
            // keeps the FDM database name.
            builder.InitialCatalog = "master";
            try
            {
                using (var connection = new SqlConnection(builder.ConnectionString))
                {
                    // Opening and closing the connection is the whole test; no query is run.
                    connection.Open();
                }
                return ConnectionSettingsErrorCode.NoError;
            }
            catch (SqlException)
            {
                // Only SqlException becomes NoConnection; other exceptions from parsing the string
                // or from Open propagate to the caller.
                return ConnectionSettingsErrorCode.NoConnection;
            }
        }

        /// <summary>
        /// Tries the reporting server, then the FDM database with the read-only reporting user.
        /// </summary>
        public ReportingSettingsErrorCode CheckReportingSettings()
        {
            IReportingSetting reporting = ReportingSetting;
            // The result is a flags value: the reporting server state sets the first part, and a
            // failed database test below adds its own flag.
            ReportingSettingsErrorCode code = _reportingConnectionTester.CheckConnection(reporting) == ReportServerConnectionState.Connected
                ? ReportingSettingsErrorCode.ServerReachable : ReportingSettingsErrorCode.NoServerAvailable;
            // The FDM connection string is reused with integrated security switched off, so the
            // database is reached as the read-only reporting user. Null names or passwords are
            // sent as empty strings.
            var builder = new SqlConnectionStringBuilder(ConnectionString)
            {
                IntegratedSecurity = false,
                UserID = reporting.ReadonlyUserName ?? string.Empty,
                Password = reporting.ReadonlyUserPassword ?? string.Empty
            };
            try
            {
                using (var connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                }
            }
            catch (SqlException)
            {
                // For example, a reachable server whose database rejects the read-only login gives
                // ServerReachable | ServerAccessibleButDatabaseNotAccessible.
                code |= ReportingSettingsErrorCode.ServerAccessibleButDatabaseNotAccessible;
            }
            return code;
        }

        public bool SaveReportingSettings()
        {
            // Always returns false without storing anything.
            return false;
        }

        public void Dispose()
        {
            // Disposing discards any unaccepted edits in the open control.
            CloseConfigurationControl(false);
        }
    }

    /// <summary>
    /// Edits the server, database, user and password of a SQL Server connection and, where reporting is enabled,
    /// the reporting server with its read-only user.
    /// </summary>
    internal class SqlServerConfigurationControl : GenericAdapter.ConnectionConfigurationControl
    {
        private readonly TextBox _server = new TextBox { Name = "server" };
        private readonly TextBox _database = new TextBox { Name = "database" };
        private readonly TextBox _user = new TextBox { Name = "user" };
        /// <summary>
        /// The password box masks its text with the system password character.
        /// </summary>
        private readonly TextBox _password = new TextBox { Name = "password", UseSystemPasswordChar = true };

        public SqlServerConfigurationControl(DisplayOptions displayOptions)
        {
            // A two-column table filling the control, with server, database, user and password
            // added in that order, followed by whatever AddReportingRows adds for the given
            // display options.
            var layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true };
            AddRow(layout, "Server", _server);
            AddRow(layout, "Database", _database);
            AddRow(layout, "User", _user);
            AddRow(layout, "Password", _password);
            AddReportingRows(layout, displayOptions);
            Controls.Add(layout);
        }

        internal void Show(SqlConnectionStringBuilder builder)
        {
            // Copies the builder's values into the boxes, overwriting anything typed. A connection
            // string using integrated security shows an empty user and password.
            _server.Text = builder.DataSource;
            _database.Text = builder.InitialCatalog;
            _user.Text = builder.UserID;
            _password.Text = builder.Password;
        }

        internal SqlConnectionStringBuilder Read(SqlConnectionStringBuilder builder)
        {
            // Writes the boxes into the given builder and returns that same instance, keeping its
            // other keywords. Callers pass a fresh builder, so the stored string is not touched
            // until they assign the result.
            builder.DataSource = _server.Text;
            builder.InitialCatalog = _database.Text;
            builder.UserID = _user.Text;
            builder.Password = _password.Text;
            // An empty user box switches to integrated security. For example, user "" with
            // password "x" gives integrated security, and the typed password still stays in the
            // builder.
            builder.IntegratedSecurity = string.IsNullOrEmpty(_user.Text);
            return builder;
        }
    }
}
