using System;
using System.ComponentModel;
using System.Linq;
namespace Jalvirio.Fdm.Common.Interfaces.Enums
{ 
/// <summary>
	/// Types of an audit trail event.
	/// </summary>
	public enum AuditTrailEventType : short
	{
		/// <summary>
		/// A placeholder for an empty value or not initialized values.
		/// </summary>
		None = 0,

		/// <summary>
		/// The application was started.
		/// </summary>
		StartApplication = 1,

		/// <summary>
		/// The application was closed.
		/// </summary>
		ExitApplication = 2,

		/// <summary>
		/// A topology node was moved in the topology.
		/// </summary>
		TopologyNodeMoved = 3,

		/// <summary>
		/// A topology node was renamed.
		/// </summary>
		TopologyNodeRenamed = 4,

		/// <summary>
		/// A topology node was deleted.
		/// </summary>
		TopologyNodeDeleted = 5,

		/// <summary>
		/// A topology node was created (manual).
		/// </summary>
		TopologyNodeCreated = 6,

		/// <summary>
		/// The complete topology was imported from file.
		/// </summary>
		TopologyImported = 7,

		/// <summary>
		/// Data was imported from an excel or csv file.
		/// </summary>
		ArchivingImportExcel = 8,

		/// <summary>
		/// Data was imported from a binary file.
		/// </summary>
		ArchivingImportBinary = 9,

		/// <summary>
		/// Data was exported as binary file.
		/// </summary>
		ArchivingExportBinary = 11,

		/// <summary>
		/// Data was exported as binary file and was afterwards deleted from the database.
		/// </summary>
		ArchivingExportBinaryWithDelete = 12,

		/// <summary>
		/// Data was importet from a CSV file.
		/// </summary>
		ArchivingImportCSV = 13,

		/// <summary>
		/// Data was imported from a RSD file.
		/// </summary>
		ArchivingImportRsd = 14,

		ArchivingExportSettings = 15,

		ArchivingImportSettings = 16,

		/// <summary>
		/// A visualization template was moved in the visualization template manager.
		/// </summary>
		TemplateNodeMoved = 20,

		/// <summary>
		/// A visualization template was renamed.
		/// </summary>
		TemplateNodeRenamed = 21,

		/// <summary>
		/// A visualization template was deleted.
		/// </summary>
		TemplateNodeDeleted = 22,

		/// <summary>
		/// A visualizatio template was created.
		/// </summary>
		TemplateNodeCreated = 23,

		/// <summary>
		/// A user was created.
		/// </summary>
		UserCreated = 30,

		/// <summary>
		/// An existing user was updated.
		/// </summary>
		UserUpdated = 31,

		/// <summary>
		/// A user was deleted.
		/// </summary>
		UserDeleted = 32,

		/// <summary>
		/// A Login Attempt finished successfully.
		/// </summary>
		LoginSucceed = 33,

		/// <summary>
		/// Login successfull. User is forced to enter a new password.
		/// </summary>
		LoginSucceedNewPassword = 34,

		/// <summary>
		/// Login failed.
		/// </summary>
		LoginFailed = 35,

		/// <summary>
		/// User was locked.
		/// </summary>
		UserLocked = 36,

		/// <summary>
		/// User Lock removed. User Account was unlocked.
		/// </summary>
		UserUnlocked = 37,

		/// <summary>
		/// Login successfull with master password. (Factory reset).
		/// </summary>
		LoginSucceedWithMasterPassword = 38,

		/// <summary>
		/// Removed access to a node in the topology.
		/// </summary>
		UserTopologyAccessRevoked = 39,

		/// <summary>
		/// Granted access to a node in the topology.
		/// </summary>
		UserTopologyAccessGranted = 40,

		/// <summary>
		/// Logout triggered by user.
		/// </summary>
		Logout = 41,

		/// <summary>
		/// Auto-logoff occured.
		/// </summary>
		AutoLogoffLogout = 42,

		/// <summary>
		/// Auto log off was enabled.
		/// </summary>
		AutoLogoffEnabled = 43,

		/// <summary>
		/// Auto-logoff was disabled.
		/// </summary>
		AutoLogoffDisabled = 44,

		/// <summary>
		/// Auto-logoff interval was changed.
		/// </summary>
		AutoLogoffSettingChanged = 45,

		/// <summary>
		/// Two devices / configurations were merged.
		/// </summary>
		MergingDevicesMerged = 50,

		/// <summary>
		/// Two devices / configurations were merged.
		/// </summary>
		MergingConfigurationsMerged = 51,

		AutomaticBinaryExportStarted = 70,

		AutomaticBinaryExportStopped = 71,

		AutomaticBinaryExportUpdated = 72,

		AutomaticBinaryExportDeleted = 73,
		
		AutomaticExcelCsvExportStarted = 74,

		AutomaticExcelCsvExportStopped = 75,

		AutomaticExcelCsvExportUpdated = 76,

		AutomaticExcelCsvExportDeleted = 77,

		AutomaticPrintStarted = 78,

		AutomaticPrintStopped = 79,

		AutomaticPrintUpdated = 80,

		AutomaticPrintDeleted = 81,

		AutomaticReadOutStarted = 82,

		AutomaticReadOutStopped = 83,

		AutomaticReadOutUpdated = 84,

		AutomaticReadOutDeleted = 85,

		AutomaticDeleteValuesStarted = 86,

		AutomaticDeleteValuesStopped = 87,

		AutomaticDeleteValuesUpdated = 88,

		AutomaticDeleteValuesDeleted = 89,
		
		AutomaticTimeSyncStarted = 90,

		AutomaticTimeSyncStopped = 91,

		AutomaticTimeSyncUpdated = 92,

		AutomaticTimeSyncDeleted = 93,

		AutomaticPdfExportStarted = 94,

		AutomaticPdfExportStopped = 95,

		AutomaticPdfExportUpdated = 96,

		AutomaticPdfExportDeleted = 97,

		/// <summary>
		/// automatic execution service stopped
		/// </summary>
		AutomaticServiceStopped = 98,

		/// <summary>
		/// automatic execution service started
		/// </summary>
		AutomaticServiceStarted = 99,

		/// <summary>
        /// automatic execution service startup modified
		/// </summary>
		AutomaticServiceStartupModified = 100,

		/// <summary>
		/// TrayIcon stopped
		/// </summary>
		AutomaticTrayIconStopped = 101,

		/// <summary>
		/// TrayIcon started
		/// </summary>
		AutomaticTrayIconStarted = 102,

		/// <summary>
		/// TrayIcon startup modified
		/// </summary>
		AutomaticTrayIconStartupModified = 103,

		/// <summary>
		/// TrayIcon identity changed
		/// </summary>
		AutomaticIdentityChanged = 104,

		/// <summary>
		/// Automatic readout job failes (may be disabled soon)
		/// </summary>
		AutomaticReadoutJobFails = 105,

		/// <summary>
		/// A local device was read out.
        /// Depricated: replaced by ReadoutOnlineSdCard !!!
		/// </summary>
		ReadoutMassStorage = 110,

		ReadoutOnline = 111,

		ReadontOnlineViaAutomatic = 112,

		/// <summary>
		/// A new device was created in the topology.
		/// </summary>
		DeviceCreated = 113,

		ReadoutOnlineErrorSolved = 114,

		/// <summary>
		/// Multiple nodes were deleted
		/// </summary>
		TopologyNodeRangeDeleted = 115,

		/// <summary>
		/// A local device was read out. Successfully or with success partially
		/// </summary>
		ReadoutOnlineSdCard = 116,

		AutomaticWebExportStarted = 117,

		AutomaticWebExportStopped = 118,

		AutomaticWebExportUpdated = 119,

		AutomaticWebExportDeleted = 120,

		/// <summary>
		/// A local device was read out. Error occured.
		/// </summary>
		ReadoutMassStorageError = 121,

		/// <summary>
		/// FDA warningwindow was shown.
		/// </summary>
		ReadoutFirmwareWarningWasShown = 122,

		/// <summary>
		/// FDA warningwindow was disabled.
		/// </summary>
		ReadoutFirmwareWarningDisabled = 123,

		/// <summary>
		/// FDA was activated, feature set changed.
		/// </summary>
		FdaActivated = 124,

		/// <summary>
		/// FDA was deactivated, feature set changed.
		/// </summary>
		FdaDeactivated = 125,

		UserAdministrationActivated = 126,

		UserAdministrationDeActivated = 127,

		/// <summary>
		/// Live view was started
		/// </summary>
		LiveViewStarted = 128,

		/// <summary>
		/// Live view was stopped
		/// </summary>
		LiveViewStopped = 129,

		/// <summary>
		/// PrintOut was exported
		/// </summary>
		PrintOutStarted = 140,
    
		/// <summary>
		/// Pdf-file was exported
		/// </summary>
		PdfExportStarted = 141,

