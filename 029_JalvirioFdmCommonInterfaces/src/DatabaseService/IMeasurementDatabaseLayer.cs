using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	#region IMeasurementDatabaseLayer
	/// <summary>
	/// IMeasurementDatabaseLayer.
	/// </summary>
	public interface IMeasurementDatabaseLayer
	{
		/// <summary>
		/// Stores the analog measurements.
		/// </summary>
		/// <param name="measurements">The measurements.</param>
		/// <param name="channel">The channel.</param>
		/// <returns>The database id info.</returns>
		DatabaseIdInfo StoreIfNewAnalogMeasurements(IList<IAnalogMeasurement> measurements, IChannel channel);

		/// <summary>
		/// Stores the if new digital measurements.
		/// </summary>
		/// <param name="measurements">The measurements.</param>
		/// <param name="channel">The channel.</param>
		/// <returns>The database id info.</returns>
		DatabaseIdInfo StoreIfNewDigitalMeasurements(IList<IDigitalMeasurement> measurements, IChannel channel);

        /// <summary>
		/// Stores the batch if it is new.
		/// </summary>
		/// <param name="configurationId">The configuration id.</param>
        /// <param name="batchSettingsId">The BatchSettingsId id.</param>
		/// <param name="batch">The batch.</param>
		/// <returns>The DatabaseIdInfo for the batch.</returns>
        DatabaseIdInfo StoreIfNewBatch(long configurationId, long batchSettingsId, IBatch batch);

        /// <summary>
        /// Gets the batches.
        /// </summary>
        /// <param name="batchSettingsId">The batch settings id.</param>
        /// <param name="reportStopId">The report stop id.</param>
        /// <param name="maxResults">The max results.</param>
        /// <returns>A list of known batches.</returns>
        DatabaseResultList<IBatch> GetBatches(long batchSettingsId);
        DatabaseResultList<IBatch> GetBatches(long batchSettingsId, long reportStopId, int maxResults = 10000);

		/// <summary>
		/// Gets analog measurements by defining the id of the last AnalogMeasurement blob
		/// to return.
		/// Applying the id of the ConfigRecord entity and the id of the analog channel, the method
		/// returns the AnalogMeasurement blobs starting at (but not including) the delivered
		/// stop id.
		/// </summary>
		/// <param name="configDatabaseId">The configuration database id.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="analogStopId">The optional analog stop id.</param>
		/// <param name="maxResults">The maximum amount of results the method should return (blobs counts separately).</param>
        /// <returns>The database analog measurements.</returns>
        DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(long configDatabaseId, IChannel channel, long analogStopId, int maxResults = 10000);

		/// <summary>
		/// Gets the analog measurements per defined timespan.
		/// The delivered timespan is used to request the analog blobs from the database. Afterwards
		/// the delivered BlobDecoder is used to convert the blobs to AnalogMeasurements. During the
		/// decoding, the delivered timespan is used to calculate the timestamp for the AnalogMeasurements.
		/// The first measurement gets start time, the last measurement gets the stop time. The
		/// measurements in between are evenly spreaded over the delivered timespan.
		/// <remarks>The blob decoder is constructed upon service initialization.</remarks>
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="period">The period.</param>
		/// <param name="decoder">The decoder.</param>
		/// <returns>The database AnalogMeasurements.</returns>
		DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder);

		/// <summary>
		/// Gets the analog measurements per defined timespan. The method uses the standard blob
		/// decoding and doesn't do any manipulations.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="period">The period.</param>
		/// <param name="maxResults">The max results.</param>
		/// <returns>The analog measurements.</returns>
		DatabaseResultList<IAnalogMeasurement> GetAnalogMeasurements(IChannel channel, IPeriod period, int maxResults);

		/// <summary>
		/// Gets digital measurements between the delivered timespan.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="period">The period.</param>
		/// <param name="decoder">The decoder.</param>
        /// <returns>The database digital measurements.</returns>
        DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder);

		/// <summary>
		/// Gets digital measurements starting at (but not including) the delivered stop id.
		/// </summary>
		/// <param name="configDatabaseId">The configuration database id.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="digitalStopId">The digital stop id.</param>
		/// <param name="maxResults">The max results.</param>
		/// <returns>The digital measurements.</returns>
		DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(long configDatabaseId, IChannel channel, long digitalStopId, int maxResults = 10000);
        
		/// <summary>
		/// Gets digital measurements between the delivered timespan.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="period">The period.</param>
        /// <param name="maxResults">The max results.</param>
        /// <returns>The database digital measurements.</returns>
        DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, int maxResults);

        /// <summary>
        /// Gets the measurement size info.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <returns>The measurement size info.</returns>
        IMeasurementSizeInfo GetAvailableMeasurementsPeriod(IChannel channel, IPeriod maximumPeriod);

		/// <summary>
		/// Gets the measurement range info.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="maximumPeriod">The maximum period.</param>
		/// <returns>The measurement range info.</returns>
		IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod);

		/// <summary>
		/// Gets the available report configurations.
		/// </summary>
		/// <param name="configurationId">The configuration id.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="maximumPeriod">The maximum period.</param>
		/// <returns>The available measurements size info.</returns>
		IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod);

        /// <summary>
        /// Gets the available reports period.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <returns>The available reports period.</returns>
        IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType);

		/// <summary>
		/// Gets the available reports range.
		/// </summary>
		/// <param name="configurationId">The configuration id.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="maximumPeriod">The maximum period.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <returns>The available reports range.</returns>
        IMeasurementRangeInfo GetAvailableReportsRange(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType);

        /// <summary>
        /// Gets the available events range.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <returns>The available events period.</returns>
        IPeriod GetAvailableEventsPeriod(long configurationId, IPeriod maximumPeriod);

        /// <summary>
        /// Gets the available time ranges.
        /// </summary>
        /// <param name="configurationId">The configuration identifier.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <returns>The list of available time ranges.</returns>
        IList<IExtendedPeriod> GetAvailableTimeRanges(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType);

        /// <summary>
        /// Gets the available time ranges by stop time.
        /// </summary>
        /// <param name="configurationId">The configuration identifier.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <returns>The list of available time ranges.</returns>
        IList<IExtendedPeriod> GetAvailableTimeRangesByStopTime(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType);

        /// <summary>
        /// Gets the analysis types.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="period">The period.</param>
        /// <returns>The available analysis types.</returns>
        IList<AnalysisType> GetAnalysisTypes(long configurationId, IPeriod period);

		/// <summary>
		/// Determines whether reports are available.
		/// </summary>
		/// <param name="configurationDatabaseId">The configuration database id.</param>
		/// <param name="channel">The channel.</param>
		/// <returns>True when reports are available.</returns>
		/// <remarks>Provide this method as quick as possible.</remarks>
		bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel);

		/// <summary>
		/// Determines whether [is report data available] [the specified configuration database id].
		/// </summary>
		/// <param name="configurationDatabaseId">The configuration database id.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="period">The period.</param>
		/// <param name="analysisType">Type of the analysis.</param>
		/// <returns>
		///   <c>true</c> if [is report data available] [the specified configuration database id]; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>Provide this method as quick as possible. If you want to optimize the query,
		/// the query should be divided by channel record. There exist two channel record types: data
		/// and analysis channels. A database specfic optimization might look like:
		/// SELECT COUNT(*) 
		/// FROM (SELECT TOP 1 1 FROM LoggerChannelEntity WHERE (ChannelId = @channelId) AND ...
		/// UNION ALL 
		/// SELECT TOP 1 2 ...</remarks>
		bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel, IPeriod period, AnalysisType analysisType);

        /// <summary>
        /// Store the analog reports.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="analogChannelReports">The report channels.</param>
        /// <returns>The DatabaseIdInfo on success else DatabaseIdInfo.Error.</returns>
        /// <exception cref="System.Exception"> The report couldn't be stored because of this exception.</exception>
        DatabaseIdInfo StoreIfNewAnalogChannelReports(long configurationId, IList<IAnalogChannelReport> analogChannelReports);

		/// <summary>
		/// Gets the analog channel reports.
		/// </summary>
		/// <param name="analogChannel">The analog channel.</param>
        /// <param name="configurationId">The configuration id.</param>
		/// <param name="period">The period.</param>
		/// <param name="analysisType">Type of the analysis.</param>
		/// <param name="useStopTimeOnly">if set to <c>true</c> only the stop time is used.</param>
		/// <param name="maxResults">The max results.</param>
		/// <returns>The list of analog channel report.</returns>
        /// <exception cref="System.Exception"> The report can't read this is problem with the report</exception>
        DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType analysisType, bool useStopTimeOnly, int maxResults = 10000);

        DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, long reportStopId, int maxResults = 10000);
		DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period);
        DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReportsByStopTime(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType kind);
		DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period, AnalysisType kind);

        /// <summary>
        /// Store the digital reports.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="digitalChannelReports">The report channels.</param>
        /// <returns>The DatabaseIdInfo on success else DatabaseIdInfo.Error.</returns>
        DatabaseIdInfo StoreIfNewDigitalChannelReports(long configurationId, IList<IDigitalChannelReport> digitalChannelReports);

        DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, long reportStopId, int maxResults = 10000);

		/// <summary>
		/// Gets the digital channel report.
		/// </summary>
		/// <param name="digitalChannel">The digital channel.</param>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="period">The period.</param>
        /// <returns>A ReportChannelResult.</returns>
        /// <exception cref="System.Exception"> the report can't read this is problem with the report</exception>
        DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period);
        DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReportsByStopTime(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind);
		DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind);
		DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType analysisType, bool useStopTimeOnly, int maxResults = 10000);

        /// <summary>
        /// Stores the external water reports.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="externalWaterReport">The external water reports.</param>
        /// <returns>The DatabaseIdInfo on success else DatabaseIdInfo.Error.</returns>
        DatabaseIdInfo StoreIfNewExternalWaterReport(long configurationId, IExternalWaterReport externalWaterReport);

        DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, long reportStopId, int maxResults = 10000);

		/// <summary>
		/// Gets the external water report channels.
		/// </summary>
		/// <param name="channel">The analysis / external water channel.</param>
		/// <param name="period">The period.</param>
		/// <returns>The list of external water report channel.</returns>
		DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period);
		DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period, AnalysisType kind);

        /// <summary>
        /// Stores the wasteWater reports.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="wasteWaterReport">The wasteWater reports.</param>
        /// <returns>The DatabaseIdInfo on success else DatabaseIdInfo.Error.</returns>
        DatabaseIdInfo StoreIfNewWasteWaterReport(long configurationId, IWasteWaterReport wasteWaterReport);

        DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, long reportStopId, int maxResults = 10000);

		/// <summary>
		/// Gets the wasteWater report channels.
		/// </summary>
		/// <param name="channel">The analysis / external water channel.</param>
		/// <param name="period">The period.</param>
		/// <returns>The list wasteWater report channel.</returns>
        /// <exception cref="System.Exception"> the report cannot read this is problem with the report</exception>
        DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period);
		DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period, AnalysisType kind);

        /// <summary>
        /// Store the alarm report.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="alarmReports">The alarm report entities.</param>
        /// <returns>The database id info.</returns>
        DatabaseIdInfo StoreIfNewAlarmReports(long configurationId, IList<IAlarmReport> alarmReports);

        DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, long reportStopId, int maxResults = 10000);

		/// <summary>
		/// Gets the alarm report.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		/// <param name="period">The period.</param>
		/// <returns>The list of alarm reports.</returns>
		DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period);
		DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period, AnalysisType kind);

        /// <summary>
        /// Get all reportbase
        /// </summary>
        /// <param name="configDatabaseId">The configuration database id.</param>
        /// <param name="analysisType">The analysis type.</param>
        /// <param name="reportStopId">The highest known reportId.</param>
        /// <param name="maxResults">The maximum amount of results the method should return.</param>
        /// <returns>The list of reports.</returns>
        DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType, long reportStopId, int maxResults = 10000);

        /// <summary>
        /// Get all reportbase
        /// </summary>
        /// <param name="configDatabaseId">The configuration database id.</param>
        /// <param name="analysisType">The analysis type.</param>
        /// <param name="channel">The channel to read the report for</param>
        /// <param name="reportStopId">The highest known reportId.</param>
        /// <param name="maxResults">The maximum amount of results the method should return.</param>
        /// <returns>The list of reports.</returns>
        DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType, IChannel channel, long reportStopId, int maxResults = 10000);

        /// <summary>
        /// Stores the device events.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="deviceEvents">The device events.</param>
        /// <returns>The database id info.</returns>
        DatabaseIdInfo StoreIfNewDeviceEvents(long configurationId, IList<IDeviceEvent> deviceEvents);

        /// <summary>
        /// Gets the device events.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="stopTime">The stop time.</param>
        /// <returns>The list of device event.</returns>
        DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, DateTime startTime, DateTime stopTime);
        DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, IPeriod timeslot, int maxResults);
        DatabaseResultList<IDeviceEvent> GetDeviceEvents(long configDatabaseId, long eventStopId, int maxResults = 10000);

        /// <summary>
        /// Stores the logbook if it is new.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        /// <param name="deviceLogFiles">The device log files.</param>
        void StoreIfNewLogbookEntry(long configurationId, IList<ILogbook> deviceLogFiles);

        /// <summary>
        /// Gets the logbook entries.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="timeslot">The timeslot.</param>
        /// <returns>The list of logbook entries.</returns>
        DatabaseResultList<ILogbook> GetLogbookEntries(IConfiguration configuration, IPeriod timeslot);

        /// <summary>
        /// Gets the size of the event.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The size of the event.</returns>
        long GetEventSize(IDevice device);

        /// <summary>
        /// Gets the size of the logbook.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The size of the logbook.</returns>
        long GetLogbookSize(IDevice device);

        /// <summary>
        /// Gets the size of the analog value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The size of the analog value.</returns>
        long GetAnalogValueSize(IDevice device);

        /// <summary>
        /// Gets the size of the digital value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The size of the digital value.</returns>
        long GetDigitalValueSize(IDevice device);

        /// <summary>
        /// Gets the size of the analog channel report.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The size of the analog channel report.</returns>
        long GetAnalogChannelReportSize(IDevice device);

        /// <summary>
        /// Gets the size of the digital channel report.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The size of the digital channel report.</returns>
        long GetDigitalChannelReportSize(IDevice device);
    }
	#endregion
}
