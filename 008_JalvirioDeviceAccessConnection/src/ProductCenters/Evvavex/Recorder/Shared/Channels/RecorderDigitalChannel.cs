/*
 * Shared digital channel model for the recorder family, built on DeviceDigitalChannelBase. It
 * holds the input mode, on and off texts, CommaDigits and a Dummy field, with a copy constructor
 * for Clone. Serialization appends these five fields to the base record, and any
 * SerializationException in either direction is caught and dropped.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels
{
    public abstract class RecorderDigitalChannel : DeviceDigitalChannelBase
    {
        #region "Enumeration"
        /// <summary>
        /// Numbered from Off = 0 up to TotalValue = 15, with no negative member. Serialize stores
        /// the number as an int.
        /// </summary>
        public enum DigitalInputTypes
        {
            Off = 0,
            ControlInput,
            OnOffEvent,
            PulseCounter,
            OperationalTime,
            EventAndOperationTime,
            QuantityFromTime,
            ProfibusDB,
            ActualValue,
            MaxOffValue,
            MinOnValue,
            NoValue,
            OnOffValue,
            TotalOffValue,
            TotalOnValue,
            TotalValue
        }
        #endregion

        protected RecorderDigitalChannel()
        {
            
        }

        protected RecorderDigitalChannel(RecorderDigitalChannel orig) : base(orig)
        {
            Mode = orig.Mode;
            Dummy = orig.Dummy;
            OffText = orig.OffText;
            OnText = orig.OnText;
            CommaDigits = orig.CommaDigits;
        }

        #region "Properties"
        public DigitalInputTypes Mode
        {
            get;
            internal set;
        }

        public string OffText
        {
            get;
            internal set;
        }

        public string OnText
        {
            get;
            internal set;
        }

        public ushort Dummy
        {
            get;
            internal set;
        }

        public ushort CommaDigits
        {
            get;
            internal set;
        }

        #endregion

        #region "Operations"
        /// <summary>
        /// Does not call base.ToString(), so the text starts with Mode and covers only the four
        /// properties named in the format.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Mode: {0}, OffText: {1}, OnText: {2}, Dummy: {3}",
                                 Mode, OffText, OnText, Dummy);
        }
        #endregion

        #region Block Serialization
        /// <summary>
        /// Layout after the base record is Dummy (UInt16), Mode (int), OffText, OnText, then
        /// CommaDigits (UInt16). Deserialize must keep this exact order.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Dummy);
                sw.Write((int)Mode);
                sw.Write(OffText);
                sw.Write(OnText);
                sw.Write(CommaDigits);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// Mirrors Serialize's order. An exception partway leaves the earlier properties updated
        /// and the later ones unchanged. The Mode cast accepts any int, so 16 yields an unnamed
        /// value.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                Dummy = sr.ReadUInt16();
                Mode = (DigitalInputTypes) sr.ReadInt32();
                OffText = sr.ReadString();
                OnText = sr.ReadString();
                CommaDigits = sr.ReadUInt16();
            }
            catch (SerializationException)
            {
            }

        }
        #endregion
    }
}
