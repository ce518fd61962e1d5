/*
 * EcographC group settings layered on the shared recorder group: a type code, two saving cycle
 * values and a DummyS byte array. Clone uses a private copy constructor that copies the array into
 * new storage. Serialization passes through to the base, with SerializationException caught.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration
{
    public sealed class EcographCGroup : RecorderGroupBase
    {
        /// <summary>
        /// Leaves DummyS null; only copies made by Clone are sure to have a non-null array.
        /// </summary>
        public EcographCGroup()
        {
        }

        private EcographCGroup(EcographCGroup orig)
            : base(orig)
        {
            Typ = orig.Typ;
            SavingCycleStd = orig.SavingCycleStd;
            SavingCycleAlarm = orig.SavingCycleAlarm;
            // A null or empty DummyS becomes a new zero-length array; otherwise the bytes go into
            // a fresh array, so a clone neither shares nor lacks this array.
            if (orig.DummyS != null && orig.DummyS.Length > 0)
            {
                DummyS = new byte[orig.DummyS.Length];
                Array.Copy(orig.DummyS, DummyS, orig.DummyS.Length);
            }
            else
            {
                DummyS = new byte[0];
            }
        }

        public UInt16 Typ { get; internal set; }
        public UInt16 SavingCycleStd { get; internal set; }
        public UInt16 SavingCycleAlarm { get; internal set; }
        public byte[] DummyS { get; internal set; }

        #region Implementation of ICloneable

        public override object Clone()
        {
            return new EcographCGroup(this);
        }
        #endregion Implementation of ICloneable

        /// <summary>
        /// Writes only the base class part; a SerializationException is caught here and does not
        /// reach the caller, and Deserialize below does the same.
        /// </summary>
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
}
