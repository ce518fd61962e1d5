/*
 * Represents one recorder data block, located by a file number and a position in that file, on top
 * of the shared recorder block fields. The cloning constructor copies the two position fields
 * after the base copy. Serialize and Deserialize hand the whole stream to the base, so the stream
 * holds only base fields. A round trip therefore leaves FileNr, FilePos and ControlChar at zero.
 */
using System;

using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45DataBlock : RecorderDataBlockBase
    {
        public MemographM_RSG45DataBlock() : base()
        {
        }

        public MemographM_RSG45DataBlock(UInt32 fileNr, UInt32 filePos)
            : base()
        {
            FilePos = filePos;
            // The chained assignment sets the inherited block Number to the same value as FileNr
            // from the one argument.
            Number = FileNr = fileNr;
        }

        /// <summary>
        /// ControlChar is not copied here, so a clone has it at zero.
        /// </summary>
        MemographM_RSG45DataBlock(MemographM_RSG45DataBlock orig)
            : base(orig)
        {
            FileNr = orig.FileNr;
            FilePos = orig.FilePos;
        }

        #region Properties
        public UInt32 FileNr { get; internal set; }
        public UInt32 FilePos { get; internal set; }

        #region Internal properties
        internal byte ControlChar { get; set; }
        #endregion
        #endregion

        #region Methods ToString, Serialize, Deserialize, Clone
        public override object Clone()
        {
            return new MemographM_RSG45DataBlock(this);
        }

        public override void Serialize( SerializationWriter sw )
        {
            try
            {
                base.Serialize( sw );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }

        public override void Deserialize( SerializationReader sr )
        {
            try
            {
                base.Deserialize( sr );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
        #endregion
    }
}