		/// <summary>
		/// Xls/Csv-file was exported
		/// </summary>
		ExcelCsvExportStarted = 142,

		/// <summary>
		/// A readout was performed, a data block had a crc error.
		/// </summary>
		ReadoutCrcError = 143,

		/// <summary>
		/// Modifying database settings.
		/// </summary>
		DatabaseSettingChanged = 144,

		/// <summary>
		/// Modifying readout settings.
		/// </summary>
		ReadoutSettingChanged = 145,

		/// <summary>
		/// Modifying printer / output settings.
		/// </summary>
		PrinterOutputSettingChanged = 146,

		/// <summary>
		/// Modifying PDF export settings.
		/// </summary>
		PdfOutputSettingChanged = 147,

		/// <summary>
		/// A visualization template was renamed (without new name).
		/// </summary>
		TemplateNodeRenamed2 = 148,

		/// <summary>
		/// A topology node was deleted (including the reason).
		/// </summary>
		TopologyNodeDeletedWithReason = 160,

		/// <summary>
		/// Wie TopologyNodeRangeDeleted
		/// </summary>
		TopologyNodeRangeDeletedWithReason = 161,

		/// <summary>
		/// Wie TopologyNodeRenamed, nun mit neuem Namen
		/// </summary>
		TopologyNodeRenamedWithNewName = 162,

		/// <summary>
		/// A visualizatio template was created, together with additional information.
		/// </summary>
		TemplateNodeCreatedWithAdditionalInfo = 170,

		/// <summary>
		/// A visualization template was updated, but only the main info changed.
		/// </summary>
		TemplateNodeUpdated = 171,

		/// <summary>
		/// A visualization template was updated, with additional info.
		/// </summary>
		TemplateNodeUpdatedWithAdditionalInfo = 172,

		AutomaticCertificationExportStarted = 173,

		AutomaticCertificationExportStopped = 174,

		AutomaticCertificationExportUpdated = 175,

		AutomaticCertificationExportDeleted = 176,

		AutomaticCertificationExportHostChanged = 177,

		AutomaticWebExportHostChanged = 178,

		AutomaticBinaryExportHostChanged = 179,

		AutomaticExcelCsvExportHostChanged = 180,

		AutomaticPrintHostChanged = 181,

		AutomaticReadOutHostChanged = 182,

		AutomaticDeleteValuesHostChanged = 183,

		AutomaticTimeSyncHostChanged = 184,

		AutomaticPdfExportHostChanged = 185,

		AutomaticMultiTemplatePdfExportStarted = 186,

		AutomaticMultiTemplatePdfExportStopped = 187,

		AutomaticMultiTemplatePdfExportUpdated = 188,

		AutomaticMultiTemplatePdfExportDeleted = 189,

		AutomaticMultiTemplatePdfExportHostChanged = 190,

		/// <summary>
		/// Es wurde der erste Protokoll-Version-nicht-unterstützt-Dialog angezeigt (war nie aktiv).
		/// </summary>
		ProtocolUnsupportedWarningWasShown = 200,

		/// <summary>
		/// Der Protokoll-Version-nicht-unterstützt-Dialog wurde deaktiviert.
		/// </summary>
		ProtocolUnsupportedWarningDisabled = 201,
		AUTO_DataExport_ExportJobChanged = 202,
		AcknowledgedAlarm = 203,
		AcknowledgedAllAlarms = 204,
		AcknowledgedEvent = 205,
		AddDevice = DeviceCreated,
		AddedAlarmRecipient = 207,
		AddedAlarmRedirectionFunction = 208,
		AddedMonitoringParameter = 209,
		AutoMultiPdfExportJob = 210,
		AutomaticExportServiceSettingsChanged = 211,
		AutomaticPdfExportJobSettingsChangedEvent = 212,
		AutomaticReadJobSave = 213,
		AutomaticRealTimeJobSave = 214,
		AutomaticServiceLoginChanged = 215,
		AutomaticServiceSettingsChanged = 216,
		AutomaticServiceSettingsUpdated = 217,
		AutomaticServiceStartTypeChanged = 218,
		AutomaticTrayIconStartTypeChanged = 219,
		AutomaticWebExportJobSettingsChangedEvent = 220,
		AutomaticXlsCsvExportLoginSettingsChangedEvent = 221,
		BackedUpDatabase = 222,
		BinaryAutomaticExportEditLogin = 223,
		BinaryAutomaticExportEdited = 224,
		CertificateRecordPrinted = 225,
		ChangeCommunicationSettingManually = 226,
		ChangeDefaultAdministratorRight = 227,
		ChangedAlarmDelay = 228,
		ChangedAlarmLimit = 229,
		ChangedAlarmPriority = 230,
		ChangedAllPermissionsForRole = 231,
		ChangedLoggingGroup = 232,
		ChangedMonitoringParameter = 233,
		ChangedOwnPassword = 234,
		ChangedPermissionsForRoleForFunctionBlockFolder = 235,
		ChangedSinglePermissionForRole = 236,
		ChangedSinglePermissionForRoleForFunctionBlock = 237,
		ChangedSinglePermissionsForRoleForFunctionBlockFolder = 238,
		ChangedUserRole = 239,
		ChangedWatchdogTimeout = 240,
		ClearedAlarmHistory = 241,
		ClearedGloballyHiddenWorkspacesState = 242,
		ClearedGloballyProtectedWorkspaceState = 243,
		ClearedUserPassword = 244,
		CompletedCommissioningAutoCreatedStructure = 245,
		ConfigurationChangedAutomaticLogin = 246,
		ConfigurationFileImported = 247,
		CreatedAlarmCondition = 248,
		CreatedAlarmGroup = 249,
		CreatedConfiguration = 250,
		CreatedDataObject = 251,
		CreatedEventCondition = 252,
		CreatedInstantaneousAlarm = 253,
		CreatedLoggingGroup = 254,
		CreatedMonitoringGroup = 255,
		CreatedReferencedAlarm = 256,
		CreatedSetValueInjection = 257,
		CreatedSimulatedConfiguration = 258,
		CreatedSimulatedDevice = 259,
		CreatedStatefulAlarm = 260,
		DataExportCsv = 261,
		DatabaseAccessDenied = 262,
		DeleteAutomaticEdited = 263,
		DeletedAlarmCondition = 264,
		DeletedAlarmGroup = 265,
		DeletedConfiguration = 266,
		DeletedDataObject = 267,
		DeletedEventCondition = 268,
		DeletedLoggingGroup = 269,
		DeletedMonitoringGroup = 270,
		DeletedReferencedAlarm = 271,
		DeletedSetValueInjection = 272,
		DeletedValues = 273,
		DetectedDivergingConfigurations = 274,
		DisabledAlarmCondition = 275,
		DisabledAlarmRedirection = 276,
		DisabledClustering = 277,
		DisabledRedundancy = 278,
		EditedAlarmCondition = 279,
		EditedAlarmGroup = 280,
		EditedAlarmRecipient = 281,
		EditedAlarmRedirectionFunction = 282,
		EditedEventCondition = 283,
		EditedReferencedAlarm = 284,
		EditedSetValueInjection = 285,
		EnabledAlarmCondition = 286,
		EnabledAlarmRedirection = 287,
		EnabledClustering = 288,
		EnabledRedundancy = 289,
		ExportedAlarmHistory = 290,
		ExportedConfiguration = 291,
		ExportedUserAdministration = 292,
		FirmwareUpdateWarningDisabled = 293,
		FirmwareUpdateWarningDisplayed = 294,
		FirmwareWarningPrompt = 295,
		FirmwareWarningSuppressed = 296,
		GemddChangeAutomaticServiceSettings = 297,
		GemddScheduleBinaryExportJob = 298,
		GemddScheduleDeleteJob = 299,
		GemddScheduleExcelExportJob = 300,
		GrantDeviceAccessRights = 301,
		ImportEx = 302,
		ImportFromReadwin = 303,
		ImportFtpFileWithError = ReadoutMassStorageError,
		ImportSingleFormat = 305,
		ImportUsb = ReadoutOnlineSdCard,
		ImportedClassicFdConfiguration = 307,
		ImportedConfiguration = 308,
		ImportedDeviceData = 309,
		ImportedUserAdministration = 310,
		IncompatibleDeviceDetected = 311,
		MergeConfiguration = 312,
		MissingLicense = 313,
		NewerDeviceFirmwareDetected = 314,
		ObjektMultiTemplatePdfExportJobEdit = 315,
		ObjektMultiTemplatePdfExportJobHostNameEdit = 316,
		OpcClientAccessDenied = 317,
		PermanentlyRedundantToTemporary = 318,
		PermissionChangesWritten = 319,
		ReadParametersFailed = 320,
		ReadoutFromMemoryCard = 321,
		ReadoutOnlineDeviceError = 322,
		ReceivedOpcServerInquiry = 323,
		RemovedAlarmRecipient = 324,
		RemovedAlarmRedirectionFunction = 325,
		RemovedMonitoringParameter = 326,
		ResetWatchdog = 327,
		ResolvedDivergingConfigurations = 328,
		RestoredDatabase = 329,
		SavedBlockDiagramEditor = 330,
		SavedClassicFlatdiagramsAndCompileCode = 331,
		SentFunctionBlockDiagramToOpcServer = 332,
		ServiceActive = 333,
		ServiceContinuePending = 334,
		ServiceInactive = 335,
		ServicePausePending = 336,
		ServicePaused = 337,
		ServiceStartPending = 338,
		ServiceStopPending = 339,
		SetClientsPermissions = 340,
		SetEditPasswordByUser = 341,
		SetGloballyHiddenWorkspaceState = 342,
		SetGloballyProtectedWorkspaceState = 343,
		SetHidePasswordByUser = 344,
		SetInitialUserPassword = 345,
		SetRolesPermissions = 346,
		SetUsersPermissions = 347,
		SettingsExported = 348,
		ShelvedAlarm = 349,
		ShowedActualForces = 350,
		SplitMonitoringGroup = 351,
		StartedConfiguration = 352,
		StartedDataObject = 353,
		StartedLogging = 354,
		StoppedConfiguration = 355,
		StoppedDataObject = 356,
		StoppedLogging = 357,
		StoppedShowingActualForces = 358,
		SuppressedAlarm = 359,
		SwitchedConfiguration = 360,
		SwitchedWatchdogOff = 361,
		SwitchedWatchdogOn = 362,
		TemplateSaved = 363,
		TemporaryRedundantToPermanent = 364,
		TimeSyncAutomaticEdited = 365,
		TransducerDataArchivedFromBinary = 366,
		TransducerDataArchivedToBinary = 367,
		TriedInvalidPassword = 368,
		TriedSettingEditPassword = 369,
		TriedSettingHidePassword = 370,
		Undefined = 371,
		UnshelvedAlarm = 372,
		UnsplitMonitoringGroup = 373,
		UnsuppressedAlarm = 374,
		UpdatedAutomaticCertificationPdfExport = 375,
		UserAdministrationDatabaseSettingChanged = DatabaseSettingChanged,
		UserAdministrationLoginFailed = LoginFailed,
		UserAdministrationLoginSucceed = LoginSucceed,
		UserAdministrationLoginSucceedPasswordChanged = LoginSucceedNewPassword,
		UserAdministrationLoginSucceedPasswordExpired = LoginSucceedWithMasterPassword,
		UserAdministrationLogout = Logout,
		UserAssignedToDevice = 382,
		UserDisabled = 383,
		UserManagementActivated = UserAdministrationActivated,
		UserManagementDeactivated = UserAdministrationDeActivated,
		VisualizationEnded = 386,
		VisualizationStarted = 387,
		WarningMinSpaceOnEngineeringMachine = 388,
		WarningMinSpaceReachedOnEngineeringMachine = 389
	} 

