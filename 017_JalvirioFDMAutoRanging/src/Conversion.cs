/*
 * Turns device-access configuration objects into the program's business entities (channels,
 * channel groups and batch settings, limits, analyses, time zone and flags) and maps status, limit
 * and quality values. MapConfiguration is the entry point: it derives the short device subtype
 * first, then hands off to per-device mappers. Each mapper picks a branch by testing the
 * configuration's runtime type with "as" and returns an empty list for types it does not handle.
 * Channel converters append to a caller-supplied list, and some device channels yield two entries
 * with the same number. Enum mappers log unknown input through the one shared logger and return a
 * fixed default instead of throwing.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Jalvirio.DeviceAccess.Connection;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Analysis;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Shared.Logging;
    using RecorderMathChannel = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels.RecorderMathChannel;
    using RecorderAnalogChannel = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels.RecorderAnalogChannel;
    using AnalogChannel = Jalvirio.Fdm.Common.BusinessEntities.AnalogChannel;
    using RecorderDigitalChannel = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels.RecorderDigitalChannel;
    using DigitalChannel = Jalvirio.Fdm.Common.BusinessEntities.DigitalChannel;
    using RecorderEcographT_RSG35Configuration = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration.EcographT_RSG35Configuration;
    using AnalysisSettingsAnalysisInfoAnalysisInfoType = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration.AnalysisInfo.AnalysisMode;
    using RecorderMemographM_RSG45Configuration = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration.MemographM_RSG45Configuration;
    using AnalysisSettingsAnalysisInfoMode = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration.AnalysisInfo.AnalysisMode;
    using RecorderMemographMConfiguration = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration.MemographMConfiguration;
    using MemographMAnalysisMode = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration.AnalysisInfo.AnalysisMode;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration;

    /// <summary>
    /// Convertes DeviceAccess_Wrapper knowledge into FdmKnowledge.
    /// </summary>
    internal static class Conversion
    {
        /// <summary>The event logger instance.</summary>
        private static readonly EventLogger s_logger = EventLogger.Instance;

        /// <summary>
        /// Maps the limit types.
        /// </summary>
        /// <param name="deviceConnectionLimit">The device connection limit.</param>
        /// <returns></returns>
        internal static Interfaces.Enums.LimitType MapLimitType(DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys deviceConnectionLimit)
        {
            // Each recorder limit key maps to the limit type of the same name, one case per
            // member. Add a case here whenever a key is added on the device side; otherwise the
            // new key falls through to the logged default below.
            switch (deviceConnectionLimit)
            {
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOutsideLimitsMin:
                    return Interfaces.Enums.LimitType.IsOutsideLimitsMin;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsWithinLimitsMax:
                    return Interfaces.Enums.LimitType.IsWithinLimitsMax;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsWithinLimitsMin:
                    return Interfaces.Enums.LimitType.IsWithinLimitsMin;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.EqualsOverLoadMin:
                    return Interfaces.Enums.LimitType.EqualsOverLoadMin;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.EqualsOverLoadMax:
                    return Interfaces.Enums.LimitType.EqualsOverLoadMax;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMinBelow:
                    return Interfaces.Enums.LimitType.IsOverLoadMinBelow;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMinAbove:
                    return Interfaces.Enums.LimitType.IsOverLoadMinAbove;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMaxBelow:
                    return Interfaces.Enums.LimitType.IsOverLoadMaxBelow;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMaxAbove:
                    return Interfaces.Enums.LimitType.IsOverLoadMaxAbove;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMinBetween:
                    return Interfaces.Enums.LimitType.IsOverLoadMinBetween;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMinMaxBelow:
                    return Interfaces.Enums.LimitType.IsOverLoadMinMaxBelow;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMinMaxWithin:
                    return Interfaces.Enums.LimitType.IsOverLoadMinMaxWithin;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMinMaxAbove:
                    return Interfaces.Enums.LimitType.IsOverLoadMinMaxAbove;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMaxMinBetween:
                    return Interfaces.Enums.LimitType.IsOverLoadMaxMinBetween;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMaxMinOutside:
                    return Interfaces.Enums.LimitType.IsOverLoadMaxMinOutside;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueLimitKeys.IsOverLoadMaxMinAbove:
                    return Interfaces.Enums.LimitType.IsOverLoadMaxMinAbove;
            }

            // Unknown keys are logged as fatal but do not stop the conversion. The returned
            // IsOutsideLimitsMin is the same value the first case produces, so a caller cannot
            // tell a real IsOutsideLimitsMin from a fallback.
            s_logger.Fatal("Conversion::MapLimitType: Found unexpected RecorderDataBlockBase.ValueLimitKeys");
            return Interfaces.Enums.LimitType.IsOutsideLimitsMin;
        }

        /// <summary>
        /// Maps the state types.
        /// </summary>
        /// <param name="valueStates">The value states.</param>
        /// <returns></returns>
        internal static Interfaces.Enums.StateType MapStateType(ValueStates valueStates)
        {
            // A plain numeric cast with no validation: the result only means something where
            // ValueStates and StateType use the same numbers for the same states. Any value
            // without a counterpart passes through as an undefined StateType instead of being
            // logged.
            return (Interfaces.Enums.StateType)valueStates;
        }

        /// <summary>
        /// Maps the state types.
        /// </summary>
        /// <param name="valueStateKey">The value state key.</param>
        /// <returns></returns>
        internal static Interfaces.Enums.StateType MapStateType(DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys valueStateKey)
        {
            // Ten recorder value-state keys map by name onto StateType. Unlike the cast overload
            // above, this one checks every key explicitly, so an unlisted key is caught and
            // reported.
            switch (valueStateKey)
            {
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsNormal:
                    return Interfaces.Enums.StateType.IsNormal;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsWarning:
                    return Interfaces.Enums.StateType.IsWarning;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsAlarm:
                    return Interfaces.Enums.StateType.IsAlarm;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsFurnace:
                    return Interfaces.Enums.StateType.IsFurnace;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsAuto:
                    return Interfaces.Enums.StateType.IsAuto;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsValidExternalAnalog:
                    return Interfaces.Enums.StateType.IsValidExternalAnalog;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsExternalDigital:
                    return Interfaces.Enums.StateType.IsExternalDigital;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsFaultyExternalAnalog:
                    return Interfaces.Enums.StateType.IsFaultyExternalAnalog;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsDigiInputOff:
                    return Interfaces.Enums.StateType.IsDigiInputOff;
                case DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration.RecorderDataBlockBase.ValueStateKeys.IsDigiInputOn:
                    return Interfaces.Enums.StateType.IsDigiInputOn;
            }

            s_logger.Fatal("Conversion::MapStateType: Found unexpected RecorderDataBlockBase.ValueStateKeys.");
            // The fallback IsOnline is not produced by any listed case, so callers can tell an
            // unmapped key from a real state.
            return Interfaces.Enums.StateType.IsOnline;
        }

        /// <summary>
        /// Maps the type of the device subtype.
        /// </summary>
        /// <param name="subTypeKeys">The sub type keys.</param>
        /// <returns></returns>
        internal static short MapDeviceSubtype(DeviceClientBase.DeviceSubTypeKeys subTypeKeys)
        {
            // Translates the device subtype key into the short code the business layer stores.
            // Most names carry over directly. Some do not: both ModBus variants EccoS_ModBus and
            // EccoM_ModBus lose the suffix, and EliaM_RSG45_ModBus becomes EMC3.
            switch (subTypeKeys)
            {
                case DeviceClientBase.DeviceSubTypeKeys.Memograph:
                    return (short)FdmDeviceShortTypes.Memograph;
                case DeviceClientBase.DeviceSubTypeKeys.MemographS:
                    return (short)FdmDeviceShortTypes.MemographS;
                case DeviceClientBase.DeviceSubTypeKeys.MemographM:
                    return (short)FdmDeviceShortTypes.MemographM;
                case DeviceClientBase.DeviceSubTypeKeys.Macs:
                    return (short)FdmDeviceShortTypes.Macs;
                case DeviceClientBase.DeviceSubTypeKeys.Map:
                    return (short)FdmDeviceShortTypes.Map;
                case DeviceClientBase.DeviceSubTypeKeys.OfflineMap:
                    return (short)FdmDeviceShortTypes.OfflineMap;
                case DeviceClientBase.DeviceSubTypeKeys.SmartView:
                    return (short)FdmDeviceShortTypes.SmartView;
                case DeviceClientBase.DeviceSubTypeKeys.EccoS_ModBus:
                    return (short)FdmDeviceShortTypes.EccoS;
                case DeviceClientBase.DeviceSubTypeKeys.EccoM_ModBus:
                    return (short)FdmDeviceShortTypes.EccoM;
                case DeviceClientBase.DeviceSubTypeKeys.EccoT_RSG35_ModBus:
                    return (short)FdmDeviceShortTypes.EccoT_RSG35_ModBus;
                case DeviceClientBase.DeviceSubTypeKeys.CardioPlus:
                    return (short)FdmDeviceShortTypes.CardioPlus;
                case DeviceClientBase.DeviceSubTypeKeys.EliaM_RSG45_ModBus:
                    return (short)FdmDeviceShortTypes.EMC3;
                default:
                    // The "G" format writes the enum name, or the number if the value has no name,
                    // so the warning shows what arrived.
                    s_logger.Warn("MapDeviceSubtype: Unknown type: " + subTypeKeys.ToString("G"));
                    break;
            }

            // Reached only from the default branch. The raw numeric value of the key is
            // reinterpreted as a short without checking, so an unknown subtype still yields a
            // number, but one that may match no FdmDeviceShortTypes member or a different one.
            return (short)subTypeKeys;
        }

        /// <summary>
        /// Maps the configuration.
        /// </summary>
        /// <param name="deviceConnectionConfig">The device connection configuration.</param>
        /// <returns></returns>
        internal static IConfiguration MapConfiguration(IDeviceConfiguration deviceConnectionConfig)
        {
            // The subtype must be computed before the channels are mapped, because MapChannels
            // passes it on to the integration decision for DataManager compact analog channels.
            var subType = MapDeviceSubtype(deviceConnectionConfig.SubType);

            // A null device tag becomes an empty string. Configurations read here are always
            // marked as original data, and every channel below gets the same integrity value.
            var configuration = new Jalvirio.Fdm.Common.BusinessEntities.Configuration
            {
                Tag = deviceConnectionConfig.Tag ?? string.Empty,
                Number = deviceConnectionConfig.Id,
                DataIntegrity = DataIntegrityType.OriginalData,
            };

            // Channels are mapped from the device's channel list in its order. A single device
            // channel can add one or two entries, and channel types that are not recognised are
            // skipped after logging.
            configuration.AddChannels(MapChannels(deviceConnectionConfig.Channels, subType));
            // Batch settings, limits and report types each return an empty list for configuration
            // types their mapper does not recognise, so these Add calls never receive null from
            // this class.
            configuration.AddBatchSettings(MapBatchSettings(deviceConnectionConfig));
            configuration.AddLimits(MapLimits(deviceConnectionConfig));
            configuration.AddReportTypes(MapReportTypes(deviceConnectionConfig));

            // Time zone and flags are set only for DataManager compact and
            // RecorderBasicConfiguration2 configurations. For any other type these two properties
            // keep whatever defaults Configuration has.
            var dataManagerCompactConfiguration = deviceConnectionConfig as DataManagerCompactConfiguration;
            if (dataManagerCompactConfiguration != null)
            {
                // The DataManager time zone already has the enum type, so it goes straight to the
                // shared time zone switch.
                configuration.TimeZone = MapDataManagerTimeZone(dataManagerCompactConfiguration.TimeZone);
                configuration.Flags = MapDataManagerFlags(dataManagerCompactConfiguration);
            }

            // This check does not depend on the previous one. If a configuration matched both
            // types, the recorder values, assigned later, would overwrite the DataManager ones.
            var recorderBasicConfiguration2 = deviceConnectionConfig as RecorderBasicConfiguration2;
            if (recorderBasicConfiguration2 != null)
            {
                // Recorders deliver the time zone as a byte. It is reinterpreted as the
                // DataManager enum and mapped through the same switch.
                configuration.TimeZone = MapRecorderTimeZone(recorderBasicConfiguration2.TimeZone);
                configuration.Flags = MapRecorderBasicConfiguration2Flags(recorderBasicConfiguration2);
            }

            return configuration;
        }

        /// <summary>
        /// Creates the configuration information.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns></returns>
        internal static ConfigurationInfo CreateConfigurationInfo(IConfiguration configuration)
        {
            // Wraps the finished configuration. The plant node name comes from the configuration
            // tag, and null becomes an empty string.
            var configurationInfo = new ConfigurationInfo(configuration)
            {
                PlantNodeName = configuration.Tag ?? string.Empty,
            };

            return configurationInfo;
        }

        /// <summary>
        /// Determines whether [is data block quality ok] [the specified data block].
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <returns>
        ///   <c>true</c> if [is data block quality ok] [the specified data block]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsDataBlockQualityOk(IDeviceDataBlock dataBlock)
        {
            // Decides from the block's mass-storage quality alone whether its data may be used.
            // Only Ok and NotSet pass. Every other value, known or not, logs a warning and yields
            // false.
            switch (dataBlock.Quality)
            {
                case DeviceRecordData.MassStorageQuality.Ok:
                // An unset quality counts as good, so blocks from sources that never fill in the
                // field are still accepted.
                case DeviceRecordData.MassStorageQuality.NotSet:
                    return true;
                case DeviceRecordData.MassStorageQuality.MassStorageNotFound:
                    s_logger.Warn("DeviceAccessService::IsDataBlockQualityOk: MassStorageNotFound.");
                    return false;
                case DeviceRecordData.MassStorageQuality.MassStorageNotKnown:
                    s_logger.Warn("DeviceAccessService::IsDataBlockQualityOk: MassStorageNotKnown.");
                    return false;
                case DeviceRecordData.MassStorageQuality.MassStorageNotReceived:
                    s_logger.Warn("DeviceAccessService::IsDataBlockQualityOk: MassStorageNotReceived.");
                    return false;
                case DeviceRecordData.MassStorageQuality.MassStorageDamaged:
                    s_logger.Warn("DeviceAccessService::IsDataBlockQualityOk: MassStorageDamaged.");
                    return false;
                // Quality values added later are rejected by default instead of passing silently.
                default:
                    s_logger.Warn("DeviceAccessService::IsDataBlockQualityOk: Unknown quality type.");
                    return false;
            }
        }

        /// <summary>
        /// Gets the channel.
        /// </summary>
        /// <param name="channels">The channels.</param>
        /// <param name="number">The number.</param>
        /// <returns></returns>
        internal static IDeviceChannel GetChannel(IEnumerable<IDeviceChannel> channels, ushort number)
        {
            // Linear search in enumeration order; the first channel whose number matches wins, so
            // with duplicate numbers any later channel with that number is ignored.
            foreach (var channel in channels)
            {
                if (channel.Number == number)
                {
                    return channel;
                }
            }

            // Null means the number is absent. The batch mappers rely on this to log the missing
            // channel and skip it.
            return null;
        }

        /// <summary>
        /// Finds the channel.
        /// </summary>
        /// <param name="logbookChannel">The logbook channel.</param>
        /// <param name="channels">The channels.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <returns></returns>
        internal static IChannel FindChannel(IDeviceChannel logbookChannel, IList<IChannel> channels, DataIntegrityType dataIntegrity)
        {
            // Turns the logbook channel into a business channel with the same converters
            // MapChannels uses, then searches the existing channels for a match. Capacity 1
            // because exactly one result is expected.
            var tmpChannels = new List<IChannel>(capacity: 1);
            // Only the two logbook channel types are handled. Any other device channel leaves the
            // temporary list empty, and the method then returns null.
            var dataLogbookChannel = logbookChannel as DataLogbookChannel;
            if (dataLogbookChannel != null)
            {
                ConvertDataLogbookChannel(dataLogbookChannel, dataIntegrity, tmpChannels);
            }

            // Checked separately from the block above, without an else, so the type tests do not
            // depend on each other.
            var analysatorDataLogbookChannel = logbookChannel as AnalysatorDataLogbookChannel;
            if (analysatorDataLogbookChannel != null)
            {
                ConvertAnalysatorDataLogbookChannel(analysatorDataLogbookChannel, dataIntegrity, tmpChannels);
            }

            // Anything other than exactly one converted channel is treated as no match. That
            // covers an unsupported channel type, which gives zero, and an object that matched
            // both casts, which gives two.
            if (tmpChannels.Count != 1)
            {
                return null;
            }

            var logbookChannnel = tmpChannels[0];
            // Returns the first candidate for which EqualsIgnoreChannelNumber reports equality
            // with the converted logbook channel. Null means nothing in the list matched.
            foreach (var channel in channels)
            {
                if (channel.EqualsIgnoreChannelNumber(logbookChannnel))
                {
                    return channel;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the data manager analysis mode.
        /// </summary>
        /// <param name="analysisMode">The analysis mode.</param>
        /// <param name="interval">The interval.</param>
        /// <returns></returns>
        internal static AnalysisType MapDataManagerAnalysisMode(DataManagerAnalysisMode analysisMode, DataManagerAnalysisIntervals interval)
        { 
            // Maps a DataManager analysis mode to the business analysis type. The interval only
            // matters for the mean-values-period mode; every other mode ignores it.
            switch (analysisMode)
            {
                // Daily cleaning and standard mean-value analyses collapse into the same
                // MeanValueAnalysis type, so the distinction between them is lost here.
                case DataManagerAnalysisMode.DailyCleaningApplicationAnalysis:
                case DataManagerAnalysisMode.MeanStandardAnalysis:
                    return AnalysisType.MeanValueAnalysis;
                case DataManagerAnalysisMode.MeanValuesPeriodAnalysis:
                    // The interval decides the type. For example, MeanValuesPeriodAnalysis with
                    // QuarterHour yields MeanValueQuarterHour.
                    return MapDataManagerAnalysisInterval(interval);
                case DataManagerAnalysisMode.ValueRangeAnalysis:
                    return AnalysisType.ValueRange;
                case DataManagerAnalysisMode.StatisticsAnalysis:
                    return AnalysisType.Statistics;
                case DataManagerAnalysisMode.DailyLimitValueExceedingAnalysis:
                    return AnalysisType.DailyLimitValueExceeding;
                case DataManagerAnalysisMode.LimitValueExceedingAnalysis:
                    return AnalysisType.LimitValueExceeding;
                case DataManagerAnalysisMode.DailyValueRangeAnalysis:
                    return AnalysisType.DailyValueRange;
            }

            // Unknown modes are logged and reported as a plain mean-value analysis, which is also
            // what two real modes map to.
            s_logger.Fatal("Conversion::MapDataManagerAnalysisMode: Found unexpected DataManagerAnalysisMode.");
            return AnalysisType.MeanValueAnalysis;
        }

        /// <summary>
        /// Maps the data manager analysis interval.
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <returns></returns>
        internal static AnalysisType MapDataManagerAnalysisInterval(DataManagerAnalysisIntervals interval)
        {
            // One case per interval. Both HalfHour and HalfAnHour are kept as separate analysis
            // types rather than merged.
            switch (interval)
            {
                case DataManagerAnalysisIntervals.Day:
                    return AnalysisType.MeanValueDay;
                case DataManagerAnalysisIntervals.Hour_1:
                    return AnalysisType.MeanValueHour;
                case DataManagerAnalysisIntervals.HalfHour:
                    return AnalysisType.MeanValueHalfHour;
                case DataManagerAnalysisIntervals.QuarterHour:
                    return AnalysisType.MeanValueQuarterHour;
                case DataManagerAnalysisIntervals.HalfAnHour:
                    return AnalysisType.MeanValueHalfAnHour;
                case DataManagerAnalysisIntervals.Min_1:
                    return AnalysisType.MeanValueMinute;
                case DataManagerAnalysisIntervals.Month:
                    return AnalysisType.MeanValueMonth;
                case DataManagerAnalysisIntervals.Min_15:
                    return AnalysisType.MeanValueMinute15;
                case DataManagerAnalysisIntervals.Minute20:
                    return AnalysisType.MeanValueMinute20;
                case DataManagerAnalysisIntervals.Min_30:
                    return AnalysisType.MeanValueMinute30;
                case DataManagerAnalysisIntervals.Second:
                    return AnalysisType.MeanValueSecond;
                case DataManagerAnalysisIntervals.Second1:
                    return AnalysisType.MeanValueSecond1;
                case DataManagerAnalysisIntervals.Second10:
                    return AnalysisType.MeanValueSecond10;
                case DataManagerAnalysisIntervals.Second12:
                    return AnalysisType.MeanValueSecond12;
                case DataManagerAnalysisIntervals.Second15:
                    return AnalysisType.MeanValueSecond15;
                case DataManagerAnalysisIntervals.Second2:
                    return AnalysisType.MeanValueSecond2;
            }

            // An unmapped interval falls back to the daily mean-value type after a fatal log
            // entry.
            s_logger.Fatal("Conversion::MapDataManagerAnalysisInterval: Found unexpected DataManagerAnalysisMode.");
            return AnalysisType.MeanValueDay;
        }

        /// <summary>Maps the type of the channel value.</summary>
        /// <param name="deviceConnectionAnalogChannelMode">The device connection analog channel mode.</param>
        /// <returns>The value type.</returns>
        private static AnalogChannelValueType MapChannelValueType(RecorderAnalogChannel.AnalogChannelMode deviceConnectionAnalogChannelMode)
        {
            // Maps the recorder analog channel mode to the business value type.
            switch (deviceConnectionAnalogChannelMode)
            {
                // A channel with no mode is treated as an average channel, the same result as the
                // Average mode.
                case RecorderAnalogChannel.AnalogChannelMode.None:
                    return AnalogChannelValueType.Average;
                case RecorderAnalogChannel.AnalogChannelMode.TotalPositive:
                    return AnalogChannelValueType.TotalPositive;
                case RecorderAnalogChannel.AnalogChannelMode.Average:
                    return AnalogChannelValueType.Average;
                case RecorderAnalogChannel.AnalogChannelMode.Min:
                    return AnalogChannelValueType.Min;
                case RecorderAnalogChannel.AnalogChannelMode.Max:
                    return AnalogChannelValueType.Max;
                case RecorderAnalogChannel.AnalogChannelMode.TotalPositiveMinusNegative:
                    return AnalogChannelValueType.TotalPositiveMinusNegative;
                case RecorderAnalogChannel.AnalogChannelMode.TotalPositiveDivide1000:
                    return AnalogChannelValueType.TotalPositiveDivide1000;
                case RecorderAnalogChannel.AnalogChannelMode.CalculatedByInputValues:
                    return AnalogChannelValueType.CalculatedByInputValues;
            }

            // Average is the fallback, so an unknown mode looks like a normal average channel
            // downstream; only the log records the difference.
            s_logger.Fatal("Conversion::MapChannelValueType: Found unexpected RecorderAnalogChannel.AnalogChannelMode.");
            return AnalogChannelValueType.Average;
        }

        /// <summary>Maps the type of the channel value.</summary>
        /// <param name="deviceConnectionDataManagerCompactChannelType">Type of the device connection data manager compact channel.</param>
        /// <returns>The value type.</returns>
        private static AnalogChannelValueType MapChannelValueType(DataManagerCompactChannelType deviceConnectionDataManagerCompactChannelType)
        {
            // Maps the DataManager compact channel type to the business value type. The mapping is
            // name for name except the three temperature-compensated average, min and max types,
            // which get dedicated AsDataManager5xx values.
            switch (deviceConnectionDataManagerCompactChannelType)
            {
                case DataManagerCompactChannelType.TempCompensatedMeasuring:
                    return AnalogChannelValueType.TempCompMeasurer;
                case DataManagerCompactChannelType.Meassuring:
                    return AnalogChannelValueType.Meassurer;
                case DataManagerCompactChannelType.AverageValueTeperatureCompensatedMeassure:
                    return AnalogChannelValueType.AvgCompAsDataManager5xx;
                case DataManagerCompactChannelType.MinValueTepartureCompensatedMeassur:
                    return AnalogChannelValueType.MinCompAsDataManager5xx;
                case DataManagerCompactChannelType.MaxValueTemparatureCompensatedMeassur:
                    return AnalogChannelValueType.MaxCompAsDataManager5xx;
                case DataManagerCompactChannelType.BranchingMeasuring:
                    return AnalogChannelValueType.BranchingMeasuring;
                case DataManagerCompactChannelType.SampleCollector:
                    return AnalogChannelValueType.SampleCollector;
                case DataManagerCompactChannelType.AverageValueMeasuring:
                    return AnalogChannelValueType.AverageValueMeasuring;
                case DataManagerCompactChannelType.MinValueMeasuring:
                    return AnalogChannelValueType.MinValueMeasuring;
            }

            // Unlike the recorder overload, the fallback here is Off, so an unknown DataManager
            // type is treated like a switched-off channel rather than a measuring one.
            s_logger.Fatal("Conversion::MapChannelValueType: Found unexpected DataManagerCompactChannelType.");
            return AnalogChannelValueType.Off;
        }

        /// <summary>
        /// Determines whether [is integration active].
        /// </summary>
        /// <param name="channelType">Type of the channel.</param>
        /// <param name="deviceSubtype">The device subtype.</param>
        /// <returns></returns>
        private static bool IsIntegrationActive(DataManagerCompactChannelType channelType, short deviceSubtype)
        {
            // For the DataManager5xx subtype every channel counts as integrating, whatever its
            // type. The subtype is compared after casting the short back to FdmDeviceShortTypes.
            if ((FdmDeviceShortTypes)deviceSubtype == FdmDeviceShortTypes.DataManager5xx)
            {
                return true;
            }

            // On other devices only these five channel types integrate. For example, Meassuring
            // gives false, while TempCompensatedMeasuring gives true.
            switch (channelType)
            {
                case DataManagerCompactChannelType.AverageValueMeasuring:
                case DataManagerCompactChannelType.MinValueTepartureCompensatedMeassur:
                case DataManagerCompactChannelType.MaxValueTemparatureCompensatedMeassur:
                case DataManagerCompactChannelType.AverageValueTeperatureCompensatedMeassure:
                case DataManagerCompactChannelType.TempCompensatedMeasuring:
                    return true;
            }

            // Plain measuring, branching, sample-collector and minimum-value channels, and any
            // unknown type, fall through to non-integrating.
            return false;
        }

        /// <summary>Maps the type of the channel value.</summary>
        /// <param name="deviceConnectionDigitalInputType">Type of the device connection digital input.</param>
        /// <returns>The value type.</returns>
        private static DigitalChannelValueType MapChannelValueType(RecorderDigitalChannel.DigitalInputTypes deviceConnectionDigitalInputType)
        {
            // Maps the recorder digital input type to the business value type. Only OnOffValue
            // becomes an input type; every other mode becomes an output type.
            switch (deviceConnectionDigitalInputType)
            {
                case RecorderDigitalChannel.DigitalInputTypes.NoValue:
                    return DigitalChannelValueType.NoValueOutput;
                case RecorderDigitalChannel.DigitalInputTypes.ActualValue:
                    return DigitalChannelValueType.ActualValueOutput;
                case RecorderDigitalChannel.DigitalInputTypes.OnOffValue:
                    return DigitalChannelValueType.OnOffValueInput;
                case RecorderDigitalChannel.DigitalInputTypes.TotalValue:
                    return DigitalChannelValueType.TotalValueOutput;
                case RecorderDigitalChannel.DigitalInputTypes.MinOnValue:
                    return DigitalChannelValueType.MinOnValueOutput;
                case RecorderDigitalChannel.DigitalInputTypes.MaxOffValue:
                    return DigitalChannelValueType.MaxOffValueOutput;
                case RecorderDigitalChannel.DigitalInputTypes.TotalOnValue:
                    return DigitalChannelValueType.TotalOnValueOutput;
                case RecorderDigitalChannel.DigitalInputTypes.TotalOffValue:
                    return DigitalChannelValueType.TotalOffValueOutput;
            }

            // Unknown digital input types become NoValueOutput, the same value as a real NoValue
            // input.
            s_logger.Fatal("Conversion::MapChannelValueType: Found unexpected RecorderDigitalChannel.DigitalInputTypes.");
            return DigitalChannelValueType.NoValueOutput;
        }

        /// <summary>
        /// Maps the type of the digital math channel value.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns></returns>
        private static DigitalChannelValueType MapDigitalMathChannelValueType(RecorderMathChannel.MathChannelMode mode)
        {
            // Only the logical modes And and Or and the time delay make sense for a digital math
            // channel. Add is listed explicitly and, like any unlisted mode, yields Invalid.
            switch (mode)
            {
                case RecorderMathChannel.MathChannelMode.And:
                    return DigitalChannelValueType.And;
                case RecorderMathChannel.MathChannelMode.Or:
                    return DigitalChannelValueType.Or;
                case RecorderMathChannel.MathChannelMode.TimeDelay:
                    return DigitalChannelValueType.TimeLag;
                case RecorderMathChannel.MathChannelMode.Add:
                    return DigitalChannelValueType.Invalid;
            }

            // Modes such as Multiply or Min reach this point and are logged as fatal before
            // Invalid is returned.
            s_logger.Fatal("Conversion::MapDigitalMathChannelValueType: Found unexpected RecorderMathChannel.MathChannelMode.");
            return DigitalChannelValueType.Invalid;
        }

        /// <summary>
        /// Maps the type of the analog math channel value.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns></returns>
        private static AnalogChannelValueType MapAnalogMathChannelValueType(RecorderMathChannel.MathChannelMode mode)
        {
            // Maps every arithmetic mode and also the logical modes, so an analog channel built
            // from any recorder math mode gets a named value type. Note the device spelling
            // Substract maps to Subtract.
            switch (mode)
            {
                case RecorderMathChannel.MathChannelMode.Add:
                    return AnalogChannelValueType.Add;
                case RecorderMathChannel.MathChannelMode.Substract:
                    return AnalogChannelValueType.Subtract;
                case RecorderMathChannel.MathChannelMode.Multiply:
                    return AnalogChannelValueType.Multiply;
                case RecorderMathChannel.MathChannelMode.Difference:
                    return AnalogChannelValueType.Difference;
                case RecorderMathChannel.MathChannelMode.Min:
                    return AnalogChannelValueType.Min;
                case RecorderMathChannel.MathChannelMode.Max:
                    return AnalogChannelValueType.Max;
                case RecorderMathChannel.MathChannelMode.And:
                    return AnalogChannelValueType.And;
                case RecorderMathChannel.MathChannelMode.Or:
                    return AnalogChannelValueType.Or;
                case RecorderMathChannel.MathChannelMode.TimeDelay:
                    return AnalogChannelValueType.TimeLag;
            }

            // Add is the fallback for unknown modes, indistinguishable downstream from a real
            // addition channel.
            s_logger.Fatal("Conversion::MapAnalogMathChannelValueType: Found unexpected RecorderMathChannel.MathChannelMode.");
            return AnalogChannelValueType.Add;
        }

        /// <summary>
        /// Maps the channels.
        /// </summary>
        /// <param name="deviceConnectionChannels">The device connection channels.</param>
        /// <param name="deviceSubtype">The device subtype.</param>
        /// <returns></returns>
        private static IList<IChannel> MapChannels(IEnumerable<IDeviceChannel> deviceConnectionChannels, short deviceSubtype)
        {
            // Builds a fresh list and dispatches each device channel to the converter for its
            // runtime type. The first matching cast wins, so if a type matched several checks, the
            // order of the checks decides its converter.
            IList<IChannel> channels = new List<IChannel>();
            foreach (var deviceConnectionChannel in deviceConnectionChannels)
            {
                var recorderAnalogChannel = deviceConnectionChannel as RecorderAnalogChannel;
                if (recorderAnalogChannel != null)
                {
                    // Every channel read from a device configuration is marked as original data;
                    // FindChannel passes a caller-chosen integrity instead.
                    ConvertRecorderAnalogChannel(recorderAnalogChannel, DataIntegrityType.OriginalData, channels);
                    continue;
                }

                var dataManagerAnalogChannel = deviceConnectionChannel as DataManagerCompactAnalogChannel;
                if (dataManagerAnalogChannel != null)
                {
                    // Only the DataManager converter needs the device subtype, because
                    // DataManager5xx devices treat every analog channel as integrating.
                    ConvertDataManagerAnalogChannel(dataManagerAnalogChannel, DataIntegrityType.OriginalData, deviceSubtype, channels);
                    continue;
                }

                var recorderDigitalChannel = deviceConnectionChannel as RecorderDigitalChannel;
                if (recorderDigitalChannel != null)
                {
                    ConvertRecorderDigitalChannel(recorderDigitalChannel, DataIntegrityType.OriginalData, channels);
                    continue;
                }

                var recorderMathChannel = deviceConnectionChannel as RecorderMathChannel;
                if (recorderMathChannel != null)
                {
                    ConvertRecorderMathChannel(recorderMathChannel, DataIntegrityType.OriginalData, channels);
                    continue;
                }

                var dataLogbookChannel = deviceConnectionChannel as DataLogbookChannel;
                if (dataLogbookChannel != null)
                {
                    ConvertDataLogbookChannel(dataLogbookChannel, DataIntegrityType.OriginalData, channels);
                    continue;
                }

                var analysatorDataLogbookChannel = deviceConnectionChannel as AnalysatorDataLogbookChannel;
                if (analysatorDataLogbookChannel != null)
                {
                    ConvertAnalysatorDataLogbookChannel(analysatorDataLogbookChannel, DataIntegrityType.OriginalData, channels);
                    continue;
                }

                // Channels of an unrecognised type are logged with their runtime type name and
                // left out, so the result can hold fewer channels than the device reported.
                var errorMessage = string.Format(CultureInfo.InvariantCulture,  "Conversion::MapChannels: Unknown channel type {0}.", deviceConnectionChannel.GetType());
                s_logger.Fatal(errorMessage);
            }

            // The result can also hold more channels than the device reported, because some analog
            // and math channels expand to two entries.
            return channels;
        }

        /// <summary>
        /// Converts the recorder analog channel.
        /// </summary>
        /// <param name="recorderAnalogChannel">The recorder analog channel.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="results">The results.</param>
        private static void ConvertRecorderAnalogChannel(
            RecorderAnalogChannel recorderAnalogChannel,
            DataIntegrityType dataIntegrity,
            IList<IChannel> results)
        {
            // Null name and unit become empty strings so the business channel never holds null
            // text.
            var name = recorderAnalogChannel.Name ?? string.Empty;
            var number = recorderAnalogChannel.Number;
            var unit = recorderAnalogChannel.Unit ?? string.Empty;
            // CommaDigits is narrowed to a byte before it is stored.
            var commaDigits = (byte)recorderAnalogChannel.CommaDigits;
            var channelValueType = MapChannelValueType(recorderAnalogChannel.ChannelMode);
            var isIntegration = recorderAnalogChannel.IsIntegration;
            var integrationDimension = string.Empty;
            // The integration dimension is kept only when integration is on and the device
            // supplied a non-empty text; otherwise it stays empty even if the device sent one.
            if (isIntegration && !string.IsNullOrEmpty(recorderAnalogChannel.IntegrationDimension))
            {
                integrationDimension = recorderAnalogChannel.IntegrationDimension;
            }

            // A positive-minus-negative totaliser becomes two channels with the same number, name
            // and unit: one TotalPositiveMinusNegative and one TotalNegativeMinusPositive. For
            // example, device channel 5 in this mode adds two entries numbered 5.
            if (channelValueType == AnalogChannelValueType.TotalPositiveMinusNegative)
            {
                var analogChannelPositive = new AnalogChannel(                                         number, name, unit, commaDigits, AnalogChannelValueType.TotalPositiveMinusNegative, isIntegration, dataIntegrity, integrationDimension);
                results.Add(analogChannelPositive);
                var analogChannelNegative = new AnalogChannel(                                         number, name, unit, commaDigits, AnalogChannelValueType.TotalNegativeMinusPositive, isIntegration, dataIntegrity, integrationDimension);
                results.Add(analogChannelNegative);
            }
            else
            {
                // All other modes produce a single channel using the mapped value type.
                var analogChannel = new AnalogChannel(number, name, unit, commaDigits, channelValueType, isIntegration, dataIntegrity, integrationDimension);
                results.Add(analogChannel);
            }
        }

        /// <summary>
        /// Converts the data manager analog channel.
        /// </summary>
        /// <param name="dataManagerAnalogChannel">The data manager analog channel.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="deviceSubtype">The device subtype.</param>
        /// <param name="results">The results.</param>
        private static void ConvertDataManagerAnalogChannel(
            DataManagerCompactAnalogChannel dataManagerAnalogChannel,
            DataIntegrityType dataIntegrity,
            short deviceSubtype,
            IList<IChannel> results)
        {
            // According to the SRS of DataManager_FCG-136
            // - ("Caption" and "Dimension" must be exchanged in case of integration channels),
            // - ("Caption" must be empty in case of integration channels)
            // => To avoid inconsistencies between SRSs and Implementations we do the exchange when
            // reading the configuration from the device. This is the most flexible and generic solution.
            var isIntegration = IsIntegrationActive(dataManagerAnalogChannel.Typ, deviceSubtype);
            // Integration channels carry the device unit as the integration dimension with an
            // empty measurement unit; non-integration channels get the reverse. The unit text
            // therefore ends up in exactly one of the two fields.
            var measurementUnit = string.Empty;
            var integrationDimension = string.Empty;
            // For example, a TempCompensatedMeasuring channel with unit "l" gets integration
            // dimension "l" and no unit, while a Meassuring channel keeps "l" as its measurement
            // unit, unless the device is a DataManager5xx.
            if (isIntegration)
            {
                integrationDimension = dataManagerAnalogChannel.Unit ?? string.Empty;
            }
            else
            {
                measurementUnit = dataManagerAnalogChannel.Unit ?? string.Empty;
            }

            var name = dataManagerAnalogChannel.Name ?? string.Empty;
            var number = dataManagerAnalogChannel.Number;
            var commaDigits = (byte)dataManagerAnalogChannel.CommaDigits;
            var channelValueType = MapChannelValueType(dataManagerAnalogChannel.Typ);
            // An inactive channel is still added, with value type Off, so channel numbering stays
            // complete. Its integration flag is still derived from its type above.
            if (dataManagerAnalogChannel.Activ == false)
            {
                channelValueType = AnalogChannelValueType.Off;
            }

            // The constructor takes the measurement unit and the integration dimension as separate
            // arguments, so the exchange decided above must keep this argument order.
            var analogChannel = new AnalogChannel(
                                                  number,
                                                  name,
                                                  measurementUnit,
                                                  commaDigits,
                                                  channelValueType,
                                                  isIntegration,
                                                  dataIntegrity,
                                                  integrationDimension);
            results.Add(analogChannel);
        }

        /// <summary>
        /// Converts the recorder digital channel.
        /// </summary>
        /// <param name="recorderDigitalChannel">The recorder digital channel.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="results">The results.</param>
        private static void ConvertRecorderDigitalChannel(
            RecorderDigitalChannel recorderDigitalChannel,
            DataIntegrityType dataIntegrity,
            IList<IChannel> results)
        {
            // Null name, unit and on/off texts all become empty strings before the channel is
            // built.
            var name = recorderDigitalChannel.Name ?? string.Empty;
            var number = recorderDigitalChannel.Number;
            var unit = recorderDigitalChannel.Unit ?? string.Empty;
            var channelValueType = MapChannelValueType(recorderDigitalChannel.Mode);
            var offText = recorderDigitalChannel.OffText ?? string.Empty;
            var onText = recorderDigitalChannel.OnText ?? string.Empty;

            // Pure on/off inputs carry no physical quantity, so any unit the device configured for
            // them is dropped.
            if (channelValueType == DigitalChannelValueType.OnOffValueInput)
            {
                unit = string.Empty;
            }

            // Only the recorder digital converter and the digital math path below build
            // DigitalChannel entries; both take the on/off texts in off, on order.
            var digitalChannel = new DigitalChannel(
                                                    number,
                                                    name,
                                                    offText,
                                                    onText,
                                                    unit,
                                                    channelValueType,
                                                    dataIntegrity);
            results.Add(digitalChannel);
        }

        /// <summary>
        /// Converts the recorder math channel.
        /// </summary>
        /// <param name="recorderMathChannel">The recorder math channel.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="results">The results.</param>
        private static void ConvertRecorderMathChannel(
            RecorderMathChannel recorderMathChannel,
            DataIntegrityType dataIntegrity,
            IList<IChannel> results)
        {
            // A math channel can become either a digital or an analog business channel, depending
            // on its mode.
            var name = recorderMathChannel.Name ?? string.Empty;
            var number = recorderMathChannel.Number;
            var unit = recorderMathChannel.Unit ?? string.Empty;
            // IsChannelAnalog returns false only for And, Or and TimeDelay, so exactly these modes
            // take the digital path.
            var isAnalogChannel = IsChannelAnalog(recorderMathChannel);
            if (!isAnalogChannel)
            {
                // On this path the mode is always And, Or or TimeDelay, so the digital mapper
                // returns And, Or or TimeLag.
                var channelValueType = MapDigitalMathChannelValueType(recorderMathChannel.Mode);
                var offText = recorderMathChannel.OffText ?? string.Empty;
                var onText = recorderMathChannel.OnText ?? string.Empty;
                var digitalChannel = new DigitalChannel(
                                                        number,
                                                        name,
                                                        offText,
                                                        onText,
                                                        unit,
                                                        channelValueType,
                                                        dataIntegrity);
                results.Add(digitalChannel);
                return;
            }

            // Arithmetic modes continue here with comma digits and integration settings handled
            // the same way as for recorder analog channels.
            var analogChannelValueType = MapAnalogMathChannelValueType(recorderMathChannel.Mode);
            var commaDigits = (byte)recorderMathChannel.CommaDigits;
            var isIntegration = recorderMathChannel.IsIntegration;
            var integrationDimension = string.Empty;
            if (isIntegration && !string.IsNullOrEmpty(recorderMathChannel.IntegrationDimension))
            {
                integrationDimension = recorderMathChannel.IntegrationDimension;
            }

            // A difference channel is emitted twice with the same number: once as Difference and
            // once as CounterMath, so both value types are available for that channel.
            if (analogChannelValueType == AnalogChannelValueType.Difference)
            {
                var analogChannel1 = new AnalogChannel(                                       number, name, unit, commaDigits, AnalogChannelValueType.Difference, isIntegration, dataIntegrity, integrationDimension);
                results.Add(analogChannel1);
                var analogChannel2 = new AnalogChannel(                                       number, name, unit, commaDigits, AnalogChannelValueType.CounterMath, isIntegration, dataIntegrity, integrationDimension);
                results.Add(analogChannel2);
            }
            else
            {
                var analogChannel = new AnalogChannel(number, name, unit, commaDigits, analogChannelValueType, isIntegration, dataIntegrity, integrationDimension);
                results.Add(analogChannel);
            }
        }

        /// <summary>
        /// Converts the data logbook channel.
        /// </summary>
        /// <param name="logbookChannel">The logbook channel.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="results">The results.</param>
        private static void ConvertDataLogbookChannel(
            DataLogbookChannel logbookChannel,
            DataIntegrityType dataIntegrity,
            IList<IChannel> results)
        {
            // Logbook channels are built with an object initializer instead of the constructor, so
            // fields the constructor would set, such as the name, are left at their defaults.
            var configuration = logbookChannel.ChannelConfiguration;
            // The value type is fixed to Average and integration to off. The unit comes from the
            // user-defined unit, and the scale from the configured precision.
            var analogChannel = new AnalogChannel
            {
                DataIntegrity = dataIntegrity,
                ChannelNumber = logbookChannel.Number,
                Tag = CreateDataLogbookChannelTag(configuration),
                MeasurementUnit = configuration.UserDefinedUnit,
                AnalogValueType = AnalogChannelValueType.Average,
                IsIntegration = false,
                ProcessValue = configuration.ProcessValue,
                Scale = configuration.Precision,
                StandardUnit = configuration.StandardUnit,
                GuiUnit = configuration.GuiUnit,
                StandardFormat = configuration.ValueFormat,
                GuiFormat = configuration.GuiFormat,
                MeasuringChannel = configuration.Channel,
            };

            results.Add(analogChannel);
        }

        /// <summary>
        /// Converts the analysator data logbook channel.
        /// </summary>
        /// <param name="logbookChannel">The logbook channel.</param>
        /// <param name="dataIntegrity">The data integrity.</param>
        /// <param name="results">The results.</param>
        private static void ConvertAnalysatorDataLogbookChannel(
            AnalysatorDataLogbookChannel logbookChannel,
            DataIntegrityType dataIntegrity,
            IList<IChannel> results)
        {
            // Same as the data logbook converter except the value type is CalculatedDataValues and
            // no MeasurementUnit is set.
            var configuration = logbookChannel.ChannelConfiguration;
            var analogChannel = new AnalogChannel
            {
                DataIntegrity = dataIntegrity,
                ChannelNumber = logbookChannel.Number,
                Tag = CreateAnalysatorDataLogbookChannelTag(configuration),
                AnalogValueType = AnalogChannelValueType.CalculatedDataValues,
                IsIntegration = false,
                ProcessValue = configuration.ProcessValue,
                Scale = configuration.Precision,
                StandardUnit = configuration.StandardUnit,
                GuiUnit = configuration.GuiUnit,
                StandardFormat = configuration.ValueFormat,
                GuiFormat = configuration.GuiFormat,
                MeasuringChannel = configuration.Channel,
            };

            results.Add(analogChannel);
        }

        /// <summary>
        /// Creates the data logbook channel tag.
        /// </summary>
        /// <param name="dataChannelConfigurationBlock">The data channel configuration block.</param>
        /// <returns></returns>
        private static string CreateDataLogbookChannelTag(IDataChannelConfigurationBlock dataChannelConfigurationBlock)
        {
            // Strips a trailing number suffix, optionally prefixed by "S" or digits and a colon.
            // For example, parameter "Temp 12:3" becomes "Temp ", and the later TrimEnd gives
            // "Temp". Text with no such suffix is left unchanged. Regex.Replace throws on a null
            // Parameter.
            var parameterText = System.Text.RegularExpressions.Regex.Replace(dataChannelConfigurationBlock.Parameter, @"(S?|[0-9]*):?[0-9]*$", string.Empty);
            // The tag is channel, cleaned parameter and process value joined by single spaces with
            // invariant formatting, so it does not depend on the machine's culture.
            var tag = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", dataChannelConfigurationBlock.Channel, parameterText.TrimEnd(' '), dataChannelConfigurationBlock.ProcessValue);
            return tag;
        }

        /// <summary>
        /// Creates the analysator data logbook channel tag.
        /// </summary>
        /// <param name="dataChannelConfigurationBlock">The data channel configuration block.</param>
        /// <returns></returns>
        private static string CreateAnalysatorDataLogbookChannelTag(IAnalysatorDataChannelConfigurationBlock dataChannelConfigurationBlock)
        {
            // Same tag rules as for data logbook channels, applied to the analyser configuration
            // block.
            var parameterText = System.Text.RegularExpressions.Regex.Replace(dataChannelConfigurationBlock.Parameter, @"(S?|[0-9]*):?[0-9]*$", string.Empty);
            var tag = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", dataChannelConfigurationBlock.Channel, parameterText.TrimEnd(' '), dataChannelConfigurationBlock.ProcessValue);
            return tag;
        }

        /// <summary>
        /// Maps the batch settings.
        /// </summary>
        /// <param name="deviceConnectionConfig">The device connection configuration.</param>
        /// <returns></returns>
        private static IList<IBatchSetting> MapBatchSettings(IDeviceConfiguration deviceConnectionConfig)
        {
            // Picks the batch mapper by runtime configuration type, testing the types in this
            // order; the first match returns.
            var memographMConfig = deviceConnectionConfig as MemographMConfiguration;
            if (memographMConfig != null)
            {
                return MapMemographBatchSetting(memographMConfig);
            }
            var memographMRsg45Configuration = deviceConnectionConfig as RecorderMemographM_RSG45Configuration;
            if (memographMRsg45Configuration != null)
            {
                // MemographM RSG45 configurations build channel groups and per-batch group lists,
                // like MemographM.
                return MapMemographMRsg45BatchSetting(memographMRsg45Configuration);
            }
            var ecographTRsg35Configuration = deviceConnectionConfig as RecorderEcographT_RSG35Configuration;
            if (ecographTRsg35Configuration != null)
            {
                // EcographT RSG35 configurations only get the catch-all batch built from their
                // groups.
                return MapEcographTRsg35BatchSetting(ecographTRsg35Configuration);
            }
            var memographConfig = deviceConnectionConfig as MemographConfiguration;
            if (memographConfig != null)
            {
                // MemographConfiguration and MemographSConfiguration have a single Batch holding a
                // flat channel list rather than groups.
                return MapMemographBatchSetting(memographConfig);
            }
            var memographSConfig = deviceConnectionConfig as MemographSConfiguration;
            if (memographSConfig != null)
            {
                return MapMemographSBatchSetting(memographSConfig);
            }

            // Device types without batches get an empty list, never null.
            return new List<IBatchSetting>();
        }

        /// <summary>
        /// Maps the memograph batch setting.
        /// </summary>
        /// <param name="memographMConfig">The memograph m configuration.</param>
        /// <returns></returns>
        private static IList<IBatchSetting> MapMemographBatchSetting(MemographMConfiguration memographMConfig)
        {
            // Builds every channel group first, because the batches refer to groups only by
            // number. The list then holds one entry per device batch, followed by the catch-all
            // batch 0.
            var batchSettings = new List<IBatchSetting>();

            // Create all channel groups
            IDictionary<ushort, IChannelGroup> channelGroups = new Dictionary<ushort, IChannelGroup>();
            // Each device group becomes a ChannelGroup with the same number and name, holding only
            // channels that exist in the configuration.
            foreach (var group in memographMConfig.Groups)
            {
                var channelGroup = new ChannelGroup
                {
                    Number = group.Number,
                    Name = group.Name,
                    ChannelInGroup = new List<IChannelNumber>(),
                };

                // Declaring the loop variable as short makes foreach cast each element explicitly
                // before it is converted to the ushort used for lookups.
                foreach (short channelNumber in group.ChannelNumbers)
                {
                    var number = (ushort)channelNumber;
                    var deviceChannel = GetChannel(memographMConfig.Channels, number);
                    // A group may name a channel that the channel list lacks. It is logged as an
                    // error and left out of the group rather than stopping the conversion.
                    if (deviceChannel == null)
                    {
                        var debugString = string.Format(CultureInfo.InvariantCulture, "Conversion.MapMemographBatchSetting - Missing channel: {0}", number);
                        s_logger.Error(debugString);
                        continue;
                    }

                    // The analog check result, not any integration setting, is what is passed as
                    // the second ChannelNumber argument.
                    var isChannelIntegration = IsChannelAnalog(deviceChannel);
                    var channelNumberGroup = new ChannelNumber(number, isChannelIntegration);
                    channelGroup.ChannelInGroup.Add(channelNumberGroup);
                }

                // Dictionary.Add throws ArgumentException if two device groups share a number, so
                // group numbers must be unique.
                channelGroups.Add(channelGroup.Number, channelGroup);
            }

            // Create all batches
            foreach (var batchElement in memographMConfig.Batches)
            {
                // Device batches start with no flags set, unlike the catch-all batch.
                var batchSetting = new BatchSetting
                {
                    Number = batchElement.Id,
                    Description = batchElement.Description,
                    Flags = 0,
                };

                IList<IChannelGroup> batchChannelGroups = new List<IChannelGroup>();
                foreach (var groupNumber in batchElement.Groups)
                {
                    IChannelGroup batchChannelGroup;
                    // Group numbers with no matching group are skipped silently. For example, with
                    // groups 1 and 2 defined, a batch listing groups 2 and 9 gets only group 2.
                    if (channelGroups.TryGetValue(groupNumber, out batchChannelGroup))
                    {
                        batchChannelGroups.Add(batchChannelGroup);
                    }
                }

                batchSetting.AddRange(batchChannelGroups);
                batchSettings.Add(batchSetting);
            }

            // Create special batch with id == 0 which contains all channels
            {
                // Batch 0 is added after the device batches and collects every group. Its flags
                // are all bits set, which is -1 as an int; unchecked is needed because 0xFFFFFFFF
                // does not fit in an int constant.
                var subsetBatchSettings = new BatchSetting
                {
                    Number = 0,
                    Description = string.Empty,
                    Flags = unchecked((int)0xFFFFFFFF),
                };

                IList<IChannelGroup> batchChannelGroups = new List<IChannelGroup>();
                // The groups are taken from the dictionary's Values, whose enumeration order
                // Dictionary does not guarantee.
                foreach (var channelGroup in channelGroups.Values)
                {
                    batchChannelGroups.Add(channelGroup);
                }

                subsetBatchSettings.AddRange(batchChannelGroups);
                batchSettings.Add(subsetBatchSettings);
            }

            return batchSettings;
        }

        /// <summary>
        /// Maps the ecograph t rsg35 batch setting.
        /// </summary>
        /// <param name="ecographTRsg35Configuration">The ecograph t rsg35 configuration.</param>
        /// <returns></returns>
        private static IList<IBatchSetting> MapEcographTRsg35BatchSetting(RecorderEcographT_RSG35Configuration ecographTRsg35Configuration)
        {
            // Builds groups exactly as the MemographM mapper does, but has no per-batch list, so
            // the result always contains just the catch-all batch 0.
            var batchSettings = new List<IBatchSetting>();

            // Create all channel groups
            IDictionary<ushort, IChannelGroup> channelGroups = new Dictionary<ushort, IChannelGroup>();
            foreach (var group in ecographTRsg35Configuration.Groups)
            {
                var channelGroup = new ChannelGroup
                {
                    Number = group.Number,
                    Name = group.Name,
                    ChannelInGroup = new List<IChannelNumber>(),
                };

                // Group channel numbers are read as short and narrowed to ushort, matching the
                // other group-based mappers.
                foreach (short channelNumber in group.ChannelNumbers)
                {
                    var number = (ushort)channelNumber;
                    var deviceChannel = GetChannel(ecographTRsg35Configuration.Channels, number);
                    if (deviceChannel == null)
                    {
                        // Missing channels are logged and dropped in the same way as in the other
                        // group-based mappers.
                        var debugString = string.Format(CultureInfo.InvariantCulture, "Conversion::MapEcographTRsg35BatchSetting - Missing channel: {0}", number);
                        s_logger.Error(debugString);
                        continue;
                    }

                    var isChannelIntegration = IsChannelAnalog(deviceChannel);
                    var channelNumberGroup = new ChannelNumber(number, isChannelIntegration);
                    channelGroup.ChannelInGroup.Add(channelNumberGroup);
                }

                // As elsewhere, a duplicate group number makes Dictionary.Add throw.
                channelGroups.Add(channelGroup.Number, channelGroup);
            }

            // Create special batch with id == 0 which contains all channels
            {
                // Batch 0 with all flag bits set gathers every group defined above, even when no
                // channels survived in some of them.
                var subsetBatchSettings = new BatchSetting
                {
                    Number = 0,
                    Description = string.Empty,
                    Flags = unchecked((int)0xFFFFFFFF),
                };

                IList<IChannelGroup> batchChannelGroups = new List<IChannelGroup>();
                foreach (var channelGroup in channelGroups.Values)
                {
                    batchChannelGroups.Add(channelGroup);
                }

                subsetBatchSettings.AddRange(batchChannelGroups);
                batchSettings.Add(subsetBatchSettings);
            }

            return batchSettings;
        }

        /// <summary>
        /// Maps the memograph m rsg45 batch setting.
        /// </summary>
        /// <param name="memographMRsg45Configuration">The memograph m rsg45 configuration.</param>
        /// <returns></returns>
        private static IList<IBatchSetting> MapMemographMRsg45BatchSetting(RecorderMemographM_RSG45Configuration memographMRsg45Configuration)
        {
            // Same structure as the MemographM mapper: groups first, then one batch per device
            // batch, then batch 0 holding every group.
            var batchSettings = new List<IBatchSetting>();

            // Create all channel groups
            IDictionary<ushort, IChannelGroup> channelGroups = new Dictionary<ushort, IChannelGroup>();
            foreach (var group in memographMRsg45Configuration.Groups)
            {
                var channelGroup = new ChannelGroup
                {
                    Number = group.Number,
                    Name = group.Name,
                    ChannelInGroup = new List<IChannelNumber>(),
                };

                foreach (short channelNumber in group.ChannelNumbers)
                {
                    var number = (ushort)channelNumber;
                    var deviceChannel = GetChannel(memographMRsg45Configuration.Channels, number);
                    if (deviceChannel == null)
                    {
                        var debugString = string.Format(CultureInfo.InvariantCulture, "Conversion::MapMemographMRsg45BatchSetting - Missing channel: {0}", number);
                        s_logger.Error(debugString);
                        continue;
                    }

                    // The analog check result goes into ChannelNumber as its second argument, as
                    // in the other group mappers.
                    var channelInteger = IsChannelAnalog(deviceChannel);
                    var channelNumberGroup = new ChannelNumber(number, channelInteger);
                    channelGroup.ChannelInGroup.Add(channelNumberGroup);
                }

                channelGroups.Add(channelGroup.Number, channelGroup);
            }

            // Create all batches
            foreach (var batchElement in memographMRsg45Configuration.Batches)
            {
                // Batch descriptions are copied as they are, without the null-to-empty replacement
                // used by the single-batch mappers.
                var batchSetting = new BatchSetting
                {
                    Number = batchElement.Id,
                    Description = batchElement.Description,
                    Flags = 0,
                };

                IList<IChannelGroup> batchChannelGroups = new List<IChannelGroup>();
                foreach (var groupNumber in batchElement.Groups)
                {
                    IChannelGroup batchChannelGroup;
                    // Unknown group numbers in a batch are skipped without logging.
                    if (channelGroups.TryGetValue(groupNumber, out batchChannelGroup))
                    {
                        batchChannelGroups.Add(batchChannelGroup);
                    }
                }

                batchSetting.AddRange(batchChannelGroups);
                batchSettings.Add(batchSetting);
            }

            // Create special batch with id == 0 which contains all channels
            {
                var subsetBatchSettings = new BatchSetting
                {
                    Number = 0,
                    Description = string.Empty,
                    Flags = unchecked((int)0xFFFFFFFF),
                };

                IList<IChannelGroup> batchChannelGroups = new List<IChannelGroup>();
                foreach (var channelGroup in channelGroups.Values)
                {
                    batchChannelGroups.Add(channelGroup);
                }

                subsetBatchSettings.AddRange(batchChannelGroups);
                batchSettings.Add(subsetBatchSettings);
            }

            return batchSettings;
        }

        /// <summary>
        /// Maps the memograph batch setting.
        /// </summary>
        /// <param name="memographConfiguration">The memograph configuration.</param>
        /// <returns></returns>
        private static IList<IBatchSetting> MapMemographBatchSetting(MemographConfiguration memographConfiguration)
        {
            // Memograph -> one fixed created channel group 0
            var batchSettings = new List<IBatchSetting>();
            // A Memograph has at most one batch. Without one, the result is an empty list, and
            // unlike the group-based mappers no catch-all batch 0 is added.
            var batchElement = memographConfiguration.Batch;
            if (batchElement != null)
            {
                var batchSetting = new BatchSetting
                {
                    Number = batchElement.Id,
                    Description = batchElement.Description ?? string.Empty,
                    Flags = 0,
                };

                // The device has no groups, so all batch channels go into one synthetic group
                // numbered 0 with an empty name.
                var channelGroup = new ChannelGroup
                {
                    Number = 0,
                    Name = string.Empty,
                    ChannelInGroup = new List<IChannelNumber>(),
                };

                // The channel numbers are already usable for lookup without a cast; channels
                // missing from the configuration are logged and skipped.
                foreach (var number in batchElement.Channels)
                {
                    var deviceChannel = GetChannel(memographConfiguration.Channels, number);
                    if (deviceChannel == null)
                    {
                        var debugString = string.Format(CultureInfo.InvariantCulture, "Conversion::MapMemographBatchSetting - Missing channel: {0}", number);
                        s_logger.Error(debugString);
                        continue;
                    }

                    var isChannelInteger = IsChannelAnalog(deviceChannel);
                    var channelNumber = new ChannelNumber(number, isChannelInteger);
                    channelGroup.ChannelInGroup.Add(channelNumber);
                }

                // The single batch holds just the synthetic group.
                IList<IChannelGroup> channelGroups = new List<IChannelGroup> { channelGroup };
                batchSetting.AddRange(channelGroups);
                batchSettings.Add(batchSetting);
            }

            return batchSettings;
        }

        /// <summary>
        /// Maps the memograph batch setting.
        /// </summary>
        /// <param name="memographSConfiguration">The memograph s configuration.</param>
        /// <returns></returns>
        private static IList<IBatchSetting> MapMemographSBatchSetting(MemographSConfiguration memographSConfiguration)
        {
            // Identical logic to the Memograph mapper for the MemographS configuration type: at
            // most one batch, one synthetic group 0, and missing channels skipped.
            var batchSettings = new List<IBatchSetting>();
            var batchElement = memographSConfiguration.Batch;
            if (batchElement != null)
            {
                var batchSetting = new BatchSetting
                {
                    Number = batchElement.Id,
                    Description = batchElement.Description ?? string.Empty,
                    Flags = 0,
                };

                var channelGroup = new ChannelGroup
                {
                    Number = 0,
                    Name = string.Empty,
                    ChannelInGroup = new List<IChannelNumber>(),
                };

                // Channel numbers come straight from the batch and are looked up in the
                // configuration's channel list.
                foreach (var number in batchElement.Channels)
                {
                    var deviceChannel = GetChannel(memographSConfiguration.Channels, number);
                    if (deviceChannel == null)
                    {
                        var debugString = string.Format(CultureInfo.InvariantCulture, "Conversion::MapMemographSBatchSetting - Missing channel: {0}", number);
                        s_logger.Error(debugString);
                        continue;
                    }

                    var isChannelInteger = IsChannelAnalog(deviceChannel);
                    var channelNumber = new ChannelNumber(number, isChannelInteger);
                    channelGroup.ChannelInGroup.Add(channelNumber);
                }

                // The result is empty or holds exactly one batch with exactly one group.
                IList<IChannelGroup> channelGroups = new List<IChannelGroup> { channelGroup };
                batchSetting.AddRange(channelGroups);
                batchSettings.Add(batchSetting);
            }

            return batchSettings;
        }

        /// <summary>
        /// Maps the limits.
        /// </summary>
        /// <param name="deviceConnectionConfig">The device connection configuration.</param>
        /// <returns></returns>
        private static IList<ILimit> MapLimits(IDeviceConfiguration deviceConnectionConfig)
        {
            // Only MemographM and MemographM RSG45 configurations carry limits; each device limit
            // becomes one Limit, in the device's order.
            var memographMConfig = deviceConnectionConfig as MemographMConfiguration;
            if (memographMConfig != null)
            {
                var limits = new List<ILimit>(memographMConfig.Limits.Count);
                foreach (var deviceConnectionLimit in memographMConfig.Limits)
                {
                    // The mode is narrowed to a byte, the device name becomes the description, and
                    // every limit is marked as original data.
                    var limit = new Limit
                    {
                        Number = deviceConnectionLimit.Number,
                        Mode = (byte)deviceConnectionLimit.Mode,
                        Description = deviceConnectionLimit.Name,
                        DataIntegrity = DataIntegrityType.OriginalData,
                    };

                    limits.Add(limit);
                }

                return limits;
            }

            var memographMRsg45Config = deviceConnectionConfig as RecorderMemographM_RSG45Configuration;
            if (memographMRsg45Config != null)
            {
                // The RSG45 branch copies the same fields in the same way.
                var limits = new List<ILimit>(memographMRsg45Config.Limits.Count);
                foreach (var deviceConnectionLimit in memographMRsg45Config.Limits)
                {
                    var limit = new Limit
                    {
                        Number = deviceConnectionLimit.Number,
                        Mode = (byte)deviceConnectionLimit.Mode,
                        Description = deviceConnectionLimit.Name,
                        DataIntegrity = DataIntegrityType.OriginalData,
                    };

                    limits.Add(limit);
                }

                return limits;
            }

            // An empty list with zero capacity for all other configuration types.
            return new List<ILimit>(0);
        }

        /// <summary>
        /// Maps the report types.
        /// </summary>
        /// <param name="deviceConnectionConfig">The device connection configuration.</param>
        /// <returns></returns>
        private static IList<IAnalysis> MapReportTypes(IDeviceConfiguration deviceConnectionConfig)
        {
            // Picks the analysis mapper by runtime configuration type; the first match returns,
            // and unknown types get an empty list.
            var memographMConfig = deviceConnectionConfig as MemographMConfiguration;
            if (memographMConfig != null)
            {
                return MapMemographMReportTypes(memographMConfig);
            }

            var memographMRsg45Config = deviceConnectionConfig as RecorderMemographM_RSG45Configuration;
            if (memographMRsg45Config != null)
            {
                return MapMemographMRsg45ReportTypes(memographMRsg45Config);
            }

            var ecographTRsg35Config = deviceConnectionConfig as RecorderEcographT_RSG35Configuration;
            if (ecographTRsg35Config != null)
            {
                return MapEcographTRsg35ReportTypes(ecographTRsg35Config);
            }

            var dataManagerCompactConfig = deviceConnectionConfig as DataManagerCompactConfiguration;
            if (dataManagerCompactConfig != null)
            {
                return MapDataManagerReportTypes(dataManagerCompactConfig);
            }

            return new List<IAnalysis>(0);
        }

        /// <summary>
        /// Maps the ecograph t rsg35 report types.
        /// </summary>
        /// <param name="ecographTRsg35Configuration">The ecograph t rsg35 configuration.</param>
        /// <returns></returns>
        private static IList<IAnalysis> MapEcographTRsg35ReportTypes(RecorderEcographT_RSG35Configuration ecographTRsg35Configuration)
        {
            // A configuration with no analysis section yields an empty list rather than null.
            IList<IAnalysis> analysis = new List<IAnalysis>();
            if (ecographTRsg35Configuration.Analysis != null)
            {
                foreach (var analysisInfo in ecographTRsg35Configuration.Analysis.AnalysisInfos)
                {
                    // Each analysis info keeps its standard, batch, user-admin, alarm-statistic,
                    // external-water-data and high/low-saving switches, and its mode is translated
                    // to an analysis type.
                    var analysisElement = new Analysis
                    {
                        AnalysisType = MapEcographTRsg35AnalysisMode(analysisInfo.Mode),
                        IsStandard = analysisInfo.IsStandard,
                        IsBatch = analysisInfo.IsBatch,
                        IsBatchWithUserAdmin = analysisInfo.IsBatchWithUserAdmin,
                        IsAlarmStatisticActiv = analysisInfo.IsAlarmStatisticActiv,
                        IsExternalWaterDataActiv = analysisInfo.IsExternalWaterDataActiv,
                        IsHighLowValueSavingActiv = analysisInfo.IsHighLowValueSavingActiv,
                    };
                    analysis.Add(analysisElement);
                }
            }

            return analysis;
        }

        /// <summary>
        /// Maps the memograph m rsg45 report types.
        /// </summary>
        /// <param name="memographMRsg45Configuration">The memograph m rsg45 configuration.</param>
        /// <returns></returns>
        private static IList<IAnalysis> MapMemographMRsg45ReportTypes(RecorderMemographM_RSG45Configuration memographMRsg45Configuration)
        {
            // Same mapping as for EcographT RSG35, using the RSG45 mode enum and mode mapper.
            IList<IAnalysis> analysis = new List<IAnalysis>();
            if (memographMRsg45Configuration.Analysis != null)
            {
                foreach (var analysisInfo in memographMRsg45Configuration.Analysis.AnalysisInfos)
                {
                    var analysisElement = new Analysis
                    {
                        AnalysisType = MapMemographMRsg45AnalysisMode(analysisInfo.Mode),
                        IsStandard = analysisInfo.IsStandard,
                        IsBatch = analysisInfo.IsBatch,
                        IsBatchWithUserAdmin = analysisInfo.IsBatchWithUserAdmin,
                        IsAlarmStatisticActiv = analysisInfo.IsAlarmStatisticActiv,
                        IsExternalWaterDataActiv = analysisInfo.IsExternalWaterDataActiv,
                        IsHighLowValueSavingActiv = analysisInfo.IsHighLowValueSavingActiv,
                    };
                    analysis.Add(analysisElement);
                }
            }

            return analysis;
        }

        /// <summary>
        /// Maps the memograph m report types.
        /// </summary>
        /// <param name="memographMConfiguration">The memograph m configuration.</param>
        /// <returns></returns>
        private static IList<IAnalysis> MapMemographMReportTypes(RecorderMemographMConfiguration memographMConfiguration)
        {
            // Same mapping again for MemographM, through its own mode enum and mapper.
            IList<IAnalysis> analysis = new List<IAnalysis>();
            if (memographMConfiguration.Analysis != null)
            {
                foreach (var analysisInfo in memographMConfiguration.Analysis.AnalysisInfos)
                {
                    var analysisElement = new Analysis
                    {
                        AnalysisType = MapMemographMAnalysisMode(analysisInfo.Mode),
                        IsStandard = analysisInfo.IsStandard,
                        IsBatch = analysisInfo.IsBatch,
                        IsBatchWithUserAdmin = analysisInfo.IsBatchWithUserAdmin,
                        IsAlarmStatisticActiv = analysisInfo.IsAlarmStatisticActiv,
                        IsExternalWaterDataActiv = analysisInfo.IsExternalWaterDataActiv,
                        IsHighLowValueSavingActiv = analysisInfo.IsHighLowValueSavingActiv,
                    };
                    analysis.Add(analysisElement);
                }
            }

            return analysis;
        }

        /// <summary>
        /// Maps the data manager report types.
        /// </summary>
        /// <param name="dataManagerCompactConfiguration">The data manager compact configuration.</param>
        /// <returns></returns>
        private static IList<IAnalysis> MapDataManagerReportTypes(DataManagerCompactConfiguration dataManagerCompactConfiguration)
        {
            // The DataManager list is sized from Analysis.Count, so a null Analysis here throws.
            // The recorder mappers check for null first.
            IList<IAnalysis> analysis = new List<IAnalysis>(dataManagerCompactConfiguration.Analysis.Count);
            foreach (var dataManagerAnalysis in dataManagerCompactConfiguration.Analysis)
            {
                // Only the analysis type and flag are set; the recorder-style switches keep their
                // defaults.
                var analysisElement = new Analysis
                {
                    AnalysisType = MapDataManagerAnalysisMode(dataManagerAnalysis.Mode, dataManagerAnalysis.Interval),
                    AnalysisFlag = CreateDataManagerAnalysisFlag(dataManagerCompactConfiguration),
                };
                analysis.Add(analysisElement);
            }

            return analysis;
        }

        /// <summary>
        /// Creates the data manager analysis flag.
        /// </summary>
        /// <param name="dataManagerCompactConfiguration">The data manager compact configuration.</param>
        /// <returns></returns>
        private static int CreateDataManagerAnalysisFlag(DataManagerCompactConfiguration dataManagerCompactConfiguration)
        {
            const int STATISTIC_ONLY_RIGHTS_ARE_SET_TRUE = 1;
            const int STATISTIC_ONLY_RIGHTS_ARE_SET_FALSE = 0;

            // Returns 1 when the firmware version is 1.3.3 or newer, otherwise 0; any version that
            // cannot be read also gives 0.
            var result = STATISTIC_ONLY_RIGHTS_ARE_SET_FALSE;
            var version = dataManagerCompactConfiguration.Version ?? string.Empty;
            // Empty pieces are dropped, so "1..3.3" is read like "1.3.3". Pieces after the third
            // are ignored.
            var parts = version.Split(
                                      new[] { '.' },
                                      StringSplitOptions.RemoveEmptyEntries);
            // Versions with fewer than three parts, such as "1.3" or an empty string, count as too
            // old.
            if (parts.Length < 3)
            {
                return result;
            }

            const int MAJOR_VERSION_NUMBER_PART = 0;
            const int MINOR_VERSION_NUMBER_PART = 1;
            const int BUG_FIX_VERSION_NUMBER_PART = 2;
            const int LOWEST_POSSIBLEMAJOR_VERSION_NUMBER = 1;
            const int LITTLE_RANGE_MINOR_VERSION_NUMBER = 3;
            const int HIGH_RANGE_BUG_FIX_VERSION_NUMBER = 3;

            int majorVersionNumber;
            // A non-numeric major or minor part means the version cannot be judged, so the flag
            // stays 0.
            if (int.TryParse(parts[MAJOR_VERSION_NUMBER_PART], out majorVersionNumber) == false)
            {
                return result;
            }

            int minorVersionNumber;
            if (int.TryParse(parts[MINOR_VERSION_NUMBER_PART], out minorVersionNumber) == false)
            {
                return result;
            }

            int bugFixVersionNumber;
            if (int.TryParse(parts[BUG_FIX_VERSION_NUMBER_PART], out bugFixVersionNumber) == false)
            {
                // A bug-fix part of "xx", in any letter case, is treated as 3, the lowest bug-fix
                // value that qualifies. For example, "1.3.xx" yields 1.
                var str = "xx";
                if (string.Compare(parts[BUG_FIX_VERSION_NUMBER_PART], str, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    bugFixVersionNumber = HIGH_RANGE_BUG_FIX_VERSION_NUMBER;
                }
                else
                {
                    return result;
                }
            }

            // Compared as major, then minor, then bug fix. For example, "2.0.0" gives 1, "1.4.0"
            // gives 1, "1.3.3" gives 1, and "1.3.2" gives 0.
            if (LOWEST_POSSIBLEMAJOR_VERSION_NUMBER < majorVersionNumber
                || (LOWEST_POSSIBLEMAJOR_VERSION_NUMBER == majorVersionNumber
                    && (LITTLE_RANGE_MINOR_VERSION_NUMBER < minorVersionNumber
                        || (LITTLE_RANGE_MINOR_VERSION_NUMBER == minorVersionNumber && HIGH_RANGE_BUG_FIX_VERSION_NUMBER <= bugFixVersionNumber))))
            {
                result = STATISTIC_ONLY_RIGHTS_ARE_SET_TRUE;
            }

            return result;
        }

        /// <summary>
        /// Maps the memograph m analysis mode.
        /// </summary>
        /// <param name="analysisMode">The analysis mode.</param>
        /// <returns></returns>
        private static AnalysisType MapMemographMAnalysisMode(MemographMAnalysisMode analysisMode)
        {
            // Maps the MemographM analysis mode to the business analysis type, one case per mode.
            switch (analysisMode)
            {
                // MeanValueSetDaily and EMeanValueStandard both become MeanValueAnalysis.
                // ValueRanges becomes DailyValueRange, while EValueRanges becomes ValueRange.
                case MemographMAnalysisMode.MeanValueSetDaily:
                    return AnalysisType.MeanValueAnalysis;
                case MemographMAnalysisMode.ValueRanges:
                    return AnalysisType.DailyValueRange;
                case MemographMAnalysisMode.EFreeCl2TotalCl2:
                    return AnalysisType.FreeCl2TotalCl2;
                case MemographMAnalysisMode.EPHPt:
                    return AnalysisType.PHPt;
                case MemographMAnalysisMode.EPHGOEZuClO2:
                    return AnalysisType.PHGosClO2Correction;
                case MemographMAnalysisMode.EMeanValueHour:
                    return AnalysisType.MeanValueHour;
                case MemographMAnalysisMode.EMeanValueHalfHour:
                    return AnalysisType.MeanValueHalfHour;
                case MemographMAnalysisMode.EMeanValueQarterHour:
                    return AnalysisType.MeanValueQuarterHour;
                case MemographMAnalysisMode.EMeanValueHalfAnHour:
                    return AnalysisType.MeanValueHalfAnHour;
                case MemographMAnalysisMode.EMeanValueMinute:
                    return AnalysisType.MeanValueMinute;
                case MemographMAnalysisMode.EMeanValueMonth:
                    return AnalysisType.MeanValueMonth;
                case MemographMAnalysisMode.EMeanValueMinute15:
                    return AnalysisType.MeanValueMinute15;
                case MemographMAnalysisMode.EMeanValueMinute20:
                    return AnalysisType.MeanValueMinute20;
                case MemographMAnalysisMode.EMeanValueMinute30:
                    return AnalysisType.MeanValueMinute30;
                case MemographMAnalysisMode.EMeanValueSecond:
                    return AnalysisType.MeanValueSecond;
                case MemographMAnalysisMode.EMeanValueSecond1:
                    return AnalysisType.MeanValueSecond1;
                case MemographMAnalysisMode.EMeanValueSecond10:
                    return AnalysisType.MeanValueSecond10;
                case MemographMAnalysisMode.EMeanValueSecond12:
                    return AnalysisType.MeanValueSecond12;
                case MemographMAnalysisMode.EMeanValueSecond15:
                    return AnalysisType.MeanValueSecond15;
                case MemographMAnalysisMode.EMeanValueSecond2:
                    return AnalysisType.MeanValueSecond2;
                case MemographMAnalysisMode.EValueRanges:
                    return AnalysisType.ValueRange;
                case MemographMAnalysisMode.EArraySpecificAnalysis:
                    return AnalysisType.ArraySpecificAnalysis;
                case MemographMAnalysisMode.EStatistics:
                    return AnalysisType.Statistics;
                case MemographMAnalysisMode.DailyLimitvalueExceedingAnalysis:
                    return AnalysisType.DailyLimitValueExceeding;
                case MemographMAnalysisMode.EMeanValueDay:
                    return AnalysisType.MeanValueDay;
                case MemographMAnalysisMode.EOEPHG:
                    return AnalysisType.PHGosErgebnis;
                case MemographMAnalysisMode.EPHGOEZuCl2:
                    return AnalysisType.PHGosClCorrection;
                case MemographMAnalysisMode.ESumCL2CaOCL2:
                    return AnalysisType.SumCL2CaOCL2;
                case MemographMAnalysisMode.EMeanValueStandard:
                    return AnalysisType.MeanValueAnalysis;
            }

            // Unknown modes are logged and treated as a plain mean-value analysis.
            s_logger.Fatal("Conversion::MapMemographAnalysisMode: Found unexpected AnalysisMode.");
            return AnalysisType.MeanValueAnalysis;
        }

        /// <summary>
        /// Maps the ecograph t rsg35 analysis mode.
        /// </summary>
        /// <param name="analysisMode">The analysis mode.</param>
        /// <returns></returns>
        private static AnalysisType MapEcographTRsg35AnalysisMode(AnalysisSettingsAnalysisInfoAnalysisInfoType analysisMode)
        {
            // Same case list as the MemographM mapper, applied to the EcographT RSG35 mode enum.
            // Keep the three analysis-mode mappers aligned when a mode is added.
            switch (analysisMode)
            {
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.MeanValueSetDaily:
                    return AnalysisType.MeanValueAnalysis;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.ValueRanges:
                    return AnalysisType.DailyValueRange;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EFreeCl2TotalCl2:
                    return AnalysisType.FreeCl2TotalCl2;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EPHPt:
                    return AnalysisType.PHPt;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EPHGOEZuClO2:
                    return AnalysisType.PHGosClO2Correction;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueHour:
                    return AnalysisType.MeanValueHour;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueHalfHour:
                    return AnalysisType.MeanValueHalfHour;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueQarterHour:
                    return AnalysisType.MeanValueQuarterHour;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueHalfAnHour:
                    return AnalysisType.MeanValueHalfAnHour;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueMinute:
                    return AnalysisType.MeanValueMinute;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueMonth:
                    return AnalysisType.MeanValueMonth;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueMinute15:
                    return AnalysisType.MeanValueMinute15;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueMinute20:
                    return AnalysisType.MeanValueMinute20;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueMinute30:
                    return AnalysisType.MeanValueMinute30;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueSecond:
                    return AnalysisType.MeanValueSecond;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueSecond1:
                    return AnalysisType.MeanValueSecond1;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueSecond10:
                    return AnalysisType.MeanValueSecond10;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueSecond12:
                    return AnalysisType.MeanValueSecond12;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueSecond15:
                    return AnalysisType.MeanValueSecond15;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueSecond2:
                    return AnalysisType.MeanValueSecond2;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EValueRanges:
                    return AnalysisType.ValueRange;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EArraySpecificAnalysis:
                    return AnalysisType.ArraySpecificAnalysis;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EStatistics:
                    return AnalysisType.Statistics;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.DailyLimitvalueExceedingAnalysis:
                    return AnalysisType.DailyLimitValueExceeding;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueDay:
                    return AnalysisType.MeanValueDay;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EOEPHG:
                    return AnalysisType.PHGosErgebnis;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EPHGOEZuCl2:
                    return AnalysisType.PHGosClCorrection;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.ESumCL2CaOCL2:
                    return AnalysisType.SumCL2CaOCL2;
                case AnalysisSettingsAnalysisInfoAnalysisInfoType.EMeanValueStandard:
                    return AnalysisType.MeanValueAnalysis;
            }

            // The log entry includes the mode's name, or its number if the value has no name,
            // through the "G" format.
            var debugString = "Conversion::MapMemographMRsg45AnalysisMode: Found unexpected AnalysisMode: " + analysisMode.ToString("G");
            s_logger.Fatal(debugString);
            return AnalysisType.MeanValueAnalysis;
        }

        /// <summary>
        /// Maps the memograph m rsg45 analysis mode.
        /// </summary>
        /// <param name="analysisMode">The analysis mode.</param>
        /// <returns></returns>
        private static AnalysisType MapMemographMRsg45AnalysisMode(AnalysisSettingsAnalysisInfoMode analysisMode)
        {
            // Same case list for the MemographM RSG45 mode enum; again two modes fold into
            // MeanValueAnalysis, and the fallback is MeanValueAnalysis too.
            switch (analysisMode)
            {
                case AnalysisSettingsAnalysisInfoMode.MeanValueSetDaily:
                    return AnalysisType.MeanValueAnalysis;
                case AnalysisSettingsAnalysisInfoMode.ValueRanges:
                    return AnalysisType.DailyValueRange;
                case AnalysisSettingsAnalysisInfoMode.EFreeCl2TotalCl2:
                    return AnalysisType.FreeCl2TotalCl2;
                case AnalysisSettingsAnalysisInfoMode.EPHPt:
                    return AnalysisType.PHPt;
                case AnalysisSettingsAnalysisInfoMode.EPHGOEZuClO2:
                    return AnalysisType.PHGosClO2Correction;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueHour:
                    return AnalysisType.MeanValueHour;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueHalfHour:
                    return AnalysisType.MeanValueHalfHour;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueQarterHour:
                    return AnalysisType.MeanValueQuarterHour;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueHalfAnHour:
                    return AnalysisType.MeanValueHalfAnHour;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueMinute:
                    return AnalysisType.MeanValueMinute;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueMonth:
                    return AnalysisType.MeanValueMonth;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueMinute15:
                    return AnalysisType.MeanValueMinute15;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueMinute20:
                    return AnalysisType.MeanValueMinute20;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueMinute30:
                    return AnalysisType.MeanValueMinute30;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueSecond:
                    return AnalysisType.MeanValueSecond;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueSecond1:
                    return AnalysisType.MeanValueSecond1;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueSecond10:
                    return AnalysisType.MeanValueSecond10;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueSecond12:
                    return AnalysisType.MeanValueSecond12;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueSecond15:
                    return AnalysisType.MeanValueSecond15;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueSecond2:
                    return AnalysisType.MeanValueSecond2;
                case AnalysisSettingsAnalysisInfoMode.EValueRanges:
                    return AnalysisType.ValueRange;
                case AnalysisSettingsAnalysisInfoMode.EArraySpecificAnalysis:
                    return AnalysisType.ArraySpecificAnalysis;
                case AnalysisSettingsAnalysisInfoMode.EStatistics:
                    return AnalysisType.Statistics;
                case AnalysisSettingsAnalysisInfoMode.DailyLimitvalueExceedingAnalysis:
                    return AnalysisType.DailyLimitValueExceeding;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueDay:
                    return AnalysisType.MeanValueDay;
                case AnalysisSettingsAnalysisInfoMode.EOEPHG:
                    return AnalysisType.PHGosErgebnis;
                case AnalysisSettingsAnalysisInfoMode.EPHGOEZuCl2:
                    return AnalysisType.PHGosClCorrection;
                case AnalysisSettingsAnalysisInfoMode.ESumCL2CaOCL2:
                    return AnalysisType.SumCL2CaOCL2;
                case AnalysisSettingsAnalysisInfoMode.EMeanValueStandard:
                    return AnalysisType.MeanValueAnalysis;
            }

            // Unknown modes are logged with their name or number and reported as a mean-value
            // analysis.
            var debugString = "Conversion::MapMemographMRsg45AnalysisMode: Found unexpected AnalysisMode: " + analysisMode.ToString("G");
            s_logger.Fatal(debugString);
            return AnalysisType.MeanValueAnalysis;
        }

        /// <summary>
        /// Maps the recorder basic configuration2 flags.
        /// </summary>
        /// <param name="recorderBasicConfiguration2">The recorder basic configuration2.</param>
        /// <returns></returns>
        private static ConfigurationFlags MapRecorderBasicConfiguration2Flags(RecorderBasicConfiguration2 recorderBasicConfiguration2)
        {
            // The daylight-saving switch is the only flag set here, so the result is either that
            // single flag or Off.
            return recorderBasicConfiguration2.IsSummerNormalTimeChangeActiv ? ConfigurationFlags.IsSummerNormalTimeChangeActiv : ConfigurationFlags.Off;
        }

        /// <summary>
        /// Maps the data manager flags.
        /// </summary>
        /// <param name="dataManagerCompactConfiguration">The data manager compact configuration.</param>
        /// <returns></returns>
        private static ConfigurationFlags MapDataManagerFlags(DataManagerCompactConfiguration dataManagerCompactConfiguration)
        {
            // Same single-flag rule for DataManager compact configurations.
            return dataManagerCompactConfiguration.IsSummerNormalTimeChangeActiv ? ConfigurationFlags.IsSummerNormalTimeChangeActiv : ConfigurationFlags.Off;
        }

        /// <summary>
        /// Maps the recorder time zone.
        /// </summary>
        /// <param name="timeZone">The time zone.</param>
        /// <returns></returns>
        private static ConfigurationTimeZone MapRecorderTimeZone(byte timeZone)
        {
            // The byte is reinterpreted as a DataManager time zone without a range check. Values
            // that match no member fall to the logged default in the switch.
            var dataManagerTimeZone = (DataManagerTimeZones)timeZone;
            return MapDataManagerTimeZone(dataManagerTimeZone);
        }

        /// <summary>
        /// Maps the data manager time zone.
        /// </summary>
        /// <param name="timeZone">The time zone.</param>
        /// <returns></returns>
        private static ConfigurationTimeZone MapDataManagerTimeZone(DataManagerTimeZones timeZone)
        {
            // Each DataManager time zone maps to the configuration time zone of the same name.
            switch (timeZone)
            {
                case DataManagerTimeZones.Europe_Zone0_WET:
                    return ConfigurationTimeZone.Europe_Zone0_WET;
                case DataManagerTimeZones.Europe_Zone1_USA_CET:
                    return ConfigurationTimeZone.Europe_Zone1_USA_CET;
                case DataManagerTimeZones.Europe_Zone2_UK_EET:
                    return ConfigurationTimeZone.Europe_Zone2_UK_EET;
                case DataManagerTimeZones.Europe_WestRussia_Zone3_MSK:
                    return ConfigurationTimeZone.Europe_WestRussia_Zone3_MSK;
                case DataManagerTimeZones.Europe_MidRussia_Zone4_SCT:
                    return ConfigurationTimeZone.Europe_MidRussia_Zone4_SCT;
                case DataManagerTimeZones.Europe_EastRussia_Zone5_YEKST:
                    return ConfigurationTimeZone.Europe_EastRussia_Zone5_YEKST;
                case DataManagerTimeZones.FarEastRussia_Zone6_NOVST:
                    return ConfigurationTimeZone.FarEastRussia_Zone6_NOVST;
                case DataManagerTimeZones.FarEastRussia_Zone7_KRAT:
                    return ConfigurationTimeZone.FarEastRussia_Zone7_KRAT;
                case DataManagerTimeZones.FarEastRussia_Zone8_IRKT:
                    return ConfigurationTimeZone.FarEastRussia_Zone8_IRKT;
                case DataManagerTimeZones.FarEastRussia_Zone9_YAKT:
                    return ConfigurationTimeZone.FarEastRussia_Zone9_YAKT;
                case DataManagerTimeZones.FarEastRussia_Zone10_VLAT:
                    return ConfigurationTimeZone.FarEastRussia_Zone10_VLAT;
                case DataManagerTimeZones.FarEastRussia_Zone11_ESAYET:
                    return ConfigurationTimeZone.FarEastRussia_Zone11_ESAYET;
                case DataManagerTimeZones.FarEastRussia_Zone12_PETT:
                    return ConfigurationTimeZone.FarEastRussia_Zone12_PETT;
                case DataManagerTimeZones.FarEastRussia_Zone13_RUT:
                    return ConfigurationTimeZone.FarEastRussia_Zone13_RUT;
                case DataManagerTimeZones.FarEastRussia_Zone14_ANAT:
                    return ConfigurationTimeZone.FarEastRussia_Zone14_ANAT;
                case DataManagerTimeZones.FarEastRussia_Zone15_SRE:
                    return ConfigurationTimeZone.FarEastRussia_Zone15_SRE;
                case DataManagerTimeZones.FarEastRussia_Zone16_KAM:
                    return ConfigurationTimeZone.FarEastRussia_Zone16_KAM;
                case DataManagerTimeZones.Australia_Zone0_SEAT1:
                    return ConfigurationTimeZone.Australia_Zone0_SEAT1;
                case DataManagerTimeZones.Australia_Zone1_SEAT2:
                    return ConfigurationTimeZone.Australia_Zone1_SEAT2;
                case DataManagerTimeZones.Australia_Zone2_WA_WAST:
                    return ConfigurationTimeZone.Australia_Zone2_WA_WAST;
                case DataManagerTimeZones.Australia_Zone3_NT_NTST:
                    return ConfigurationTimeZone.Australia_Zone3_NT_NTST;
                case DataManagerTimeZones.Australia_Zone4_SA_SAST:
                    return ConfigurationTimeZone.Australia_Zone4_SA_SAST;
                case DataManagerTimeZones.Australia_Zone5_QL_QLST:
                    return ConfigurationTimeZone.Australia_Zone5_QL_QLST;
                case DataManagerTimeZones.Australia_Zone6_NS_NSWST:
                    return ConfigurationTimeZone.Australia_Zone6_NS_NSWST;
                case DataManagerTimeZones.Australia_Zone7_VI_VIC:
                    return ConfigurationTimeZone.Australia_Zone7_VI_VIC;
                case DataManagerTimeZones.Australia_Zone8_TM:
                    return ConfigurationTimeZone.Australia_Zone8_TM;
                case DataManagerTimeZones.Australia_Zone9_ACT_ACST:
                    return ConfigurationTimeZone.Australia_Zone9_ACT_ACST;
                case DataManagerTimeZones.Australia_Zone10_LORD_HOWEST:
                    return ConfigurationTimeZone.Australia_Zone10_LORD_HOWEST;
                case DataManagerTimeZones.Australia_Zone11_NFSAST:
                    return ConfigurationTimeZone.Australia_Zone11_NFSAST;
                case DataManagerTimeZones.Australia_Zone12_NFK_NFT:
                    return ConfigurationTimeZone.Australia_Zone12_NFK_NFT;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone0_UYST:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone0_UYST;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone1_GFT:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone1_GFT;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone2_NDT:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone2_NDT;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone3_ADT:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone3_ADT;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone4_HAA:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone4_HAA;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone4_AST:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone4_AST;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone5_EST:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone5_EST;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone6_CST:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone6_CST;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone6_CDT:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone6_CDT;
                case DataManagerTimeZones.America_WestEquatorCenter_Zone7_HAR_MST:
                    return ConfigurationTimeZone.America_WestEquatorCenter_Zone7_HAR_MST;
            }

            // Concatenating the enum writes its name, or its number if the value has no name.
            // Unknown zones become Europe_Zone0_WET.
            s_logger.Fatal("Conversion::MapDataManagerTimeZone: Found unexpected TimeZone " + timeZone);
            return ConfigurationTimeZone.Europe_Zone0_WET;
        }

        /// <summary>
        /// Determines whether [is channel analog] [the specified device connection channel].
        /// </summary>
        /// <param name="deviceConnectionChannel">The device connection channel.</param>
        /// <returns>
        ///   <c>true</c> if [is channel analog] [the specified device connection channel]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsChannelAnalog(IDeviceChannel deviceConnectionChannel)
        {
            // Decides from the channel's runtime type whether it is analog. Recorder analog
            // channels are, recorder digital channels are not.
            var recorderAnalogChannel = deviceConnectionChannel as RecorderAnalogChannel;
            if (recorderAnalogChannel != null)
            {
                return true;
            }

            var recorderDigitalChannel = deviceConnectionChannel as RecorderDigitalChannel;
            if (recorderDigitalChannel != null)
            {
                return false;
            }

            var recorderMathChannel = deviceConnectionChannel as RecorderMathChannel;
            if (recorderMathChannel != null)
            {
                // Math channels in And, Or or TimeDelay mode count as digital; every other math
                // mode counts as analog. ConvertRecorderMathChannel relies on this split.
                if ((recorderMathChannel.Mode == RecorderMathChannel.MathChannelMode.And) ||
                    (recorderMathChannel.Mode == RecorderMathChannel.MathChannelMode.Or) ||
                    (recorderMathChannel.Mode == RecorderMathChannel.MathChannelMode.TimeDelay))
                {
                    return false;
                }

                return true;
            }

            // Any other channel type, including logbook and DataManager compact channels, is
            // logged as fatal and treated as analog.
            var errorMessage = string.Format(CultureInfo.InvariantCulture, "Conversion::MapChannels: Unknown channel type {0}.", deviceConnectionChannel.GetType());
            s_logger.Fatal(errorMessage);
            return true;
        }
    }
}
