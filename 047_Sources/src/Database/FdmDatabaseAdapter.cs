/*
 * Manages the tray icon's connection to the FDM database: a DatabaseService that loads its
 * connection settings, an AuditTrailService built on top of it, and this machine's automatic host
 * state record. OpenConnection creates or reuses the service, records when the settings were
 * loaded and raises OnConnectionChanged. IsConnected then stays true only while the database layer
 * is available and the settings file has not been written since that moment, so a rewritten
 * settings file sends callers through ReOpenConnection. The synchronized methods and the
 * lock(this) blocks share the instance monitor, which is reentrant, so a method holding it can
 * still call IsConnected. The connection, audit trail and user administration members log failures
 * and rethrow them as DatabaseException, while the job state methods log and return false or null.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Automatic.AuditTrail;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication.Database
{
    /// <summary>
    /// This class implement the database adapter for the FDM TrayIcon Application 
    /// business logic. In particular it provided the database connection management.
    /// </summary>
    public sealed class FdmDatabaseAdapter : IDisposable
    {
        /// <summary>
        /// Shared event logger taken in the constructor; the error paths below write to it before
        /// they rethrow or return.
        /// </summary>
        private readonly EventLogger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmDatabaseAdapter"/> class.
        /// </summary>
        public FdmDatabaseAdapter()
        {
            try
            {
                // Only the logger is obtained here; the database service and the audit trail
                // service are created lazily by OpenConnection.
                logger = EventLogger.Instance;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmDatabaseAdapter Constructor error.");
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="FdmDatabaseAdapter"/> class.
        /// </summary>
        ~FdmDatabaseAdapter()
        {
            // Runs Dispose when the adapter is collected without an explicit call; the isDisposed
            // flag makes that second run return at once.
            Dispose();
        }

        ///<summary>
        /// Event if the FDM server connection has been changed.
        ///</summary>
        public event EventHandler<DatabaseChangeEventArgs> OnConnectionChanged;


        /// <summary>
        /// GetDatabase Service Adapter
        /// </summary>
        internal DatabaseService DatabaseService
        {
            // Null until OpenConnection first runs and again after CloseConnection, so callers
            // should check IsConnected or the result of OpenConnection before using it.
            get { return dbService; }
        }

        ///<summary>
        /// Gets whether the database connection is available.
        ///</summary>
        public bool IsConnected
        {
            get
            {
                bool isConnected;
                // This is the same monitor the MethodImpl Synchronized methods take, because they
                // lock on the instance, so this check cannot interleave with an open, reopen or
                // close.
                lock (this)
                {
                    try
                    {
                        // True only when a service exists, its database layer reports available,
                        // and the settings file is not newer than the last successful settings
                        // load; rewriting the settings file turns this false until the next open.
                        isConnected = dbService != null && dbService.IsDatabaseLayerAvailable && !HasConnectionChanged;
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, "FdmDatabaseAdpater TrayIcon IsConnected General Error. Message: " + e.Message);
                        throw new DatabaseException("FdmDatabaseAdpater TrayIcon IsConnected Database error Error.", e);
                    }
                }
                return isConnected;
            }
        }

        /// <summary>
        /// Opens the database connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool OpenConnection()
        {
            // While the current connection is still valid, this returns without reloading settings
            // or raising OnConnectionChanged.
            if (IsConnected)
            {
                return true;
            }

            try
            {
                // Reuses the existing service, so a reopen reloads its settings instead of
                // building a new service; after CloseConnection a fresh instance is created here.
                dbService = dbService ?? new DatabaseService();
                // If the settings cannot be loaded, nothing else is set up: no audit service, no
                // timestamp and no event, and false is returned.
                if (dbService.LoadConnectionSettings())
                {
                    // Kept across opens; ReOpenConnection and CloseConnection null it so that the
                    // next open binds a new one to the current service.
                    auditTailService = auditTailService ?? 
                        new AuditTrailService(dbService, new AutomaticAccessControlService(dbService, false));
                    // Stamped after the load, so HasConnectionChanged compares the settings file's
                    // write time with this moment; a file last written before now counts as
                    // unchanged.
                    lastDbSettingsUpdate = DateTime.Now;
                    if (OnConnectionChanged != null)
                    {
                        // Raised each time the settings load succeeds, including the first time,
                        // even if the database layer then reports that it is unavailable.
                        OnConnectionChanged(this, new DatabaseChangeEventArgs());
                    }
                    // The result reflects whether the layer is available, not just whether the
                    // settings loaded.
                    return dbService.IsDatabaseLayerAvailable;
                }
                logger.Error("Can't open database connection. ");
                return false;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmDatabaseAdpater TrayIcon OpenConnection General Error. Message: " + e.Message);
                throw new DatabaseException("FdmDatabaseAdpater TrayIcon OpenConnection Database Error.", e);
            }
        }

        /// <summary>
        /// When new connection settings are available, we need to reopen database connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool ReOpenConnection()
        {
            // Nothing needs to be done while the connection still matches the settings file.
            if (IsConnected && !HasConnectionChanged)
            {
                return true;
            }
            try
            {
                // Dropping the audit service makes OpenConnection create a new one for the
                // reloaded settings; dbService itself is kept and its settings are reloaded.
                auditTailService = null;
                return OpenConnection();
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmDatabaseAdpater TrayIcon ReOpenConnection General Error. Message: " + e.Message);
                throw new DatabaseException("FdmDatabaseAdpater TrayIcon ReOpenConnection Database Error.", e);
            }
        }

        /// <summary>
        /// Close the database connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CloseConnection()
        {
            try
            {
                // Only drops the references; the next OpenConnection builds a new DatabaseService
                // and a new AuditTrailService.
                dbService = null;
                auditTailService = null;
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmDatabaseAdpater TrayIcon CloseConnection General Error. ");
            }
            return false;
        }

        /// <summary>
        /// Is the user administration enabled?
        /// </summary>
        public bool IsUserAdministrationEnabled
        {
            get
            {
                bool isEnabled;
                lock (this)
                {
                    try
                    {
                        // Requires an opened connection: while dbService is null this access
                        // throws, and the catch below rethrows that as DatabaseException.
                        isEnabled = dbService.StructuralDatabaseLayer.UserAdminSettings.Enabled;
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, "FdmDatabaseAdpater TrayIcon IsUserAdministrationEnabled General Error. ");
                        throw new DatabaseException("FdmDatabaseAdpater TrayIcon IsUserAdministrationEnabled Error.", e);
                    }
                }
                return isEnabled;
            }
        }
        /// <summary>
        /// Writes a audit trail entry event.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void WriteAuditTrailEntry(AuditTrailEvents evt, string text)
        {
            try
            {
                // The entry is skipped without notice until an open has created the audit service,
                // and again after a close or a failed reopen.
                if (auditTailService == null)
                {
                    return;
                }

                // Only the two tray icon events are mapped; None or any other value writes
                // nothing.
                switch (evt)
                {
                    case AuditTrailEvents.AutomaticTrayIconStopped:
                        auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticTrayIconStopped, text);
                        break;
                    case AuditTrailEvents.AutomaticTrayIconStarted:
                        auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticTrayIconStarted, text);
                        break;
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmDatabaseAdpater TrayIcon WriteAuditTrailEntry General Error. ");
                throw new DatabaseException("FdmDatabaseAdpater TrayIcon WriteAuditTrailEntry Error.", e);
            }
        }


        /// <summary>
        /// SaveAutomaticJobsState
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool SaveAutomaticJobsState(FdmTrayIconController.AutomaticHostStateKeys stateKey, bool enable)
        {
            try
            {
                // Also returns false when the settings file changed since the last open, because
                // IsConnected is then false.
                if (!IsConnected)
                {
                    logger.Error("FdmDatabaseAdpater no database connection available!");
                    return false;
                }

                // None names no flag, so it is rejected before any database read.
                if (stateKey == FdmTrayIconController.AutomaticHostStateKeys.None)
                {
                    logger.Error("FdmDatabaseAdpater unknown state key!");
                    return false;
                }

                IAutomaticDatabaseLayer automaticDatabaseLayer = dbService.AutomaticDatabaseLayer;

                // load existing or create new one
                IAutomaticHostState ahs = automaticDatabaseLayer.GetAutomaticHostState(Environment.MachineName) ??
                    new AutomaticHostState();

                // The record is keyed by this machine's name, so each host keeps its own row; on a
                // newly created record all flags other than the one set below keep their defaults.
                ahs.Name = Environment.MachineName;
                // Exactly one flag changes. For example, PdfExportJobActiv with enable false loads
                // this host's row, clears PdfExportJobActiv and writes the row back with every
                // other flag as it was.
                switch (stateKey)
                {
                    case FdmTrayIconController.AutomaticHostStateKeys.IsServiceActiv:
                        ahs.IsServiceActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.BinaryExportJobActiv:
                        ahs.BinaryExportJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.ReadValuesJobActiv:
                        ahs.ReadValuesJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.ExcelExportJobActiv:
                        ahs.ExcelExportJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.DeleteValuesJobActiv:
                        ahs.DeleteValuesJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.TimeSynchronizeJobActiv:
                        ahs.TimeSynchronizeJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.PrintTemplateJobActiv:
                        ahs.PrintTemplateJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.PdfExportJobActiv:
                        ahs.PdfExportJobActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.IsWebExportActiv:
                        ahs.IsWebExportActiv = enable;
                        break;
                    case FdmTrayIconController.AutomaticHostStateKeys.IsCertificationExportActiv:
                        ahs.IsCertificationExportActiv = enable;
                        break;
                }
                // Success means the insert-or-update call returned a record.
                return automaticDatabaseLayer.InsertOrUpdateAutomaticHostState(ahs) != null;
            }
            catch (Exception e)
            {
                // Unlike the connection methods, errors here are logged and reported as false
                // rather than rethrown.
                logger.Error(e, "FdmDatabaseAdpater SaveAutomaticJobsState General Error. ");
            }
            return false;
        }

        /// <summary>
        /// GetAutomaticJobsState
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IAutomaticHostState GetAutomaticJobsState()
        {
            try
            {
                // Null covers three cases: no valid connection, no record for this machine yet, or
                // an error logged below.
                if (!IsConnected)
                {
                    return null;
                }

                IAutomaticDatabaseLayer automaticDatabaseLayer = dbService.AutomaticDatabaseLayer;
                IAutomaticHostState result = automaticDatabaseLayer.GetAutomaticHostState(Environment.MachineName);
                return result;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmDatabaseAdpater GetAutomaticJobsState General Error. ");
            }
            return null;
        }

        /// <summary>
        /// Gets the db setting file timestamp.
        /// This timespamp is used to recognize changes such normal connection, change connetion, change database
        /// </summary>
        private DateTime DbSettingFileTimeStamp
        {
            get
            {
                // The settings file lives in the controller's LogPath folder under the name held
                // in the branding resource DbConfigName.
                FdmTrayIconController controller = FdmTrayIconController.Instance;
                string dbConfigFile = Path.Combine(controller.LogPath, EH.Fdm.Common.Branding.Properties.Resources.DbConfigName);
                if (!File.Exists(dbConfigFile))
                {
                    // A missing file yields DateTime.MaxValue, which is later than any stamp, so
                    // HasConnectionChanged reports true and IsConnected stays false while the file
                    // is absent.
                    return DateTime.MaxValue;
                }
                return File.GetLastWriteTime(dbConfigFile);
            }
        }

        /// <summary>
        /// Has the database settings changed?
        /// </summary>
        private bool HasConnectionChanged
        {
            get
            {
                // Example: settings loaded at 10:00 set lastDbSettingsUpdate; a file rewritten at
                // 10:05 has a later write time, CompareTo returns a negative value and the
                // connection counts as changed. Before any open, the stamp is DateTime.MinValue,
                // so any existing file counts as changed.
                return lastDbSettingsUpdate.CompareTo(DbSettingFileTimeStamp) < 0;   
            }
        }

        /// <summary>
        /// Dispose the allocated resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }
                // The flag is set before the cleanup, so a failure below still leaves the adapter
                // marked disposed; any exception here is swallowed.
                isDisposed = true;
                EventHelper.RemoveAllEventHandlers(this);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Audit trail writer bound to dbService; it is null before the first successful settings
        /// load, after CloseConnection and during ReOpenConnection.
        /// </summary>
        private AuditTrailService auditTailService;

        /// <summary>
        /// Database service used by every database call in this class; OpenConnection creates it
        /// lazily and CloseConnection releases it.
        /// </summary>
        private DatabaseService dbService;

        /// <summary>
        /// If new db settings are available, we need to reestablish the database connection.
        /// </summary>
        private DateTime lastDbSettingsUpdate;

        /// <summary>
        /// Class Disposed Flag
        /// </summary>
        private bool isDisposed;
    }

    /// <summary>
    /// This exception is thrown if the FDM database can't be accessed properly. 
    /// </summary>
    public class DatabaseException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseException"/> class.
        /// </summary>
        public DatabaseException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The exception.</param>
        public DatabaseException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }

    /// <summary>
    /// This argument is thrown if there has been a change to the FDM database. 
    /// </summary>
    public class DatabaseChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseChangeEventArgs"/> class.
        /// </summary>
        public DatabaseChangeEventArgs()
        {
        }
    }
}