	/// <summary>
	/// The origin of a channel value.
	/// <remarks>
	/// <para>
	/// Used to ensure the correct sequence of analog channels preceeds digital 
	/// channels.
	/// </para>
	/// <para>
	/// The reports must be contained after the measured values.
	/// </para>
	/// </remarks>
	/// </summary>
	public enum ChannelDataType
	{
		/// <summary>
		/// A placeholder for initialising values to none.
		/// </summary>
		None = 0,

		/// <summary>
		/// The channel values are measurements and not reports.
		/// </summary>
		AnalogMeasurements = 1,

		/// <summary>
		/// The digital channel value is a measurement and not a report.
		/// </summary>
		DigitalMeasurements = 2,

		/// <summary>
		/// The channel values are reports and not measurements.
		/// </summary>
		AnalogReports = 3,

		/// <summary>
		/// The digital channel value is a report and not a measurement.
		/// </summary>
		DigitalReports = 4,
		Analog = AnalogMeasurements,
		AnalogChannel = 6,
		AnalogLinear = 7,
		Average = 8,
		AverageOn = 9,
		BitValue = 10,
		BooleanNumericDataType = 11,
		Counter = 12,
		Digital = DigitalMeasurements,
		DigitalChannel = 14,
		DigitalMeasurementChannel = 15,
		DigitalStepLinear = 16,
		Double = 17,
		Frequency = 18,
		Instantaneous = 19,
		Interval = 20,
		Invalid = 21,
		RegisterValue = 22,
		State = 23,
		Status = 24,
		Unknown = 25
	}



	/// <summary>
	/// Specifies the type of a chart sequence.
	/// </summary>
	public enum ChartSequenceType
	{
		/// <summary>
		/// A placeholder for initialized values set to none.
		/// </summary>
		None = 0,

		/// <summary>
		/// Line chart sequence.
		/// </summary>
		Line = 1,

		/// <summary>
		/// StepLine chart sequence.
		/// </summary>
		StepLine = 2,

		/// <summary>
		/// BarGraph chart sequence.
		/// </summary>
		Bargraph = 3,
		AnalogLinear = 4,
		AnalogStepLinear = 5,
		DigitalStepLinear = 6,
		DiscreteSequence = 7,
		General = 8,
		HierarchicalScatterPoints = 9,
		IntervalSequence = 10,
		MultitrendLineChart = 11,
		Numeric = 12,
		Performance = 13,
		Text = 14,
		Trend = 15,
		TrendCounter = 16,
		TrendState = 17
	}



	/// <summary>
	/// The types of a column separator.
	/// </summary>
	public enum ColumnSeparatorTypes
	{
		/// <summary>
		/// Placeholder for an empty value.
		/// </summary>
		None = 0,

		/// <summary>
		/// A tabulator character as column separator.
		/// </summary>
		Tabulator = 1,

		/// <summary>
		/// A semicolon as column separator.
		/// </summary>
		Semicolon = 2,

		/// <summary>
		/// A comma as column separator.
		/// </summary>
		Comma = 3,

		/// <summary>
		/// A space character as column separator.
		/// </summary>
		Space = 4,
		
		/// <summary>
		/// A fixed column size must be taken.
		/// Every value will have its own column.
		/// </summary>
		FixedLength = 5
	}



	/// <summary>
	/// The available counter types.
	/// </summary>
	public enum CounterType : byte
	{
		/// <summary>
		/// Pulse-counter (integration).
		/// </summary>
		Integration = 0,

		/// <summary>
		/// Operational-time counter.
		/// </summary>
		OperationTime = 1,
		EnergyCounter = 2,
		OperationalHours = 3,
		RunningCounter = 4
	}



	/// <summary>
	/// Defines the integrity of stored data.
	/// <remarks>
	/// Thes be bit values.
	/// </remarks>
	/// </summary>
	[Flags]
	public enum DataIntegrityType : byte
	{
		/// <summary>
		/// Original data that was originally recorded within a device.
		/// </summary>
		OriginalData = 0,

		/// <summary>
		/// A flag that indicates the data was manually imported.
		/// </summary>
		ImportedData = 0x01,

		/// <summary>
		/// The checksum is invalid.
		/// </summary>
		ChecksumInvalid = 0x02,
		Checksum = 0x04,
		Corrupted = 0x08,
		DAMAGED_ERROR = 0x10,
		DataComplete = 0x20,
		Error = 0x40,
		Infrastructure = 0x80,
		Invalid = 0x81,
		InvalidReport = 0x82,
		Locked = 0x83,
		MassStorageDerived = 0x84,
		Replaced = 0x85,
		WarningChecksumNotFlag = 0x86
	}



	/// <summary>
	/// The types of database adapters for MDA databases.
	/// </summary>
	public enum DatabaseAdapterType
	{
		/// <summary>
		/// A placeholder for no value.
		/// </summary>
		None = 0,

		/// <summary>
		/// The SQL-Server 2005 is currently supported (and required).
		/// </summary>
		SqlServer2005 = 1,

		PostgreSql = 2,

		Odbc = 3,

		Oracle = 4,
		SQL_SERVER_4_0 = 5
	}



	/// <summary>
	/// The types of database related errors.
	/// </summary>
	public enum DatabaseErrorType
	{
		/// <summary>
		/// No database error occured.
		/// </summary>
		None = 0,

		/// <summary>
		/// Some sort of error occured.
		/// </summary>
		UndefinedError = 1,

		/// <summary>
		/// Some sort of transaction error occured.
		/// </summary>
		TransactionError = 2
	};



	/// <summary>
	/// The representable characters at the decimal character position (the value separator in decimals).
	/// </summary>
	public enum DecimalCharacterTypes
	{
		/// <summary>
		/// Place holder for undefined values.
		/// </summary>
		None = 0,

		/// <summary>
		/// A dot as decimal character.
		/// </summary>
		Point = 1,

		/// <summary>
		/// A comma as decimal character.
		/// </summary>
		Comma = 2
	};



