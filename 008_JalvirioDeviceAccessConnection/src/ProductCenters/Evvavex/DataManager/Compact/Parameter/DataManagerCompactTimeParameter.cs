using System;
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Parameter
{
    /// <summary>
    /// Parameter implementation for a DataManager's time settings.
    /// </summary>
    public sealed class DataManagerCompactTimeParameter : DeviceParameterBase
    {
        private readonly DateTime MinDateTime = new DateTime(1800, 1, 1, 0, 0, 0);

        /// <summary>
        /// Creates a new <see cref="DataManagerCompactTimeParameter"/>; used by <see cref="DataManagerCompactServiceClient" />
        /// </summary>
        /// <param name="communication">The communication backend passed from a <see cref="DeviceClientBase"/> implementation.</param>
        public DataManagerCompactTimeParameter(CDICommunicationBase communication)
            : base(communication, Info)
        { }

        /// <summary>
        /// Constructor for creating a new parameter for writing values
        /// </summary>
        /// <param name="time">the time instance that should be used to initialize this parameter. 
        /// Will <em>only</em> be used if <see cref="Write()"/> is called</param>
        public DataManagerCompactTimeParameter(CDICommunicationBase communication, TimeSpan time)
            : base(communication, Info, false)
        {
            Time = time;
        }

        /// <summary>
        /// Creates a new <see cref="DataManagerCompactTimeParameter"/>; used by <see cref="DataManagerCompactDevice"/>
        /// </summary>
        /// <param name="value">The raw byte value to initialize our parameter instance with.</param>
        public DataManagerCompactTimeParameter(byte[] value)
            : base(value)
        { }

        /// <summary>
        /// Determines whether this instance is valid or not.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && !(value.Length < 4);
            }
        }

        /// <summary>
        /// Return the time or <see cref="TimeSpan.Zero" /> if it can't be read
        /// </summary>
        public TimeSpan Time
        {
            get
            {
                if (!IsValid)
                    return TimeSpan.Zero;

                TimeSpan time = Value<TimeSpan>();

                return time;
            }
            private set
            {
                Value(value);
            }
        }

        protected override T Value<T>()
        {
            if (typeof(T) == typeof(TimeSpan))
            {
                byte[] rawData = base.Value<byte[]>();

                UInt16 hour = BitConverter.ToUInt16(rawData, 0);
                UInt16 minute = BitConverter.ToUInt16(rawData, 2);

                if (hour < MinDateTime.Hour || minute < MinDateTime.Minute)
                    return (T)(object)MinDateTime;

                return (T)(object)new TimeSpan(hour, minute, 0);
            }
            return base.Value<T>();
        }

        protected override void Value<T>(T val)
        {
            if (typeof(T) == typeof(TimeSpan))
            {
                List<byte> dataOut = new List<byte>();

                TimeSpan ts = (TimeSpan)Convert.ChangeType(val, typeof(TimeSpan));
                dataOut.AddRange(BitConverter.GetBytes((Int16)(ts.Hours)));
                dataOut.AddRange(BitConverter.GetBytes((Int16)(ts.Minutes)));

                value = dataOut.ToArray();
            }
            else
                base.Value(val);
        }

        /// <summary>
        /// Returns a wrapper class for the Time
        /// </summary>		
        public static CDIParameterInfo Info
        {
            get
            {
                return new CDIParameterInfo()
                {
                    ArrayId = 0x0,
                    BlockId = 0xC,
                    Instance = 0x00,
                    ParamId = 0x2,
                };
            }
        }
    }
}
