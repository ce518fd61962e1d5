/*
 * Builds report, message and value objects from the read-back recorder data held by
 * ReadWinValuesAndEvents, checking them against a device configuration. Each builder walks one
 * source collection (digital or analog report values, integrated reports, special values, events,
 * digital values) and creates an instance of the caller's generic type T. It then fills that
 * instance from the record's Data fields and flags. Counters and totals are joined in through
 * lookups by channel, start and end time in IntegratedReports2 and SpecialValues2. The standard
 * analog pass flags each integration entry it uses as imported. The non-standard pass then skips
 * flagged entries, so the standard pass must run first whenever both run on the same data.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    public partial class RecorderStorageConverter : IDisposable
    {
        private partial class ReadWinValuesAndEvents
        {
            /// <summary>
            /// Creates one report of type T per entry in DigitalReportValues. An entry is returned
            /// only if ExistsDigitalReport accepts its channel and config.Channels holds a channel
            /// with the same number, so entries for unconfigured channels are silently dropped.
            /// </summary>
            private IEnumerable<IDeviceReport> GetDigitalReports<T>(IDeviceConfiguration config) where T : RecorderDigitalReport
            {
                List<IDeviceReport> digiReports = new List<IDeviceReport>();

                foreach (TDigitalRepData digitalReport in this.DigitalReportValues)
                {
                    // Activator.CreateInstance needs T to have a public parameterless constructor;
                    // the cast to the base class lets the shared properties be set without knowing
                    // T.
                    RecorderDigitalReport digiReport = (RecorderDigitalReport)Activator.CreateInstance(typeof(T));
                    digiReport.Begin = digitalReport.Data.StartDateTime;
                    digiReport.End = digitalReport.Data.DateTime;
                    digiReport.ChannelNumber = this.GetChannelNumber(digitalReport.Data.Channel);
                    // Tropographic calendar
                    digiReport.IsHour25 = digitalReport.Data.AddHour;
                    digiReport.Limit = this.GetDigitalReportLimit(digitalReport.Data.Flags);
                    digiReport.Counter = digitalReport.Data.Value;
                    // The period is end minus start, with one extra second when IsMemoM is set;
                    // for example, start 10:00:00 and end 10:59:59 give 59:59 plus 1 s = exactly
                    // one hour.
                    digiReport.Period = digitalReport.Data.DateTime.Subtract(digitalReport.Data.StartDateTime)
                        + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : new TimeSpan(0));
                    digiReport.Type = GetReportType(digitalReport.FileName, config);

                    // The lookup uses the converted channel number just set on the report, and the
                    // "as" cast yields null when the matching channel is not a
                    // RecorderDigitalChannel or no channel matches.
                    RecorderDigitalChannel diChannel = config.Channels.Find(
                        delegate(IDeviceChannel c)
                        {
                            return c.Number == digiReport.ChannelNumber;
                        })
                        as RecorderDigitalChannel;

                    // When the configured digital channel is known, its input mode decides the
                    // value mode: EventAndOperationTime and OperationalTime give OperationTime,
                    // and every other mode gives None.
                    if (diChannel != null)
                    {
                        digiReport.Mode = (diChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime ||
                                           diChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.OperationalTime) ?
                                          RecorderDataBlockBase.ValueModeKeys.OperationTime : RecorderDataBlockBase.ValueModeKeys.None;
                    }
                    else
                    {
                        // Without a configured digital channel, the mode falls back to the
                        // record's own flags: OperationTime when the bit with value 64 is set,
                        // None otherwise.
                        digiReport.Mode = (digitalReport.Data.Flags & 64) == 64 ? RecorderDataBlockBase.ValueModeKeys.OperationTime : RecorderDataBlockBase.ValueModeKeys.None;
                    }

                    // The total counter comes from the special-data entry with exactly the same
                    // channel, start and end; if there is none, TotalCounter keeps whatever
                    // default the report type gives it.
                    TSpecialData special = GetSpecialData(digitalReport.Data.Channel, digitalReport.Data.StartDateTime, digitalReport.Data.DateTime);
                    if (special != null)
                    {
                        digiReport.TotalCounter = special.Data.Value[0];
                    }

                    if (ExistsDigitalReport(config, digiReport.ChannelNumber)
                        && config.Channels.Exists(delegate(IDeviceChannel c) { return c.Number == digiReport.ChannelNumber; }))
                    {
                        digiReports.Add(digiReport);
                    }
                }
                return digiReports;
            }

            /// <summary>
            /// Collects math-channel reports in two passes whose results are appended in order. The
            /// first pass runs over integrated reports grouped by channel number. The second runs
            /// over special values for each channel in the given list. Either pass is skipped when
            /// its source dictionary is null, so the result can be empty.
            /// </summary>
            private IEnumerable<IDeviceReport> GetMathReports(IDeviceConfiguration config, List<IDeviceChannel> channels)
            {
                List<IDeviceReport> integratedMathReports = new List<IDeviceReport>();

                //process Integrated mathreports
                if (this.IntegratedReports != null)
                {
                    foreach (KeyValuePair<int, List<IntegratedRepData>> kvp in this.IntegratedReports)
                    {
                        // mathChannel is null when the key has no channel in the list; it is still
                        // handed to the report builders, which receive it unchanged.
                        IDeviceChannel mathChannel = channels.Find(delegate(IDeviceChannel c) { return c.Number == kvp.Key; });
                        foreach (IntegratedRepData integratedMathReport in kvp.Value)
                        {
                            // Each record is routed by its own Data.Channel, not by the dictionary
                            // key. Records that are neither analog-math nor digital-math produce
                            // no report.
                            if (this.IsAnalogMathChannel(integratedMathReport.Data.Channel))
                            {
                                integratedMathReports.Add(this.GetAnalogIntegratedReport(mathChannel, integratedMathReport, config));
                            }
                            else if (this.IsDigitalMathChannel(integratedMathReport.Data.Channel))
                            {
                                integratedMathReports.Add(this.GetDigitalIntegratedReport(mathChannel, integratedMathReport, config));
                            }
                        }
                    }
                }

                //process Digital special mathreports
                if (this.SpecialValues != null)
                {
                    // This pass is driven by the channel list, so special values stored under
                    // numbers that are not in the list are never read.
                    foreach (IDeviceChannel mathChannel in channels)
                    {
                        if (this.SpecialValues.ContainsKey(mathChannel.Number))
                        {
                            List<TSpecialData> mathSpecials = this.SpecialValues[mathChannel.Number];
                            foreach (TSpecialData mathSpecial in mathSpecials)
                            {
                                // Only special entries whose channel is digital become reports
                                // here; the other special entries under the same number are
                                // ignored.
                                if (this.IsDigitalChannel(mathSpecial.Data.Channel))
                                {
                                    integratedMathReports.Add(this.GetDigitalIntegratedReport(mathChannel, mathSpecial, config));
                                }
                            }
                        }
                    }
                }

                return integratedMathReports;
            }

            /// <summary>
            /// Returns the first value of the first special entry under channelNr whose own channel
            /// equals channelNr and whose start matches exactly, or 0 when the number has no list
            /// or nothing matches. SpecialValues must be non-null, since it is dereferenced before
            /// any check.
            /// </summary>
            private double GetTotalCounter(int channelNr, DateTime startTime)
            {
                if (!this.SpecialValues.ContainsKey(channelNr))
                {
                    return 0d;
                }

                List<TSpecialData> listData = this.SpecialValues[channelNr];

                // Matching uses only the start time, not the end time, unlike GetSpecialData,
                // which keys on both.
                foreach (TSpecialData specialData in listData)
                {
                    if (specialData.Data.Channel == channelNr)
                    {
                        if (specialData.Data.StartDateTime.Equals(startTime))
                        {
                            return specialData.Data.Value[0];
                        }
                    }
                }

                return 0d;
            }

            /// <summary>
            /// Picks exactly one source for analog reports. Standard analog values win whenever
            /// there is at least one. Integrated reports are turned into analog reports only when
            /// no standard values exist. With neither source, the list is empty.
            /// </summary>
            private List<IDeviceReport> GetAnalogReports<T>(List<IDeviceChannel> recoderChannels, IDeviceConfiguration config) where T : RecorderAnalogReport
            {
                List<IDeviceReport> analogReports = new List<IDeviceReport>();
                if (this.IsStandardAnalogReportAvailable())
                {
                    analogReports.AddRange(this.GetStandardAnalogReports<T>(recoderChannels, config));
                }
                else if (this.IsNonStandardAnalogReportAvailable())
                {
                    analogReports.AddRange(this.GetNonStandardAnalogReports<T>(recoderChannels, config));
                }

                return analogReports;
            }

            /// <summary>
            /// Builds one report of type T per standard analog value and adds counter data from the
            /// integration and special lookups according to the configured channel. A report is
            /// kept only if its channel is in recoderChannels, ExistsAnalogReport accepts it, and
            /// config.Channels has the number. In the counter and integration branches, a missing
            /// integration or special entry skips the report entirely through "continue".
            /// </summary>
            private List<IDeviceReport> GetStandardAnalogReports<T>(List<IDeviceChannel> recoderChannels, IDeviceConfiguration config)
                where T : RecorderAnalogReport
            {
                List<IDeviceReport> analogReports = new List<IDeviceReport>();

                foreach (TAnalogRepData analogReport in this.AnalogReportValues)
                {
                    RecorderAnalogReport anaReport = (RecorderAnalogReport)Activator.CreateInstance(typeof(T));
                    anaReport.Begin = analogReport.Data.StartDateTime;
                    anaReport.End = analogReport.Data.DateTime;
                    anaReport.Period = analogReport.Data.DateTime.Subtract(analogReport.Data.StartDateTime)
                        + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : new TimeSpan(0));
                    anaReport.ChannelNumber = this.GetChannelNumber(analogReport.Data.Channel);
                    // Tropographic calendar
                    anaReport.IsHour25 = analogReport.Data.AddHour;

                    anaReport.ValueLimit = this.GetAnalogReportLimit(analogReport.Data.Flags);
                    anaReport.ValueState = this.GetAnalogReportState(analogReport.Data.Flags);
                    anaReport.ValueType = this.GetAnalogReportType(analogReport.Data.Flags);
                    anaReport.Min = (float)analogReport.Data.MinValue;
                    anaReport.MinTimestamp = analogReport.Data.MinDateTime;
                    anaReport.Max = (float)analogReport.Data.MaxValue;
                    anaReport.MaxTimestamp = analogReport.Data.MaxDateTime;
                    anaReport.Average = (float)analogReport.Data.AvValue;
                    anaReport.Type = this.GetReportType(analogReport.FileName, config);
                    // The MinValue and MaxValue bits are decided here from the raw timestamps,
                    // before a Counter channel overwrites them below, so a counter report can
                    // carry these bits while its timestamps are later set to 1800-01-01.
                    if (this.IsRecordTimeValid(anaReport.MinTimestamp))
                    {
                        anaReport.ValueType = anaReport.ValueType | RecorderDataBlockBase.ValueTypeKeys.MinValue;
                    }

                    if (this.IsRecordTimeValid(anaReport.MaxTimestamp))
                    {
                        anaReport.ValueType = anaReport.ValueType | RecorderDataBlockBase.ValueTypeKeys.MaxValue;
                    }

                    IDeviceChannel recoderChannel = recoderChannels.Find(delegate(IDeviceChannel c)
                    {
                        return c.Number == anaReport.ChannelNumber;
                    });

                    // A report whose channel number is not in recoderChannels is never added,
                    // because the add check below sits inside this block.
                    if (recoderChannel != null)
                    {
                        if (recoderChannel is RecorderAnalogChannel)
                        {
                            // In Counter mode, min, max and average are cleared and both
                            // timestamps are set to 1800-01-01, which IsRecordTimeValid rejects.
                            // The report then needs both an integration entry and a special entry
                            // to survive.
                            if (((RecorderAnalogChannel)recoderChannel).ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
                            {
                                anaReport.Max = 0;
                                anaReport.Min = 0;
                                anaReport.Average = 0;
                                anaReport.MaxTimestamp = new DateTime(1800, 1, 1);
                                anaReport.MinTimestamp = new DateTime(1800, 1, 1);
                                // Here the integration entry is marked as imported only after both
                                // lookups succeed, so a skipped counter report leaves it free for
                                // the non-standard pass.
                                IntegratedRepData integration = this.GetIntegrationData(analogReport.Data.Channel, analogReport.Data.StartDateTime, analogReport.Data.DateTime);
                                if (integration == null)
                                {
                                    continue;
                                }

                                TSpecialData special = GetSpecialData(analogReport.Data.Channel, analogReport.Data.StartDateTime, analogReport.Data.DateTime);
                                if (special == null)
                                {
                                    continue;
                                }

                                anaReport.Counter = integration.Data.Value;
                                integration.IsAlreadyImported = true;
                                anaReport.TotalCounter = special.Data.Value[0];

                                // The counter limit in Counter mode is read from the analog
                                // record's flags, while the integration branches below read it
                                // from the integration record's flags.
                                anaReport.CounterLimit = this.GetAnalogReportLimit(analogReport.Data.Flags);
                            }
                            else if (((RecorderAnalogChannel)recoderChannel).IsIntegration)
                            {
                                // For an integrating analog channel, the integration entry is
                                // flagged as imported before the special lookup, so it stays
                                // flagged even when the missing special entry makes the report be
                                // skipped.
                                IntegratedRepData integration = this.GetIntegrationData(analogReport.Data.Channel, analogReport.Data.StartDateTime, analogReport.Data.DateTime);
                                if (integration == null)
                                {
                                    continue;
                                }

                                anaReport.Counter = integration.Data.Value;
                                integration.IsAlreadyImported = true;
                                anaReport.CounterLimit = this.GetAnalogReportLimit(integration.Data.Flags);

                                TSpecialData special = GetSpecialData(analogReport.Data.Channel, analogReport.Data.StartDateTime, analogReport.Data.DateTime);
                                if (special == null)
                                {
                                    continue;
                                }

                                anaReport.TotalCounter = special.Data.Value[0];
                            }
                        }

                        // This check is separate from the analog branch above, so it applies to
                        // any channel that is a RecorderMathChannel with IsIntegration set. It
                        // follows the same order as the analog integration branch: mark imported,
                        // then require a special entry.
                        if (recoderChannel is RecorderMathChannel && ((RecorderMathChannel)recoderChannel).IsIntegration)
                        {
                            IntegratedRepData integration = this.GetIntegrationData(analogReport.Data.Channel, analogReport.Data.StartDateTime, analogReport.Data.DateTime);
                            if (integration == null)
                            {
                                continue;
                            }

                            anaReport.Counter = integration.Data.Value;
                            integration.IsAlreadyImported = true;
                            anaReport.CounterLimit = this.GetAnalogReportLimit(integration.Data.Flags);

                            TSpecialData special = GetSpecialData(analogReport.Data.Channel, analogReport.Data.StartDateTime, analogReport.Data.DateTime);
                            if (special == null)
                            {
                                continue;
                            }

                            anaReport.TotalCounter = special.Data.Value[0];
                        }

                        // Channels that are neither counters nor integrating keep only their min,
                        // max and average values and reach this check with no counter set.
                        if (ExistsAnalogReport(config, anaReport.ChannelNumber) && config.Channels.Exists(delegate(IDeviceChannel c) { return c.Number == anaReport.ChannelNumber; }))
                        {
                            analogReports.Add(anaReport);
                        }
                    }
                }

                return analogReports;
            }

            /// <summary>
            /// Turns integrated reports into analog reports of type T for use when no standard
            /// analog values exist; it is only reached after IsNonStandardAnalogReportAvailable has
            /// confirmed that IntegratedReports is non-null and not empty. Unlike the standard
            /// path, a missing special entry does not drop the report, so TotalCounter is simply
            /// left unset.
            /// </summary>
            private List<IDeviceReport> GetNonStandardAnalogReports<T>(List<IDeviceChannel> recoderChannels, IDeviceConfiguration config)
                where T : RecorderAnalogReport
            {
                List<IDeviceReport> analogReports = new List<IDeviceReport>();

                // process integrated reports
                foreach (KeyValuePair<int, List<IntegratedRepData>> kvp in this.IntegratedReports)
                {
                    // The dictionary key is used for the configuration and channel-list checks,
                    // while the report's own channel number comes from GetChannelNumber on the
                    // record's Data.Channel.
                    int channelNr = kvp.Key;
                    if (!config.Channels.Exists(delegate(IDeviceChannel c) { return c.Number == channelNr; }))
                    {
                        continue;
                    }

                    foreach (IntegratedRepData integratedReport in kvp.Value)
                    {
                        // Entries already used by an earlier standard pass are skipped, so no
                        // integration value is reported twice.
                        if (integratedReport.IsAlreadyImported)
                        {
                            continue;
                        }

                        // This lookup depends only on the outer key, so a missing channel causes
                        // every record in the group to be skipped.
                        IDeviceChannel recoderChannel = recoderChannels.Find(delegate(IDeviceChannel c) { return c.Number == channelNr; });
                        if (recoderChannel == null)
                        {
                            continue;
                        }

                        RecorderAnalogReport report = (RecorderAnalogReport)Activator.CreateInstance(typeof(T));
                        report.Begin = integratedReport.Data.StartDateTime;
                        report.End = integratedReport.Data.DateTime;
                        report.Period = integratedReport.Data.DateTime.Subtract(integratedReport.Data.StartDateTime)
                            + (this.IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : new TimeSpan(0));
                        report.ChannelNumber = this.GetChannelNumber(integratedReport.Data.Channel);
                        // Tropographic calendar
                        report.IsHour25 = integratedReport.Data.AddHour;

                        report.ValueLimit = this.GetAnalogReportLimit(integratedReport.Data.Flags);
                        report.ValueState = this.GetAnalogReportState(integratedReport.Data.Flags);
                        // Only the Counter bit is set, because integrated records carry no min,
                        // max or average values; ValueLimit and CounterLimit are both read from
                        // the same record flags.
                        report.ValueType = RecorderDataBlockBase.ValueTypeKeys.Counter;
                        report.Type = this.GetReportType(integratedReport.FileName, config);

                        report.Counter = integratedReport.Data.Value;
                        integratedReport.IsAlreadyImported = true;

                        TSpecialData special = GetSpecialData(integratedReport.Data.Channel, integratedReport.Data.StartDateTime, integratedReport.Data.DateTime);
                        if (special != null)
                        {
                            report.TotalCounter = special.Data.Value[0];

                        }

                        report.CounterLimit = this.GetAnalogReportLimit(integratedReport.Data.Flags);

                        analogReports.Add(report);
                    }
                }

                return analogReports;
            }

            /// <summary>
            /// True only when AnalogReportValues exists and holds at least one entry.
            /// </summary>
            private bool IsStandardAnalogReportAvailable()
            {
                return this.AnalogReportValues != null
                    && this.AnalogReportValues.Count > 0;
            }


            /// <summary>
            /// Requires both that no standard values exist and that integrated reports exist, so
            /// the two availability checks never hold at the same time.
            /// </summary>
            private bool IsNonStandardAnalogReportAvailable()
            {
                return !this.IsStandardAnalogReportAvailable()
                    && this.IntegratedReports != null
                    && this.IntegratedReports.Count > 0;
            }

            /// <summary>
            /// Finds the integrated record for an exact channel, start and end combination through
            /// the key built by CreateKey; returns null when there is none, and callers treat null
            /// as "no counter for this interval".
            /// </summary>
            private IntegratedRepData GetIntegrationData(short channel, DateTime start, DateTime stop)
            {
                string key = IntegratedRepData.CreateKey(channel, start, stop);
                if (!this.IntegratedReports2.ContainsKey(key))
                {
                    return null;
                }

                return this.IntegratedReports2[key];
            }

            /// <summary>
            /// Same exact-key lookup as GetIntegrationData, but in SpecialValues2; callers read
            /// Data.Value[0] of the result as the total counter.
            /// </summary>
            private TSpecialData GetSpecialData(short channel, DateTime start, DateTime stop)
            {
                string key = TSpecialData.CreateKey(channel, start, stop);
                if (!this.SpecialValues2.ContainsKey(key))
                {
                    return null;
                }

                return this.SpecialValues2[key];
            }

            /// <summary>
            /// A time counts as valid only if it is later than 1 January 1984 and is not
            /// DateTime.MaxValue. For example, the 1800-01-01 placeholder and DateTime.MinValue
            /// both fail, while 2001-05-01 passes. The DateTime argument is boxed to
            /// IComparable&lt;DateTime&gt;.
            /// </summary>
            private bool IsRecordTimeValid(IComparable<DateTime> time)
            {
                return time.CompareTo(new DateTime(1984, 1, 1)) > 0
                    && time.CompareTo(new DateTime(1899, 12, 30)) > 0
                    && time.CompareTo(DateTime.MinValue) != 0
                    && time.CompareTo(DateTime.MaxValue) != 0;
            }

            /// <summary>
            /// Creates one message per entry in Events, in the same order, with no filtering.
            /// Message type, category, id, text and timestamp are set for every message. The
            /// optional fields are filled only for the MemographMRUEBMessage variant, guided by
            /// bits in the event flags.
            /// </summary>
            private List<IDeviceMessage> GetMessages<T>(TImpExpInit impExpInit) where T : RecorderTextMessage
            {
                List<IDeviceMessage> messages = new List<IDeviceMessage>();
                foreach (TEventData data in this.Events)
                {
                    RecorderTextMessage txtMsg = null;
                    // The special message type is used when IsMemoM is set and the setting word
                    // shifted right by 20 bits equals exactly 1. For example, 0x00100000 gives 1
                    // and qualifies, while 0x00300000 gives 3 and does not. Otherwise an instance
                    // of T is created.
                    if (this.IsMemoM && impExpInit.Data.MainSettg.Data.DummyI[1] >> 20 == 1)
                    {
                        txtMsg = new Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage();
                    }
                    else
                    {
                        txtMsg = (RecorderTextMessage)Activator.CreateInstance(typeof(T));
                    }

                    // Event types are mapped to categories by MapEventCategory, and unknown types
                    // fall back to DeviceWarning.
                    txtMsg.Category = this.MapEventCategory(data.Data.EvtType);
                    // Tropographic calendar
                    txtMsg.IsHour25 = data.Data.AddHour;
                    txtMsg.Id = data.Data.EvtNr;
                    txtMsg.Text = data.Data.EvtTxt;
                    txtMsg.TimeStamp = data.Data.DateTime;

                    // not available in MemographM
                    txtMsg.Reference = string.Empty;

                    // The lowest three flag bits give the decimal places, 0 to 7. Each higher bit
                    // that is tested gates one value together with its availability flag. For
                    // example, Flags = 514 (512 + 2) gives two decimal places and sets HighValue
                    // from EvtValueD1, with every other availability flag left at its default.
                    if (txtMsg is Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)
                    {
                        ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).DecimalPlaces = (byte)(data.Data.Flags & 7);

                        if ((data.Data.Flags & 512) == 512)
                        {
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).HighValue = (float)data.Data.EvtValueD1;
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).IsHighValueAvailable = true;
                        }
                        if ((data.Data.Flags & 1024) == 1024)
                        {
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).Amount = data.Data.EvtValueD2;
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).IsAmountAvailable = true;
                        }
                        if ((data.Data.Flags & 4096) == 4096)
                        {
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).TimeSpan = data.Data.EvtPeriod;
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).IsTimspanAvailable = true;
                        }
                        if ((data.Data.Flags & 8192) == 8192)
                        {
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).ChannelNr = (ushort)data.Data.Channel;
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).IsChannelNrAvailable = true;
                        }
                        if ((data.Data.Flags & 256) == 256)
                        {
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).StartTime = data.Data.StartDateTime;
                            ((Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages.MemographMRUEBMessage)txtMsg).IsStartTimeAvailable = true;
                        }
                    }

                    messages.Add(txtMsg);
                }

                return messages;
            }

            /// <summary>
            /// Returns true when any unit display setting is for the given channel and the setting
            /// word DummyI[2] shifted right by 20 bits equals 1. The second test does not depend on
            /// the entry, so the result is false whenever that word fails or the channel has no
            /// entry.
            /// </summary>
            private bool IsRÜBAvailable(TImpExpInit impExpInit, short channel)
            {
                foreach (TUnitDisplSettg unitDispl in impExpInit.UnitDisplSettg)
                {
                    if ((unitDispl.Header.Channel == channel)
                        && (impExpInit.Data.MainSettg.Data.DummyI[2] >> 20 == 1))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Maps a recorder event type code to a diagnosis message category, cast to ushort.
            /// Several codes share a category, and each case returns right away.
            /// </summary>
            private ushort MapEventCategory(short evtType)
            {
                switch (evtType)
                {
                    case -2: // batterielow
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 3: // keyboard entry
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceInformation;
                    case 4: // outp level range min(warning)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 5: // OUTP range min(info)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelError;
                    case -1: // battery low
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 8: // OUTP limit value (error)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelError;
                    case 9: // outp digi mathchannel
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelMathEvent;
                    case 10: // INPT level range min (warning)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelLimitValue1;
                    case 11: // INPT level range max (abort)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.SensorEpulseOpen;
                    case 12: // Test message
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 13: // DIGI INPT changed to state \"ON\"
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelLimitValue2;
                    case 14: // INPT level range min (abort)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 15: // INPT limit value
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelLimitValue2;
                    case 16: // INPT digi mathchannel
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 17: // INPT level range max (warning)
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                    case 18: // INPT digi mathchannel
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.ChannelMathEvent;
                    // Any code without its own case, including any negative code other than -1 and
                    // -2, falls back to DeviceWarning.
                    default:
                        return (ushort)DiagnosisMessage.DiagnosisMessageCategory.DeviceWarning;
                }
            }

            /// <summary>
            /// Creates one digital value of type T per entry in DigitalValues. An entry is kept
            /// only if its channel has group settings, ExistsDigitalState accepts its channel
            /// number, and config.Channels has a channel with that number.
            /// </summary>
            private IEnumerable<IDeviceValue> GetDigitalValues<T>(TImpExpInit impExpInit,
                IDeviceConfiguration config) where T : RecorderDigitalValue
            {
                List<IDeviceValue> values = new List<IDeviceValue>();
                for (int i = 0; i < this.DigitalValues.Count; i++)
                {
                    // Entries whose channel has no group settings are skipped without any other
                    // effect.
                    TGroupSettgData groupData = this.GetGroupData(impExpInit, this.DigitalValues[i].Data.Channel);
                    if (groupData != null)
                    {
                        RecorderDigitalValue channelValue = (RecorderDigitalValue)Activator.CreateInstance(typeof(T));
                        channelValue.ChannelNr = this.GetChannelNumber(this.DigitalValues[i].Data.Channel);
                        channelValue.GroupId = (ushort)groupData.GroupNr;
                        // Any non-zero stored value maps to true and zero maps to false; the UTC
                        // offset is always set to zero.
                        channelValue.Value = this.DigitalValues[i].Data.Value == 0 ? false : true;
                        channelValue.TimeStamp = this.DigitalValues[i].Data.DateTime;
                        channelValue.TimeUTCOffset = new TimeSpan();
                        channelValue.IsHour25 = this.DigitalValues[i].Data.AddHour;

                        if (ExistsDigitalState(config, channelValue.ChannelNr)
                            && config.Channels.Exists(delegate(IDeviceChannel c) { return c.Number == channelValue.ChannelNr; }))
                        {
                            values.Add(channelValue);
                        }
                    }
                }

                return values;
            }

            /// <summary>
            /// Decides whether a digital state value may be stored for channelNr. The first math
            /// channel with that number decides: only DigitalState mode gives true, and every other
            /// mode gives false. When no math channel has that number, the result is true, and the
            /// caller's configuration check does the remaining filtering.
            /// </summary>
            private bool ExistsDigitalState(IDeviceConfiguration config, ushort channelNr)
            {
                foreach (IDeviceChannel mathChannel in config.Channels)
                {
                    // Channels that are not math channels, or that have a different number, are
                    // passed over, so only a matching math channel can end the loop early.
                    if (mathChannel is RecorderMathChannel && ((RecorderMathChannel)mathChannel).Number == channelNr)
                    {
                        switch (((RecorderMathChannel)mathChannel).Mode)
                        {
                            case RecorderMathChannel.MathChannelMode.Average:
                            case RecorderMathChannel.MathChannelMode.Current:
                            case RecorderMathChannel.MathChannelMode.Min:
                            case RecorderMathChannel.MathChannelMode.Max:
                            case RecorderMathChannel.MathChannelMode.Envelope:
                                return false;
                            case RecorderMathChannel.MathChannelMode.DigitalState:
                                return true;
                            case RecorderMathChannel.MathChannelMode.DigitalCounter:
                            case RecorderMathChannel.MathChannelMode.DigitalOperationTime:
                                return false;
                            default:
                                return false;
                        }
                    }
                }

                // Reached when no math channel matched, including when config.Channels is empty,
                // so plain digital channels are accepted.
                return true;
            }
        }
    }
}
