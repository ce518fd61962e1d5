/*
 * Holds one recorder setup on top of the shared basic configuration: a batch, lists of groups and
 * messages, message counts, range limits and ids, encryption flags and a raw byte block. Clone
 * goes through a private copy constructor, which gives the copy its own lists, batch and byte
 * array. Serialization passes straight to the base and absorbs serialization errors.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration
{
    public sealed class MemographSConfiguration : RecorderBasicConfiguration
    {
        #region constructors
        /// <summary>
        /// The public constructor starts with empty lists and a fresh batch but leaves Dummy null;
        /// only the copy constructor guarantees a non-null Dummy.
        /// </summary>
        public MemographSConfiguration()
        {
            Groups = new List<MemographSGroup>();
            Messages = new List<MemographSMessage>();
            Batch = new MemographSBatch();
        }

        private MemographSConfiguration(MemographSConfiguration orig)
            : base(orig)
        {
            // A null Batch in the original stays null in the copy, because this constructor
            // creates no default batch.
            if (orig.Batch!=null)
                Batch = (MemographSBatch)orig.Batch.Clone();

            MaxLimitCount = orig.MaxLimitCount;
            SystemMessageCount = orig.SystemMessageCount;
            LimitMessageCount = orig.LimitMessageCount;
            StateMessageCount = orig.StateMessageCount;

            // New lists mean that adding or removing items on the copy leaves the original
            // untouched. The items themselves are added as they are, not cloned, and a null source
            // list becomes an empty one.
            Groups = new List<MemographSGroup>();
            if (orig.Groups != null)
                Groups.AddRange(orig.Groups);
            Messages = new List<MemographSMessage>();
            if (orig.Messages != null)
                Messages.AddRange(orig.Messages);

            MemoryMode = orig.MemoryMode;
            MessageLength = orig.MessageLength;
            MessageOffset = orig.MessageOffset;
            BeginRangeNorm = orig.BeginRangeNorm;
            EndRangeNorm = orig.EndRangeNorm;
            UnderRangeLimit = orig.UnderRangeLimit;
            OverRangeLimit = orig.OverRangeLimit;
            UnderRangeId = orig.UnderRangeId;
            OverRangeId = orig.OverRangeId;
            UnderInvalidId = orig.UnderInvalidId;
            OverInvalidId = orig.OverInvalidId;
            IsValueEncryptionActiv = orig.IsValueEncryptionActiv;
            IsConfigEncryptionActiv = orig.IsConfigEncryptionActiv;

            // Null and empty byte blocks both end as a zero-length array, so a clone never has a
            // null Dummy.
            if ((orig.Dummy != null) && (orig.Dummy.Length > 0))
            {
                Dummy = new byte[orig.Dummy.Length];
                Array.Copy(orig.Dummy, Dummy, orig.Dummy.Length);
            }
            else
                Dummy = new byte[0];
        }
        #endregion

        #region override methods

        internal ushort MaxLimitCount { get; set; }
        public MemographSBatch Batch { get; internal set; }
        public List<MemographSGroup> Groups { get; internal set; }
        public List<MemographSMessage> Messages { get; internal set; }
        public ushort SystemMessageCount { get; internal set; }

        public ushort LimitMessageCount { get; set; }

        public ushort StateMessageCount { get; set; }

        public ushort MemoryMode { get; set; }

        public ushort MessageLength { get; set; }
        public ushort MessageOffset { get; set; }

        public short BeginRangeNorm { get; set; }
        public short EndRangeNorm { get; set; }

        public short UnderRangeLimit { get; set; }
        public short OverRangeLimit { get; set; }

        public short UnderRangeId { get; set; }
        public ushort OverRangeId { get; set; }
        public short UnderInvalidId { get; set; }
        public short OverInvalidId { get; set; }
        public byte[] Dummy { get; set; }
        public bool IsValueEncryptionActiv { get; set; }
        public bool IsConfigEncryptionActiv { get; set; }

        /// <summary>
        /// Returns a MemographSConfiguration built by the copy constructor, so callers cast the
        /// object result back to this type.
        /// </summary>
        public override object Clone()
        {
            return new MemographSConfiguration(this);
        }

        /// <summary>
        /// Only the base part is written. A SerializationException from it is caught and dropped,
        /// so the caller gets no signal and the writer may hold a partial record.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }
        /// <summary>
        /// Reading works the same way: a failed base read is swallowed, leaving whatever the base
        /// set before the throw.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }
}