	/// <summary>
	/// Types of device event categories.
	/// </summary>
	public enum DeviceEventCategoryType
	{
		/// <summary>
		/// Placeholder for undefined values.
		/// </summary>
		None = 0,


		/// <summary>
		/// The limit set for an analog measurement channel has been exceeded
		/// </summary>
		OffLimit = 1,


		/// <summary>
		/// If a digital input has been set up as a ’Message’ input, then the
		/// entry logs a change in the status of this input.
		/// </summary>
		DigitalInputMessage = 2,


		SetupChanged = 3,


		PowerOnOff = 4,


		/// <summary>
		/// Service messages are generated by functions on the MEMOGRAPH M.
		/// Service messages are named after the function activated.
		/// </summary>
		Service = 5,


		Miscellaneous = 6,


		MemoryCardOrUsbStick = 7,


		UserAdministration = 8,


		MessageAcknowledgement = 9,


		DiagnosticsLogbook = 10,


		OperationLogbook = 11,


		HardwareLogbook = 12,


		VersionLogbook = 13,


		CalibrationLogbook = 14,


		ProgramLogbook = 15,


		BasicConfiguration = 16,


		StandardConfiguration = 17,


		SubProgramConfiguration = 18,


		BasicSampleEvent = 19,


		StandardSampleEvent = 20,


		ProgramStop = 21,


		SubProgramStop = 22,


		GenericEvent = 23,


		AnalysatorDataLogbook = 24,


		AnalysatorEventLogbook = 25,


		AnalyzerCalibrationLogbook = 26,


		/// <summary>
		/// Batch data available.
		/// </summary>
		Batch = 40,


		/// <summary>
		/// Calibration events.
		/// </summary>
		Calibration = 60,

		UserComment = 0x64,
		Alarm = 101,
		AnalyzerLogbook = 102,
		AnalyzerStatus = 103,
		ApplicationException = 104,
		ApplicationSettingsChange = 105,
		BatteryStatus = 106,
		ChannelStatus = 107,
		Communication = 108,
		Custom = 109,
		DigitalInputEvent = 110,
		DisplayHoldPeak = 111,
		Failure = 112,
		FirmwareChange = 113,
		FormulaLogbook = 114,
		General = 115,
		HardwareModified = 116,
		HmiBarcode = 117,
		InputReading = 118,
		InputText = 119,
		Maintenance = 120,
		MaintenanceRequest = 121,
		Manual = 122,
		Math = 123,
		MinMaxInLimit = 124,
		Normal = 125,
		Obligatory = 126,
		OperationStatusChange = 127,
		OperatorDefined = 128,
		ParameterChange = 129,
		ProcessLogbook = 130,
		ProgramLogBookRemoveAll = 131,
		ProgramLogBookSampleProgram = 132,
		RadioIdentNumber = 133,
		RainBasedMeasurementRepeat = 134,
		RainBasedMeasurementStart = 135,
		RainBasedMeasurementStop = 136,
		ReadingError = 137,
		RecipeLogbook = 138,
		ReferenceLogbook = 139,
		SampleTakerLogbook = 140,
		SelfCalibration = 141,
		Setup = 142,
		SpecialIncident = 143,
		StartStopCycle = 144,
		SystemLogbook = 145,
		SystemStatus = 146,
		TimeLimits = 147,
		Timed = 148,
		TrendInput = 149,
		TriggerEntry = 150,
		Undefined = 151,
		Unknown = 152,
		UserText = 153,
		UserTextEvent = 154,
		Warning = 155,
		analyzer_calibration = 156,
		digital_in_out = 157,
		empty = 158,
		empty_station = 159,
		firmware_update = 160,
		malfunction = 161,
		ono_AMX3_weighing_process = 162,
		ono_RPT = 163,
		operating_mode = 164,
		rinse_empty = 165,
		set_calibration = 166,
		set_parameter = 167,
		start_cleaning = 168,
		start_conditioning = 169,
		start_cooling = 170,
		start_filling = 171,
		start_program = 172,
		start_purge = 173,
		start_sampling = 174
	}



	/// <summary>
	/// Single bit flags that indicate device event types.
	/// </summary>
	[Flags]
	public enum DeviceEventTypes : byte
	{
		/// <summary>
		/// No specific meaning specified.
		/// </summary>
		None = 0x00,

		/// <summary>
		/// The 25th. hour of a day.
		/// </summary>
		IsHour25 = 0x01,

		/// <summary>
		/// Status data was saved later.
		/// </summary>
		IsSavedLater = 0x02,

		/// <summary>
		/// Indicating the user administration is enabled
		/// </summary>
		UserAdministrationEnabled = 0x08,
		DeviceDisconnected = 0x10,
		EventFlankBased = 0x20,
		HourTwentyFourReached = 0x40,
		UserAdministrationAvailable = 0x80,
		UserNamePresent = 0x81
	}



	/// <summary>
	/// Types of a device.
	/// </summary>
	public enum DeviceMemorySource
	{
		/// <summary>
		/// A placeholder for no value.
		/// </summary>
		None = 0,

		/// <summary>
		/// The data are contained within the devices internal memory.
		/// </summary>
		DeviceMemory = 1,

		/// <summary>
		/// The data are contained within an external memory card inside the device.
		/// </summary>
		MemoryCardInDevice = 2,
		DeviceInfoFile = 3,
		ExternalMemoryCard = 4,
		FileSystem = 5,
		Interface = 6,
		Internal = 7,
		Memory = 8,
		MemoryCard = 9,
		OpenWithMemoryCard = 10,
		SdCard = 11
	}



	/// <summary>
	/// The state of an device clock.
	/// </summary>
	public enum DeviceTimeStates
	{
		/// <summary>
		/// A placeholder for an undefined value.
		/// </summary>
		None = 0,

		/// <summary>
		/// The device timestamp is (in time) and can be used.
		/// </summary>
		Ok = 1,

		/// <summary>
		/// The device clock is in an error state and the device timestamp cannot be used or
		/// have deviation.
		/// </summary>
		Error = 2,
		DeviceDataTimeError = 3
	}



	/// <summary>
	/// The types of supported devices.
	/// </summary>
	public enum DeviceType
	{
		/// <summary>
		/// No device.
		/// </summary>
		None = 0,

		/// <summary>
		/// A memograph M device. Device type 10000 (this also includes 
		/// Ecograph-C, Ecograph-R and Ecograph-A).
		/// </summary>
		MemographM = 1,

		/// <summary>
		/// A Ecograph-T, device Type 9000.
		/// </summary>
		EcographT = 2,

		/// <summary>
		/// Device was imported from a binary export file(mda / exp).
		/// </summary>
		Imported = 3,

		/// <summary>
		/// A data manager compact device. Device type 30000.
		/// </summary>
		DataManagerCompact = 4,

		/// <summary>
		/// A Conduction Liquiline Series (M44 / CM448) device
		/// </summary>
		WelnevanLiquilineDevice = 5,

		/// <summary>
		/// Ecograph-R or Ecograph-A
		/// </summary>
		Ecograph = 6,

		/// <summary>
		/// Ecograph-C device.
		/// </summary>
		EcographC = 7,

		/// <summary>
		/// Ecograph-A device.
		/// </summary>
		EcographA = 8,

		/// <summary>
		/// Memograph-M device with archive memory type M00.
		/// </summary>
		Memograph = 9,

		/// <summary>
		/// Memograph-M device with archive memory type M01.
		/// </summary>
		MemographS = 10,

		/// <summary>
		/// Ecograph-T device with RSG35, device type 7000.
		/// </summary>
		EcographTRsg35 = 11,

