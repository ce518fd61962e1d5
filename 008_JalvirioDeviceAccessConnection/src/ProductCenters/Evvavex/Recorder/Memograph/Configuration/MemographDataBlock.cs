using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
{
    /// <summary>
    /// Memograph DataBlock.
    /// </summary>
    public sealed class MemographDataBlock : RecorderDataBlockBase
    {
        #region DataKeys

        /// <summary>Typen der dsl.</summary>
        [Flags]
        internal enum MemographDataKeys : byte
        {
            Analog = 0x40,
            AnalogHighSpeed = 0x60,
            AnalogSingle = 0x80,
            AnalogSingleHihgSpeed = 0xC0,
            ReportValues = 0x08,
            TextMessage = 0x10,
            SysMessage = 0x18,
            Digital = 0x20,
            ReportTimeRange2 = 0x38
        }

        #endregion DataKeys
        #region Construction / Destruction

        /// <summary>Initializes a new instance of the <see cref="MemographDataBlock"/> class.</summary>
        public MemographDataBlock()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographDataBlock"/> class.</summary>	
        /// <param name="blockNr">The block nr.</param>
        public MemographDataBlock(ushort blockNr)
        {
            Number = blockNr;
        }

        /// <summary>Initializes a new instance of the <see cref="MemographDataBlock"/> class.</summary>	
        /// <param name="orig">The orig.</param>
        private MemographDataBlock(MemographDataBlock orig)
            : base(orig)
        {
            LengthDsl = orig.LengthDsl;
            DiffTime = orig.DiffTime;
        }
        #endregion Construction / Destruction
        #region Public Interface

        /// <summary>Gets or sets the length dsl.</summary>
        public byte LengthDsl { get; internal set; }

        /// <summary>Gets or sets the diff time.</summary>
        public TimeSpan DiffTime { get; internal set; }

        #endregion // Public interface

        #region Interface member functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographDataBlock(this);
        }
        #endregion
        #region Overrides
        /// <summary>Serializes the specified SerializationWriter.</summary>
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

        /// <summary>Deserializes the specified SerializationReader.</summary>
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

        #endregion
    } // of class MemographDataBlock
 } // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
