using System;

using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing sample data of a calibration.
    /// </summary>
    [Serializable]
    public class CalSampleBlock : ISerializable, ICalSampleBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalSampleBlock()
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CalSampleBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            NominalValue = info.GetSingle("NominalValue");
            NominalValueUnit = (UnitId)info.GetInt32("NominalValueUnit");
            NominalValueGuiUnit = (UnitId)info.GetInt32("NominalValueGuiUnit");
            NominalValuePrecision = info.GetByte("NominalValuePrecision");

            InstantaneousValue = info.GetSingle("InstantaneousValue");
            InstantaneousValueUnit = (UnitId)info.GetInt32("InstantaneousValueUnit");
            InstantaneousValueGuiUnit = (UnitId)info.GetInt32("InstantaneousValueGuiUnit");
            InstantaneousValuePrecision = info.GetByte("InstantaneousValuePrecision");
        }

        #region Implementation of ICalSampleBlock

        /// <summary>
        /// The nominal value.
        /// </summary>
        public float NominalValue { get; set; }

        /// <summary>
        /// The unit of the nominal value. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId NominalValueUnit { get; set; }
        /// <summary>
        /// The display unit of the nominal value within the user interface.
        /// </summary>
        public UnitId NominalValueGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte NominalValuePrecision { get; set; }

        /// <summary>
        /// The instantaneous value.
        /// </summary>
        public float InstantaneousValue { get; set; }
        /// <summary>
        /// The unit of the instantaneous value. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId InstantaneousValueUnit { get; set; }
        /// <summary>
        /// The display unit of the instantaneous value within the user interface.
        /// </summary>
        public UnitId InstantaneousValueGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte InstantaneousValuePrecision { get; set; }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param><param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="info"/> parameter is a null reference.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("NominalValue", NominalValue);
            info.AddValue("NominalValueUnit", (int)NominalValueUnit);
            info.AddValue("NominalValueGuiUnit", (int)NominalValueGuiUnit);
            info.AddValue("NominalValuePrecision", NominalValuePrecision);

            info.AddValue("InstantaneousValue", InstantaneousValue);
            info.AddValue("InstantaneousValueUnit", (int)InstantaneousValueUnit);
            info.AddValue("InstantaneousValueGuiUnit", (int)InstantaneousValueGuiUnit);
            info.AddValue("InstantaneousValuePrecision", InstantaneousValuePrecision);
        }

        private const byte FdmVersionNumber = 0;  

        #endregion
    }
}
