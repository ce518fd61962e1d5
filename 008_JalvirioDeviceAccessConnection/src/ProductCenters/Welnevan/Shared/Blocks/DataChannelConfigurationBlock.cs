using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing the parameters of a measurement channel.
    /// </summary>
    [Serializable]
    internal class DataChannelConfigurationBlock : IDataChannelConfigurationBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataChannelConfigurationBlock()
        {
        }

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DataChannelConfigurationBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            Parameter = info.GetString("Parameter");
            Channel = info.GetString("Channel");
            ProcessValue = info.GetString("ProcessValue");
            Precision = info.GetSingle("Precision");
            StandardUnit = (UnitId)info.GetValue("StandardUnit", typeof(UnitId));
            GuiUnit = (UnitId)info.GetValue("GuiUnit", typeof(UnitId));
            ValueFormat = (FormatId)info.GetValue("ValueFormat", typeof(FormatId));
            GuiFormat = (FormatId)info.GetValue("GuiFormat", typeof(FormatId));
            UserDefinedUnit = info.GetString("UserDefinedUnit");
        }

        /// <summary>
        /// Shadow copy constructor.
        /// </summary>
        /// <param name="orig">Original (source) block.</param>
        private DataChannelConfigurationBlock(DataChannelConfigurationBlock orig)
        {
            Parameter = orig.Parameter;
            Channel = orig.Channel;
            ProcessValue = orig.ProcessValue;
            Precision = orig.Precision;
            StandardUnit = orig.StandardUnit;
            GuiUnit = orig.GuiUnit;
            ValueFormat = orig.ValueFormat;
            GuiFormat = orig.GuiFormat;
            UserDefinedUnit = orig.UserDefinedUnit;
        }

        #region Implementation of IDataChannelConfigurationBlock

        /// <summary>
        /// The measured parameter type (measurement ID) provided by a measuring channel. For a list of parameter types please see the primary constants definition file (AppParam43.h).
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// The label of the measurement channel.
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// The physical process value of the measurement.
        /// </summary>
        public string ProcessValue { get; set; }

        /// <summary>
        /// The number of decimal digits for processing purposes.
        /// </summary>
        public float Precision { get; set; }

        /// <summary>
        /// The platform standard unit.
        /// </summary>
        public UnitId StandardUnit { get; set; }

        /// <summary>
        /// The unit of display within the user interface.
        /// </summary>
        public UnitId GuiUnit { get; set; }

        /// <summary>
        /// The value format.
        /// </summary>
        public FormatId ValueFormat { get; set; }

        /// <summary>
        /// The GUI format.
        /// </summary>
        public FormatId GuiFormat { get; set; }

        /// <summary>
        /// The unit if it differs from the standard unit defined by the process value parameter. If a unit is defined the parameter is displayed as user defined parameter.
        /// </summary>
        public string UserDefinedUnit { get; set; }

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

            info.AddValue("Parameter", Parameter);
            info.AddValue("Channel", Channel);
            info.AddValue("ProcessValue", ProcessValue);
            info.AddValue("Precision", Precision);
            info.AddValue("StandardUnit", StandardUnit);
            info.AddValue("GuiUnit", GuiUnit);
            info.AddValue("ValueFormat", ValueFormat);
            info.AddValue("GuiFormat", GuiFormat);
            info.AddValue("UserDefinedUnit", UserDefinedUnit);
        }

        private const byte FdmVersionNumber = 0; 

        #endregion

        #region Implementation of ICloneable

        /// <summary>
        /// Create a new copy of the object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            var clone = new DataChannelConfigurationBlock(this);
            return clone;
        }

        #endregion
    }
}
