/*
 * Adds recorder fields to the device math value: a group id, the state, limit and memory-mode keys
 * from RecorderDataBlockBase, and a bool status. The protected copy constructor copies them after
 * the base so derived values can clone. Serialize writes them after the base's float Value as a
 * ushort, three ints and a bool, and Deserialize reads the same sequence back.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels
{
    public abstract class RecorderMathValue : DeviceMathValue
    {
        protected RecorderMathValue()
        {
        }

        /// <summary>
        /// All copied fields are value types, so the clone shares no state with the original.
        /// </summary>
        protected RecorderMathValue(RecorderMathValue orig) : base(orig)
        {
            State = orig.State;
            GroupId = orig.GroupId;
            Limit = orig.Limit;
            MemoryMode = orig.MemoryMode;
            Status = orig.Status;
        }

        #region "Properties"
        public ushort GroupId
        {
            get;
            internal set;
        }

        public RecorderDataBlockBase.ValueStateKeys State
        {
            get;
            internal set;
        }

        public RecorderDataBlockBase.ValueLimitKeys Limit
        {
            get;
            internal set;
        }

        /// <summary>
        /// Same key type as the analog value's Mode, under a different property name.
        /// </summary>
        public RecorderDataBlockBase.ValueMemoryModeKeys MemoryMode
        {
            get;
            internal set;
        }

        public bool Status
        {
            get;
            internal set;
        }
        #endregion
        #region Operations
        /// <summary>
        /// Prefixes the base text, e.g. "Value: 1.5", then appends each field declared here.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                     "{0}, GroupId: {1}, State: {2}, Limit: {3}, MemoryMode: {4}, Status: {5}",
                     base.ToString(), GroupId, State, Limit, MemoryMode, Status);
        }
        #endregion

        #region Block Serialization
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(GroupId);
                // The three keys are stored as ints, so their numeric values define the block.
                sw.Write((int) State);
                sw.Write((int) Limit);
                sw.Write((int) MemoryMode);
                // Status is the last item; any new field must be written after it and read after
                // it.
                sw.Write(Status);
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
                GroupId = sr.ReadUInt16();
                // Casts accept any int; a number with no matching member becomes an undefined key
                // value.
                State = (RecorderDataBlockBase.ValueStateKeys) sr.ReadInt32();
                Limit = (RecorderDataBlockBase.ValueLimitKeys) sr.ReadInt32();
                MemoryMode = (RecorderDataBlockBase.ValueMemoryModeKeys) sr.ReadInt32();
                Status = sr.ReadBoolean();
            }
            catch (SerializationException)
            {
            }
            
        }
        #endregion
    }
}
