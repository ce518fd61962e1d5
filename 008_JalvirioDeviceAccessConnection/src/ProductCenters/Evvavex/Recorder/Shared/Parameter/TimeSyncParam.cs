using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Syncronise the time.
    /// </summary>
    internal sealed class TimeSyncParam : ParamBase
    {
        #region const
        /// <summary>
        /// Gets the time format for date exchange.
        /// </summary>
        public const string TimeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// Gets the min date time allowed.
        /// </summary>
        public static readonly DateTime MinDateTime = new DateTime(1800, 1, 1, 0, 0, 0);

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the TimeSyncParam class.
        /// </summary>
        /// <param name="communication"></param>
        public TimeSyncParam(CDICommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TimeSyncParam class.
        /// </summary>
        /// <param name="communication"></param>
        /// <param name="time"></param>
        public TimeSyncParam(CDICommunicationBase communication, DateTime time)
            : base(communication)
        {
            Time = time;
        }
        #endregion

        #region interface
        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        public DateTime Time { get; set; }
        #endregion

        #region local properties

        protected override Byte[] SendData
        {
            get
            {
                DateTime time = this.Time;
                if (time.CompareTo(MinDateTime) <= 0)
                {
                    Logger.Error("TimeSyncParam Error. Time to small. ");
                    return null;
                }
                var myBytes = new List<Byte>(Encoding.ASCII.GetBytes(Time.ToString(TimeFormat, CultureInfo.InvariantCulture)));
                return myBytes.ToArray();
            }
        } 

        protected override CDIParameterInfo Info
        {
            get
            {
                return new CDIParameterInfo() { ArrayId = 0x00, BlockId = 0x0000, Instance = 0x00, ParamId = (ushort)0x2328 };                
            }
        }

        protected override Type ResultType
        {
            get
            {
                return typeof(TimeSyncParamValue);
            }
        }
        #endregion
    }
}
