/*
 * Relay settings for an EcographC recorder: description texts, a mode, on and off state texts and
 * a raw byte array, with cloning done by a private copy constructor. Like EcographCStatistics it
 * implements ICloneable and IFastSerializer directly, and EcographCConfiguration keeps these
 * objects in its Relays list.
 */
#region Using Directives

using Jalvirio.Shared.Serialization;
using System;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration
{
    public sealed class EcographRelay : ICloneable, IFastSerializer
    {
        public EcographRelay()
        {
        }

        private EcographRelay(EcographRelay orig)
        {
            // Strings are immutable, so sharing the same instances with the original cannot let
            // either object change the other's text.
            Description = orig.Description;
            KKSDescription = orig.KKSDescription;
            Mode = orig.Mode;
            StateTxtOff = orig.StateTxtOff;
            StateTxtOn = orig.StateTxtOn;
            // A null or empty Dummy becomes a new zero-length array; otherwise the bytes are
            // copied, so the clone owns its own array.
            if (orig.Dummy != null && orig.Dummy.Length > 0)
            {
                Dummy = new byte[orig.Dummy.Length];
                Array.Copy(orig.Dummy, Dummy, orig.Dummy.Length);
            }
            else
            {
                Dummy = new byte[0];
            }
        }

        public String Description { get; internal set; }
        public String KKSDescription { get; internal set; }
        public Int16 Mode { get; internal set; }
        public String StateTxtOff { get; internal set; }
        public String StateTxtOn { get; internal set; }
        public Byte[] Dummy { get; internal set; }

        public Object Clone()
        {
            return new EcographRelay(this);
        }

        public void Serialize(SerializationWriter sw)
        {
        }

        public void Deserialize(SerializationReader sr)
        {
        }
    }
}
