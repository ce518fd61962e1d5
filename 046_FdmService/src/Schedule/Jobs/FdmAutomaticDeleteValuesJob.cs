#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

#endregion

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
	/// <summary>
	/// The automatic delete device values job.
	/// </summary>
	public sealed class FdmAutomaticDeleteValuesJob : FdmAutomaticJobBase
	{
		#region Appliance attributes

		/// <summary>
		/// The communication device settings.
		/// </summary>
		private OnlineCommunicationSetting commSettings;

		/// <summary>
		/// The delete values job settings.
		/// </summary>
		private FdmDbAutomaticDeleteValuesJob deleteJobSettings;

		#endregion

		#region Ctor N Dtor

		/// <summary>
		/// Creates a new instance of Delete Values Automatic job.
		/// </summary>
		/// <param name="settings">
		/// The settings.
		/// </param>
		/// <param name="dbAdapter">
		///  The database adapter.
		/// </param>
		/// <param name="fireTime">
		/// The fire time.
		/// </param>
		/// <param name="nextFireTime">
		/// The next fire time.
		/// </param>
		/// <param name="previousFireTime">
		/// The previous fire time.
		/// </param>
		/// <param name="startTime">
		/// The trigger start time.
		/// </param>
		public FdmAutomaticDeleteValuesJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
			: base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
		{
			deleteJobSettings = settings as FdmDbAutomaticDeleteValuesJob;
			if (deleteJobSettings == null)
			{
				throw Logger.Fatal(new Exception("FdmAutomaticDeleteValuesJob Invalid Arguments."));
			}

			if (deleteJobSettings.Device == null || deleteJobSettings.Device.CommSettings == null)
			{
				throw Logger.Fatal(new Exception("FdmAutomaticDeleteValuesJob. Device settings are not available. Maybe the database connection is closed!"));
			}

			commSettings = new OnlineCommunicationSetting(deleteJobSettings.Device.CommSettings);
			ErrorId = InterProcessErrorMessage.ErrorIds.FdmAutomaticDeleteValuesJob;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Processes the data.
		/// </summary>
		/// <returns>
		/// True if succeeded
		/// </returns>
		public override bool Execute()
		{
			var status = AutomaticExecutedInfoKey.Ok;
			var insertedHistoryId = 0;
			try
			{
				lock (this)
				{
					// Check job activ.
					if (!deleteJobSettings.Activ)
					{
						Logger.Info(string.Format("Delete Device Values Job Is Not Activ. Id: {0}, FireTime: {1}", Id, FireTime.ToString("yyyy-MM-dd hh:mm:ss", CultureInfo.InvariantCulture)));
						status = AutomaticExecutedInfoKey.JobIsInactiv;
						return true;
					}

					// Log executed Job
					base.Execute();

					var periods = new List<IPeriod>();
					var executedBatches = new List<IBatch>();

					///Delete per batch if triggerd.
					if (triggerHelper.IsBatchTriggered)
					{
						///Fill periods list with periods of all batch which are not executed yet.
						var trigger = deleteJobSettings.Trigger;
						var extInfo = trigger.ExternInfo;
						var batches = DbAdapter.GetAllBatchesFromDevice(extInfo.Device.DatabaseId);
						var executedBatchJobs = DbAdapter.GetExecutedBatchJobsById(deleteJobSettings.Id);

						foreach (var currentBatch in batches)
						{
							///No executed job exists for this batch
							if (!executedBatchJobs.Exists(b => b.BatchId == currentBatch.DatabaseId))
							{
								periods.Add(new Period(currentBatch.StartTime, currentBatch.StopTime));
								executedBatches.Add(currentBatch);
							}
						}
					}
					else
					{
						///Get start time
						DateTime startTime = triggerHelper.MinStartTime;

						///Get stop time
						DateTime stopTime;
						switch (deleteJobSettings.TimeSpanType)
						{
							case TimeSpanType.DateTimeRangeByDays:
								stopTime = triggerHelper.GetStopTime(FireTime, TimeSpanType.DateTimeRangeByDays);
								break;

							case TimeSpanType.DateTimeRangeByHours:
								stopTime = triggerHelper.GetStopTime(FireTime, TimeSpanType.DateTimeRangeByHours);
								break;

							default: //TimeSpan type "time"
								stopTime = triggerHelper.GetStartTime(FireTime, deleteJobSettings.TimeSlot, TimeSpanType.Custom); 
								break;
						}

						///Create period
						periods.Add(new Period(startTime, stopTime));
					}

					if (periods.Count <= 0)
					{
						Logger.Error(string.Format("Delete values job error. There are not values to delete. FireTime: {0}, Device: {1}. Maybe there was a configuration change on the device.", FireTime.ToString("yyyy-MM-dd hh:mm:ss", CultureInfo.InvariantCulture), DeviceTemplateName));
						status = AutomaticExecutedInfoKey.SettingChanged;
						return false;
					}

					// Check IsReleased.
					if (IsReleased)
					{
                        Logger.Info(string.Format("Delete Device Values Job Is Released. Id: {0}, FireTime: {1}, Device: {2}", Id, FireTime.ToString("yyyy-MM-dd hh:mm:ss", CultureInfo.InvariantCulture), DeviceTemplateName));
                        status = AutomaticExecutedInfoKey.Released;
                        return true;
					}

					///Deletes the device values of each period.
					bool canOk = true;
					for (var i = 0; i < periods.Count; i++)
					{
						if (executedBatches.Count > 0)
						{
							DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob() { BatchId = executedBatches[i].DatabaseId, JobId = deleteJobSettings.Id });
						}

						bool commandSuccessful = DbAdapter.DeleteDeviceValues(deleteJobSettings.Device, periods[i].StartTime, periods[i].StopTime);
						if (commandSuccessful)
						{
							LogSuccessful(periods[i].StartTime, periods[i].StopTime);
						}
						else
						{
							canOk = false;
							status = AutomaticExecutedInfoKey.DatabaseError;
							LogDatabaseError(periods[i].StartTime, periods[i].StopTime);
						}
					}

					return canOk;
				}
			}
			catch (Exception e)
			{
				LogDatabaseError();
				Logger.Error(e,
					string.Format("Error while executing Delete Device Values Job. Id: {0}, FireTime: {1}, Message:{2}, Device: {3}",
						Id,
						FireTime.ToString("yyyy-MM-dd hh:mm:ss"),
						e.Message,
						DeviceTemplateName));

				status = AutomaticExecutedInfoKey.ExceptionOccurred;
			}
			finally
			{
				UpdateExecutedJobHistory(insertedHistoryId, status);
			}

			return false;
		}

		/// <summary>
		/// Returns the device communication type from device settings.
		/// </summary>
		/// <returns>
		/// The device communication type.
		/// </returns>
		public DeviceCommunicationType GetDeviceType()
		{
			if (commSettings == null)
			{
				Logger.Error("Delete values unknown settings or device");
				return DeviceCommunicationType.Unkown;
			}

			return commSettings.DeviceCommunicationType;
		}

		/// <summary>
		/// Returns the identity string.
		/// </summary>
		/// <returns>
		/// The identity string.
		/// </returns>
		public override string GetLogEntryIdentity()
		{
			return string.Format("Type: Delete values, Device: {0}, Timespan: {1}", deleteJobSettings.DeviceTemplateName, deleteJobSettings.TimeSlot);
		}

		/// <summary>
		/// Returns the object as string.
		/// </summary>
		/// <returns>
		/// The string of object.
		/// </returns>
		public override string ToString()
		{
			return string.Format("{0}, DeleteJobSettings: {1}", base.ToString(), deleteJobSettings);
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Creates a log entry for successful job.
		/// </summary>
		private void LogSuccessful(DateTime startTime, DateTime stopTime)
		{
			string deviceTag = deleteJobSettings.Device.DeviceTag;
			string message = string.Format(CultureInfo.InvariantCulture,
										   Jalvirio.Fdm.Automatic.Resources.LogEntries.DeleteValuesJobSuccessful,
										   deviceTag,
										   startTime.ToFullString(),
										   stopTime.ToFullString());

			var logEntry = new LogEntry(message,
										LogEntryType.Successful,
										Id,
										FireTime,
										null);

			LogEntries.Add(logEntry);
		}

		/// <summary>
		/// Create a log entry for database error.
		/// </summary>
		private void LogDatabaseError(DateTime startTime, DateTime stopTime)
		{
			string deviceTag = deleteJobSettings.Device.DeviceTag;
			string message = string.Format(CultureInfo.InvariantCulture,
										   Jalvirio.Fdm.Automatic.Resources.LogEntries.DeleteValuesJobDatabaseError,
										   deviceTag,
										   startTime.ToFullString(),
										   stopTime.ToFullString());

			var logEntry = new LogEntry(message,
										LogEntryType.Error,
										Id,
										FireTime,
										Jalvirio.Fdm.Automatic.Resources.LogEntries.DeleteValuesJobDatabaseErrorRemedy);

			LogEntries.Add(logEntry);
		}

		/// <summary>
		/// Create a log entry for database error.
		/// </summary>
		private void LogDatabaseError()
		{
			string deviceTag = deleteJobSettings.Device.DeviceTag;
			string message = string.Format(CultureInfo.InvariantCulture,
										   Jalvirio.Fdm.Automatic.Resources.LogEntries.DeleteValuesJobDatabaseErrorShort,
										   deviceTag);

			var logEntry = new LogEntry(message,
										LogEntryType.Error,
										Id,
										FireTime,
										Jalvirio.Fdm.Automatic.Resources.LogEntries.DeleteValuesJobDatabaseErrorRemedy);

			LogEntries.Add(logEntry);
		}

		#endregion
	}
}
