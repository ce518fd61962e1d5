/*
 * Writes audit trail events to the structural database layer and reads them back for display,
 * optionally through a filter. Four public overloads all lead into one private create method. That
 * method stamps the current user and local time, takes the category from the event type through a
 * large switch, sets the anonymous, host-system and device or configuration flags, and writes the
 * event. Reading loads every stored event together with the database checksum flag. It then caps
 * the result at MAX_EVENTS, either directly or by passing the cap to the filter's Execute. An
 * unavailable database layer and a DatabaseException are logged through the shared EventLogger and
 * not thrown.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.AuditTrailService
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class AuditTrailService : IAuditTrailService, IServiceBase
    {
        // Audit Trail constants
        // It does not make any sense to show a number greater than 5000
        // events all at once within the Audit Trail user interface.
        private const int MAX_EVENTS = 5000;
        /// <summary>
        /// Both dependencies are set once in the constructor and used directly by every create and
        /// read call, so they must be non-null.
        /// </summary>
        private readonly IDatabaseService _databaseService;
        private readonly IAccessControlService _accessControlService;
        /// <summary>
        /// This is the process-wide EventLogger instance, shared with any other code that uses it.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        // ReSharper disable once NotNullMemberIsNotInitialized
        public AuditTrailService(IDatabaseService databaseService, IAccessControlService accessControlService)
        {
            _databaseService = databaseService;
            _accessControlService = accessControlService;
        }

        public string Name
        {
            get
            {
                return "Jalvirio.Fdm.Common.AuditTrailService";
            }
        }

        /// <summary>
        /// The whole audit trail is read first and filtered afterwards in memory, so a narrow
        /// filter does not make the database read smaller. The response carries the checksum flag
        /// from that read, the cap, and the kept events in the order the read returned them.
        /// </summary>
        public IFilteredAuditTrailEvents GetFilteredAuditTrailEvents(IAuditTrailEventFilter filter)
        {
            // Read all unfiltered events from database
            bool checksumValid;
            IList<IAuditTrailEvent> unfilteredEvents = ReadAuditTrailEventsFromDatabase(out checksumValid);

            // Filter events (presumably from the database)
            // and take no more than the allowed maximum count of events.
            IList<IAuditTrailEvent> filteredEvents;
            // Without a filter the result is simply the first MAX_EVENTS events in read order,
            // with no date window; to get the 28-day default, a caller must pass a filter from
            // CreateFilter.
            if (null == filter)
            {
                int count = 0;
                filteredEvents = new List<IAuditTrailEvent>();
                foreach (IAuditTrailEvent auditTrailEvent in unfilteredEvents)
                {
                    // Stop when we reach the limit.
                    if (count == MAX_EVENTS)
                    {
                        break;
                    }

                    // The loop stops at exactly MAX_EVENTS, so events after that point are never
                    // looked at.
                    filteredEvents.Add(auditTrailEvent);
                    count++;
                }
            }
            else
            {
                // The filter applies the same cap, because its Execute stops once MAX_EVENTS
                // events have been accepted.
                filteredEvents = filter.Execute(unfilteredEvents, MAX_EVENTS);
            }

            // Build response
            FilteredAuditTrailEvents response = new FilteredAuditTrailEvents
            {
                IsChecksumValid = checksumValid,
                MaxEvents = MAX_EVENTS,
                MoreEventsAvailable = filteredEvents.Count >= MAX_EVENTS
            };
            // Fill with (filtered) data.
            response.AddRange(filteredEvents);

            // MoreEventsAvailable above is true whenever the result reached MAX_EVENTS. 4999
            // events give false, while exactly 5000 give true even when no further event exists.
            return response;
        }

        /// <summary>
        /// Each call returns a new filter with the 28-day default window, so callers get separate
        /// found-name lists and cannot change each other's settings.
        /// </summary>
        public IAuditTrailEventFilter CreateFilter()
        {
            return new AuditTrailEventFilter();
        }

        public void CreateAuditTrailEvent(AuditTrailEventType eventId)
        {
            // The two plain overloads pass None and id 0, so the private method never assigns
            // DeviceOrConfigurationId for their events and adds no device or configuration flag.
            CreateAuditTrailEvent(eventId, string.Empty, AuditTrailFlagInfo.None, 0);
        }

        public void CreateAuditTrailEvent(AuditTrailEventType eventId, string additionalText)
        {
            CreateAuditTrailEvent(eventId, additionalText, AuditTrailFlagInfo.None, 0);
        }

        public void CreateAuditTrailEventForDevice(AuditTrailEventType eventId, string additionalText, long deviceDatabaseId)
        {
            // Device and configuration events store their database id in the shared
            // DeviceOrConfigurationId field; the flag set later tells the filter which of its two
            // lists to test that id against.
            CreateAuditTrailEvent(eventId, additionalText, AuditTrailFlagInfo.IsDeviceEvent, deviceDatabaseId);
        }

        public void CreateAuditTrailEventForConfiguration(AuditTrailEventType eventId, string additionalText, long configurationDatabaseId)
        {
            CreateAuditTrailEvent(eventId, additionalText, AuditTrailFlagInfo.IsConfigurationEvent, configurationDatabaseId);
        }

        /// <summary>
        /// One value is chosen per call, so the public overloads cannot mark one event as both
        /// device related and configuration related.
        /// </summary>
        private enum AuditTrailFlagInfo
        {
            None,
            IsDeviceEvent,
            IsConfigurationEvent
        }

        /// <summary>
        /// This method never reports failure to its caller. An unavailable database layer is logged
        /// and the event dropped, and a DatabaseException during creation or writing is logged too.
        /// Exceptions of other types are not caught here and reach the caller.
        /// </summary>
        private void CreateAuditTrailEvent(AuditTrailEventType eventId, string additionalText, AuditTrailFlagInfo flagInfo, long configOrDeviceId)
        {
            // This check comes before the event is built, so when the database is down nothing is
            // read from the access control service and nothing is written.
            if (false == _databaseService.IsDatabaseLayerAvailable)
            {
                _logger.Error("AuditTrailService:CreateAuditTrailEvent: No database layer available.");
                return;
            }

            // The event gets local time from DateTime.Now, which matches the local-time window the
            // filter builds, and the user identity current at the call; EventId narrows the enum
            // to short. The anonymous branch below assigns Flags with '=', which replaces any
            // earlier value. It must therefore stay ahead of the '|=' lines for device and
            // configuration, or it would wipe those flags.
            try
            {
                // Create audit trail event to be saved to database
                AuditTrailEvent newEvent = new AuditTrailEvent
                                               {
                                                   TimeStamp = DateTime.Now,
                                                   UserId = _accessControlService.UserId,
                                                   UserName = _accessControlService.UserName,
                                                   Category = GetCategoryForEventId(eventId),
                                                   EventId = (short)eventId,
                                                   Text = additionalText
                                               };

                // The AccessControlService generates empty instances only in the case where user
                // administration has been disabled by the customer. By convention we assume
                // that empty user and password mean: anonymous.
                if (false == _accessControlService.IsUserAdministrationEnabled || string.IsNullOrEmpty(newEvent.UserName))
                {
                    // Valid empty username and password combination in FDM means
                    // that the user is running anonymously with restricted privileges.
                    newEvent.Flags = AuditTrailEventFlags.IsAnonymousUserEvent;

                    // fix the case where a valid FDM user is already logged out, but
                    // some other service tries to create a generic audit trail event.
                    // We have to set a non empty user name to make the audit trail event meaningful.
                    if (string.IsNullOrEmpty(newEvent.UserName))
                    {
                        // This runs only when the name is empty: the machine name stands in as the
                        // user name, and IsHostSystem is added to the anonymous flag. With user
                        // administration enabled but no user logged in, the event is named after
                        // the machine and carries both flags. With administration disabled and a
                        // non-empty name, the name is kept and only the anonymous flag is set.
                        newEvent.UserName = Environment.MachineName;
                        newEvent.Flags |= AuditTrailEventFlags.IsHostSystem;
                    }
                }

                // OR relationship to enable both flags (special cases).
                if (flagInfo == AuditTrailFlagInfo.IsConfigurationEvent)
                {
                    // This sets the flag that Execute's ConfigurationFilter check looks for;
                    // without it, a configuration event passes that check whatever its id.
                    newEvent.Flags |= AuditTrailEventFlags.IsConfigurationRelatedEvent;
                    newEvent.DeviceOrConfigurationId = configOrDeviceId;
                }

                if (flagInfo == AuditTrailFlagInfo.IsDeviceEvent)
                {
                    // The same holds for the device list: DeviceFilter can only remove events that
                    // carry this flag.
                    newEvent.Flags |= AuditTrailEventFlags.IsDeviceRelatedEvent;
                    newEvent.DeviceOrConfigurationId = configOrDeviceId;
                }

                // Write event to database
                _databaseService.StructuralDatabaseLayer.CreateAuditTrailEvent(newEvent);
            }
            catch (DatabaseException databaseException)
            {
                // A failed write is only logged, so the event is lost and the caller carries on
                // unaware.
                _logger.Error(databaseException);
            }
        }

        /// <summary>
        /// Reads all audit trail events from the database.
        /// </summary>
        /// <param name="checksumValid">The returning checksum valid flag read from database.</param>
        /// <returns>All audit trail entries from the database (unfiltered).</returns>
        private IList<IAuditTrailEvent> ReadAuditTrailEventsFromDatabase(out bool checksumValid)
        {
            checksumValid = true;

            // Tell me all
            {
                // The method returns here before touching StructuralDatabaseLayer, which is used
                // only after the database service reports the layer as available.
                if (_databaseService.IsDatabaseLayerAvailable == false)
                {
                    _logger.Error("AuditTrailService:ReadAuditTrailEventsFromDatabase: No database layer available.");
                    // An empty list is returned instead of null, so both the unfiltered loop and
                    // Execute can iterate it directly.
                    return new List<IAuditTrailEvent>(0);
                }

                // Read events from database
                List<IAuditTrailEvent> eventList = new List<IAuditTrailEvent>();
                try
                {
                    DatabaseResultList<IAuditTrailEvent> result = _databaseService.StructuralDatabaseLayer.GetAuditTrailEvents();
                    // The results are copied into the local list, so the caller gets a list that
                    // is separate from the DatabaseResultList object.
                    eventList.AddRange(result.Results);
                    checksumValid = result.IsChecksumValid;
                }
                catch (DatabaseException databaseException)
                {
                    _logger.Error(databaseException);
                }

                return eventList;
            }
        }

        /// <summary>
        /// Maps each event type to one category. Any value that is not listed, including integer
        /// values with no defined name, falls to default. A new event type therefore needs a case
        /// here, or its events will carry category None.
        /// </summary>
        private static AuditTrailCategoryType GetCategoryForEventId(AuditTrailEventType eventIdentifier)
        {
            // Use a switch to cover all possible cases of events here. Including numbers which
            // meanwhile not in use. We never should throw an exception here. The exception propagates
            // to all generic audit trail event methods and will break a lot of functionality.

            switch (eventIdentifier)
            {
                case AuditTrailEventType.LoginSucceed:
                case AuditTrailEventType.Logout:
                case AuditTrailEventType.ChangedUserRole:
                case AuditTrailEventType.LoginSucceedNewPassword:
                case AuditTrailEventType.LoginSucceedWithMasterPassword:
                case AuditTrailEventType.LoginFailed:
                case AuditTrailEventType.AutoLogoffLogout:
                    return AuditTrailCategoryType.ApplicationAccessManagement;

                // Both user administration import and export sit in this configuration group
                // rather than in UserManagement, so filtering by the user management category does
                // not show them.
                case AuditTrailEventType.CreatedConfiguration:
                case AuditTrailEventType.DeletedConfiguration:
                case AuditTrailEventType.ExportedConfiguration:
                case AuditTrailEventType.ImportedConfiguration:
                case AuditTrailEventType.SwitchedConfiguration:
                case AuditTrailEventType.StoppedConfiguration:
                case AuditTrailEventType.StartedConfiguration:
                case AuditTrailEventType.ImportedClassicFdConfiguration:
                case AuditTrailEventType.ExportedUserAdministration:
                case AuditTrailEventType.CreatedSimulatedConfiguration:
                case AuditTrailEventType.CreatedSimulatedDevice:
                case AuditTrailEventType.ImportedUserAdministration:
                    return AuditTrailCategoryType.ApplicationConfigurationManagement;

                // Maintenance also holds redundancy and clustering switches, database backup and
                // restore, and changes to output settings.
                case AuditTrailEventType.StartApplication:
                case AuditTrailEventType.ExitApplication:
                case AuditTrailEventType.PermanentlyRedundantToTemporary:
                case AuditTrailEventType.TemporaryRedundantToPermanent:
                case AuditTrailEventType.EnabledRedundancy:
                case AuditTrailEventType.EnabledClustering:
                case AuditTrailEventType.DisabledRedundancy:
                case AuditTrailEventType.DisabledClustering:
                case AuditTrailEventType.DetectedDivergingConfigurations:
                case AuditTrailEventType.ResolvedDivergingConfigurations:
                case AuditTrailEventType.BackedUpDatabase:
                case AuditTrailEventType.RestoredDatabase:
                case AuditTrailEventType.TopologyImported:
                case AuditTrailEventType.DatabaseSettingChanged:
                case AuditTrailEventType.ReadoutSettingChanged:
                case AuditTrailEventType.PrinterOutputSettingChanged:
                case AuditTrailEventType.PdfOutputSettingChanged:
                    return AuditTrailCategoryType.ApplicationMaintenance;

                case AuditTrailEventType.CreatedDataObject:
                case AuditTrailEventType.DeletedDataObject:
                case AuditTrailEventType.ShowedActualForces:
                case AuditTrailEventType.StoppedShowingActualForces:
                case AuditTrailEventType.SavedBlockDiagramEditor:
                case AuditTrailEventType.SavedClassicFlatdiagramsAndCompileCode:
                case AuditTrailEventType.StartedDataObject:
                case AuditTrailEventType.StoppedDataObject:
                    return AuditTrailCategoryType.LogicManagement;

                // Failed attempts to set edit or hide passwords and denied database or OPC client
                // access land here, while TriedInvalidPassword goes to UserManagement below.
                case AuditTrailEventType.TriedSettingEditPassword:
                case AuditTrailEventType.TriedSettingHidePassword:
                case AuditTrailEventType.SetEditPasswordByUser:
                case AuditTrailEventType.SetHidePasswordByUser:
                case AuditTrailEventType.SetGloballyHiddenWorkspaceState:
                case AuditTrailEventType.SetGloballyProtectedWorkspaceState:
                case AuditTrailEventType.ClearedGloballyHiddenWorkspacesState:
                case AuditTrailEventType.ClearedGloballyProtectedWorkspaceState:
                case AuditTrailEventType.DatabaseAccessDenied:
                case AuditTrailEventType.OpcClientAccessDenied:
                    return AuditTrailCategoryType.ApplicationAccessAndSecurity;

                case AuditTrailEventType.TriedInvalidPassword:
                case AuditTrailEventType.ChangedOwnPassword:
                case AuditTrailEventType.UserCreated:
                case AuditTrailEventType.UserDeleted:
                case AuditTrailEventType.UserUpdated:
                case AuditTrailEventType.ClearedUserPassword:
                case AuditTrailEventType.SetInitialUserPassword:
                case AuditTrailEventType.ChangedAllPermissionsForRole:
                case AuditTrailEventType.ChangedSinglePermissionForRole:
                case AuditTrailEventType.ChangedSinglePermissionForRoleForFunctionBlock:
                case AuditTrailEventType.ChangedPermissionsForRoleForFunctionBlockFolder:
                case AuditTrailEventType.ChangedSinglePermissionsForRoleForFunctionBlockFolder:
                case AuditTrailEventType.SetClientsPermissions:
                case AuditTrailEventType.SetRolesPermissions:
                case AuditTrailEventType.SetUsersPermissions:
                case AuditTrailEventType.PermissionChangesWritten:
                case AuditTrailEventType.UserLocked:
                case AuditTrailEventType.UserUnlocked:
                case AuditTrailEventType.UserTopologyAccessRevoked:
                case AuditTrailEventType.UserTopologyAccessGranted:
                case AuditTrailEventType.UserAdministrationActivated:
                case AuditTrailEventType.UserAdministrationDeActivated:
                case AuditTrailEventType.FdaActivated:
                case AuditTrailEventType.FdaDeactivated:
                case AuditTrailEventType.AutoLogoffEnabled:
                case AuditTrailEventType.AutoLogoffDisabled:
                case AuditTrailEventType.AutoLogoffSettingChanged:
                    return AuditTrailCategoryType.UserManagement;

                // The two low disk space warnings share the Service category with the service
                // state changes.
                case AuditTrailEventType.WarningMinSpaceOnEngineeringMachine:
                case AuditTrailEventType.WarningMinSpaceReachedOnEngineeringMachine:
                case AuditTrailEventType.ServiceActive:
                case AuditTrailEventType.ServiceInactive:
                case AuditTrailEventType.ServiceStartPending:
                case AuditTrailEventType.ServiceStopPending:
                case AuditTrailEventType.ServicePaused:
                case AuditTrailEventType.ServicePausePending:
                case AuditTrailEventType.ServiceContinuePending:
                    return AuditTrailCategoryType.Service;

                // Besides alarms and events, this group holds logging groups, monitoring groups
                // and parameters, watchdog changes, OPC server exchanges and MissingLicense.
                case AuditTrailEventType.AcknowledgedAlarm:
                case AuditTrailEventType.AcknowledgedAllAlarms:
                case AuditTrailEventType.CreatedAlarmCondition:
                case AuditTrailEventType.CreatedInstantaneousAlarm:
                case AuditTrailEventType.CreatedStatefulAlarm:
                case AuditTrailEventType.DeletedAlarmCondition:
                case AuditTrailEventType.EditedAlarmCondition:
                case AuditTrailEventType.AddedAlarmRedirectionFunction:
                case AuditTrailEventType.RemovedAlarmRedirectionFunction:
                case AuditTrailEventType.EditedAlarmRedirectionFunction:
                case AuditTrailEventType.CreatedSetValueInjection:
                case AuditTrailEventType.DeletedSetValueInjection:
                case AuditTrailEventType.EditedSetValueInjection:
                case AuditTrailEventType.CreatedReferencedAlarm:
                case AuditTrailEventType.DeletedReferencedAlarm:
                case AuditTrailEventType.EditedReferencedAlarm:
                case AuditTrailEventType.ChangedLoggingGroup:
                case AuditTrailEventType.ChangedMonitoringParameter:
                case AuditTrailEventType.SwitchedWatchdogOff:
                case AuditTrailEventType.SwitchedWatchdogOn:
                case AuditTrailEventType.UnsplitMonitoringGroup:
                case AuditTrailEventType.SentFunctionBlockDiagramToOpcServer:
                case AuditTrailEventType.ReceivedOpcServerInquiry:
                case AuditTrailEventType.MissingLicense:
                case AuditTrailEventType.CreatedLoggingGroup:
                case AuditTrailEventType.DeletedLoggingGroup:
                case AuditTrailEventType.SplitMonitoringGroup:
                case AuditTrailEventType.CreatedMonitoringGroup:
                case AuditTrailEventType.DeletedMonitoringGroup:
                case AuditTrailEventType.AddedMonitoringParameter:
                case AuditTrailEventType.RemovedMonitoringParameter:
                case AuditTrailEventType.ResetWatchdog:
                case AuditTrailEventType.ChangedWatchdogTimeout:
                case AuditTrailEventType.ClearedAlarmHistory:
                case AuditTrailEventType.ExportedAlarmHistory:
                case AuditTrailEventType.ShelvedAlarm:
                case AuditTrailEventType.UnshelvedAlarm:
                case AuditTrailEventType.SuppressedAlarm:
                case AuditTrailEventType.UnsuppressedAlarm:
                case AuditTrailEventType.EnabledAlarmCondition:
                case AuditTrailEventType.DisabledAlarmCondition:
                case AuditTrailEventType.CreatedEventCondition:
                case AuditTrailEventType.DeletedEventCondition:
                case AuditTrailEventType.EditedEventCondition:
                case AuditTrailEventType.AcknowledgedEvent:
                case AuditTrailEventType.CreatedAlarmGroup:
                case AuditTrailEventType.DeletedAlarmGroup:
                case AuditTrailEventType.EditedAlarmGroup:
                case AuditTrailEventType.AddedAlarmRecipient:
                case AuditTrailEventType.RemovedAlarmRecipient:
                case AuditTrailEventType.EditedAlarmRecipient:
                case AuditTrailEventType.EnabledAlarmRedirection:
                case AuditTrailEventType.DisabledAlarmRedirection:
                case AuditTrailEventType.ChangedAlarmPriority:
                case AuditTrailEventType.ChangedAlarmLimit:
                case AuditTrailEventType.ChangedAlarmDelay:
                case AuditTrailEventType.StartedLogging:
                case AuditTrailEventType.StoppedLogging:
                    return AuditTrailCategoryType.AlarmAndEventManagement;

                case AuditTrailEventType.TopologyNodeMoved:
                case AuditTrailEventType.TopologyNodeRenamed:
                case AuditTrailEventType.TopologyNodeRenamedWithNewName:
                case AuditTrailEventType.TopologyNodeDeleted:
                case AuditTrailEventType.TopologyNodeDeletedWithReason:
                case AuditTrailEventType.TopologyNodeRangeDeleted:
                case AuditTrailEventType.TopologyNodeRangeDeletedWithReason:
                case AuditTrailEventType.TopologyNodeCreated:
                case AuditTrailEventType.MergingDevicesMerged:
                case AuditTrailEventType.MergingConfigurationsMerged:
                case AuditTrailEventType.DeviceCreated:
                    return AuditTrailCategoryType.Topology;

                // Manually started print, PDF and Excel/CSV exports count as archiving; their
                // automatic counterparts map to Automatic below.
                case AuditTrailEventType.ArchivingImportExcel:
                case AuditTrailEventType.ArchivingImportBinary:
                case AuditTrailEventType.ArchivingExportBinary:
                case AuditTrailEventType.ArchivingExportBinaryWithDelete:
                case AuditTrailEventType.ArchivingImportCSV:
                case AuditTrailEventType.ArchivingImportRsd:
                case AuditTrailEventType.ArchivingExportSettings:
                case AuditTrailEventType.ArchivingImportSettings:
                case AuditTrailEventType.PrintOutStarted:
                case AuditTrailEventType.PdfExportStarted:
                case AuditTrailEventType.ExcelCsvExportStarted:
                    return AuditTrailCategoryType.Archiving;

                case AuditTrailEventType.TemplateNodeMoved:
                case AuditTrailEventType.TemplateNodeRenamed:
                case AuditTrailEventType.TemplateNodeRenamed2:
                case AuditTrailEventType.TemplateNodeDeleted:
                case AuditTrailEventType.TemplateNodeCreated:
                case AuditTrailEventType.TemplateNodeCreatedWithAdditionalInfo:
                case AuditTrailEventType.TemplateNodeUpdated:
                case AuditTrailEventType.TemplateNodeUpdatedWithAdditionalInfo:
                    return AuditTrailCategoryType.Template;

                case AuditTrailEventType.AutomaticBinaryExportStarted:
                case AuditTrailEventType.AutomaticBinaryExportStopped:
                case AuditTrailEventType.AutomaticBinaryExportUpdated:
                case AuditTrailEventType.AutomaticBinaryExportDeleted:
                case AuditTrailEventType.AutomaticBinaryExportHostChanged:
                case AuditTrailEventType.AutomaticExcelCsvExportStarted:
                case AuditTrailEventType.AutomaticExcelCsvExportStopped:
                case AuditTrailEventType.AutomaticExcelCsvExportUpdated:
                case AuditTrailEventType.AutomaticExcelCsvExportDeleted:
                case AuditTrailEventType.AutomaticExcelCsvExportHostChanged:
                case AuditTrailEventType.AutomaticPrintStarted:
                case AuditTrailEventType.AutomaticPrintStopped:
                case AuditTrailEventType.AutomaticPrintUpdated:
                case AuditTrailEventType.AutomaticPrintDeleted:
                case AuditTrailEventType.AutomaticPrintHostChanged:
                case AuditTrailEventType.AutomaticReadOutStarted:
                case AuditTrailEventType.AutomaticReadOutStopped:
                case AuditTrailEventType.AutomaticReadOutUpdated:
                case AuditTrailEventType.AutomaticReadOutDeleted:
                case AuditTrailEventType.AutomaticReadOutHostChanged:
                case AuditTrailEventType.AutomaticDeleteValuesStarted:
                case AuditTrailEventType.AutomaticDeleteValuesStopped:
                case AuditTrailEventType.AutomaticDeleteValuesUpdated:
                case AuditTrailEventType.AutomaticDeleteValuesDeleted:
                case AuditTrailEventType.AutomaticDeleteValuesHostChanged:
                case AuditTrailEventType.AutomaticTimeSyncStarted:
                case AuditTrailEventType.AutomaticTimeSyncStopped:
                case AuditTrailEventType.AutomaticTimeSyncUpdated:
                case AuditTrailEventType.AutomaticTimeSyncDeleted:
                case AuditTrailEventType.AutomaticTimeSyncHostChanged:
                case AuditTrailEventType.AutomaticPdfExportStarted:
                case AuditTrailEventType.AutomaticPdfExportStopped:
                case AuditTrailEventType.AutomaticPdfExportUpdated:
                case AuditTrailEventType.AutomaticPdfExportDeleted:
                case AuditTrailEventType.AutomaticPdfExportHostChanged:
                case AuditTrailEventType.AutomaticWebExportStarted:
                case AuditTrailEventType.AutomaticWebExportStopped:
                case AuditTrailEventType.AutomaticWebExportUpdated:
                case AuditTrailEventType.AutomaticWebExportDeleted:
                case AuditTrailEventType.AutomaticWebExportHostChanged:
                case AuditTrailEventType.AutomaticCertificationExportStarted:
                case AuditTrailEventType.AutomaticCertificationExportStopped:
                case AuditTrailEventType.AutomaticCertificationExportUpdated:
                case AuditTrailEventType.AutomaticCertificationExportDeleted:
                case AuditTrailEventType.AutomaticCertificationExportHostChanged:
                case AuditTrailEventType.AutomaticMultiTemplatePdfExportStarted:
                case AuditTrailEventType.AutomaticMultiTemplatePdfExportStopped:
                case AuditTrailEventType.AutomaticMultiTemplatePdfExportUpdated:
                case AuditTrailEventType.AutomaticMultiTemplatePdfExportDeleted:
                case AuditTrailEventType.AutomaticMultiTemplatePdfExportHostChanged:
                case AuditTrailEventType.AutomaticServiceStarted:
                case AuditTrailEventType.AutomaticServiceStopped:
                case AuditTrailEventType.AutomaticServiceStartupModified:
                case AuditTrailEventType.AutomaticTrayIconStarted:
                case AuditTrailEventType.AutomaticTrayIconStopped:
                case AuditTrailEventType.AutomaticTrayIconStartupModified:
                case AuditTrailEventType.AutomaticIdentityChanged:
                // AutomaticReadoutJobFails stays in Automatic, apart from the readout errors
                // grouped under ReadoutData below.
                case AuditTrailEventType.AutomaticReadoutJobFails:
                    return AuditTrailCategoryType.Automatic;

                case AuditTrailEventType.ReadoutMassStorage:
                case AuditTrailEventType.ReadoutMassStorageError:
                case AuditTrailEventType.ReadoutOnline:
                case AuditTrailEventType.ReadoutOnlineSdCard:
                case AuditTrailEventType.ReadontOnlineViaAutomatic:
                case AuditTrailEventType.ReadoutOnlineErrorSolved:
                case AuditTrailEventType.ReadoutOnlineDeviceError:
                case AuditTrailEventType.ReadoutFirmwareWarningWasShown:
                case AuditTrailEventType.ReadoutFirmwareWarningDisabled:
                case AuditTrailEventType.ReadoutCrcError:
                case AuditTrailEventType.ProtocolUnsupportedWarningWasShown:
                case AuditTrailEventType.ProtocolUnsupportedWarningDisabled:
                // Live view start and stop are filed with readout data.
                case AuditTrailEventType.LiveViewStarted:
                case AuditTrailEventType.LiveViewStopped:
                    return AuditTrailCategoryType.ReadoutData;

                // Because of this default, creating an event for an unmapped type still succeeds
                // and stores category None.
                default:
                    // Add a default category to be able to filter those events
                    return AuditTrailCategoryType.None;
            }
        }
    }
}
