namespace Jalvirio.Fdm.Common.BusinessEntities.Devices
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Root of SupportedDevices.xml: the device families this installation may read.
    /// </summary>
    [XmlRoot("DeviceWhiteList", IsNullable = false)]
    public class DeviceWhiteList
    {
        [XmlArray("DeviceFamilies")]
        [XmlArrayItem("DeviceFamily")]
        public List<DeviceFamily> DeviceFamilies { get; set; }
    }
}
