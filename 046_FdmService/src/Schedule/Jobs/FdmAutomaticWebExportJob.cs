/*
 * Runs a scheduled job that uploads a device template's stored measurements and reports to a web
 * service, resuming each channel from an upload position saved by the previous run. IsExecutable
 * must succeed first, because it reloads the job settings and builds the web access client that
 * Execute, the upload methods and GetLogEntryIdentity then use. Execute checks activation, service
 * availability, template and devices. UploadTemplateData then walks each device's template entries
 * in configuration order and pages through the database 1000 rows at a time per channel. The
 * nested DeviceChannelDataManager parses the saved position string, hands out and advances
 * per-channel positions, and serializes them again; the job writes that string to the executed-job
 * record after every page. Failures set IsUploadErrorOccurred and add at most one error log entry,
 * and that flag decides the final result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Web.Services.Protocols;
using Quartz;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.WebAccessService;
using Jalvirio.Fdm.Common.WebAccessService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// Web upload variant of the export job base. Instance state (settings, client, error flag,
    /// read time range and log entries) is filled during an IsExecutable and Execute pair.
    /// </summary>
    public sealed class FdmAutomaticWebExportJob : FdmAutomaticExportJobBase
    {
        #region Variables

        /// <summary>
        /// Page size for every database read. A page that comes back with exactly this many rows
        /// means more rows may follow, so 1000 rows trigger another query and 999 end the paging
        /// loop.
        /// </summary>
        private const Int32 MaxDatabaseResults = 1000;
        
        /// <summary>
        /// Marker put into a template entry's Name so that channel positions created for it start
        /// at 0. It is tested with Contains, so it also matches inside the combined name built in
        /// AddLostDataWithConfigurationChange.
        /// </summary>
        private const String MarkAsDataAsMissed = "MarkAsDataAsMissed";

        /// <summary>
        /// Marker in a template entry's Name: the configuration's saved positions are removed once
        /// its data is fully uploaded, or at once when the entry has no channels.
        /// </summary>
        private const String MarkDataForDelete = "MarkDataForDelete";
        #endregion

        #region Constructor

        /// <summary>
        /// Passes the scheduling times through to the base and sets the job's ErrorId.
        /// </summary>
        public FdmAutomaticWebExportJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            ErrorId = Jalvirio.Fdm.Automatic.InterProcessCommunication.InterProcessErrorMessage.ErrorIds.RequestFailedMeasurementCanNotDownload;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// True only for a non-empty path that names an existing file; checked before an HTTPS
        /// client is built.
        /// </summary>
        private Boolean ExistsCertPath(String path)
        {
            return (!String.IsNullOrEmpty(path))
                && File.Exists(path);
        }

        /// <summary>
        /// Case-insensitive prefix test, so an upper-case scheme also selects the certificate
        /// branch in IsExecutable; a null or empty URL counts as plain HTTP.
        /// </summary>
        private bool IsHttpsRequest(String url)
        {
            return (!String.IsNullOrEmpty(url))
                && url.ToLower().StartsWith("https:");
        }

        #region Upload Data
        /// <summary>
        /// Set to true by any failed or throwing upload and never set back to false in this class;
        /// Execute reads it after UploadTemplateData to choose success or error logging and its
        /// return value.
        /// </summary>
        private Boolean IsUploadErrorOccurred { get; set; }
        
        /// <summary>
        /// Reads one page of a channel's measurements from startId, picking the analog or digital
        /// query by the channel's runtime interface. Each row passes through ConvertToMeasurement,
        /// which widens the job's time range. A null result or an unknown channel type yields an
        /// empty list with hasMore false, which ends the caller's paging loop.
        /// </summary>
        private List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement> GetMeasurements(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel, Int64 configurationId, Int64 startId, out Boolean hasMore)
        {
            hasMore = false;

            if (channel is Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel)
            {
                List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogMeasurement> analogList = DbAdapter.GetAnalogMeasurements(configurationId, channel, startId, MaxDatabaseResults);
                if (analogList == null)
                {
                    return new List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement>();
                }
                
                // A full page (1000 rows) means another page may exist, and the caller then
                // queries again from the advanced position.
                hasMore = analogList.Count >= MaxDatabaseResults;
                return analogList.ConvertAll<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement>(ConvertToMeasurement);
            }

            if (channel is Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDigitalChannel)
            {
                List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDigitalMeasurement> digitalList = DbAdapter.GetDigitalMeasurements(configurationId, channel, startId, MaxDatabaseResults);
                if (digitalList == null)
                {
                    return new List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement>();
                }
                
                hasMore = digitalList.Count >= MaxDatabaseResults;
                return digitalList.ConvertAll<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement>(ConvertToMeasurement);
            }

            Logger.Error("GetMeasurements unknown channel type.");
            return new List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement>(); ;
        }

        /// <summary>
        /// Turns the last uploaded timestamp into the next start position. One millisecond is added
        /// before conversion, so the next page starts just after that measurement. Measurement
        /// positions are therefore stored in the form DatabaseHelper.DateTimeToLong produces,
        /// unlike report positions, which come from the report query.
        /// </summary>
        private Int64 GetNextDatabaseId(DateTime time)
        {
            return DatabaseHelper.DateTimeToLong(time.AddMilliseconds(1));
        }

        /// <summary>
        /// Used as a ConvertAll converter, so every fetched analog row updates the job's start and
        /// stop time on its way into the upload list, whether or not the upload later succeeds.
        /// </summary>
        private Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement ConvertToMeasurement(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogMeasurement analog)
        {
            UpdateTimeRange(analog.Timestamp);
            return analog;
        }
        /// <summary>
        /// Digital counterpart of the converter above, with the same effect on the time range.
        /// </summary>
        private Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement ConvertToMeasurement(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDigitalMeasurement digital)
        {
            UpdateTimeRange(digital.Timestamp);
            return digital;
        }

        /// <summary>
        /// Reads one page of reports of the given analysis type for a channel. The database returns
        /// the position to resume from in nextStartId, which UploadReports stores only after a
        /// successful upload. Both the start and the stop time of each report widen the job's time
        /// range.
        /// </summary>
        private List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.IReportBase> GetReports(AnalysisType typ, ITemplateChannelData channelData, Int64 configurationId, Int64 startId, out Boolean hasMore, out long nextStartId)
        {
            hasMore = false;

            List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.IReportBase> reports = DbAdapter.GetReports(configurationId, typ, channelData.Channel, startId, MaxDatabaseResults, out nextStartId);
            if (reports == null)
            {
                return new List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.IReportBase>(); ;
            }
            
            reports.ForEach(r =>
            {
                UpdateTimeRange(r.StartTime);
                UpdateTimeRange(r.StopTime);
            });
            // Same full-page rule as for measurements: 1000 reports mean another query follows.
            hasMore = reports.Count >= MaxDatabaseResults;
            
            return reports;
        }
        
        #region Upload Utilities

        /// <summary>
        /// Drives the whole upload. It loads the previous run's position string into one
        /// DeviceChannelDataManager shared by all devices, then handles the devices one after
        /// another. The counters are passed by ref so Execute can log totals. The try surrounds the
        /// entire device loop, so an exception outside the per-channel catches stops every
        /// remaining device and marks the run as failed.
        /// </summary>
        private void UploadTemplateData(List<ITemplateData> templates, List<Jalvirio.Fdm.Common.BusinessEntities.Device> devices, ref long uploadedMeasurements, ref long uploadedReports, ref long uploadedEvents)
        {
			try
			{
				// Record of the last executed web export for this job id; its LastUsedDataHistory
				// holds the positions saved by that run.
				var lastWebExportJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.WebExport);
				
			    // With no earlier record the manager starts empty, so every channel position is
			    // created fresh from the device's first ids.
			    String deviceHistory = (lastWebExportJob != null) ? lastWebExportJob.LastUsedDataHistory : string.Empty;
                LogTextData("DataHistory: {0}", deviceHistory);
                var deviceChannelManager = new DeviceChannelDataManager(deviceHistory, this.Logger);

			    foreach (Jalvirio.Fdm.Common.BusinessEntities.Device device in devices)
			    {
					String deviceName = DbAdapter.GetDeviceName(device);
                    // Sets the device data history that CurrentDeviceData reads. GetChannelData
                    // uses it to set and bound positions, so it must be set before any upload for
                    // this device.
                    deviceChannelManager.DeviceData = DbAdapter.GetDeviceDataHistory(device);

					// FindAll returns a new list, so entries appended by
					// AddLostDataWithConfigurationChange do not reach the template's own list.
					List<ITemplateData> templateConfigDatas = templates.FindAll(t => t.DeviceDatabaseId == device.DatabaseId);

					if (templateConfigDatas.Count > 0)
					{
					    // Ascending configuration order is required, because
					    // AddLostDataWithConfigurationChange takes the last element as the newest
					    // configuration.
					    templateConfigDatas.Sort(SortConfigTemplateDataAsc);

					    AddLostDataWithConfigurationChange(templateConfigDatas, deviceChannelManager, device);
						foreach (ITemplateData templateData in templateConfigDatas)
						{
                            // Entries whose configuration is not on the device, including
                            // synthetic entries for configuration ids the device lacks, are
                            // skipped without upload.
                            Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IConfiguration templateConfiguration = device.Configurations.FirstOrDefault(c => c.DatabaseId == templateData.ConfigurationDatabaseId);
                            if (templateConfiguration == null)
                            {
                                continue;
                            }

							List<Jalvirio.Fdm.Common.Interfaces.WebAccessService.IWebAccessResponse> waitForResponse = new List<Jalvirio.Fdm.Common.Interfaces.WebAccessService.IWebAccessResponse>();
						    // Measurements, reports and events are tried for every entry. Each
						    // method returns at once unless the entry's analysis type fits, so per
						    // entry only measurements or only reports are sent.
						    waitForResponse.AddRange(UploadMeasurments(templateData, device, deviceName, templateConfiguration, deviceChannelManager, lastWebExportJob, ref uploadedMeasurements));
						    waitForResponse.AddRange(UploadReports(templateData, device, deviceName, templateConfiguration, deviceChannelManager, lastWebExportJob, ref uploadedReports));
						    waitForResponse.AddRange(UploadEvents(templateData, device, deviceName, lastWebExportJob, ref uploadedEvents));
						}
					}
			    }
			}
			catch (Exception ex)
			{
				// Reached for errors outside the per-channel handlers, such as the database reads
				// for the device name or its data history.
				IsUploadErrorOccurred = true;
				LogUploadError();
				Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web template data upload exception error. Partial template data upload fails. Message: {0}, Url: {1}, FireTime: {2}", ex.Message, this.infoServeWebAccess.Url, FireTime.ToFullString()));
			}
        }

		/// <summary>
		/// Comparison for List.Sort that orders entries by configuration id ascending; equal ids
		/// compare as 0.
		/// </summary>
		private int SortConfigTemplateDataAsc(ITemplateData t1, ITemplateData t2)
        {
            if (t1.ConfigurationDatabaseId > t2.ConfigurationDatabaseId)
            {
                return 1;
            }

            if (t1.ConfigurationDatabaseId == t2.ConfigurationDatabaseId)
            {
                return 0;
            }

			return -1;
        }

		/// <summary>
		/// Adjusts one device's sorted entries to the configurations recorded in the saved
		/// positions, and needs a non-empty ascending list (the caller checks Count &gt; 0).
		/// Configurations newer than the newest recorded one get synthetic entries. Recorded
		/// configurations no longer in the template get delete-marked entries, so their remaining
		/// data is uploaded and their positions dropped. The list is re-sorted before return.
		/// </summary>
		private void AddLostDataWithConfigurationChange(List<ITemplateData> templateConfigDatasAsc, DeviceChannelDataManager deviceChannelManager, Jalvirio.Fdm.Common.BusinessEntities.Device device)
        {
            // Check if new configs has been added
			List < Int64 > usedConfigsDesc = deviceChannelManager.GetUsedConfigsDesc(device);
			// With no recorded configuration (first run or new device) nothing is added and only
			// the final sort runs.
			if (usedConfigsDesc != null && usedConfigsDesc.Count > 0 )
            {
				// The last element has the highest configuration id because of the ascending sort.
				ITemplateData lastTemplateConfigData = templateConfigDatasAsc[templateConfigDatasAsc.Count - 1];
                if (lastTemplateConfigData.ConfigurationDatabaseId > usedConfigsDesc[0])
                {
					// Worked example: recorded configurations [5, 3] and newest template
					// configuration 8 give 3 missing, and the loop below creates entries for ids
					// 5, 6 and 7.
					Int64 missingConfigs = lastTemplateConfigData.ConfigurationDatabaseId - usedConfigsDesc[0];
					LogTextData("Used device config: {0}, Last device config: {1}, Missing configs: {2}", usedConfigsDesc[0], lastTemplateConfigData.ConfigurationDatabaseId, missingConfigs);
					for (int i = 0; i < missingConfigs; i++)
                    {
						Int64 configId = usedConfigsDesc[0] + i;
                        // Copies the newest entry's analysis type, channels and batch settings.
                        // The name carries both markers, so new positions for the entry start at 0
                        // and its positions are removed when its upload is complete.
                        TemplateData missingTempCongigData = new TemplateData(lastTemplateConfigData.DeviceDatabaseId, configId, lastTemplateConfigData.AnalysisType, lastTemplateConfigData.ChannelData, lastTemplateConfigData.BatchSettingsDatabaseId);
						missingTempCongigData.Name = MarkAsDataAsMissed + ";" +MarkDataForDelete;
						// Skips ids that already have an entry for this device, so in the example
						// an existing entry for configuration 5 prevents a duplicate.
						if (!templateConfigDatasAsc.Exists(t => t.DeviceDatabaseId == missingTempCongigData.DeviceDatabaseId && t.ConfigurationDatabaseId == missingTempCongigData.ConfigurationDatabaseId))
						{
							templateConfigDatasAsc.Add(missingTempCongigData);
							LogTextData("Adding missed template: {0}", missingTempCongigData.DeviceDatabaseId);
						}
                    }
                    // Marks the newest entry as missed so its new channel positions start at 0.
                    // This sets Name on the entry object held by the template list that Execute
                    // obtained.
                    lastTemplateConfigData.Name = FdmAutomaticWebExportJob.MarkAsDataAsMissed;
                }

                // Channel definitions for the delete-marked entries come from the newest entry's
                // channels, because recorded positions hold only channel numbers.
                List<ITemplateChannelData> templateChannelDataList = new List<ITemplateChannelData>(lastTemplateConfigData.ChannelData);
                foreach (long usedConfigId in usedConfigsDesc)
                {
                    // If config not in templatconfigdata list then is missed and must be deleted.
					if (!templateConfigDatasAsc.Exists(t => t.DeviceDatabaseId == device.DatabaseId && t.ConfigurationDatabaseId == usedConfigId))
                    {
                        // The manager's live list of stored positions for that configuration. A
                        // recorded position whose channel number has no match in the newest entry
                        // is left out.
                        List<DeviceChannelData> deviceChannelDataList = deviceChannelManager.GetUsedChannelData(device.DatabaseId, usedConfigId);
                        if (deviceChannelDataList != null)
                        {
                            List<ITemplateChannelData> channelList = new List<ITemplateChannelData>();
                            foreach (DeviceChannelData channelData in deviceChannelDataList)
                            {
                                // Matches on channel number only; envelope type and analog flag
                                // are not compared here.
                                ITemplateChannelData chHelper = templateChannelDataList.Find(c => c.Channel.ChannelNumber == channelData.ChannelId);
                                if (chHelper == null)
                                {
                                    continue;
                                }

                                channelList.Add(chHelper);
                            }
							// If no recorded channel matched, channelList is empty; the upload
							// methods then remove the whole configuration from the saved positions
							// instead of uploading.
							TemplateData missingData = new TemplateData(device.DatabaseId, usedConfigId, lastTemplateConfigData.AnalysisType, channelList);
							missingData.Name = MarkDataForDelete;
                            if (!templateConfigDatasAsc.Exists(t => t.DeviceDatabaseId == missingData.DeviceDatabaseId && t.ConfigurationDatabaseId == missingData.ConfigurationDatabaseId))
                            {
                                templateConfigDatasAsc.Add(missingData);
                            }
                        }
                    }
                }
            }

            // Re-sorts because new entries were appended at the end; upload then proceeds from the
            // oldest configuration to the newest.
            templateConfigDatasAsc.Sort(SortConfigTemplateDataAsc);
        }

		/// <summary>
		/// Uploads every channel of one measurement entry, page by page, from its saved position,
		/// and returns the web responses gathered; the caller gets the count of uploaded rows
		/// through uploadedAmount. After each page the position is advanced and the whole position
		/// string is written to the executed-job record, so an interrupted run resumes after the
		/// last saved page.
		/// </summary>
		private List<IWebAccessResponse> UploadMeasurments(ITemplateData templateData, Jalvirio.Fdm.Common.BusinessEntities.Device device, String deviceName, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IConfiguration templateConfiguration, DeviceChannelDataManager deviceChannelManager, IAutomaticExecutedJobs executedJob, ref long uploadedAmount)
        {
			List<IWebAccessResponse> responses = new List<IWebAccessResponse>();
            // Report and other analysis types are left to UploadReports.
            if (templateData == null || templateData.AnalysisType != AnalysisType.Measurement)
            {
                return responses;
            }

            // Do not set inner values, use only local properties.
            Boolean isMissed = (!String.IsNullOrEmpty(templateData.Name)) && (templateData.Name.Contains(FdmAutomaticWebExportJob.MarkAsDataAsMissed));
			// Both flags come from Contains on the name, so the combined synthetic name sets both.
			Boolean isMarkedForDeleting = (!String.IsNullOrEmpty(templateData.Name)) && (templateData.Name.Contains(FdmAutomaticWebExportJob.MarkDataForDelete));
			
			// If no channels, no measurement must be filter
			if (templateData.ChannelData.Count <= 0 && deviceChannelManager.UpdateChannelData(false, device.DatabaseId, templateConfiguration.DatabaseId, isMarkedForDeleting))
			{
                // Reached only for delete-marked entries without channels. UpdateChannelData has
                // already removed the configuration's positions, and the shortened string is
                // saved.
                LogTextData("Measurement UpdateExecutedJobHistory. ChannelData Count: {0}, IsMarkedForDelete: {1}", templateData.ChannelData.Count, isMarkedForDeleting);
                UpdateExecutedJobHistory(executedJob, deviceChannelManager.UploadHistoryAsString, ExecutedJobTypes.WebExport);
			}

            foreach (ITemplateChannelData data in templateData.ChannelData)
            {
				// Envelope min or max channels are skipped when the template did not select that
				// side; see SkipChannel.
				if (SkipChannel(data))
				{
					continue;
				}
                
                // Finds or creates the channel's position. A new one starts at 0 for missed
                // entries and otherwise at the device's first measurement id; in both cases
                // UpdateDefectIds repairs or clamps it.
                DeviceChannelData channelData = deviceChannelManager.GetChannelData(device.DatabaseId, templateData.ConfigurationDatabaseId, data.Channel, isMissed);
                // Null only for a channel entry without a channel, since a position is otherwise
                // always created.
                if (channelData == null)
                {
                    Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web device measurement upload error. No device, configuration and channel report upload position available. Please add or edit the device read out process. Device: {0}, Channel: {1}, Url: {2}, FireTime: {3}", deviceName, (data.Channel != null ? String.Format(CultureInfo.InvariantCulture, "{0}, {1}", data.Channel.ChannelNumber, data.Channel.Tag) : String.Empty), this.infoServeWebAccess.Url, FireTime.ToFullString()));
                    continue;
                }

                // One request object is reused for every page of this channel, and its Values are
                // cleared at the start of each page.
                WebAccessFdmDataRequest request = new WebAccessFdmDataRequest(device, deviceName, templateConfiguration);
                // Starts true so the first page is always requested.
                bool hasMore = true;
                try
                {
                    while (hasMore)
                    {
                        request.Values.Clear();
                        // Reads from the saved position; the hasMore value from this call decides
                        // whether the loop runs again.
                        List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurement> measurements = GetMeasurements(data.Channel, templateData.ConfigurationDatabaseId, channelData.LastUploadedId, out hasMore);
                        if (measurements != null && measurements.Count > 0)
                        {
                            request.Values.Add(data.Channel, measurements);
                            // Measurement uploads use the instant filter flags; reports use the
                            // same selection with isInstant false.
                            this.infoServeWebAccess.DataFilter = GetDataFilter(data, isInstant: true);
                            // Each call carries one page of a single channel.
                            List <IWebAccessResponse> webaccessResponses = this.infoServeWebAccess.BeginUploadDeviceData(request);
                            if (webaccessResponses != null)
                            {
								responses.AddRange(webaccessResponses);
								// On any failed response the loop stops without moving the
								// position, so the same page is sent again in the next run while
								// the remaining channels are still tried.
								if (webaccessResponses.Exists(r => !r.IsSucceeded))
								{
									hasMore = false;
									IsUploadErrorOccurred = true;
									var errResponse = webaccessResponses.Find(r => !r.IsSucceeded) ?? new InfoServeResponse((int)device.DatabaseId, false, this.infoServeWebAccess.Url);
									Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web measurement upload error. Partial measurement upload fails. Message: {0}, Url: {1}, FireTime: {2}", errResponse.Message, errResponse.Url, FireTime.ToFullString()));
								}
								else
								{
									// Example: a full page of 1000 rows adds 1000 to the count and
									// keeps hasMore true, and the position becomes one millisecond
									// past the last row's timestamp.
									uploadedAmount += measurements.Count;
									DateTime time = measurements[measurements.Count - 1].Timestamp;
									Int64 nextId = GetNextDatabaseId(time);
									// Stores the new position. After the last page of a
									// delete-marked entry, the channel's position is removed
									// instead of kept.
									deviceChannelManager.UpdateChannelData(channelData, nextId, hasMore, device.DatabaseId, templateData.ConfigurationDatabaseId, isMarkedForDeleting);

									LogTextData("Measurement Count > 0. UpdateExecutedJobHistory. History: {0}", deviceChannelManager.UploadHistoryAsString);
									// Saving after every page keeps the record in step with what
									// the server has accepted.
									UpdateExecutedJobHistory(executedJob, deviceChannelManager.UploadHistoryAsString, ExecutedJobTypes.WebExport);
								}
							}
                            // Flushes the client's request and response log after each page,
                            // whether or not it succeeded.
                            LogWebRequestResponseData(this.infoServeWebAccess);
                        }
                        else
                        {
                            // Empty page: the position stays as it is, paging ends, and a
                            // delete-marked channel's position is removed because nothing remains.
                            deviceChannelManager.UpdateChannelData(channelData, channelData.LastUploadedId, false, device.DatabaseId, templateData.ConfigurationDatabaseId, isMarkedForDeleting);

                            LogTextData("Measurement Count < 0. UpdateExecutedJobHistory. History: {0}", deviceChannelManager.UploadHistoryAsString);
                            UpdateExecutedJobHistory(executedJob, deviceChannelManager.UploadHistoryAsString, ExecutedJobTypes.WebExport);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The catch is per channel, so a failing channel leaves the following channels
                    // to be tried; its position stays at the last saved page.
                    IsUploadErrorOccurred = true;
                    LogUploadError();
                    Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web measurement upload exception error. Partial measurement upload fails. Message: {0}, Url: {1}, FireTime: {2}", ex.Message, this.infoServeWebAccess.Url, FireTime.ToFullString()));
                }
            }
			
			return responses;
        }

		/// <summary>
		/// Decides from the analog value type whether an envelope channel falls outside the
		/// template's selection. Non-analog channels and plain analog channels are never skipped.
		/// Example: an EnvelopeCurveMax channel with IsMax false is skipped, while the same channel
		/// with IsMax true is uploaded.
		/// </summary>
		private Boolean SkipChannel(ITemplateChannelData templateChannelData)
		{
			IAnalogChannel analogChannel = templateChannelData.Channel as IAnalogChannel;
			if (analogChannel == null)
			{
				return false;
			}

			AnalogChannelValueType analogValueType = analogChannel.AnalogValueType;

			bool isEnvelopeMin = (analogValueType == AnalogChannelValueType.EnvelopeCurveMin) || (analogValueType == AnalogChannelValueType.InstantEnvelopeMin);
			if (isEnvelopeMin && !templateChannelData.IsMin)
			{
				return true;
			}

			bool isEnvelopeMax = (analogValueType == AnalogChannelValueType.EnvelopeCurveMax) || (analogValueType == AnalogChannelValueType.InstantEnvelopeMax);
			if (isEnvelopeMax && !templateChannelData.IsMax)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Report counterpart of UploadMeasurments for all non-measurement analysis types. It
		/// differs in three points: there is no envelope skipping, positions are looked up with
		/// isMeasurement false so they stay apart from the channel's measurement position, and the
		/// next position is the nextStartId from the query rather than one derived from a
		/// timestamp.
		/// </summary>
		private List<IWebAccessResponse> UploadReports(ITemplateData templateData, IDevice device, String deviceName, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IConfiguration templateConfiguration, DeviceChannelDataManager deviceChannelManager, IAutomaticExecutedJobs lastWebExport, ref long uploadedAmount)
        {
			List<IWebAccessResponse> responses = new List<IWebAccessResponse>();
			if (templateData == null || templateData.AnalysisType == AnalysisType.Measurement)
            {
                return responses;
            }

            // Do not set inner values, use only local properties.
            Boolean isMissed = (!String.IsNullOrEmpty(templateData.Name)) && (templateData.Name.Contains(FdmAutomaticWebExportJob.MarkAsDataAsMissed));
			Boolean isMarkedForDeleting = (!String.IsNullOrEmpty(templateData.Name)) && (templateData.Name.Contains(FdmAutomaticWebExportJob.MarkDataForDelete));
            
			// If no channels, no reports must be filter
			if (templateData.ChannelData.Count <= 0 && deviceChannelManager.UpdateChannelData(false, device.DatabaseId, templateConfiguration.DatabaseId, isMarkedForDeleting))
			{
                LogTextData("Reports UpdateExecutedJobHistory. ChannelData Count: {0}, IsMarkedForDelete: {1}", templateData.ChannelData.Count, isMarkedForDeleting);
                UpdateExecutedJobHistory(lastWebExport, deviceChannelManager.UploadHistoryAsString, ExecutedJobTypes.WebExport);
			}
			
            foreach (ITemplateChannelData data in templateData.ChannelData)
            {
                // Report positions are separate entries from the measurement position of the same
                // channel.
                DeviceChannelData channelData = deviceChannelManager.GetChannelData(device.DatabaseId, templateData.ConfigurationDatabaseId, data.Channel, isMissed, isMeasurement: false);
                if (channelData == null)
                {
                    Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web device report upload error. No device, configuration and channel report upload position available. Please add or edit the device read out process. Device: {0}, Channel: {1}, Url: {2}, FireTime: {3}", deviceName, (data.Channel != null ? String.Format(CultureInfo.InvariantCulture, "{0}, {1}", data.Channel.ChannelNumber, data.Channel.Tag) : String.Empty), this.infoServeWebAccess.Url, FireTime.ToFullString()));
                    continue;
                }

                WebAccessFdmDataRequest request = new WebAccessFdmDataRequest(device, deviceName, templateConfiguration);
                bool hasMore = true;
                try
                {
                    while (hasMore)
                    {
                        request.Reports.Clear();
                        long nextId;
                        // nextId is declared per page and stored only after that page's upload
                        // succeeds.
                        List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports.IReportBase> reports = GetReports(templateData.AnalysisType, data, templateData.ConfigurationDatabaseId, channelData.LastUploadedId, out hasMore, out nextId);
                        if (reports != null && reports.Count > 0)
                        {
                            request.Reports.AddRange(reports);
                            // Same selections as for measurements, sent as non-instant.
                            this.infoServeWebAccess.DataFilter = GetDataFilter(data, isInstant: false);
                            List<IWebAccessResponse> webaccessResponses = this.infoServeWebAccess.BeginUploadDeviceData(request);
                            if (webaccessResponses != null)
                            {
								responses.AddRange(webaccessResponses);
								if (webaccessResponses.Exists(r => !r.IsSucceeded))
								{
									hasMore = false;
									IsUploadErrorOccurred = true;
									var errResponse = webaccessResponses.Find(r => !r.IsSucceeded) ?? new InfoServeResponse((int) device.DatabaseId, false, this.infoServeWebAccess.Url);
									Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web report upload error. Partial report upload fails. Message: {0}, Url: {1}, FireTime: {2}", errResponse.Message, errResponse.Url, FireTime.ToFullString()));
								}
								else
								{
									uploadedAmount += reports.Count;
									// The stored position comes directly from the query's
									// nextStartId.
									deviceChannelManager.UpdateChannelData(channelData, nextId, hasMore, device.DatabaseId, templateData.ConfigurationDatabaseId, isMarkedForDeleting);

									LogTextData("Report Count < 0. UpdateExecutedJobHistory. History: {0}", deviceChannelManager.UploadHistoryAsString);
									UpdateExecutedJobHistory(lastWebExport, deviceChannelManager.UploadHistoryAsString, ExecutedJobTypes.WebExport);
								}
                            }
                            LogWebRequestResponseData(this.infoServeWebAccess);
                        }
                        else
                        {
                            // No reports from the saved position: paging stops and a delete-marked
                            // channel's position is dropped.
                            deviceChannelManager.UpdateChannelData(channelData, channelData.LastUploadedId, false, device.DatabaseId, templateData.ConfigurationDatabaseId, isMarkedForDeleting);

                            LogTextData("Report Count < 0. UpdateExecutedJobHistory. History: {0}", deviceChannelManager.UploadHistoryAsString);
                            UpdateExecutedJobHistory(lastWebExport, deviceChannelManager.UploadHistoryAsString, ExecutedJobTypes.WebExport);
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsUploadErrorOccurred = true;
                    LogUploadError();
                    Logger.Error(String.Format(CultureInfo.InvariantCulture, "Web report upload exception error. Partial report upload fails. Message: {0}, Url: {1}, FireTime: {2}", ex.Message, this.infoServeWebAccess.Url, FireTime.ToFullString()));
                }
            }
			
			return responses;
        }

		/// <summary>
		/// Returns an empty response list in every case; no events are read or sent, and the event
		/// counter keeps its value.
		/// </summary>
		private List<IWebAccessResponse> UploadEvents(ITemplateData templateData, IDevice device, String deviceName, IAutomaticExecutedJobs lastWebExport, ref long uploadedAmount)
        {
			uploadedAmount = uploadedAmount;

			if (templateData == null || device == null || deviceName == null || lastWebExport == null)
            {
				return new List<IWebAccessResponse>();
            }

			return new List<IWebAccessResponse>();
        }

        /// <summary>
        /// Builds the server-side filter from the channel entry's min, max, average, counter and
        /// total-counter selections; a null entry gets a filter from the default constructor.
        /// </summary>
        private WebAccessDataFilter GetDataFilter(ITemplateChannelData data, bool isInstant)
        {
            if (data == null)
            {
                return new WebAccessDataFilter();
            }

            return new WebAccessDataFilter(data.IsMin, data.IsMax, data.IsAverage, data.IsCounter, data.IsTotalCounter, isInstant);
        }
		#endregion

        /// <summary>
        /// Asked once per Execute, after base.Execute and before any template or device is read.
        /// </summary>
        private Boolean IsWebServiceAvailable()
        {
            return this.infoServeWebAccess.IsServiceAvailable();
        }

        /// <summary>
        /// Does nothing unless the client logs. Otherwise it writes the buffer at info level and
        /// empties it by setting Length to 0, so the next flush holds only later exchanges.
        /// </summary>
        private void LogWebRequestResponseData(InfoServeWebAccessService webAccess)
        {
            if (!webAccess.IsLogging || webAccess.LogBuffer == null)
            {
                return;
            }

            Logger.Info(webAccess.LogBuffer.ToString());
            webAccess.LogBuffer.Length = 0;
        }

        /// <summary>
        /// Diagnostic logging gated by the service controller's flag. A trailing space is appended,
        /// and the text is used as a format string with the given arguments.
        /// </summary>
        private void LogTextData(String text, params Object[] infos)
        {
            if (!FdmAutomaticServiceController.IsLogging || String.IsNullOrEmpty(text))
            {
                return;
            }

            text += " ";
            if(infos != null)
            {
                Logger.Info(string.Format(text, infos));
                return;
            }

            Logger.Info(text);
        }
       
        /// <summary>
        /// Earliest and latest timestamp among all measurements and reports read during the job,
        /// shown in the success or error log entry; empty strings are logged when nothing was read.
        /// </summary>
        private DateTime? _startTime;
        private DateTime? _stopTime;

        /// <summary>
        /// Widens the range: the first timestamp sets both ends, and later ones lower the start or
        /// raise the stop. Example: 10:05, then 10:01, then 10:09 give start 10:01 and stop 10:09.
        /// </summary>
        private void UpdateTimeRange(DateTime timestamp)
        {
            if (!_startTime.HasValue)
            {
                _startTime = timestamp;
            }

            if (!_stopTime.HasValue)
            {
                _stopTime = timestamp;
            }

            if (timestamp < _startTime.Value)
            {
                _startTime = timestamp;
            }

            if (_stopTime.Value < timestamp)
            {
                _stopTime = timestamp;
            }
        }

        /// <summary>
        /// Adds the success entry with URL, user name (a dash when none is set), template name and
        /// the read time range.
        /// </summary>
        private void LogSuccessful()
        {
            String url = (this.infoServeWebAccess != null) ? this.infoServeWebAccess.Url : String.Empty;
            String user = "-";
            if (this.webExportSettings != null
                && !String.IsNullOrEmpty(this.webExportSettings.UserName))
            {
                user = this.webExportSettings.UserName;
            }
            String startTime = (_startTime.HasValue) ? _startTime.Value.ToFullString() : String.Empty;
            String stopTime = (_stopTime.HasValue) ? _stopTime.Value.ToFullString() : String.Empty;

            String msg = String.Format(CultureInfo.InvariantCulture, Resources.LogEntries.WebExportJobSuccessful, url, user, DeviceTemplateName, startTime, stopTime);
            LogEntry entry = new LogEntry(msg, LogEntryType.Successful, Id, FireTime);
            LogEntries.Add(entry);
        }

        /// <summary>
        /// Adds an error entry only while the list is empty, so only the first failure of a run is
        /// recorded even though Execute calls this again at the end. IsExecutable clears the list
        /// for each run.
        /// </summary>
        private void LogUploadError()
        {
            if (LogEntries.Count > 0)
            {
                return;
            }

            String url = (this.infoServeWebAccess != null) ? this.infoServeWebAccess.Url : String.Empty;
            String startTime = (_startTime.HasValue) ? _startTime.Value.ToFullString() : String.Empty;
            String stopTime = (_stopTime.HasValue) ? _stopTime.Value.ToFullString() : String.Empty;

            String msg = String.Format(CultureInfo.InvariantCulture, Resources.LogEntries.WebExportUploadError, url, DeviceTemplateName, startTime, stopTime);
            LogEntry entry = new LogEntry(msg, LogEntryType.Error, Id, FireTime, Resources.LogEntries.WebExportUploadErrorRemedy);
            LogEntries.Add(entry);
        }

        #endregion
        #endregion

        #region Overrides
        
        /// <summary>
        /// Set by IsExecutable from the reloaded settings. Execute and GetLogEntryIdentity read it
        /// without a null check, so IsExecutable must have returned true first.
        /// </summary>
        private Jalvirio.Fdm.Automatic.WindowsService.Database.FdmDbAutomaticWebExportJob webExportSettings;
        /// <summary>
        /// Web client built in IsExecutable for HTTP or HTTPS, and used by every upload and logging
        /// method.
        /// </summary>
        private InfoServeWebAccessService infoServeWebAccess;

        /// <summary>
        /// Prepares the job under a lock on the instance. It clears the log entries, reloads the
        /// settings by id, checks template and trigger, decrypts the password and builds the
        /// client. Each failure writes a specific executed-job key and returns false, and any
        /// exception writes InitializationError.
        /// </summary>
        public override bool IsExecutable
        {
            get
            {
                lock (this)
                {
                    try
                    {
                        // Clearing here also resets the one-entry limit of LogUploadError for the
                        // new run.
                        LogEntries.Clear();

                        // Reloads so that changes made to the job since scheduling apply to this
                        // run.
                        DbSettings = DbAdapter.GetAutomaticJobById<FdmDbAutomaticWebExportJob>(DbSettings.Id);
                        this.webExportSettings = DbSettings as FdmDbAutomaticWebExportJob;
						// Missing settings, template or trigger are all recorded under the
						// TemplateNotFound key.
						if (this.webExportSettings == null || this.webExportSettings.Template == null || this.webExportSettings.Trigger == null)
						{
							Logger.Error("FdmAutomaticWebExportJob.IsExecutable Settings Invalid.");
							UpdateExecutedJobHistory(AutomaticExecutedInfoKey.TemplateNotFound);
							return false;
						}

                        // The decrypted password is handed only to the client constructor.
                        String password = FdmAutomaticSecurity.DecryptText(this.webExportSettings.Password, true);

                        // An HTTPS URL needs a certificate file on disk; without it the job does
                        // not run and CertificateFileNotAvailable is recorded.
                        if (!IsHttpsRequest(this.webExportSettings.Url))
                        {
                            // Connect to webservice using http/ https
                            this.infoServeWebAccess = new InfoServeWebAccessService(this.webExportSettings.Url, this.webExportSettings.Timeout, this.webExportSettings.UserName, password);
                        }
                        else
                        {
                            //Ceck if cert file exists
                            if (!this.ExistsCertPath(this.webExportSettings.CertPath))
                            {
                                Logger.Error(String.Format("Can't start the https Web Export job because the certificate file ({0}) is not available! ", this.webExportSettings.CertPath));
                                UpdateExecutedJobHistory(AutomaticExecutedInfoKey.CertificateFileNotAvailable);
                                return false;
                            }

                            //If cert file is working start https job
                            this.infoServeWebAccess = new InfoServeWebAccessService(this.webExportSettings.Url, this.webExportSettings.Timeout, this.webExportSettings.UserName, password, this.webExportSettings.CertPath);
                        }

                        // Copies the service logging switch, so LogWebRequestResponseData has
                        // content to flush.
                        infoServeWebAccess.IsLogging = FdmAutomaticServiceController.IsLogging;
                    }
                    catch (Exception ex)
                    {
                        LogUploadError();
                        Logger.Error(String.Format("FdmAutomaticWebExportJob.IsExecutable Error. Message: {0}", ex.Message));
                        UpdateExecutedJobHistory(AutomaticExecutedInfoKey.InitializationError);
                        return false;
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Runs one upload after IsExecutable. The finally block always writes the executed-job
        /// record with the chosen key, including the inactive early return and the exception path.
        /// Returns true only for an inactive job or an upload without any error.
        /// </summary>
        public override bool Execute()
        {
            AutomaticExecutedInfoKey executedKey = AutomaticExecutedInfoKey.Ok;
			try
			{
                // An inactive job uploads nothing but still counts as a successful run, recorded
                // as JobIsInactiv.
                if (!this.webExportSettings.Activ)
                {
                    Logger.Info(String.Format("Web export job is not activ. Id: {0}, FireTime: {1}, Template: {2}, Template Name: {3}", Id, FireTime.ToFullString(), webExportSettings.Template.Id, DeviceTemplateName));
                    executedKey = AutomaticExecutedInfoKey.JobIsInactiv;
					return true;
                }

				// Base work runs only for active jobs, and before the service check.
				base.Execute();

				// An unreachable service ends the run before any position is read or changed.
				if (!IsWebServiceAvailable())
				{
					LogUploadError();
					Logger.Error(String.Format("Web export server not available! Template Name: {0}, FireTime: {1}, Url: {2}, User: {3}", DeviceTemplateName, FireTime.ToFullString(), this.webExportSettings.Url, this.webExportSettings.UserName));
					executedKey = AutomaticExecutedInfoKey.WebserviceNotAvailable;
					return false;
				}

				// Get template
				IVisualizationTemplate template = DbAdapter.GetTemplate(this.webExportSettings.Template.Id);
				if (template == null)
				{
					LogUploadError();
					Logger.Error(String.Format("Web export job template not found! Template Id: {0}, Template Name: {1}, FireTime: {2}", this.webExportSettings.Template.Id, DeviceTemplateName, FireTime.ToFullString()));
					executedKey = AutomaticExecutedInfoKey.TemplateNotFound;
					return false;
				}
				// Explicit cast: a template whose TemplateData is not a List throws here and ends
				// in the ExceptionOccurred branch.
				var templateConfigDatas = (List<ITemplateData>) template.TemplateData;
				
				// Get devices
				List<Jalvirio.Fdm.Common.BusinessEntities.Device> devices = DbAdapter.GetDevicesFromTemplate(this.webExportSettings.Template.Id);
                // With no devices the run ends and no positions are written.
                if (devices == null || devices.Count <= 0)
                {
                    LogUploadError();
                    Logger.Error(String.Format("Web export job no devices found within the template! Template Id: {0}, Template Name: {1}, FireTime: {2}", this.webExportSettings.Template.Id, DeviceTemplateName, FireTime.ToFullString()));
					executedKey = AutomaticExecutedInfoKey.NoDevicesWithinTheTemplate;
					return false;
				}

				Int64 uploadedMeasurements = 0;
				Int64 uploadedReports = 0;
				Int64 uploadedEvents = 0;
                // Upload errors do not leave this call as exceptions; they show up through
                // IsUploadErrorOccurred.
                UploadTemplateData(templateConfigDatas, devices, ref uploadedMeasurements, ref uploadedReports, ref uploadedEvents);
                
                if (!IsUploadErrorOccurred)
                {
                    LogSuccessful();
                    Logger.Info(String.Format("Successfully Executed Web Export Job. Id: {0}, FireTime: {1}, Template: {2}, Url: {3}, UserName: {4}, Uploaded Measurements: {5}, Uploaded Reports: {6}", Id, FireTime.ToFullString(), DeviceTemplateName, this.webExportSettings.Url, this.webExportSettings.UserName, uploadedMeasurements, uploadedReports));
                }
                else
                {
                    // Adds the error entry only if no upload method has done so already.
                    LogUploadError();
                    Logger.Error(String.Format("Error With Web Export Job. Id: {0}, FireTime: {1}, Template: {2}, Url: {3}, UserName: {4}, Uploaded Measurements: {5}, Uploaded Reports: {6}", Id, FireTime.ToFullString(), DeviceTemplateName, this.webExportSettings.Url, this.webExportSettings.UserName, uploadedMeasurements, uploadedReports));
                    executedKey = AutomaticExecutedInfoKey.UnknownError;
                }

                // True only when no upload method flagged an error.
                return !IsUploadErrorOccurred;
            }
            catch (Exception ex)
            {
                LogUploadError();
                Logger.Error(ex, String.Format("Error With Web Export Job. Id: {0}, FireTime: {1}, Template: {2}, Message: {3}, Url: {4}, UserName: {5}", Id, FireTime.ToFullString(), DeviceTemplateName, ex, this.webExportSettings.Url, this.webExportSettings.UserName));
				executedKey = AutomaticExecutedInfoKey.ExceptionOccurred;
            }
            finally
            {
                LogTextData("UpdateExecutedJobHistory. Job has finished. ");
                // Writes the outcome key; the position string itself was already written page by
                // page during the upload.
                UpdateExecutedJobHistory(false, (int)executedKey);
            }

            // Reached only after an exception was caught.
            return false;
        }

        
        
        /// <summary>
        /// Returns text naming the job type, template and URL from the loaded settings.
        /// </summary>
        public override String GetLogEntryIdentity()
        {
            Object[] args = new Object[]{ this.webExportSettings.DeviceTemplateName, this.webExportSettings.Url };
            return String.Format("Type: Web export, Template: {0}, Url: {1}", args);
        }
        #endregion

        #region DeviceChannelDataManager

        /// <summary>
        /// Holds the per-channel upload positions of one run, keyed by device and configuration. It
        /// parses the string saved by the previous run, creates missing positions, advances or
        /// deletes them during upload, and serializes them back with ToString. The job shares one
        /// instance across all devices and sets DeviceData before each device.
        /// </summary>
        private class DeviceChannelDataManager
        {
            #region Constants
            /// <summary>
            /// Section tags for the four kinds of positions in the saved string: analog and digital
            /// measurements, analog and digital reports.
            /// </summary>
            private const String AnalogSep = "AM";
            private const String DigitalSep = "DM";
            private const String AnalogReportSep = "AR";
            private const String DigitalReportSep = "DR";
            /// <summary>
            /// 'v' prefixes the format version, '#' ends each device and configuration block, '.'
            /// separates version, device id and configuration id, ':' separates the four sections,
            /// '_' precedes each channel and '|' separates a channel's fields.
            /// </summary>
            private const String VersionSep = "v";
            private const String DevicesSep = "#";
            private const String DeviceConfigValueSep = ".";
            private const String ValueSep = ":";
            private const String ChNrSep = "_";
            private const String ChPosSep = "|";
            #endregion

            #region Constructor
            /// <summary>
            /// Parses the history at once; an empty string leaves the dictionary empty.
            /// </summary>
            public DeviceChannelDataManager(String deviceDataHistory, Jalvirio.Shared.Logging.EventLogger logger)
            {
                Logger = logger;
                // Created before parsing so that Initialize can add to it; it is never null
                // afterwards.
                DeviceChannelHistory = new Dictionary<string, List<DeviceChannelData>>();
                Initialize(deviceDataHistory);
            }
            #endregion

            #region Private Properties
            private Jalvirio.Shared.Logging.EventLogger Logger { get; set; }
            #endregion

            #region Private
            /// <summary>
            /// Parses blocks written by ToString. Example: 'v1.4.2.AM_3|0|500:DM:AR:DR#' splits on
            /// '#' into the block and an empty tail, which is skipped. The block splits on '.' into
            /// 'v1', '4', '2' and the value part, giving version 1, device 4 and configuration 2.
            /// The value part splits on ':' into four sections, and 'AM_3|0|500' yields an analog
            /// measurement position for channel 3, type 0, at 500. Blocks that fail to parse are
            /// skipped one by one.
            /// </summary>
            private void Initialize(String deviceChannelHistory)
            {
                if (String.IsNullOrEmpty(deviceChannelHistory))
                {
                    return;
                }

                // Get the device's : v0.0.0_AM_0|0|10:DM:AR:DR#v0.1...
                String[] devices = deviceChannelHistory.Split(new String[1] { DevicesSep }, StringSplitOptions.None);
                if (devices.Length <= 0)
                {
                    return;
                }

                // 0.0.0_AM_0|0|10:DM:AR:DR#1.0....
                foreach (string deviceHistoryStr in devices)
                {
                    try
                    {
                        // Device-Config, v0.0.0_AM_0|0|10:DM:AR:DM
                        if (String.IsNullOrEmpty(deviceHistoryStr))
                        {
                            continue;
                        }

                        // v0.0.0_AM_0|0|10:DM:AR:DR
                        String[] deviceConfigSplit = deviceHistoryStr.Split(new String[] { DeviceConfigValueSep }, StringSplitOptions.None);
                        // Needs at least device id, configuration id and value part, so a block
                        // with two or fewer pieces is ignored.
                        if (deviceConfigSplit.Length <= 2)
                        {
                            continue;
                        }

                        Int32 arraySplitPos = 0;
                        Int32 version = 0;
                        // prefix check:  v0.0......... => v0 => Version Number
                        if (deviceConfigSplit.Length >= 3 && deviceConfigSplit[0].StartsWith(VersionSep))
                        {
                            // Replace removes every 'v', and an unparsable version throws, so the
                            // catch below skips the block. Blocks without the prefix are read as
                            // version 0.
                            version = Int32.Parse(deviceConfigSplit[0].Replace(VersionSep, String.Empty).TrimStart(' '));
                            arraySplitPos++;
                        }

                        // Device Id
                        Int64 deviceId;
                        // A non-numeric device id skips the block.
                        if (!Int64.TryParse(deviceConfigSplit[arraySplitPos], out deviceId))
                        {
                            continue;
                        }

                        // Config Id
                        Int64 configId;
                        // A non-numeric configuration id skips the block.
                        if (!Int64.TryParse(deviceConfigSplit[++arraySplitPos], out configId))
                        {
                            continue;
                        }

                        // Blocks with the same device and configuration merge into one list.
                        String dbHistKeyId = GetDeviceConfigKey(deviceId, configId);
                        List<DeviceChannelData> historyList;
                        if (DeviceChannelHistory.ContainsKey(dbHistKeyId))
                        {
                            historyList = DeviceChannelHistory[dbHistKeyId];
                        }
                        else
                        {
                            DeviceChannelHistory.Add(dbHistKeyId, historyList = new List<DeviceChannelData>());
                        }

                        // 0_AM_0|0|10:DM:AR:DR
                        String[] deviceConfigValueSplit = deviceConfigSplit[++arraySplitPos].Split(new String[] { ValueSep }, StringSplitOptions.None);
                        // Each section carries its own tag, so ParseChannelHistory classifies it
                        // from that tag rather than from its index.
                        if (deviceConfigValueSplit.Length > 0)
                        {
                            // AM_0|0|10
                            historyList.AddRange(ParseChannelHistory(version, deviceId, configId, deviceConfigValueSplit[0]));
                        }
                        if (deviceConfigValueSplit.Length > 1)
                        {
                            // DM
                            historyList.AddRange(ParseChannelHistory(version, deviceId, configId, deviceConfigValueSplit[1]));
                        }
                        if (deviceConfigValueSplit.Length > 2)
                        {
                            // AR
                            historyList.AddRange(ParseChannelHistory(version, deviceId, configId, deviceConfigValueSplit[2]));
                        }
                        if (deviceConfigValueSplit.Length > 3)
                        {
                            // DR
                            historyList.AddRange(ParseChannelHistory(version, deviceId, configId, deviceConfigValueSplit[3]));
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }

            /// <summary>
            /// Maps the key 'deviceId.configId.', trailing separator included, to the positions
            /// stored for that pair.
            /// </summary>
            private Dictionary<String, List<DeviceChannelData>> DeviceChannelHistory { get; set; }

            /// <summary>
            /// Returns an empty key for a null device or configuration.
            /// </summary>
            private String GetDeviceConfigKey(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice device, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IConfiguration configuration)
            {
                if (device == null
                    || configuration == null)
                {
                    return String.Empty;
                }

                return GetDeviceConfigKey(device.DatabaseId, configuration.DatabaseId);
            }

            /// <summary>
            /// Example: device 4 and configuration 2 give '4.2.'. The trailing dot keeps a prefix
            /// search for device 1 from matching keys of device 12.
            /// </summary>
            private String GetDeviceConfigKey(Int64 deviceId, Int64 configId)
            {
                return String.Format("{0}{1}{2}{3}", deviceId, DeviceConfigValueSep, configId, DeviceConfigValueSep);
            }
            #endregion

            #region Public Properties
            /// <summary>
            /// Device data history records set per device by the job; only the first element is
            /// used.
            /// </summary>
            public List<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic.IAutomaticDeviceDataHistory> DeviceData { get; set; }

            /// <summary>
            /// First record, or null; with null, new positions stay at -1 and UpdateDefectIds does
            /// nothing.
            /// </summary>
            public Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic.IAutomaticDeviceDataHistory CurrentDeviceData
            {
                get {
                    if (DeviceData != null && DeviceData.Count > 0)
                    {
                        return DeviceData[0];
                    }
                    return null;
                }
            }
            #endregion

            #region Public
            /// <summary>
            /// A position matches on channel number, envelope type, analog flag and measurement
            /// flag. The same channel thus holds separate measurement and report positions, and min
            /// and max envelopes are kept apart.
            /// </summary>
            public Boolean ExistsChannelData(Int64 deviceId, Int64 configId, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel, bool isMeasurement = true)
            {
                if (channel == null
                    || DeviceChannelHistory == null)
                {
                    return false;
                }

                String dbHistKeyId = GetDeviceConfigKey(deviceId, configId);

                if (DeviceChannelHistory.ContainsKey(dbHistKeyId))
                {
                    Boolean isAnalog = channel is Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel;
                    int channelId = channel.ChannelNumber;
                    int channelTyp = ChannelHelper.GetChannelType(channel);
                    return DeviceChannelHistory[dbHistKeyId].Exists(c => ((c.ChannelId == channelId) && (c.ChannelType == channelTyp) && (c.IsAnalogChannel == isAnalog) && (c.IsMeasurementChannel == isMeasurement)));
                }

                return false;
            }

            /// <summary>
            /// Collects the distinct configuration ids recorded for the device, highest first.
            /// Example: keys '1.2.', '1.5.' and '12.3.' for device 1 give [5, 2], because '12.3.'
            /// fails the '1.' prefix test.
            /// </summary>
            public List<Int64> GetUsedConfigsDesc(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice device)
            {
                if (DeviceChannelHistory == null
                    || device == null
                    || DeviceChannelHistory.Count <= 0)
                {
                    return new List<Int64>();
                }

                // Device key is: deviceId.deviceConfigId
                var devKeys = new List<String>(DeviceChannelHistory.Keys);
                // Filter by deviceId: deviceId.xxxx
                List<String> devKeysFilter = devKeys.FindAll(k => k.StartsWith(String.Format("{0}{1}", device.DatabaseId, DeviceConfigValueSep)));
                if (devKeysFilter.Count <= 0)
                {
                    return new List<Int64>();
                }

                var configIdList = new List<Int64>();
                foreach (var keyFilter in devKeysFilter)
                {
                    Int64 configId;
                    var key = keyFilter.Split(new String[] { DeviceConfigValueSep }, StringSplitOptions.RemoveEmptyEntries);
                    if (key.Length >= 2 && Int64.TryParse(key[1], out configId) && !configIdList.Exists(c => c == configId))
                    {
                        configIdList.Add(configId);
                    }
                }

                // Descending comparer; AddLostDataWithConfigurationChange relies on element 0
                // being the newest recorded configuration.
                configIdList.Sort((d1, d2) => (d1 > d2) ? -1 : d1 == d2 ? 0 : 1);
                return configIdList;
            }

            /// <summary>
            /// Creates and stores a new position for the channel. Missed entries start at 0;
            /// otherwise the start is the device's first analog, digital or report id, or -1 when
            /// no device data is set.
            /// </summary>
            public DeviceChannelData AddChannelData(Int64 deviceId, Int64 configId, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel, bool isMissed, bool isMeasurement = true)
            {
                if (channel == null
                    || DeviceChannelHistory == null)
                {
                    return null;
                }

                Boolean isAnalog = channel is Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel;
                DeviceChannelData channelData;

                String dbHistKeyId = GetDeviceConfigKey(deviceId, configId);
                List<DeviceChannelData> historyList;
                if (DeviceChannelHistory.ContainsKey(dbHistKeyId))
                {
                    historyList = DeviceChannelHistory[dbHistKeyId];
                }
                else
                {
                    DeviceChannelHistory.Add(dbHistKeyId, historyList = new List<DeviceChannelData>());
                }

                if (isMissed)
                {
                    if (isMeasurement)
                    {
                        historyList.Add(channelData = new DeviceChannelData( deviceId, configId, channel, 0, isReport: false));
                    }
                    else
                    {
                        historyList.Add(channelData = new DeviceChannelData(deviceId, configId, channel, 0, isReport: true));
                    }
                }
                else
                {
                    if (isMeasurement)
                    {
                        if (isAnalog)
                        {
                            // eg. 1, 2, 3 Analog data
                            historyList.Add(channelData = new DeviceChannelData(deviceId, configId, channel, (CurrentDeviceData != null) ? CurrentDeviceData.FirstAnalogMeasurementId : -1, isReport: false));
                        }
                        else
                        {
                            // eg. 1 Digital counters
                            historyList.Add(channelData = new DeviceChannelData(deviceId, configId, channel, (CurrentDeviceData != null) ? CurrentDeviceData.FirstDigitalMeasurementId : -1, isReport: false));
                        }
                    }
                    else
                    {
                        // eg. 1 Report
                        historyList.Add(channelData = new DeviceChannelData(deviceId, configId, channel, (CurrentDeviceData != null) ? CurrentDeviceData.FirstReportId : -1, isReport: true));
                    }
                }
                return channelData;
            }

            /// <summary>
            /// Returns the stored position or creates one, then lets UpdateDefectIds repair or
            /// clamp it before the caller reads from it. The returned object is the stored one, so
            /// later changes to LastUploadedId stay in the history.
            /// </summary>
            public DeviceChannelData GetChannelData(Int64 deviceId, Int64 configId, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel, bool isMissed, bool isMeasurement = true)
            {
                if (channel == null)
                {
                    return null;
                }
                
                Boolean isAnalog = channel is Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel;
                Int32 channelNr = channel.ChannelNumber;

                DeviceChannelData retVal;

                if (!ExistsChannelData(deviceId, configId, channel, isMeasurement))
                {
                    retVal = AddChannelData(deviceId, configId, channel, isMissed, isMeasurement);
                }
                else
                {
                    String dbHistKeyId = GetDeviceConfigKey(deviceId, configId);
                    int channelTyp = ChannelHelper.GetChannelType(channel);
                    retVal = DeviceChannelHistory[dbHistKeyId].Find(c => ((c.ChannelId == channelNr) && (c.ChannelType == channelTyp) && (c.IsAnalogChannel == isAnalog) && (c.IsMeasurementChannel == isMeasurement)));
                }

                UpdateDefectIds(retVal);

                return retVal;
            }

            /// <summary>
            /// Repairs a position against the device's current id range. Negative values move to
            /// the first id, and values too far past the last id are pulled back with a warning;
            /// measurements may be up to 10000 past the last id, reports 1. Example: last analog id
            /// 50000 and position 70000 give 60000.
            /// </summary>
            private void UpdateDefectIds(DeviceChannelData channelData)
            {
                if (channelData == null || CurrentDeviceData == null)
                {
                    return;
                }

                // Measurement
                if (channelData.IsMeasurementChannel)
                {
                    if (channelData.IsAnalogChannel)
                    {
                        // Analog Channel
                        // If equal -1 insert first analog id.
                        if (channelData.LastUploadedId < 0)
                        {
                            channelData.LastUploadedId = CurrentDeviceData.FirstAnalogMeasurementId;
                        }
                        // if last uploaded analog id is much greater then last analog id, then something went wrong with measurement ids
                        else if (channelData.LastUploadedId > (CurrentDeviceData.LastAnalogMeasurementId + 10000))
                        {
                            Logger.Warn(String.Format("Web template data analog channel position is not correct. Device: {0}, Config: {1}, Channel: {2}, LastUploadedId: {3}, LastAnalogMeasurementId: {4}, Now Used: {5} ", channelData.DeviceId, channelData.ConfigId, channelData.ChannelId, channelData.LastUploadedId, CurrentDeviceData.LastAnalogMeasurementId, CurrentDeviceData.LastAnalogMeasurementId + 10000));
                            
                            channelData.LastUploadedId = CurrentDeviceData.LastAnalogMeasurementId + 10000;
                        }
                    }
                    else
                    {
                        // Digital Channel
                        // If equal -1 insert first digital id.
                        if (channelData.LastUploadedId < 0)
                        {
                            channelData.LastUploadedId = CurrentDeviceData.FirstDigitalMeasurementId;
                        }
                        // if last uploaded digital id is much greater then last digital id, then something went wrong with measurement ids
                        else if (channelData.LastUploadedId > (CurrentDeviceData.LastDigitalMeasurementId + 10000))
                        {
                            Logger.Warn(String.Format("Web template data analog digital position is not correct. Device: {0}, Config: {1}, Channel: {2}, LastUploadedId: {3}, LastDigitalMeasurementId: {4}, Now Used: {5} ", channelData.DeviceId, channelData.ConfigId, channelData.ChannelId, channelData.LastUploadedId, CurrentDeviceData.LastDigitalMeasurementId, CurrentDeviceData.LastDigitalMeasurementId + 10000));
                            channelData.LastUploadedId = CurrentDeviceData.LastDigitalMeasurementId + 10000;
                        }
                    }
                }
                // Report
                else
                {
                    // If equal -1 insert first report id.
                    if (channelData.LastUploadedId < 0)
                    {
                        channelData.LastUploadedId = CurrentDeviceData.FirstReportId;
                    }
                    // if last uploaded report id is much greater then last report id, then something went wrong with report ids
                    else if (channelData.LastUploadedId > (CurrentDeviceData.LastReportId + 1))
                    {
                        Logger.Warn(String.Format("Web template data report position is not correct. Device: {0}, Config: {1}, Channel: {2}, LastUploadedId: {3}, LastReportId: {4}, Now Used: {5} ", channelData.DeviceId, channelData.ConfigId, channelData.ChannelId, channelData.LastUploadedId, CurrentDeviceData.LastReportId, CurrentDeviceData.LastReportId + 1));
                        channelData.LastUploadedId = CurrentDeviceData.LastReportId + 1;
                    }
                }
            }

            /// <summary>
            /// Removes all positions of a configuration for an entry without channels, but only
            /// when paging is finished and the entry is marked for deleting. Returns true when that
            /// branch ran, even if no key was stored, which tells the caller to save the string;
            /// false means nothing changed.
            /// </summary>
            public Boolean UpdateChannelData(bool hasMore, long deviceId, long configId, Boolean isMarkedForDeleting)
            {
                // hasMore => Nothing to do. More data to upload for this channel
                if (hasMore)
                {
                    return false;
                }

                // Only if not isMarkedForDeleting then no change
                if (!isMarkedForDeleting)
                {
                    return false;
                }

                String dbHistKeyId = GetDeviceConfigKey(deviceId, configId);
                if (String.IsNullOrEmpty(dbHistKeyId))
                {
                    return false;
                }

                // Delete all channel measurements and reports data => no channels upload
                if (DeviceChannelHistory.ContainsKey(dbHistKeyId))
                {
                    DeviceChannelHistory.Remove(dbHistKeyId);
                }
                return true;
            }

            /// <summary>
            /// Stores the new position first, even when more pages follow. Once paging is done, a
            /// delete-marked entry's channel position is removed, and the configuration key goes
            /// when its list becomes empty. Returns false while more pages remain and true after
            /// the final page.
            /// </summary>
            public Boolean UpdateChannelData(DeviceChannelData uploadData, long uploadedId, Boolean hasMore, Int64 deviceId, Int64 configId, Boolean isMarkedForDeleting)
            {
                if (uploadData == null)
                {
                    return false;
                }

                // Update upload position
                uploadData.LastUploadedId = uploadedId;

                // hasMore => Nothing to do. More data to upload for this channel
                if (hasMore)
                {
                    return false;
                }

                //Only delete if not current config
                if (isMarkedForDeleting)
                {
                    String dbHistKeyId = GetDeviceConfigKey(deviceId, configId);
                    if (String.IsNullOrEmpty(dbHistKeyId))
                    {
                        return false;
                    }

                    if (DeviceChannelHistory.ContainsKey(dbHistKeyId))
                    {
                        List<DeviceChannelData> historyList = DeviceChannelHistory[dbHistKeyId];
                        // List.Remove compares with the Equals below (device, position, channel,
                        // flags and type). The object normally came from this very list through
                        // GetChannelData, so it matches.
                        historyList.Remove(uploadData);

                        // List not empty => Configuration is in use
                        if (historyList.Count <= 0)
                        {
                            DeviceChannelHistory.Remove(dbHistKeyId);
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Returns the stored list itself when present, so callers see later changes to it;
            /// otherwise a new empty list.
            /// </summary>
            public List<DeviceChannelData> GetUsedChannelData(Int64 databaseId, long configurationId)
            {
                String dbHistKeyId = GetDeviceConfigKey(databaseId, configurationId);
                if (String.IsNullOrEmpty(dbHistKeyId))
                {
                    return new List<DeviceChannelData>();
                }

                if (DeviceChannelHistory.ContainsKey(dbHistKeyId))
                {
                    return DeviceChannelHistory[dbHistKeyId];
                }
                return new List<DeviceChannelData>();
            }

            /// <summary>
            /// The string the job saves to the executed-job record after each page and reads back
            /// in the next run as LastUsedDataHistory.
            /// </summary>
            public String UploadHistoryAsString
            {
                get
                {
                    return ToString();
                }
            }

            /// <summary>
            /// Version 0 entries hold channel and position, and version 1 entries hold channel,
            /// type and position. Other versions and parse exceptions give an empty list.
            /// </summary>
            private List<DeviceChannelData> ParseChannelHistory(Int32 version, Int64 deviceId, Int64 configId, String initStr)
            {
                try
                {
                    switch (version)
                    {
                        case 0:
                            return ParseChannelHistory1(deviceId, configId, initStr);

                        case 1:
                            return ParseChannelHistory2(deviceId, configId, initStr);
                    }
                }
                catch (Exception)
                {
                }
                return new List<DeviceChannelData>();
            }
            
            /// <summary>
            /// Reads a version 1 section such as 'AM_3|0|500_4|1|20'. The tag before the first '_'
            /// sets the analog and measurement flags, and each following part gives channel number,
            /// envelope type and position. Parts with fewer than three fields or with a negative or
            /// unparsable position are dropped; an unparsable channel number stays -1.
            /// </summary>
            private List<DeviceChannelData> ParseChannelHistory2(Int64 deviceId, Int64 configId, String initStr)
            {
                // AM_0|0|10_...
                String[] devices = initStr.Split(new String[1] { ChNrSep }, StringSplitOptions.None);
                if (devices.Length <= 0)
                {
                    return new List<DeviceChannelData>();
                }

                // AM => Analog, DM => Digital 
                Boolean isAnalog = (devices[0].Equals(AnalogSep) || devices[0].Equals(AnalogReportSep));
                // Tags other than AM, DM and AR, including DR, give false for both flags and are
                // read as digital report positions.
                Boolean isMeasurement = (devices[0].Equals(AnalogSep) || devices[0].Equals(DigitalSep));

                if (devices.Length <= 1)
                {
                    return new List<DeviceChannelData>();
                }

                // 0|0|10
                var retList = new List<DeviceChannelData>();
                for (int i = 1; i < devices.Length; i++)
                {
                    if (devices[i] == null)
                    {
                        continue;
                    }

                    Int64 channelNr = -1;
                    Int32 channelType = 0;
                    Int64 lastUploadedId = -1;
                    String[] deviceArr = devices[i].Split(new String[] { ChPosSep }, StringSplitOptions.None);
                    if (deviceArr.Length >= 3)
                    {
                        Int64 chNr;
                        if (Int64.TryParse(deviceArr[0], out chNr))
                        {
                            channelNr = chNr;
                        }

                        Int32 chType;
                        if (Int32.TryParse(deviceArr[1], out chType))
                        {
                            channelType = chType;
                        }

                        Int64 uploadPos;
                        if (Int64.TryParse(deviceArr[2], out uploadPos))
                        {
                            lastUploadedId = uploadPos;
                        }
                        if (lastUploadedId >= 0)
                        {
                            retList.Add(new DeviceChannelData(deviceId, configId, channelNr, isAnalog, isMeasurement, channelType, lastUploadedId));
                        }
                    }
                }
                return retList;
            }

            /// <summary>
            /// Version 0 section with 'channel|position' parts; the envelope type is taken as 0 for
            /// every entry.
            /// </summary>
            private List<DeviceChannelData> ParseChannelHistory1(Int64 deviceId, Int64 configId, String initStr)
            {
                // AM_0|10_...
                String[] devices = initStr.Split(new String[1] { ChNrSep }, StringSplitOptions.None);
                if (devices.Length <= 0)
                {
                    return new List<DeviceChannelData>();
                }

                // AM => Analog, DM => Digital 
                Boolean isAnalog = (devices[0].Equals(AnalogSep) || devices[0].Equals(AnalogReportSep));
                Boolean isMeasurement = (devices[0].Equals(AnalogSep) || devices[0].Equals(DigitalSep));

                if (devices.Length <= 1)
                {
                    return new List<DeviceChannelData>();
                }

                // 0|10
                var retList = new List<DeviceChannelData>();
                for (int i = 1; i < devices.Length; i++)
                {
                    if (devices[i] == null)
                    {
                        continue;
                    }

                    Int64 channelNr = -1;
                    Int64 lastUploadedId = -1;
                    String[] deviceArr = devices[i].Split(new String[] { ChPosSep }, StringSplitOptions.None);
                    if (deviceArr.Length >= 2)
                    {
                        Int64 chNr;
                        if (Int64.TryParse(deviceArr[0], out chNr))
                        {
                            channelNr = chNr;
                        }

                        Int64 uploadPos;
                        if (Int64.TryParse(deviceArr[1], out uploadPos))
                        {
                            lastUploadedId = uploadPos;
                        }
                        if (lastUploadedId >= 0)
                        {
                            retList.Add(new DeviceChannelData(deviceId, configId, channelNr, isAnalog, isMeasurement, channelType: 0, lastUploadedId: lastUploadedId));
                        }
                    }
                }
                return retList;
            }

            /// <summary>
            /// Synchronized locks the manager instance while it serializes. Each key becomes a
            /// version 1 block: 'v1.' and the key, then the AM, DM, AR and DR sections joined by
            /// ':', each channel as '_number|type|position', and '#' after the block. Example: one
            /// analog measurement position 3/0/500 under '4.2.' gives
            /// 'v1.4.2.AM_3|0|500:DM:AR:DR#', which Initialize parses back.
            /// </summary>
            [MethodImpl(MethodImplOptions.Synchronized)]
            public override string ToString()
            {
                StringBuilder retVal = new StringBuilder();

                foreach (var item in DeviceChannelHistory)
                {
                    retVal.Append(VersionSep).Append("1.");
                    retVal.Append(item.Key);
                    retVal.Append(AnalogSep);

                    // All Analog channels
                    var analogChannels = item.Value.FindAll(c => c.IsAnalogChannel && c.IsMeasurementChannel);
                    foreach (var channelData in analogChannels)
                    {
                        retVal.Append(ChNrSep).Append(channelData.ChannelId);
                        retVal.Append(ChPosSep).Append(channelData.ChannelType);
                        retVal.Append(ChPosSep).Append(channelData.LastUploadedId);
                    }
                    retVal.Append(ValueSep);

                    retVal.Append(DigitalSep);
                    // All Digital channels
                    var digitalChannels = item.Value.FindAll(c => !c.IsAnalogChannel && c.IsMeasurementChannel);
                    foreach (var channelData in digitalChannels)
                    {
                        retVal.Append(ChNrSep).Append(channelData.ChannelId);
                        retVal.Append(ChPosSep).Append(channelData.ChannelType);
                        retVal.Append(ChPosSep).Append(channelData.LastUploadedId);
                    }
                    retVal.Append(ValueSep);


                    retVal.Append(AnalogReportSep);
                    // All Analog report channels
                    var analogReportChannels = item.Value.FindAll(c => c.IsAnalogChannel && !c.IsMeasurementChannel);
                    foreach (var channelData in analogReportChannels)
                    {
                        retVal.Append(ChNrSep).Append(channelData.ChannelId);
                        retVal.Append(ChPosSep).Append(channelData.ChannelType);
                        retVal.Append(ChPosSep).Append(channelData.LastUploadedId);
                    }
                    retVal.Append(ValueSep);

                    retVal.Append(DigitalReportSep);
                    // All Digital report channels
                    var digitalReportChannels = item.Value.FindAll(c => !c.IsAnalogChannel && !c.IsMeasurementChannel);
                    foreach (var channelData in digitalReportChannels)
                    {
                        retVal.Append(ChNrSep).Append(channelData.ChannelId);
                        retVal.Append(ChPosSep).Append(channelData.ChannelType);
                        retVal.Append(ChPosSep).Append(channelData.LastUploadedId);
                    }

                    retVal.Append(DevicesSep);
                }

                return retVal.ToString();
            }
            #endregion

        }
        #endregion

        #region Data Class

        /// <summary>
        /// One saved upload position for a device, configuration and channel, split into analog or
        /// digital and measurement or report. Entries parsed from the string have no Channel
        /// object; those created from a live channel do.
        /// </summary>
        private class DeviceChannelData : IEquatable<DeviceChannelData>, ICloneable
        {
            /// <summary>
            /// Used by the parsers; the flags and type come from the saved section tag and fields.
            /// </summary>
            public DeviceChannelData(Int64 deviceId, Int64 configId, Int64 channelNr, Boolean isAnalog, Boolean isMeasurement, Int32 channelType, Int64 lastUploadedId = -1)
            {
                DeviceId = deviceId;
                ConfigId = configId;
                ChannelId = channelNr;
                LastUploadedId = lastUploadedId;
                IsMeasurementChannel = isMeasurement;
                IsAnalogChannel = isAnalog;
                ChannelType = channelType;
            }

            /// <summary>
            /// Derives number, analog flag and envelope type from the channel; isReport is inverted
            /// into IsMeasurementChannel.
            /// </summary>
            public DeviceChannelData(Int64 deviceId, Int64 configId, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel, Int64 lastUploadedId = -1, Boolean isReport = false)
            {
                if (channel == null)
                {
                    throw new NullReferenceException("channel");
                }

                DeviceId = deviceId;
                ConfigId = configId;
                Channel = channel;
                ChannelId = channel.ChannelNumber;
                LastUploadedId = lastUploadedId;
                IsMeasurementChannel = !isReport;
                IsAnalogChannel = Channel is Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel;
                ChannelType = ChannelHelper.GetChannelType(channel);
            }

            /// <summary>
            /// Copy used by Clone; a null source leaves every property at its default.
            /// </summary>
            private DeviceChannelData(DeviceChannelData orig)
            {
                if (orig == null)
                {
                    return;
                }
                DeviceId = orig.DeviceId;
                ConfigId = orig.ConfigId;
                Channel = orig.Channel;
                ChannelId = orig.ChannelId;
                LastUploadedId = orig.LastUploadedId;
                IsMeasurementChannel = orig.IsMeasurementChannel;
                IsAnalogChannel = orig.IsAnalogChannel;
                ChannelType = orig.ChannelType;
            }

            public Int64 DeviceId
            {
                get;
                private set;
            }

            public Int64 ConfigId
            {
                get;
                private set;
            }

            public Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel Channel
            {
                get;
                private set;
            }

            public Boolean IsMeasurementChannel
            {
                get;
                private set;
            }

            public Boolean IsAnalogChannel
            {
                get;
                private set;
            }

            public Int64 ChannelId 
            {
                get;
                private set;
            }
            
            /// <summary>
            /// Database position from which the next page is read; GetChannelData, UpdateDefectIds
            /// and UpdateChannelData change it.
            /// </summary>
            public Int64 LastUploadedId 
            { 
                get; 
                set; 
            }

            /// <summary>
            /// Envelope type from ChannelHelper (0 none, 1 min, 2 max); it takes part in matching
            /// and in the saved string.
            /// </summary>
            public Int32 ChannelType
            {
                get;
                set;
            }

            /// <summary>
            /// Equality leaves out ConfigId and Channel but includes LastUploadedId; List.Remove in
            /// UpdateChannelData relies on it.
            /// </summary>
            public bool Equals(DeviceChannelData other)
            {
                if (other == null)
                {
                    return false;
                }

                return (DeviceId == other.DeviceId)
                    && (LastUploadedId == other.LastUploadedId)
                    && (ChannelId == other.ChannelId)
                    && (IsAnalogChannel == other.IsAnalogChannel)
                    && (IsMeasurementChannel == other.IsMeasurementChannel)
                    && (ChannelType == other.ChannelType);
            }

            public object Clone()
            {
                return new DeviceChannelData(this);
            }
        }
        #endregion

        #region Helper Class

        /// <summary>
        /// Classifies channels by envelope side. The numbers are written into the saved history
        /// string, so changing them changes how saved positions match.
        /// </summary>
        private class ChannelHelper
        {
            public const int ChannelTypeNone = 0;
            public const int ChannelTypeMin = 1;
            public const int ChannelTypeMax = 2;

            /// <summary>
            /// Min is tested before max; non-analog and null channels give 0.
            /// </summary>
            public static int GetChannelType(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel)
            {
                if (IsEnvelopeMin(channel))
                {
                    return ChannelTypeMin;
                }
                else if (IsEnvelopeMax(channel))
                {
                    return ChannelTypeMax;
                }
                return ChannelTypeNone;
            }

            public static bool IsEnvelopeMin(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel)
            {
                if (channel == null)
                {
                    return false;
                }

                Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel analogChannel = channel as Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel;
                if (analogChannel == null)
                {
                    return false;
                }
                return (analogChannel.AnalogValueType == AnalogChannelValueType.EnvelopeCurveMin) || (analogChannel.AnalogValueType == AnalogChannelValueType.InstantEnvelopeMin);
            }

            public static bool IsEnvelopeMax(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel channel)
            {
                if (channel == null)
                {
                    return false;
                }

                Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel analogChannel = channel as Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IAnalogChannel;
                if (analogChannel == null)
                {
                    return false;
                }
                return (analogChannel.AnalogValueType == AnalogChannelValueType.EnvelopeCurveMax) || (analogChannel.AnalogValueType == AnalogChannelValueType.InstantEnvelopeMax);
            }
        }
        #endregion
    }
}
