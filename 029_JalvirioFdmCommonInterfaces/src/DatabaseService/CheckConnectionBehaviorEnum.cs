using System;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	/// <summary>
	/// CheckConnectionBehavior.
	/// </summary>
	public enum CheckConnectionBehavior
	{
		/// <summary>
		/// Check connection and schema, default. 
		/// </summary>
		CheckConnectionAndSchema,

		/// <summary>
		/// Check connection only.
		/// </summary>
		CheckConnectionOnly,
		DefaultBehavior,
		OfflineDatabaseCheck
	}

	/// <summary>
	/// CheckConnectionSettingsErrorCode.
	/// </summary>
	public enum CheckConnectionSettingsErrorCode
	{
		/// <summary>
		/// No error.
		/// </summary>
		None,

		/// <summary>
		/// No connection.
		/// </summary>
		NoConnection,

		/// <summary>
		/// FDM Database need update.
		/// </summary>
		FdmDatabaseNeedsUpdate,

		/// <summary>
		/// FDM Database is from newer version.
		/// </summary>
		FdmDatabaseIsFromNewerVersion,
		DatabaseVersionMustBeUpgraded,
		DatabaseVersionTooHigh,
		DatabaseVersionTooLow,
		NotImplemented,
		UnsupportedDatabaseVersion,
		NoError = None,
		Ok = None,
		ValidConnection = None
	}

	/// <summary>
	/// DisplayOptions.
	/// </summary>
	[Flags]
	public enum DisplayOptions
	{
		/// <summary>
		/// Shows database section only.
		/// </summary>
		DatabaseSection = 0,

		/// <summary>
		/// Shows reporting section only.
		/// </summary>
		ReportingSection = 1,

		/// <summary>
		/// Shows database and reporting section.
		/// </summary>
		All = ReportingSection,
		ShowMultipleDatabaseOptions = 2,
		SinglePage = 4,
		enableReporting = ShowMultipleDatabaseOptions
	}

	/// <summary>
	/// ConnectionSettingsErrorCode.
	/// </summary>
	public enum ConnectionSettingsErrorCode
	{
		/// <summary>
		/// No error.
		/// </summary>
		None,

		/// <summary>
		/// No connection.
		/// </summary>
		NoConnection,

		/// <summary>
		/// FDM Database need update.
		/// </summary>
		FdmDatabaseNeedsUpdate,

		/// <summary>
		/// FDM Database is from newer version.
		/// </summary>
		FdmDatabaseIsFromNewerVersion,

		/// <summary>
		/// Warning was shown retry.
		/// </summary>
		WarningWasShownRetry,
		DatabaseVersionTooHigh,
		DatabaseVersionTooLow,
		InvalidSettings,
		MissingPatch,
		NoFdmDatabase,
		Unkown,
		UnsupportedDatabase,
		WrongVersion,
		NoError = None,
		Ok = None
	}

	/// <summary>
	/// CreateDeviceStatus.
	/// </summary>
	public enum CreateDeviceStatus
	{
		/// <summary>
		/// None.
		/// </summary>
		None,

		/// <summary>
		/// New device created.
		/// </summary>
		NewDeviceCreated,

		/// <summary>
		/// Existing device used.
		/// </summary>
		ExistingDeviceUsed,

	    /// <summary>
	    /// Error no rights to create new device.
	    /// </summary>
	    ErrorNoRightsToCreateNewDevice,
	    Failed,
	    NoParentCreated,
	    NotSupported,
	    NotSupportedFirmwareVersion,
	    // By what each caller means: the adapters' new device (SQL Server Created, Oracle NewDeviceInfoUsed, PostgreSQL Saved) and existing
	    // device (SQL Server Updated); the device access service keeps the read-out's information (with the new plant node) when no device was found.
	    Created = NewDeviceCreated,
	    DeviceAndConfigurationCreated = NewDeviceCreated,
	    NewDeviceInfoUsed = NewDeviceCreated,
	    NoDeviceFound = NewDeviceCreated,
	    SUCCESS = NewDeviceCreated,
	    Saved = NewDeviceCreated,
	    Success = NewDeviceCreated,
	    Updated = ExistingDeviceUsed
	}
}
