namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	/// <summary>
	/// The corresponding enum for the 
	/// <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.ActivityResultInfo.ResultInfoValue"/>
	/// property.
	/// </summary>
	public enum ResultInfo
	{
		/// <summary>
		/// The default value. This should actually not be used.
		/// </summary>
		None,
		/// <summary>
		/// The result of the activity cannot be used because the
		/// canceling was used to soon.<br/>
		/// This can happen if the device goes into <code>idle</code> mode when 
		/// reading it's configuration (because the configuration reader uses
		/// timeouts).
		/// </summary>
		NoFileCreated,
		ErrorInvalidVersionNumber,
		/// <summary>
		/// Used when the user canceled the activity on purpose.
		/// </summary>
		Canceled,
		NotAllowedByLicense,
		ManipulatedDataDetected,
		DeviceNotSupported,
		FileIncomplete,
		AccessDeniedForSpecifiedPath,
		AlreadyExist,
		AlreadyUpToDate,
		BackupCanceled,
		CRCError,
		CalculatedFileIntegrityInvalid,
		DataExportedSuccessFull,
		DataManuallyManipulated,
		DestinationFileCanNotBeOpened,
		DeviceManipulated,
		DeviceTypeCanNotBeProcessed,
		ExportActionCanceled,
		ExportActionFailed,
		ExportCanceledByUser,
		FailedDeviceManufacturerIdIsntOnWhitelist,
		FailedFileWrongVersion,
		FailedLicenseNotSupportsDevice,
		Failure,
		IncompatibleVersionFile,
		MissingLicenseForDeviceType,
		NoDataAreAvailableForTheCurrentExportInterval,
		NoOperatorActionRequired_LogBookEntryDone,
		NoOperatorActionRequired_LogBookEntryFailed,
		Res_E_NoDataAvailable,
		Res_W_ImportLicenseError,
		SourceFileCanNotBeOpened,
		Success,
		UserCancelled,
		WarningHintsDataMayBeMissing
	}
}
