/*
 * Turns the reports held in a device data block into the application's report and batch entities,
 * and sends each one to one of two places. Analog, digital and alarm reports from the DataManager
 * compact and recorder families are appended to lists on the ConfigurationData passed in. External
 * water, waste water and batch reports are written at once through IMeasurementDatabaseLayer, and
 * the ID range each write returns is folded into databaseData.DatabaseIds by UpdateReportIds.
 * ParseReports picks a parser for each report by its type and threads one RecordStateType through
 * every parser. A missing channel, limit or batch setting raises NoErrors to RecoverableError and
 * processing goes on, while any exception from a database write is kept in LastException and ends
 * the run with UnrecoverableError. Private mapping helpers turn device enums into database enums;
 * for values they do not know, they log a fatal message and return a fallback.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

#endregion

namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// Converts reports from DeviceAccess objects to corresponding FlowData objects.
    /// </summary>
    internal class ReportConversion
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly EventLogger s_logger = EventLogger.Instance;

        /// <summary>
        /// Database service instance.
        /// </summary>
        private readonly IDatabaseService _databaseService;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public ReportConversion(IDatabaseService databaseService)
        {
            // The service is kept so that each ParseReports call can read its
            // MeasurementDatabaseLayer. The layer itself is fetched again on every call rather
            // than cached here.
            _databaseService = databaseService;
        }

        /// <summary>
        /// Converts all reports contained in the given data block to corresponding flow data reports.
        /// </summary>
        public RecordStateType ParseReports(IDeviceDataBlock dataBlock, ConfigurationData databaseData)
        {
            // Walks dataBlock.Reports once, in order, and returns the combined state. The state
            // starts at NoErrors and only moves upward: recoverable problems set RecoverableError,
            // and the first UnrecoverableError from a database-writing parser stops the loop at
            // once. Any later reports in the block are then left unprocessed. Reports handled
            // before that point stay where they went, either appended to databaseData or already
            // written to the database, so a failed run can leave partial results behind.
            var reports = dataBlock.Reports;
            // Fetched once before the loop and handed to every parser that writes directly, so all
            // writes made in one call go through the same layer instance.
            var measurementLayer = _databaseService.MeasurementDatabaseLayer;
            // Shared by all parser calls below. The list-building parsers get it by value and
            // return an updated copy. The database parsers take it by ref and may also change it
            // in place. In both cases the return value is assigned back to this variable.
            RecordStateType resultInfo = RecordStateType.NoErrors;

            // build a dictionary of limits, because an alarm report only contains a limit number
            // instead of the limit itself
            // Note: that several limits can share the same number.
            var limitDictionary = new Dictionary<ushort, ILimit>(databaseData.Configuration.Limits.Count);
            // Only the first limit with a given Number is kept. Each later limit with the same
            // Number is logged as a warning and dropped, so alarm reports always resolve to the
            // earliest matching entry in Configuration.Limits. Example: limits A (Number 5) and B
            // (Number 5), in that order, give limitDictionary[5] == A and one warning. ContainsKey
            // is checked first because Dictionary.Add throws ArgumentException on a duplicate key,
            // which would end the whole conversion.
            foreach (ILimit limit in databaseData.Configuration.Limits)
            {
                if (!limitDictionary.ContainsKey(limit.Number))
                {
                    limitDictionary.Add(limit.Number, limit);
                }
                else
                {
                    s_logger.Warn("ReportConversion::ParseReports - duplicate limit entry");
                }
            }

            // Each report is tested against the known types in a fixed order; the first cast that
            // succeeds picks the parser, and continue skips the remaining tests.
            // DeviceBatchReportBase is tested last, so a type that would satisfy both an earlier
            // test and that base class goes to the earlier branch. Reordering these tests can
            // therefore change which parser handles a report.
            foreach (var finishedReport in reports)
            {
                var dataManagerCompactAnalogReport = finishedReport as DataManagerCompactAnalogReport;
                if (dataManagerCompactAnalogReport != null)
                {
                    // The first four branches (two DataManager compact, two recorder) only append
                    // to lists on databaseData and never return UnrecoverableError. Their result
                    // is therefore taken without the early-exit check that the database-writing
                    // branches need.
                    resultInfo = ParseDataManagerCompactAnalogReport(dataManagerCompactAnalogReport, databaseData, resultInfo);
                    continue;
                }

                var dataManagerCompactBatchReport = finishedReport as DataManagerCompactBatchReport;
                if (dataManagerCompactBatchReport != null)
                {
                    resultInfo = ParseDataManagerCompactBatchReport(dataManagerCompactBatchReport, databaseData, resultInfo);
                    continue;
                }

                // Recorder analog and digital reports are told apart here by report type alone.
                // Each parser then checks the configured channel's IsAnalog flag, so a report that
                // meets the wrong kind of channel is rejected there rather than converted.
                var recorderAnalogReport = finishedReport as RecorderAnalogReport;
                if (recorderAnalogReport != null)
                {
                    resultInfo = ParseRecorderAnalogReport(recorderAnalogReport, databaseData, resultInfo);
                    continue;
                }

                var recorderDigitalReport = finishedReport as RecorderDigitalReport;
                if (recorderDigitalReport != null)
                {
                    resultInfo = ParseRecorderDigitalReport(recorderDigitalReport, databaseData, resultInfo);
                    continue;
                }

                var memographMAlarmReport = finishedReport as MemographMAlarmReport;
                if (memographMAlarmReport != null)
                {
                    // Alarm reports are the only ones given the limit dictionary, because they
                    // carry a limit number instead of a limit object.
                    resultInfo = ParseMemographMAlarmReport(memographMAlarmReport, limitDictionary, databaseData, resultInfo);
                    continue;
                }

                var memographM_RSG45AlarmReport = finishedReport as MemographM_RSG45AlarmReport;
                if (memographM_RSG45AlarmReport != null)
                {
                    resultInfo = ParseMemographMRsg45AlarmReport(memographM_RSG45AlarmReport, limitDictionary, databaseData, resultInfo);
                    continue;
                }

                var memographExternalWaterReport = finishedReport as MemographExternalWaterReport;
                if (memographExternalWaterReport != null)
                {
                    // From this branch on, each parser writes to the database. An
                    // UnrecoverableError returns from ParseReports immediately, so no report after
                    // a failed write is stored, and LastException holds the cause for the caller.
                    // A RecoverableError from the same parser, such as a missing channel, does not
                    // stop the loop.
                    resultInfo = this.ParseMemographExternalWaterReport(memographExternalWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographSExternalWaterReport = finishedReport as MemographSExternalWaterReport;
                if (memographSExternalWaterReport != null)
                {
                    resultInfo = this.ParseMemographSExternalWaterReport(memographSExternalWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographMExternalWaterReport = finishedReport as MemographMExternalWaterReport;
                if (memographMExternalWaterReport != null)
                {
                    resultInfo = this.ParseMemographMExternalWaterReport(memographMExternalWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographM_RSG45ExternalWaterReport = finishedReport as MemographM_RSG45ExternalWaterReport;
                if (memographM_RSG45ExternalWaterReport != null)
                {
                    resultInfo = this.ParseMemographMRsg45ExternalWaterReport(memographM_RSG45ExternalWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographWasteWaterReport = finishedReport as MemographWasteWaterReport;
                if (memographWasteWaterReport != null)
                {
                    resultInfo = this.ParseMemographWasteWaterReport(memographWasteWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographSWasteWaterReport = finishedReport as MemographSWasteWaterReport;
                if (memographSWasteWaterReport != null)
                {
                    resultInfo = this.ParseMemographSWasteWaterReport(memographSWasteWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographMWasteWaterReport = finishedReport as MemographMWasteWaterReport;
                if (memographMWasteWaterReport != null)
                {
                    resultInfo = this.ParseMemographMWasteWaterReport(memographMWasteWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                var memographM_RSG45WasteWaterReport = finishedReport as MemographM_RSG45WasteWaterReport;
                if (memographM_RSG45WasteWaterReport != null)
                {
                    resultInfo = this.ParseMemographMRsg45WasteWaterReport(memographM_RSG45WasteWaterReport, measurementLayer, databaseData, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                // Tested after all concrete water and waste water types, so any batch report
                // subtype ends up here. ParseDeviceBatchReport then separates the subtypes it
                // knows and treats the rest with defaults.
                var deviceBatchReport = finishedReport as DeviceBatchReportBase;
                if (deviceBatchReport != null)
                {
                    resultInfo = this.ParseDeviceBatchReport(deviceBatchReport, databaseData, measurementLayer, ref resultInfo);
                    if (resultInfo == RecordStateType.UnrecoverableError)
                    {
                        return resultInfo;
                    }
                    continue;
                }

                // A report that matched none of the tests is logged with its runtime type name,
                // but it does not change resultInfo. A block whose only problem is an unknown
                // report type therefore still returns NoErrors, and the loop goes on with the next
                // report.
                var errorString = String.Format(
                    CultureInfo.InvariantCulture, 
                    "ReportConversion::ParseReports: Unknown report type {0}", 
                    finishedReport.GetType());

                // Logged at Fatal level even though processing continues; the report is simply not
                // converted anywhere.
                s_logger.Fatal(errorString);
            }

            // Reached only when no database write failed, so the value here is NoErrors or
            // RecoverableError.
            return resultInfo;
        }

        /// <summary>
        /// Last exception thrown by the database service while inserting data.
        /// </summary>
        public Exception LastException { get; private set; }

        /// <summary>
        /// Widens the stored report ID range so that it includes the just inserted data.
        /// </summary>
        /// <param name="databaseData">Current database data.</param>
        /// <param name="databaseIdInfo">Information about the just inserted data.</param>
        public static void UpdateReportIds(ConfigurationData databaseData, DatabaseIdInfo databaseIdInfo)
        {
            // A null info leaves the stored range untouched. The parsers pass each write result
            // straight here without checking it, so this test is the only null guard on that path.
            if (databaseIdInfo == null)
            {
                return;
            }

            // The stop ID only grows: it is taken when unset, and otherwise replaced only by a
            // larger value. Example: with a stored ReportStopId of 200, a StopId of 150 keeps 200
            // and a StopId of 250 makes it 250.
            if (!databaseData.DatabaseIds.ReportStopId.HasValue)
            {
                databaseData.DatabaseIds.ReportStopId = databaseIdInfo.StopId;
            }
            else if (databaseData.DatabaseIds.ReportStopId < databaseIdInfo.StopId)
            {
                databaseData.DatabaseIds.ReportStopId = databaseIdInfo.StopId;
            }

            // The start ID only shrinks, mirroring the stop ID. Example: a stored ReportStartId of
            // 100 becomes 90 for a StartId of 90 and stays 100 for a StartId of 120. Together the
            // two branches keep ReportStartId to ReportStopId as the smallest range that covers
            // every write passed in so far, across all report kinds written by this class.
            if (!databaseData.DatabaseIds.ReportStartId.HasValue)
            {
                databaseData.DatabaseIds.ReportStartId = databaseIdInfo.StartId;
            }
            else if (databaseIdInfo.StartId < databaseData.DatabaseIds.ReportStartId)
            {
                databaseData.DatabaseIds.ReportStartId = databaseIdInfo.StartId;
            }
        }

        /// <summary>
        /// Finds the corresponding database batch setting ID for the given batch number.
        /// </summary>
        /// <returns>Batch setting ID. Or -1 if not found.</returns>
        private static long FindBatchSettingsId(IEnumerable<IBatchSetting> batchSettings, ushort batchNumber)
        {
            // A linear scan that returns the DatabaseId of the first setting that is not a group
            // setting and whose Number equals batchNumber. Group settings are skipped even when
            // their Number matches. Example: settings [group setting 3, single setting 3 with
            // DatabaseId 17] and batchNumber 3 give 17. When several single settings share the
            // number, the earliest in enumeration order wins.
            foreach (var batchSetting in batchSettings)
            {
                if (!batchSetting.IsGroupSetting && batchSetting.Number == batchNumber)
                {
                    return batchSetting.DatabaseId;
                }
            }

            // -1 marks no match. The caller accepts only values greater than zero, so a matching
            // setting whose DatabaseId is 0 is treated the same as no match.
            return -1;
        }

        #region report parsing 

        /// <summary>
        /// Parses a DataManager compact analog report and converts it to corresponding flow data object instances.
        /// Resulting objects are added to the given database data.
        /// </summary>
        private static RecordStateType ParseDataManagerCompactAnalogReport(
            Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalogReportBase dataManagerCompactAnalogReport,
            ConfigurationData databaseData,
            RecordStateType resultInfo)
        {
            // Looks up the configured channel by the report's channel number. A null result is
            // logged and raises the state to RecoverableError without producing a report. This
            // lookup-then-escalate step opens most parsers in this class, and it never lowers an
            // error state that is already set.
            var channelMeasurements = databaseData.GetChannelMeasurements(dataManagerCompactAnalogReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                s_logger.Fatal("ReportConversion::ParseDataManagerCompactAnalogReport - Missing channel information");

                // Only NoErrors is raised. A RecoverableError set by an earlier report stays as it
                // is, so the returned state reflects the worst problem seen so far.
                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // Precision defaults to 0 when the configured device channel is not a
            // DataManagerCompactAnalogChannel. The conversion still goes ahead in that case; only
            // the number of decimals is lost.
            byte commaDigits = 0;

            // The cast yields null for any other device channel class. That null also turns off
            // both counter workarounds below, since each one tests the channel's Typ.
            var dataManagerCompactAnalogChannel = channelMeasurements.DeviceChannel as DataManagerCompactAnalogChannel;
            if (dataManagerCompactAnalogChannel != null)
            {
                commaDigits = (byte)dataManagerCompactAnalogChannel.CommaDigits;
            }

            // The value fields and the counter fields both take State and Limit from the same
            // report fields. Both modes are fixed at EnergyCounter for this device family,
            // whatever the channel type, and the state and limit go through this class's
            // DataManager mappers rather than Conversion.
            var analogChannelReport = new Fdm.Common.BusinessEntities.Reports.AnalogChannelReport()
                                  {
                                      Min = dataManagerCompactAnalogReport.Min,
                                      MinTimestamp = dataManagerCompactAnalogReport.MinTimestamp,
                                      MinTimestampOffset = dataManagerCompactAnalogReport.MinTimeUTCOffset,
                                      Max = dataManagerCompactAnalogReport.Max,
                                      MaxTimestamp = dataManagerCompactAnalogReport.MaxTimestamp,
                                      MaxTimestampOffset = dataManagerCompactAnalogReport.MaxTimeUTCOffset,
                                      Average = dataManagerCompactAnalogReport.Average,
                                      ValueState = MapStateType(dataManagerCompactAnalogReport.State),
                                      ValueLimit = MapLimitType(dataManagerCompactAnalogReport.Limit),
                                      ValueMode = CounterType.EnergyCounter,
                                      CounterMode = CounterType.EnergyCounter,
                                      Counter = dataManagerCompactAnalogReport.Counter,
                                      TotalCounter = dataManagerCompactAnalogReport.TotalCounter,
                                      CounterLimit = MapLimitType(dataManagerCompactAnalogReport.Limit),
                                      CounterState = MapStateType(dataManagerCompactAnalogReport.State),
                                      Precision = commaDigits,
                                      StartTime = dataManagerCompactAnalogReport.Begin,
                                      StartTimeOffset = dataManagerCompactAnalogReport.BeginUTCOffset,
                                      StopTime = dataManagerCompactAnalogReport.End,
                                      StopTimeOffset = dataManagerCompactAnalogReport.EndUTCOffset,
                                  };
            
            // workaround for fixed counter channels in DataManager compact device
            if (dataManagerCompactAnalogReport.ChannelType == Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerChannelTypes.EnergyCounter &&
                dataManagerCompactAnalogReport.ChannelNumber == 3 &&
                dataManagerCompactAnalogChannel != null &&
                dataManagerCompactAnalogChannel.Typ == DataManagerCompactChannelType.EnergyCounter &&
                analogChannelReport.Counter == 0.0)
            {
                // Channel 3, configured as an energy counter, whose Counter arrived as exactly 0.0
                // takes its value from Count instead and is shown without decimals. Example:
                // Counter 0.0, Count 42 and CommaDigits 2 give Counter 42 and Precision 0. A
                // nonzero Counter such as 5.5 is left alone. The null test on the device channel
                // earlier in the condition keeps the Typ access from throwing.
                analogChannelReport.Counter = dataManagerCompactAnalogReport.Count;
                analogChannelReport.Precision = 0;
            }
            // The same substitution for channel 2, except that the configured device channel must
            // be a PulseCounter while the report still declares an EnergyCounter channel type. The
            // two conditions can never both hold for one report, because they require different
            // channel numbers.
            if (dataManagerCompactAnalogReport.ChannelType == Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerChannelTypes.EnergyCounter &&
                dataManagerCompactAnalogReport.ChannelNumber == 2 &&
                dataManagerCompactAnalogChannel != null &&
                dataManagerCompactAnalogChannel.Typ == DataManagerCompactChannelType.PulseCounter &&
                analogChannelReport.Counter == 0.0)
            {
                analogChannelReport.Counter = dataManagerCompactAnalogReport.Count;
                analogChannelReport.Precision = 0;
            }

            // map analysis kind
            var analysisKind = MapAnalysisType(dataManagerCompactAnalogReport.Type);
            // Only an Interval kind is refined: the report's Interval field then decides the
            // specific kind. Every other kind is used as MapAnalysisType returns it. The refined
            // value is also what the duplicate check below compares.
            if (analysisKind == AnalysisType.Interval)
            {
                // provides interval length
                analysisKind = Conversion.MapDataManagerAnalysisInterval(dataManagerCompactAnalogReport.Interval);
            }

            // These properties are set after the initializer because analysisKind has to be
            // resolved first.
            analogChannelReport.AnalysisKind = analysisKind;
            // Channel is the configured channel entity from channelMeasurements, not the device
            // channel. The duplicate check compares it with Equals.
            analogChannelReport.Channel = channelMeasurements.Channel;
            // Every entity built in this class is marked DataComplete; nothing here sets any other
            // integrity value.
            analogChannelReport.DataIntegrity = DataIntegrityType.DataComplete;
            analogChannelReport.IsAdditionalHour = dataManagerCompactAnalogReport.IsHour25;
            analogChannelReport.TimePeriod = dataManagerCompactAnalogReport.Period;
            
            // Checks against every report already collected in databaseData, including ones added
            // earlier in this same call. Two reports count as the same when the start and stop
            // times, both offsets, the analysis kind and the channel all match; Min, Max, Counter
            // and the other values are not compared. A match drops the new report and leaves
            // resultInfo unchanged, so a duplicate is not an error. The scan is linear, so its
            // cost grows with the number of collected reports.
            foreach (var existingEntry in databaseData.AnalogChannelReports)
            {
                // check if the identical entry already exists
                if 
                    (
                        existingEntry.StartTime == analogChannelReport.StartTime &&
                        existingEntry.StartTimeOffset == analogChannelReport.StartTimeOffset &&
                        existingEntry.StopTime == analogChannelReport.StopTime &&
                        existingEntry.StopTimeOffset == analogChannelReport.StopTimeOffset &&
                        existingEntry.AnalysisKind == analysisKind &&
                        existingEntry.Channel.Equals(analogChannelReport.Channel)
                    )
                {
                    return resultInfo;
                }
            }

            // Only appended. Nothing in this method writes the entry to the database; it stays in
            // databaseData.AnalogChannelReports for the caller.
            databaseData.AnalogChannelReports.Add(analogChannelReport);

            return resultInfo;
        }

        /// <summary>
        /// Parses a DataManager compact batch report and converts it to corresponding flow data object instances.
        /// Resulting objects are added to the given database data.
        /// </summary>
        private static RecordStateType ParseDataManagerCompactBatchReport(
            DataManagerCompactBatchReport dataManagerCompactBatchReport,
            ConfigurationData databaseData,
            RecordStateType resultInfo)
        {
            // Follows the same steps as the compact analog parser: channel lookup, precision from
            // the compact channel, mapped state and limit, interval refinement and the duplicate
            // check. It adds the batch name, number and state through BatchInformation, and it
            // leaves out the counter substitution for channels 2 and 3.
            var channelMeasurements = databaseData.GetChannelMeasurements(dataManagerCompactBatchReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                s_logger.Fatal("ReportConversion::ParseDataManagerCompactAnalogReport - Missing channel information");

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            byte commaDigits = 0;

            var dataManagerCompactAnalogChannel = channelMeasurements.DeviceChannel as DataManagerCompactAnalogChannel;
            if (dataManagerCompactAnalogChannel != null)
            {
                commaDigits = (byte)dataManagerCompactAnalogChannel.CommaDigits;
            }

            // The batch information is built first so it can be set inside the report's
            // initializer. Its Status comes from MapDataManagerBatchState, which is a plain
            // numeric cast of the device batch state.
            var batchAnalogChannelReport = new Fdm.Common.BusinessEntities.Reports.AnalogChannelReportBatch()
                                               {
                                                   BatchName = dataManagerCompactBatchReport.BatchName,
                                                   BatchNumber = dataManagerCompactBatchReport.BatchNumber,
                                                   Status = MapDataManagerBatchState(dataManagerCompactBatchReport.BatchState)
                                               };

            // The measurement fields are filled exactly as in the compact analog parser, including
            // EnergyCounter for both modes. Only BatchInformation is added.
            var analogChannelReport = new Fdm.Common.BusinessEntities.Reports.AnalogChannelReport
                {
                    Min = dataManagerCompactBatchReport.Min,
                    MinTimestamp = dataManagerCompactBatchReport.MinTimestamp,
                    MinTimestampOffset = dataManagerCompactBatchReport.MinTimeUTCOffset,
                    Max = dataManagerCompactBatchReport.Max,
                    MaxTimestamp = dataManagerCompactBatchReport.MaxTimestamp,
                    MaxTimestampOffset = dataManagerCompactBatchReport.MaxTimeUTCOffset,
                    Average = dataManagerCompactBatchReport.Average,
                    ValueState = MapStateType(dataManagerCompactBatchReport.State),
                    ValueLimit = MapLimitType(dataManagerCompactBatchReport.Limit),
                    ValueMode = CounterType.EnergyCounter,
                    CounterMode = CounterType.EnergyCounter,
                    Counter = dataManagerCompactBatchReport.Counter,
                    TotalCounter = dataManagerCompactBatchReport.TotalCounter,
                    CounterLimit = MapLimitType(dataManagerCompactBatchReport.Limit),
                    CounterState = MapStateType(dataManagerCompactBatchReport.State),
                    Precision = commaDigits,
                    StartTime = dataManagerCompactBatchReport.Begin,
                    StartTimeOffset = dataManagerCompactBatchReport.BeginUTCOffset,
                    StopTime = dataManagerCompactBatchReport.End,
                    StopTimeOffset = dataManagerCompactBatchReport.EndUTCOffset,
                    BatchInformation = batchAnalogChannelReport
                };
            
            // map analysis kind
            var analysisKind = MapAnalysisType(dataManagerCompactBatchReport.Type);
            if (analysisKind == AnalysisType.Interval)
            {
                // provides interval length
                analysisKind = Conversion.MapDataManagerAnalysisInterval(dataManagerCompactBatchReport.Interval);
            }

            analogChannelReport.AnalysisKind = analysisKind;
            analogChannelReport.Channel = channelMeasurements.Channel;
            analogChannelReport.DataIntegrity = DataIntegrityType.DataComplete;
            analogChannelReport.IsAdditionalHour = dataManagerCompactBatchReport.IsHour25;
            analogChannelReport.TimePeriod = dataManagerCompactBatchReport.Period;
            
            // The same duplicate test as for analog reports. Batch fields are not part of the
            // comparison, so two batch reports for the same channel, time range and kind collapse
            // into the first one even if their batch names or numbers differ. A compact batch
            // report can also match an analog report collected earlier, because both go into the
            // same list.
            foreach (var existingEntry in databaseData.AnalogChannelReports)
            {
                // check if the identical entry already exists
                if 
                    (
                        existingEntry.StartTime == analogChannelReport.StartTime &&
                        existingEntry.StartTimeOffset == analogChannelReport.StartTimeOffset &&
                        existingEntry.StopTime == analogChannelReport.StopTime &&
                        existingEntry.StopTimeOffset == analogChannelReport.StopTimeOffset &&
                        existingEntry.AnalysisKind == analysisKind &&
                        existingEntry.Channel.Equals(analogChannelReport.Channel)
                    )
                {
                    return resultInfo;
                }
            }

            // The batch report shares AnalogChannelReports with plain analog reports and can be
            // told apart only by its non-null BatchInformation.
            databaseData.AnalogChannelReports.Add(analogChannelReport);

            return resultInfo;
        }

        /// <summary>
        /// Parses a recorder analog report and converts it to corresponding flow data object instances.
        /// Resulting objects are added to the given database data.
        /// </summary>
        private static RecordStateType ParseRecorderAnalogReport(
            RecorderAnalogReport analogReport,
            ConfigurationData databaseData,
            RecordStateType resultInfo)
        {
            // Three checks must pass before anything is created: the channel exists, it is marked
            // analog, and its device channel is a RecorderAnalogChannel or a RecorderMathChannel.
            // Each failure logs a fatal message, raises the state to at least RecoverableError and
            // returns without adding a report.
            var channelMeasurements = databaseData.GetChannelMeasurements(analogReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                s_logger.Fatal("ReportConversion::ParseRecorderAnalogReport - Missing channel information");

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // A digital channel registered under this number is rejected rather than converted,
            // and the log message names the channel number so the mismatch can be traced in the
            // configuration.
            if (!channelMeasurements.Channel.IsAnalog)
            {
                s_logger.Fatal("ReportConversion::ParseRecorderAnalogReport: Analog channel expected but digital channel found (channel number " + channelMeasurements.Channel.ChannelNumber + " )");

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // isIntegration stays null unless one of the two device channel casts succeeds. That
            // lets it also serve as the flag for a found device channel, which is tested below.
            bool? isIntegration = null;
            byte commaDigits = 0;

            var recorderAnalogChannel = channelMeasurements.DeviceChannel as RecorderAnalogChannel;
            if (recorderAnalogChannel != null)
            {
                isIntegration = recorderAnalogChannel.IsIntegration;
                commaDigits = (byte)recorderAnalogChannel.CommaDigits;
            }

            // Tested after the analog channel cast. If a device channel satisfied both casts, the
            // math channel's values would replace the analog ones.
            var recorderMathChannel = channelMeasurements.DeviceChannel as RecorderMathChannel;
            if (recorderMathChannel != null)
            {
                isIntegration = recorderMathChannel.IsIntegration;
                commaDigits = (byte)recorderMathChannel.CommaDigits;
            }

            // Without a matching device channel neither the counter mode nor the precision can be
            // chosen, so the report is skipped rather than stored with guessed values.
            if (!isIntegration.HasValue)
            {
                s_logger.Fatal("ReportConversion::ParseRecorderAnalogReport - No matching device channel found.");

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // The value state and limit here come from the recorder overloads on Conversion, not
            // from the DataManager mappers at the end of this class. ValueMode and CounterMode
            // always match each other.
            var analogChannelReport = new Fdm.Common.BusinessEntities.Reports.AnalogChannelReport
                                  {
                                      Min = analogReport.Min,
                                      MinTimestamp = analogReport.MinTimestamp,
                                      MinTimestampOffset = analogReport.MinTimeUTCOffset,
                                      Max = analogReport.Max,
                                      MaxTimestamp = analogReport.MaxTimestamp,
                                      MaxTimestampOffset = analogReport.MaxTimeUTCOffset,
                                      Average = analogReport.Average,
                                      ValueState = Conversion.MapStateType(analogReport.ValueState),
                                      ValueLimit = Conversion.MapLimitType(analogReport.ValueLimit),
                                      // in case we have an integration channel, both counter modes will be set to EnergyCounter
                                      ValueMode = isIntegration.Value ? CounterType.EnergyCounter : CounterType.RunningCounter,
                                      CounterMode = isIntegration.Value ? CounterType.EnergyCounter : CounterType.RunningCounter
                                  };
                                  
            // running counters are always 0
            if (isIntegration.Value)
            {
                // Integration channels keep the device counters together with their own limit and
                // state, which are mapped separately from the value limit and state.
                analogChannelReport.Counter = analogReport.Counter;
                analogChannelReport.TotalCounter = analogReport.TotalCounter;
                analogChannelReport.CounterLimit = Conversion.MapLimitType(analogReport.CounterLimit);
                analogChannelReport.CounterState = Conversion.MapStateType(analogReport.CounterState);
            }
            else
            {
                // Non-integration channels ignore the device counters: both counters become 0.0,
                // the limit Ok and the state NoValue. Example: a report with Counter 12.5 on such
                // a channel is stored with Counter 0.0.
                analogChannelReport.Counter = 0.0;
                analogChannelReport.TotalCounter = 0.0;
                analogChannelReport.CounterLimit = LimitType.Ok;
                analogChannelReport.CounterState = StateType.NoValue;
            }
            // Set for both branches from the CommaDigits found above.
            analogChannelReport.Precision = commaDigits;

            analogChannelReport.StartTime = analogReport.Begin;
            analogChannelReport.StartTimeOffset = analogReport.BeginUTCOffset;
            analogChannelReport.StopTime = analogReport.End;
            analogChannelReport.StopTimeOffset = analogReport.EndUTCOffset;
            // Unlike the DataManager compact parsers, an Interval kind is stored as is here,
            // without refinement by interval length.
            analogChannelReport.AnalysisKind = MapAnalysisType(analogReport.Type);
            analogChannelReport.Channel = channelMeasurements.Channel;
            analogChannelReport.DataIntegrity = DataIntegrityType.DataComplete;
            analogChannelReport.IsAdditionalHour = analogReport.IsHour25;
            analogChannelReport.TimePeriod = analogReport.Period;

            // Appended without the duplicate check used by the compact parsers, so every recorder
            // analog report that passes the checks adds one entry, even one equal to an earlier
            // entry.
            databaseData.AnalogChannelReports.Add(analogChannelReport);

            return resultInfo;
        }

        /// <summary>
        /// Parses a recorder digital report and converts it to corresponding flow data object instances.
        /// Resulting objects are added to the given database data.
        /// </summary>
        private static RecordStateType ParseRecorderDigitalReport(
            RecorderDigitalReport digitalReport,
            ConfigurationData databaseData,
            RecordStateType resultInfo)
        {
            // Mirrors the recorder analog checks but requires a channel that is not analog. A
            // missing RecorderDigitalChannel or RecorderMathChannel is not an error here, unlike
            // in the analog parser: precision simply stays 0 and the report is still added.
            var channelMeasurements = databaseData.GetChannelMeasurements(digitalReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                s_logger.Fatal("ReportConversion::ParseRecorderDigitalReport: RecorderDigitalReport - Missing channel information");

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            if (channelMeasurements.Channel.IsAnalog)
            {
                s_logger.Fatal("ReportConversion::ParseRecorderDigitalReport: Digital channel expected but analog channel found (channel number " + channelMeasurements.Channel.ChannelNumber + " )");

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            byte commaDigits = 0;

            // Checked in turn against the digital and the math channel class; either one may
            // supply the precision.
            var recorderDigitalChannel = channelMeasurements.DeviceChannel as RecorderDigitalChannel;
            if (recorderDigitalChannel != null)
            {
                commaDigits = (byte)recorderDigitalChannel.CommaDigits;
            }

            // If both casts matched, the math channel's CommaDigits would win because it is
            // applied second.
            var recorderMathChannel = channelMeasurements.DeviceChannel as RecorderMathChannel;
            if (recorderMathChannel != null)
            {
                commaDigits = (byte)recorderMathChannel.CommaDigits;
            }

            // A digital report carries only counter fields. The counter limit goes through
            // Conversion's recorder overload, and the counter mode comes from the device's value
            // mode through MapCounterType, which falls back to EnergyCounter for an unknown mode.
            var digitalChannelReport = new Fdm.Common.BusinessEntities.Reports.DigitalChannelReport
                                       {
                                           Counter = digitalReport.Counter,
                                           TotalCounter = digitalReport.TotalCounter,
                                           CounterLimit = Conversion.MapLimitType(digitalReport.Limit),
                                           CounterMode = MapCounterType(digitalReport.Mode)
                                       };
            // The counter state is always NoValue for digital reports, whatever the device report
            // contains.
            digitalChannelReport.CounterState = StateType.NoValue;

            digitalChannelReport.Precision = commaDigits;

            digitalChannelReport.StartTime = digitalReport.Begin;
            digitalChannelReport.StartTimeOffset = digitalReport.BeginUTCOffset;
            digitalChannelReport.StopTime = digitalReport.End;
            digitalChannelReport.StopTimeOffset = digitalReport.EndUTCOffset;
            digitalChannelReport.AnalysisKind = MapAnalysisType(digitalReport.Type);
            digitalChannelReport.Channel = channelMeasurements.Channel;
            digitalChannelReport.DataIntegrity = DataIntegrityType.DataComplete;
            digitalChannelReport.IsAdditionalHour = digitalReport.IsHour25;
            digitalChannelReport.TimePeriod = digitalReport.Period;

            // Added to DigitalChannelReports with no duplicate check; each accepted report adds
            // one entry.
            databaseData.DigitalChannelReports.Add(digitalChannelReport);

            return resultInfo;
        }

        /// <summary>
        /// Parses a MemographM alarm report and converts it to corresponding flow data object instances.
        /// Resulting objects are added to the given database data.
        /// </summary>
        private static RecordStateType ParseMemographMAlarmReport(
            MemographMAlarmReport alarmReport,
            IDictionary<ushort, ILimit> limits,
            ConfigurationData databaseData,
            RecordStateType resultInfo)
        {
            // The report's ChannelNumber is used as the key into the limit dictionary built in
            // ParseReports. Because that dictionary keeps only the first limit per number, the
            // report always links to that first limit. A missing key logs a fatal message with the
            // number and raises the state to RecoverableError without adding an alarm.
            ILimit limit;
            if (!limits.TryGetValue(alarmReport.ChannelNumber, out limit))
            {
                var errorString = String.Format(
                    CultureInfo.InvariantCulture, 
                    "DeviceAccessService::StoreReportsAndBatchs: MemographMAlarmReport - Missing limit information : {0}", 
                    alarmReport.ChannelNumber);

                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // FailureCount and FailureDuration are cast to uint. An alarm entity carries no
            // channel of its own, only the resolved limit and the time window.
            var alarmReportResult = new Fdm.Common.BusinessEntities.Reports.AlarmReport
                {
                    FailureCount = (uint)alarmReport.LimitFailureCount,
                    FailureDuration = (uint)alarmReport.LimitFailureTimeSpan,
                    Limit = limit,
                    StartTime = alarmReport.Begin,
                    StartTimeOffset = alarmReport.BeginUTCOffset,
                    StopTime = alarmReport.End,
                    StopTimeOffset = alarmReport.EndUTCOffset,
                    AnalysisKind = MapAnalysisType(alarmReport.Type),
                    DataIntegrity = DataIntegrityType.DataComplete,
                    IsAdditionalHour = alarmReport.IsHour25,
                    TimePeriod = alarmReport.Period
                };

            // Appended to AlarmReports without a duplicate check and not written to the database
            // here.
            databaseData.AlarmReports.Add(alarmReportResult);

            return resultInfo;
        }

        /// <summary>
        /// Parses a MemographM_RSG45 alarm report and converts it to corresponding flow data object instances.
        /// Resulting objects are added to the given database data.
        /// </summary>
        private static RecordStateType ParseMemographMRsg45AlarmReport(
            MemographM_RSG45AlarmReport alarmReport,
            IDictionary<ushort, ILimit> limits,
            ConfigurationData databaseData,
            RecordStateType resultInfo)
        {
            // Does the same lookup and mapping as the MemographM alarm parser, for the RSG45
            // report type; apart from the accepted type, only the logged text differs.
            ILimit limit;
            if (!limits.TryGetValue(alarmReport.ChannelNumber, out limit))
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::ParseMemographMRsg45AlarmReport: MemographM_RSG45AlarmReport - Missing limit information : {0}", alarmReport.ChannelNumber);
                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // Limit is the ILimit instance taken from the dictionary, so all alarm reports that
            // resolve to the same number refer to the same object.
            var alarmReportResult = new Fdm.Common.BusinessEntities.Reports.AlarmReport
                                  {
                                      FailureCount = (uint)alarmReport.LimitFailureCount,
                                      FailureDuration = (uint)alarmReport.LimitFailureTimeSpan,
                                      Limit = limit,
                                      StartTime = alarmReport.Begin,
                                      StartTimeOffset = alarmReport.BeginUTCOffset,
                                      StopTime = alarmReport.End,
                                      StopTimeOffset = alarmReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(alarmReport.Type),
                                      DataIntegrity = DataIntegrityType.DataComplete, 
                                      IsAdditionalHour = alarmReport.IsHour25,
                                      TimePeriod = alarmReport.Period
                                  };

            databaseData.AlarmReports.Add(alarmReportResult);

            return resultInfo;
        }

        /// <summary>
        /// Parses a memograph external water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographExternalWaterReport(
            MemographExternalWaterReport externalWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // After the channel check, the report is written at once through the measurement layer
            // under the configuration's DatabaseId instead of being collected in databaseData.
            // Because resultInfo is passed by ref, raising it to RecoverableError here also
            // updates the caller's variable before the return value is assigned back to it.
            var channelMeasurements = databaseData.GetChannelMeasurements(externalWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::StoreReportsAndBatchs: MemographExternalWaterReport - Missing channel information for channel {0}", externalWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // An external water report carries one Amount and one State. The rest of its fields
            // set the time window, analysis kind and channel, as for the other report entities.
            var externalWaterReportResult = new Fdm.Common.BusinessEntities.Reports.ExternalWaterReport
                                  {
                                      Amount = externalWaterReport.Amount,
                                      State = Conversion.MapStateType(externalWaterReport.State),
                                      StartTime = externalWaterReport.Begin,
                                      StartTimeOffset = externalWaterReport.BeginUTCOffset,
                                      StopTime = externalWaterReport.End,
                                      StopTimeOffset = externalWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(externalWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = externalWaterReport.IsHour25,
                                      TimePeriod = externalWaterReport.Period
                                  };

            try
            {
                // One write per report. The returned DatabaseIdInfo is handed to UpdateReportIds,
                // which handles null, so the stored ID range widens only when the write returns
                // info.
                var databaseIdInfo = measurementLayer.StoreIfNewExternalWaterReport(databaseData.Configuration.DatabaseId, externalWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                // DatabaseException is caught before Exception because C# requires the more
                // specific type first. Both handlers do the same thing: keep the exception in
                // LastException and return UnrecoverableError, which makes ParseReports stop at
                // once. LastException is not cleared after a successful write, so it keeps the
                // most recent failure across calls.
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            // On success the incoming state is returned unchanged; a successful write never lowers
            // an earlier RecoverableError.
            return resultInfo;
        }

        /// <summary>
        /// Parses a memograph_S external water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographSExternalWaterReport(
            MemographSExternalWaterReport externalWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // Identical to the memograph external water parser apart from the report type it
            // accepts and the logged text; the entity, write call, ID update and error handling
            // are the same.
            var channelMeasurements = databaseData.GetChannelMeasurements(externalWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::StoreReportsAndBatchs: MemographSExternalWaterReport - Missing channel information for channel {0}", externalWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);
            
                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            var externalWaterReportResult = new Fdm.Common.BusinessEntities.Reports.ExternalWaterReport
                                  {
                                      Amount = externalWaterReport.Amount,
                                      State = Conversion.MapStateType(externalWaterReport.State),
                                      StartTime = externalWaterReport.Begin,
                                      StartTimeOffset = externalWaterReport.BeginUTCOffset,
                                      StopTime = externalWaterReport.End,
                                      StopTimeOffset = externalWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(externalWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = externalWaterReport.IsHour25,
                                      TimePeriod = externalWaterReport.Period
                                  };

            try
            {
                var databaseIdInfo = measurementLayer.StoreIfNewExternalWaterReport(databaseData.Configuration.DatabaseId, externalWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a MemographM external water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographMExternalWaterReport(
            MemographMExternalWaterReport externalWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // The MemographM variant of the external water path: the same channel check, mapping,
            // single write and UnrecoverableError on any exception.
            var channelMeasurements = databaseData.GetChannelMeasurements(externalWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::StoreReportsAndBatchs: MemographMExternalWaterReport - Missing channel information for channel {0}", externalWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            var externalWaterReportResult = new Fdm.Common.BusinessEntities.Reports.ExternalWaterReport
                                  {
                                      Amount = externalWaterReport.Amount,
                                      State = Conversion.MapStateType(externalWaterReport.State),
                                      StartTime = externalWaterReport.Begin,
                                      StartTimeOffset = externalWaterReport.BeginUTCOffset,
                                      StopTime = externalWaterReport.End,
                                      StopTimeOffset = externalWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(externalWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = externalWaterReport.IsHour25,
                                      TimePeriod = externalWaterReport.Period
                                  };

            try
            {
                var databaseIdInfo = measurementLayer.StoreIfNewExternalWaterReport(databaseData.Configuration.DatabaseId, externalWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a MemographM_RSG45 external water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographMRsg45ExternalWaterReport(
            MemographM_RSG45ExternalWaterReport externalWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // The RSG45 variant of the external water path; unlike the waste water RSG45 parser,
            // no extra offsets are involved, so the mapping matches the other external water
            // parsers field for field.
            var channelMeasurements = databaseData.GetChannelMeasurements(externalWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::ParseMemographMRsg45ExternalWaterReport: ParseMemographMRsg45ExternalWaterReport - Missing channel information for channel {0}", externalWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);
            
                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            var externalWaterReportResult = new Fdm.Common.BusinessEntities.Reports.ExternalWaterReport
                                  {
                                      Amount = externalWaterReport.Amount,
                                      State = Conversion.MapStateType(externalWaterReport.State),
                                      StartTime = externalWaterReport.Begin,
                                      StartTimeOffset = externalWaterReport.BeginUTCOffset,
                                      StopTime = externalWaterReport.End,
                                      StopTimeOffset = externalWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(externalWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = externalWaterReport.IsHour25,
                                      TimePeriod = externalWaterReport.Period
                                  };

            try
            {
                var databaseIdInfo = measurementLayer.StoreIfNewExternalWaterReport(databaseData.Configuration.DatabaseId, externalWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a memograph_S waste water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographSWasteWaterReport(
            MemographSWasteWaterReport wasteWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // Checks the channel, then makes an immediate StoreIfNewWasteWaterReport call with the
            // same ID range update and exception handling as the external water parsers.
            var channelMeasurements = databaseData.GetChannelMeasurements(wasteWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::StoreReportsAndBatchs: MemographSWasteWaterReport - Missing channel information for channel {0}", wasteWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // This report type supplies no offsets for the min and max timestamps, so both are
            // stored as TimeSpan.Zero, while the begin and end offsets come from the report.
            var wasteWaterReportResult = new Fdm.Common.BusinessEntities.Reports.WasteWaterReport
                                  {
                                      Min = wasteWaterReport.MinValue,
                                      MinTimestamp = wasteWaterReport.MinTimeStamp,
                                      MinTimestampOffset = TimeSpan.Zero,
                                      Max = wasteWaterReport.MaxValue,
                                      MaxTimestamp = wasteWaterReport.MaxTimeStamp,
                                      MaxTimestampOffset = TimeSpan.Zero,
                                      State = Conversion.MapStateType(wasteWaterReport.State),
                                      StartTime = wasteWaterReport.Begin,
                                      StartTimeOffset = wasteWaterReport.BeginUTCOffset,
                                      StopTime = wasteWaterReport.End,
                                      StopTimeOffset = wasteWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(wasteWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = wasteWaterReport.IsHour25,
                                      TimePeriod = wasteWaterReport.Period
                                  };

            try
            {
                // Waste water entities go through StoreIfNewWasteWaterReport rather than the
                // external water call, under the same configuration DatabaseId.
                var databaseIdInfo = measurementLayer.StoreIfNewWasteWaterReport(databaseData.Configuration.DatabaseId, wasteWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a memograph waste water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographWasteWaterReport(
            MemographWasteWaterReport wasteWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // The memograph waste water variant; it differs from the MemographS one only in the
            // report type accepted and the logged text.
            var channelMeasurements = databaseData.GetChannelMeasurements(wasteWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::StoreReportsAndBatchs: MemographWasteWaterReport - Missing channel information for channel {0}", wasteWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);
                
                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // The min and max timestamp offsets are fixed at zero here too, as in the MemographS
            // variant.
            var wasteWaterReportResult = new Fdm.Common.BusinessEntities.Reports.WasteWaterReport
                                  {
                                      Min = wasteWaterReport.MinValue,
                                      MinTimestamp = wasteWaterReport.MinTimeStamp,
                                      MinTimestampOffset = TimeSpan.Zero,
                                      Max = wasteWaterReport.MaxValue,
                                      MaxTimestamp = wasteWaterReport.MaxTimeStamp,
                                      MaxTimestampOffset = TimeSpan.Zero,
                                      State = Conversion.MapStateType(wasteWaterReport.State),
                                      StartTime = wasteWaterReport.Begin,
                                      StartTimeOffset = wasteWaterReport.BeginUTCOffset,
                                      StopTime = wasteWaterReport.End,
                                      StopTimeOffset = wasteWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(wasteWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = wasteWaterReport.IsHour25,
                                      TimePeriod = wasteWaterReport.Period
                                  };

            try
            {
                var databaseIdInfo = measurementLayer.StoreIfNewWasteWaterReport(databaseData.Configuration.DatabaseId, wasteWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a MemographM waste water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographMWasteWaterReport(
            MemographMWasteWaterReport wasteWaterReport,
            IMeasurementDatabaseLayer measurementLayer,
            ConfigurationData databaseData,
            ref RecordStateType resultInfo)
        {
            // The MemographM waste water variant, with the same zero min and max offsets and the
            // same single write.
            var channelMeasurements = databaseData.GetChannelMeasurements(wasteWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                var errorString = String.Format(CultureInfo.InvariantCulture, "DeviceAccessService::StoreReportsAndBatchs: MemographMWasteWaterReport - Missing channel information for channel {0}", wasteWaterReport.ChannelNumber);
                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            var wasteWaterReportResult = new Fdm.Common.BusinessEntities.Reports.WasteWaterReport
                                  {
                                      Min = wasteWaterReport.MinValue,
                                      MinTimestamp = wasteWaterReport.MinTimeStamp,
                                      MinTimestampOffset = TimeSpan.Zero,
                                      Max = wasteWaterReport.MaxValue,
                                      MaxTimestamp = wasteWaterReport.MaxTimeStamp,
                                      MaxTimestampOffset = TimeSpan.Zero,
                                      State = Conversion.MapStateType(wasteWaterReport.State),
                                      StartTime = wasteWaterReport.Begin,
                                      StartTimeOffset = wasteWaterReport.BeginUTCOffset,
                                      StopTime = wasteWaterReport.End,
                                      StopTimeOffset = wasteWaterReport.EndUTCOffset,
                                      AnalysisKind = MapAnalysisType(wasteWaterReport.Type),
                                      Channel = channelMeasurements.Channel,
                                      DataIntegrity = DataIntegrityType.DataComplete,
                                      IsAdditionalHour = wasteWaterReport.IsHour25,
                                      TimePeriod = wasteWaterReport.Period
                                  };

            try
            {
                var databaseIdInfo = measurementLayer.StoreIfNewWasteWaterReport(databaseData.Configuration.DatabaseId, wasteWaterReportResult);

                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a MemographM_RSG45 waste water report and converts it to corresponding flow data object instances.
        /// Resulting objects are stored in the measurement database.
        /// </summary>
        private RecordStateType ParseMemographMRsg45WasteWaterReport(
            MemographM_RSG45WasteWaterReport wasteWaterReport, 
            IMeasurementDatabaseLayer measurementLayer, 
            ConfigurationData databaseData, 
            ref RecordStateType resultInfo)
        {
            // The only waste water variant that copies MinUTCOffset and MaxUTCOffset from the
            // report instead of storing zero offsets. Everything else matches the other waste
            // water parsers.
            var channelMeasurements = databaseData.GetChannelMeasurements(wasteWaterReport.ChannelNumber);
            if (channelMeasurements == null)
            {
                string errorString = String.Format(
                    CultureInfo.InvariantCulture, 
                    "ReportConversion::ParseMemographMRsgWasteWaterReport - Missing channel information for channel {0}",
                    wasteWaterReport.ChannelNumber);

                s_logger.Fatal(errorString);

                if (resultInfo == RecordStateType.NoErrors)
                {
                    resultInfo = RecordStateType.RecoverableError;
                }
                return resultInfo;
            }

            // The min and max timestamps keep their own offsets from the report, so they can
            // differ from the begin and end offsets.
            var wasteWaterReportResult = new Fdm.Common.BusinessEntities.Reports.WasteWaterReport
            {
                Min = wasteWaterReport.MinValue,
                MinTimestamp = wasteWaterReport.MinTimeStamp,
                MinTimestampOffset = wasteWaterReport.MinUTCOffset,
                Max = wasteWaterReport.MaxValue,
                MaxTimestamp = wasteWaterReport.MaxTimeStamp,
                MaxTimestampOffset = wasteWaterReport.MaxUTCOffset,
                State = Conversion.MapStateType(wasteWaterReport.State),
                StartTime = wasteWaterReport.Begin,
                StartTimeOffset = wasteWaterReport.BeginUTCOffset,
                StopTime = wasteWaterReport.End,
                StopTimeOffset = wasteWaterReport.EndUTCOffset,
                AnalysisKind = MapAnalysisType(wasteWaterReport.Type),
                Channel = channelMeasurements.Channel,
                DataIntegrity = DataIntegrityType.DataComplete,
                IsAdditionalHour = wasteWaterReport.IsHour25,
                TimePeriod = wasteWaterReport.Period
            };

            try
            {
                DatabaseIdInfo databaseIdInfo = measurementLayer.StoreIfNewWasteWaterReport(databaseData.Configuration.DatabaseId, wasteWaterReportResult);
                UpdateReportIds(databaseData, databaseIdInfo);
            }
            catch (DatabaseException exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            catch (Exception exception)
            {
                LastException = exception;
                return RecordStateType.UnrecoverableError;
            }
            return resultInfo;
        }

        /// <summary>
        /// Parses a device batch report and converts it to corresponding flow data object instances.
        /// </summary>
        private RecordStateType ParseDeviceBatchReport(DeviceBatchReportBase batchReport, ConfigurationData databaseData, IMeasurementDatabaseLayer measurementLayer, ref RecordStateType resultInfo)
        {
            // Builds a Batch with neutral defaults (empty strings, false flags) and null-coalesced
            // description, name and number, then lets each known subtype fill in its user and
            // error fields. A batch report that matches none of the three subtype casts is stored
            // with those defaults. Unlike the other parsers, there is no channel lookup here; the
            // batch setting lookup below plays that role.
            Fdm.Common.BusinessEntities.Batch batch = new Fdm.Common.BusinessEntities.Batch
                                                          {
                                                              DataIntegrity = DataIntegrityType.DataComplete,
                                                              StartTime = batchReport.Begin,
                                                              StartTimeOffset = batchReport.BeginUTCOffset,
                                                              StopTime = batchReport.End,
                                                              StopTimeOffset = batchReport.EndUTCOffset,
                                                              AnalysisKind = MapAnalysisType(batchReport.Type),
                                                              Description = batchReport.Description ?? String.Empty,
                                                              Name = batchReport.Name ?? String.Empty,
                                                              BatchNumber = batchReport.Number ?? String.Empty,
                                                              StartUserId = String.Empty,
                                                              StartUserName = String.Empty,
                                                              StopUserId = String.Empty,
                                                              StopUserName = String.Empty,
                                                              IsDeviceError = false,
                                                              IsInputSignalInvalid = false,
                                                              IsLimitFailure = false,
                                                              IsPowerFailure = false,
                                                              IsAdditionalHour = batchReport.IsHour25,
                                                              TimePeriod = batchReport.Period
                                                          };

            // MemographM and RSG45 batch reports fill every user field and all four error flags.
            // The three casts are tested independently, so a report matching more than one would
            // end with the values of the last match.
            var memographMBatchReport = batchReport as MemographMBatchReport;
            if (memographMBatchReport != null)
            {
                // Each user field falls back to an empty string when the report has none, so no
                // string property of the stored batch is ever null.
                batch.StartUserId = memographMBatchReport.StartUserId ?? String.Empty;
                batch.StartUserName = memographMBatchReport.StartUserName ?? String.Empty;
                batch.StopUserId = memographMBatchReport.StopUserId ?? String.Empty;
                batch.StopUserName = memographMBatchReport.StopUserName ?? String.Empty;
                batch.IsDeviceError = memographMBatchReport.IsDeviceError;
                batch.IsInputSignalInvalid = memographMBatchReport.IsInputSignalInvalid;
                batch.IsLimitFailure = memographMBatchReport.IsLimitFailure;
                batch.IsPowerFailure = memographMBatchReport.IsPowerFailure;
            }

            MemographM_RSG45BatchReport memographM_RSG45BatchReport =
                batchReport as MemographM_RSG45BatchReport;

            if (memographM_RSG45BatchReport != null)
            {
                batch.StartUserId = memographM_RSG45BatchReport.StartUserId ?? String.Empty;
                batch.StartUserName = memographM_RSG45BatchReport.StartUserName ?? String.Empty;
                batch.StopUserId = memographM_RSG45BatchReport.StopUserId ?? String.Empty;
                batch.StopUserName = memographM_RSG45BatchReport.StopUserName ?? String.Empty;
                batch.IsDeviceError = memographM_RSG45BatchReport.IsDeviceError;
                batch.IsInputSignalInvalid = memographM_RSG45BatchReport.IsInputSignalInvalid;
                batch.IsLimitFailure = memographM_RSG45BatchReport.IsLimitFailure;
                batch.IsPowerFailure = memographM_RSG45BatchReport.IsPowerFailure;
            }

            // MemographS batch reports supply only user names and three of the flags; StartUserId,
            // StopUserId and IsInputSignalInvalid keep their defaults of empty and false.
            var memographSBatchReport = batchReport as MemographSBatchReport;
            if (memographSBatchReport != null)
            {
                batch.StartUserName = memographSBatchReport.StartUserName ?? String.Empty;
                batch.StopUserName = memographSBatchReport.StopUserName ?? String.Empty;
                batch.IsDeviceError = memographSBatchReport.IsDeviceError;
                batch.IsLimitFailure = memographSBatchReport.IsLimitFailure;
                batch.IsPowerFailure = memographSBatchReport.IsPowerFailure;
            }

            // The setting is found by the report's Id, not by its Number string. A result of -1,
            // or any other value not above zero, skips the write.
            var batchSettingId = FindBatchSettingsId(databaseData.Configuration.BatchSettings, batchReport.Id);
            if (batchSettingId > 0)
            {
                try
                {
                    // Written with both the configuration ID and the batch setting ID; the report
                    // ID range is then widened as for the water reports.
                    var databaseIdInfo = measurementLayer.StoreIfNewBatch(databaseData.Configuration.DatabaseId, batchSettingId, batch);
                    UpdateReportIds(databaseData, databaseIdInfo);
                }
                catch (DatabaseException exception)
                {
                    LastException = exception;
                    return RecordStateType.UnrecoverableError;
                }
                catch (Exception exception)
                {
                    LastException = exception;
                    return RecordStateType.UnrecoverableError;
                }
                // A successful write returns the incoming state unchanged.
                return resultInfo;
            }
            // Reached only when no non-group batch setting matched, so the batch is neither
            // written nor collected, and the state is raised to at least RecoverableError.
            s_logger.Fatal("ReportConversion::ParseDeviceBatchReport: Batches - Missing batch setting information");

            if (resultInfo == RecordStateType.NoErrors)
            {
                resultInfo = RecordStateType.RecoverableError;
            }
            return resultInfo;
        }
        #endregion

        #region mapping functions

        /// <summary>
        /// Maps DataManager analysis state to database state type. Logs an error for unexpected values.
        /// </summary>
        private static StateType MapStateType(Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState analysisState)
        {
            // A one-to-one switch over the DataManager analysis states. For example, OpenCircuit
            // becomes InputSignalError and UnderRange becomes UnderflowSetValue. Any value not
            // named in a case leaves the switch and reaches the fallback below.
            switch (analysisState)
            {
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.NoValue:
                    return StateType.NoValue;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.OpenCircuit:
                    return StateType.InputSignalError;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.InvalidValue:
                    return StateType.NotValid;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.OverRange:
                    return StateType.Overflow;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.UnknownAnalysisState:
                    return StateType.UnknownStateValue;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.UnderRange:
                    return StateType.UnderflowSetValue;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisState.Ok:
                    // Ok is the only state mapped to Valid.
                    return StateType.Valid;
            }
            // Unknown states are logged and mapped to UnknownStateValue, the same result that the
            // named UnknownAnalysisState gives, so callers cannot tell the two apart from the
            // return value.
            s_logger.Fatal("ReportConversion::MapStateType: Found unexpected DataManagerAnalysisState.");
            return StateType.UnknownStateValue;
        }

        /// <summary>
        /// Maps DataManager batch state to database batch state type.
        /// </summary>
        private static ReportBatchStates MapDataManagerBatchState(Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Reports.BatchStates batchStates)
        {
            // A direct numeric cast with no lookup. It relies on both enums sharing numeric
            // values, and any value, named or not, passes through without a check.
            return (ReportBatchStates) batchStates;
        }

        /// <summary>
        /// Maps DataManager limit to database limit type.
        /// </summary>
        private static LimitType MapLimitType(Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit analysisLimit)
        {
            // map all possible combinations of limits
            var limit = LimitType.Ok;
            // Each of the four alarm bits is tested on its own and ORed into the result, so
            // combinations carry over. Example: LowAlarm1 | HighAlarm2 gives Min1 | Max2, and a
            // value with none of the four bits set returns Ok. Any other bits in analysisLimit are
            // ignored.
            if ((analysisLimit & Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.LowAlarm1) == Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.LowAlarm1)
            {
                limit |= LimitType.Min1;
            }
            if ((analysisLimit & Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.LowAlarm2) == Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.LowAlarm2)
            {
                limit |= LimitType.Min2;
            }
            if ((analysisLimit & Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.HighAlarm1) == Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.HighAlarm1)
            {
                limit |= LimitType.Max1;
            }
            if ((analysisLimit & Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.HighAlarm2) == Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports.DataManagerAnalysisLimit.HighAlarm2)
            {
                limit |= LimitType.Max2;
            }

            return limit;
        }

        /// <summary>
        /// Maps RecorderDataBlockBase value mode to database CounterType. Logs an error for unexpected values.
        /// </summary>
        private static CounterType MapCounterType(Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueModeKeys mode)
        {
            // Only EnergyCounter and RunningCounter are recognized; the switch has no other cases.
            switch (mode)
            {
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueModeKeys.EnergyCounter:
                    return CounterType.EnergyCounter;
                case Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueModeKeys.RunningCounter:
                    return CounterType.RunningCounter;
            }
            // An unrecognized mode is logged and treated as EnergyCounter, so the digital report
            // is still converted and added.
            s_logger.Fatal("ReportConversion::MapCounterType: Found unexpected RecorderDataBlockBase.ValueModeKeys.");
            return CounterType.EnergyCounter;
        }

        /// <summary>
        /// Maps DeviceAnalogReportChannel type to database AnalysisType. Logs an error for unexpected values.
        /// </summary>
        private static AnalysisType MapAnalysisType(DeviceReportBase.ReportTypes type)
        {
            // A name-for-name switch used by every parser in this class, before the interval
            // refinement that only the DataManager compact parsers apply.
            switch (type)
            {
                case DeviceReportBase.ReportTypes.Undefined:
                    return AnalysisType.Undefined;
                case DeviceReportBase.ReportTypes.Interval:
                    return AnalysisType.Interval;
                case DeviceReportBase.ReportTypes.Daily:
                    return AnalysisType.Daily;
                case DeviceReportBase.ReportTypes.Monthly:
                    return AnalysisType.Monthly;
                case DeviceReportBase.ReportTypes.AdditionalHour:
                    return AnalysisType.AdditionalHour;
                case DeviceReportBase.ReportTypes.Batch:
                    return AnalysisType.Batch;
                case DeviceReportBase.ReportTypes.Weekly:
                    return AnalysisType.Weekly;
                case DeviceReportBase.ReportTypes.Manual:
                    return AnalysisType.Manual;
                case DeviceReportBase.ReportTypes.Yearly:
                    return AnalysisType.Yearly;
                case DeviceReportBase.ReportTypes.Period:
                    return AnalysisType.Period;
                case DeviceReportBase.ReportTypes.EndValue:
                    return AnalysisType.EndValue;
                case DeviceReportBase.ReportTypes.Input:
                    return AnalysisType.Input;
                case DeviceReportBase.ReportTypes.ScaledValue:
                    return AnalysisType.ScaledValue;
                case DeviceReportBase.ReportTypes.SummerTime:
                    return AnalysisType.SummerTime;
                case DeviceReportBase.ReportTypes.WinterTime:
                    return AnalysisType.WinterTime;
                case DeviceReportBase.ReportTypes.SupplyPower:
                    return AnalysisType.SupplyPower;
                case DeviceReportBase.ReportTypes.TimeChange:
                    return AnalysisType.TimeChange;
                case DeviceReportBase.ReportTypes.Quarter:
                    return AnalysisType.Quarter;
                case DeviceReportBase.ReportTypes.HalfYear:
                    return AnalysisType.HalfYear;
                case DeviceReportBase.ReportTypes.Hour:
                    return AnalysisType.Hour;
                case DeviceReportBase.ReportTypes.Shift:
                    return AnalysisType.Shift;
                case DeviceReportBase.ReportTypes.Minute:
                    return AnalysisType.Minute;
                case DeviceReportBase.ReportTypes.Signal:
                    return AnalysisType.Signal;
                case DeviceReportBase.ReportTypes.DailySumIntervalTotalizing:
                    return AnalysisType.DailySumIntervalTotalizing;
                case DeviceReportBase.ReportTypes.DifferenceIntervalDivision:
                    return AnalysisType.DifferenceIntervalDivison;
                case DeviceReportBase.ReportTypes.IntervalTotalizing:
                    return AnalysisType.IntervalTotalizing;
                case DeviceReportBase.ReportTypes.DailySumDailyCutTotalizing:
                    return AnalysisType.DailySumDailyCutTotalizing;
                case DeviceReportBase.ReportTypes.DifferenceDailyCutDivision:
                    return AnalysisType.DifferenceDailyCutDivison;
                // The one case where the target member has a different name from the source:
                // DailySumDailyRecordIntervalLast becomes IntervalLast.
                case DeviceReportBase.ReportTypes.DailySumDailyRecordIntervalLast:
                    return AnalysisType.IntervalLast;
            }
            // An unknown report type is logged and becomes Undefined; the report is still
            // converted and kept with that kind, with no change to the returned state.
            s_logger.Fatal("ReportConversion::MapAnalysisType: Found an unknown DeviceReportBase.ReportTypes.");
            return AnalysisType.Undefined;
        }

        #endregion
    }
}
