/*
 * Shared analog channel model for the recorder family, built on DeviceAnalogChannelBase. It holds
 * the zoom range, integration settings, input type and channel mode, all settable only inside the
 * assembly, and defines the enums that describe them. The copy constructor serves the
 * device-specific Clone methods. Serialize and Deserialize extend the base record with seven
 * fields in a fixed order, and each swallows a SerializationException.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels
{
    public abstract class RecorderAnalogChannel : DeviceAnalogChannelBase
    {
        /// <summary>
        /// Values follow declaration order from Off = 0, so Current is 12. Serialize writes this
        /// number as an int.
        /// </summary>
        public enum AnalogInputType
        {
            Off = 0,
            Power,
            Voltage,
            Resistor,
            Thermocouple,
            Math,
            Pulse,
            Frequency,
            ProfibusDP,
            ModbusSlave,
            ModbusMaster,
            Hart,
            Current
        }
        public enum AnalogMwTyp
        {
            None = -1,
            IV = 0,
            Counter
        }
        /// <summary>
        /// Average is 0 and each later member is one higher, so TotalPositiveMinusNegative is 10.
        /// None is -1 and is written as that negative int.
        /// </summary>
        public enum AnalogChannelMode
        {
            None = -1,
            Average = 0,
            Current,
            Min,
            Max,
            EnvelopeCurve,
            Counter,
            InstantAndCounter,
            CalculatedByInputValues,
            TotalPositive,
            TotalPositiveDivide1000,
            TotalPositiveMinusNegative
        }

        protected RecorderAnalogChannel()
        {
            
        }

        /// <summary>
        /// Passes orig to the base constructor, then copies the seven recorder properties.
        /// IntegrationDimension shares the same string reference.
        /// </summary>
        protected RecorderAnalogChannel(RecorderAnalogChannel orig) : base(orig)
        {
            Dummy = orig.Dummy;
            IsIntegration = orig.IsIntegration;
            LowerZoom = orig.LowerZoom;
            UpperZoom = orig.UpperZoom;
            InputType = orig.InputType;
            ChannelMode = orig.ChannelMode;
            IntegrationDimension = orig.IntegrationDimension;
        }

        public ushort Dummy
        {
            get;
            internal set;
        }

        public string IntegrationDimension
        {
            get;
            internal set;
        }

        public bool IsIntegration
        {
            get;
            internal set;
        }

        public float LowerZoom
        {
            get;
            internal set;
        }

        public float UpperZoom
        {
            get;
            internal set;
        }

        public AnalogInputType InputType
        {
            get;
            internal set;
        }

        public AnalogChannelMode ChannelMode
        {
            get;
            internal set;
        }

        #region Operations

        /// <summary>
        /// Appends the recorder properties to the base text, with the enums printed by name.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}, Dummy: {1}, IntegrationDimension: {2}, IsIntegration: {3}, LowerZoom: {4}, UpperZoom: {5}, InputType: {6}, ChannelMode: {7}",
                base.ToString(), Dummy, IntegrationDimension, IsIntegration, LowerZoom, UpperZoom, InputType, ChannelMode);
        }

        #endregion

        #region Block Serialization
        /// <summary>
        /// Layout after the base record is UInt16, bool, two floats, two ints for the enums, then
        /// the string. Deserialize must read in exactly this order, so a field added here needs a
        /// matching read at the same position.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Dummy);
                sw.Write(IsIntegration);
                sw.Write(LowerZoom);
                sw.Write(UpperZoom);
                sw.Write((int) InputType);
                sw.Write((int) ChannelMode);
                sw.Write(IntegrationDimension);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// Reads back in Serialize's order. If a SerializationException occurs midway, the
        /// properties read so far keep their new values, the rest keep their old ones, and the
        /// caller is not told.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                Dummy = sr.ReadUInt16();
                IsIntegration = sr.ReadBoolean();
                LowerZoom = sr.ReadSingle();
                UpperZoom = sr.ReadSingle();
                // The cast does not validate, so a stored int outside the enum, such as 20,
                // becomes an unnamed AnalogInputType value instead of an error.
                InputType = (AnalogInputType) sr.ReadInt32();
                ChannelMode = (AnalogChannelMode) sr.ReadInt32();
                IntegrationDimension = sr.ReadString();
            }
            catch (SerializationException)
            {
            }
            
        }
        #endregion
    }
}
