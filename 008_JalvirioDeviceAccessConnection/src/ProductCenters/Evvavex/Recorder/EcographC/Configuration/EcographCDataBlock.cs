/*
 * Data block of an EcographC recorder that extends the shared recorder data block with a length
 * byte and a time difference. The nested key enum lists byte values that tell kinds of data apart.
 * Number, cloning and serialization follow the same pattern as the other EcographC configuration
 * types.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration
{
    public sealed class EcographCDataBlock : RecorderDataBlockBase
    {
        #region Nested Types

        /// <summary>
        /// Members share bits: 0x60 contains 0x40, and 0x38 contains both 0x30 and 0x08. A HasFlag
        /// test therefore also matches larger keys, while comparing with == selects exactly one
        /// key.
        /// </summary>
        [Flags]
        internal enum EcographCDataKeys : byte
        {
            Digital        = 0x40,
            DigitalHighSpeed = 0x60,
            ReportValues   = 0x08,
            StatisticReport= 0x28,
            MinMaxReport   = 0x30,
            SingleReport   = 0x38,
            SysMessage     = 0x18,
            TextMessage    = 0x12,
        }
        #endregion Nested Types

        #region Instance Constructor/s

        public EcographCDataBlock()
        {
        }

        /// <summary>
        /// Sets only the inherited Number; the two fields declared here keep their defaults.
        /// </summary>
        public EcographCDataBlock(UInt16 blockNr)
        {
            Number = blockNr;
        }

        /// <summary>
        /// The base copy constructor copies the inherited state; this adds the two fields declared
        /// here, both value types.
        /// </summary>
        private EcographCDataBlock(EcographCDataBlock orig)
            : base(orig)
        {
            LengthDsl = orig.LengthDsl;
            DiffTime = orig.DiffTime;
        }

        #endregion Instance Constructor/s

        public byte LengthDsl { get; internal set; }
        public TimeSpan DiffTime { get; internal set; }

        #region Implementation of ICloneable

        public override object Clone()
        {
            return new EcographCDataBlock(this);
        }
        #endregion Implementation of ICloneable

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
} // DataBlock
