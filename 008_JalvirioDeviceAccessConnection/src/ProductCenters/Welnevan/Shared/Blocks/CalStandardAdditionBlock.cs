using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing a calibration standard addition data.
    /// </summary>
    [Serializable]
    public class CalStandardAdditionBlock : ISerializable, ICalStandardAdditionBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalStandardAdditionBlock()
        {
            _values = new List<ICalStandardAdditionBlockValue>();
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CalStandardAdditionBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            Volume = info.GetSingle("Volume");
            VolumeUnit = (UnitId)info.GetInt32("VolumeUnit");
            VolumeGuiUnit = (UnitId)info.GetInt32("VolumeGuiUnit");
            VolumePrecision = info.GetByte("VolumePrecision");
            
            StandardConcentration = info.GetSingle("StandardConcentration");
            StandardConcentrationUnit = (UnitId)info.GetInt32("StandardConcentrationUnit");
            StandardConcentrationGuiUnit = (UnitId)info.GetInt32("StandardConcentrationGuiUnit");
            StandardConcentrationPrecision = info.GetByte("StandardConcentrationPrecision");

            _values = (List<ICalStandardAdditionBlockValue>)info.GetValue("Values", typeof(List<ICalStandardAdditionBlockValue>));
        }

        /// <summary>
        /// The added calibration standard volume.
        /// </summary>
        public float Volume { get; set; }
        /// <summary>
        /// The unit of the added calibration standard volume. This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId VolumeUnit { get; set; }
        /// <summary>
        /// The display unit of the added calibration standard volume within the user interface.
        /// </summary>
        public UnitId VolumeGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte VolumePrecision { get; set; }
        
        /// <summary>
        /// Concentration (mass per unit volume) of the added analyte in the calibration standard.
        /// </summary>
        public float StandardConcentration { get; set; }
        /// <summary>
        /// The unit of the concentration (mass per unit volume) o the added analyte in the calibration standard.  This has to match the unit defined by the process value parameter.
        /// </summary>
        public UnitId StandardConcentrationUnit { get; set; }
        /// <summary>
        /// The display unit of the concentration (mass per unit volume) o the added analyte in the calibration standard within the user interface.
        /// </summary>
        public UnitId StandardConcentrationGuiUnit { get; set; }
        /// <summary>
        /// The number of decimal digits for display purposes.
        /// </summary>
        public byte StandardConcentrationPrecision { get; set; }

        private readonly List<ICalStandardAdditionBlockValue> _values;
        /// <summary>
        /// All raw values of the co.
        /// </summary>
        public IList<ICalStandardAdditionBlockValue> Values { get { return _values; } }

        /// <summary>
        /// Adds the range of elements to the end of this block.
        /// </summary>
        /// <param name="values">Enumerable of values.</param>
        public void AddRange(IEnumerable<ICalStandardAdditionBlockValue> values)
        {
            _values.AddRange(values);
        }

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

            info.AddValue("Volume", Volume);
            info.AddValue("VolumeUnit", (int)VolumeUnit);
            info.AddValue("VolumeGuiUnit", (int)VolumeGuiUnit);
            info.AddValue("VolumePrecision", VolumePrecision);

            info.AddValue("StandardConcentration", StandardConcentration);
            info.AddValue("StandardConcentrationUnit", (int)StandardConcentrationUnit);
            info.AddValue("StandardConcentrationGuiUnit", (int)StandardConcentrationGuiUnit);
            info.AddValue("StandardConcentrationPrecision", StandardConcentrationPrecision);

            info.AddValue("Values", _values);
        }

        private const byte FdmVersionNumber = 0; 

        #endregion
    }
}
