/*
 * Adds a ushort group id to the device digital value for recorder devices. The protected copy
 * constructor copies it after the base, ToString appends it to the base text, and serialization
 * writes it after the base fields and reads it back in the same position.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels
{
    public abstract class RecorderDigitalValue : DeviceDigitalValue
    {
        protected RecorderDigitalValue()
        {
        }

        protected RecorderDigitalValue(RecorderDigitalValue orig) : base(orig)
        {
            GroupId = orig.GroupId;
        }

        #region "Properties"
        public ushort GroupId
        {
            get;
            internal set;
        }
	    #endregion

        #region Operations

        /// <summary>
        /// For a base text of "Value: True" and GroupId 2 this returns "Value: True, GroupId: 2".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}, GroupId: {1}", base.ToString(), GroupId);
        }

        #endregion

        #region Block Serialization
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Written after the base's bool Value, and read back from the same position.
                sw.Write(GroupId);
            }
            catch (SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                // A SerializationException from this read is caught below and leaves GroupId at
                // its previous value.
                GroupId = sr.ReadUInt16();
            }
            catch (SerializationException)
            {
            }
            
        }
        #endregion

    }
}