		/// <summary>
		/// Memograph-M device with RSG45.
		/// Device type 8000, RSG45 optional.
		/// </summary>
		MemographMRsg45 = 12,
		AWR2000W = 13,
		Air6A = 14,
		Any = 15,
		C99 = 16,
		C99_PREMIUM = 17,
		CSV = 18,
		CX = 19,
		Camcorder = 20,
		ColorimetricProbe = 21,
		DEVICE = 22,
		DMU = 23,
		DataManager = DataManagerCompact,
		Deuta = 25,
		Device = 26,
		DoseMaster = 27,
		E2_PLUS = 28,
		E2_USB = 29,
		E30 = 30,
		E4 = 31,
		EC30 = 32,
		ECAN = 33,
		Ehip3 = 34,
		Ehip4 = 35,
		EhipEasyGo = 36,
		EmbeddedControlCenter = 37,
		Energy = 38,
		EnergyCalculator = 39,
		EnergyDevice = 40,
		EngyCal = 41,
		FUN = 42,
		FidoRoll = 43,
		FlowDevice = 44,
		FlowFusionAnalyzer = 45,
		Fronius_Rest = 46,
		GENERIC_ISERIES = 47,
		Gds_Server = 48,
		Generic = 49,
		Genius = 50,
		HighSpeedRecorder = 51,
		InTouchL = 52,
		InTouchPro = 53,
		InTouchProNet = 54,
		Invalid = 55,
		JalvirioLogic = 56,
		Jalvirio_UHW = 57,
		Jalvirio_UHW_1 = 58,
		Jalvirio_UMG_5xx = 59,
		Jalvirio_WebServerNT = 60,
		Logbook = 61,
		M2460 = 62,
		ManualRoll = 63,
		MasterFlex = 64,
		Mcs100Fe = 65,
		MicroLog3 = 66,
		MicroLogGo = 67,
		Micropilot = 68,
		ModularSensor = 69,
		NmeaClient = 70,
		NmeaServer = 71,
		NotSpecified = 73,
		Nox = 74,
		OFFLINE_DEVICE = 75,
		OpcServer = 76,
		PN868 = 77,
		PowerCube = 78,
		ProBox = WelnevanLiquilineDevice,
		Probenehmer = 80,
		QComBatch = 81,
		RX30 = 82,
		RadarFlex = 83,
		RadioPigPro = 84,
		RangeExtender = 85,
		Recorder = 86,
		Rfx400 = 87,
		SITServer_gsnew = 88,
		SITServer_gsold = 89,
		SITServer_pvsold = 90,
		SITServer_slrnew = 91,
		SITServer_slrold = 92,
		SPORT1 = 93,
		Sampler = 94,
		SensorProbe = 95,
		Service = 96,
		URR = 97,
		Undefined = 98,
		Unknown = 99,
		VessData = EcographC,
		VessData2 = Memograph,
		VessMicropas = MemographS,
		VessMinus = EcographT,
		VessPlus = Ecograph,
		VessPlus2 = EcographA,
		VessPro2 = MemographM,
		VessPro3 = EcographTRsg35,
		VessPro4 = MemographMRsg45,
		Virtual = 109,
		Welnevan_FLV_BlueBox = 110,
		Wireless550D = 111,
		http_PacNetSatellit = 112,
		sanaspot = 113
	}



	/// <summary>
	/// The available update rates for readouts.
	/// </summary>
	public enum DeviceUpdateRateType : int
	{
		/// <summary>
		/// One update each one seconds.
		/// </summary>
		OneSecond = 0,

		/// <summary>
		/// One update each two seconds.
		/// </summary>
		TwoSeconds = 1,

		/// <summary>
		/// One update each five seconds.
		/// </summary>
		FiveSeconds = 2,
		
		/// <summary>
		/// One update each ten seconds.
		/// </summary>
		TenSeconds = 3,
		
		/// <summary>
		/// One update each fifteen seconds.
		/// </summary>
		FifteenSeconds = 4,

		/// <summary>
		/// One update each twenty seconds.
		/// </summary>
		TwentySeconds = 5,
		
		/// <summary>
		/// One update each thirty seconds.
		/// </summary>
		ThirtySeconds = 6,

		/// <summary>
		/// One update each one minute.
		/// </summary>
		OneMinute = 7,

		/// <summary>
		/// One update each two minutes.
		/// </summary>
		TwoMinutes = 8,

		/// <summary>
		/// One update each five minutes.
		/// </summary>
		FiveMinutes = 9,
		
		/// <summary>
		/// One update each ten minutes.
		/// </summary>
		TenMinutes = 10,
		
		/// <summary>
		/// One update each fifteen minutes.
		/// </summary>
		FifteenMinutes = 11,

		/// <summary>
		/// One update each thirty minutes.
		/// </summary>
		ThirtyMinutes = 12,
		None = 13
	}



	/// <summary>
	/// Types of modi that might be set to a digital channel.
	/// </summary>
	public enum DigitalChannelValueType : byte
	{
		/// <summary>
		/// No modi
		/// </summary>
		Off = 0,

		/// <summary>
		/// External control input
		/// </summary>
		ControlInput = 1,

		/// <summary>
		/// Event recorder for binary events
		/// </summary>
		OnOffEvent = 2,

		/// <summary>
		/// Pulse counter with counter overflow
		/// </summary>
		PulseCounter = 3,

		/// <summary>
		/// Operational time counter
		/// </summary>
		OperationalTime = 4,

		/// <summary>
		/// Event and pulse counter
		/// </summary>
		EventAndOperationTime = 5,

		/// <summary>
		/// Pulse counter up to quantity from time
		/// </summary>
		QuantityFromTime = 6,

		ProfibusDb = 7,

		/// <summary>
		/// Calculation channel with digital inputs (state)
		/// </summary>
		MathDigitalState = 20,

		/// <summary>
		/// Calculation channel with digital inputs (counter)
		/// </summary>
		MathDigitalCounter = 21,

		/// <summary>
		/// Calculation channel with digital inputs (operation time)
		/// </summary>
		MathDigitalOperationTime = 22,

		/// <summary>
		/// Math channel is off.
		/// </summary>
		MathOff = 23,
		Accumulator = 24,
		ActiveEnergyMeterCounter = 25,
		ActualValueOutput = 26,
		And = 27,
		BacklightCounter = 28,
		DELTA_16_DOUBLE_PRECISION = 29,
		DELTA_24_DOUBLE_PRECISION = 30,
		DELTA_8_DOUBLE_PRECISION = 31,
		Default = 32,
		ElapsedTimeState = 33,
		FlowCounter = 34,
		InstrumentationOutput = 35,
		Invalid = 36,
		MathFunctionInActive = 37,
		MaxOffValueOutput = 38,
		MinOnValueOutput = 39,
		NaturalCounter = 40,
		NoValueOutput = 41,
		OffEvent = 42,
		OnOffValueInput = 43,
		Or = 44,
		PDbIndex = 45,
		PULSE = 46,
		RawBit = 47,
		RawCounter = 48,
		ReactiveEnergyMeterCounter = 49,
		SwitchClosure = 50,
		TimeLag = 51,
		TotalOffValueOutput = 52,
		TotalOnValueOutput = 53,
		TotalValueOutput = 54,
		Unknown = 55
	}



	public enum FileExportMode
	{
		/// <summary>
		/// A placeholder for no settings.
		/// </summary>
		None = 0,

		CreateNew = 1,

		Append = 2,
		
		Override = 3,
		NoExport = 4,
		SingleFile = 5
	}



	public enum FileFormatType : short
	{
		None = 0x00,

		Binary = 0x01,

		Excel2003 = 0x02,

		CSV = 0x04,

		CSVEnergyMonitoring = 0x08,

		Rsd = 0x10,

		Settings = 0x20,
		BinaryExport = 0x21,
		CSVPlain = 0x22,
		CsvTechnical = 0x23,
		Fdm = 0x24,
		FdmCsv = 0x25,
		GenericCsv = 0x26,
		ImportModeModel = 0x27,
		MeasurementValueExportBinary = 0x28,
		MeasurementValueExportBinary2 = 0x29,
		ReadWinDevice = 0x2A,
		SurferCsv = 0x2B,
		TTSET = 0x2C,
		Text = 0x2D,
		VibrometerMat = 0x2E
	}



	/// <summary>
	/// The types of help line colors.
	/// </summary>
	public enum HelpLineColorType
	{
		/// <summary>
		/// The help line has the same color as the channel.
		/// </summary>
		ChannelColor = 0,

		/// <summary>
		/// The help line is gray.
		/// </summary>
		Gray = 1,

		/// <summary>
		/// The help line is black.
		/// </summary>
		Black = 2,
		Primary = 3,
		SeriesColor = 4
	}



	[Flags]
	public enum LimitType : byte
	{
		Ok = 0x00,

		LowerLimit = 0x01,

		UpperLimit = 0x02,

		GradientLimitAsc = 0x04,

		GradientLimitDes = 0x08,

		LowAlarm1 = 0x10,

		LowAlarm2 = 0x20,

		HighAlarm1 = 0x40,

		HighAlarm2 = 0x80,
		EqualsOverLoadMax = 0x81,
		EqualsOverLoadMin = 0x82,
		IsOutsideLimitsMin = 0x83,
		IsOverLoadMaxAbove = 0x84,
		IsOverLoadMaxBelow = 0x85,
		IsOverLoadMaxMinAbove = 0x86,
		IsOverLoadMaxMinBetween = 0x87,
		IsOverLoadMaxMinOutside = 0x88,
		IsOverLoadMinAbove = 0x89,
		IsOverLoadMinBelow = 0x8A,
		IsOverLoadMinBetween = 0x8B,
		IsOverLoadMinMaxAbove = 0x8C,
		IsOverLoadMinMaxBelow = 0x8D,
		IsOverLoadMinMaxWithin = 0x8E,
		IsWithinLimitsMax = 0x8F,
		IsWithinLimitsMin = 0x90,
		Max1 = 0x91,
		Max2 = 0x92,
		Min1 = 0x93,
		Min2 = 0x94
	}



	public enum LoginStateType
	{
		/// <summary>
		/// Login allowed
		/// </summary>
		Allowed = 0,

