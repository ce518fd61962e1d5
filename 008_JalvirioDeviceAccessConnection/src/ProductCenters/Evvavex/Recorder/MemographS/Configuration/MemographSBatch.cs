using System;
using System.Collections.Generic;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration
{
    /// <summary>
    /// MemographSBatch
    /// </summary>
    public sealed class MemographSBatch : ICloneable, IFastSerializer
    {
        /// <summary>
        /// 
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public UInt16 Id { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public List<UInt16> Channels { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public MemographSBatch()
            : base()
        {
            Channels = new List<ushort>();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="orig"></param>
        private MemographSBatch(MemographSBatch orig)
        {
            Id = orig.Id;
            Description = orig.Description;
            Channels = new List<ushort>();
            if (orig.Channels != null)
            {
                Channels.AddRange(orig.Channels);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new MemographSBatch(this);
        }

        /// <summary>
        /// 
        /// </summary>
        public override string ToString()
        {
            return string.Format("Category: {0}, Number: {1}, Groups: {2}", Description, Id, Channels);
        }

        /// <summary>
        /// Serializes the values from the current object instance into a byte array by a instance of the binary writer.
        /// </summary>
        /// <param name="sw">Binary writer to write data bytes.</param>
        public void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(Id);
                sw.Write(Channels);
                sw.Write(Description);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // Do Nothing
            }
        }

        /// <summary>
        /// Deserialize a present byte array, which is created from 
        /// the Serialize()-method and assigns the deserilized values
        /// to the current object instance.
        /// </summary>
        /// <param name="sr">Binary reader to read data bytes.</param>
        public void Deserialize(SerializationReader sr)
        {
            try
            {
                Id = sr.ReadUInt16();
                Channels = sr.ReadList<UInt16>() as List<UInt16>;
                Description = sr.ReadString();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // Do nothing
            }
        }
    }
}
