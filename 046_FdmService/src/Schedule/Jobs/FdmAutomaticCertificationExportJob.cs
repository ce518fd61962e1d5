/*
 * Exports a device's new self-calibration events to PDF files in a configured directory and
 * records the outcome as log entries and job history. Execute checks that the definition is
 * active, loads the device and resolves the target directory through a path helper. It reads the
 * export history to fetch events newer than the last exported one, then starts an asynchronous
 * print on the print service with this object as the progress reporter. It then waits in
 * WaitForEvent while the OnProgress, OnFailed and OnSuccess callbacks run under a shared lock;
 * OnFailed and OnSuccess set AbortWaiting to end the wait. OnSuccess stores the highest exported
 * calibration id for the next run, and IsExportErrorOccurred, set by the callbacks, decides
 * Execute's result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.PrintService;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using IAccessControlService = Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService;
using ISelfCalibrationExportProgressReporter = Jalvirio.Fdm.Common.Interfaces.PrintService.ISelfCalibrationExportProgressReporter;
using LogEntryTexts = Jalvirio.Fdm.Automatic.Resources.LogEntries;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
  /// <summary>
  /// Implements the progress reporter interface so the print service can call back into this job
  /// while Execute is waiting for the export to finish.
  /// </summary>
  public sealed class FdmAutomaticCertificationExportJob : FdmAutomaticExportJobBase, ISelfCalibrationExportProgressReporter
  {
    #region Private Members

    /// <summary>
    /// The job settings cast to the certification export type; the constructor throws if the cast
    /// fails, so later code uses this without null checks.
    /// </summary>
    private readonly FdmDbAutomaticCertificationExportJob exportSettings;
    private readonly PrintService printService;
    private readonly OptionService optionService;
    private readonly AuditTrailService auditTrailService;
    /// <summary>
    /// Created in the constructor and passed to the audit trail, topology and print services;
    /// Release disposes it.
    /// </summary>
    private readonly IAccessControlService _accessControlService;
    /// <summary>
    /// Lock object shared by OnFailed, OnProgress and OnSuccess so their updates of
    /// IsExportErrorOccurred, LogEntries and AbortWaiting do not interleave.
    /// </summary>
    private string CallbackLock = "CallbackLock";
    #endregion

    #region Ctor

    public FdmAutomaticCertificationExportJob( FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime )
      : base( settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
    {
      // Five-minute wait allowance used while Execute waits for a callback; each OnProgress call
      // calls ResetWaitTime.
      WaitTime = new TimeSpan(0, 5, 0);
      exportSettings = settings as FdmDbAutomaticCertificationExportJob;
      // Settings of any other job type end construction here with a fatal log entry.
      if ( exportSettings == null)
      {
        throw Logger.Fatal( new Exception( "FdmAutomaticCertificationExportJob Invalid Arguments." ) );
      }
      // Services are built in dependency order: access control first, then the audit trail using
      // it, topology using both, and the print service using all of them.
      optionService = new OptionService();
      _accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
      auditTrailService = new AuditTrailService( dbAdapter.Service, _accessControlService );
      TopologyService topologyService = new TopologyService( dbAdapter.Service, auditTrailService, _accessControlService );
      printService = new PrintService( dbAdapter.Service, optionService, _accessControlService, auditTrailService, topologyService );
      ErrorId = InterProcessCommunication.InterProcessErrorMessage.ErrorIds.CertificateExportError;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Called by the print service with all errors of a run. Handled codes each add one log entry;
    /// codes not listed in the switch are skipped.
    /// </summary>
    public void OnFailed( IList<SelfCalibrationExportError> errors )
    {
        lock (CallbackLock)
        {
            try
            {
                foreach (SelfCalibrationExportError info in errors)
                {
                    switch (info.ErrorCode)
                    {
                        case ExportSelfCalibrationErrorInfo.UnusedPdfExportPathDoesNotExist:
                        case ExportSelfCalibrationErrorInfo.PdfExportPathDoesNotExist:
                            LogPathNotFound(info);
                            IsExportErrorOccurred = true;
                            break;
                        // A user cancel only logs and does not set the error flag, so by itself it
                        // does not make Execute return false.
                        case ExportSelfCalibrationErrorInfo.CanceledByUser:
                            LogCanceledByUser(info);
                            break;
                        case ExportSelfCalibrationErrorInfo.CannotOverwriteExistingFile:
                            LogCannotOverrideExistingFile(info);
                            IsExportErrorOccurred = true;
                            break;
                        case ExportSelfCalibrationErrorInfo.CannotCreateOrStorePdfFile:
                            LogCannotWriteFile(info);
                            IsExportErrorOccurred = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while logging the errors still counts as a failed export.
                IsExportErrorOccurred = true;
                LogExportFailsWithException();
                Logger.Error(ex, "FdmAutomaticCertificationExportJob.ActionFailed Error");
            }
            finally
            {
                // Runs on every path, including exceptions, so the waiting Execute is always
                // released after a failure report.
                AbortWaiting = true;
            }
        }
    }

    /// <summary>
    /// Progress value and text are ignored; the call only restarts the wait allowance.
    /// </summary>
    public void OnProgress(byte progress, string informationText)
    {
      lock (CallbackLock)
      {
          ResetWaitTime();
      }
    }

    /// <summary>
    /// Records the highest exported calibration id as the device's export history, clears the error
    /// flag and logs each exported file.
    /// </summary>
    public void OnSuccess( IList<SelfCalibrationExportSuccess> success )
    {
        lock (CallbackLock)
        {
            try
            {
                List<SelfCalibrationExportSuccess> infos = success as List<SelfCalibrationExportSuccess>;
                // Only a List is processed; any other IList returns here without updating history,
                // though the finally block still ends the wait.
                if (infos == null)
                    return;

                // Takes the highest database id among the reported events, e.g. ids 12, 15 and 9
                // give 15; an empty list leaves 0.
                long lastExportedCalibrationId = 0L;
                for (int i = 0; i < infos.Count; i++)
                {
                    if (infos[i].CalibrationEvent.CalibrationInfo.DatabaseId > lastExportedCalibrationId)
                    {
                        lastExportedCalibrationId = infos[i].CalibrationEvent.CalibrationInfo.DatabaseId;
                    }
                }
                IAutomaticCertificationExportHistory history = DbAdapter.GetCertificationExportHistoryByDevice(exportSettings.Device.Id);

                // No history row exists yet for the device, so a new one is created before the
                // update.
                if (history == null)
                    history = new AutomaticCertificationExportHistory()
                    {
                        DeviceId = exportSettings.DeviceTemplateId,
                    };

                // Persisted so that the next Execute requests only calibration events after this
                // id.
                history.LastExportedCalibrationId = lastExportedCalibrationId;
                DbAdapter.UpdateCertificationExportHistory(history);
                // A success report clears any error flag set earlier by OnFailed, so Execute then
                // returns true.
                IsExportErrorOccurred = false;
                LogSuccessful(success);
                Logger.Info(string.Format("Successfully executed Certification Export Job. Id: {0}, FireTime: {1}, Device: {2}, Path: {3}", Id, FireTime.ToFullString(), DeviceTemplateName, exportSettings.UNCPath));
            }
            finally
            {
                AbortWaiting = true;
            }
        }
    }

    #endregion

    private bool IsExportErrorOccurred { get; set; }

    #region Private Helper Methods

    /// <summary>
    /// Each error logger formats a resource text with invariant culture from the device tag, file
    /// name, certificate number and serial number, and adds an Error entry with a matching remedy
    /// text.
    /// </summary>
    private void LogCannotWriteFile( SelfCalibrationExportError error )
    {

      string deviceName = exportSettings.Device.DeviceTag;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobCannotWriteFile, deviceName, error.FileName, error.CalibrationEvent.CalibrationInfo.CertificateNumber, error.CalibrationEvent.CalibrationInfo.SerialNumber );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportJobCannotWriteFileRemedy );
      LogEntries.Add( entry );
    }

    private void LogCannotOverrideExistingFile( SelfCalibrationExportError error )
    {
      string deviceName = exportSettings.Device.DeviceTag;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobCannotOverrideFile, deviceName, error.FileName, error.CalibrationEvent.CalibrationInfo.CertificateNumber, error.CalibrationEvent.CalibrationInfo.SerialNumber );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportJobCannotOverrideFileRemedy );
      LogEntries.Add( entry );
    }

    private void LogCanceledByUser( SelfCalibrationExportError error )
    {
      string deviceName = exportSettings.Device.DeviceTag;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobCanceldByUser, deviceName, error.FileName, error.CalibrationEvent.CalibrationInfo.CertificateNumber, error.CalibrationEvent.CalibrationInfo.SerialNumber );
      // Cancellation gets no remedy text.
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, null );
      LogEntries.Add( entry );
    }

    /// <summary>
    /// Adds one Successful entry per exported file.
    /// </summary>
    private void LogSuccessful(IEnumerable<SelfCalibrationExportSuccess> infos)
    {
        string deviceName = exportSettings.Device.DeviceTag;
        foreach (SelfCalibrationExportSuccess info in infos)
        {
            string logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobSuccessful, deviceName, info.FileName, info.CalibrationEvent.CalibrationInfo.CertificateNumber, info.CalibrationEvent.CalibrationInfo.SerialNumber);
            LogEntry entry = new LogEntry(logMessage, LogEntryType.Successful, Id, FireTime, null);
            LogEntries.Add(entry);
        }
    }

    private void LogPathNotFound( SelfCalibrationExportError error )
    {

      string deviceName = exportSettings.Device.DeviceTag;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobPathNotFound, deviceName, error.FileName, error.CalibrationEvent.CalibrationInfo.CertificateNumber, error.CalibrationEvent.CalibrationInfo.SerialNumber );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportJobPathNotFoundRemedy );
      LogEntries.Add( entry );
    }

    /// <summary>
    /// Logged when the mapped export directory is missing; reports the configured FilePath and
    /// UNCPath instead of a per-file name.
    /// </summary>
    private void LogUncPathNotFound()
    {

      string deviceName = exportSettings.Device.DeviceTag;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobUncPathNotFound, deviceName, exportSettings.FilePath, exportSettings.UNCPath );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportJobUncPathNotFoundRemedy );
      LogEntries.Add( entry );
    }

    private void LogNoDataAvailable()
    {

      // Reports the UNC path when one is set and falls back to FilePath otherwise; the next two
      // loggers use the same choice.
      string path = string.IsNullOrEmpty(exportSettings.UNCPath) ? exportSettings.FilePath : exportSettings.UNCPath;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportNoDataAvailable, DeviceTemplateName, path );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportNoDataAvailableRemedy );
      LogEntries.Add( entry );
    }

    private void LogExportRunIntoWaitTimeout()
    {

      string path = string.IsNullOrEmpty( exportSettings.UNCPath ) ? exportSettings.FilePath : exportSettings.UNCPath;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobRunIntoTimeout, DeviceTemplateName, path );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportJobRunIntoTimeoutRemedy );
      LogEntries.Add( entry );
    }

    private void LogExportFailsWithException()
    {
      string path = string.IsNullOrEmpty( exportSettings.UNCPath ) ? exportSettings.FilePath : exportSettings.UNCPath;
      string logMessage = string.Format( CultureInfo.InvariantCulture, LogEntryTexts.CertificationExportJobFailsWithException, DeviceTemplateName, path );
      LogEntry entry = new LogEntry( logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.CertificationExportJobFailsWithExceptionRemedy );
      LogEntries.Add( entry );
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Cancels a running print, releases the base job and disposes the access control service.
    /// Locking on this excludes the section in Execute that checks IsReleased and starts the print,
    /// so a release cannot interleave with starting an export. Any exception is logged and gives
    /// false.
    /// </summary>
    public override bool Release()
    {
      lock (this)
      {
        try
        {
          printService.CancelPrintSelfCalibrationToPdf();
          base.Release();
          if(_accessControlService != null)
          {
            _accessControlService.Dispose();
          }
          return true;
        }
        catch (Exception ex)
        {
          LogExportFailsWithException();
          Logger.Error(ex, "FdmAutomaticCertificationExportJob.Release General Error.");
          return false;
        }      
      }
    }

    /// <summary>
    /// Runs one scheduled export and returns whether it succeeded. Every return path, including
    /// exceptions, reaches the finally block that writes the executed-job history with the chosen
    /// info key.
    /// </summary>
    public override bool Execute()
    {
      int count = 0;
      AutomaticExecutedInfoKey infoKey = AutomaticExecutedInfoKey.Ok;
      try
      {
        // A deactivated definition counts as a successful run, recorded as DefinitionIsDeactivate.
        if (!exportSettings.Activ)
        {
          Logger.Info(string.Format("Certification Export Job Is Not Activ. Id: {0}, FireTime: {1}, Device: {2}",
              Id, FireTime.ToFullString(), DeviceTemplateName));
          infoKey = AutomaticExecutedInfoKey.DefinitionIsDeactivate;
          return true;
        }
        base.Execute();
        IDevice device = DbAdapter.GetDevice(exportSettings.Device.Id);
        if (device == null)
        {
          LogNoDataAvailable();
          Logger.Error(string.Format("Error with Certification Export Job. Device not found. Id: {0}, FireTime: {1}", Id, FireTime.ToFullString()));
          infoKey = AutomaticExecutedInfoKey.ErrorWhileExecutingJob;
          return false;
        }

        // The helper receives the UNC path, file path and a security object; the using block keeps
        // the mapped path available until the wait has ended.
        using (FdmAutomaticPathHelper helper = new FdmAutomaticPathHelper(exportSettings.UNCPath, exportSettings.FilePath, new FdmAutomaticSecurity(DbAdapter)))
        {
          string mappedPath = helper.MappedPath;
          if (!Directory.Exists(mappedPath))
          {
            LogUncPathNotFound();
            Logger.Error(string.Format("Cetification Export Job Error. File path not found: {0}, FireTime: {1}. Please also check your network credentials. Device: {2}", mappedPath, FireTime.ToFullString(), DeviceTemplateName));
            infoKey = AutomaticExecutedInfoKey.ExportPathNotFound;
            return false;
          }
          // Starting the print under the same lock as Release ensures a job released concurrently
          // does not start a new export.
          lock (this)
          {
            if (IsReleased)
            {
              Logger.Info(string.Format("Certification Export Job Is Released. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id, FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), DeviceTemplateName, device.CommunicationSetting));
              infoKey = AutomaticExecutedInfoKey.JobIsReleased;
              return true;
            }
            // Stays -1 when the device has no export history row; that value is then passed as the
            // lower id bound.
            long lastExportedCalibrationId=-1;
            IAutomaticCertificationExportHistory history = DbAdapter.GetCertificationExportHistoryByDevice(device.DatabaseId);
            if (history != null)
                lastExportedCalibrationId = history.LastExportedCalibrationId;
            IEnumerable<SelfCalibrationEvent> selfCalibrationEvents = DbAdapter.GetAllNewCalibrationInfosByDevice(device.DatabaseId, lastExportedCalibrationId);
            // With no new events the run logs an error entry but still returns true with the Ok
            // info key.
            if (selfCalibrationEvents == null || selfCalibrationEvents.Count() <= 0)
            {
              LogNoDataAvailable();
              Logger.Info(string.Format("Certification Export Job aborts because no data available. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id, FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), DeviceTemplateName, device.CommunicationSetting));
              return true;
            }


            // Exports into the mapped directory, with per-device folders and timestamped file
            // names as the job settings choose.
            SelfCalibrationExportOptions exportOptions =
              new SelfCalibrationExportOptions(mappedPath)
              {
                CreateDeviceDirectories = exportSettings.IsCreateFolder,
                AppendTimestamp = exportSettings.IsAddTimestamp,
              };
            // Returns before the export finishes; results arrive through the callbacks on this
            // object.
            printService.PrintSelfCalibrationToPdfAsync(selfCalibrationEvents, exportOptions, this);
          }
          // The wait happens outside the lock, so Release can take it and cancel the print
          // meanwhile. A false result is treated as a timeout.
          if (!WaitForEvent())
          {
            LogExportRunIntoWaitTimeout();
            Logger.Error(string.Format("Error with Certification Export Job. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
            infoKey = AutomaticExecutedInfoKey.WaitTimeout;
            return false;
          }
          // The outcome comes from the flag the callbacks set.
          return !IsExportErrorOccurred;
        }
      }
      catch (Exception ex)
      {
        LogExportFailsWithException();
        Logger.Error(ex, string.Format( "Error with Certification Export Job. Exception. Id: {0}, FireTime: {1}, Message:{2}, Device: {3}", Id, FireTime.ToFullString(),ex, DeviceTemplateName));
        infoKey = AutomaticExecutedInfoKey.UnexpectedException;
      }
      finally
      {
        UpdateExecutedJobHistory(count, infoKey);
      }
      return false;
    }

    /// <summary>
    /// Looks up the device again in the database; missing settings, device reference or device all
    /// give Undefined with an error log.
    /// </summary>
    public DeviceCommunicationType GetDeviceType()
    {
        if (exportSettings == null || exportSettings.Device == null)
        {
            Logger.Error("Certification export unknown settings or device");
            return DeviceCommunicationType.Undefined;
        }
        IDevice device = DbAdapter.GetDevice(exportSettings.Device.Id);
        if (device == null)
        {
            Logger.Error("Certification export unknown device.");
            return DeviceCommunicationType.Undefined;
        }
        return device.CommunicationSetting.DeviceCommunicationType;
    }

    /// <summary>
    /// Identifies the job in log entries by template name and the file path joined with the file
    /// name.
    /// </summary>
    public override string GetLogEntryIdentity()
    {
        return string.Format("Type: Certificate export, Device: {0}, File: {1}",
            exportSettings.DeviceTemplateName,
            Path.Combine( exportSettings.FilePath, exportSettings.FileName ));
    }


      #endregion

    public override string ToString()
    {
        return string.Format( "{0}, ExportSettings: {1}, IsExportErrorOccurred: {2}", base.ToString(), exportSettings, IsExportErrorOccurred);
    }
  }
}