		/// <summary>
		/// Login allowed with master password (factory reset)
		/// </summary>
		AllowedWithMasterPassword = 1,

		/// <summary>
		/// Login denied
		/// </summary>
		NotAllowed = 2,

		/// <summary>
		/// Login denied, too many login attempts
		/// </summary>
		MaxRetriesReached = 3,

		/// <summary>
		/// Login denied, too many attempts, attacking the Administrator
		/// </summary>
		AdminMaxRetriesReached = 4,

		/// <summary>
		/// Login denied, Account disabled
		/// </summary>
		AccountDisabled = 5,
        
		/// <summary>
		/// Login allowed, new password required
		/// </summary>
		AllowedNewPasswordRequired = 6,

		/// <summary>
		/// Multi-User-navigation error (to multiple admins) if user deletion is activated
		/// </summary>
		MasterPasswordDetectedButMultipleAdminUsersExist = 7,
		AccountLockoutByOtherUser = 8,
		ExceededNumberOfLoginAttempts = 9,
		InvalidPassword = 10,
		Valid = 11,
		ValidDefaultAdministrator = 12,
		ValidPasswordExpired = 13,
		ValidPasswordMustBeChanged = 14
	}



	/// <summary>
	/// Maximum file size of files to export to DataManager-Media.
	/// <remarks>Values are used in cfg file. Do not change!</remarks>
	/// </summary>
	public enum MaxFileSizeTypes : short
	{
		Unlimited = 0,

		Size650 = 1,

		Size4500 = 2,
		None = 3,
		Size4700MB = 4
	}



	public enum MaximumFileSizeType
	{
		CD = 0,

		DVD = 1,

		Unlimited = 2
	}



	public enum ModemDialMode
	{
		Default = 0,

		Pulse = 1,

		Tone = 2
	}


	public enum OnlineCommunicationType
	{
		/// <summary>
		/// A placeholder for not initialized values.
		/// </summary>
		None = 0,

		PcwSerial = 1,

		PcwModem = 3,

		PcwEthernet = 4,

		PcwUsb = 5,

		PcwUsbSerial = 6,

		CdiUsb = 7,

		CdiEthernet = 8,

		CdiSerial = 9,

		CdiModem = 11,

		SerialAutomatic = 12,
		Auto = 13,
		CDMA = 14,
		CdiCdma = 15,
		CdiGsm = 16,
		CdiIridium = 17,
		CdiSatellite = 18,
		CdiSms = 19,
		ConfigurationSerial = 20,
		ConfigurationUSB = 21,
		ECC = 22,
		ETHERNET = 23,
		Ehip = 24,
		EhipIrLogger = 25,
		EnergyWebEdgeP10 = 26,
		EnergyWebServerNT = 27,
		Ethernet = 28,
		EthernetDescription = 29,
		EthernetMsp432 = 30,
		EthernetSerialQuery = 31,
		GSM = 32,
		Hart = 33,
		HttpClient = 34,
		LegacySerial = 35,
		LegacyUsb = 36,
		LiveDataC1 = 37,
		LiveDataService = 38,
		Modbus = 39,
		Modem = 40,
		ModemPc3 = 41,
		OPC = 42,
		Offline = 43,
		Opc = 44,
		OpcServer = 45,
		PcAutomatic = 46,
		PocketPC = 47,
		ReadwinCableDownloadNew = 48,
		ReadwinCableDownloadOld = 49,
		ReadwinUsb = 50,
		Satellite = 51,
		Serial = 52,
		SerialGpsType2 = 53,
		SerialModbusRtu = 54,
		SerialPc3 = 55,
		Serialline = 56,
		SeriallineAuto = 57,
		SeriallineCdi = 58,
		Server = 59,
		Simulation = 60,
		TCP = 61,
		USB = 62,
		Undefined = 63,
		Unknown = 64,
		Usb = 65,
		UsbComplete = 66,
		UsbPc = 67,
		UsbPc3 = 68,
		UsbSubLayer = 69,
		WebAccessService = 70
	}
	
	
	public enum PeriodRange
	{
		RangeUserDefined = 0,

		RangeAllDataAvailable = 1,

		Range1Year = 2,

		Range6Months = 3,

		Range3Months = 4,

		Range1Month = 5,

		Range3Weeks = 6,

		Range2Weeks = 7,

		Range1Week = 8,

		Range6Days = 9,

		Range5Days = 10,

		Range4Days = 11,

		Range3Days = 12,

		Range2Days = 13,

		Range1Day = 14,

		Range16Hours = 15,

		Range12Hours = 16,

		Range8Hours = 17,

		Range6Hours = 18,

		Range4Hours = 19,

		Range2Hours = 20,

		Range1Hour = 21,

		Range30Minutes = 22,

		Range15Minutes = 23,
		ALL = RangeAllDataAvailable,
		AllReferences = RangeAllDataAvailable,
		CalendarDay = 26,
		CalendarMonth = 27,
		FreeDateTimes = RangeUserDefined,
		FromMassStorage = RangeAllDataAvailable,
		HalfYear = Range6Months,
		History12Hours = Range12Hours,
		History1Day = Range1Day,
		History1Month = Range1Month,
		History1Week = Range1Week,
		History1Year = Range1Year,
		History2Days = Range2Days,
		History2Months = 37,
		History2Weeks = Range2Weeks,
		History2Years = 39,
		History3Months = Range3Months,
		History4Days = Range4Days,
		History6Months = Range6Months,
		HistorySinceLast = RangeUserDefined,
		Hour = Range1Hour,
		Last120Hours = Range5Days,
		Last12Hours = Range12Hours,
		Last144Hours = Range6Days,
		Last14Days = Range2Weeks,
		Last15Minutes = Range15Minutes,
		Last16Hours = Range16Hours,
		Last2Hours = Range2Hours,
		Last30Minutes = Range30Minutes,
		Last3Weeks = Range3Weeks,
		Last48Hours = Range2Days,
		Last4Hours = Range4Hours,
		Last6Hours = Range6Hours,
		Last72Hours = Range3Days,
		Last8Hours = Range8Hours,
		Last96Hours = Range4Days,
		LastDay = Range1Day,
		LastHour = Range1Hour,
		LastWeek = Range1Week,
		Maximum = RangeAllDataAvailable,
		Month = Range1Month,
		OneTime = 65,
		Other = RangeAllDataAvailable,
		Quarter = Range3Months,
		Sampled = 68,
		SinceStart = 69,
		Unknown = 70,
		Until_now = RangeUserDefined,
		Whole = RangeAllDataAvailable,
		Year = Range1Year
	}



	/// <summary>
	/// The different types period selector cotnrol configurations.
	/// </summary>
	public enum PeriodSelectorDisplayType
	{
		/// <summary>
		/// None of any.
		/// </summary>
		None = 0,

		/// <summary>
		/// Show all controls, including calendar controls
		/// </summary>
		All = 1,

		/// <summary>
		/// Show only month calendar,and all time controls but no date controls.
		/// </summary>
		Month = 2,
		NormalPeriod = 3,
		SmallPeriod = 4,
		VaryingPeriod = 5
	}



	public enum PermissionType
	{
		None = 0,

		ShowTaskPane = 1,

		ShowPlantViewTaskPaneEntry = 2,

		PlantViewCreateNewPlant = 3,

		PlantViewCreateNewSubnodes = 4,

		PlantViewCreateNewDevices = 5,

		PlantViewDeleteData = 6,

		PlantViewRenameNode = 7,

		PlantViewMoveNode = 8,

		PlantViewImportTopology = 9,

		OpenSettingsDialog = 10,

		SettingsShowLanguageSettingsPage = 11,

		SettingsShowDatabaseConfigPage = 12,

		SettingsShowExportSettingsPage = 13,

		SettingsShowUserAdminSettingsPage = 14,

		SettingsShowPrinterSettingsPage = 15,

		SettingsShowAutomaticSettingsPage = 16,

		SettingsShowGeneralSettingsPage = 17,

		SettingsShowVisualizationPage = 18,

		PluginLoadVisualizationPlugin = 19,

		PluginLoadReadDataOfflinePlugin = 20,

		PluginLoadReadDataFromOnlineInterfacePlugin = 21,

		PluginLoadDataManagementPlugin = 22,

		PluginLoadExportPlugin = 23,

		PluginLoadImportPlugin = 24,

		PluginLoadAuditTrailPlugin = 25,

		PluginLoadUserAdministration = 26,

		PluginLoadAutomaticPlugin = 27,

		PluginLoadReportingPlugin = 28,

		MergeDevices = 29,
        
		MergeConfigurations = 30,

		ShowVisualizationTaskPaneEntry = 31,

		NewVisualization = 32,

		OpenVisualization = 33,

		CreateTemplate = 34,

		MoveTemplate = 35,
        
		RenameTemplate = 36,
        
		DeleteTemplate = 37,

		OpenTemplateManagement = 38,

