/*
 * Digital channel value type for this recorder that adds nothing to RecorderDigitalValue beyond
 * keeping its concrete type through Clone. Serialize and Deserialize defer to the base and catch
 * SerializationException, so that error never reaches the caller.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Channels
{
    /// <summary>
    /// This class implements a digital channel value of a Recorder E4
    /// </summary>
    public sealed class EcographTDigitalValue : RecorderDigitalValue
    {
        public EcographTDigitalValue()
        { }

        /// <summary>
        /// Copy constructor reached only from Clone; the base constructor copies all state.
        /// </summary>
        private EcographTDigitalValue(RecorderDigitalValue orig)
            : base(orig)
        { }

        /// <summary>
        /// Goes through the private copy constructor so the result is an EcographTDigitalValue, not
        /// a plain RecorderDigitalValue.
        /// </summary>
        public override object Clone()
        {
            return new EcographTDigitalValue(this);
        }
        /// <summary>
        /// Any SerializationException from the base write is swallowed, possibly leaving a partly
        /// written record; other exceptions propagate.
        /// </summary>
        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }
        /// <summary>
        /// Swallows SerializationException, so the object keeps whatever values the base managed to
        /// read before the error.
        /// </summary>
        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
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
}
