/*
 * Defines the recorder math channel: its operating mode, the input kinds used by derived channels,
 * zoom limits, integration settings, on and off texts and a comma-digit count. The protected copy
 * constructor copies all of these after the base fields so derived channels can clone. Serialize
 * writes them after the base fields in a fixed order that differs from the property declaration
 * order, and Deserialize must read them in exactly that order with the same types.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels
{
    public abstract class RecorderMathChannel : DeviceMathChannelBase
    {
        #region "Enumeration"
        /// <summary>
        /// Values are numbered from Off = 0 upward without gaps, so Average is 1 and TimeDelay is
        /// 15; the number is what gets serialized, so inserting a member shifts the meaning of
        /// stored data.
        /// </summary>
        public enum MathChannelMode
        {
            Off = 0,
            Average,
            Current,
            Min,
            Max,
            Envelope,
            DigitalState,
            DigitalCounter,
            DigitalOperationTime,
            Add,
            And,
            Difference,
            Multiply,
            Or,
            Substract,
            TimeDelay
        };

        /// <summary>
        /// None sits below Off at -1; the remaining members count up from 0, so Formula is 1 and
        /// Enthalpy is 5.
        /// </summary>
        public enum MathChannelInput
        {
            None = -1,
            Off = 0,
            Formula,
            Energy,
            Mass,
            Density,
            Enthalpy
        }
        #endregion

        protected RecorderMathChannel()
        {
            
        }

        /// <summary>
        /// Strings are immutable, so copying the OnText, OffText and IntegrationDimension
        /// references is enough for an independent clone.
        /// </summary>
        protected RecorderMathChannel(RecorderMathChannel orig) : base(orig)
        {
            Mode = orig.Mode;
            LowerZoom = orig.LowerZoom;
            UpperZoom = orig.UpperZoom;
            IsIntegration = orig.IsIntegration;
            Dummy = orig.Dummy;
            IntegrationDimension = orig.IntegrationDimension;
            OnText = orig.OnText;
            OffText = orig.OffText;
            CommaDigits = orig.CommaDigits;

        }

        #region "Properties"
        public MathChannelMode Mode
        {
            get;
            internal set;
        }

        public string OnText
        {
            get;
            internal set;
        }

        public string OffText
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

        public bool IsIntegration
        {
            get;
            internal set;
        }

        public string IntegrationDimension
        {
            get;
            internal set;
        }

        public ushort Dummy
        {
            get;
            internal set;
        }
        /// <summary>
        /// Written and read as the last item of this class's block.
        /// </summary>
        public ushort CommaDigits { get; internal set; }

        #endregion

        #region Operations

        /// <summary>
        /// Lists only the fields declared here, without the base text or CommaDigits.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Mode: {0}, OnText: {1}, OffText: {2}, LowerZoom: {3}, UpperZoom: {4}, IsIntegration: {5}, IntegrationDimension: {6}, Dummy: {7}",
                Mode, OnText, OffText, LowerZoom, UpperZoom, IsIntegration, IntegrationDimension, Dummy);
        }

        #endregion

        #region Block Serialization
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Write order: Mode as int, two floats, bool, Dummy, three strings, then
                // CommaDigits; Deserialize must follow it exactly.
                sw.Write((int)Mode);
                sw.Write(LowerZoom);
                sw.Write(UpperZoom);
                sw.Write(IsIntegration);
                sw.Write(Dummy);
                sw.Write(IntegrationDimension);
                sw.Write(OnText);
                sw.Write(OffText);
                sw.Write(CommaDigits);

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
                // Each read below matches the type and position of the corresponding write in
                // Serialize; the enum cast accepts any int.
                Mode = (MathChannelMode) sr.ReadInt32();
                LowerZoom = sr.ReadSingle();
                UpperZoom = sr.ReadSingle();
                IsIntegration = sr.ReadBoolean();
                Dummy = sr.ReadUInt16();
                IntegrationDimension = sr.ReadString();
                OnText = sr.ReadString();
                OffText = sr.ReadString();
                // A SerializationException at any read is caught below; fields not yet read keep
                // their previous values.
                CommaDigits = sr.ReadUInt16();
            }
            catch (SerializationException)
            {
            }
            
        }
        #endregion

    }
}