		ShowImportTaskPaneEntry = 39,
        
		ImportExcelCsvData = 40,
        
		ImportBinaryData = 41,
        
		ImportSettings = 42,

		ShowExportTaskPaneEntry = 43,
        
		ExportExcelCsvData = 44,

		ExportBinaryData = 45,

		ExportSettings = 46,

		ShowUserManagementEntry = 47,

		ShowAuditTrailLog = 48,

		CreateDevices = 49,

		ShowReadoutTaskPaneEntry = 50,

		ShowAutomaticTaskPaneEntry = 51,

		AutomaticModifyActions = 52,

		AutomaticStartStopActions = 53,

		LicensingChangeLicense = 54,

		ReportingIsAdmin = 55,

		ReportingChangeServerSettings = 56,

		ReportingViewDashboards = 57,

		ReportingAssignDashboards = 58,

		ReportingHandleProjects = 59,

		DisableDatabaseFullWarning = 60,

		UserAdministrationChangePassword = 61,

		UserAdministrationEditUserId = 62,

		UserAdministrationEditUserName = 63,

		UserAdministrationAddUser = 64,

		UserAdministrationDeleteUser = 65,

		UserAdministrationSynchronizeUser = 66,

        EnableUserAdministrationByLicense = 67,
        AddAreaOrProcessCell = 68,
        AddOrEditCommunicationSettings = 69,
        AddSite = 70,
        AllowSelectedAutomaticReadoutTaskModification = 71,
        AllowSelectedAutomaticReadoutTaskStart = 72,
        Automatic = 73,
        AutomaticControl = 74,
        AutomaticSettings = 75,
        BasicUserEditRealName = 76,
        BasicUserEditUserId = 77,
        BasicUserEditUserPassword = 78,
        CanChangeAutomaticBinaryExportLogJob = 79,
        CanCreateNewVisualization = 80,
        CanCreateVisualizationTemplate = 81,
        CanEditTemplates = 82,
        CanManageTemplates = 83,
        CanOpenSavedVisualization = 84,
        CanStartStopAutomaticBinaryExportLogJob = 85,
        ConfigurationActive = 86,
        CreateNewDevice = 87,
        CreateNewVisualizationTemplate = 88,
        CreateOrDeleteDevice = 89,
        CsvFileImportAccess = 90,
        DataManagementView = 91,
        DataVisualization = 92,
        DeleteNode = 93,
        DeviceCreate = 94,
        EXPORTED_DEVICE_SETTINGS = 95,
        EditPlantTopology = 96,
        EditUserAdministration = 97,
        ExportAutomatic = 98,
        ExportAutomaticJobControl = 99,
        ExportData = 100,
        FdaBinaryFileImportAccess = 101,
        FdmBinaryFileImportAccess = 102,
        FdmDataOffline = 103,
        GemddTemplateProperties = 104,
        GenerateSchedules = 105,
        ImportData = 106,
        MaintenanceDatabase = 107,
        ManageDeviceInfo = 108,
        ManageUsers = 109,
        PermBpiDashboardNewReport = 110,
        PermBpiReporting = 111,
        ReceveOnlineValues = 112,
        SaveTemplate = 113,
        StartAutomatic = 114,
        UserAdministration = 115,
        ViewSoftwareLog = 116,
        WriteVisualizationTemplates = 117
    }



	/// <summary>
	/// Hierarchical plant node types.
	/// </summary>
	public enum PlantNodeType : byte
	{
		Enterprise = 0,

		Site = 1,

		Area = 2,

		ProcessCell = 3,

		Device = 4,

		Configuration = 5,

		NotInitialized = 6,

		Unit = 7,
		DataLog = 8,
		DeviceFolder = 9,
		DocumentFolder = 11,
		Dummy = 12,
		Factory = 13,
		FunctionUnit = 14,
		Log = 15,
		MarketingLocation = 16,
		None = 17,
		OnlineDevice = 18,
		Plant = 19,
		PlantNode = 20,
		PlantUnderConstruction = 21,
		Relationship = 22,
		TestSite = 23,
		Undefined = 24
	};



	/// <summary>
	/// The available output (printer) types.
	/// </summary>
	public enum PrintOutputTypes : short
	{
		/// <summary>
		/// No output (print) type.
		/// </summary>
		None = -1,

		/// <summary>
		/// A paper printer.
		/// </summary>
		Paper = 0,

		/// <summary>
		/// An pdf printer.
		/// </summary>
		PDF = 1,

		/// <summary>
		/// An xml printer.
		/// </summary>
		XPS = 2
	}



	/// <summary>
	/// States a record state may have.
	/// </summary>
	public enum RecordStateType
	{
		/// <summary>
		/// A placeholder for not initialized values.
		/// </summary>
		None = 0,

		Ok = 1,

		NoDataAvailable = 2,

		BadQuality = 3,
		
		Error = 4,

		DatabaseError = 5,

		Canceled = 6,

		GeneralCommunicationError = 7,

		ProtocolVersionNotSupported = 8,
		AtLeastOneInvalidRecordFileFound = 9,
		BadCheckSum = 10,
		BadRecordPeriod = 11,
		BadTimestampQuality = 12,
		Complete = 13,
		DataIntegrityIssue = 14,
		DatabaseProblem = DatabaseError,
		Empty = 16,
		FaultyReadout = 17,
		FdmUpdateNecessaryError = 18,
		MissingTimestamps = 19,
		NewRecord = 20,
		NoErrors = Ok,
		NoRecordFilesFound = 22,
		Normal = 23,
		ReadingDataFailed = 24,
		RecoverableError = 25,
		UnrecoverableError = DatabaseError,
		Updated = 27,
		Warnings = 28
	}



	[Flags]
	public enum ReportFlagTypes : byte
	{
		/// <summary>
		/// A report that was read out regulary from an device.
		/// </summary>
		OriginalData = 0x00,

		/// <summary>
		/// A report that was manually created.
		/// </summary>
		ImportedData = 0x01,

		/// <summary>
		/// A flag that indicates the report contains a 25th hour.
		/// </summary>
		AdditionalHour = 0x02
	}



	/// <summary>
    /// State type of an channel value.
	/// <remarks>
	/// Handle as unsigned byte.
	/// </remarks>
	/// </summary>
	[Flags]
	public enum StateType : byte
	{
		[Description("Ok")]
		Ok = 0,
		
		[Description("Broken wire")]
		BrokenWire = (byte)1,

		[Description("Upper Range")]
		UpperRange = (byte)2,
		
		[Description("Lower Range")]
		LowerRange = (byte)3,
		
		[Description("Invalid measurement value")]
		InvalidValue = (byte)4,
		
		/// <summary>
		/// Failure value. Not the computed value (with math when an input value is invalid).
		/// </summary>
		[Description("Failure value. Not the computed value (with math when an input value is invalid).")]
		FailureValue = (byte)6,

		/// <summary>
		/// No data message, no data received or missing due to some error..
		/// </summary>
		[Description("No Data")]
		NoData = (byte)8,

		[Description("Uncertain")]
		Uncertain = 9,
        
		[Description("Mask Valid")]
		MaskValid = 15,
        
		/// <summary>
		/// Some sort of sensor failure has occured.
		/// </summary>
		[Description("Sensor Failure")]
		SensorFailure = 16,

		[Description("Bad value")]
		Bad = (byte)StateType.BrokenWire,

		[Description("Uncertain value")]
		SamplerUncertain = (byte)StateType.UpperRange,

		[Description("Undefined value")]
		Undefined = (byte)StateType.LowerRange,
		
		[Description("Hold")]
		Hold = (byte)StateType.NoData,
		
		[Description("Simulated")]
		IsSimulated = 22,
	
		[Description("Offset defined")]
		OffsetDefined = 50,
		AlarmUnconfirmed = 51,
		Calibrate = 52,
		CollectionCancelled = 53,
		CollectionFinished = 54,
		CollectionStarted = 55,
		Good = 56,
		GoodEditedByOperator = 57,
		InputSignalError = 58,
		InvalidTransferCanceled = 59,
		IsAlarm = 60,
		IsAuto = 61,
		IsDigiInputOff = 62,
		IsDigiInputOn = 63,
		IsExternalDigital = 64,
		IsFaultyExternalAnalog = 65,
		IsFurnace = 66,
		IsNormal = Ok,
		IsOnline = 68,
		IsValidExternalAnalog = 69,
		IsWarning = 70,
		NoValue = 71,
		NotValid = 72,
		Overflow = 73,
		OverrangedLimit = 74,
		Preparation = 75,
		RefAdj = 76,
		UnderflowSetValue = 77,
		Unknown = Ok,
		UnknownStateValue = 79,
		Valid = 80,
		WrnDefectWhileAnalogMathCalculating = 81
	}



	/// <summary>
	/// The available sub device types.
	/// <remarks>
	/// Do not change the mapping from integer to description, because this is stored in the database.
	/// </remarks>
	/// </summary>
	public enum SubDeviceType : short
	{
		/// <summary>
		/// No sub device.
		/// </summary>
		None = 0,

