namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
   public enum AutomaticExecutedInfoKey
   {
      /// <summary>
      /// Erfolg der Aktion entspricht nicht relevant
      /// </summary>
      None = -1,
      /// <summary>
      /// Ausführung i.O.
      /// </summary>
      Ok = 0,
      /// <summary>
      /// Job ist nicht aktiv
      /// </summary>
      JobIsInactiv = 1,
      /// <summary>
      /// Vorlage nicht gefunden (in Datenbanken vorhanden?)
      /// </summary>
      TemplateNotFound = 2,
      /// <summary>
      /// Device nicht gefunden (in Daten‐ bankn vorhanden?)
      /// </summary>
      DeviceNotFound = 3,
      /// <summary>
      /// es wurden gar keine Geräte in der Vorlage gefunden (kein Job möglich!)                  
      /// </summary>
      NoDevicesWithinTheTemplate = 4,
      /// <summary>
      /// Exception während Ausführung aufgetreten 
      /// </summary>
      ExceptionOccurred = 5,
      /// <summary>
      /// Benutzer hat während der Ausführung den Abbruch durchgeführt
      /// </summary>
      UserStoppedDuringExecution = 6,
      /// <summary>
      /// allgemeiner Fehler (häufigen Fällen unten zusätzlich erfassuen)
      /// </summary>
      CommonError = 7,
      /// <summary>
      /// maximale Wartezeit für eine auf mehreren Geräten parallele Jobausführung (Auslesen, Exportieren, TimeSync) wurden überschritten
      /// </summary>
      WaitTimeout = 8,
      /// <summary>
      /// Export‐Pfad nicht gefunden (auf FTP‐ oder Mail‐Export kann der Pfad auch später noch gefunden werden, muss aber im Log markiert werden)
      /// </summary>
      ExportPathNotFound = 9,
      /// <summary>
      /// Kein Batch‐Period wurde gefunden
      /// </summary>
      NoBatchPeriodFound = 10,
      /// <summary>
      /// Webservice nicht erreichbar
      /// </summary>
      WebserviceNotAvailable = 11,
      /// <summary>
      /// kein Export Response kam vom WCF‐Service zurück (unklar ob der Auftrag im Webservice angenommen wurde)
      /// </summary>
      NoExportResponse = 12,
      /// <summary>
      /// Geräte‐Zeit vom Job aus nicht gelesen werden konnte (vor Job‐Start!)
      /// </summary>
      TimeSyncDeviceTimeNotAvailable = 13,
      /// <summary>
      /// Geräte‐Zeit nach Job‐Stopp vom Job aus nicht gelesen werden konnte (nach Job‐Stopp!)
      /// </summary>
      TimeSyncDeviceTimeDifferent = 14,
      /// <summary>
      /// Auslesen zuerst fehlgeschlagen aber Auslesen wird wiederholt
      /// </summary>
      ReadoutFailsSecondTime = 15,
      /// <summary>
      /// Auslesen zuerst fehlgeschlagen, Daten wurden trotzdem gelöscht, nachdem das zweite Auslesen erfolgreich war
      /// </summary>
      ReadoutFailsRepeatWillBeReset = 16,
      /// <summary>
      /// Auslesen war erfolgreich, aber der automatische Daten löschen Schritt ist dann fehlgeschlagen
      /// </summary>
      ReadoutDeleteFails = 17,
      /// <summary>
      /// Gerätekonfiguration hat sich geändert.  
      /// </summary>
      DeviceConfigurationHasChanged = 18,
      /// <summary>
      /// Es wurden keine Batch Einstellungen für das Gerät in der Vorlage gefunden. Prüfen Sie die Vorlage: Existieren im Gerät definierte Batches?
      /// </summary>
      NoBatchSettingsFoundWithinTheTemplate = 19,
      /// <summary>
      /// Die vom Gerät gelesenen Batches enthalten keine Alarmgrenzen.
      /// Prüfen Sie die Vorlage: Ist bei keinem Kanal die Option Alarmgrenzen oder Funktionsgrenzen ausgewählt?
      /// </summary>
      NoBatchValuesAvailable = 20,
      /// <summary>
      /// es ist ein Fehler beim Ausführen der ausführbaren Datei in der Vorlage aufgetreten
      /// </summary>
      IsExecutableExceptionOccurred = 21,
      BatchIsNotAvailable = 22,
      BatchNotActiv = 23,
      BatchReleased = 24,
      CertificateFileNotAvailable = 25,
      DatabaseError = 26,
      Default = 27,
      DefinitionIsDeactivate = 28,
      DirectoryNotAvailable = 29,
      Error = 30,
      ErrorExportingPdf = 31,
      ErrorFilePathNotFoundError = 32,
      ErrorWhileExecutingJob = 33,
      ExecuteError = 34,
      ExecutedWithErrors = 35,
      ExportOrCopyError = 36,
      InitializationError = 37,
      JobAborted = 38,
      JobInvalidNoBatchDatas = 39,
      JobIsReleased = 40,
      JobUnkowError = 41,
      LastJobOfJobWasSucceeded = 42,
      MultiTemplateExportJobCreatePdfExportFailed = 43,
      MultiTemplateExportJobExecutionError = 44,
      MultiTemplateExportJobFail = 45,
      MultiTemplateExportJobFilePathNotFound = 46,
      MultiTemplateExportJobIsNotActive = 47,
      MultiTemplateExportJobIsReleased = 48,
      MultiTemplateExportJobSettingsInvalid = 49,
      MultiTemplateExportJobTemplateNotFound = 50,
      NetworkProblemWithTheExportPath = 51,
      NoBatchContentAvailableForMultiTemplatePdfExport = 52,
      NoBatchValueIsAvailableToExport = 53,
      NoBatchValuesToExport = 54,
      NoDataAvailable = 55,
      NoNewBatchContentAvailableForMultiTemplatePdfExport = 56,
      NoNewBatchDatasAvailable = 57,
      NoNewBatchValuesForTemplate = 58,
      NoValuesToExport = 59,
      PrintError = 60,
      PrintJobDepricated = 61,
      PrintServiceFatalError = 62,
      ReadoutLimitExceeded = 63,
      Released = 64,
      RuntimeError = 65,
      RuntimeException = 66,
      SettingChanged = 67,
      SettingsInvalid = 68,
      StopRequest = 69,
      TemplateDeserializeError = 70,
      UnexpectedException = 71,
      UnknownError = 72,
   }
}
