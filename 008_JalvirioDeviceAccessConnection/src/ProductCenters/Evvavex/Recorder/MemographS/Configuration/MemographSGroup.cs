/*
 * Describes one recorder group: its type, envelope curve setting, analog channel numbers and ids,
 * digital channel numbers with an optional original list, and a raw byte block. Clone builds a
 * copy through the private constructor so that every list and the byte array belong to the copy
 * alone. Serialization passes straight to the group base while absorbing serialization errors.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration
{
    public sealed class MemographSGroup :  RecorderGroupBase
    {
        #region constructors

        /// <summary>
        /// The three channel lists start empty, while D_OriginalChannel_Nrs and DummyS stay null
        /// until they are set.
        /// </summary>
        public MemographSGroup()
        {
            A_Channel_Nrs = new List<ushort>();
            A_Channel_Ids = new List<ushort>();
            D_Channel_Nrs = new List<ushort>();
        }

        private MemographSGroup(MemographSGroup orig)
            : base(orig)
        {
            // Each channel list is rebuilt, so edits to the copy's lists leave the original's
            // alone; a null source gives an empty list.
            A_Channel_Ids = new List<ushort>();
            if (orig.A_Channel_Ids != null)
                A_Channel_Ids.AddRange(orig.A_Channel_Ids);

            A_Channel_Nrs = new List<ushort>();
            if (orig.A_Channel_Nrs!=null)
                A_Channel_Nrs.AddRange(orig.A_Channel_Nrs);

            D_Channel_Nrs = new List<ushort>();
            if (orig.D_Channel_Nrs!=null)
                D_Channel_Nrs.AddRange(orig.D_Channel_Nrs);
            // Unlike the other lists, a null D_OriginalChannel_Nrs stays null in the copy rather
            // than becoming empty, so readers must still check it for null.
            if (orig.D_OriginalChannel_Nrs != null)
                D_OriginalChannel_Nrs = new List<ushort>(orig.D_OriginalChannel_Nrs);
            Typ = orig.Typ;
            EnvelopeCurve = orig.EnvelopeCurve;

            // A null or empty DummyS becomes a zero-length array; otherwise the bytes are copied
            // into a new array of the same length.
            if ((orig.DummyS != null) && (orig.DummyS.Length > 0))
            {
                DummyS = new byte[orig.DummyS.Length];
                System.Array.Copy(orig.DummyS, DummyS, orig.DummyS.Length);
            }
            else
                DummyS = new byte[0];
        }

        #endregion

        #region internal methods
        public ushort Typ { get; internal set; }

        public List<ushort> A_Channel_Nrs { get; internal set; }
        public List<ushort> A_Channel_Ids { get; internal set; }

        public List<ushort> D_Channel_Nrs { get; internal set; }
        public List<ushort> D_OriginalChannel_Nrs { get; internal set; }
        public ushort EnvelopeCurve { get; internal set; }

        public byte[] DummyS { get; internal set; }

        #endregion

        #region override methods

        public override object Clone()
        {
            return new MemographSGroup(this);
        }
        /// <summary>
        /// Only base state is written, and any SerializationException is discarded without telling
        /// the caller.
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
        /// A failed base read is swallowed, so the group keeps whatever was read before the
        /// exception.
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
