using System;
using System.IO;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Stores a limit.
    /// </summary>
    [Serializable]
    public class Limit : ILimit
    {
        /// <summary>
        /// Data format version, needed for serialization backwards compatibility.
        /// </summary>
        private const byte FdmVersionNumber = 0;

        #region ctors

        /// <summary>
        /// Creates a new Limit instance.
        /// </summary>
        public Limit()
        {
            //nothing to do
        }

        #endregion ctors

        #region ILimit Members

        /// <summary>
        /// Gets or sets the database identifier.
        /// </summary>
        public long DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public ushort Number { get; set; }

        /// <summary>
        /// Gets or sets the modes.
        /// </summary>
        public byte Mode { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return _description ?? (_description = string.Empty); }
            set { _description = value; }
        }

        private string _description;

        /// <summary>
        /// Gets a value indicating whether the limit is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is limit enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsLimitEnabled
        {
            get { return Mode >= 1; }
        }

        #endregion ILimit members

        #region IBusinessEntity Members

        /// <summary>
        /// The validity of its data (for streaming).
        /// </summary>        
        public DataIntegrityType DataIntegrity { get; set; }

        #endregion

        #region IEquatable Implementation

        public bool Equals(ILimit other)
        {
            if (other == null) return false;

            var item = other as Limit;
            //check for exact type instance
            if (item == null) return false;

            return (DataIntegrity == item.DataIntegrity && Number == item.Number && Description == item.Description && Mode == item.Mode);
        }

        #endregion IEquatable Implementation

        #region Binary Serialization for WCF

        /// <summary>
        /// Deserialize a instance of this class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public Limit(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            byte dataFormatVersion = info.GetByte("FdmVersionNumber");
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));

            Number = info.GetUInt16("Number");
            Description = info.GetString("Description");
            Mode = info.GetByte("Mode");
        }

        /// <summary>
        /// Serializes a instance of this class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");

            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DataIntegrity", DataIntegrity);

            info.AddValue("Number", Number);
            info.AddValue("Description", Description);
            info.AddValue("Mode", Mode);
        }

        #endregion Binary Serialization

        #region IBinaryDataAccess Implementation

        #region WriteBinaryData

        /// <summary>
        /// Writes the binary data fields using the given BinaryWriter.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            if (writer == null) return;

            writer.Write(FdmVersionNumber);
            writer.Write((byte)DataIntegrity);

            writer.Write(Number);
            writer.Write(Description);
            writer.Write(Mode);
        }

        #endregion WriteBinaryData

        #region ReadBinaryData

        /// <summary>
        /// Reads the binary data fields using the given BinaryReader.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null) return;
            reader.ReadByte();
            DataIntegrity = (DataIntegrityType)reader.ReadByte();

            Number = reader.ReadUInt16();
            Description = reader.ReadString();
            Mode = reader.ReadByte();
        }

        #endregion ReadBinaryData

        #endregion IBinaryData Implementation
    }
}
