/*
 * Adds recorder fields to the device analog value: a group id, the state, limit and memory-mode
 * keys defined in RecorderDataBlockBase, and a minimum and maximum float. Derived values build
 * their clones through the protected copy constructor. Serialize appends these fields after the
 * base fields as a ushort, three ints and two floats, and Deserialize reads the same types in the
 * same order; a change to one side without the other shifts every later read.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels
{
    public abstract class RecorderAnalogValue : DeviceAnalogValue
    {
        protected RecorderAnalogValue()
        {
            
        }

        /// <summary>
        /// Derived copy constructors chain to this one. Every field here is an enum, ushort or
        /// float value type, so the clone shares no mutable state with the original.
        /// </summary>
        protected RecorderAnalogValue(RecorderAnalogValue orig) : base(orig)
        {
            GroupId = orig.GroupId;
            State = orig.State;
            Limit = orig.Limit;
            Mode = orig.Mode;
            MinValue = orig.MinValue;
            MaxValue = orig.MaxValue;
        }

        #region "Properties"
        /// <summary>
        /// Stored on the wire as a two-byte unsigned value, so it ranges from 0 to 65535.
        /// </summary>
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

        public RecorderDataBlockBase.ValueMemoryModeKeys Mode
        {
            get;
            internal set;
        }

        public float MinValue
        {
            get;
            internal set;
        }

        public float MaxValue
        {
            get;
            internal set;
        }
        #endregion

        #region Operations
        /// <summary>
        /// Prefixes the base text, then appends each recorder field; with GroupId 3 and MinValue 0
        /// the result contains "GroupId: 3" and "MinValue: 0".
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                     "{0}, GroupId: {1}, State: {2}, Limit: {3}, Mode: {4}, MinValue: {5}, MaxValue: {6}",
                     base.ToString(), GroupId, State, Limit, Mode, MinValue, MaxValue);
        }
        #endregion

        #region Block Serialization
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(GroupId);
                // The three keys are stored as ints, so their numeric values rather than their
                // names define the stored block.
                sw.Write((int) State);
                sw.Write((int) Limit);
                sw.Write((int) Mode);
                sw.Write(MinValue);
                // MaxValue is the last item written; Deserialize reads it last for the same
                // reason.
                sw.Write(MaxValue);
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
                // The casts accept any int, so a number with no matching key member is kept as an
                // undefined enum value.
                State = (RecorderDataBlockBase.ValueStateKeys) sr.ReadInt32();
                Limit = (RecorderDataBlockBase.ValueLimitKeys) sr.ReadInt32();
                Mode = (RecorderDataBlockBase.ValueMemoryModeKeys) sr.ReadInt32();
                MinValue = sr.ReadSingle();
                MaxValue = sr.ReadSingle();
            }
            catch (SerializationException)
            {
            }
            
        }
        #endregion
    }
}
