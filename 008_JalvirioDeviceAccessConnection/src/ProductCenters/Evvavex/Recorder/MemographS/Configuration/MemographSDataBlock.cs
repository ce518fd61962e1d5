/*
 * Describes one recorder data block, identified by a block number, with a length value and a time
 * difference added to the base block data. Clone goes through a private copy constructor that
 * copies both extra properties after the base copy. Serialize and Deserialize only call the base
 * class and drop any SerializationException, so the extra properties are not part of the stream.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration
{
    public sealed class MemographSDataBlock : RecorderDataBlockBase
    {
        #region MemographSDataKeys enum

        /// <summary>
        /// Because of the Flags attribute, overlapping bit patterns matter: AnalogHighSpeed 0x60
        /// contains Analog 0x40 and Digital 0x20, and SysMessage 0x18 equals ReportValues 0x08
        /// combined with TextMessage 0x10, so a HasFlag(Analog) test on 0x60 is true.
        /// </summary>
        [Flags]
        internal enum MemographSDataKeys : byte
        {
            Analog = 0x40,
            AnalogHighSpeed = 0x60,
            AnalogSingle = 0x80,
            AnalogSingleHihgSpeed = 0xC0,
            ReportValues = 0x08,
            TextMessage = 0x10,
            SysMessage = 0x18,
            Digital = 0x20,
        }

        #endregion

        #region constructors
        public MemographSDataBlock()
        {
        }

        public MemographSDataBlock(ushort blockNr)
        {
            // Number comes from the base class; the parameterless constructor leaves it at its
            // base default.
            Number = blockNr;
        }

        private MemographSDataBlock(MemographSDataBlock orig)
            : base(orig)
        {
            // The base constructor copies only base state, so the two properties added here are
            // copied by hand.
            LengthDsl = orig.LengthDsl;
            DiffTime = orig.DiffTime;
        }

        #endregion

        #region override methods
        public byte LengthDsl { get; internal set; }
        public TimeSpan DiffTime { get; internal set; }

        public override object Clone()
        {
            return new MemographSDataBlock(this);
        }
        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException is swallowed, so the caller gets no error and the writer
            // keeps whatever the base wrote before the failure.
            try
            {
                base.Serialize(sw);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // On failure the block keeps whatever fields the base had read before the
                // exception.
                base.Deserialize(sr);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }
}
