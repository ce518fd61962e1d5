using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// An integrated report: the record has the layout of TDigitalRepRec (32 Byte).
    /// </summary>
    internal class IntegratedRepData : TDigitalRepData
    {
        public IntegratedRepData(EndianBinaryReader br)
            : base(br)
        {
        }

        /// <summary>
        /// Set when the report has been taken into an analog report.
        /// </summary>
        public bool IsAlreadyImported { get; set; }

        public string Key
        {
            get { return CreateKey(Data.Channel, Data.StartDateTime, Data.DateTime); }
        }

        public static string CreateKey(short channel, DateTime start, DateTime stop)
        {
            return channel + "_" + start.Ticks + "_" + stop.Ticks;
        }
    }
}
