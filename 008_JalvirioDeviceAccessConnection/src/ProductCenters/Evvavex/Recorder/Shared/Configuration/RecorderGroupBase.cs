/*
 * Abstract base for recorder groups that hold a number, a name, a Dummy value and channel-number
 * lists, with cloning left to each subclass. Subclasses call the protected copy constructor, which
 * copies the shared fields and gives the copy its own ChannelNumbers list when the source has one.
 * Serialize writes Number, Dummy, Name and ChannelNumbers in that order, and Deserialize reads
 * them back the same way. Overrides call these first and then append their own fields.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    public abstract class RecorderGroupBase : ICloneable, IFastSerializer
    {
        public abstract Object Clone();

        protected RecorderGroupBase()
        {
        }

        protected RecorderGroupBase(RecorderGroupBase orig)
        {
            Number = orig.Number;
            Dummy = orig.Dummy;
            Name = orig.Name;
            // OriginalChannelNumbers is neither copied here nor part of the serialized stream, so
            // clones and deserialized groups have it null.
            if (orig.ChannelNumbers != null)
            {
                ChannelNumbers = new List<System.Int16>();
                ChannelNumbers.AddRange(orig.ChannelNumbers);
            }
        }

        #region Properties
        public ushort Number {get; internal set;}
        public string Name {get; internal set;}
        public List<System.Int16> ChannelNumbers {get; internal set;}
        public List<System.Int16> OriginalChannelNumbers { get; internal set; }
        public ushort Dummy {get; internal set;}
        #endregion

        #region Methods ToString, Serialize, Deserialize
        /// <summary>
        /// This function outputs this object as string.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Number: {0}, Name: {1}, ChannelNumbers: {2}, " +
            "Dummy: {3}", Number, Name, ChannelNumbers, Dummy);
        }

        public virtual void Serialize( SerializationWriter sw )
        {
            try
            {
                sw.Write(Number);
                sw.Write(Dummy);

                sw.Write( Name );
                sw.Write(ChannelNumbers);
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }

        /// <summary>
        /// A SerializationException stops reading where it occurs and is swallowed, so earlier
        /// fields hold new values and later ones keep their old values; the as cast turns a
        /// non-List result into a null ChannelNumbers.
        /// </summary>
        public virtual void Deserialize( SerializationReader sr )
        {
            try
            {
                Number = sr.ReadUInt16();
                Dummy = sr.ReadUInt16();

                Name = sr.ReadString();
                ChannelNumbers = sr.ReadList<System.Int16>() as List<System.Int16>;
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
        #endregion
    }
}
