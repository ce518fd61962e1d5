/*
 * Keeps an Oracle connection string and a reporting setting, and routes edits through one
 * configuration control at a time. While the control is open, ReportingSetting,
 * IsConnectionStringEqual and IsDatabaseConfigurationValid read its values.
 * CloseConfigurationControl either copies those values back or drops them, and disposes the
 * control in both cases. The data source is held as host:port/sid, which EncodeDataSource builds
 * and the Decode methods split with one regular expression.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Oracle.DataAccess.Client;
using Branding = EH.Fdm.Common.Branding.Properties.Resources;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// The connection settings of an Oracle FDM database (data source "host:port/sid", user and password),
    /// edited by the <see cref="OracleConfigurationUserControl" />. Defaults: the branding's Oracle host, port and SID.
    /// </summary>
    public class OracleConnectionSetting : IDatabaseConnectionSetting, IDisposable
    {
        /// <summary>
        /// Host is everything before the first colon and contains no slash, port is digits only and
        /// may be empty, and sid is the rest: 'db1:1521/XE' gives db1, 1521 and XE, while a host
        /// containing a colon does not match.
        /// </summary>
        private static readonly Regex DataSourcePattern = new Regex(@"^(?<host>[^:/]*):(?<port>\d*)/(?<sid>.*)$");
        private readonly IReportingConnectionTester _reportingConnectionTester;
        private OracleConfigurationUserControl _control;
        private IReportingSetting _reportingSetting = new Common.BusinessEntities.ReportingSetting();

        public OracleConnectionSetting(IReportingConnectionTester reportingConnectionTester)
        {
            _reportingConnectionTester = reportingConnectionTester;
            // The default string carries only the data source, with no user or password; a
            // branding port that is not an integer makes int.Parse throw here.
            ConnectionString = new OracleConnectionStringBuilder
            {
                DataSource = EncodeDataSource(Branding.OracleDefaultHost,
                    int.Parse(Branding.OracleDefaultPort, NumberStyles.Integer, CultureInfo.InvariantCulture), Branding.OracleDefaultSid)
            }.ConnectionString;
            CheckConnectionBehavior = CheckConnectionBehavior.DefaultBehavior;
        }

        public static string EncodeDataSource(string host, int port, string sid)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}/{2}", host, port, sid);
        }

        public static string DecodeHost(string dataSource)
        {
            return Decode(dataSource, "host");
        }

        public static string DecodePort(string dataSource)
        {
            return Decode(dataSource, "port");
        }

        public static string DecodeSid(string dataSource)
        {
            return Decode(dataSource, "sid");
        }

        private static string Decode(string dataSource, string part)
        {
            // Null is matched as an empty string, which fails, so the Decode methods then return
            // an empty string.
            Match match = DataSourcePattern.Match(dataSource ?? string.Empty);
            return match.Success ? match.Groups[part].Value : string.Empty;
        }

        public string ConnectionString { get; set; }

        public IConnection Connection
        {
            get { return null; }
        }

        public string ShortInfo
        {
            // Parses the connection string on each read, so a string the builder rejects makes
            // this getter throw.
            get { return "Oracle " + new OracleConnectionStringBuilder(ConnectionString).DataSource; }
        }

        public IReportingSetting ReportingSetting
        {
            // While the control is open and shows reporting, its live values are returned;
            // otherwise the last accepted setting.
            get { return _control != null && _control.IsReportingEnabled ? _control.ReportingSetting : _reportingSetting; }
        }

        public CheckConnectionBehavior CheckConnectionBehavior { get; set; }

        public DatabaseAdapterType AdapterType
        {
            get { return DatabaseAdapterType.Oracle; }
        }

        public object Clone()
        {
            // The initializer overwrites the constructor's defaults; the open control is not
            // carried over, so the clone holds only accepted values and its own copy of the
            // reporting setting.
            return new OracleConnectionSetting(_reportingConnectionTester)
            {
                ConnectionString = ConnectionString,
                CheckConnectionBehavior = CheckConnectionBehavior,
                _reportingSetting = (IReportingSetting)_reportingSetting.Clone()
            };
        }

        public bool IsDifferentDatabase(IDatabaseConnectionSetting setting)
        {
            if (setting == null || setting.AdapterType != AdapterType)
            {
                return true;
            }
            var mine = new OracleConnectionStringBuilder(ConnectionString);
            var other = new OracleConnectionStringBuilder(setting.ConnectionString);
            // Only the data source and the user decide, both ignoring case: 'H:1521/X' with user
            // FDM matches 'h:1521/x' with user fdm, and a changed password alone still counts as
            // the same database.
            return !string.Equals(mine.DataSource, other.DataSource, StringComparison.OrdinalIgnoreCase) ||
                   !string.Equals(mine.UserID, other.UserID, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Compares the connection string with the values of the open configuration control, if any.</summary>
        public bool IsConnectionStringEqual(string otherConnectionString)
        {
            string current = _control != null ? _control.ConnectionString : ConnectionString;
            // The comparison is ordinal and exact, so the same settings in a different key order
            // or case count as unequal.
            return string.Equals(current, otherConnectionString, StringComparison.Ordinal);
        }

        public UserControl OpenConfigurationControl(CheckConnectionBehavior behavior, DisplayOptions displayOptions)
        {
            CheckConnectionBehavior = behavior;
            // The control and its handler are created once and reused until the control is closed,
            // so the handler is never attached twice.
            if (_control == null)
            {
                _control = new OracleConfigurationUserControl(ConnectionString, displayOptions);
                _control.TestDatabaseButtonPressed += OnTestDatabaseButtonPressed;
            }
            // Reloads the accepted values on every open, replacing edits left in a control that is
            // opened again without being closed.
            _control.ConnectionString = ConnectionString;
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
                ConnectionString = _control.ConnectionString;
                // Must run before the control is disposed below, because ReportingSetting reads
                // from the control; when reporting is hidden, the stored setting is kept.
                _reportingSetting = ReportingSetting;
            }
            // Disposed whether or not the values are accepted, so the next open builds a fresh
            // control.
            _control.Dispose();
            _control = null;
        }

        public void ResetConfigurationControl()
        {
            if (_control != null)
            {
                _control.ResetToDefault();
            }
        }

        /// <summary>
        /// Takes the values of an open configuration control and tries them on the server.
        /// </summary>
        public ConnectionSettingsErrorCode IsDatabaseConfigurationValid()
        {
            if (_control != null)
            {
                // Invalid input returns without contacting the server and leaves ConnectionString
                // unchanged.
                if (!_control.IsConfigurationValid())
                {
                    return ConnectionSettingsErrorCode.InvalidSettings;
                }
                // The control's string is stored before the test, so it stays even when the
                // connection then fails.
                ConnectionString = _control.ConnectionString;
            }
            try
            {
                // Opening and closing a connection is the whole test; only OracleException maps to
                // NoConnection, and other exceptions propagate.
                using (var connection = new OracleConnection(ConnectionString))
                {
                    connection.Open();
                }
                return ConnectionSettingsErrorCode.NoError;
            }
            catch (OracleException)
            {
                return ConnectionSettingsErrorCode.NoConnection;
            }
        }

        private static void OnTestDatabaseButtonPressed(object sender, CheckConnectionSettingsEventArgs e)
        {
            try
            {
                using (var connection = new OracleConnection(e.ConnectionString))
                {
                    connection.Open();
                }
                e.IsValid = true;
                e.ErrorCode = CheckConnectionSettingsErrorCode.NoError;
            }
            catch (OracleException)
            {
                // On failure only IsValid is reset; ErrorCode keeps whatever value the event
                // arguments already held.
                e.IsValid = false;
            }
        }

        public ReportingSettingsErrorCode CheckReportingSettings()
        {
            return ReportingSettingsErrorCode.NoServerAvailable;
        }

        public bool SaveReportingSettings()
        {
            return false;
        }

        public void Dispose()
        {
            CloseConfigurationControl(false);
        }
    }
}
