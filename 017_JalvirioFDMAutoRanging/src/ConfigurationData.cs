/*
 * Keeps the active configuration together with per-channel measurement buffers and lists of
 * channel reports, device events, logbooks and alarm reports. Each SetConfiguration overload
 * stores the configuration, passes it to DatabaseIds, and rebuilds a dictionary that maps a
 * channel key (number plus envelope-min and envelope-max flags) to a ChannelMeasurements entry.
 * Until one of them runs, the dictionary is empty and lookups return null. Callers fetch entries
 * by channel number through GetChannelMeasurements and add measurements to them, and ClearAllData
 * empties every collected list while keeping the entries, so the same configuration serves the
 * next batch.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.DeviceAccessService {
    internal class ConfigurationData {
        /// <summary>
        /// Creates every list and DatabaseIds up front so callers can add to them without null
        /// checks; the list properties have private setters, so these instances last for the
        /// object's lifetime.
        /// </summary>
        public ConfigurationData() {
            AnalogChannelReports = new List<IAnalogChannelReport>();
            DigitalChannelReports = new List<IDigitalChannelReport>();
            DeviceEvents = new List<IDeviceEvent>();
            Logbooks = new List<ILogbook>();
            AlarmReports = new List<IAlarmReport>();
            DatabaseIds = new DatabaseIds();
        }
        public DatabaseIds DatabaseIds { get; set; }
        /// <summary>
        /// Replaces the whole channel map from the configuration's channels, dropping any
        /// measurements collected so far.
        /// </summary>
        internal void SetConfiguration(IConfiguration fdmConfiguration, List<IDeviceChannel> channels) {
            Configuration = fdmConfiguration;
            DatabaseIds.Configuration = fdmConfiguration;
            BuildChannelDictionary(fdmConfiguration.Channels, channels);
        }

        /// <summary>
        /// Builds a map with a single entry, keyed by the logbook device channel's number with both
        /// envelope flags off so GetChannelMeasurements(number) finds it; the configured channel's
        /// own ChannelNumber is not used here.
        /// </summary>
        internal void SetConfiguration(IConfiguration fdmConfiguration, IChannel fdmChannel, IDeviceChannel logbookChannel) {
            Configuration = fdmConfiguration;
            DatabaseIds.Configuration = fdmConfiguration;

            _channelDictionary.Clear();

            ChannelKey channelKey = new ChannelKey
                                    {
                                        ChannelNumber = logbookChannel.Number,
                                        IsEnvelopeCurveMin = false,
                                        IsEnvelopeCurveMax = false
                                    };

            if (_channelDictionary.ContainsKey(channelKey)) {
                _logger.Fatal("ConfigurationData::SetConfiguration: Duplicate channel entry.");
            }

            ChannelMeasurements channelMeasurements = new ChannelMeasurements
                                                               {
                                                                   Channel = fdmChannel,
                                                                   DeviceChannel = logbookChannel
                                                               };
            if (fdmChannel.IsAnalog) {
                channelMeasurements.AnalogMeasurements = new List<IAnalogMeasurement>();
            } else {
                channelMeasurements.DigitalMeasurements = new List<IDigitalMeasurement>();
            }
            _channelDictionary.Add(channelKey, channelMeasurements);
        }
        /// <summary>
        /// Prefers the envelope-minimum entry when one exists for this number, else the plain
        /// entry. Example: channel 5 configured both as TrendEnvelopeMin and as a plain channel
        /// yields keys (5, min) and (5, none), and this returns the min entry. A number present
        /// only as an envelope maximum returns null here.
        /// </summary>
        internal ChannelMeasurements GetChannelMeasurements(ushort channelNumber) {
            if (IsEnvelopeCurve(channelNumber)) {
                return GetChannelMeasurements(channelNumber, true, false);
            }
            return GetChannelMeasurements(channelNumber, false, false);
        }
        /// <summary>
        /// True only when an envelope-minimum key exists for the number; an envelope-maximum key
        /// alone does not count.
        /// </summary>
        internal bool IsEnvelopeCurve(ushort channelNumber) {
            ChannelKey channelKey = new ChannelKey
                                    {
                                        ChannelNumber = channelNumber,
                                        IsEnvelopeCurveMin = true,
                                        IsEnvelopeCurveMax = false
                                    };
            return (_channelDictionary.ContainsKey(channelKey));
        }
        /// <summary>
        /// Exact match on all three key parts; returns null instead of throwing when nothing
        /// matches.
        /// </summary>
        internal ChannelMeasurements GetChannelMeasurements(ushort channelNumber, bool isEnvelopeCurveMin,
            bool isEnvelopeCurveMax) {
            ChannelKey channelKey = new ChannelKey
                                    {
                                        ChannelNumber = channelNumber,
                                        IsEnvelopeCurveMin = isEnvelopeCurveMin,
                                        IsEnvelopeCurveMax = isEnvelopeCurveMax
                                    };
            ChannelMeasurements channelMeasurements;
            _channelDictionary.TryGetValue(channelKey, out channelMeasurements);
            return channelMeasurements;
        }

        /// <summary>
        /// Live view of the dictionary's values rather than a copy, so it reflects later
        /// SetConfiguration calls.
        /// </summary>
        internal ICollection<ChannelMeasurements> ChannelMeasurements { get { return _channelDictionary.Values; } }
        /// <summary>
        /// Keeps the channel entries and the configuration and only empties collected data; the
        /// null checks are needed because each entry holds either an analog or a digital list.
        /// </summary>
        internal void ClearAllData() {
            AnalogChannelReports.Clear();
            DigitalChannelReports.Clear();
            AlarmReports.Clear();
            DeviceEvents.Clear();
            Logbooks.Clear();
            foreach (var channelMeasurement in _channelDictionary.Values) {
                if (channelMeasurement.AnalogMeasurements != null) {
                    channelMeasurement.AnalogMeasurements.Clear();
                }
                if (channelMeasurement.DigitalMeasurements != null) {
                    channelMeasurement.DigitalMeasurements.Clear();
                }
            }
        }
        internal IConfiguration Configuration { get; private set; }
        internal IList<IAnalogChannelReport> AnalogChannelReports { get; private set; }
        internal IList<IDigitalChannelReport> DigitalChannelReports { get; private set; }
        internal IList<IDeviceEvent> DeviceEvents { get; private set; }
        internal IList<ILogbook> Logbooks { get; private set; }
        internal IList<IAlarmReport> AlarmReports { get; private set; }

        private void BuildChannelDictionary(IEnumerable<IChannel> channels, IEnumerable<IDeviceChannel> deviceChannels) {
            _channelDictionary.Clear();
            foreach (var channel in channels) {
                // For numeric values outside 0..65535 Convert.ToUInt16 throws OverflowException,
                // leaving the map partly rebuilt.
                UInt16 channelNumber = Convert.ToUInt16(channel.ChannelNumber);
                bool isEnvelopeCurveMin = false;
                bool isEnvelopeCurveMax = false;
                // Only analog channels can be envelope curves; both the Trend and AgsDwaTrend
                // envelope types set the flags, and every other channel keeps both flags false.
                IAnalogChannel analogChannel = channel as IAnalogChannel;
                if (analogChannel != null) {
                    isEnvelopeCurveMin = (analogChannel.AnalogValueType == AnalogChannelValueType.TrendEnvelopeMin ||
                                          analogChannel.AnalogValueType == AnalogChannelValueType.AgsDwaTrendEnvelopeMin);
                    isEnvelopeCurveMax = (analogChannel.AnalogValueType == AnalogChannelValueType.TrendEnvelopeMax ||
                                          analogChannel.AnalogValueType == AnalogChannelValueType.AgsDwaTrendEnvelopeMax);
                }
                ChannelKey channelKey = new ChannelKey
                                        {
                                            ChannelNumber = channelNumber,
                                            IsEnvelopeCurveMin = isEnvelopeCurveMin,
                                            IsEnvelopeCurveMax = isEnvelopeCurveMax
                                        };
                // A duplicate key is logged as fatal and skipped without an exception, so the
                // first channel with that key wins.
                if (_channelDictionary.ContainsKey(channelKey)) {
                    _logger.Fatal("ConfigurationData::BuildChannelDictionary: Duplicate channel entry.");
                } else {
                    ChannelMeasurements channelMeasurements = new ChannelMeasurements
                                                              {
                                                                  Channel = channel,
                                                                  DeviceChannel = Conversion.GetChannel(deviceChannels, channelNumber)
                                                              };
                    // One list is created per entry to match the channel kind; the other stays
                    // null.
                    if (channel.IsAnalog) {
                        channelMeasurements.AnalogMeasurements = new List<IAnalogMeasurement>();
                    } else {
                        channelMeasurements.DigitalMeasurements = new List<IDigitalMeasurement>();
                    }
                    _channelDictionary.Add(channelKey, channelMeasurements);
                }
            }
        }
        /// <summary>
        /// Compared by value on all three fields, so one channel number can hold separate plain,
        /// envelope-minimum and envelope-maximum entries.
        /// </summary>
        private struct ChannelKey {
            public UInt16 ChannelNumber { get; set; }
            public bool IsEnvelopeCurveMin { get; set; }
            public bool IsEnvelopeCurveMax { get; set; }
        }

        /// <summary>
        /// Shared logger instance that receives the duplicate-key reports.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;
        private readonly IDictionary<ChannelKey, ChannelMeasurements> _channelDictionary =
            new Dictionary<ChannelKey, ChannelMeasurements>();
    }
}
