/*
 * Groups several ChannelInfo entries that the comparer treats as combinable into one table column
 * source, and fans formatting edits out to several channel formats at once. CombinedChannelInfo
 * takes its tag, unit, config name and analysis type from the first channel, ORs together the
 * selected value types of all channels, and turns on a batch or report column when any channel
 * asks for it. Column titles come from ColumnFormatter and MeasurementFormatter, honour
 * AutoRangeUnit, and can carry the configuration name on a line of its own. Equality and hashing
 * ignore channel order, so two instances holding the same channels in a different order compare
 * and hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using AutoRanging;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Visualization = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;

namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{

    /// <summary>
    /// Presents a list of channel formats as one: each getter reads the first format and each
    /// setter writes the value to every format, so after a set all of them agree on that property.
    /// An empty list makes every getter fail on the index.
    /// </summary>
    internal class CombinedChannelFormatting : IChannelFormatting
    {
        private readonly List<IChannelFormatting> _channelFormats;

        public CombinedChannelFormatting(IEnumerable<IChannelFormatting> channelFormats)
        {
            // Copies the sequence once here, so the lazy Select handed in by Clone is run at
            // construction and the wrapper keeps its own list.
            _channelFormats = channelFormats.ToList();
        }

        public ChartSequenceType SequenceType
        {
            // Read-only traits come from the first format only; the other formats are not
            // consulted.
            get { return _channelFormats[0].SequenceType; }
        }

        public ChannelDataType DataType
        {
            get { return _channelFormats[0].DataType; }
        }

        public bool IsLine
        {
            get
            {
                return _channelFormats[0].IsLine;
            }
            set
            {
                // Writes to every wrapped format, while the getter above reports only the first
                // one.
                _channelFormats.ForEach(f => f.IsLine = value);
            }
        }

        public Color Color
        {
            get
            {
                return _channelFormats[0].Color;
            }
            set
            {
                _channelFormats.ForEach(f => f.Color = value);
            }
        }

        public int LinePenWidth
        {
            get
            {
                return _channelFormats[0].LinePenWidth;
            }
            set
            {
                _channelFormats.ForEach(f => f.LinePenWidth = value);
            }
        }


        public int LineStyle
        {
            get
            {
                return _channelFormats[0].LineStyle;
            }
            set
            {
                _channelFormats.ForEach(f => f.LineStyle = value);
            }
        }

        public bool DisplayValueMarks
        {
            get
            {
                return _channelFormats[0].DisplayValueMarks;
            }
            set
            {
                _channelFormats.ForEach(f => f.DisplayValueMarks = value);
            }
        }

        public int MarksSize
        {
            get
            {
                return _channelFormats[0].MarksSize;
            }
            set
            {
                _channelFormats.ForEach(f => f.MarksSize = value);
            }
        }

        public int MarkerStyle
        {
            get
            {
                return _channelFormats[0].MarkerStyle;
            }
            set
            {
                _channelFormats.ForEach(f => f.MarkerStyle = value);
            }
        }

        public object Clone()
        {
            // Clones each wrapped format and wraps the copies in a new combined object, so the
            // clone holds its own list of copies rather than sharing these format objects.
            var clonedList = _channelFormats.Select(f => (IChannelFormatting)(f).Clone());
            return new CombinedChannelFormatting(clonedList);
        }

        public void Transfer(IChannelFormatting input)
        {
            // Only the first format receives the transferred settings; the remaining formats keep
            // their values until one of the setters is used.
            _channelFormats[0].Transfer(input);
        }
    }


    public class CombinedChannelInfo : IEquatable<CombinedChannelInfo>
    {
        public CombinedChannelInfo(IDevice device, IList<ChannelInfo> channels, ChannelDataType dataType)
        {
            // Validation runs before any property is set; an empty list has no distinct entries
            // and is rejected as well, which also keeps the later First() calls supplied with an
            // entry.
            AssertAllChannelsAreSimilar(channels);

            AnalysisType = channels.First().AnalysisType;
            Device = device;
            Channels = channels;
            DataType = dataType;
            // A fresh GUID in N format, 32 hex digits without hyphens, per instance; Key takes no
            // part in Equals or GetHashCode, so two equal instances still have different keys.
            Key = GenerateKey();
            // Starts as UnitId.None; setting it later changes MeasurementUnit and default column
            // titles, because both read it on every call.
            AutoRangeUnit = UnitId.None;
        }

        public IDevice Device { get; private set; }
        public ChannelDataType DataType { get; private set; }
        public string Key { get; private set; }
        public bool AppendConfigName { get; set; }
        public string ConfigName
        {
            get { return Channels.First().ConfigName; }
        }
        public UnitId AutoRangeUnit { get; set; }
        public AnalysisType AnalysisType { get; private set; }

        /// <summary>
        /// Picks a title recipe by value type: Min, Max and Average append the type to the tag and
        /// converted unit; both counter types use the counter unit from MeasurementFormatter, and
        /// only the analog Counter case also passes Device and the channel; any other type goes to
        /// PrepareColumnTitleWithUnit. Every recipe reads only the first channel.
        /// </summary>
        public string ColumnTitle(WizardChannelTypes channelType)
        {
            var channel = Channels.First().Channel;

            string columnTitle;
            var analogChannel = channel as IAnalogChannel;
            switch (channelType)
            {
                case WizardChannelTypes.Min:
                case WizardChannelTypes.Max:
                case WizardChannelTypes.Average:
                    columnTitle = ColumnFormatter.AppendChannelType(Tag, MeasurementUnit, channelType);
                    break;
                case WizardChannelTypes.Counter:
                    {
                        if (analogChannel != null)
                        {
                            string measurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(analogChannel);
                            columnTitle = ColumnFormatter.AppendChannelType(Tag, measurementUnit, WizardChannelTypes.Counter, Device, analogChannel);
                        }
                        else
                        {
                            // A channel that is not analog is cast to IDigitalChannel, so a
                            // channel of neither kind throws InvalidCastException here.
                            string measurementUnit = MeasurementFormatter.GetCounterMeasurementUnit((IDigitalChannel)channel);
                            columnTitle = ColumnFormatter.AppendChannelType(Tag, measurementUnit, WizardChannelTypes.Counter);
                        }
                    }
                    break;
                case WizardChannelTypes.TotalCounter:
                    {
                        if (analogChannel != null)
                        {
                            string measurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(analogChannel);
                            columnTitle = ColumnFormatter.AppendChannelType(Tag, measurementUnit, channelType);
                        }
                        else
                        {
                            string measurementUnit = MeasurementFormatter.GetCounterMeasurementUnit((IDigitalChannel)channel);
                            columnTitle = ColumnFormatter.AppendChannelType(Tag, measurementUnit, WizardChannelTypes.TotalCounter);
                        }
                    }
                    break;
                default:
                    columnTitle = ColumnFormatter.PrepareColumnTitleWithUnit(channel, AutoRangeUnit);
                    break;
            }

            if (AppendConfigName)
            {
                // The config name goes on its own line above the title: for config Line A and
                // title Flow the result is Line A, a line break, then Flow.
                columnTitle = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", ConfigName, columnTitle);
            }

            return columnTitle;
        }

        public string ColumnTitleInSingleLine(WizardChannelTypes channelType)
        {
            // A null title becomes empty instead of throwing, and each line break turns into a
            // colon and a space, so the two-line Line A / Flow title becomes Line A: Flow.
            var columnTitle = ColumnTitle(channelType) ?? string.Empty;
            return columnTitle.Replace("\n", ": ");
        }

        public IList<ChannelInfo> Channels { get; private set; }

        public bool IsAnalog
        {
            get
            {
                return Channels.First().Channel.IsAnalog;
            }
        }

        public string Tag
        {
            get
            {
                return Channels.First().Channel.Tag;
            }
        }

        public string MeasurementUnit
        {
            get
            {
                var channel = Channels.First().Channel;
                return ColumnFormatter.GetConvertedMeasurementUnit(channel, AutoRangeUnit);
            }
        }

        /// <summary>
        /// The batch column titles follow the same rule as ColumnTitle: with AppendConfigName set,
        /// the config name precedes the localized header on its own line.
        /// </summary>
        public string BatchDescriptionColumnTitle
        {
            get
            {
                if (AppendConfigName)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", ConfigName, Visualization.Str_Batch_Header_Description);
                }
                return Visualization.Str_Batch_Header_Description;
            }
        }

        public string BatchNumberColumnTitle
        {
            get
            {
                if (AppendConfigName)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", ConfigName, SharedUserInterface.Str_BatchNumber);
                }
                return SharedUserInterface.Str_BatchNumber;
            }
        }

        public string BatchNameColumnTitle
        {
            get
            {
                if (AppendConfigName)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", ConfigName, SharedUserInterface.Str_BatchName);
                }
                return SharedUserInterface.Str_BatchName;
            }
        }

        public string BatchStartedByTitle
        {
            get
            {
                if (AppendConfigName)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", ConfigName, Visualization.Str_StartedBy);
                }
                return Visualization.Str_StartedBy;
            }
        }

        public string BatchStoppedByTitle
        {
            get
            {
                if (AppendConfigName)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}", ConfigName, Visualization.Str_StoppedBy);
                }
                return Visualization.Str_StoppedBy;
            }
        }

        /// <summary>
        /// A batch or report column is shown when at least one combined channel asks for it, so a
        /// single channel is enough to add it for the whole group.
        /// </summary>
        public bool ShowBatchColumns
        {
            get
            {
                return Channels.Any(c => c.ShowBatchColumns);
            }
        }

        public bool ShowExternalBatchColumns
        {
            get
            {
                return Channels.Any(c => c.ShowExternalBatchColumns);
            }
        }

        public bool ShowBatchUserNames
        {
            get
            {
                return Channels.Any(c => c.ShowBatchUserNames);
            }
        }

        public bool ShowExternalWaterReportColumns
        {
            get
            {
                return Channels.Any(c => c.ShowExternalWaterReportColumns);
            }
        }

        public bool ShowWasteWaterReportColumns
        {
            get
            {
                return Channels.Any(c => c.ShowWasteWaterReportColumns);
            }
        }

        public bool IsMinSelected
        {
            get
            {
                // Tests one flag in the union built by ChannelTypes: with one channel selecting
                // Min and another selecting Max, both IsMinSelected and IsMaxSelected are true.
                return (ChannelTypes & WizardChannelTypes.Min) == WizardChannelTypes.Min;
            }
        }

        public bool IsMaxSelected
        {
            get
            {
                return (ChannelTypes & WizardChannelTypes.Max) == WizardChannelTypes.Max;
            }
        }

        public bool IsAverageSelected
        {
            get
            {
                return (ChannelTypes & WizardChannelTypes.Average) == WizardChannelTypes.Average;
            }
        }

        public bool IsCounterSelected
        {
            get
            {
                return (ChannelTypes & WizardChannelTypes.Counter) == WizardChannelTypes.Counter;
            }
        }

        public bool IsTotalCounterSelected
        {
            get
            {
                return (ChannelTypes & WizardChannelTypes.TotalCounter) == WizardChannelTypes.TotalCounter;
            }
        }

        public IChannelSetUpState ChannelState
        {
            get
            {
                // Each read builds a new CombinedChannelSetUpState over the channels' current
                // states, so nothing is cached and two reads return different objects.
                var channelStates = Channels.Select(c => c.ChannelState);
                return new CombinedChannelSetUpState(channelStates);
            }
        }

        public IChannelSetUpState MinChannelState
        {
            get
            {
                var channelStates = Channels.Select(c => c.MinChannelState);
                return new CombinedChannelSetUpState(channelStates);
            }
        }

        public IChannelSetUpState MaxChannelState
        {
            get
            {
                var channelStates = Channels.Select(c => c.MaxChannelState);
                return new CombinedChannelSetUpState(channelStates);
            }
        }

        public IChannelSetUpState AverageChannelState
        {
            get
            {
                var channelStates = Channels.Select(c => c.AverageChannelState);
                return new CombinedChannelSetUpState(channelStates);
            }
        }

        public IChannelSetUpState CounterChannelState
        {
            get
            {
                var channelStates = Channels.Select(c => c.CounterChannelState);
                return new CombinedChannelSetUpState(channelStates);
            }
        }

        /// <summary>
        /// Order-insensitive match: analysis type and channel count must agree, and every channel
        /// here must find one in other that is Equal and whose configuration has the same
        /// DatabaseId.
        /// </summary>
        public bool Equals(CombinedChannelInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (AnalysisType != other.AnalysisType)
            {
                return false;
            }

            if (Channels.Count != other.Channels.Count)
            {
                return false;
            }

            foreach (var channelInfo in Channels)
            {
                var info = channelInfo;
                if (other.Channels.Any(o => info.Channel.Equals(o.Channel) && info.Configuration.DatabaseId == o.Configuration.DatabaseId) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // XOR combines the per-channel hashes, so channel order does not change the result, in
            // step with the order-insensitive Equals. Each channel hash mixes number, analog flag,
            // visibility, unit, tag and configuration id through repeated multiply-by-397 and XOR
            // steps.
            var hashCode = AnalysisType.GetHashCode();

            foreach (var channelInfo in Channels)
            {
                var channel = channelInfo.Channel;
                var config = channelInfo.Configuration;

                var channelHash = channel.ChannelNumber.GetHashCode();
                channelHash = (channelHash * 397) ^ channel.IsAnalog.GetHashCode();
                channelHash = (channelHash * 397) ^ channel.IsVisible.GetHashCode();
                channelHash = (channelHash * 397) ^ channel.MeasurementUnit.GetHashCode();
                channelHash = (channelHash * 397) ^ channel.Tag.GetHashCode();
                channelHash = (channelHash * 397) ^ config.DatabaseId.GetHashCode();
                hashCode ^= channelHash;
            }

            return hashCode;
        }

        private WizardChannelTypes ChannelTypes
        {
            get
            {
                // Bitwise OR of every channel's selected types; if no channel sets a flag, the
                // result stays None.
                WizardChannelTypes types = WizardChannelTypes.None;
                foreach (var channel in Channels)
                {
                    types |= channel.ChannelTypes;
                }

                return types;
            }
        }

        private static string GenerateKey()
        {
            return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        }

        private static void AssertAllChannelsAreSimilar(IList<ChannelInfo> channelInfoList)
        {
            // The comparer decides which channels are combinable; exactly one distinct group is
            // required, so both an empty list and a mix of groups throw.
            if (channelInfoList.Distinct(Comparer).Count() != 1)
            {
                throw new ArgumentException("Argument contains non-combinable channels.", "channelInfoList");
            }
        }

        private static readonly CombinableChannelInfoComparer Comparer = new CombinableChannelInfoComparer();
    }
}
