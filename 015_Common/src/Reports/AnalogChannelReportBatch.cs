/*
 * Models one report batch, identified by name, number, status and data-integrity flag, with a
 * database id kept alongside. It can be persisted in two ways. One is .NET serialization through
 * the SerializationInfo constructor and GetObjectData, keyed by name and carrying a version byte.
 * The other is a compact stream through WriteBinaryData and ReadBinaryData, which has no version
 * byte and depends only on field order. Equality compares the four batch fields and ignores
 * DatabaseId.
 */
#region Using Directives

using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

#endregion

namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
    [Serializable]
    public class AnalogChannelReportBatch : IAnalogChannelReportBatch
    {
        #region Constants

        /// <summary>
        /// Written by GetObjectData under "ReportBatchFdmVersionNumber"; the deserializing
        /// constructor reads that key back but does not act on its value.
        /// </summary>
        private const byte FdmVersionNumber = 0;

        #endregion

        #region Constructors and Destructors

        public AnalogChannelReportBatch()
        {
            // Starting with an empty name lets a fresh instance go through WriteBinaryData, since
            // BinaryWriter.Write(string) throws on null.
            BatchName = string.Empty;
        }

        #endregion

        #region Properties

        #region IObject Members

        public long DatabaseId { get; set; }

        #endregion

        #region IRangeReportBatch Members

        public DataIntegrityType DataIntegrity { get; set; }

        public string BatchName { get; set; }

        public uint BatchNumber { get; set; }

        public ReportBatchStates Status { get; set; }

        #endregion

        #endregion

        #region IEquatable<IAnalogChannelReportBatch> Members

        public bool Equals(IAnalogChannelReportBatch other)
        {
            if (other == null)
                return false;

            // DatabaseId is left out, so the same batch loaded from two different rows still
            // compares equal.
            return (BatchName == other.BatchName && BatchNumber == other.BatchNumber && Status == other.Status && DataIntegrity == other.DataIntegrity); 
        }

        #endregion

        #region (De)Serialization

        public AnalogChannelReportBatch(SerializationInfo info, StreamingContext context)
        {
            // The value is discarded, but the read still requires the key to exist; GetByte throws
            // SerializationException when it is missing.
            info.GetByte("ReportBatchFdmVersionNumber");
            DataIntegrity =
                (DataIntegrityType)info.GetValue("ReportBatchDataIntegrity", typeof(DataIntegrityType));
            BatchName = info.GetString("BatchName");
            BatchNumber = info.GetUInt32("BatchNumber");
            Status = (ReportBatchStates)info.GetValue("Status", typeof(ReportBatchStates));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Unlike the binary methods, a null argument here throws rather than returning
            // quietly.
            if (info == null)
                throw new ArgumentNullException("info");

            // Key names must match the ones read in the serialization constructor exactly, or
            // deserialization fails.
            info.AddValue("ReportBatchFdmVersionNumber", FdmVersionNumber);
            info.AddValue("ReportBatchDataIntegrity", DataIntegrity);
            info.AddValue("BatchName", BatchName);
            info.AddValue("BatchNumber", BatchNumber);
            info.AddValue("Status", Status);
        }

        #endregion

        #region IBinaryDataAccess Members

        public void WriteBinaryData(BinaryWriter writer)
        {
            // A null writer returns without writing anything.
            if (writer == null)
                return;

            // Stream layout is one byte for integrity, a length-prefixed string, a four-byte
            // unsigned number, then one byte for status, with each enum narrowed to a byte.
            writer.Write((byte)DataIntegrity);
            writer.Write(BatchName);
            writer.Write(BatchNumber);
            writer.Write((byte)Status);
        }

        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null)
                return;

            // Must read in exactly the order WriteBinaryData writes; any reordering shifts every
            // later field.
            DataIntegrity = (DataIntegrityType)reader.ReadByte();
            BatchName = reader.ReadString();
            BatchNumber = reader.ReadUInt32();
            Status = (ReportBatchStates)reader.ReadByte();
        }

        #endregion
    }
}
