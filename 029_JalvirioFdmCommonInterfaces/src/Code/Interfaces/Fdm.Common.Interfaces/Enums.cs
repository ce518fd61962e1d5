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
		ProtocolUnsupportedWarningDisabled = 201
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
		DigitalReports = 4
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
		Bargraph = 3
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
		OperationTime = 1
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
		ChecksumInvalid = 0x02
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

		Oracle = 4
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

		UserComment = 0x64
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
		UserAdministrationEnabled = 0x08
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
		MemoryCardInDevice = 2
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
		Error = 2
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
		MemographMRsg45 = 12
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
		ThirtyMinutes = 12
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
		MathOff = 23
	}



	public enum FileExportMode
	{
		/// <summary>
		/// A placeholder for no settings.
		/// </summary>
		None = 0,

		CreateNew = 1,

		Append = 2,
		
		Override = 3
	}



	public enum FileFormatType : short
	{
		None = 0x00,

		Binary = 0x01,

		Excel2003 = 0x02,

		CSV = 0x04,

		CSVEnergyMonitoring = 0x08,

		Rsd = 0x10,

		Settings = 0x20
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
		Black = 2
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

		HighAlarm2 = 0x80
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
		MasterPasswordDetectedButMultipleAdminUsersExist = 7
	}



	/// <summary>
	/// Maximum file size of files to export to DataManager-Media.
	/// <remarks>Values are used in cfg file. Do not change!</remarks>
	/// </summary>
	public enum MaxFileSizeTypes : short
	{
		Unlimited = 0,

		Size650 = 1,

		Size4500 = 2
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

		SerialAutomatic = 12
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

		Range15Minutes = 23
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
		Month = 2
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

        EnableUserAdministrationByLicense = 67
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

		Unit = 7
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

		ProtocolVersionNotSupported = 8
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
		OffsetDefined = 50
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

		LiquilineCM44 = 19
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
		LiveTemplate = 4
	}
	
	
	
	public enum TimeFormatTypes
	{
		/// <summary>
		/// A placeholder for no values.
		/// </summary>
		None = 0,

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
		Seconds = 5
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

		ChannelDimension = 9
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

		Observer = 6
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
		InvalidChecksum = 2
	}



	public enum YAxisType
	{
		Default = 0,

		WithoutScale = 1,

		LeftSide = 2,

		RightSide = 3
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
		XAxisAndYAxis = 1
	}
}
