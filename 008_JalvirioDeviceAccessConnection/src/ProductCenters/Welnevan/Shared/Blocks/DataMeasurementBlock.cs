using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

[assembly: InternalsVisibleToAttribute("EH.Fdm.Ana.Core")]
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing data of a logbook measurement entry.
    /// </summary>
    [Serializable]
    internal class DataMeasurementBlock : IDataMeasurementBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataMeasurementBlock()
        {
        }

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DataMeasurementBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");

            Value = info.GetSingle("Value");
            Status = (ValueStates)info.GetValue("Status", typeof(ValueStates));
        }

        #region Implementation of IDataMeasurementBlock

        /// <summary>
        /// The time stamp of the measurement.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Value indicating whether the time stamp refers to winter or summer time.
        /// </summary>
        public bool DaylightSavingTime { get; set; }

        /// <summary>
        /// The measured value.
        /// </summary>
        public float Value { get; set; }
        /// <summary>
        /// The validity state of the measured value.
        /// </summary>
        public ValueStates Status { get; set; }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param><param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="info"/> parameter is a null reference.</exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);
            info.AddValue("Value", Value);
            info.AddValue("Status", Status);
        }

        private const byte FdmVersionNumber = 0; 

        #endregion
    }
}
