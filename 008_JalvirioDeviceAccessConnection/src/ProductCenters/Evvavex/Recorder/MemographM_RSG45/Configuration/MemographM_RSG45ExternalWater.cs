    /*
     * Holds two maximum channel counts and two lists of channel numbers, and lets them be
     * deep-copied and written to or read from the fast serialization stream. Clone goes through
     * the private copy constructor, which gives the copy its own lists. Serialize and Deserialize
     * must keep the same field order: both counts first, then both lists. A SerializationException
     * in either method is swallowed, so fields handled before the failure keep their new values
     * and the rest keep their old ones.
     */
    using System;
    using System.Collections.Generic;

    using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45ExternalWater : System.ICloneable, IFastSerializer
    {
        public MemographM_RSG45ExternalWater()
        {
        }

        private MemographM_RSG45ExternalWater(MemographM_RSG45ExternalWater orig)
        {
            MaxChannelCount = orig.MaxChannelCount;
            // A null list in the source stays null in the copy; otherwise the copy gets a new
            // list, so a later change to one object's list does not show in the other.
            if (orig.ChannelNumbers != null)
            {
                ChannelNumbers = new List<ushort>();
                ChannelNumbers.AddRange(orig.ChannelNumbers);
            }
            if (orig.HighestLowestValueChannelNumbers != null)
            {
                HighestLowestValueChannelNumbers = new List<ushort>();
                HighestLowestValueChannelNumbers.AddRange(orig.HighestLowestValueChannelNumbers);
            }
            MaxHighestLowestValueChannelCount = orig.MaxHighestLowestValueChannelCount;
        }

        public ushort MaxChannelCount { get; internal set; }
        public List<ushort> ChannelNumbers { get; internal set; }
        public ushort MaxHighestLowestValueChannelCount { get; internal set; }
        public List<ushort> HighestLowestValueChannelNumbers { get; internal set; }

        public Object Clone()
        {
            return new MemographM_RSG45ExternalWater(this);
        }

        /// <summary>
        /// This function outputs this object as string.
        /// </summary>
        public override string ToString()
        {
            // List<T> does not override ToString, so the two lists appear as their type name
            // rather than as their elements.
            return String.Format("MaxChannelCount: {0}, ChannelNumbers: {1}, MaxHighestLowestValueChannelCount: {2}, " +
            "HighestLowestValueChannelNumbers: {3}", MaxChannelCount, ChannelNumbers, MaxHighestLowestValueChannelCount,
            HighestLowestValueChannelNumbers);
        }

        public void Serialize( SerializationWriter sw )
        {
            try
            {
                sw.Write( MaxChannelCount );
                sw.Write( MaxHighestLowestValueChannelCount );

                // The lists go after both counts, and Deserialize reads them in that same order,
                // so moving a write means moving the matching read.
                sw.Write( ChannelNumbers );
                sw.Write( HighestLowestValueChannelNumbers );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }

        public void Deserialize( SerializationReader sr )
        {
            try
            {
                MaxChannelCount = sr.ReadUInt16();
                MaxHighestLowestValueChannelCount = sr.ReadUInt16();

                // The as cast yields null, without throwing, if ReadList returns anything other
                // than a List<ushort>.
                ChannelNumbers = sr.ReadList<ushort>() as List<ushort>;
                HighestLowestValueChannelNumbers = sr.ReadList<ushort>() as List<ushort>;
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
    }
}
