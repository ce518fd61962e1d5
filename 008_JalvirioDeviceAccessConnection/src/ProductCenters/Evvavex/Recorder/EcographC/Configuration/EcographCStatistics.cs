/*
 * EcographC statistics settings: an enable flag, data and display mode pairs for interval, day,
 * month, year and DummyDataMode/DummyDispMode, counter and external analysis modes, a start time
 * and a raw byte array. It implements ICloneable and IFastSerializer directly rather than through
 * a recorder base class, so its copy constructor has to copy every field itself.
 * EcographCConfiguration clones this object when it is cloned itself, or creates a default one
 * when it has none.
 */
#region Using Directives

using Jalvirio.Shared.Serialization;
using System;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration
{
    public sealed class EcographCStatistics : ICloneable, IFastSerializer
    {
        /// <summary>
        /// Leaves Dummy null and every other field at its default (false, zero, DateTime.MinValue).
        /// </summary>
        public EcographCStatistics()
        {
        }

        /// <summary>
        /// There is no base class to delegate to, so each property is assigned here; a property
        /// added later has to be added here too, or clones will not carry it.
        /// </summary>
        private EcographCStatistics(EcographCStatistics orig)
        {
            Enabled = orig.Enabled;
            InterDataMode = orig.InterDataMode;
            InterDispMode = orig.InterDispMode;
            DayDataMode = orig.DayDataMode;
            DayDispMode = orig.DayDispMode;
            MonthDataMode = orig.MonthDataMode;
            MonthDispMode = orig.MonthDispMode;
            YearDataMode = orig.YearDataMode;
            YearDispMode = orig.YearDispMode;
            YearCounterMode = orig.YearCounterMode;
            DummyDataMode = orig.DummyDataMode;
            DummyDispMode = orig.DummyDispMode;
            ExternalAnalysis = orig.ExternalAnalysis;
            DayStarTime = orig.DayStarTime;
            // A null or empty Dummy becomes a new zero-length array; otherwise the bytes are
            // copied into new storage, so the clone never shares the array.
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

        public DateTime DayStarTime { get; internal set; }
        public Boolean Enabled { get; internal set; }
        public UInt16 InterDataMode { get; internal set; }
        public UInt16 InterDispMode { get; internal set; }
        public UInt16 DayDataMode { get; internal set; }
        public UInt16 DayDispMode { get; internal set; }
        public UInt16 MonthDataMode { get; internal set; }
        public UInt16 MonthDispMode { get; internal set; }
        public UInt16 YearDataMode { get; internal set; }
        public UInt16 YearDispMode { get; internal set; }
        public UInt16 DummyDataMode { get; internal set; }
        public UInt16 DummyDispMode { get; internal set; }
        public Int16 YearCounterMode { get; internal set; }
        public Int16 ExternalAnalysis { get; internal set; }
        public Byte[] Dummy { get; internal set; }

        public Object Clone()
        {
            return new EcographCStatistics(this);
        }

        public void Serialize(SerializationWriter sw)
        {
        }

        public void Deserialize(SerializationReader sr)
        {
        }
    }
}
