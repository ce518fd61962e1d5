/*
 * Selects and holds one database adapter (SQL Server, PostgreSQL or Oracle) for the application,
 * built from a connection setting, and exposes that adapter's structural, measurement, license and
 * automatic layers. A setting reaches the service in one of two ways: it is passed in directly, or
 * LoadConnectionSettings reads an XML file and rebuilds it through GetConnectionSetting. Either
 * way, ChangeConnectionSettings stores the setting and creates the matching adapter, and every
 * other member reads these two fields. SaveCurrentConnectionSettings writes the current setting
 * back to the same file. Cancelable Changing and Saving events run before each change or save, and
 * Changed and Saved events run after it.
 */
namespace Jalvirio.Fdm.Common.DatabaseService
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using Jalvirio.Fdm.Common.AccessControlService;
    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Resources.DataManagement;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Progress;
    using Jalvirio.Fdm.Database.OracleAdapter;
    using Jalvirio.Fdm.Database.PostgreSqlAdapter;
    using Jalvirio.Fdm.Database.SqlServerAdapter;
    using Jalvirio.Shared.Logging;

    /// <summary>
    /// Datenbankzugriffsmanager
    /// Stellt auch Funktionen für den Datenbankobjekt-Zugriff bereit
    /// </summary>
    public class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// Built by ChangeConnectionSettings from the adapter type of the current setting. It is
        /// null when there is no setting or the type is None or unknown, and
        /// IsDatabaseLayerAvailable reports exactly this case.
        /// </summary>
        private IDatabaseAdapter _currentDatabaseAdapter;
        /// <summary>
        /// Stored as given by ChangeConnectionSettings, so it may be non-null even while the
        /// adapter field is null. SaveCurrentConnectionSettings and TestDatabaseConnection check
        /// only this field.
        /// </summary>
        private IDatabaseConnectionSetting _currentConnectionSetting;

        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// The file name and folder come from branding resources, and PathUtilities turns them into
        /// the actual save folder and load file.
        /// </summary>
        private readonly string _configFileName = EH.Fdm.Common.Branding.Properties.Resources.DbConfigName;
        private readonly string _fdmPath = EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath;
        /// <summary>
        /// Passed into every setting that GetConnectionSetting creates. It is left unassigned when
        /// the service is built with the constructor that takes a setting.
        /// </summary>
        private readonly IReportingConnectionTester _reportingConnectionTester;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseService" /> class.
        /// </summary>
        /// <param name="reportingConnectionTester">The reporting connection tester.</param>
        public DatabaseService(IReportingConnectionTester reportingConnectionTester = null)
        {
            // The tester is assigned before loading because LoadConnectionSettings creates
            // settings through GetConnectionSetting, which passes this field on.
            _reportingConnectionTester = reportingConnectionTester;
            // Reads the saved configuration without raising events. If the file is missing or
            // unreadable, the service starts with no setting and no adapter.
            LoadConnectionSettings(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseService" /> class.
        /// </summary>
        /// <param name="setting">The setting.</param>
        public DatabaseService(IDatabaseConnectionSetting setting)
        {
            // Applies the given setting without raising events; a null setting leaves both fields
            // null.
            ChangeConnectionSettings(setting, false);
        }

        /// <summary>
        /// Returns the name of the service.
        /// </summary>
        public string Name
        {
            // A fixed string that does not depend on any state.
            get { return "Jalvirio.Fdm.Common.DatabaseService"; }
        }

        #region IDatabaseAccess Members

        #region Events

        /// <summary>
        /// Occurs before database connection settings are changed.
        /// See also <see cref="ConnectionSettingChanged"/>.
        /// </summary>
        public event EventHandler<CancelableEventArgs> ConnectionSettingChanging;

        /// <summary>
        /// Occurs after database connection settings have been changed.
        /// <see cref="ConnectionSettingChanging"/>.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionSettingChanged;

        /// <summary>
        /// Occurs before current database connection settings are saved.
        /// See also <see cref="ConnectionSettingSaved"/>.
        /// </summary>
        public event EventHandler<CancelableEventArgs> ConnectionSettingSaving;

        /// <summary>
        /// Occurs after current database connection settings have been saved.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionSettingSaved;
        #endregion

        #region Properties

        /// <summary>
        /// Informs whether the current database is used by FDM.
        /// </summary>
        public bool IsDatabaseInUse
        {
            // Returns false when there is no adapter, instead of asking the adapter.
            get { return (_currentDatabaseAdapter != null && _currentDatabaseAdapter.IsDatabaseInUse); }
        }

        /// <summary>
        /// Informs whether a current database is available.
        /// </summary>
        public bool IsDatabaseLayerAvailable
        {
            get { return _currentDatabaseAdapter != null; }
        }

        /// <summary>
        /// Gets the structural database layer.
        /// </summary>
        /// <value>The structural database layer.</value>
        public IStructuralDatabaseLayer StructuralDatabaseLayer
        {
            // There is no null check here, so reading this or the three layer properties below
            // with no adapter throws NullReferenceException. Callers should check
            // IsDatabaseLayerAvailable first.
            get { return _currentDatabaseAdapter.StructuralDatabaseLayer; }
        }

        /// <summary>
        /// Gets the measurement database layer.
        /// </summary>
        /// <value>The measurement database layer.</value>
        public IMeasurementDatabaseLayer MeasurementDatabaseLayer
        {
            get { return _currentDatabaseAdapter.MeasurementDatabaseLayer; }
        }

        /// <summary>
        /// Gets the license database layer.
        /// </summary>
        /// <value>The license database layer.</value>
        public ILicenseDatabaseLayer LicenseLayer
        {
            get { return _currentDatabaseAdapter.LicenseLayer; }
        }

        /// <summary>
        /// Gets the automatic database layer.
        /// </summary>
        /// <value>The automatic database layer.</value>
        public IAutomaticDatabaseLayer AutomaticDatabaseLayer
        {
            get { return _currentDatabaseAdapter.AutomaticDatabaseLayer; }
        }

        /// <summary>
        /// Gets the current connection setting.
        /// </summary>
        /// <value>The current connection setting.</value>
        public IDatabaseConnectionSetting CurrentConnectionSetting
        {
            get
            {
                if (_currentConnectionSetting == null)
                {
                    return null;
                }

                // Returns a Clone of the stored setting instead of the field itself, so changing
                // the setting should go through ChangeConnectionSettings.
                return (IDatabaseConnectionSetting)_currentConnectionSetting.Clone();
            }
        }

        /// <summary>
        /// Gets the available adapters.
        /// </summary>
        /// <value>The available adapters.</value>
        public Collection<IDatabaseAdapterInfo> AvailableAdapters
        {
            get
            {
                // A new collection is built on each read, from the license type reported at that
                // moment.
                var adapters = new Collection<IDatabaseAdapterInfo>();
                // The licensing object is created from this service and disposed when the using
                // block ends. The list itself does not depend on the current adapter.
                using (ILicensing licensing = LicensingFactory.CreateSimpleLicensing(this))
                {
                    LicenseType licenseType = licensing.CurrentLicense;
                    switch (licenseType)
                    {
                        // Designer, Control and Client licenses get only PostgreSQL. For example,
                        // an FdmClient license yields a list of one entry.
                        case LicenseType.FdmDesigner:
                        case LicenseType.FdmControl:
                        case LicenseType.FdmClient:
                            adapters.Add(
                                new DatabaseAdapterInfo(
                                    DatabaseAdapterType.PostgreSql, Resources.Txt_PostgreSQL));
                            break;

                        // Operator, Server and Web licenses get all three adapters, with SQL
                        // Server first.
                        case LicenseType.FdmOperator: // Alle unterstützten Adapter
                        case LicenseType.FdmServer:
                        case LicenseType.FdmWeb:
                            adapters.Add(
                                new DatabaseAdapterInfo(
                                    DatabaseAdapterType.SqlServer2005, Resources.Txt_SqlServer));

                            adapters.Add(
                                new DatabaseAdapterInfo(
                                    DatabaseAdapterType.PostgreSql, Resources.Txt_PostgreSQL));
                            adapters.Add(
                                new DatabaseAdapterInfo(
                                    DatabaseAdapterType.Oracle, Resources.Txt_Oracle));

                            break;

                        // PostgreSQL appears in every branch, which is why LoadConnectionSettings
                        // skips the license check for it.
                        default: // Unbekannte Version, immer PostgreSQL
                            adapters.Add(
                                new DatabaseAdapterInfo(
                                    DatabaseAdapterType.PostgreSql, Resources.Txt_PostgreSQL));
                            break;
                    }
                }

                return adapters;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the database connection settings of an available adapter.
        /// </summary>
        /// <param name="adapter">The database adapter.</param>
        /// <returns>The database connection settings, or null for an unknown adapter.</returns>
        public IDatabaseConnectionSetting GetConnectionSetting(DatabaseAdapterType adapter)
        {
            // Returns a new, empty setting of the requested type with the reporting tester
            // attached. The caller must still fill in ConnectionString before using it.
            switch (adapter)
            {
                case DatabaseAdapterType.SqlServer2005:
                    SqlServerConnectionSetting sqlServerSetting = new SqlServerConnectionSetting(_reportingConnectionTester);
                    return sqlServerSetting;

                case DatabaseAdapterType.PostgreSql:
                    PostgreConnectionSetting postgreSetting = new PostgreConnectionSetting(_reportingConnectionTester);
                    return postgreSetting;

                case DatabaseAdapterType.Oracle:
                    OracleConnectionSetting oracleSetting = new OracleConnectionSetting(_reportingConnectionTester);
                    return oracleSetting;

                case DatabaseAdapterType.None:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Changes the database connection setting.
        /// </summary>
        /// <param name="setting">The database connection setting.</param>
        /// <returns>False, when a change has been canceled.</returns>
        public bool ChangeConnectionSettings(IDatabaseConnectionSetting setting)
        {
            // The public overload always raises events, so subscribers can veto the change and are
            // told when it is done.
            return ChangeConnectionSettings(setting, true);
        }

        private bool ChangeConnectionSettings(IDatabaseConnectionSetting setting, bool raiseEvents)
        {
            if (raiseEvents)
            {
                // The cancel check runs only if there is at least one subscriber. A handler that
                // sets Allow to false makes the method return false before either field is
                // touched.
                if (ConnectionSettingChanging != null)
                {
                    var args = new CancelableEventArgs();
                    ConnectionSettingChanging(this, args);
                    if (!args.Allow)
                    {
                        return false;
                    }
                }
            }

            // The setting is stored before the adapter is chosen, so a null or unknown setting
            // still replaces the previous one.
            _currentConnectionSetting = setting;

            // A null setting is treated as None and falls to the default branch below, which
            // clears the adapter.
            DatabaseAdapterType adapter = DatabaseAdapterType.None;
            if (setting != null)
            {
                adapter = setting.AdapterType;
            }

            switch (adapter)
            {
                case DatabaseAdapterType.SqlServer2005:
                    // Each adapter is built directly from the stored setting object, not from a
                    // copy of it.
                    _currentDatabaseAdapter = new SqlServerDatabaseAdapter(setting);
                    break;
                case DatabaseAdapterType.PostgreSql:
                    _currentDatabaseAdapter = new PostgreDatabaseAdapter(setting);
                    break;
                case DatabaseAdapterType.Oracle:
                    _currentDatabaseAdapter = new OracleDatabaseAdapter(setting);
                    break;
                default:
                    _currentDatabaseAdapter = null;
                    break;
            }

            // Changed is raised even when the new adapter is null, because clearing the
            // configuration also counts as a change.
            if (raiseEvents && ConnectionSettingChanged != null)
            {
                ConnectionSettingChanged(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Saves the current database connection settings to disk.
        /// </summary>
        public bool SaveCurrentConnectionSettings()
        {
            // With nothing to save, the method returns false without raising Saving.
            if (_currentConnectionSetting == null)
            {
                return false;
            }

            if (ConnectionSettingSaving != null)
            {
                var args = new CancelableEventArgs();
                ConnectionSettingSaving(this, args);
                if (!args.Allow)
                {
                    return false;
                }
            }

            // The save folder is resolved from the branding path and created if it is missing, so
            // the first save also creates the directory.
            string savePath = PathUtilities.GetSavePath(_fdmPath);
            try
            {
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                // Only the connection string and the adapter type (stored as its integer value)
                // are persisted. LoadConnectionSettings converts that integer back to the enum.
                var settings = new DatabaseServiceSettings
                {
                    ConnectionString = _currentConnectionSetting.ConnectionString,
                    DatabaseAdapter = (int)_currentConnectionSetting.AdapterType,
                };

                string fileName = Path.Combine(savePath, _configFileName);

                // The file is written as UTF-8, the same encoding LoadConnectionSettings reads
                // with. Any existing file is overwritten.
                File.WriteAllText(fileName, settings.XmlDocument, System.Text.Encoding.UTF8);

                // Saved is raised only after the write has succeeded.
                if (ConnectionSettingSaved != null)
                {
                    ConnectionSettingSaved(this, EventArgs.Empty);
                }

                return true;
            }
            catch (ArgumentException exception)
            {
                _logger.Error(exception);
            }
            catch (IOException exception)
            {
                _logger.Error(exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                _logger.Error(exception);
            }
            catch (NotSupportedException exception)
            {
                _logger.Error(exception);
            }
            catch (System.Security.SecurityException exception)
            {
                _logger.Error(exception);
            }

            return false;
        }

        /// <summary>
        /// Loads database connection settings from disk.
        /// </summary>
        public bool LoadConnectionSettings()
        {
            // The public overload raises the change events, so a subscriber can cancel the load.
            return LoadConnectionSettings(true);
        }

        private bool LoadConnectionSettings(bool raiseEvents)
        {
            // If the file is missing, the try block falls through and the method returns false,
            // leaving the current setting and adapter as they were.
            string loadFile = PathUtilities.GetLoadFile(_fdmPath, _configFileName);

            try
            {
                if (File.Exists(loadFile))
                {
                    string xml = File.ReadAllText(loadFile, System.Text.Encoding.UTF8);
                    var settings = new DatabaseServiceSettings(xml);

                    // Enum.ToObject does not reject numbers outside the enum. Such a value reaches
                    // the default branch of GetConnectionSetting and yields null.
                    var adapter = (DatabaseAdapterType)Enum.ToObject(typeof(DatabaseAdapterType), settings.DatabaseAdapter);

                    IDatabaseConnectionSetting connection = GetConnectionSetting(adapter);
                    if (connection != null)
                    {
                        connection.ConnectionString = settings.ConnectionString;
                        // This first call installs the loaded setting and its adapter before
                        // AvailableAdapters creates a licensing object from this service.
                        ChangeConnectionSettings(connection, raiseEvents);
                    }

                    // PostgreSQL is always licensed, so only the other adapter types are checked
                    // against the current license.
                    if (adapter != DatabaseAdapterType.PostgreSql)
                    {
                        Collection<IDatabaseAdapterInfo> adapters = AvailableAdapters;

                        bool supportedAdapter = false;
                        foreach (IDatabaseAdapterInfo info in adapters)
                        {
                            if (info.AdapterType == adapter)
                            {
                                supportedAdapter = true;
                                break;
                            }
                        }

                        // If the stored adapter is not licensed, the setting is dropped. For
                        // example, with an Oracle entry in the file and an FdmClient license, the
                        // list holds only PostgreSQL, so the connection becomes null.
                        if (!supportedAdapter)
                        {
                            connection = null;
                        }
                    }

                    if (connection != null)
                    {
                        connection.ConnectionString = settings.ConnectionString;
                    }

                    // This call applies the outcome of the license check, so an unlicensed or
                    // unknown adapter clears both fields. With raiseEvents true, it raises the
                    // change events a second time.
                    ChangeConnectionSettings(connection, raiseEvents);

                    // Returns true whenever the file was read and parsed, even when the license
                    // check cleared the configuration.
                    return true;
                }
            }
            catch (ArgumentException exception)
            {
                _logger.Error(exception);
            }
            catch (IOException exception)
            {
                _logger.Error(exception);
            }
            catch (System.Security.SecurityException exception)
            {
                _logger.Error(exception);
            }
            catch (NotSupportedException exception)
            {
                _logger.Error(exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                _logger.Error(exception);
            }

            return false;
        }

        /// <summary>
        /// Recreates the database schema. All data are deleted.
        /// The user interface will be blocked during the update process by a modal dialog.
        /// </summary>
        /// <param name="startFromScratch">Whether to delete everything and create clean tables.</param>
        /// <returns>Success, failure, or information that no database is configured.</returns>
        public RecreateErrorCode RecreateDatabaseSchema(bool startFromScratch)
        {
            // Returns Failure at once when there is no adapter, without showing the progress
            // dialog.
            if (_currentDatabaseAdapter == null)
            {
                return RecreateErrorCode.Failure;
            }

            // The result starts as Success and is overwritten inside the lambda. The value
            // returned is whatever it holds when ExecuteAsync returns.
            RecreateErrorCode result = RecreateErrorCode.Success;
            var dbProgress = new IndeterminateProgress(Resources.UpdateDatabaseProgressDialogTitle);
            dbProgress.ExecuteAsync(null, () =>
                { result = RecreateDatabaseSchemaInternal(startFromScratch); });

            return result;
        }

        /// <summary>
        /// Tests the database connection.
        /// </summary>
        /// <param name="retries">Number of retries.</param>
        /// <returns>Returns true, if the database connection could be established.</returns>
        public bool TestConnection(short retries)
        {
            // Collapses the detailed code to a bool. Because MissingPatch is already mapped to
            // NoError, it also counts as success here.
            CheckConnectionSettingsErrorCode resultCode = TestDatabaseConnection(retries);
            return resultCode == CheckConnectionSettingsErrorCode.NoError;
        }

        /// <summary>
        /// Tests the database connection.
        /// </summary>
        /// <param name="retries">Number of retries.</param>
        /// <returns>Returns the result code, if the database connection could be established.</returns>
        public CheckConnectionSettingsErrorCode TestDatabaseConnection(short retries)
        {
            // Without a setting there is nothing to test, and NotImplemented is returned instead
            // of a connection error.
            if (_currentConnectionSetting == null)
            {
                return CheckConnectionSettingsErrorCode.NotImplemented;
            }

            if (retries < 1)
            {
                // Zero or negative retry counts are raised to 1, so the configuration is always
                // checked at least once.
                retries = 1;
            }

            // In dieser Methode soll der Datenbank-Verbindungstest nicht mehr in den Dienst gebracht werden.
            // Die Dienste vom Server und Client übernehmen diese Aufgabe selbst.
            // Sonst gibt es ein Deadlock mit den PC-onlinen Messungen.
            _currentConnectionSetting.CheckConnectionBehavior = CheckConnectionBehavior.DefaultBehavior;

            ConnectionSettingsErrorCode checkResult = ConnectionSettingsErrorCode.Unkown;
            // Tries up to retries times and waits one second between attempts, but not after the
            // last. For example, retries 3 with three failures gives three checks, two sleeps and
            // three logged errors.
            for (int retry = 0; retry < retries; retry++)
            {
                checkResult = _currentConnectionSetting.IsDatabaseConfigurationValid();

                // A missing patch is treated as a usable connection.
                if (checkResult == ConnectionSettingsErrorCode.NoError ||
                    checkResult == ConnectionSettingsErrorCode.MissingPatch)
                {
                    return CheckConnectionSettingsErrorCode.NoError;
                }

                // A wrong version or a non-FDM database will not change on a retry, so the method
                // stops and returns the converted code at once.
                if (checkResult == ConnectionSettingsErrorCode.WrongVersion ||
                    checkResult == ConnectionSettingsErrorCode.NoFdmDatabase)
                {
                    return DatabaseHelper.Convert(checkResult);
                }

                if (retry < retries - 1)
                {
                    Thread.Sleep(1000);
                }

                // Logged after every failed attempt, including the last one.
                _logger.Error("DatabaseService.TestConnection: No database connection available.");
            }

            // Only reached after all attempts end in a retryable error; the code from the last
            // attempt is converted and returned.
            return DatabaseHelper.Convert(checkResult);
        }

        #endregion

        #endregion

        #region Helper methods

        /// <summary>
        /// Runs inside the progress dialog's action. It asks the adapter to update the schema, with
        /// startFromScratch passed straight through.
        /// </summary>
        private RecreateErrorCode RecreateDatabaseSchemaInternal(bool startFromScratch)
        {
            try
            {
                // The adapter is checked again here because the field can change between the
                // public check and this call.
                if (_currentDatabaseAdapter != null)
                {
                    return _currentDatabaseAdapter.UpdateDatabaseSchema(startFromScratch);
                }
            }
            catch (Interfaces.Exceptions.DatabaseException exception)
            {
                LogErrorInnerException(exception);
            }
            catch (System.Security.SecurityException exception)
            {
                LogErrorInnerException(exception);
            }
            catch (NotSupportedException exception)
            {
                LogErrorInnerException(exception);
            }
            catch (System.UnauthorizedAccessException exception)
            {
                LogErrorInnerException(exception);
            }

            return RecreateErrorCode.Failure;
        }

        /// <summary>
        /// Logs one level of detail only: the inner exception if there is one, otherwise the
        /// exception itself. Deeper inner exceptions are not unwrapped here.
        /// </summary>
        private void LogErrorInnerException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            if (exception.InnerException != null)
            {
                _logger.Error(exception.InnerException);
            }
            else
            {
                _logger.Error(exception);
            }
        }

        #endregion
    }
}
