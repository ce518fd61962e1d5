/*
 * Holds EcographC-specific recorder configuration on top of the shared basic recorder
 * configuration: message counts, text field lengths, memory and high speed settings, a statistics
 * object and lists of groups, relays and messages. Setters are internal, so outside this assembly
 * the values are read-only, although the lists can still be changed through their own methods.
 * Clone builds a new object through a private copy constructor. Serialize and Deserialize hand
 * only the base class part to the fast serializer.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration
{
    public sealed class EcographCConfiguration : RecorderBasicConfiguration
    {
        #region Instance Constructor/s

        /// <summary>
        /// Only the three lists are created here; Statistics and Dummy stay null until something
        /// sets them, while a clone always has both non-null.
        /// </summary>
        public EcographCConfiguration()
        {
            Groups = new List<EcographCGroup>();
            Messages = new List<EcographCMessage>();
            Relays = new List<EcographRelay>();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EcographCConfiguration"/> class.
        /// </summary>
        /// <param name="orig">The original.</param>
        private EcographCConfiguration(EcographCConfiguration orig)
            : base(orig)
        {
            MaxLimitCount = orig.MaxLimitCount;
            SystemMessageCount = orig.SystemMessageCount;
            LimitMessageCount = orig.LimitMessageCount;
            StateMessageCount = orig.StateMessageCount;

            // A null Statistics in the source becomes a fresh default instance; otherwise it is
            // cloned, so the copy has its own statistics object.
            Statistics = orig.Statistics != null ? (EcographCStatistics)orig.Statistics.Clone() : new EcographCStatistics();
            // The list is new, but AddRange puts the same group, relay and message objects into
            // it. Changing an element through one configuration shows through the other; only
            // adding or removing elements stays separate.
            Groups = new List<EcographCGroup>();
            if (orig.Groups != null)
            {
                Groups.AddRange(orig.Groups);
            }
            Relays = new List<EcographRelay>();
            if (orig.Relays != null)
            {
                Relays.AddRange(orig.Relays);
            }
            Messages = new List<EcographCMessage>();
            if (orig.Messages != null)
            {
                Messages.AddRange(orig.Messages);
            }

            MemoryMode = orig.MemoryMode;
            MessageLength = orig.MessageLength;
            MessageOffset = orig.MessageOffset;
            LenChannelDesc = orig.LenChannelDesc;
            LenKKSDesc = orig.LenKKSDesc;
            LenChannelDim = orig.LenChannelDim;
            LenDigitalStateTxt = orig.LenDigitalStateTxt;
            LenRelayStateTxt = orig.LenRelayStateTxt;
            LenMessage = orig.LenMessage;
            LenGroupDesc = orig.LenGroupDesc;
            HighSpeedSampleRate = orig.HighSpeedSampleRate;
            HighSpeedTime = orig.HighSpeedTime;
            // A null or empty source array becomes a new zero-length array, so Dummy on a clone is
            // never null; otherwise the bytes are copied into a separate array of the same length.
            if (orig.Dummy != null && orig.Dummy.Length > 0)
            {
                Dummy = new byte[orig.Dummy.Length];
                Array.Copy(orig.Dummy, Dummy, orig.Dummy.Length);
            }
            else
            {
                Dummy = new byte[0];
            }
        }

        #endregion Instance Constructor/s

        #region Properties

        /// <summary>
        /// Getter and setter are both internal, so unlike the other properties this count is not
        /// visible outside the assembly at all.
        /// </summary>
        internal UInt16 MaxLimitCount { get; set; }
        public EcographCStatistics Statistics { get; internal set; }
        public List<EcographRelay> Relays { get; internal set; }
        public List<EcographCGroup> Groups { get; internal set; }
        public List<EcographCMessage> Messages { get; internal set; }
        public UInt16 SystemMessageCount { get; internal set; }
        public UInt16 LimitMessageCount { get; internal set; }
        public UInt16 StateMessageCount { get; internal set; }
        public UInt16 MemoryMode { get; internal set; }
        public UInt16 MessageLength { get; internal set; }
        public UInt16 MessageOffset { get; internal set; }
        public UInt16 LenChannelDesc { get; internal set; }
        public UInt16 LenKKSDesc { get; internal set; }
        public UInt16 LenChannelDim { get; internal set; }
        public UInt16 LenDigitalStateTxt { get; internal set; }
        public UInt16 LenRelayStateTxt { get; internal set; }
        public UInt16 LenMessage { get; internal set; }
        public UInt16 LenGroupDesc { get; internal set; }
        public UInt16 HighSpeedSampleRate { get; internal set; }
        public TimeSpan HighSpeedTime { get; internal set; }
        public Byte[] Dummy { get; internal set; }

        #endregion Properties

        #region Implementation of ICloneable

        public override object Clone()
        {
            return new EcographCConfiguration(this);
        }

        #endregion Implementation of ICloneable

        /// <summary>
        /// Only the base class part is written; a SerializationException from it is caught and not
        /// passed on, so the call returns normally.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// Same pattern on reading: only base fields are read, and a SerializationException ends
        /// the call without reaching the caller.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
            }
        }
    }
}
