/*
 * Extends the basic recorder configuration with byte-sized text lengths, limits, protocol and
 * module identifiers, time-zone settings and the time of the first dataset, and appends further
 * values to the base binary format. The copy constructor lets the base copy its own state, then
 * copies thirteen of the properties declared here from the source. Serialize and Deserialize first
 * delegate to the base, then write or read sixteen more values in one fixed order, so the two
 * methods must be changed together to keep streams readable. A SerializationException raised
 * anywhere in either method ends it silently.
 */
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    public abstract class RecorderBasicConfiguration2 : RecorderBasicConfiguration
    {
        #region Constructor

        protected RecorderBasicConfiguration2()
        {
        }

        /// <summary>
        /// orig must not be null, because after the base constructor runs each listed property is
        /// read from it directly.
        /// </summary>
        protected RecorderBasicConfiguration2(RecorderBasicConfiguration2 orig)
            : base(orig)
        {
            MaxLimitCount = orig.MaxLimitCount;
            ProtocolVersion = orig.ProtocolVersion;
            ModuleId = orig.ModuleId;
            TimeZone = orig.TimeZone;
            IsSummerNormalTimeChangeActiv = orig.IsSummerNormalTimeChangeActiv;
            LenUnitName = orig.LenUnitName;
            LenChName = orig.LenChName;
            LenDim = orig.LenDim;
            LenGroup = orig.LenGroup;
            LenOnOff = orig.LenOnOff;
            OptionApp = orig.OptionApp;
            FirstDataTimestamp = orig.FirstDataTimestamp;
            FirstUTCOffset = orig.FirstUTCOffset;
        }

        #endregion  // Constructor



        /// <summary>
        /// Gets or sets the timestamp of the very first recorded dataset.
        /// </summary>
        public DateTime FirstDataTimestamp
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the timezone offset of the first recorded dataset.
        /// </summary>
        public TimeSpan FirstUTCOffset
        {
            get;
            // Unlike the other properties here, this setter is public, so code outside this
            // assembly can change it.
            set;
        }

        /// <summary>
        /// Länge der Kanaleinheitenbezeichnung (0..n)
        /// </summary>
        public byte LenUnitName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Länge der Kanalbezeichnung (0..n)
        /// </summary>
        public byte LenChName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Länge der Dimensionsbezeichnung (0..n)
        /// </summary>
        public byte LenDim
        {
            get;
            internal set;
        }

        /// <summary>
        /// Länge der Skalenbezeichnung (0..n)
        /// </summary>
        public byte LenGroup
        {
            get;
            internal set;
        }

        /// <summary>
        /// Länge des statischen OnOff-Textes (0..n)
        /// </summary>
        public byte LenOnOff
        {
            get;
            internal set;
        }

        /// <summary>
        /// Applikationsoptionen (bit-kodiert)
        /// </summary>
        public byte OptionApp
        {
            // The options are packed as bits in one byte, so at most eight of them fit.
            get;
            internal set;
        }

        /// <summary>
        /// The number of analyzes.
        /// </summary>
        public byte NrAnalysis
        {
            get;
            internal set;
        }



        /// <summary>
        /// Limit alarm settings.
        /// </summary>
        public byte MaxLimitCount
        {
            get;
            internal set;
        }

        /// <summary>
        /// Version
        /// </summary>
        public byte ProtocolVersion
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the module ID.
        /// </summary>
        public int ModuleId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the timezone index.
        /// </summary>
        public byte TimeZone
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets a value whether the summer normal time or daylight saving time change is enabled.
        /// </summary>
        public bool IsSummerNormalTimeChangeActiv
        {
            get;
            internal set;
        }



        #region Conversion

        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException from the base or from any write ends the method without
            // error, and whatever was already written stays in the stream.
            try
            {
                // The base part comes first, and Deserialize also reads it first, so the values
                // below always follow it in the stream.
                base.Serialize(sw);

                // Deserialize reads the seven counts back as UInt16 and the nine values from
                // UnitNameLength onward as single bytes, so these writes must produce the same
                // widths: 7 × 2 + 9 × 1 = 23 bytes after the base part.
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
            // If a SerializationException occurs, the properties assigned before it keep their new
            // values and the rest keep their old ones, and the caller is not told.
            try
            {
                base.Deserialize(sr);

                // Values are read in exactly the order Serialize writes them, so swapping any two
                // lines shifts every later value.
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
                Flag = sr.ReadByte();
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
