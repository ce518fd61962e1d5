using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing a calibration standard addition data value.
    /// </summary>
    [Serializable]
    public class CalStandardAdditionBlockValue : ISerializable, ICalStandardAdditionBlockValue
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalStandardAdditionBlockValue()
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CalStandardAdditionBlockValue(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            RawValue = info.GetSingle("RawValue");
            RawValueUnit = (UnitId)info.GetInt32("RawValueUnit");
            RawValueGuiUnit = (UnitId)info.GetInt32("RawValueGuiUnit");
            RawValuePrecision = info.GetByte("RawValuePrecision");
            
            Concentration = info.GetSingle("Concentration");
            ConcentrationUnit = (UnitId)info.GetInt32("ConcentrationUnit");
            ConcentrationGuiUnit = (UnitId)info.GetInt32("ConcentrationGuiUnit");
            ConcentrationPrecision = info.GetByte("ConcentrationPrecision");
            
            Temperature = info.GetSingle("Temperature");
            TemperatureUnit = (UnitId)info.GetInt32("TemperatureUnit");
            TemperatureGuiUnit = (UnitId)info.GetInt32("TemperatureGuiUnit");
            TemperaturePrecision = info.GetByte("TemperaturePrecision");
        }

        /// <summary>
        /// The raw value of the measurement.
        /// </summary>
        public float RawValue { get; set; }
        /// <summary>
        /// The unit of the raw value. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId RawValueUnit { get; set; }
        /// <summary>
        /// The display unit of the raw value within the user interface.
        /// </summary>
        public UnitId RawValueGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte RawValuePrecision { get; set; }

        /// <summary>
        /// The measured concentration of the analyte in the sample.
        /// </summary>
        public float Concentration { get; set; }
        /// <summary>
        /// The unit of the measured concentration of the analyte in the sample. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId ConcentrationUnit { get; set; }
        /// <summary>
        /// The display unit of the measured concentration of the analyte in the sample within the user interface.
        /// </summary>
        public UnitId ConcentrationGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte ConcentrationPrecision { get; set; }

        /// <summary>
        /// The measured temperature value in the measuring chamber.
        /// </summary>
        public float Temperature { get; set; }
        /// <summary>
        /// The unit of the temperature value in the measuring chamber. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId TemperatureUnit { get; set; }
        /// <summary>
        /// The display unit of the temperature value in the measuring chamber within the user interface.
        /// </summary>
        public UnitId TemperatureGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte TemperaturePrecision { get; set; }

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

            info.AddValue("RawValue", RawValue);
            info.AddValue("RawValueUnit", (int)RawValueUnit);
            info.AddValue("RawValueGuiUnit", (int)RawValueGuiUnit);
            info.AddValue("RawValuePrecision", RawValuePrecision);

            info.AddValue("Concentration", Concentration);
            info.AddValue("ConcentrationUnit", (int)ConcentrationUnit);
            info.AddValue("ConcentrationGuiUnit", (int)ConcentrationGuiUnit);
            info.AddValue("ConcentrationPrecision", ConcentrationPrecision);

            info.AddValue("Temperature", Temperature);
            info.AddValue("TemperatureUnit", (int)TemperatureUnit);
            info.AddValue("TemperatureGuiUnit", (int)TemperatureGuiUnit);
            info.AddValue("TemperaturePrecision", TemperaturePrecision);
        }

        private const byte FdmVersionNumber = 0; 

        #endregion
    }
}
