/*
 * Describes one limit by number, mode and name, together with a list type that deep-copies its
 * limits. Each limit copies itself through its public copy constructor. It writes Number, Mode and
 * Name to the stream in that order and reads them back the same way. The list's clone builds a new
 * list and adds a clone of each entry in the original order, so the copy shares no limit objects
 * with the source.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45Limit : System.ICloneable, IFastSerializer
    {
        public MemographM_RSG45Limit()
        {
        }

        public MemographM_RSG45Limit(MemographM_RSG45Limit orig)
        {
            Number = orig.Number;
            Mode = orig.Mode;
            // Sharing the Name reference is enough because strings are immutable.
            Name = orig.Name;
        }

        #region Properties
        public ushort Number { get; internal set; }
        public ushort Mode { get; internal set; }
        public string Name { get; internal set; }
        #endregion

        public Object Clone()
        {
            return new MemographM_RSG45Limit(this);
        }

        #region Methods ToString, Serialize, Deserialize
        public override string ToString()
        {
            return String.Format("Number: {0}, Mode: {1}, Name: {2}", Number, Mode, Name);
        }

        public void Serialize( SerializationWriter sw )
        {
            try
            {
                sw.Write( Number );
                sw.Write( Mode );
                sw.Write( Name );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }

        public void Deserialize( SerializationReader sr )
        {
            try
            {
                Number = sr.ReadUInt16();
                Mode = sr.ReadUInt16();
                Name = sr.ReadString();
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
        #endregion
    }

    public sealed class MemographM_RSG45LimitList : List<MemographM_RSG45Limit>, System.ICloneable
    {
        public MemographM_RSG45LimitList() : base()
        {
        }

        private MemographM_RSG45LimitList(MemographM_RSG45LimitList orig) : base()
        {
            // Each element is cloned and cast back; a null entry in the source makes limit.Clone()
            // throw a NullReferenceException.
            orig.ForEach( ( limit ) => base.Add( limit.Clone() as MemographM_RSG45Limit ) ); 
        }

        public Object Clone()
        {
            return new MemographM_RSG45LimitList(this);
        }
    }
}
