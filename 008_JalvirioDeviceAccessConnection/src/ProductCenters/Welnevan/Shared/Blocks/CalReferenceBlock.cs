using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing a references calibration result.
    /// </summary>
    [Serializable]
    public class CalReferenceBlock : ICalReferenceBlock
    {
        /// <summary>
        /// Constructor of <see cref="CalReferenceBlock"/>
        /// </summary>
        public CalReferenceBlock()
        {
        }

        /// <summary>
        /// Constructor of <see cref="CalReferenceBlock"/>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CalReferenceBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            Validity = (Validities)info.GetValue("Validity", typeof(Validities));
            NominalValue = info.GetSingle("NominalValue");
            NominalUnit = (UnitId)info.GetValue("NominalUnit", typeof(UnitId));
            NominalGuiUnit = (UnitId)info.GetValue("NominalGuiUnit", typeof(UnitId));
            NominalGuiPrecision = info.GetByte("NominalGuiPrecision");
            RawValue = info.GetSingle("RawValue");
            RawUnit = (UnitId)info.GetValue("RawUnit", typeof(UnitId));
            RawGuiUnit = (UnitId)info.GetValue("RawGuiUnit", typeof(UnitId));
            RawGuiPrecision = info.GetByte("RawGuiPrecision");
            InstantaneousValue = info.GetSingle("InstantaneousValue");
            InstantaneousUnit = (UnitId)info.GetValue("InstantaneousUnit", typeof(UnitId));
            InstantaneousGuiUnit = (UnitId)info.GetValue("InstantaneousGuiUnit", typeof(UnitId));
            InstantaneousGuiPrecision = info.GetByte("InstantaneousGuiPrecision");
            Temperature = info.GetSingle("Temperature");
            TemperatureUnit = (UnitId)info.GetValue("TemperatureUnit", typeof(UnitId));
            TemperatureGuiUnit = (UnitId)info.GetValue("TemperatureGuiUnit", typeof(UnitId));
            TemperatureGuiPrecision = info.GetByte("TemperatureGuiPrecision");
            SettingTime = info.GetUInt16("SettingTime");
        }

        #region Implementation of ICalReferenceBlock

        /// <summary>
        /// The validity state of the measurement.
        /// </summary>
        public Validities Validity { get; set; }

        /// <summary>
        /// The nominal value.
        /// </summary>
        public float NominalValue { get; set; }

        /// <summary>
        /// The unit of the nominal value. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId NominalUnit { get; set; }

        /// <summary>
        /// The display unit of the nominal value within the user interface.
        /// </summary>
        public UnitId NominalGuiUnit { get; set; }

        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte NominalGuiPrecision { get; set; }

        /// <summary>
        /// The raw value of the measurement.
        /// </summary>
        public float RawValue { get; set; }

        /// <summary>
        /// The unit of the raw value. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId RawUnit { get; set; }

        /// <summary>
        /// The display unit of the raw value within the user interface.
        /// </summary>
        public UnitId RawGuiUnit { get; set; }

        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte RawGuiPrecision { get; set; }

        /// <summary>
        /// The converted measured value of the channel.
        /// </summary>
        public float InstantaneousValue { get; set; }

        /// <summary>
        /// The unit of the converted measured value of the channel. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId InstantaneousUnit { get; set; }

        /// <summary>
        /// The display unit of the converted measured value within the user interface.
        /// </summary>
        public UnitId InstantaneousGuiUnit { get; set; }

        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte InstantaneousGuiPrecision { get; set; }

        /// <summary>
        /// The measured temperature in the measuring chamber.
        /// </summary>
        public float Temperature { get; set; }

        /// <summary>
        /// The unit of the measured temperature. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId TemperatureUnit { get; set; }

        /// <summary>
        /// The display unit of the measured temperature within the user interface.
        /// </summary>
        public UnitId TemperatureGuiUnit { get; set; }

        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte TemperatureGuiPrecision { get; set; }

        /// <summary>
        /// The time that was needed for setting before start of the calibration.
        /// </summary>
        public ushort SettingTime { get; set; }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("Validity", Validity);
            info.AddValue("NominalValue", NominalValue);
            info.AddValue("NominalUnit", NominalUnit);
            info.AddValue("NominalGuiUnit", NominalGuiUnit);
            info.AddValue("NominalGuiPrecision", NominalGuiPrecision);

            info.AddValue("RawValue", RawValue);
            info.AddValue("RawUnit", RawUnit);
            info.AddValue("RawGuiUnit", RawGuiUnit);
            info.AddValue("RawGuiPrecision", RawGuiPrecision);

            info.AddValue("InstantaneousValue", InstantaneousValue);
            info.AddValue("InstantaneousUnit", InstantaneousUnit);
            info.AddValue("InstantaneousGuiUnit", InstantaneousGuiUnit);
            info.AddValue("InstantaneousGuiPrecision", InstantaneousGuiPrecision);

            info.AddValue("Temperature", Temperature);
            info.AddValue("TemperatureUnit", TemperatureUnit);
            info.AddValue("TemperatureGuiUnit", TemperatureGuiUnit);
            info.AddValue("TemperatureGuiPrecision", TemperatureGuiPrecision);

            info.AddValue("SettingTime", SettingTime);
        }

        private const byte FdmVersionNumber = 0;

        #endregion
    }
}
