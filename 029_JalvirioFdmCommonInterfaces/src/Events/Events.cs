using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
namespace Jalvirio.Fdm.Common.Interfaces.Events
{ 
public enum DeviceDataDeletedErrorCode
    {
        Successful =0,
        Failed=1,
        NoDataAvailable=2,
        Aborted = 3,
        DeviceNotResponding = 4,
        NoError = 5
    }

	public enum DeviceDetectionState
	{
		/// <summary>
		/// A placeholder for not initialized values.
		/// </summary>
		None = 0,

		Ok = 1,

		Error = 2,

		Canceled = 3,

		LicenseViolation = 4,
		DeviceDetected = 5,
		DeviceFound = 6,
		DeviceFoundButNotLicensed = 7,
		Finished = Ok,
		NotAuthorized = LicenseViolation,
		NotSupported = 10
	}
	
	
	
	/// <summary>
	/// Types of dock window events.
	/// </summary>
	public enum DockWindowEventTypes
	{
		/// <summary>
		/// A placeholder for not initialized types.
		/// </summary>
		None = 0,

		/// <summary>
		/// A dock window is about to close.
		/// </summary>
		BeforeClose = 1,
		Close = 2,
		DockWindowClosing = 3,
		OnClose = 4,
		PaneClosing = 5,
		StatusChanging = 6,
		WindowClosing = 7
	}



	/// <summary>
	/// The types of memory card read errors.
	/// </summary>
	public enum MemoryCardReadErrorCode
	{
		/// <summary>
		/// No error.
		/// </summary>
		None = 0,

		/// <summary>
		/// The SD card is not available (not inserted fully and/or not ready).
		/// </summary>
		SdCardNotAvailableOrReady = 1,

		/// <summary>
		/// The SD card reader is not locked.
		/// </summary>
		SdCardNotLocked = 2,
		Other = 3,
		Timeout = 4
	}
	
	
	
	public enum PlantNodeDeletedStatus
	{
		/// <summary>
		/// A placeholder for no values.
		/// </summary>
		None = 0,

		/// <summary>
		/// Deletion was successfull.
		/// </summary>
		Successful = 1,

		/// <summary>
		/// Deletion failed. Error occured on server.
		/// </summary>
		ErrorOccured = 2
	}
	
	
	
	public enum PrintServiceStatus
	{
		None = 0,

		PrintError = 1,

		DatabaseError = 2,

		TooManyPages = 3,

		NoPage = 4,
		Error = PrintError,
		ExceedMaximumPages = TooManyPages,
		FailToBuildPdfDocumentTooMuchdata = TooManyPages,
		MaximumPageCount = TooManyPages,
		NoData = NoPage,
		NoDataAvailable = NoPage,
		NoValuesFound = NoPage,
		Success = 12,
		TooManyDataAvailable = TooManyPages,
		TooManyValuesFound = TooManyPages,
		UnexpectedError = 15
	}



	/// <summary>
	/// Types of error that might occur while reading out data.
	/// </summary>
	public enum ReadDeviceInfoStatus
	{
		/// <summary>
		/// Create a null of this field type.
		/// </summary>
		None = 0,

		Ok = 1,

		InvalidConnectionSettings = 2,

		NoDeviceFound = 3,

		Canceled = 4,

		Error = 5,
		// the statuses the device access service raises, as those that their readers (the ReadDataOnline wizard, the automatic service) check
		DeviceInformationError = Error,
		DeviceInformationRead = Ok,
		DeviceNotResponding = NoDeviceFound,
		NotSupported = Error
	}
	
	
	
	public enum ReadProgressErrorStatus
	{
		None = 0,

		Error = 1,
		Ok = 2
	}
}
