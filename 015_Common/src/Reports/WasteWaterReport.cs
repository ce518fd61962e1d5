/*
 * Holds a waste-water reading: a state plus a minimum and a maximum value, each with a timestamp
 * and a timestamp offset, on top of the time and integrity properties inherited from ReportBase.
 * It moves through two encodings: named SerializationInfo entries via the deserializing
 * constructor and GetObjectData, and a fixed-order byte stream via WriteBinaryData and
 * ReadBinaryData. Both writers always emit version 2 with all fields. Both readers also accept
 * versions 0 and 1 and skip the fields those versions lack. The Max group is written and read
 * before the Min group, and Equals compares every field either encoding carries.
 */
using System;
using System.IO;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
    /// <summary>
    /// Stores a waste water report.
    /// </summary>
    [Serializable]
    public class WasteWaterReport : ReportBase, IWasteWaterReport
    {
        /// <summary>
        /// Data format version number, needed for serialization backwards compatibility.
        /// </summary>
        private const byte FdmVersionNumber = 2;

        /// <summary>
        /// Creates a new instance of WasteWaterReport
        /// </summary>
        public WasteWaterReport()
        {            
        }        

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the minimum value.
        /// </summary>
        public DateTime MinTimestamp { get; set; }

        /// <summary>
        /// Gets or sets the offset of the minimum timestamp.
        /// </summary>
        public TimeSpan MinTimestampOffset { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the maximum value.
        /// </summary>
        public DateTime MaxTimestamp { get; set; }

        /// <summary>
        /// Gets or sets the offset of the maximum timestamp.
        /// </summary>
        public TimeSpan MaxTimestampOffset { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public StateType State { get; set; }

        #region Binary Serialization for WCF

        /// <summary>
        /// Deserialize a instance of this class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public WasteWaterReport(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The version decides which keys follow: 0 stops at AnalysisKind, 1 adds Timespan and
            // IsAdditionalHour, and 2 adds four offsets (start, stop, minimum timestamp and
            // maximum timestamp).
            byte DataFormatVersion = info.GetByte("FdmVersionNumber");

            // With named keys the read order need not match GetObjectData, but each key string
            // must.
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));            
            MaxTimestamp = info.GetDateTime("MaxTimestamp");
            Max = info.GetDouble("Max");
            MinTimestamp = info.GetDateTime("MinTimestamp");
            Min = info.GetDouble("Min");
            State = (StateType)info.GetValue("State", typeof(StateType));            
            StartTime = info.GetDateTime("StartTime");
            StopTime = info.GetDateTime("StopTime");
            AnalysisKind = (AnalysisType)info.GetValue("AnalysisKind", typeof(AnalysisType));

            // Version-0 data leaves TimePeriod and IsAdditionalHour unassigned.
            if (DataFormatVersion > 0)
            {
                long ticks = info.GetInt64("Timespan");                
                TimePeriod = new TimeSpan(ticks);
                IsAdditionalHour = info.GetBoolean("IsAdditionalHour");
            }

            // The min/max timestamp offsets share version 2 with the start/stop offsets. Version-1
            // data leaves all four unassigned, while MinTimestamp and MaxTimestamp are still read.
            if (DataFormatVersion > 1)
            {
                StartTimeOffset = new TimeSpan(info.GetInt64("StartTimeOffset"));
                StopTimeOffset = new TimeSpan(info.GetInt64("StopTimeOffset"));
                MinTimestampOffset = new TimeSpan(info.GetInt64("MinTimestampOffset"));
                MaxTimestampOffset = new TimeSpan(info.GetInt64("MaxTimestampOffset"));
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
            // A null info throws, unlike WriteBinaryData, which returns silently on a null writer.
            if (info == null) throw new System.ArgumentNullException("info"); 
                     
            // Always writes version 2 with every field, including those the readers treat as
            // optional.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DataIntegrity", DataIntegrity);            
            info.AddValue("MaxTimestamp", MaxTimestamp);
            info.AddValue("Max", Max);
            info.AddValue("MinTimestamp", MinTimestamp);
            info.AddValue("Min", Min);
            info.AddValue("State", State);            
            info.AddValue("StartTime", StartTime);
            info.AddValue("StopTime", StopTime);
            info.AddValue("AnalysisKind", AnalysisKind);
            // The period is stored as ticks under "Timespan"; the offsets below are likewise
            // stored as ticks under their own names.
            info.AddValue("Timespan", TimePeriod.Ticks);
            info.AddValue("IsAdditionalHour", IsAdditionalHour);
            info.AddValue("StartTimeOffset", StartTimeOffset.Ticks);
            info.AddValue("StopTimeOffset", StopTimeOffset.Ticks);
            info.AddValue("MinTimestampOffset", MinTimestampOffset.Ticks);
            info.AddValue("MaxTimestampOffset", MaxTimestampOffset.Ticks);
        }

        #endregion Binary Serialization        

        #region IsEqual

        /// <summary>
        /// Compares every serialized field of any IWasteWaterReport and returns false on null. Min
        /// and Max use exact double equality, so a NaN in either makes a report unequal even to
        /// itself.
        /// </summary>
        public bool Equals(IWasteWaterReport other)
        {
            if (other == null) return false;

            bool isEqual = DataIntegrity == other.DataIntegrity &&
                            StartTime == other.StartTime &&
                            StartTimeOffset == other.StartTimeOffset &&
                            StopTime == other.StopTime &&
                            StopTimeOffset == other.StopTimeOffset &&
                            AnalysisKind == other.AnalysisKind &&
                            Min == other.Min &&
                            MinTimestamp == other.MinTimestamp &&
                            MinTimestampOffset == other.MinTimestampOffset &&
                            Max == other.Max &&
                            MaxTimestamp == other.MaxTimestamp &&
                            MaxTimestampOffset == other.MaxTimestampOffset &&
                            State == other.State &&
                            TimePeriod == other.TimePeriod && 
                            IsAdditionalHour == other.IsAdditionalHour;                           

            return isEqual;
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

            // Order and widths must mirror ReadBinaryData exactly. A version-2 record is 93 bytes:
            // version 1, integrity 1, MaxTimestamp 8, Max 8, MinTimestamp 8, Min 8, State 1,
            // StartTime and StopTime 16, AnalysisKind 1, period 8, bool 1, four offsets 32.
            writer.Write(FdmVersionNumber);

            writer.Write((byte)DataIntegrity);
            // ToBinary keeps each timestamp's ticks and DateTimeKind in one long for FromBinary.
            writer.Write(MaxTimestamp.ToBinary());
            writer.Write(Max);
            writer.Write(MinTimestamp.ToBinary());
            writer.Write(Min);
            writer.Write((byte)State);
            writer.Write(StartTime.ToBinary());
            writer.Write(StopTime.ToBinary());
            writer.Write((byte)AnalysisKind);
            writer.Write(TimePeriod.Ticks);
            writer.Write(IsAdditionalHour);
            // The four offsets go last, in the order start, stop, min, max, matching the version-2
            // branch of ReadBinaryData.
            writer.Write(StartTimeOffset.Ticks);
            writer.Write(StopTimeOffset.Ticks);
            writer.Write(MinTimestampOffset.Ticks);
            writer.Write(MaxTimestampOffset.Ticks);
        }

        #endregion WriteBinaryData

        #region ReadBinaryData

        /// <summary>
        /// Reads the binary data fields using the given BinaryReader.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadBinaryData(BinaryReader reader)
        {
            // A null reader means nothing is read and properties keep their values.
            if (reader == null) return;

            // A version-0 record ends after AnalysisKind at 52 bytes, and a version-1 record ends
            // after IsAdditionalHour at 61 bytes.
            byte dataFormatVersion = reader.ReadByte();

            DataIntegrity = (DataIntegrityType)reader.ReadByte();
            // Max comes before Min and each timestamp before its value, mirroring WriteBinaryData.
            // Swapping any pair would misread doubles as dates.
            MaxTimestamp = DateTime.FromBinary(reader.ReadInt64());
            Max = reader.ReadDouble();
            MinTimestamp = DateTime.FromBinary(reader.ReadInt64());
            Min = reader.ReadDouble();
            State = (StateType)reader.ReadByte();            
            StartTime = DateTime.FromBinary(reader.ReadInt64());
            StopTime = DateTime.FromBinary(reader.ReadInt64());
            AnalysisKind = (AnalysisType)reader.ReadByte();

            // Skipped properties are not reset for older records, so a reused instance keeps its
            // earlier values.
            if (dataFormatVersion > 0)
            {
                TimePeriod = new TimeSpan(reader.ReadInt64());
                IsAdditionalHour = reader.ReadBoolean();
            }

            if (dataFormatVersion > 1)
            {
                StartTimeOffset = new TimeSpan(reader.ReadInt64());
                StopTimeOffset = new TimeSpan(reader.ReadInt64());
                MinTimestampOffset = new TimeSpan(reader.ReadInt64());
                MaxTimestampOffset = new TimeSpan(reader.ReadInt64());
            }
        }        
        
        #endregion ReadBinaryData

        #endregion IBinaryDataAccess
    }
}
