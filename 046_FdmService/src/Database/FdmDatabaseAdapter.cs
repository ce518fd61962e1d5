/*
 * Gives the automatic Windows service its access to the FDM database: it owns the database, access
 * control and audit trail services, and most members check the connection first and, on failure,
 * log and return false, null or an empty list instead of throwing. The constructor opens the
 * connection, then stamps executed jobs that lack a host name. A background thread calls
 * OpenConnection every ten seconds, which reloads the settings whenever the adapter no longer
 * counts as connected, as after the settings file was written again. Most members are synchronized
 * on the instance, so they run one at a time.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
	// ReSharper disable RedundantNameQualifier
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using EH.Fdm.Common.Branding.Properties;
	using Jalvirio.Fdm.Automatic.InterProcessCommunication;
	using Jalvirio.Fdm.Common.AccessControlService;
	using Jalvirio.Fdm.Common.AuditTrailService;
	using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
	using Jalvirio.Fdm.Common.BusinessEntities.Linq;
	using Jalvirio.Fdm.Common.DatabaseService;
	using Jalvirio.Fdm.Common.Interfaces;
	using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
	using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
	using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
	using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
	using Jalvirio.Fdm.Common.Interfaces.Enums;
	using Jalvirio.Fdm.Common.Interfaces.PrintService;
	using Jalvirio.Fdm.Common.Interfaces.TemplateService;
	using Jalvirio.Shared.Logging;

	public sealed class FdmDatabaseAdapter : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Milliseconds the monitor thread sleeps between checks: 10000 ms is ten seconds.
        /// </summary>
        private const int MonitorTimeout = 10000;
        /// <summary>
        /// The logger named in the service settings; this class reports its failures there instead
        /// of throwing them.
        /// </summary>
        private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);
        /// <summary>
        /// Replaced on every OpenConnection that gets past the IsConnected test; Dispose disposes
        /// the current one.
        /// </summary>
        private AutomaticAccessControlService accessControlService;
        /// <summary>
        /// Built on the first successful open and kept across reloads; the monitor thread clears it
        /// when the settings file changed, so the next open builds one for the new settings.
        /// </summary>
        private AuditTrailService auditTailService;
        /// <summary>
        /// Null before the first open and after CloseConnection; IsConnected is false while it is
        /// null.
        /// </summary>
        private DatabaseService dbService;
        /// <summary>
        /// Local time of the last successful settings load; HasConnectionChanged compares the
        /// settings file's write time against it.
        /// </summary>
        private DateTime lastDbSettingsUpdate;
        /// <summary>
        /// Created once by OpenConnection and reused while it runs; CloseConnection drops it, so
        /// the next open builds a new thread.
        /// </summary>
        private Thread monitorThread;
        /// <summary>
        /// Loop condition of MonitorConnection: OpenConnection clears it before starting the thread
        /// and CloseConnection sets it.
        /// </summary>
        private bool abortMonitorThread;
        #endregion       
        #region Construction

        /// <summary>
        /// The connection is opened first because UpdateDatabaseLeaks needs it; if opening fails,
        /// that step only logs and changes nothing.
        /// </summary>
        public FdmDatabaseAdapter()
        {
            this.OpenConnection();
            this.UpdateDatabaseLeaks();
        }

        /// <summary>
        /// Releases the connection when the instance is collected without Dispose; unlike Dispose
        /// it leaves the access control service alone.
        /// </summary>
        ~FdmDatabaseAdapter()
        {
            this.CloseConnection();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The database service itself, null before the first open and after CloseConnection.
        /// </summary>
        internal IDatabaseService Service
        {
            get
            {
                return this.dbService;
            }
        }

        /// <summary>
        /// True only when a database service exists, its layer reports available, and the settings
        /// file has not been written since the last load. Guarded members test this first, so after
        /// a settings change they return their neutral value until OpenConnection reloads.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return (this.dbService != null) && this.dbService.IsDatabaseLayerAvailable && !this.HasConnectionChanged;
            }
        }

        /// <summary>
        /// Write time of the database configuration file in the service's log path. A missing file
        /// gives DateTime.MaxValue, later than any load time, so HasConnectionChanged stays true
        /// and IsConnected false until the file exists.
        /// </summary>
        private DateTime DbSettingFileTimeStamp
        {
            get
            {
                FdmAutomaticServiceController settings = FdmAutomaticServiceController.Instance;
                string filePath = System.IO.Path.Combine(settings.LogPath, Resources.DbConfigName);
                if (!System.IO.File.Exists(filePath))
                {
                    return DateTime.MaxValue;
                }

                // Local time, the same kind as the DateTime.Now stored on load, so the two compare
                // directly.
                return System.IO.File.GetLastWriteTime(filePath);
            }
        }

        private bool HasConnectionChanged
        {
            get
            {
                // Example: settings loaded at 10:00 and the file saved at 10:05 make the load time
                // earlier, so this is true; the next OpenConnection stamps the current time and it
                // turns false.
                return this.lastDbSettingsUpdate.CompareTo(this.DbSettingFileTimeStamp) < 0;
            }
        }

        #endregion

        #region Public Methods

        #region Connection

        /// <summary>
        /// Reloads the connection settings unless already connected and starts the monitor thread
        /// on the first success; returns whether the adapter counts as connected afterwards. Being
        /// synchronized, it can't run alongside the other synchronized members, including the call
        /// from the monitor thread.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool OpenConnection()
        {
            try
            {
                // An unchanged, available connection is left alone, so the monitor thread's call
                // every ten seconds costs only this test.
                if (this.IsConnected)
                {
                    return true;
                }

                // The database service object is kept across reloads; only its settings are loaded
                // again below.
                this.dbService = this.dbService ?? (this.dbService = new DatabaseService());
                // A new access control service is built on each pass beyond the IsConnected test,
                // over the same database service.
                this.accessControlService = new AutomaticAccessControlService(this.dbService, false);
                // When the settings can't be loaded, the adapter logs and returns false; a monitor
                // thread that already runs tries again on its next pass.
                if (this.dbService.LoadConnectionSettings())
                {
                    // Kept when present; it is null on the first open and after the monitor thread
                    // saw a changed settings file.
                    this.auditTailService = this.auditTailService ?? new AuditTrailService(this.dbService, this.accessControlService);
                    // A background thread, so it does not keep the service process alive on its
                    // own.
                    this.monitorThread = this.monitorThread ?? new Thread(this.MonitorConnection) { IsBackground = true };
                    // The monitor thread takes the culture and UI culture of the thread that opens
                    // the connection.
                    this.monitorThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    this.monitorThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    // Stamped before IsConnected is read below, so the settings file's current
                    // write time no longer counts as a change; only later writes do.
                    this.lastDbSettingsUpdate = DateTime.Now;
                    // A thread left running by an earlier open is not started again, as Start on a
                    // started thread throws.
                    if (!this.monitorThread.IsAlive)
                    {
                        this.abortMonitorThread = false;
                        this.monitorThread.Start();
                    }

                    if (this.dbService.CurrentConnectionSetting != null)
                    {
                        this.logger.Info("Automatic database connection has changed to " + this.dbService.CurrentConnectionSetting.AdapterType);
                    }

                    // Can still be false here when the database layer is unavailable after the
                    // settings loaded.
                    return this.IsConnected;
                }
                else
                {
                    this.logger.Error("Can't open database connection. ");
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater OpenConnection General Error. ");
            }

            return false;
        }

        /// <summary>
        /// Forces a reload even while connected: Close drops the services and the thread, and Open
        /// builds them again. Close only acts when IsConnected, so a disconnected adapter goes
        /// straight to OpenConnection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool ReOpenConnection()
        {
            this.CloseConnection();
            return this.OpenConnection();
        }

        /// <summary>
        /// Stops the monitor thread and drops the database and audit trail services, so the next
        /// OpenConnection builds them anew. When not connected it returns true without touching
        /// anything, so the monitor thread keeps running then.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool CloseConnection()
        {
            try
            {
                if (!this.IsConnected)
                {
                    return true;
                }

                // Ends the monitor loop at its next test; Abort below raises ThreadAbortException
                // in that thread.
                this.abortMonitorThread = true;
                if (this.monitorThread != null)
                {
                    this.monitorThread.Abort();
                }

                this.monitorThread = null;
                // With dbService null, IsConnected stays false until the next OpenConnection
                // creates a new service.
                this.dbService = null;
                this.auditTailService = null;

                return true;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater CloseConnection General Error. ");
            }

            return false;
        }

        /// <summary>
        /// Passes this machine's name to the automatic layer's UpdateNotConfiguredHostNameJobs;
        /// true when the call completes without an exception, false without a connection or on
        /// error.
        /// </summary>
        public bool BindFreeAutomaticJobs()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return false;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                automaticDbAccess.UpdateNotConfiguredHostNameJobs(Environment.MachineName);
                return true;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater BindFreeAutomaticJobs Exception Error. ");
            }

            return false;
        }

        /// <summary>
        /// Works without the IsConnected test, so it also reports the setting while the adapter
        /// counts as disconnected. Missing service, setting or string all give an empty string
        /// instead of null, so callers can call Equals on the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string GetDatabaseConnectionString()
        {
            if (this.dbService == null || this.dbService.CurrentConnectionSetting == null)
            {
                return string.Empty;
            }

            if (this.dbService.CurrentConnectionSetting.ConnectionString == null)
            {
                return string.Empty;
            }

            return this.dbService.CurrentConnectionSetting.ConnectionString;
        }
        /// <summary>
        /// Ordinal comparison with the current string. A null argument always counts as changed;
        /// with no connection setting, any non-empty argument does too. The nested synchronized
        /// call takes the same monitor again, which is allowed because monitors are re-entrant.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool HasDatabaseChanged(string connectionString)
        {
            string current = this.GetDatabaseConnectionString();
            return !current.Equals(connectionString);
        }

		/// <summary>
		/// Asks the automatic layer to clear its connection pools; without a connection it only
		/// logs, and errors are logged and swallowed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void ClearResources()
		{
			try
			{
				if (!this.IsConnected)
				{
					this.logger.Error("FdmDatabaseAdpater.ClearResources no database connection available!");
					return;
				}

				IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
				automaticDbAccess.ClearPoolConnections();
			}
			catch (Exception ex)
			{
				this.logger.Error(ex, "FdmDatabaseAdpater.ClearResources General Error. ");
			}
		}
		#endregion

		#region Get/Calc Some Stuff
		/// <summary>
		/// Translates the inter-process event value into the audit trail event type of the same
		/// name and records it with the text. Events without a case write nothing. There is no
		/// connection test; any exception from the audit trail service is logged and swallowed, so
		/// callers never see a failed entry.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void WriteAuditTrailEntry(AuditTrailEvents evt, string text)
        {
            try
            {
                switch (evt)
                {
                    case AuditTrailEvents.AutomaticBinaryExportStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticBinaryExportStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticExcelCsvExportStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticExcelCsvExportStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticPrintStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticPrintStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticReadOutStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticReadOutStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticDeleteValuesStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticDeleteValuesStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticTimeSyncStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticTimeSyncStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticPdfExportStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticPdfExportStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticServiceStopped:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceStopped, text);
                        break;
					case AuditTrailEvents.AutomaticServiceStarted:
						this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticServiceStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticWebExportStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticWebExportStarted, text);
                        break;
                    case AuditTrailEvents.AutomaticReadoutJobFails:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticReadoutJobFails, text);
                        break;
                    case AuditTrailEvents.AutomaticCertificationExportStarted:
                        this.auditTailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticCertificationExportStarted, text);
                        break;
	                case AuditTrailEvents.AutomaticMultiTemplatePdfExportStarted:
		                this.auditTailService.CreateAuditTrailEvent( AuditTrailEventType.AutomaticMultiTemplatePdfExportStarted, text );
		                break;
				}
			}
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater WriteAuditTrailEntry General Error. ");
            }
        }
        
        /// <summary>
        /// The device tag from the automatic layer, or an empty string without a connection or on
        /// error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string GetDeviceTagById(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return string.Empty;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                return automaticDbAccess.GetDeviceTagById(deviceId);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceTagById General Error. ");
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Returns an empty list without a connection or on error, but null when the id finds no
        /// device, so callers must handle both.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<FdmAutomaticConfigurartion> GetDeviceConfigurationsFromDevice(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<FdmAutomaticConfigurartion>();
                }

                // The as cast turns a device of any other IDevice type into null, which then also
                // yields null.
                var device = this.GetDevice(deviceId) as Common.BusinessEntities.Device;
                if (device == null)
                {
                    return null;
                }

                return this.GetDeviceConfigurationsFromDevice(device);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater.GetDeviceConfigurationsFromDevice General Error. ");
            }

            return new List<FdmAutomaticConfigurartion>();
        }

        /// <summary>
        /// One entry per configuration of the device, in the device's order, each carrying its
        /// database id, its number and the range the structural layer reports for it. An empty list
        /// without a connection, for a null device, or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<FdmAutomaticConfigurartion> GetDeviceConfigurationsFromDevice(Common.BusinessEntities.Device device)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<FdmAutomaticConfigurartion>();
                }

                if (device == null)
                {
                    this.logger.Error("FdmDatabaseAdpater.GetDeviceConfigurationsFromDevice Device == null!");
                    return new List<FdmAutomaticConfigurartion>();
                }

                List<FdmAutomaticConfigurartion> configs = new List<FdmAutomaticConfigurartion>();
                foreach (var conf in device.Configurations)
                {
                    configs.Add(new FdmAutomaticConfigurartion()
                    {
                        DatabaseId = conf.DatabaseId,
                        Number = conf.Number,
                        Period = this.dbService.StructuralDatabaseLayer.GetConfigurationRange(conf)
                    });
                }

                return configs;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater.GetDeviceConfigurationsFromDevice General Error. ");
            }

            return new List<FdmAutomaticConfigurartion>();
        }
        /// <summary>
        /// Collects the distinct devices that the template's data rows refer to, in first-seen
        /// order. Null when the template isn't found; an empty list without a connection or on
        /// error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<Common.BusinessEntities.Device> GetDevicesFromTemplate(long templateId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<Common.BusinessEntities.Device>();
                }

                IVisualizationTemplate templ = this.GetTemplate(templateId);
                if (templ == null)
                {
                    return null;
                }

                List<Common.BusinessEntities.Device> result = new List<Common.BusinessEntities.Device>();
                foreach (var templData in templ.TemplateData)
                {
                    // A device already in the result is not loaded again. Example: rows for
                    // devices 7, 7 and 9 cause two loads and give the list [7, 9].
                    if (result.Exists(d => d.DatabaseId == templData.DeviceDatabaseId))
                    {
                        continue;
                    }

                    // Rows whose device is missing or not the Common Device type are left out.
                    Common.BusinessEntities.Device dev = this.dbService.StructuralDatabaseLayer.GetDevice(templData.DeviceDatabaseId).Result as Common.BusinessEntities.Device;
                    if (dev != null)
                    {
                        result.Add(dev);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDevicesFromFromTemplate General Error. ");
            }

            return new List<Common.BusinessEntities.Device>();
        }
        /// <summary>
        /// One entry per template row whose configuration exists on its device, tagged with the
        /// device id. Unlike GetDevicesFromTemplate it loads the device again for every row and
        /// keeps repeated rows. Null when the template isn't found; an empty list without a
        /// connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<FdmAutomaticConfigurartion> GetDeviceConfigurationsFromTemplate(long templateId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<FdmAutomaticConfigurartion>();
                }

                IVisualizationTemplate templ = this.GetTemplate(templateId);
                if (templ == null)
                {
                    return null;
                }

                List<FdmAutomaticConfigurartion> configs = new List<FdmAutomaticConfigurartion>();
                foreach (var templData in templ.TemplateData)
                {
                    Common.BusinessEntities.Device dev = this.dbService.StructuralDatabaseLayer.GetDevice(templData.DeviceDatabaseId).Result as Common.BusinessEntities.Device;
                    if (dev == null || dev.Configurations == null)
                    {
                        continue;
                    }

                    // Requires Configurations to be a List<IConfiguration>; any other collection
                    // type makes the cast throw, and the catch then returns an empty list for the
                    // whole call.
                    var conf = ((List<IConfiguration>)dev.Configurations).Find(c => c.DatabaseId == templData.ConfigurationDatabaseId);
                    if (conf != null)
                    {
                        configs.Add(new FdmAutomaticConfigurartion()
                        {
                            DeviceId = templData.DeviceDatabaseId,
                            DatabaseId = templData.ConfigurationDatabaseId,
                            Number = conf.Number,
                            Period = this.dbService.StructuralDatabaseLayer.GetConfigurationRange(conf)
                        });
                    }
                }

                return configs;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceConfigurationsFromTemplate General Error. ");
            }

            return new List<FdmAutomaticConfigurartion>();
        }
    
        /// <summary>
        /// Returns the one batch with the latest stop time from the device's highest-numbered
        /// configuration, or null when there is none, without a connection, or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IBatch GetCurrentBatchesFromDevice(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                // An unknown device gives null here, the loop below then throws, and the catch
                // returns null.
                IDevice device = this.GetDevice(deviceId);
                IConfiguration configuration = null;
                for (int i = 0; i < device.Configurations.Count; i++)
                {
                    // Keeps the configuration with the largest Number; on a tie the earlier one
                    // stays. Example: numbers 1, 3, 2 select the one numbered 3.
                    if (configuration == null || device.Configurations[i].Number > configuration.Number)
                    {
                        configuration = device.Configurations[i];
                    }
                }

                if (configuration == null)
                {
                    return null;
                }

                IBatch newest = null;
                foreach (IBatchSetting batchSetting in configuration.BatchSettings)
                {
                    IList<IBatch> batches = this.dbService.MeasurementDatabaseLayer.GetBatches(batchSetting.DatabaseId).Results;
                    for (int i = 0; i < batches.Count; i++)
                    {
                        // Only a strictly earlier stop time is skipped, so among equal stop times
                        // the batch read last wins. Example: stop times 10:00, 12:00, 12:00 select
                        // the third.
                        if (newest != null && batches[i].StopTime.CompareTo(newest.StopTime) < 0)
                        {
                            continue;
                        }

                        newest = batches[i];
                    }
                }

                return newest;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetCurrentBatchesFromDevice General Error. ");
            }

            return null;
        }

        /// <summary>
        /// Concatenates the batches of every batch setting of every configuration of the device.
        /// Null without a connection; an empty list on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IBatch> GetAllBatchesFromDevice(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IDevice device = this.GetDevice(deviceId);
                List<IBatch> batches = new List<IBatch>();
                foreach (IConfiguration conf in device.Configurations)
                {
                    // A configuration without batch settings is logged and skipped instead of
                    // failing the whole call.
                    if (conf.BatchSettings == null)
                    {
                        this.logger.Error("FdmDatabaseAdpater GetAllBatchesFromDevice BatchSettings == null!");
                        continue;
                    }

                    foreach (IBatchSetting batchSetting in conf.BatchSettings)
                    {
                        DatabaseResultList<IBatch> batchList = this.dbService.MeasurementDatabaseLayer.GetBatches(batchSetting.DatabaseId);
                        // A null result or result list from the layer adds nothing for that
                        // setting.
                        if (batchList != null && batchList.Results != null)
                        {
                            batches.AddRange(batchList.Results);    
                        }
                    }
                }

                return batches;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAllBatchesFromDevice General Error. ");
            }

            return new List<IBatch>();
        }
        
        /// <summary>
        /// Not synchronized itself: the template comes through GetTemplate and the batches through
        /// GetBatchesBySettingsId, which each take the lock on their own.
        /// </summary>
        public List<IBatch> GetAllBatchesFromTemplate(long templateId)
        {
            IVisualizationTemplate template = this.GetTemplate(templateId);
            // An unknown template, or one without data, gives an empty list and an error log.
            if (template == null || template.TemplateData == null)
            {
                this.logger.Error("FdmDatabaseAdapter.GetTemplateBatches template == null!");
                return new List<IBatch>();
            }

            return this.GetAllBatchesFromTemplate(template);
        }
        /// <summary>
        /// Selects the batches that overlap the period, with every start and stop shifted by its
        /// offset. It requires a non-null period and template data: it has no try block and no
        /// connection test, so exceptions reach the caller.
        /// </summary>
        public List<IBatch> GetAllBatchesFromTemplate(IVisualizationTemplate template, IPeriod period)
        {
            List<IBatch> batches = new List<IBatch>();
            if (template == null)
            {
                return batches;
            }

            // Offsets are added before comparing, for the period here and for each batch below.
            DateTime toTs = period.StopTime.Add(period.StopTimeOffset);
            DateTime fromTs = period.StartTime.Add(period.StartTimeOffset);
            foreach (var templData in template.TemplateData)
            {
                if (templData.BatchSettingsDatabaseId == null)
                {
                    continue;
                }

                foreach (long id in templData.BatchSettingsDatabaseId)
                { 
                    List<IBatch> batchesBySettings = this.GetBatchesBySettingsId(id);
                    // GetBatchesBySettingsId returns null without a connection; such settings are
                    // skipped.
                    if (batchesBySettings == null)
                    {
                        continue;
                    }

                    foreach (IBatch batch in batchesBySettings)
                    {
                        DateTime from = batch.StartTime.Add(batch.StartTimeOffset);
                        DateTime to = batch.StopTime.Add(batch.StopTimeOffset);
                        // Three overlap tests, all with inclusive bounds: the period's end lies in
                        // the batch, its start lies in the batch, or it encloses the batch. A
                        // batch passing several tests is added once. Example with period
                        // 08:00–12:00: batch 11:00–14:00 passes the first, 06:00–09:00 the second,
                        // 09:00–10:00 the third; 13:00–15:00 passes none.
                        if (toTs.CompareTo(from) >= 0 && toTs.CompareTo(to) <= 0)
                        {
                            batches.Add(batch);
                        }
                        else if (fromTs.CompareTo(from) >= 0 && fromTs.CompareTo(to) <= 0)
                        {
                            batches.Add(batch);
                        }
                        else if (toTs.CompareTo(to) >= 0 && fromTs.CompareTo(from) <= 0)    // template data over batch
                        {
                            batches.Add(batch);
                        }
                    }
                }
            }

            return batches;
        }
        /// <summary>
        /// The same collection over all batch settings of the template, without a period filter and
        /// without a try block.
        /// </summary>
        public List<IBatch> GetAllBatchesFromTemplate(IVisualizationTemplate template)
        {
            List<IBatch> batches = new List<IBatch>();
            if (template == null)
            {
                return batches;
            }

            foreach (var templData in template.TemplateData)
            {
                if (templData.BatchSettingsDatabaseId == null)
                {
                    continue;
                }

                foreach (long id in templData.BatchSettingsDatabaseId)
                {
                    batches.AddRange(this.GetBatchesBySettingsId(id));
                }
            }

            return batches;
        }

        /// <summary>
        /// Passes the job id to the automatic layer; null without a connection, an empty list on
        /// error.
        /// </summary>
        public List<IAutomaticExecutedBatchJob> GetExecutedBatchJobsById(long jobId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                return this.dbService.AutomaticDatabaseLayer.GetAutomaticExecutedBatchJobsById(jobId);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetExecutedBatchJobsById General Error. ");
            }

            return new List<IAutomaticExecutedBatchJob>();
        }

        /// <summary>
        /// True when the layer returns the job with an id of zero or more;
        /// InsertOrUpdateExecutedJob instead requires an id above zero.
        /// </summary>
        public bool InsertExecutedBatchJob(IAutomaticExecutedBatchJob batchJob)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return false;
                }

                IAutomaticExecutedBatchJob insertedBatchJob = this.dbService.AutomaticDatabaseLayer.InsertAutomaticExecutedBatchJob(batchJob);
                return insertedBatchJob != null && insertedBatchJob.Id >= 0;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater InsertExecutedBatchJob General Error. ");
            }

            return false;
        }
        /// <summary>
        /// Converts ExecutedJobTypeKeys to ExecutedJobTypes by a plain numeric cast, so both enums
        /// must use the same values for each type. A negative id returns null without a query.
        /// </summary>
        public IAutomaticExecutedJobs GetExecutedJob(long executedJob, ExecutedJobTypeKeys jobType)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater.v no database connection available!");
                    return null;
                }

                if (executedJob < 0)
                {
                    return null;
                }

                return this.dbService.AutomaticDatabaseLayer.GetExecutedJobById(executedJob, (ExecutedJobTypes)jobType);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetExecutedJob General Error. ");
            }

            return null;
        }

        /// <summary>
        /// Success needs a returned job whose id is greater than zero.
        /// </summary>
        public bool InsertOrUpdateExecutedJob(IAutomaticExecutedJobs executedJob)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater.InsertOrUpdateExecutedJob no database connection available!");
                    return false;
                }

                IAutomaticExecutedJobs newIns = this.dbService.AutomaticDatabaseLayer.InsertOrUpdateExecutedJob(executedJob);
                return newIns != null && newIns.Id > 0;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater InsertOrUpdateExecutedJob General Error. ");
            }

            return false;
        }

        /// <summary>
        /// A negative id, or a job that no longer exists, counts as deleted and returns true. The
        /// job is read first because the delete call takes its host name.
        /// </summary>
        public bool DeleteExecutedJob(long executedJob, Common.Interfaces.BusinessEntities.Automatic.ExecutedJobTypes jobType)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdapter no database connection available!");
                    return false;
                }

                if (executedJob < 0)
                {
                    return true;
                }

                IAutomaticExecutedJobs job = this.dbService.AutomaticDatabaseLayer.GetExecutedJobById(executedJob, jobType);
                if (job == null)
                {
                    return true;
                }

                this.dbService.AutomaticDatabaseLayer.DeleteExecutedJobById(executedJob, jobType, job.HostName);
                return true;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater DeleteExecutedJob General Error. ");
            }

            return false;
        }

        /// <summary>
        /// Copies the layer's results into a new list. Null without a connection; an empty list
        /// when the layer returns nothing or throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IBatch> GetBatchesBySettingsId(long settingsId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                DatabaseResultList<IBatch> batches = this.dbService.MeasurementDatabaseLayer.GetBatches(settingsId);
                if (batches != null && batches.Results != null)
                {
                    return new List<IBatch>(batches.Results);
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetBatchesBySettingsId General Error. ");
            }

            return new List<IBatch>();
        }
        
        /// <summary>
        /// Flattens the batch settings of all configurations of the device. Null without a
        /// connection; a configuration with null settings makes AddRange throw, which ends in the
        /// catch and an empty list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IBatchSetting> GetAllBatchSettingsFromDevice(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IDevice device = this.GetDevice(deviceId);
                List<IBatchSetting> batchSettings = new List<IBatchSetting>();
                foreach (IConfiguration conf in device.Configurations)
                {
                    batchSettings.AddRange(conf.BatchSettings);
                }

                return batchSettings;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAllBatchSettingsFromDevice General Error. ");
            }

            return new List<IBatchSetting>();
        }

        /// <summary>
        /// Passes the device and the id of the last exported calibration to the automatic layer.
        /// Null without a connection; an empty list on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IEnumerable<SelfCalibrationEvent> GetAllNewCalibrationInfosByDevice(long deviceId, long lastExportedCalibrationId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                return this.dbService.AutomaticDatabaseLayer.GetAllNewCalibrationInfosByDevice(deviceId, lastExportedCalibrationId);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAllNewCalibrationInfosByDevice General Error. ");
            }

            return new List<SelfCalibrationEvent>();
        }

        /// <summary>
        /// Reads the device's certification export history through the layer's calibration history
        /// call; null without a connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IAutomaticCertificationExportHistory GetCertificationExportHistoryByDevice(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                return this.dbService.AutomaticDatabaseLayer.GetCalibrationExportHistoryByDevice(deviceId);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetCertificationExportHistoryByDevice General Error. ");
            }

            return null;
        }

        /// <summary>
        /// Returns what the layer stored, or null without a connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IAutomaticCertificationExportHistory UpdateCertificationExportHistory(IAutomaticCertificationExportHistory history)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                return this.dbService.AutomaticDatabaseLayer.UpdateCalibrationExportHistory(history);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater UpdateCertificationExportHistory General Error. ");
            }

            return null;
        }

        #region Automatic Jobs

        /// <summary>
        /// Collects every automatic job of this host, one query per job type, each wrapped in its
        /// matching FdmDb job class, in this order: read, binary export, Excel, PDF, multi-template
        /// PDF, print, delete values, time sync, web export, certification export. The list exists
        /// before the try, so an exception keeps the jobs already collected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<FdmDbAutomaticJobBase> GetAllAutomaticJobs()
        {
            List<FdmDbAutomaticJobBase> automaticJobs = new List<FdmDbAutomaticJobBase>();
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<FdmDbAutomaticJobBase>();
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                // Jobs are selected by this machine's name, so each host sees only the jobs bound
                // to it.
                var readOutTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticReadJob>(Environment.MachineName);
                if (readOutTasks != null)
                {
                    readOutTasks.ForEach(j =>
                    {
                        // The device name is replaced by the device tag before wrapping; binary
                        // export, delete values, time sync and certification jobs get the same,
                        // while Excel, PDF, multi-template, print and web export jobs keep their
                        // names.
                        j.Device.Name = this.dbService.AutomaticDatabaseLayer.GetDeviceTagById(j.Device.DatabaseId);
                        automaticJobs.Add(new FdmDbAutomaticReadJob(j));
                    });
                }

                var binaryExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticBinaryExportJob>(Environment.MachineName);
                if (binaryExportTasks != null)
                {
                    binaryExportTasks.ForEach(j =>
                    {
                        j.Device.Name = this.dbService.AutomaticDatabaseLayer.GetDeviceTagById(j.Device.DatabaseId);
                        automaticJobs.Add(new FdmDbAutomaticBinaryExportJob(j));
                    });
                }

                var excelExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticExcelExportJob>(Environment.MachineName);
                if (excelExportTasks != null)
                {
                    excelExportTasks.ForEach(j => automaticJobs.Add(new FdmDbAutomaticExcelExportJob(j)));
                }

				var pdfExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticPdfExportJob>(Environment.MachineName);
				if (pdfExportTasks != null)
				{
					pdfExportTasks.ForEach(j => automaticJobs.Add(new FdmDbAutomaticPdfExportJob(j)));
				}

				var multiTemplatePdfExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticMultiTemplatePdfExportJob>(Environment.MachineName);
				if (multiTemplatePdfExportTasks != null)
				{
					multiTemplatePdfExportTasks.ForEach(j =>
					{
						FdmDbAutomaticMultiTemplatePdfExportJob job = new FdmDbAutomaticMultiTemplatePdfExportJob(j);
						// Multi-template jobs also load their template links and resolve each one
						// to the full visualization template of the structural layer.
						var templates = automaticDbAccess.GetMultiTemplates( j.Id );
						job.Templates = Enumerable.ToList<IVisualizationTemplate>( Enumerable.Select<IVisualizationTemplate, IAutomaticMultiTemplate>( templates, t =>
						{
							return (IVisualizationTemplate)this.dbService.StructuralDatabaseLayer.GetVisualizationTemplate(t.Template.Id);
						}));
						automaticJobs.Add( job );
					} );
				}


				var printTemplateTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticPrintJob>(Environment.MachineName);
                if (printTemplateTasks != null)
                {
                    printTemplateTasks.ForEach(j => automaticJobs.Add(new FdmDbAutomaticPrintJob(j)));
                }

                var deleteValuesTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticDeleteValuesJob>(Environment.MachineName);
                if (deleteValuesTasks != null)
                {
                    deleteValuesTasks.ForEach(j =>
                    {
                        j.Device.Name = this.dbService.AutomaticDatabaseLayer.GetDeviceTagById(j.Device.DatabaseId);
                        automaticJobs.Add(new FdmDbAutomaticDeleteValuesJob(j));
                    });
                }

                var timeSyncTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticTimeSynchronizeJob>(Environment.MachineName);
                if (timeSyncTasks != null)
                {
                    timeSyncTasks.ForEach(j =>
                    {
                        j.Device.Name = this.dbService.AutomaticDatabaseLayer.GetDeviceTagById(j.Device.DatabaseId);
                        automaticJobs.Add(new FdmDbAutomaticTimeSynchronizeJob(j));
                    });
                }

                var webExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticWebExportJob>(Environment.MachineName);
                if (webExportTasks != null)
                {
                    webExportTasks.ForEach(j => automaticJobs.Add(new FdmDbAutomaticWebExportJob(j)));
                }

                var certExport = automaticDbAccess.GetAutomaticJobsByHost<AutomaticCertificationExportJob>(Environment.MachineName);
                if (certExport != null)
                {
                    certExport.ForEach(j =>
                    {
                        j.Device.Name = this.dbService.AutomaticDatabaseLayer.GetDeviceTagById(j.Device.DatabaseId);
                        automaticJobs.Add(new FdmDbAutomaticCertificationExportJob(j));
                    });
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdapter GetAllAutomaticJobs General Error. ");
            }

            return automaticJobs;
        }

        /// <summary>
        /// Returns the jobs of one wrapper type for this host. T picks the query, and each job is
        /// wrapped through T's public constructor taking the layer's job object. A T without a
        /// branch, such as the multi-template PDF wrapper, gives an empty list, as do no connection
        /// and errors.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<T> GetAutomaticJobs<T>() where T : FdmDbAutomaticJobBase
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<T>();
                }

                List<T> automaticJobs = new List<T>();
                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                if (typeof(T) == typeof(FdmDbAutomaticBinaryExportJob))
                {
                    var binaryExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticBinaryExportJob>(Environment.MachineName);
                    if (binaryExportTasks != null)
                    {
                        binaryExportTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticExcelExportJob))
                {
                    var excelExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticExcelExportJob>(Environment.MachineName);
                    if (excelExportTasks != null)
                    {
                        excelExportTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticPdfExportJob))
                {
                    var pdfExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticPdfExportJob>(Environment.MachineName);
                    if (pdfExportTasks != null)
                    {
                        pdfExportTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticReadJob))
                {
                    var readOutTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticReadJob>(Environment.MachineName);
                    if (readOutTasks != null)
                    {
                        readOutTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticPrintJob))
                {
                    var printTemplateTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticPrintJob>(Environment.MachineName);
                    if (printTemplateTasks != null)
                    {
                        printTemplateTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticDeleteValuesJob))
                {
                    var deleteValuesTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticDeleteValuesJob>(Environment.MachineName);
                    if (deleteValuesTasks != null)
                    {
                        deleteValuesTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticTimeSynchronizeJob))
                {
                    var timeSyncTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticTimeSynchronizeJob>(Environment.MachineName);
                    if (timeSyncTasks != null)
                    {
                        timeSyncTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticWebExportJob))
                {
                    var webExportTasks = automaticDbAccess.GetAutomaticJobsByHost<AutomaticWebExportJob>(Environment.MachineName);
                    if (webExportTasks != null)
                    {
                        webExportTasks.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }
                else if (typeof(T) == typeof(FdmDbAutomaticCertificationExportJob))
                {
                    var certExport = automaticDbAccess.GetAutomaticJobsByHost<AutomaticCertificationExportJob>(Environment.MachineName);
                    if (certExport != null)
                    {
                        certExport.ForEach(j => automaticJobs.Add((T)Activator.CreateInstance(typeof(T), j)));
                    }
                }

                return automaticJobs;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAutomaticJobs General Error. ");
            }

            return new List<T>();
        }

        /// <summary>
        /// Same mapping from T to job type as GetAutomaticJobs, for one id. A T without a branch,
        /// or an id the layer doesn't find, leaves job null and returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public FdmDbAutomaticJobBase GetAutomaticJobById<T>(long id)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IAutomaticJob job = null;
                if (typeof(T) == typeof(FdmDbAutomaticBinaryExportJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticBinaryExportJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticExcelExportJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticExcelExportJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticPdfExportJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticPdfExportJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticReadJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticReadJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticPrintJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticPrintJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticDeleteValuesJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticDeleteValuesJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticTimeSynchronizeJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticTimeSynchronizeJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticWebExportJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticWebExportJob>(id);
                }
                else if (typeof(T) == typeof(FdmDbAutomaticCertificationExportJob))
                {
                    job = this.dbService.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticCertificationExportJob>(id);
                }

                if (job == null)
                {
                    return null;
                }

                // The wrapper is built through T's public constructor that takes the layer's job
                // object.
                return Activator.CreateInstance(typeof(T), job) as FdmDbAutomaticJobBase;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAutomaticJobById General Error. ");
            }

            return null;
        }

        #endregion
        
        /// <summary>
        /// Returns the structural layer's device result directly; null without a connection or on
        /// error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IDevice GetDevice(long id)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IStructuralDatabaseLayer structDb = this.dbService.StructuralDatabaseLayer;
                return structDb.GetDevice(id).Result;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDevice General Error. ");
            }

            return null;
        }
        
        /// <summary>
        /// The name of the plant node holding the device, not a name stored on the device. Null
        /// without a connection, on error, or when the node is null, since that access throws into
        /// the catch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string GetDeviceName(IDevice device)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IStructuralDatabaseLayer structDb = this.dbService.StructuralDatabaseLayer;
                IPlantNode node = structDb.GetDeviceNodeWithChildren(device);
                return node.Name;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceName General Error. ");
            }

            return null;
        }
        
        /// <summary>
        /// The device's plant node with its children; null without a connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IPlantNode GetPlantNode(IDevice device)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IStructuralDatabaseLayer structDb = this.dbService.StructuralDatabaseLayer;
                return structDb.GetDeviceNodeWithChildren(device);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDevice General Error. ");
            }

            return null;
        }
        /// <summary>
        /// The as cast gives null for an object that isn't an IVisualizationTemplate, so callers
        /// get null both for such objects and without a connection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IVisualizationTemplate GetTemplate(long id)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                return this.dbService.StructuralDatabaseLayer.GetVisualizationTemplate(id) as IVisualizationTemplate;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDevice General Error. ");
            }

            return null;
        }

        #endregion

        #region Save State

        /// <summary>
        /// Passes nine flags of the state, in the order the flag overload expects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool SaveAutomaticJobsState(FdmDbAutomaticHostState state)
        {
            return this.SaveAutomaticJobsState( state.IsServiceActiv, state.IsReadValuesActiv, state.IsBinaryExportActiv, state.IsExcelExportActiv, state.IsDeleteValuesActiv, state.IsTimeSynchronizeActiv, state.IsPrintTemplateActiv, state.IsPdfExportActiv, state.IsWebExportActiv );
        }
        /// <summary>
        /// Reads this host's stored state or starts a new one, sets the host name and all nine
        /// flags, and saves it with insert-or-update. True when the layer returns a saved object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
		public bool SaveAutomaticJobsState( bool isServiceActiv, bool readValuesState, bool binaryExportState, bool excelExportState, bool deleteValuesState, bool timeSynchronizeState, bool printTemplateState, bool isPdfExportActiv, bool isWebExportActiv )
		{
			try
			{
				if ( !this.IsConnected )
				{
					this.logger.Error( "FdmDatabaseAdpater no database connection available!" );
					return false;
				}

				IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
				IAutomaticHostState hostState = automaticDbAccess.GetAutomaticHostState( Environment.MachineName );
				// A new record for a host without one; the name is set on both paths, so the
				// record belongs to this machine.
				hostState = hostState ?? new AutomaticHostState();
				hostState.Name = Environment.MachineName;
				hostState.IsServiceActiv = isServiceActiv;
				hostState.BinaryExportJobActiv = binaryExportState;
				hostState.ReadValuesJobActiv = readValuesState;
				hostState.ExcelExportJobActiv = excelExportState;
				hostState.DeleteValuesJobActiv = deleteValuesState;
				hostState.TimeSynchronizeJobActiv = timeSynchronizeState;
				hostState.PrintTemplateJobActiv = printTemplateState;
				hostState.PdfExportJobActiv = isPdfExportActiv;
				hostState.IsWebExportActiv = isWebExportActiv;

				return automaticDbAccess.InsertOrUpdateAutomaticHostState(hostState) != null;
			}
			catch ( Exception ex )
			{
				this.logger.Error( ex, "FdmDatabaseAdpater SaveAutomaticJobsState General Error. " );
			}

			return false;
		}

		#endregion

		#region Get State

		/// <summary>
		/// With no stored record it returns a default state for this machine's name. Null only
		/// without a connection or on error, and errors are logged with message and source only.
		/// </summary>
		public FdmDbAutomaticHostState GetAutomaticHostState()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                IAutomaticHostState hostState = automaticDbAccess.GetAutomaticHostState(Environment.MachineName);
                return hostState == null ? new FdmDbAutomaticHostState(Environment.MachineName) : new FdmDbAutomaticHostState(hostState);
            }
            catch (Exception ex)
            {
                this.logger.Error(string.Format("FdmDatabaseAdpater GetAutomaticHostState General Error. Message: {0}, Source: {1}", ex.Message, ex.Source));
            }

            return null;
        }

        /// <summary>
        /// Deletes the device's values between start and stop through the structural layer, then
        /// calls UpdateConfigurationRange for each of its configurations. A null device is rejected
        /// before the connection is tested.
        /// </summary>
        public bool DeleteDeviceValues(FdmDbAutomaticDevice device, DateTime start, DateTime stop)
        {
            try
            {
                if (device == null)
                {
                    this.logger.Error("FdmDatabaseAdapter.DeleteDeviceValues Invalid Arguments.");
                    return false;
                }

                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return false;
                }

                IStructuralDatabaseLayer structDb = this.dbService.StructuralDatabaseLayer;
                DatabaseResult<IDevice> databaseDevice = structDb.GetDevice(device.Id);
                structDb.DeleteDevice(databaseDevice.Result, new Common.Interfaces.BusinessEntities.Period(start, stop));
                foreach (var conf in databaseDevice.Result.Configurations)
                {
                    structDb.UpdateConfigurationRange(conf.DatabaseId);
                }

                return true;
            }
            catch (Exception ex)
            {
                this.logger.Error("FdmDatabaseAdpater DeleteDeviceValues General Error. Message: {0}", ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Null without a connection, on error, or when no settings are stored; otherwise the
        /// settings wrapped in the service's own type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public FdmDbAutomaticServiceSettings GetAutomaticSettings()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                IAutomaticServiceSettings settings = automaticDbAccess.GetAutomaticSettings();
                if (settings == null)
                {
                    return null;
                }

                return new FdmDbAutomaticServiceSettings(settings);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAutomaticSettings General Error. ");
            }

            return null;
        }

        #endregion

        #region Activate/Deactivation

        /// <summary>
        /// Loads the job of the given type and id and writes it back only when its active flag
        /// differs from the requested one, so a repeated call writes nothing. It needs dbService to
        /// exist: there is no connection test or try block, so failures reach the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void SetAutomaticJobActivity(JobTypeKeys jobType, long id, bool activ)
        {
            IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
            IAutomaticJob job = null;
            // A job type without a case leaves job null and ends in the warning below.
            switch (jobType)
            {
                case JobTypeKeys.BinaryExport:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticBinaryExportJob>(id);
                    break;
                case JobTypeKeys.DeleteValues:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticDeleteValuesJob>(id);
                    break;
                case JobTypeKeys.ExcelExport:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticExcelExportJob>(id);
                    break;
                case JobTypeKeys.PrintTemplate:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticPrintJob>(id);
                    break;
                case JobTypeKeys.ReadValues:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticReadJob>(id);
                    break;
                case JobTypeKeys.TimeSync:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticTimeSynchronizeJob>(id);
                    break;
                case JobTypeKeys.PdfExport:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticPdfExportJob>(id);
                    break;
				case JobTypeKeys.MultiTemplatePdfExport:
					job = automaticDbAccess.GetAutomaticJobById<AutomaticMultiTemplatePdfExportJob>( id );
					break;
                case JobTypeKeys.WebExport:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticWebExportJob>(id);
                    break;
                case JobTypeKeys.CertificationExport:
                    job = automaticDbAccess.GetAutomaticJobById<AutomaticCertificationExportJob>(id);
                    break;
            }

            if (job == null)
            {
                this.logger.Warn(string.Format("Can't deactivate the job {0} because the job is unknown. Maybe the job is already deleted.", id));
                return;
            }
            
            if (job.Activ == activ)
            {
                return;
            }

            job.Activ = activ;
            automaticDbAccess.InsertOrUpdateAutomaticJob(job);
        }

        #endregion

        #region Get History

        /// <summary>
        /// All executed jobs from the automatic layer; an empty list without a connection or on
        /// error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IAutomaticExecutedJobs> GetExecutedJobHistory()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAutomaticExecutedJobs>();
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                return automaticDbAccess.GetAllExecutedJobs();
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetExecutedJobHistory General Error. ");
            }

            return new List<IAutomaticExecutedJobs>();
        }
        /// <summary>
        /// The full device data history; an empty list without a connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IAutomaticDeviceDataHistory> GetDeviceDataHistory()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAutomaticDeviceDataHistory>();
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                return automaticDbAccess.GetDeviceDataHistory();
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceDataHistory General Error. ");
            }

            return new List<IAutomaticDeviceDataHistory>();
        }
        
        /// <summary>
        /// Filters the full history list in memory by the device's database id and sorts it by Id,
        /// highest first. Example: ids 4, 9, 6 come back as 9, 6, 4.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(Common.BusinessEntities.Device device)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAutomaticDeviceDataHistory>();
                }

                if (device == null)
                {
                    return new List<IAutomaticDeviceDataHistory>();
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                List<IAutomaticDeviceDataHistory> allDeviceDataHistory = automaticDbAccess.GetDeviceDataHistory();
                List<IAutomaticDeviceDataHistory> deviceDataHistory = new List<IAutomaticDeviceDataHistory>();
                foreach (var data in allDeviceDataHistory)
                {
                    if (device.DatabaseId == data.DeviceId)
                    {
                        deviceDataHistory.Add(data);
                    }
                }

                // Returning 1 when b's id is larger puts larger ids first.
                deviceDataHistory.Sort((IAutomaticDeviceDataHistory a, IAutomaticDeviceDataHistory b) =>
                {
                    if (b.Id > a.Id)
                    {
                        return 1;
                    }
                    else if (b.Id != a.Id)
                    {
                        return -1;
                    }

                    return 0;
                });

                return deviceDataHistory;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceDataHistory From Devices General Error. ");
            }

            return new List<IAutomaticDeviceDataHistory>();
        }

        /// <summary>
        /// Reads one page of reports from startId, at most maxResults. nextStartId takes the
        /// layer's StopId for the next page and stays -1 without a connection or on error. The cast
        /// requires the results to be a List&lt;IReportBase&gt;.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IReportBase> GetReports(long configId, AnalysisType typ, IChannel channel, long startId, int maxResults, out long nextStartId)
        {
            // Set first because an out parameter must be assigned on every path, the catch
            // included.
            nextStartId = -1;
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IReportBase>();
                }

                IMeasurementDatabaseLayer measurementDbAccess = this.dbService.MeasurementDatabaseLayer;
                DatabaseResultListWithIdInfo<IReportBase> dataRecords = measurementDbAccess.GetReports(configId, typ, channel, startId, maxResults);
                nextStartId = dataRecords.StopId;
                return (List<IReportBase>)dataRecords.Results;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetReports General Error. ");
            }

            return new List<IReportBase>();
        }

        /// <summary>
        /// One page of analog values from startId, at most maxResults; the cast requires the
        /// layer's results to be a List, and an empty list stands for no connection or an error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IAnalogMeasurement> GetAnalogMeasurements(long configId, IChannel channel, long startId, int maxResults)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAnalogMeasurement>();
                }

                IMeasurementDatabaseLayer measurementDbAccess = this.dbService.MeasurementDatabaseLayer;
                return (List<IAnalogMeasurement>)measurementDbAccess.GetAnalogMeasurements(configId, channel, startId, maxResults).Results;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetAnalogMeasurements General Error. ");
            }

            return new List<IAnalogMeasurement>();
        }

        /// <summary>
        /// One page of digital values, built like GetAnalogMeasurements.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IDigitalMeasurement> GetDigitalMeasurements(long configId, IChannel channel, long startId, int maxResults)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IDigitalMeasurement>();
                }

                IMeasurementDatabaseLayer measurementDbAccess = this.dbService.MeasurementDatabaseLayer;
                return (List<IDigitalMeasurement>)measurementDbAccess.GetDigitalMeasurements(configId, channel, startId, maxResults).Results;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDigitalMeasurements General Error. ");
            }

            return new List<IDigitalMeasurement>();
        }

        /// <summary>
        /// Up to maxResults device events of the configuration from eventId; an empty list without
        /// a connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IDeviceEvent> GetDeviceEvents(long configId, long eventId, int maxResults)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IDeviceEvent>();
                }

                IMeasurementDatabaseLayer measurementDbAccess = this.dbService.MeasurementDatabaseLayer;
                return (List<IDeviceEvent>)measurementDbAccess.GetDeviceEvents(configId, eventId, maxResults).Results;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceEvents General Error. ");
            }

            return new List<IDeviceEvent>();
        }

        #endregion

        #region DeviceDataHistory

        /// <summary>
        /// A null or empty id list returns an empty list before the connection is tested, so
        /// nothing is logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(List<long> dataHistoryIds)
        {
            try
            {
                if (dataHistoryIds == null || dataHistoryIds.Count <= 0)
                {
                    return new List<IAutomaticDeviceDataHistory>();
                }

                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAutomaticDeviceDataHistory>();
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                return automaticDbAccess.GetDeviceDataHistory(dataHistoryIds);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetDeviceDataHistory General Error. ");
            }

            return new List<IAutomaticDeviceDataHistory>();
        }

        /// <summary>
        /// The device's current history entries; an empty list without a connection or on error.
        /// </summary>
        public List<IAutomaticDeviceDataHistory> GetCurrentDeviceDataHistory(long deviceId)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAutomaticDeviceDataHistory>();
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                return automaticDbAccess.GetCurrentDeviceDataHistory(deviceId);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetCurrentDeviceDataHistory General Error. ");
            }

            return new List<IAutomaticDeviceDataHistory>();
        }

        /// <summary>
        /// True whenever any list comes back, empty ones included, so no connection or an error
        /// also gives true; only a null from the layer gives false.
        /// </summary>
        public bool ExistsCurrentDeviceDataHistory(long deviceId)
        {
            return this.GetCurrentDeviceDataHistory(deviceId) != null;
        }

        /// <summary>
        /// Null or empty input returns at once without touching the database.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void DeleteDeviceDataHistory(List<IAutomaticDeviceDataHistory> unUsedDataHistory)
        {
            try
            {
                if (unUsedDataHistory == null || unUsedDataHistory.Count <= 0)
                {
                    return;
                }

                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                automaticDbAccess.DeleteDeviceDataHistory(unUsedDataHistory);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater DeleteDeviceDataHistory General Error. ");
            }
        }

        /// <summary>
        /// The stored record, or null for null input, no connection, an error, or a result that
        /// isn't an AutomaticDeviceDataHistory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public AutomaticDeviceDataHistory SaveDeviceDataHistory(AutomaticDeviceDataHistory dataHistory)
        {
            try
            {
                if (dataHistory == null)
                {
                    return null;
                }

                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return null;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                return automaticDbAccess.InsertOrUpdateDeviceDataHistory(dataHistory) as AutomaticDeviceDataHistory;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater SaveDeviceDataHistory General Error. ");
            }

            return null;
        }

        /// <summary>
        /// Passes the device's current data state to the automatic layer; failures are only logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void UpdateDeviceDataHistoryState(long deviceId, bool state)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                automaticDbAccess.UpdateCurrentDeviceDataStateHistory(deviceId, state);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater UpdateDeviceDataHistoryState General Error. ");
            }
        }

        #endregion
        
        #region Data Server Settings
        
        /// <summary>
        /// All data server settings; an empty list without a connection or on error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<IAutomaticDataServerSettings> GetAllDataServerSettings()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new List<IAutomaticDataServerSettings>();
                }

                return this.dbService.AutomaticDatabaseLayer.GetDataServerSettings();
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater.GetAllDataServerSettings General Error. ");
            }

            return new List<IAutomaticDataServerSettings>();
        }

        /// <summary>
        /// Without a connection or on error it returns a new, empty settings object, so these paths
        /// never return null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public IAutomaticDataServerSettings InsertOrUpdateDataServerSettings(IAutomaticDataServerSettings settings)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return new AutomaticDataServerSettings();
                }

                return this.dbService.AutomaticDatabaseLayer.InsertOrUpdateDataServerSettings(settings);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater.InsertOrUpdateDataServerSettings General Error. ");
            }

            return new AutomaticDataServerSettings();
        }

        /// <summary>
        /// A null argument returns at once; without a connection it only logs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void DeleteDataServerSettings(IAutomaticDataServerSettings settings)
        {
            try
            {
                if (settings == null)
                {
                    return;
                }

                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater no database connection available!");
                    return;
                }

                this.dbService.AutomaticDatabaseLayer.DeleteDataServerSettings(settings);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater.DeleteDataServerSettings General Error. ");
            }
        }

        #endregion

        #region Make DB Global

        /// <summary>
        /// Finds executed jobs stored with an empty host name and saves each with this machine's
        /// name, one update per job. Called once from the constructor through UpdateDatabaseLeaks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void UpdateHostNameFromAllExecutedJobs()
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.logger.Error("FdmDatabaseAdpater.UpdateHostNameFromAllExecutedJobs no database connection available!");
                    return;
                }

                List<IAutomaticExecutedJobs> jobsWithOutHostName = this.dbService.AutomaticDatabaseLayer.GetAllExecutedJobsFromHost(string.Empty);
                if (jobsWithOutHostName != null && jobsWithOutHostName.Count > 0)
                {
                    foreach (var job in jobsWithOutHostName)
                    {
                        job.HostName = Environment.MachineName;
                        this.dbService.AutomaticDatabaseLayer.InsertOrUpdateExecutedJob(job);
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater.DeleteDataServerSettings General Error. ");
            }
        }

        /// <summary>
        /// Passes this machine's name to the automatic layer's reset; without a connection it
        /// returns silently, without the error log most members write.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void ResetRunningStateOnExecutedJobs()
        {
            try
            {
                if (!this.IsConnected)
                {
                    return;
                }

                IAutomaticDatabaseLayer automaticDbAccess = this.dbService.AutomaticDatabaseLayer;
                automaticDbAccess.ResetRunningStateOnExecutedJobs(Environment.MachineName);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater ResetRunningStateOnExecutedJobs General Error. ");
            }
        }

        /// <summary>
        /// Reads the port from the structural layer's settings store. -1 without a connection, for
        /// a missing key, for text that isn't an integer, or on error. Example: a stored "5000"
        /// gives 5000, "abc" gives -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public int GetConfiguredBatchReadoutPort()
        {
            try
            {
                if (!this.IsConnected)
                {
                    return -1; // unknown port
                }

                string portSetting;
                int port;
                if (this.dbService.StructuralDatabaseLayer.TryGetSetting("SETTING_KEY_AUTOMATIC_BATCH_READOUT_PORT", out portSetting) && int.TryParse(portSetting, out port))
                {
                    return port;
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "FdmDatabaseAdpater GetConfiguredBatchReadoutPort General Error. ");
            }

            return -1; // unknown port
        }
        #endregion

        /// <summary>
        /// The connection test sits before the try here; an empty list rather than null stands for
        /// no connection or an error.
        /// </summary>
        public IList<IAutomaticMultiTemplate> GetMultiTemplates(long jobId)
		{
			if ( !this.IsConnected )
			{
				this.logger.Error( "FdmDatabaseAdpater GetMultiTemplates no database connection available!" );
				return new List<IAutomaticMultiTemplate>();
			}

			try
			{
				return this.dbService.AutomaticDatabaseLayer.GetMultiTemplates( jobId );
			}
			catch ( Exception ex )
			{
				this.logger.Error( ex, "FdmDatabaseAdpater GetMultiTemplates General Error." );
			}
			return new List<IAutomaticMultiTemplate>();
		}

        #endregion

        /// <summary>
        /// Startup maintenance run from the constructor after the first open; its only step is
        /// stamping missing host names.
        /// </summary>
        private void UpdateDatabaseLeaks()
        {
            this.UpdateHostNameFromAllExecutedJobs();
        }

		/// <summary>
		/// Body of the monitor thread: every ten seconds it drops the audit trail service if the
		/// settings file changed, then calls OpenConnection, which does nothing while the
		/// connection holds and reloads otherwise. The loop ends when abortMonitorThread is set or
		/// the thread is aborted.
		/// </summary>
		private void MonitorConnection()
        {
            while (!this.abortMonitorThread)
            {
                // Sleeps first, so the first check comes ten seconds after the thread starts.
                Thread.Sleep(MonitorTimeout);
                if (this.HasConnectionChanged)
                {
                    // OpenConnection builds the audit trail service only when it is null, so
                    // clearing it here gives the reloaded connection a new one.
                    this.auditTailService = null;
                }

                this.OpenConnection();
            }
        }
        /// <summary>
        /// Closes the connection, which acts only while connected, then disposes the access control
        /// service.
        /// </summary>
        public void Dispose()
        {
            this.CloseConnection();    
            if (this.accessControlService != null)
            {
                this.accessControlService.Dispose();
            }
        }

	    /// <summary>
	    /// None is -1; the others count up from 0: Id1 0, Id2 1, Id3 2, Id4 3.
	    /// </summary>
	    public enum ClientIds
        {
            None = -1,
            Id1 = 0x0,
            Id2,
            Id3,
            Id4,
        }
        /// <summary>
        /// None is -1; Xls 0, Csv 1, Binary 2.
        /// </summary>
        public enum ExportFormat
        {
            None = -1,
            Xls = 0,
            Csv,
            Binary
        }
    }
}
