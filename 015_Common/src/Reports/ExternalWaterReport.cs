/*
 * Holds an external-water reading, an amount and a state, on top of the time and integrity
 * properties inherited from ReportBase. It carries this through two encodings: named
 * SerializationInfo entries via the deserializing constructor and GetObjectData, and a fixed-order
 * byte stream via WriteBinaryData and ReadBinaryData. Both writers always emit version 2 with all
 * fields. Both readers also take versions 0 and 1, and then read fewer fields. Equals compares
 * every field that either encoding carries.
 */
using System;
using System.IO;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
    /// <summary>
    /// Stores an external water report.
    /// </summary>
    [Serializable]
    public class ExternalWaterReport : ReportBase, IExternalWaterReport
    {
        /// <summary>
        /// Data format version number, needed for serialization backwards compatibility.
        /// </summary>
        private const byte FdmVersionNumber = 2;

        /// <summary>
        /// Creates a new instance of ExternalWaterReport
        /// </summary>
        public ExternalWaterReport()
        {            
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public double Amount { get; set; }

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
        public ExternalWaterReport(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The version gates the optional keys: 0 stops at AnalysisKind, 1 adds Timespan and
            // IsAdditionalHour, and 2 adds the offsets. Asking for a key absent from the payload
            // would make SerializationInfo throw, which the checks below avoid.
            byte DataFormatVersion = info.GetByte("FdmVersionNumber");

            // Enums are read back with GetValue and a cast, since GetObjectData stores them as
            // enum values.
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
            Amount = info.GetDouble("Amount");
            State = (StateType)info.GetValue("State", typeof(StateType));
            StartTime = info.GetDateTime("StartTime");
            StopTime = info.GetDateTime("StopTime");
            AnalysisKind = (AnalysisType)info.GetValue("AnalysisKind", typeof(AnalysisType));

            // On version-0 data, TimePeriod and IsAdditionalHour are not assigned.
            if (DataFormatVersion > 0)
            {
                long ticks = info.GetInt64("Timespan");
                TimePeriod = new TimeSpan(ticks);
                IsAdditionalHour = info.GetBoolean("IsAdditionalHour");
            }

            // Values of 2 or more read the offsets; version-1 data leaves them unassigned.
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
            // A null info throws here, whereas WriteBinaryData just returns on a null writer.
            if (info == null) throw new System.ArgumentNullException("info");

            // Version 2 is always written together with every field below, including the ones the
            // readers treat as optional.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DataIntegrity", DataIntegrity);
            info.AddValue("Amount", Amount);
            info.AddValue("State", State);
            info.AddValue("StartTime", StartTime);
            info.AddValue("StopTime", StopTime);
            info.AddValue("AnalysisKind", AnalysisKind);
            // The period goes out as ticks under the key "Timespan", the same key the constructor
            // reads.
            info.AddValue("Timespan", TimePeriod.Ticks);
            info.AddValue("IsAdditionalHour", IsAdditionalHour);
            info.AddValue("StartTimeOffset", StartTimeOffset.Ticks);
            info.AddValue("StopTimeOffset", StopTimeOffset.Ticks);
        }

        #endregion Binary Serialization        

        #region IsEqual

        /// <summary>
        /// Compares every serialized field of any IExternalWaterReport and returns false on null.
        /// Amount uses exact double equality, so a NaN amount never matches, not even itself.
        /// </summary>
        public bool Equals(IExternalWaterReport other)
        {
            if (other == null) return false;

            bool isEqual = DataIntegrity == other.DataIntegrity &&
                           StartTime == other.StartTime &&
                           StartTimeOffset == other.StartTimeOffset &&
                           StopTime == other.StopTime &&
                           StopTimeOffset == other.StopTimeOffset &&
                           AnalysisKind == other.AnalysisKind &&
                           Amount == other.Amount &&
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
            // A null writer means nothing is written and no error is raised.
            if (writer == null) return;

            // Reader and writer share only order and widths, not keys. A version-2 record is 53
            // bytes: version 1, integrity 1, Amount 8, State 1, two DateTimes 16, AnalysisKind 1,
            // period 8, bool 1, two offsets 16.
            writer.Write(FdmVersionNumber);

            writer.Write((byte)DataIntegrity);
            writer.Write(Amount);
            writer.Write((byte)State);
            // ToBinary keeps the ticks and DateTimeKind in one long for FromBinary to restore.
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
            // A null reader leaves all properties as they were.
            if (reader == null) return;

            // A version-0 record ends after AnalysisKind at 28 bytes, and a version-1 record ends
            // after IsAdditionalHour at 37 bytes.
            byte dataFormatVersion = reader.ReadByte();

            DataIntegrity = (DataIntegrityType)reader.ReadByte();
            Amount = reader.ReadDouble();
            State = (StateType)reader.ReadByte();
            StartTime = DateTime.FromBinary(reader.ReadInt64());
            StopTime = DateTime.FromBinary(reader.ReadInt64());
            AnalysisKind = (AnalysisType)reader.ReadByte();

            // Older records leave the skipped properties untouched rather than reset, which
            // matters when an instance is reused.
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
