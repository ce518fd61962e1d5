/*
 * Holds a digital-channel counter reading (counter, total, state, limit, mode and precision) on
 * top of the time and integrity properties it inherits from ReportBase. It moves through two
 * parallel encodings: named SerializationInfo entries via the deserializing constructor and
 * GetObjectData, and a fixed-order byte stream via WriteBinaryData and ReadBinaryData. Both
 * writers always emit format version 2 with every field. Both readers also accept versions 0 and
 * 1, and then read fewer fields. Equals compares every field that either encoding carries.
 */
using System;
using System.IO;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
    /// <summary>
    /// Stores a digital report.
    /// </summary>
    [Serializable]
    public class DigitalChannelReport : ReportBase, IDigitalChannelReport
    {
        /// <summary>
        /// Data format version number, needed for serialization backwards compatibility.
        /// </summary>
        private const byte FdmVersionNumber = 2;

        /// <summary>
        /// Creates a new instance of DigitalChannelReport
        /// </summary>
        public DigitalChannelReport()
        {
            //nothing to do
        }

        /// <summary>
        /// Gets or sets the counter value.
        /// </summary>
        public double Counter { get; set; }

        /// <summary>
        /// Gets or sets the total counter value.
        /// </summary>
        public double TotalCounter { get; set; }

        /// <summary>
        /// Gets or sets the counter state.
        /// </summary>
        public StateType CounterState { get; set; }

        /// <summary>
        /// Gets or sets the counter limit.
        /// </summary>
        public LimitType CounterLimit { get; set; }

        /// <summary>
        /// Gets or sets the counter mode.
        /// </summary>
        public CounterType CounterMode { get; set; }

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        public byte Precision { get; set; }

        #region Binary Serialization for WCF

        /// <summary>
        /// Deserialize a instance of this class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DigitalChannelReport(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The version byte decides which later keys exist. Version 0 stops at AnalysisKind,
            // version 1 adds Timespan and IsAdditionalHour, and version 2 adds the two offsets.
            // Keys absent from the stored version are never requested, because asking
            // SerializationInfo for a missing key throws.
            byte DataFormatVersion = info.GetByte("FdmVersionNumber");

            // Enums come back through GetValue with an explicit type and a cast, matching how
            // GetObjectData adds them as enum values rather than bytes.
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
            Counter = info.GetDouble("Counter");
            TotalCounter = info.GetDouble("TotalCounter");
            Precision = info.GetByte("Precision");
            CounterState = (StateType)info.GetValue("CounterState", typeof(StateType));
            CounterLimit = (LimitType)info.GetValue("CounterLimit", typeof(LimitType));
            CounterMode = (CounterType)info.GetValue("CounterMode", typeof(CounterType));
            StartTime = info.GetDateTime("StartTime");
            StopTime = info.GetDateTime("StopTime");
            AnalysisKind = (AnalysisType)info.GetValue("AnalysisKind", typeof(AnalysisType));

            // With version-0 data, TimePeriod and IsAdditionalHour are not assigned here and keep
            // whatever value construction left them.
            if (DataFormatVersion > 0)
            {
                // The period is stored as a tick count under the key "Timespan", not "TimePeriod",
                // and GetObjectData must write that same key.
                long ticks = info.GetInt64("Timespan");
                TimePeriod = new TimeSpan(ticks);
                IsAdditionalHour = info.GetBoolean("IsAdditionalHour");
            }

            // Any version of 2 or more reads the offsets; version-1 data leaves StartTimeOffset
            // and StopTimeOffset unassigned.
            if (DataFormatVersion > 1)
            {
                StartTimeOffset = new TimeSpan(info.GetInt64("StartTimeOffset"));
                StopTimeOffset = new TimeSpan(info.GetInt64("StopTimeOffset"));
            }
        }

        /// <summary>
        /// Serializes a instance of this class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // A null info fails here, unlike WriteBinaryData, which returns silently on a null
            // writer.
            if (info == null) throw new System.ArgumentNullException("info");

            // Always writes version 2 together with every field below, so the version branches in
            // the readers only matter for data carrying a lower number.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DataIntegrity", DataIntegrity);
            info.AddValue("Counter", Counter);
            info.AddValue("TotalCounter", TotalCounter);
            info.AddValue("Precision", Precision);
            info.AddValue("CounterState", CounterState);
            info.AddValue("CounterLimit", CounterLimit);
            info.AddValue("CounterMode", CounterMode);
            info.AddValue("StartTime", StartTime);
            info.AddValue("StopTime", StopTime);
            info.AddValue("AnalysisKind", AnalysisKind);
            // TimeSpans go out as long ticks, which the constructor turns back with new
            // TimeSpan(ticks), while DateTimes are added directly.
            info.AddValue("Timespan", TimePeriod.Ticks);
            info.AddValue("IsAdditionalHour", IsAdditionalHour);
            info.AddValue("StartTimeOffset", StartTimeOffset.Ticks);
            info.AddValue("StopTimeOffset", StopTimeOffset.Ticks);
        }

        #endregion Binary Serialization

        #region IsEqual

        /// <summary>
        /// Compares field by field against any IDigitalChannelReport implementation and returns
        /// false for null. Counter and TotalCounter use exact double equality, so a NaN value never
        /// matches, not even itself.
        /// </summary>
        public bool Equals(IDigitalChannelReport other)
        {
            if (other == null) return false;
            
            bool isEqual =  DataIntegrity == other.DataIntegrity &&
                            StartTime == other.StartTime &&
                            StartTimeOffset == other.StartTimeOffset &&
                            StopTime == other.StopTime &&
                            StopTimeOffset == other.StopTimeOffset &&
                            AnalysisKind == other.AnalysisKind &&
                            Counter == other.Counter &&
                            TotalCounter == other.TotalCounter &&
                            CounterState == other.CounterState &&
                            CounterLimit == other.CounterLimit &&
                            CounterMode == other.CounterMode &&
                            Precision == other.Precision &&
                            TimePeriod == other.TimePeriod &&
                            IsAdditionalHour == other.IsAdditionalHour;
            
            if (!isEqual) return false;            
            return true;
        }

        #endregion IsEqual

        #region IBinaryDataAccess

        #region WriteBinaryData

        /// <summary>
        /// Writes the binary data fields using the given BinaryWriter.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            // A null writer produces no bytes and no error.
            if (writer == null) return;

            // The stream has no keys, so ReadBinaryData must read exactly this order and these
            // widths. A version-2 record is 64 bytes: version 1, integrity 1, two doubles 16,
            // precision 1, three enums 3, two DateTimes 16, AnalysisKind 1, period 8, bool 1, two
            // offsets 16.
            writer.Write(FdmVersionNumber);

            // Each enum is narrowed to one byte here and cast back from a byte on read.
            writer.Write((byte)DataIntegrity);
            writer.Write(Counter);
            writer.Write(TotalCounter);
            writer.Write(Precision);
            writer.Write((byte)CounterState);
            writer.Write((byte)CounterLimit);
            writer.Write((byte)CounterMode);         
            // ToBinary packs the ticks and DateTimeKind into one long, which FromBinary in
            // ReadBinaryData restores.
            writer.Write(StartTime.ToBinary());
            writer.Write(StopTime.ToBinary());
            writer.Write((byte)AnalysisKind);
            writer.Write(TimePeriod.Ticks);
            writer.Write(IsAdditionalHour);
            writer.Write(StartTimeOffset.Ticks);
            writer.Write(StopTimeOffset.Ticks);      
        }

        #endregion WriteBinaryData

        #region ReadBinaryData

        /// <summary>
        /// Reads the binary data fields using the given BinaryReader.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadBinaryData(BinaryReader reader)
        {
            // A null reader leaves every property unchanged.
            if (reader == null) return;

            // Older records end earlier. A version-0 record stops after AnalysisKind at 39 bytes,
            // and a version-1 record stops after IsAdditionalHour at 48 bytes.
            byte dataFormatVersion = reader.ReadByte();

            DataIntegrity = (DataIntegrityType)reader.ReadByte();
            Counter = reader.ReadDouble();
            TotalCounter = reader.ReadDouble();
            Precision = reader.ReadByte();
            CounterState = (StateType)reader.ReadByte();
            CounterLimit = (LimitType)reader.ReadByte();
            CounterMode = (CounterType)reader.ReadByte();           
            StartTime = DateTime.FromBinary(reader.ReadInt64());
            StopTime = DateTime.FromBinary(reader.ReadInt64());
            AnalysisKind = (AnalysisType)reader.ReadByte();

            // For older records the skipped properties are not reset, so reading into a reused
            // instance keeps its previous TimePeriod, IsAdditionalHour or offsets.
            if (dataFormatVersion > 0)
            {
                TimePeriod = new TimeSpan(reader.ReadInt64());
                IsAdditionalHour = reader.ReadBoolean();
            }

            if (dataFormatVersion > 1)
            {
                StartTimeOffset = new TimeSpan(reader.ReadInt64());
                StopTimeOffset = new TimeSpan(reader.ReadInt64());
            }
        }

        #endregion ReadBinaryData

        #endregion IBinaryDataAccess
    }
}
