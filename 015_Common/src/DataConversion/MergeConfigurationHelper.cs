/*
 * Decides whether a source configuration can be merged into a target configuration, and records
 * how source items map onto target items along the way. All of the work runs once, from the
 * constructor, through CreateMapping; the public properties only expose the results afterwards.
 * Checks run in a fixed order: data integrity, time zone and flags, channels, batch settings,
 * limits, then report types. The first failing check logs a reason and stops, so IsCompatible
 * stays false and the mapping and warning lists may hold only part of the entries. Channel
 * differences that still allow a merge become user-facing warnings instead of failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    using Resources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;

    public class MergeConfigurationHelper
    {
        /// <summary>
        /// Both configurations are read only by CreateMapping, its helpers and WriteToLogFile.
        /// </summary>
        private readonly IConfiguration m_sourceConfiguration;
        private readonly IConfiguration m_targetConfiguration;

        /// <summary>
        /// Starts as false and becomes true only at the very end of CreateMapping. Every early exit
        /// therefore leaves it false, including the ambiguous-channel exit that never assigns it.
        /// </summary>
        private bool m_isCompatible;

        private readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// Each list holds one entry per matched source item, in source order. A failed check
        /// leaves the entries added before it in place.
        /// </summary>
        private readonly IList<ReferenceMapping> m_channelReferences = new List<ReferenceMapping>();
        private readonly IList<ReferenceMapping> m_batchSettingsReferences = new List<ReferenceMapping>();
        private readonly IList<ReferenceMapping> m_limitReferences = new List<ReferenceMapping>();
        /// <summary>
        /// Only EvaluateChannelMergeResult adds to this list, so it holds channel warnings alone.
        /// Warnings can exist even when the merge is rejected later.
        /// </summary>
        private readonly IList<MergeConfigurationWarning> m_warnings = new List<MergeConfigurationWarning>();

        /// <summary>
        /// The constructor does not check for null. A null configuration throws a
        /// NullReferenceException in CreateMapping on the first property access.
        /// </summary>
        public MergeConfigurationHelper(IConfiguration sourceConfiguration, IConfiguration targetConfiguration)
        {
            m_sourceConfiguration = sourceConfiguration;
            m_targetConfiguration = targetConfiguration;

            CreateMapping();
        }

        public bool IsCompatible { get { return m_isCompatible; } }

        /// <summary>
        /// Answers from the warnings list alone. It can be true while IsCompatible is false.
        /// </summary>
        public bool WarningOccured { get { return m_warnings.Count != 0; } }

        /// <summary>
        /// Returns the internal mutable list rather than a copy, so callers that change it change
        /// this helper's state.
        /// </summary>
        public IList<MergeConfigurationWarning> Warnings { get { return m_warnings; } }

        public IList<ReferenceMapping> ChannelReferences { get { return m_channelReferences; } }

        public IList<ReferenceMapping> BatchSettingsReferences { get { return m_batchSettingsReferences; } }

        public IList<ReferenceMapping> LimitReferences { get { return m_limitReferences; } }

        private void CreateMapping()
        {
            // Data integrity is compared first. A mismatch rejects the merge before any channel
            // work or warnings are produced.
            if (m_sourceConfiguration.DataIntegrity != m_targetConfiguration.DataIntegrity)
            {
                WriteToLogFile("Data integrity does not match");
                m_isCompatible = false;
                return;
            }

            // A mismatch in Flags is rejected here too, but it is logged with the time zone
            // message.
            if (m_sourceConfiguration.TimeZone != m_targetConfiguration.TimeZone || m_sourceConfiguration.Flags != m_targetConfiguration.Flags)
            {
                WriteToLogFile("Time zones does not match");
                m_isCompatible = false;
                return;
            }

            // CompareChannels logs its own reason and fills the channel references. It also adds
            // any channel warnings before the remaining checks run.
            var channelComparison = CompareChannels();

            if (channelComparison == false)
            {
                return;
            }

            // Batch setting check
            var sourceBatchSettings = m_sourceConfiguration.BatchSettings;
            foreach (var batchSetting in sourceBatchSettings)
            {
                var foundMatch = false;

                // Group settings are skipped entirely: they need no counterpart in the target and
                // get no mapping.
                if (batchSetting.IsGroupSetting == false)
                {
                    foreach (var targetBatchSetting in m_targetConfiguration.BatchSettings)
                    {
                        // The first mergeable target wins, with no check for a second match. Two
                        // source settings can therefore map to the same target setting.
                        if (batchSetting.Mergeable(targetBatchSetting))
                        {
                            var batchReference = new ReferenceMapping {
                                                                          SourceDatabaseId = batchSetting.DatabaseId,
                                                                          TargetDatabaseId = targetBatchSetting.DatabaseId
                                                                      };
                            m_batchSettingsReferences.Add(batchReference);
                            foundMatch = true;
                            break;
                        }
                    }
                    if (foundMatch == false)
                    {
                        WriteToLogFile("Missing batch setting in target configuration");
                        m_isCompatible = false;
                        return;
                    }
                }
            }

            // Limit check
            var isAlarmReport = IsAlarmReportEnabled(m_sourceConfiguration);

            foreach (var sLimit in m_sourceConfiguration.Limits)
            {
                var foundMatch = false;
                foreach (var tLimit in m_targetConfiguration.Limits)
                {
                    bool checkLimit;
                    // Without alarm statistics, only the limit number has to match. For example, a
                    // source limit numbered 3 maps to the first target limit numbered 3, even if
                    // mode and description differ.
                    if (isAlarmReport == false)
                    {
                        checkLimit = sLimit.Number == tLimit.Number;
                    }
                    else
                    {
                        // With alarm statistics on, number, mode and description must all be
                        // equal. A source limit with the same number but a different mode rejects
                        // the whole merge.
                        checkLimit = sLimit.Number == tLimit.Number &&
                                     sLimit.Mode == tLimit.Mode &&
                                     sLimit.Description == tLimit.Description;
                    }

                    if (checkLimit)
                    {
                        var limitReference = new ReferenceMapping
                                                 {
                                                     SourceDatabaseId = sLimit.DatabaseId,
                                                     TargetDatabaseId = tLimit.DatabaseId
                                                 };
                        m_limitReferences.Add(limitReference);
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                {
                    WriteToLogFile("Missing limit setting in target configuration");
                    m_isCompatible = false;
                    return;
                }
            }

            // report type check
            foreach (var type in m_sourceConfiguration.ReportTypes)
            {
                var foundMatch = false;
                foreach (var targetType in m_targetConfiguration.ReportTypes)
                {
                    if (type.Equals(targetType))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    WriteToLogFile("Missing report type in tareget configuration");
                    m_isCompatible = false;
                    return;
                }
            }

            m_isCompatible = true;
        }

        /// <summary>
        /// Maps each source channel to exactly one target channel. It returns false when a channel
        /// has no mergeable target, or when the best result is shared by two targets. Each accepted
        /// pairing is added to m_channelReferences, and EvaluateChannelMergeResult adds a warning
        /// where one applies.
        /// </summary>
        private bool CompareChannels()
        {
            var sourceChannels = m_sourceConfiguration.Channels;
            // Rejects early when the source has more channels than the target. The loop below does
            // not stop two source channels from choosing the same target.
            if (sourceChannels.Count > m_targetConfiguration.Channels.Count)
            {
                WriteToLogFile("Source configuration has more channels than target configuration");
                m_isCompatible = false;
                return false;
            }

            var comparer = new CompatibleChannelComparer();
            foreach (var sourceChannel in sourceChannels)
            {
                var compChannels = new List<CompatibleChannel>();
                foreach (var targetChannel in m_targetConfiguration.Channels)
                {
                    // Every target is tested, and each result other than NotPossible is kept as a
                    // candidate.
                    var result = sourceChannel.Mergeable(targetChannel);
                    switch (result)
                    {
                        case ChannelMergeResult.NotPossible:
                            break;
                        default:
                            var compChannel = new CompatibleChannel { TargetChannel = targetChannel, Result = result };
                            compChannels.Add(compChannel);
                            break;
                    }
                }

                if (compChannels.Count == 0)
                {
                    WriteToLogFile("Missing channel in target configuration");
                    m_isCompatible = false;
                    return false;
                }

                // After sorting, the first candidate has the best rank according to
                // CompatibleChannelComparer.
                compChannels.Sort(comparer);

                // Are there at least two targets with the same result?
                if (compChannels.Count > 1)
                {
                    var firstResult = compChannels[0].Result;
                    for (var i = 1; i < compChannels.Count; i++)
                    {
                        if (compChannels[i].Result == firstResult)
                        {
                            WriteToLogFile(
                                "Merge configurations: There are at least two compatible target channels. Cannot decide which channels should be merged.");
                            // Returns without assigning m_isCompatible, which stays false because
                            // only the final step of CreateMapping sets it true.
                            return false;
                        }
                    }
                }

                var compatibleTargetChannel = compChannels[0];

                // Adds a warning before the reference is recorded when the chosen result names a
                // specific difference.
                EvaluateChannelMergeResult(compatibleTargetChannel.Result, sourceChannel, compatibleTargetChannel.TargetChannel);

                // IsAnalogChannel is copied from the source channel, so consumers can tell analog
                // mappings from the rest.
                var channelReference = new ReferenceMapping
                                           {
                                               SourceDatabaseId = sourceChannel.DatabaseId,
                                               TargetDatabaseId = compatibleTargetChannel.TargetChannel.DatabaseId,
                                               IsAnalogChannel = sourceChannel.IsAnalog
                                           };
                m_channelReferences.Add(channelReference);
            }
            return true;
        }

        /// <summary>
        /// Pairs a candidate target channel with the merge result it gave, so candidates can be
        /// ranked.
        /// </summary>
        private class CompatibleChannel
        {
            public IChannel TargetChannel { get; set; }
            public ChannelMergeResult Result { get; set; }
        }

        /// <summary>
        /// Orders candidates in ascending rank, with lower ranks meaning better matches. It is used
        /// only by the sort in CompareChannels.
        /// </summary>
        private class CompatibleChannelComparer : IComparer<CompatibleChannel>
        {
            public int Compare(CompatibleChannel x, CompatibleChannel y)
            {
                var xPos = GetPosition(x.Result);
                var yPos = GetPosition(y.Result);
                return xPos.CompareTo(yPos);
            }

            /// <summary>
            /// Ranks run from FullyCompatible at 0 to DifferentIntegrationDimension at 6.
            /// NotPossible is 10, and any other value falls behind everything at 100.
            /// </summary>
            private static int GetPosition(ChannelMergeResult result)
            {
                switch (result)
                {
                    case ChannelMergeResult.FullyCompatible:
                        return 0;
                    case ChannelMergeResult.DifferentTag:
                        return 1;
                    case ChannelMergeResult.DifferentMeasurementUnit:
                        return 2;
                    case ChannelMergeResult.DifferentType:
                        return 3;
                    case ChannelMergeResult.DifferentHighStateText:
                        return 4;
                    case ChannelMergeResult.DifferentLowStateText:
                        return 5;
                    case ChannelMergeResult.DifferentIntegrationDimension:
                        return 6;
                    case ChannelMergeResult.NotPossible:
                        return 10;
                    default:
                        return 100;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any report type has alarm statistics active. An empty report
        /// type list gives false.
        /// </summary>
        private static bool IsAlarmReportEnabled(IConfiguration configuration)
        {
            foreach (var analysis in configuration.ReportTypes)
            {
                if (analysis.IsAlarmStatisticActiv)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Logs at Info level and prefixes the text with both configuration database ids. The
        /// invariant culture keeps the formatting independent of the machine's locale.
        /// </summary>
        private void WriteToLogFile(string logfileText)
        {
            var sLongId = m_sourceConfiguration.DatabaseId;
            var tLongId = m_targetConfiguration.DatabaseId;
            var logMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Merge Configurations (SourceId={0}, TargetId={1}: {2}", sLongId, tLongId, logfileText);
            m_logger.Info(logMessage);
        }

        /// <summary>
        /// Turns a chosen channel difference into a localized warning. FullyCompatible and
        /// NotPossible have no case, so they add nothing. For the type-specific cases, channels
        /// that are not both analog or both digital get an error log entry instead of a warning.
        /// </summary>
        private void EvaluateChannelMergeResult(ChannelMergeResult channelMergeResult, IChannel sourceChannel, IChannel targetChannel)
        {
            switch (channelMergeResult)
            {
                case ChannelMergeResult.DifferentTag:
                    {
                        var msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Str_ConfigMergingDifferentTag,
                                                sourceChannel.Tag, targetChannel.Tag);
                        m_warnings.Add(new MergeConfigurationWarning(msg));
                        break;
                    }
                case ChannelMergeResult.DifferentMeasurementUnit:
                    {
                        var msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Str_ConfigMergingDifferentMeasurementUnit,
                                                targetChannel.Tag, sourceChannel.MeasurementUnit, targetChannel.MeasurementUnit);
                        m_warnings.Add(new MergeConfigurationWarning(msg));
                        break;
                    }
                case ChannelMergeResult.DifferentType:
                    {
                        // The as casts yield null for channels that are not analog. That null is
                        // what sends this case to the error branch.
                        var sAChannel = sourceChannel as IAnalogChannel;
                        var tAChannel = targetChannel as IAnalogChannel;
                        if (sAChannel != null && tAChannel != null)
                        {
                            var msg =
                                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                              Resources.Str_ConfigMergingDifferentType,
                                              tAChannel.Tag, TranslationHelper.GetAnalogChannelValueTypeName(sAChannel.AnalogValueType),
                                              TranslationHelper.GetAnalogChannelValueTypeName(tAChannel.AnalogValueType));
                            m_warnings.Add(new MergeConfigurationWarning(msg));
                        }
                        else
                        {
                            m_logger.Error("MergeConfigurationHelper::Wrong analog channel types.");
                        }
                        break;
                    }
                case ChannelMergeResult.DifferentIntegrationDimension:
                    {
                        var sAChannel = sourceChannel as IAnalogChannel;
                        var tAChannel = targetChannel as IAnalogChannel;
                        if (sAChannel != null && tAChannel != null)
                        {
                            var msg =
                                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                              Resources.Str_ConfigMergingDifferentIntegrationUnit,
                                              tAChannel.Tag, sAChannel.IntegrationDimension,
                                              tAChannel.IntegrationDimension);
                            m_warnings.Add(new MergeConfigurationWarning(msg));
                        }
                        else
                        {
                            m_logger.Error("MergeConfigurationHelper::Wrong integration dimension.");
                        }
                        break;
                    }
                case ChannelMergeResult.DifferentLowStateText:
                    {
                        // Low and high state texts exist only on digital channels, so both sides
                        // must cast to IDigitalChannel before either text is read.
                        var sDChannel = sourceChannel as IDigitalChannel;
                        var tDChannel = targetChannel as IDigitalChannel;
                        if (sDChannel != null && tDChannel != null)
                        {
                            var msg =
                                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                              Resources.Str_ConfigMergingDifferentLowState,
                                              targetChannel.Tag, sDChannel.LowStateText, tDChannel.LowStateText);
                            m_warnings.Add(new MergeConfigurationWarning(msg));
                        }
                        else
                        {
                            m_logger.Error("MergeConfigurationHelper::Wrong low state text.");
                        }
                        break;
                    }
                case ChannelMergeResult.DifferentHighStateText:
                    {
                        var sDChannel = sourceChannel as IDigitalChannel;
                        var tDChannel = targetChannel as IDigitalChannel;
                        if (sDChannel != null && tDChannel != null)
                        {
                            var msg =
                                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                              Resources.Str_ConfigMergingDifferentHighState,
                                              tDChannel.Tag, sDChannel.HighStateText, tDChannel.HighStateText);
                            m_warnings.Add(new MergeConfigurationWarning(msg));
                        }
                        else
                        {
                            m_logger.Error("MergeConfigurationHelper::Wrong high state text.");
                        }
                        break;
                    }
            }
        }
    }
}
