/*
 * Holds a device's application settings: a feature bitmask, a self-calibration flag and a reserved
 * byte block, with cloning and stream serialization. The public constructor sizes the reserved
 * block to UnusedByteCount bytes. Deserialize replaces that block with whatever array the stream
 * holds. Serialize and Deserialize share one field order.
 */
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45ApplicationSettings : ICloneable, IFastSerializer
    {
        #region Fields

        /// <summary>
        /// Size of the reserved block that a newly built instance starts with.
        /// </summary>
        public const int UnusedByteCount = 15;

        #endregion // Fields





        #region Constructor

        public MemographM_RSG45ApplicationSettings()
        {
            Unused = new byte[UnusedByteCount];
        }

        private MemographM_RSG45ApplicationSettings(MemographM_RSG45ApplicationSettings orig)
        {
            Mask = orig.Mask;
            IsSelfCalibration = orig.IsSelfCalibration;
        }

        #endregion  // Constructor





        /// <summary>
        /// Bitmask whether a function (like the LEDs) is available.
        /// </summary>
        public ushort Mask
        {
            get;
            internal set;
        }

        /// <summary>
        /// Flag whether self calibration has been performed or not.
        /// </summary>
        public bool IsSelfCalibration
        {
            get;
            internal set;
        }

        /// <summary>
        /// Unused block of 15 bytes.
        /// </summary>
        public byte[] Unused
        {
            get;
            internal set;
        }



        #region Conversion

        public object Clone()
        {
            return new MemographM_RSG45ApplicationSettings(this);
        }

        public override string ToString()
        {
            // The reserved bytes are left out of the text.
            return String.Format("Mask: {0}, IsSelfCalibration: {1}",
                Mask, IsSelfCalibration);
        }

        public void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(Mask);
                sw.Write(IsSelfCalibration);
                // Writes the array as it is stored. After Deserialize that is the stream's own
                // array, and its length is not checked against UnusedByteCount.
                sw.Write(Unused);
            }
            catch (SerializationException) { }
        }

        public void Deserialize(SerializationReader sr)
        {
            try
            {
                // Read order mirrors Serialize: the 16-bit mask, then the flag, then the byte
                // array.
                Mask = sr.ReadUInt16();
                IsSelfCalibration = sr.ReadBoolean();
                Unused = sr.ReadByteArray();
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
