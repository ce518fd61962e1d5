/*
 * Abstract base for recorder configurations that adds the device's capacity limits to the general
 * device configuration: channel, relay, message and group counts, maximum text lengths, and an
 * option byte and a flag byte. Derived classes build on it through the protected copy constructor.
 * Its Serialize and Deserialize overrides call the DeviceConfiguration versions first and then
 * append this class's values. Those values are seven 16-bit counts followed by nine single bytes,
 * and the write and read sequences must match field for field. The total channel count is computed
 * on demand rather than stored.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    public abstract class RecorderBasicConfiguration : DeviceConfiguration
    {
        #region Constructor

        protected RecorderBasicConfiguration()
        {
        }

        /// <summary>
        /// Copies every stored property after the base copy. MaxChannelCount is derived and needs
        /// no copy, but any new stored property must be added here or clones will lose it.
        /// </summary>
        protected RecorderBasicConfiguration(RecorderBasicConfiguration orig)
            : base(orig)
        {
            MaxAnalogChannelCount = orig.MaxAnalogChannelCount;
            MaxDigitalChannelCount = orig.MaxDigitalChannelCount;
            MaxMathChannelCount = orig.MaxMathChannelCount;
            MaxChannelsPerGroup = orig.MaxChannelsPerGroup;
            MaxRelaisCount = orig.MaxRelaisCount;
            MaxMessagesCount = orig.MaxMessagesCount;
            MaxGroupsCount = orig.MaxGroupsCount;
            UnitNameLength = orig.UnitNameLength;
            ChannelNameLength = orig.ChannelNameLength;
            ChannelDescLength = orig.ChannelDescLength;
            DimensionLength = orig.DimensionLength;
            GroupLength = orig.GroupLength;
            OnOffLength = orig.OnOffLength;
            TimeLength = orig.TimeLength;
            Option = orig.Option;
            Flag = orig.Flag;
        }

        #endregion  // Constructor



        #region Properties

        /// <summary>
        /// Gets the maximum count of channels that are defined in the configuration (max. MaxAnalogChannelCount + MaxDigitalChannelCount + MaxMathChannelCount).
        /// </summary>
        internal UInt16 MaxChannelCount
        {
            get
            {
                // The three counts are summed as int and then cast to ushort, so a total above
                // 65535 wraps around. For example, 40000 + 30000 + 0 = 70000 becomes 70000 − 65536
                // = 4464, while 12 + 8 + 4 simply gives 24.
                return (ushort)(MaxAnalogChannelCount + MaxDigitalChannelCount + MaxMathChannelCount);
            }
        }

        /// <summary>
        /// Analog Channel
        /// </summary>
        internal UInt16 MaxAnalogChannelCount
        {
            get;
            set;
        }

        /// <summary>
        /// Digital Channel
        /// </summary>
        internal UInt16 MaxDigitalChannelCount
        {
            get;
            set;
        }

        /// <summary>
        /// Math Channel
        /// </summary>
        internal UInt16 MaxMathChannelCount
        {
            get;
            set;
        }

        /// <summary>
        /// Anzahl der darstellbaren Kanäle
        /// </summary>
        internal UInt16 MaxChannelsPerGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Relaiszuordnungen
        /// </summary>
        internal UInt16 MaxRelaisCount
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Alarmmeldungen
        /// </summary>
        internal UInt16 MaxMessagesCount
        {
            get;
            set;
        }

        /// <summary>
        /// Anzahl der zul. Skalen
        /// </summary>
        internal UInt16 MaxGroupsCount
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Kanal-Einheitenbezeichnung
        /// </summary>
        internal byte UnitNameLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Kanalbezeichnung
        /// </summary>
        internal byte ChannelNameLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Kanalbeschreibung
        /// </summary>
        internal byte ChannelDescLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Dimension
        /// </summary>
        internal byte DimensionLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Gruppenbezeichnung
        /// </summary>
        internal byte GroupLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Digitalkanal-Bezeichnung
        /// </summary>
        internal byte OnOffLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum Anzahl von Standart-Zeichen für Zeitangabe
        /// </summary>
        internal byte TimeLength
        {
            get;
            set;
        }

        /// <summary>
        /// Kodierung verschiedener Optionen, laut Artikelauflistung festgelegt
        /// </summary>
        internal byte Option
        {
            get;
            set;
        }

        /// <summary>
        /// Kodierung aller einfachen Parameter, laut Artikelauflistung festgelegt
        /// </summary>
        internal byte Flag
        {
            get;
            set;
        }

        #endregion // Properties



        #region Conversion

        public override string ToString()
        {
            // Includes the derived MaxChannelCount as well as each stored value, after the base
            // text.
            return String.Format("{0}, MaxChannelCount: {1}, MaxAnalogChannelCount: {2}, MaxDigitalChannelCount: {3}, " +
                "MaxMathChannelCount: {4}, MaxChannelsPerGroup: {5}, MaxRelaisCount: {6}, MaxMessagesCount: {7}, " +
                "MaxGroupsCount: {8}, UnitNameLength: {9}, ChannelNameLength: {10}, ChannelDescLength: {11}, DimensionLength: {12}, " +
                "GroupLength: {13}, OnOffLength: {14}, TimeLength: {15}, Option: {16}, Flag: {17}",
                base.ToString(), MaxChannelCount, MaxAnalogChannelCount, MaxDigitalChannelCount,
                MaxMathChannelCount, MaxChannelsPerGroup, MaxRelaisCount, MaxMessagesCount,
                MaxGroupsCount, UnitNameLength, ChannelNameLength, ChannelDescLength, DimensionLength,
                GroupLength, OnOffLength, TimeLength, Option, Flag);
        }

        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException raised inside stops writing at the failing field and is not
            // passed on to the caller.
            try
            {
                // Base fields are written first, and Deserialize reads them first too, so both
                // overrides must keep the base call at the start.
                base.Serialize(sw);

                // The Write overload is picked by each property's static type, so these seven
                // calls write 16-bit values and the later ones write single bytes. Changing a
                // property's type changes the stream layout and stops data written earlier from
                // reading back correctly.
                sw.Write(MaxAnalogChannelCount);
                sw.Write(MaxDigitalChannelCount);
                sw.Write(MaxMathChannelCount);
                sw.Write(MaxChannelsPerGroup);
                sw.Write(MaxRelaisCount);
                sw.Write(MaxMessagesCount);
                sw.Write(MaxGroupsCount);
                sw.Write(UnitNameLength);
                sw.Write(ChannelNameLength);
                sw.Write(ChannelDescLength);
                sw.Write(DimensionLength);
                sw.Write(GroupLength);
                sw.Write(OnOffLength);
                sw.Write(TimeLength);
                sw.Write(Option);
                sw.Write(Flag);
            }
            catch (SerializationException) { }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                // Each read matches the Serialize call at the same position: ReadUInt16 for the
                // counts, and ReadByte for the lengths, option and flag. Reordering either side
                // shifts every following value.
                MaxAnalogChannelCount = sr.ReadUInt16();
                MaxDigitalChannelCount = sr.ReadUInt16();
                MaxMathChannelCount = sr.ReadUInt16();
                MaxChannelsPerGroup = sr.ReadUInt16();
                MaxRelaisCount = sr.ReadUInt16();
                MaxMessagesCount = sr.ReadUInt16();
                MaxGroupsCount = sr.ReadUInt16();
                UnitNameLength = sr.ReadByte();
                ChannelNameLength = sr.ReadByte();
                ChannelDescLength = sr.ReadByte();
                DimensionLength = sr.ReadByte();
                GroupLength = sr.ReadByte();
                OnOffLength = sr.ReadByte();
                TimeLength = sr.ReadByte();
                Option = sr.ReadByte();
                // Flag is the last value this class reads. A derived class that calls this method
                // first finds its own fields after Flag in the stream.
                Flag = sr.ReadByte();
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