		MemographCvm40 = 1,

		MemographMA = 2,

		DataManagerHeatCounter = 3,

		DataManagerSteamCounter = 4,

		DataManagerBatchControler = 5,

		DataManagerFlowtotalizer = 6,

		SamplerLiquistationCSF48 = 7,

		SamplerLiquiportCSP44 = 8,

		SamplerLiquilineCM442 = 9,

		SamplerLiquilineCM448 = 10,

		SamplerLiquistationCSF22 = 11,

		SamplerLiquistationCSF33 = 12,

		SamplerLiquistationCSF34 = 13,

		SamplerLiquistationOther = 14,

		SamplerLiquisystemCA80Analysator = 15,

		SamplerLiquistationCSF39 = 16,

		SamplerLiquilineOther = 17,

		Liquistation = 18,

		LiquilineCM44 = 19,
		DMA_CVM_LOW_CONSUMPTION = 20,
		DMA_CVM_STANDARD = 21,
		DM_BC_DLC = 22,
		DM_HC = 23,
		DM_SA_CVM = 24,
		ECOGRAPH_TS_TR_TM_TF = 25,
		EnviromentalBaseStation = 26,
		Fv1Circuit8I4O = 27,
		Fv335WssModem = 28,
		Fv3BlueFrameProType3 = 29,
		Fv3BlueFrameProType5 = 30,
		Fv3BlueFrameProType6 = 31,
		Fv3BlueFrameProType7 = 32,
		Fv3BlueFrameProType8 = 33,
		Fv3BlueFrameProType9 = 34,
		Fv3Csd = 35,
		Fv3Relaybox = 36,
		Fv3Unset = 37,
		Fv3WssModemMkII = 38,
		FvfaserRepeater = 39,
		LIQUILINE_BASE = 40,
		LIQUILINE_PLUS = 41,
		LIQUILINE_SINGLE = 42,
		LIQUILINE_TWIN = 43,
		LIQUIPORT = 44,
		LIQUIPORT_LIQUISTATION = 45,
		LIQUISTATION_EPC = 46,
		LIQUISTATION_FLOW = 47,
		LIQUISTATION_FLOW_PLUS = 48,
		LIQUISTATION_TWIN = 49,
		LIQUISYSTEM = 50,
		Liquiline150 = 51,
		Liquiline160 = 52,
		Liquiline170 = 53,
		Liquiline180 = 54,
		Liquiport20 = 55,
		Liquistation50 = 56,
		Liquistation51 = 57,
		Liquistation52 = 58,
		Liquistation53 = 59,
		Liquistation54 = 60,
		Liquistation55 = 61,
		Liquistation56 = 62,
		MEMOGRAPH_M = 63,
		Mcs100Fe2 = 64,
		NEO_BASIC = 65,
		Ra33 = 66
	}
	
	
	
	/// <summary>
	/// Types of SVT nodes.
	/// </summary>
	public enum TemplateNodeType :byte
	{
		/// <summary>
		/// Place holder for no value.
		/// </summary>
		None = 0,

		/// <summary>
		/// The tree view root node.
		/// </summary>
		RootNode = 1,

		/// <summary>
		/// A folder.
		/// </summary>
		FolderNode = 2,

		/// <summary>
		/// A template node.
		/// </summary>
		TemplateNode = 3,

		/// <summary>
		/// A live view template.
		/// </summary>
		LiveTemplate = 4,
		ALL = RootNode,
		AUTOGENARETED_FOLDER = 6,
		ChannelTemplate = 7,
		Control = 8,
		CustomVisualization = 9,
		DesignFile = 10,
		DevicePartTemplate = 11,
		FlowLineVisualization = 12,
		Node = 13,
		OTHER = 14,
		PostAnalysis = 15,
		PredefinedVisualizationTemplate = TemplateNode,
		SystemRoot = RootNode,
		TemplateObject = 18,
		UserVisualizationTemplate = TemplateNode,
		Visualization = TemplateNode,
		VisualizationTemplate = TemplateNode
	}
	
	
	
	public enum TimeFormatTypes
	{
		/// <summary>
		/// A placeholder for no values.
		/// </summary>
		None = 0,
		Invariant = FullTimeFormatWithHourSymbol,

		/// <summary>
		/// Show hours minutes and seconds with an hour:minuts:second notation.
		/// </summary>
		FullTimeFormatWithHourSymbol = 1,

		/// <summary>
		///  Show hours minutes and seconds.
		/// </summary>
		FullTimeFormat = 2,

		/// <summary>
		/// Show full hours without any minutes.
		/// </summary>
		HoursOnly = 3,

		/// <summary>
		/// Show full days without any hours or minutes.
		/// </summary>
		DaysOnly = 4,

		/// <summary>
		/// Show full seconds without any minutes or hours.
		/// </summary>
		Seconds = 5,
		DecimalDays = DaysOnly,
		DecimalHours = HoursOnly,
		DecimalSeconds = Seconds,
		HHmmss = 9,
		HourMinuteSecondTM = 10,
		HoursAndMinutesAndSeconds = FullTimeFormatWithHourSymbol,
		HoursAndMinutesAndSecondsColonSeparated = FullTimeFormat,
		HoursMinutes = 13,
		HoursMinutesLeadingZeros = 14,
		Long = 16,
		TIME_STAMP = 17,
		ThousandTimeHoursSemiColons = FullTimeFormat,
		ThousandTimeHoursStandard = FullTimeFormatWithHourSymbol,
		TimeDateHoursMinutesSeconds = 20
	}
	
	
	
	/// <summary>
	/// Identifies a boud dunavbukay columnd by convention.
	/// </summary>
	public enum UnboundColumnType
	{
		None = 0,

		Min = 1,

		MinTime = 2,

		Max = 3,

		MaxTime = 4,

		Average = 5,

		Counter = 6,

		TotalCounter = 7,

		ChannelTag = 8,

		ChannelDimension = 9,
		AverageEnergyCounter = 10,
		CounterDifference = 11,
		MeasurementUnit = 12,
		TotalEnergyCounter = 13
	}
	
	
	
	/// <summary>
	/// The supported user role types.
	/// </summary>
	public enum UserRoleType
	{
		/// <summary>
		/// Initialized value.
		/// </summary>
		None = 0,

		Administrator = 1,

		PlanningEngineer = 2,

		ServiceEngineer = 3,

		MaintenanceEngineer = 4,

		Operator = 5,

		Observer = 6,
		Anonymous = 7,
		AuditViewer = 8,
		Engineer = 9,
		EngineerPlus = 10,
		FieldTechnician = 11,
		GlobalProcessChainOwner = 12,
		GlobalServiceAdministrator = 13,
		LineMaintenance = 14,
		NoRole = 15,
		OperatorAccount = 16,
		PlantMaintenance = 17,
		SCRespWithCommercialInformation = 18,
		Service = 19,
		ServiceAdministrator = 20,
		ServiceTechnician = 21,
		StrokerLineOwner = 22,
		SystemOperator = 23,
		UserDenied = 24,
		Viewer = 25
	}
	
	
	
	public enum VisualizationDataIntegrityType
	{
		/// <summary>
		/// All data are completly unchanged and therefore integer.
		/// </summary>
		Ok = 0,

		/// <summary>
		/// One of more channels contain imported values.
		/// </summary>
		ImportedData = 1,

		/// <summary>
		/// One of more channels have an invalid checksum.
		/// </summary>
		InvalidChecksum = 2,
		BatchError = 3,
		BatchIntegrityCheckFailed = 4,
		CheckSumIgnored = 5,
		CheckSumValid = Ok,
		ChecksumError = InvalidChecksum,
		ContainsManipulatedData = 8,
		DataErrorIsChecksum = InvalidChecksum,
		HasInvalidBatches = 10,
		InconsistentData = 11,
		Invalid = InvalidChecksum,
		NOError = Ok,
		NoCheck = 14,
		NoErrors = Ok,
		None = 16,
		Normal = Ok,
		Safe = InvalidChecksum,
		Unknown = 19,
		Valid = Ok,
		ValidityFailed = InvalidChecksum,
		ValidityOk = Ok
	}



	public enum YAxisType
	{
		Default = 0,

		WithoutScale = 1,

		LeftSide = 2,

		RightSide = 3,
		Invisible = 4,
		Manual = 5,
		NoAxis = 6,
		None = 7,
		Yaxis2 = 8
	}



	/// <summary>
	/// The available types of zoom direction.
	/// </summary>
	public enum ZoomDirectionType
	{
		/// <summary>
		/// Zoom just the x axis.
		/// </summary>
		XAxis = 0,

		/// <summary>
		/// Zoom the x and also the y axis (differently scaled).
		/// </summary>
		XAxisAndYAxis = 1,
		None = 2
	}
}
