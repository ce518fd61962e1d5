/*
 * Turns imported recorder data into report objects, batch group links and group lists for the
 * converter. The special-value records in SpecialValues are keyed by channel and read by both
 * report builders. The external and waste water builder walks them through the unit display
 * settings; the batch builder scans all of them. A record's file name supplies an analysis id, the
 * second underscore-separated field. That id, together with the concrete configuration type, picks
 * the report type. Group settings from the ini data become group objects, and any channel left
 * unassigned goes into one extra group.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
    using Jalvirio.DeviceAccess.Connection.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
    using Jalvirio.DeviceAccess.Connection.Shared.Reports;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Konvertiert RECORD-Win Datenstrukturen in EcoWin{X} Recorder
    /// </summary>
    public partial class RecorderStorageConverter : IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Liest die Windows-spezifischen Werte und Ereignisse
        /// </summary>
        private partial class ReadWinValuesAndEvents
        {
            #region Private Methods

            /// <summary>
            /// Liest die Batchgruppen
            /// </summary>
            private List<ushort> GetBlockGroups(IDeviceConfiguration config)
            {
                // Collects distinct group numbers in first-seen order. Any configuration that is
                // not a RecorderBasicConfiguration, or matches none of the four tested types,
                // yields an empty list.
                var blockNrs = new List<ushort>();
                RecorderBasicConfiguration memoConfig = config as RecorderBasicConfiguration;
                if (memoConfig == null) { return blockNrs; }
                // The else-if chain tests the types in this order and reads only the first match.
                // Each branch applies the same de-duplication to that configuration's own Groups
                // collection.
                if (memoConfig is EcographTConfiguration)
                {
                    var tConfig = (EcographTConfiguration)memoConfig;
                    foreach (var tGroup in tConfig.Groups)
                    {
                        // Exists keeps repeated numbers out, so groups numbered 2, 5, 2 give the
                        // list [2, 5].
                        if (!blockNrs.Exists(t => t == tGroup.Number))
                        {
                            blockNrs.Add(tGroup.Number);
                        }
                    }
                }
                else if (memoConfig is MemographMConfiguration)
                {
                    var mConfig = (MemographMConfiguration)memoConfig;
                    foreach (var tGroup in mConfig.Groups)
                    {
                        if (!blockNrs.Exists(t => t == tGroup.Number))
                        {
                            blockNrs.Add(tGroup.Number);
                        }
                    }
                }
                else if (memoConfig is MemographConfiguration)
                {
                    var oldConfig = (MemographConfiguration)memoConfig;
                    foreach (var tGroup in oldConfig.Groups)
                    {
                        if (!blockNrs.Exists(t => t == tGroup.Number))
                        {
                            blockNrs.Add(tGroup.Number);
                        }
                    }
                }
                else if (memoConfig is MemographSConfiguration)
                {
                    var sConfig = (MemographSConfiguration)memoConfig;
                    foreach (var tGroup in sConfig.Groups)
                    {
                        if (!blockNrs.Exists(t => t == tGroup.Number))
                        {
                            blockNrs.Add(tGroup.Number);
                        }
                    }
                }
                return blockNrs;
            }

            /// <summary>
            /// Liest die Außenwasser- und Abwasserberichte
            /// </summary>
            private IEnumerable<IDeviceReport> GetExternalAndWasteWaterReport(IDeviceConfiguration config, TImpExpInit impExpInit)
            {
                // Builds reports only for unit display settings whose channel has an entry in
                // SpecialValues. Each record under that key is checked again against the setting's
                // channel before it is used.
                var reports = new List<IDeviceReport>();
                foreach (var unitDisplSetting in impExpInit.UnitDisplSettg)
                {
                    if (SpecialValues.ContainsKey(unitDisplSetting.Header.Channel))
                    {
                        var tSpecialDatas = SpecialValues[unitDisplSetting.Header.Channel];
                        foreach (var tSpecialData in tSpecialDatas)
                        {
                            if (tSpecialData.Data.Channel == unitDisplSetting.Header.Channel)
                            {
                                // Takes bits 5 to 8 of Flags as a 4-bit state, so Flags 0x01A0
                                // (416) shifted right by 5 gives 13, and masking with 0x000f
                                // leaves 13.
                                var state = (ushort)((tSpecialData.Data.Flags >> 5) & 0x000f);
                                var channelNumber = GetChannelNumber(tSpecialData.Data.Channel);
                                // DummyB[1] requests a waste water report and DummyB[0] an
                                // external water report. With both set, one record yields two
                                // reports; with neither set, it yields none.
                                if (unitDisplSetting.Data1.DummyB[1])
                                {
                                    // Minimum and maximum come from Value[2] and Value[3], with
                                    // their times in Zeit[2] and Zeit[3]. Period is End minus
                                    // Begin, plus one second only when IsMemoM is true. For
                                    // example, 10:00:00 to 10:59:59 gives exactly one hour in that
                                    // case and 59:59 otherwise.
                                    reports.Add(new MemographMWasteWaterReport
                                    {
                                        Begin = tSpecialData.Data.StartDateTime,
                                        End = tSpecialData.Data.DateTime,
                                        MinValue = tSpecialData.Data.Value[2],
                                        MaxValue = tSpecialData.Data.Value[3],
                                        MinTimeStamp = tSpecialData.Data.Zeit[2],
                                        MaxTimeStamp = tSpecialData.Data.Zeit[3],
                                        ChannelNumber = channelNumber,
                                        IsHour25 = tSpecialData.Data.AddHour,
                                        Period = tSpecialData.Data.DateTime.Subtract(tSpecialData.Data.StartDateTime) + (IsMemoM == true ? new TimeSpan(TimeSpan.TicksPerSecond) : new TimeSpan(0)),
                                        Type = GetReportType(tSpecialData.FileName, config),
                                        State = GetSpecialStateValue(state),
                                    });
                                }
                                // The external water report takes its amount from Value[1] and
                                // uses the same Period rule and state as the waste water report
                                // above.
                                if (unitDisplSetting.Data1.DummyB[0])
                                {
                                    reports.Add(new MemographMExternalWaterReport
                                    {
                                        Begin = tSpecialData.Data.StartDateTime,
                                        End = tSpecialData.Data.DateTime,
                                        ChannelNumber = channelNumber,
                                        Amount = tSpecialData.Data.Value[1],
                                        Period = tSpecialData.Data.DateTime.Subtract(tSpecialData.Data.StartDateTime) + (IsMemoM == true ? new TimeSpan(TimeSpan.TicksPerSecond) : new TimeSpan(0)),
                                        Type = GetReportType(tSpecialData.FileName, config),
                                        IsHour25 = tSpecialData.Data.AddHour,
                                        State = GetSpecialStateValue(state),
                                    });
                                }
                            }
                        }
                    }
                }
                return reports;
            }

            /// <summary>
            /// Liefert den Berichttyp anhand der Dateibezeichnung
            /// und der Gerätekonfiguration
            /// </summary>
            private DeviceReportBase.ReportTypes GetReportType(string fileName, IDeviceConfiguration config)
            {
                // MemographM is tested first and uses the mode stored in its own analysis
                // configuration. EcographT and the five other listed types use fixed id tables.
                // Any other configuration type gives None.
                int analysisId = GetAnalysisIdentifier(fileName);
                MemographMConfiguration mConfig = config as MemographMConfiguration;
                if (mConfig != null) { return GetMemographMReportType(analysisId, mConfig); }
                EcographTConfiguration tConfig = config as EcographTConfiguration;
                if (tConfig != null) { return GetEcographTReportType(analysisId); }
                if (config is EcographConfiguration || config is EcographAConfiguration || config is EcographCConfiguration
                    || config is MemographConfiguration || config is MemographSConfiguration)
                {
                    return GetReportTypeFromAnalysisId(analysisId);
                }
                return DeviceReportBase.ReportTypes.None;
            }

            /// <summary>
            /// Liest die Analyse-Id anhand der Dateibezeichnung.
            /// Dateibezeihung: 'Spezial_2_122144_030313.daten'
            /// </summary>
            private int GetAnalysisIdentifier(string fileName)
            {
                // A null or empty name, or one that is only an extension, returns -1. The fixed
                // tables map -1 to None, and GetBatchReports clamps it to 0.
                if (string.IsNullOrEmpty(fileName)) { return -1; }
                fileName = Path.GetFileNameWithoutExtension(fileName);
                if (string.IsNullOrEmpty(fileName)) { return -1; }
                // For 'Spezial_2_122144_030313.daten', the name without extension splits on '_'
                // into four parts, and part [1] converts to the id 2.
                return Convert.ToInt32(fileName.Split('_')[1]);
            }

            /// <summary>
            /// Liefert den Berichttyp anhand der übergebenen Analyse-Id
            /// für einen Ecograph T
            /// </summary>
            private DeviceReportBase.ReportTypes GetEcographTReportType(int analysisId)
            {
                // Fixed table for ids 1 to 4. Unlike GetReportTypeFromAnalysisId, id 5 is not
                // mapped here and falls through to None.
                if (analysisId <= 0) { return DeviceReportBase.ReportTypes.None; }
                if (analysisId == 1) { return DeviceReportBase.ReportTypes.Intermediate; }
                if (analysisId == 2) { return DeviceReportBase.ReportTypes.Daily; }
                if (analysisId == 3) { return DeviceReportBase.ReportTypes.Monthly; }
                if (analysisId == 4) { return DeviceReportBase.ReportTypes.Yearly; }
                return DeviceReportBase.ReportTypes.None;
            }

            /// <summary>
            /// Liefert den Berichttyp anhand der übergebenen Analyse-Id
            /// für einen Memograph M
            /// </summary>
            private DeviceReportBase.ReportTypes GetMemographMReportType(int analysisId, MemographMConfiguration config)
            {
                // Looks up the first AnalysisInfo whose Id equals the file's analysis id. If none
                // is configured, the report type is None regardless of the file.
                var analysisInfo = config.Analysis.AnalysisInfos.Find(a => a.Id == analysisId);
                if (analysisInfo == null) { return DeviceReportBase.ReportTypes.None; }
                switch (analysisInfo.Mode)
                {
                    case AnalysisInfo.AnalysisMode.Am_Off: return DeviceReportBase.ReportTypes.None;
                    case AnalysisInfo.AnalysisMode.Am_External: return DeviceReportBase.ReportTypes.External;
                    case AnalysisInfo.AnalysisMode.Am_External2: return DeviceReportBase.ReportTypes.External2;
                    case AnalysisInfo.AnalysisMode.Am_External3: return DeviceReportBase.ReportTypes.External3;
                    case AnalysisInfo.AnalysisMode.Am_External4: return DeviceReportBase.ReportTypes.External4;
                    // Every fixed-interval mode, from 1 minute to 12 hours, collapses with
                    // Intermediate into the single Intermediate type, so the interval length does
                    // not appear in the report type.
                    case AnalysisInfo.AnalysisMode.Am_1min:
                    case AnalysisInfo.AnalysisMode.Am_2min:
                    case AnalysisInfo.AnalysisMode.Am_3min:
                    case AnalysisInfo.AnalysisMode.Am_4min:
                    case AnalysisInfo.AnalysisMode.Am_5min:
                    case AnalysisInfo.AnalysisMode.Am_10min:
                    case AnalysisInfo.AnalysisMode.Am_15min:
                    case AnalysisInfo.AnalysisMode.Am_30min:
                    case AnalysisInfo.AnalysisMode.Am_1h:
                    case AnalysisInfo.AnalysisMode.Am_2h:
                    case AnalysisInfo.AnalysisMode.Am_3h:
                    case AnalysisInfo.AnalysisMode.Am_4h:
                    case AnalysisInfo.AnalysisMode.Am_6h:
                    case AnalysisInfo.AnalysisMode.Am_8h:
                    case AnalysisInfo.AnalysisMode.Am_12h:
                    case AnalysisInfo.AnalysisMode.Intermediate:
                        return DeviceReportBase.ReportTypes.Intermediate;
                    case AnalysisInfo.AnalysisMode.Intermediate2: return DeviceReportBase.ReportTypes.Intermediate2;
                    case AnalysisInfo.AnalysisMode.Intermediate3: return DeviceReportBase.ReportTypes.Intermediate3;
                    case AnalysisInfo.AnalysisMode.Intermediate4: return DeviceReportBase.ReportTypes.Intermediate4;
                    case AnalysisInfo.AnalysisMode.Am_Day: return DeviceReportBase.ReportTypes.Daily;
                    case AnalysisInfo.AnalysisMode.Am_Week: return DeviceReportBase.ReportTypes.Weekly;
                    case AnalysisInfo.AnalysisMode.Am_Month: return DeviceReportBase.ReportTypes.Monthly;
                    case AnalysisInfo.AnalysisMode.Am_Year: return DeviceReportBase.ReportTypes.Yearly;
                    default: return DeviceReportBase.ReportTypes.None;
                }
            }

            /// <summary>
            /// Liefert den Berichttyp anhand der übergebenen Analyse-Id
            /// </summary>
            private DeviceReportBase.ReportTypes GetReportTypeFromAnalysisId(int analysisId)
            {
                // Same table as for the Ecograph T, extended by id 5 mapping to External.
                if (analysisId <= 0) { return DeviceReportBase.ReportTypes.None; }
                if (analysisId == 1) { return DeviceReportBase.ReportTypes.Intermediate; }
                if (analysisId == 2) { return DeviceReportBase.ReportTypes.Daily; }
                if (analysisId == 3) { return DeviceReportBase.ReportTypes.Monthly; }
                if (analysisId == 4) { return DeviceReportBase.ReportTypes.Yearly; }
                if (analysisId == 5) { return DeviceReportBase.ReportTypes.External; }
                return DeviceReportBase.ReportTypes.None;
            }

            /// <summary>
            /// Liest die Batch-Berichte
            /// </summary>
            private IEnumerable<IDeviceReport> GetBatchReports(IDeviceConfiguration config)
            {
                // Walks every SpecialValues entry, independent of the unit display settings. A
                // record becomes a batch report only when the configuration marks its analysis as
                // batch and the record's channel is the batch channel.
                var reports = new List<IDeviceReport>();
                foreach (var tSpecialDatas in SpecialValues)
                {
                    foreach (var tSpecialData in tSpecialDatas.Value)
                    {
                        if (IsBatchReportAvailable(config, tSpecialData.FileName) && ExistsBatchReport(tSpecialData.Data.Channel))
                        {
                            int analysisId = GetAnalysisIdentifier(tSpecialData.FileName);
                            // A file name without an id returns -1. Clamping it to 0 keeps the
                            // ushort cast from wrapping -1 to 65535.
                            if (analysisId < 0) { analysisId = 0; }
                            // Txt[0], Txt[1] and Txt[2] supply number, description and name.
                            // Period is Value[0] seconds converted to ticks, and the long cast
                            // drops any fraction of a tick, so 90.5 gives 905,000,000 ticks, which
                            // is 90.5 s.
                            reports.Add(new MemographMBatchReport()
                            {
                                Id = (ushort)analysisId,
                                Begin = tSpecialData.Data.StartDateTime,
                                End = tSpecialData.Data.DateTime,
                                IsHour25 = tSpecialData.Data.AddHour,
                                Type = GetReportType(tSpecialData.FileName, config),
                                Number = tSpecialData.Data.Txt[0],
                                Description = tSpecialData.Data.Txt[1],
                                Name = tSpecialData.Data.Txt[2],
                                Period = new TimeSpan((long)(TimeSpan.TicksPerSecond * tSpecialData.Data.Value[0])),
                            });
                        }
                    }
                }
                return reports;
            }

            /// <summary>
            /// Liefert einen Wert, ob der übergebene Kanal für ein Batch-Bericht ist
            /// </summary>
            private bool ExistsBatchReport(short channel)
            {
                // Channel 0x0FFF is the only value treated as a batch record; every other channel
                // returns false.
                return (channel == 0x0FFF);
            }

            /// <summary>
            /// Liest den Flag, ob ein Batchbericht definiert ist
            /// </summary>
            private bool IsBatchReportAvailable(IDeviceConfiguration config, string fileName)
            {
                // Only a MemographM configuration can carry batch reports. The method returns
                // false for other configurations, empty file names or an analysis id with no
                // matching AnalysisInfo, and otherwise returns that analysis's IsBatch flag.
                var mConfig = config as MemographMConfiguration;
                if (mConfig == null) { return false; }
                if (string.IsNullOrEmpty(fileName)) { return false; }
                int analysisId = GetAnalysisIdentifier(fileName);
                var analysisInfo = mConfig.Analysis.AnalysisInfos.Find(a => a.Id == analysisId);
                if (analysisInfo == null) { return false; }
                return analysisInfo.IsBatch;
            }

            /// <summary>
            /// Fügt die Gruppe dem entsprechenden Batchprogramm hinzu
            /// </summary>
            private void AddGroups2Batch(IEnumerable<TGroupSettg> channelSettings, List<MemographMBatch> batches)
            {
                // Batch value 0 means no batch. Value 1 assigns the group to every batch, and any
                // other value n assigns it to the batch whose Id is n - 1. The passed batch list
                // is modified in place, and each group number is added to a batch at most once.
                foreach (var settg in channelSettings)
                {
                    if (settg.Data.Batch == 0) { continue; }
                    if (settg.Data.Batch == 1)
                    {
                        // Each batch in the list receives the group, unless its Groups already
                        // contains that number.
                        batches.ForEach(delegate (MemographMBatch b)
                        {
                            if (!b.Groups.Exists(g => g == (ushort)settg.Data.GroupNr))
                            {
                                b.Groups.Add((ushort)settg.Data.GroupNr);
                            }
                        });
                    }
                    else
                    {
                        // Batch value 3 targets the batch with Id 2. If no batch has that Id, the
                        // setting is skipped without error.
                        var batch = batches.Find(b => b.Id == settg.Data.Batch - 1);
                        if (batch == null) { continue; }
                        if (!batch.Groups.Exists(g => g == (ushort)settg.Data.GroupNr))
                        {
                            batch.Groups.Add((ushort)settg.Data.GroupNr);
                        }
                    }
                }
            }

            /// <summary>
            /// Liest die Gruppeneinstellungen aus dem .ini-File
            /// </summary>
            private List<T> GetGroupSettings<T>(TImpExpInit impExpInit, List<IDeviceChannel> channels) where T : RecorderGroupBase
            {
                // Both the list and each group are created through Activator, so T needs a public
                // parameterless constructor even though the constraint does not require one.
                var groups = (List<T>)Activator.CreateInstance(typeof(List<T>));
                // Holds the largest group number read from the ini rows. The extra group for
                // unassigned channels is numbered one above it.
                ushort highestGroupNr = 0;
                foreach (var groupSettg in impExpInit.GroupSettg)
                {
                    T group;
                    // Rows sharing a GroupNr merge into one group object, whose channel list
                    // collects the channels of all those rows.
                    if (!groups.Exists(t => t.Number == groupSettg.Data.GroupNr))
                    {
                        if (groupSettg.Data.GroupNr >= highestGroupNr)
                        {
                            highestGroupNr = (ushort)groupSettg.Data.GroupNr;
                        }
                        // The new instance is added with its default Number. Number is then
                        // assigned on every row, so Exists and Find match later rows with the same
                        // GroupNr.
                        groups.Add((T)Activator.CreateInstance(typeof(T)));
                        group = groups[groups.Count - 1];
                        group.ChannelNumbers = new List<short>();
                    }
                    else
                    {
                        group = groups.Find(t => t.Number == groupSettg.Data.GroupNr);
                    }
                    group.Number = (ushort)groupSettg.Data.GroupNr;
                    // The name is overwritten on each row, so the last row for a given group
                    // number supplies the group's name.
                    group.Name = groupSettg.Data.Llb1;
                    // Each channel number is stored once per group, even if several rows list it.
                    var channelNumber = (short)GetChannelNumber(groupSettg.Data.Channel);
                    if (!(group.ChannelNumbers.Exists(t => t == channelNumber)))
                    {
                        group.ChannelNumbers.Add(channelNumber);
                    }
                }
                // Gruppen ohne Gruppenbeschreibungsinformation dem Device als "DummyMissing" einfügen
                foreach (var channel in channels)
                {
                    // Every channel that no group contains is placed in one group numbered
                    // highestGroupNr + 1 and named "Dummy Missing". For example, with groups 1 and
                    // 3 read and channels 7 and 8 unassigned, group 4 receives 7 and 8. With no
                    // ini rows at all, the extra group is numbered 1.
                    if (!(groups.Exists(t => t.ChannelNumbers.Exists(t1 => t1 == (short)channel.Number))))
                    {
                        T group;
                        // The extra group is created for the first unassigned channel and found
                        // again for each later one.
                        if (!groups.Exists(t => t.Number == highestGroupNr + 1))
                        {
                            groups.Add((T)Activator.CreateInstance(typeof(T)));
                            group = groups[groups.Count - 1];
                            group.ChannelNumbers = new List<short>();
                            group.Number = (ushort)(highestGroupNr + 1);
                            group.Name = "Dummy Missing";
                        }
                        else
                        {
                            group = groups.Find(t => t.Number == highestGroupNr + 1);
                        }
                        if (!(group.ChannelNumbers.Exists(t1 => t1 == (short)channel.Number)))
                        {
                            group.ChannelNumbers.Add((short)channel.Number);
                        }
                    }
                }
                // Groups appear in creation order: the groups read from the ini rows first, then
                // the extra group if one was needed.
                return groups;
            }

            #endregion Private Methods
        }

        #endregion Private Methods
    }
}
