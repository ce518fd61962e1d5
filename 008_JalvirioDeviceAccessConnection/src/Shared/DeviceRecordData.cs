/*
 * Holds the data blocks read for one device client, that client's Guid and the key of the last
 * block, as a base whose subclasses supply Clone. The copy constructor clones each block instead
 * of sharing the list. Serialize and Deserialize handle the three values in the same order,
 * DataBlock, ClientId and then LastDataBlockKey, and overrides must keep that order.
 * QualityToString turns a MassStorageQuality into localized text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    public abstract class DeviceRecordData : ICloneable, IFastSerializer
    {
        public enum RecordDataSourceKey
        {
            [Description("Default value.")] None = -1,
            [Description("Record Data read from device.")] Device = 0,
            [Description("Record Data read from mass storage.")] MassStorage = 1,
        }

        public enum MassStorageQuality
        {
            Ok = 0,
            MassStorageNotKnown = 1,
            MassStorageNotReceived = 2,
            MassStorageNotFound = 3,
            MassStorageDamaged = 4,
            NoMassStorageWithinTimeSpan = 5,
            Cancel = 6,
            MassStorageEmpty = 7,
            MassStorageReadPartially = 8,
            MassStoragePathTooLong = 9,
            MassStoragePathNoAccessRights = 10,
            /// <summary>
            /// NotSet takes the next value, 11, and has no text, so QualityToString throws for it.
            /// </summary>
            NotSet
        }

        #region constructor's

        protected DeviceRecordData()
        {
            // Every constructor starts from an empty list, so DataBlock is non-null until
            // Deserialize or an internal setter replaces it.
            DataBlock = new List<IDeviceDataBlock>();
        }

        protected DeviceRecordData(Guid clientId)
            : this()
        {
            ClientId = clientId;
        }

        protected DeviceRecordData(DeviceRecordData orig)
            : this()
        {
            if (orig.DataBlock != null)
            {
                // Each block must implement ICloneable, or the cast throws InvalidCastException. A
                // clone that is not an IDeviceDataBlock is added as null because of the as cast.
                orig.DataBlock.ForEach(dataSet => DataBlock.Add(((ICloneable) dataSet).Clone() as IDeviceDataBlock));
            }
            LastDataBlockKey = orig.LastDataBlockKey;
            ClientId = orig.ClientId;
        }

        #endregion

        #region methods

        public abstract object Clone();

        public override string ToString()
        {
            // The list is formatted through its own ToString, which gives the type name, not the
            // blocks.
            return string.Format("DataBlock: {0}, ClientId: {1}", DataBlock, ClientId);
        }

        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(DataBlock);
                sw.Write(ClientId);
                ((BinaryWriter) sw).Write(LastDataBlockKey);
            }
            catch (SerializationException)
            {
            }
        }

        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                // The as cast leaves DataBlock null if the reader returns a list of another type.
                DataBlock = sr.ReadList<IDeviceDataBlock>() as List<IDeviceDataBlock>;
                ClientId = sr.ReadGuid();
                // Reads through BinaryReader.ReadString to match BinaryWriter.Write(string) in
                // Serialize. If the order differed from Serialize, fields would be read from the
                // wrong bytes.
                LastDataBlockKey = ((BinaryReader) sr).ReadString();
            }
            catch (SerializationException)
            {

            }
        }

        /// <summary>
        /// MassStorageNotReceived maps to the general communication text. NotSet and any undefined
        /// value throw ArgumentOutOfRangeException.
        /// </summary>
        public static string QualityToString(MassStorageQuality quality)
        {
            switch (quality)
            {
                case MassStorageQuality.Ok:
                    return Strings.Ok;
                case MassStorageQuality.MassStorageNotKnown:
                    return Strings.MassStorageNotKnownError;
                case MassStorageQuality.MassStorageNotReceived:
                    return Strings.GeneralCommunicationError;
                case MassStorageQuality.MassStorageNotFound:
                    return Strings.MassStorageNotFoundError;
                case MassStorageQuality.MassStorageDamaged:
                    return Strings.MassStorageDamagedError;
                case MassStorageQuality.Cancel:
                    return Strings.Cancel;
                case MassStorageQuality.NoMassStorageWithinTimeSpan:
                    return Strings.MassStorageNotWithinTimeSpanError;
                case MassStorageQuality.MassStorageEmpty:
                    return Strings.MassStorageEmpty;
                case MassStorageQuality.MassStorageReadPartially:
                    return Strings.MassStorageReadPartially;
                case MassStorageQuality.MassStoragePathTooLong:
                    return Strings.MassStoragePathTooLong;
                case MassStorageQuality.MassStoragePathNoAccessRights:
                    return Strings.MassStoragePathNoAccessRights;
                default:
                    throw new ArgumentOutOfRangeException("quality");
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// The setters are internal, so code outside this assembly can read these values but not
        /// replace them.
        /// </summary>
        public List<IDeviceDataBlock> DataBlock { get; internal set; }

        public string LastDataBlockKey { get; internal set; }

        public Guid ClientId { get; internal set; }
        
        #endregion
    }
}
