/*
 * Extends the shared recorder group with a list of batch numbers, an internal list of channel
 * numbers and a batch key. The default constructor creates both lists empty. The copy constructor
 * always creates fresh lists, even when the source's lists are null, after the base has copied the
 * shared fields. Serialization appends the three own fields after the base fields, and Deserialize
 * reads them back in the same order.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45Group : RecorderGroupBase
    {
        /// <summary>
        /// base() leaves the inherited ChannelNumbers null; only this class's own two lists start
        /// empty.
        /// </summary>
        public MemographM_RSG45Group() : base()
        {
            Batches = new List<ushort>();
            InternChannelNumbers = new List<System.Int16>();
        }

        private MemographM_RSG45Group(MemographM_RSG45Group orig)
            : base(orig)
        {
            Batches = new List<ushort>();
            if (orig.Batches != null)
            {
                Batches.AddRange(orig.Batches);
            }
            InternChannelNumbers = new List<System.Int16>();
            if (orig.InternChannelNumbers != null)
            {
                InternChannelNumbers.AddRange(orig.InternChannelNumbers);
            }
            BatchKey = orig.BatchKey;
        }

        #region Properties
        public List<ushort> Batches { get; internal set; }

        #region Internal properties
        internal List<System.Int16> InternChannelNumbers { get; set; }
        internal ushort BatchKey { get; set; }
        #endregion
        #endregion

        #region Methods ToString, Serialize, Deserialize, Clone
        public override Object Clone()
        {
            return new MemographM_RSG45Group(this);
        }

        public override void Serialize( SerializationWriter sw )
        {
            try
            {
                base.Serialize( sw );
                sw.Write( Batches );
                sw.Write( InternChannelNumbers );
                sw.Write( BatchKey );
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
                // As in the base, the as cast turns a non-List result into null, so Batches or
                // InternChannelNumbers can be null after Deserialize even though neither
                // constructor leaves them null.
                Batches = sr.ReadList<ushort>() as List<ushort>;
                InternChannelNumbers = sr.ReadList<System.Int16>() as List<System.Int16>;
                BatchKey = sr.ReadUInt16();
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
        #endregion
    }
}
