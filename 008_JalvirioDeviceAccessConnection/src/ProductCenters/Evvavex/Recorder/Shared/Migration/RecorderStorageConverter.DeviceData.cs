/*
 * Builds the converted data blocks for each recorder family and parses the device version string.
 * Each Add...DeviceData method appends one typed block to recordData. It then fills the block in a
 * fixed order: configuration, analog then digital values, messages, reports and groups, and
 * finally the time range. The MemoM builder also appends external/waste water, batch and alarm
 * reports. The integrated report builders turn one stored counter record into either a MemographM
 * or an EcographT report, chosen by the IsMemoM flag set earlier in ToFdmData.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    public partial class RecorderStorageConverter : IDisposable
    {
        private partial class ReadWinValuesAndEvents
        {
            /// <summary>
            /// Pulls one field out of a fixed-layout version string. The layout is chosen from the
            /// first character (B, C or U means the old format) and from the character at index 8.
            /// An X or V there means type 1 or 2, split by whether index 13 is a dot. A 4 means
            /// type 4, and anything else means type 3.
            /// </summary>
            private string GetVStringInfo(string vs, ReadWinConsts.TVStringID id)
            {
                // Only index 13 is covered by this check. Fields read from later offsets, such as
                // Substring(36, 12), throw ArgumentOutOfRangeException when the string is shorter
                // than the field.
                if (string.IsNullOrEmpty(vs) || vs.Length < 14)
                    return null;
                switch (id)
                {
                    // The old-format test runs first, so a string starting with B, C or U is
                    // vst_Old whatever its character 8 is.
                    case ReadWinConsts.TVStringID.ID_VSTRINGTYPE:
                        if (new List<char>()
                        {
                            'B',
                            'C',
                            'U'
                        }.Exists(c => c == vs[0]))
                            return ReadWinConsts.TVStringType.vst_Old.ToString();
                        if (new List<char>()
                        {
                            'X',
                            'V',
                            'x',
                            'v'
                        }.Exists(c => c == vs[8]))
                            return vs[13] == '.' ? ReadWinConsts.TVStringType.vst_Typ2.ToString() : ReadWinConsts.TVStringType.vst_Typ1.ToString();
                        return vs[8] == '4' ? ReadWinConsts.TVStringType.vst_Typ4.ToString() : ReadWinConsts.TVStringType.vst_Typ3.ToString();
                    // For X/V strings the program name is the first 7 characters, untrimmed.
                    // Otherwise it is the first 8 characters, trimmed. The old-format test is not
                    // applied here.
                    case ReadWinConsts.TVStringID.ID_PROGNAME:
                        return !new List<char>()
                        {
                            'X',
                            'V',
                            'x',
                            'v'
                        }.Exists(c => c == vs[8]) ? vs.Substring(0, 8).Trim() : vs.Substring(0, 7);
                    // For X/V strings, a dot at index 13 gives an 8-character version from index 8
                    // and otherwise a 5-character one. Type 4 reads 14 characters from index 10,
                    // and type 3 reads 12 characters from index 10.
                    case ReadWinConsts.TVStringID.ID_VERSION:
                        return new List<char>()
                        {
                            'X',
                            'V',
                            'x',
                            'v'
                        }.Exists(c => c == vs[8]) ? (vs[13] == '.' ? vs.Substring(8, 8) : vs.Substring(8, 5)) : (vs[8] == '4' ? vs.Substring(10, 14).Trim() : vs.Substring(10, 12).Trim());
                    // Only type 3 strings carry a hardware version, read as 12 characters from
                    // index 23. X/V and type 4 strings give an empty string.
                    case ReadWinConsts.TVStringID.ID_HWVERSION:
                        if (new List<char>()
                        {
                            'X',
                            'V',
                            'x',
                            'v'
                        }.Exists(c => c == vs[8]))
                            return string.Empty;
                        return vs[8] == '4' ? string.Empty : vs.Substring(23, 12).Trim();
                    // The offsets depend on the format. Old strings read 8 characters from index
                    // 15. X/V strings read 8 characters from index 17 or 15, depending on the dot
                    // at 13. Type 4 reads 12 characters from index 25, and type 3 reads 12
                    // characters from index 36.
                    case ReadWinConsts.TVStringID.ID_CPUNR:
                        if (new List<char>()
                        {
                            'B',
                            'C',
                            'U'
                        }.Exists(c => c == vs[0]))
                            return vs.Substring(15, 8);
                        if (new List<char>()
                        {
                            'X',
                            'V',
                            'x',
                            'v'
                        }.Exists(c => c == vs[8]))
                            return vs[13] == '.' ? vs.Substring(17, 8) : vs.Substring(15, 8);
                        return vs[8] == '4' ? vs.Substring(25, 12).Trim() : vs.Substring(36, 12).Trim();
                    case ReadWinConsts.TVStringID.ID_OPTIONEN:
                        if (new List<char>()
                        {
                            'B',
                            'C',
                            'U'
                        }.Exists(c => c == vs[0]))
                            return string.Empty;
                        // Options are the rest of the string after a format-specific offset: 25 or
                        // 23 for X/V strings, 38 for type 4 and 49 for type 3.
                        return new List<char>()
                        {
                            'X',
                            'V',
                            'x',
                            'v'
                        }.Exists(c => c == vs[8]) ? (vs[13] == '.' ? vs.Substring(25, vs.Length - 25) : vs.Substring(23, vs.Length - 23)) : (vs[8] == '4' ? vs.Substring(38, vs.Length - 38) : vs.Substring(49, vs.Length - 49));
                    case ReadWinConsts.TVStringID.ID_IOCARDS:
                        return string.Empty;
                    // Any ID not handled above throws, so new TVStringID values need a case here.
                    default:
                        throw new ArgumentOutOfRangeException("id");
                }
            }

            /// <summary>
            /// Adds and fills one EcographT block. The block is added to the result before it is
            /// filled, so an exception part-way leaves a partly built block in recordData.
            /// </summary>
            private void AddEcoTDeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                EcographTDataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new EcographTDataBlock());
                // A configuration passed in wins; only a null one is rebuilt from the import.
                // Every later step reads dataBlock.DeviceConfiguration, so this must run first.
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                // Analog values are set first and digital values are appended after them. The
                // Values list therefore keeps all analog entries before all digital ones.
                dataBlock.Values = this.GetAnalogValues<EcographTAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<EcographTDigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<EcographTTextMessage>(impExpInit);
                // Reports are built from the configuration's channels, not from the import, so
                // channels missing from the configuration get no analog reports.
                dataBlock.Reports = this.GetAnalogReports<EcographTAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<EcographTDigitalReport>(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                // The time range scans values, messages and reports, so it must run after all
                // three are filled; calling it earlier would miss entries.
                this.AddDatablockTimeRange(dataBlock);
            }

            private void AddEcoDeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                EcographDataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new EcographDataBlock());
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                dataBlock.Values = this.GetAnalogValues<EcographAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<EcographDigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<EcographTextMessage>(impExpInit);
                dataBlock.Reports = this.GetAnalogReports<EcographAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<EcographDigitalReport>(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                this.AddDatablockTimeRange(dataBlock);
            }

            private void AddEcoADeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                EcographADataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new EcographADataBlock());
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                dataBlock.Values = this.GetAnalogValues<EcographAAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<EcographADigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<EcographATextMessage>(impExpInit);
                dataBlock.Reports = this.GetAnalogReports<EcographAAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<EcographADigitalReport>(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                this.AddDatablockTimeRange(dataBlock);
            }

            private void AddEcoCDeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                EcographCDataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new EcographCDataBlock());
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                dataBlock.Values = this.GetAnalogValues<EcographCAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<EcographCDigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<EcographCTextMessage>(impExpInit);
                dataBlock.Reports = this.GetAnalogReports<EcographCAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<EcographCDigitalReport>(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                this.AddDatablockTimeRange(dataBlock);
            }

            private void AddMemographDeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                MemographDataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new MemographDataBlock());
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                dataBlock.Values = this.GetAnalogValues<MemographAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<MemographDigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<MemographTextMessage>(impExpInit);
                dataBlock.Reports = this.GetAnalogReports<MemographAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<MemographDigitalReport>(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                this.AddDatablockTimeRange(dataBlock);
            }

            private void AddMemographSDeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                MemographSDataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new MemographSDataBlock());
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                dataBlock.Values = this.GetAnalogValues<MemographSAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<MemographSDigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<MemographSTextMessage>(impExpInit);
                dataBlock.Reports = this.GetAnalogReports<MemographSAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<MemographSDigitalReport>(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                this.AddDatablockTimeRange(dataBlock);
            }

            /// <summary>
            /// Same sequence as the other builders, but it appends three more report sources. These
            /// include GetAlarmReports, which reads IsMemoM to add one second to each period.
            /// </summary>
            private void AddMemoMDeviceData(DeviceRecordDataEventArgs recordData, IDeviceConfiguration configuration, TImpExpInit impExpInit)
            {
                MemographMDataBlock dataBlock;
                recordData.Result.DataBlock.Add(dataBlock = new MemographMDataBlock());
                dataBlock.DeviceConfiguration = configuration ?? this.GetDeviceConfiguration(impExpInit);
                dataBlock.Values = this.GetAnalogValues<MemographMAnalogValue>(impExpInit, dataBlock.DeviceConfiguration);
                dataBlock.Values.AddRange(this.GetDigitalValues<MemographMDigitalValue>(impExpInit, dataBlock.DeviceConfiguration));
                dataBlock.Messages = this.GetMessages<MemographMTextMessage>(impExpInit);
                dataBlock.Reports = this.GetAnalogReports<MemographMAnalogReport>(dataBlock.DeviceConfiguration.Channels, dataBlock.DeviceConfiguration);
                dataBlock.Reports.AddRange(this.GetDigitalReports<MemographMDigitalReport>(dataBlock.DeviceConfiguration));
                // External/waste water reports are the only extra source here that reads
                // impExpInit directly; the other two extra sources work from the configuration.
                dataBlock.Reports.AddRange(this.GetExternalAndWasteWaterReport(dataBlock.DeviceConfiguration, impExpInit));
                dataBlock.Reports.AddRange(this.GetBatchReports(dataBlock.DeviceConfiguration));
                dataBlock.Reports.AddRange(this.GetAlarmReports(dataBlock.DeviceConfiguration));
                dataBlock.Groups = this.GetBlockGroups(dataBlock.DeviceConfiguration);
                dataBlock.Quality = MassStorageQuality.Ok;
                this.AddDatablockTimeRange(dataBlock);
            }

            /// <summary>
            /// Copies the element values of a two-dimensional bool array into a new array of the
            /// same size. A null input gives null, and a zero-length dimension gives an empty copy.
            /// </summary>
            private bool[,] CopyArray(bool[,] orig)
            {
                if (orig == null)
                    return null;
                bool[,] copy = new bool[orig.GetLength(0), orig.GetLength(1)];
                for (int i = 0; i <= copy.GetUpperBound(0); ++i)
                {
                    for (int j = 0; j <= copy.GetUpperBound(1); ++j)
                        copy[i, j] = orig[i, j];
                }
                return copy;
            }

            /// <summary>
            /// Sets Begin to the earliest and End to the latest time found in values, messages and
            /// reports. For example, values at 10:00 and 10:05 plus a report from 09:00 to 09:30
            /// give Begin 09:00 and End 10:05.
            /// </summary>
            private void AddDatablockTimeRange(RecorderDataBlockBase dataBlock)
            {
                // These are sentinels, so any real time replaces them. If all three lists are
                // empty, they stay as they are and Begin ends up later than End.
                dataBlock.Begin = DateTime.MaxValue;
                dataBlock.End = DateTime.MinValue;
                if (dataBlock.Values.Count > 0)
                    dataBlock.Values.ForEach(v =>
                    {
                        if (v.TimeStamp.CompareTo(dataBlock.Begin) <= 0)
                            dataBlock.Begin = v.TimeStamp;
                        // An equal time also updates End, because only a strictly earlier time
                        // skips the assignment.
                        if (v.TimeStamp.CompareTo(dataBlock.End) < 0)
                            return;
                        dataBlock.End = v.TimeStamp;
                    });
                if (dataBlock.Messages.Count > 0)
                    dataBlock.Messages.ForEach(v =>
                    {
                        if (v.TimeStamp.CompareTo(dataBlock.Begin) <= 0)
                            dataBlock.Begin = v.TimeStamp;
                        if (v.TimeStamp.CompareTo(dataBlock.End) < 0)
                            return;
                        dataBlock.End = v.TimeStamp;
                    });
                if (dataBlock.Reports.Count <= 0)
                    return;
                // Reports take part through their own Begin and End, not a single time stamp, so a
                // report can widen the range on both sides.
                dataBlock.Reports.ForEach(v =>
                {
                    if (v.Begin.CompareTo(dataBlock.Begin) <= 0)
                        dataBlock.Begin = v.Begin;
                    if (v.End.CompareTo(dataBlock.End) < 0)
                        return;
                    dataBlock.End = v.End;
                });
            }

            /// <summary>
            /// Builds an analog report from an integrated counter record. IsMemoM picks the
            /// MemographM type, which adds one second to Period; EcographT uses the plain
            /// difference. For example, 00:00:00 to 23:59:59 gives one day for MemographM and
            /// 23:59:59 for EcographT.
            /// </summary>
            private IDeviceReport GetAnalogIntegratedReport(IDeviceChannel channel, IntegratedRepData data, IDeviceConfiguration config)
            {
                // Inside this branch the inner IsMemoM test is always true. ChannelNumber comes
                // from the passed channel, while TotalCounter is looked up by the record's own
                // channel and start time. ValueLimit and CounterLimit are both decoded from the
                // same flags.
                return this.IsMemoM ? (IDeviceReport) new MemographMAnalogReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime) + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : TimeSpan.Zero),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    ValueLimit = this.GetAnalogReportLimit(data.Data.Flags),
                    ValueState = this.GetAnalogReportState(data.Data.Flags),
                    ValueType = this.GetAnalogReportType(data.Data.Flags),
                    Type = this.GetReportType(data.FileName, config),
                    Counter = data.Data.Value,
                    TotalCounter = this.GetTotalCounter(data.Data.Channel, data.Data.StartDateTime),
                    CounterLimit = this.GetAnalogReportLimit(data.Data.Flags)
                } : new EcographTAnalogReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    ValueLimit = this.GetAnalogReportLimit(data.Data.Flags),
                    ValueState = this.GetAnalogReportState(data.Data.Flags),
                    ValueType = this.GetAnalogReportType(data.Data.Flags),
                    Type = this.GetReportType(data.FileName, config),
                    Counter = data.Data.Value,
                    TotalCounter = this.GetTotalCounter(data.Data.Channel, data.Data.StartDateTime),
                    CounterLimit = this.GetAnalogReportLimit(data.Data.Flags)
                };
            }

            /// <summary>
            /// Same mapping as the integrated-record overload, but the counter is taken from the
            /// first element of the special record's Value array.
            /// </summary>
            private IDeviceReport GetAnalogIntegratedReport(IDeviceChannel channel, TSpecialData data, IDeviceConfiguration config)
            {
                return this.IsMemoM ? (IDeviceReport) new MemographMAnalogReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime) + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : TimeSpan.Zero),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    ValueLimit = this.GetAnalogReportLimit(data.Data.Flags),
                    ValueState = this.GetAnalogReportState(data.Data.Flags),
                    ValueType = this.GetAnalogReportType(data.Data.Flags),
                    Type = this.GetReportType(data.FileName, config),
                    Counter = data.Data.Value[0],
                    TotalCounter = this.GetTotalCounter(data.Data.Channel, data.Data.StartDateTime),
                    CounterLimit = this.GetAnalogReportLimit(data.Data.Flags)
                } : new EcographTAnalogReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    ValueLimit = this.GetAnalogReportLimit(data.Data.Flags),
                    ValueState = this.GetAnalogReportState(data.Data.Flags),
                    ValueType = this.GetAnalogReportType(data.Data.Flags),
                    Type = this.GetReportType(data.FileName, config),
                    Counter = data.Data.Value[0],
                    TotalCounter = this.GetTotalCounter(data.Data.Channel, data.Data.StartDateTime),
                    CounterLimit = this.GetAnalogReportLimit(data.Data.Flags)
                };
            }

            /// <summary>
            /// Digital counterpart of the analog builder. It sets no limit, state or value type,
            /// and takes TotalCounter from GetTotalCounter for the record's channel and start time.
            /// </summary>
            private IDeviceReport GetDigitalIntegratedReport(IDeviceChannel channel, IntegratedRepData data, IDeviceConfiguration config)
            {
                return this.IsMemoM ? (IDeviceReport) new MemographMDigitalReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime) + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : TimeSpan.Zero),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    Type = this.GetReportType(data.FileName, config),
                    TotalCounter = this.GetTotalCounter(data.Data.Channel, data.Data.StartDateTime),
                    Counter = data.Data.Value
                } : new EcographTDigitalReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    Type = this.GetReportType(data.FileName, config),
                    TotalCounter = this.GetTotalCounter(data.Data.Channel, data.Data.StartDateTime),
                    Counter = data.Data.Value
                };
            }

            /// <summary>
            /// Builds a digital report from a special record. Unlike the other builders it sets
            /// both Counter and TotalCounter to Value[0] instead of calling GetTotalCounter. The
            /// MemographM type again adds one second to Period.
            /// </summary>
            private IDeviceReport GetDigitalIntegratedReport(IDeviceChannel channel, TSpecialData data, IDeviceConfiguration config)
            {
                return this.IsMemoM ? (IDeviceReport) new MemographMDigitalReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime) + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : TimeSpan.Zero),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    Type = this.GetReportType(data.FileName, config),
                    TotalCounter = data.Data.Value[0],
                    Counter = data.Data.Value[0]
                } : new EcographTDigitalReport()
                {
                    Begin = data.Data.StartDateTime,
                    End = data.Data.DateTime,
                    Period = data.Data.DateTime.Subtract(data.Data.StartDateTime),
                    ChannelNumber = channel.Number,
                    IsHour25 = data.Data.AddHour,
                    Type = this.GetReportType(data.FileName, config),
                    TotalCounter = data.Data.Value[0],
                    Counter = data.Data.Value[0]
                };
            }
        }
    }
}
