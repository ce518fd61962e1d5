/*
 * Builds the description of a data manager device from a CDI identity. It converts the tag and
 * serial number text, decodes the packed firmware number into a Version, and maps the module id to
 * subtype, device type and client type. Clone goes through the private copy constructor to the
 * base copy. Serialization and deserialization delegate to the base, but they drop any
 * SerializationException.
 */
using System;
using System.Text;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared
{
    [Serializable]
    public sealed class DataManagerDeviceInfo : DeviceInfoBase
    {
        /// <summary>
        /// Tag and serial number are turned into bytes with the system default code page and read
        /// back as UTF-8. The converted tag is also used as the name.
        /// </summary>
        public DataManagerDeviceInfo(CDIDeviceIdentity identity)
            : this(identity, Encoding.UTF8.GetString(Encoding.Default.GetBytes(identity.Tag)),
                Encoding.UTF8.GetString(Encoding.Default.GetBytes(identity.SerialNumber)), Encoding.UTF8.GetString(Encoding.Default.GetBytes(identity.Tag)))
        { }
        
        public DataManagerDeviceInfo(CDIDeviceIdentity identity, String tag, String serialNumber, String name)
            : base(tag, name, serialNumber)
        {
            // The firmware number packs major*10000 + minor*100 + build. For example, 20304 gives
            // major 20304/10000 = 2, remainder 304, minor 304/100 = 3 and build 304 - 300 = 4, so
            // minor and build each hold 0 to 99.
            int major = ((int)identity.ModuleFirmwareVersion) / 10000;
            int minor = ((int)(identity.ModuleFirmwareVersion - major * 10000)) / 100;
            int build = ((int)(identity.ModuleFirmwareVersion - major * 10000)) - minor * 100;
            Version = new Version(major, minor, build);

            DeviceFamily = DeviceClientBase.DeviceFamilyKeys.DataManager;

            // Every accepted module id yields DataManagerCompact and DataManagerCompactClient, and
            // only the subtype differs. Any other id throws ArgumentOutOfRangeException, so a new
            // module needs its own case here.
            switch (identity.ModuleId)
            {
                case CDIModuleIds.Heatcounter:
                    DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.DM_Heatcounter;
                    DeviceType = DeviceClientBase.DeviceTypeKeys.DataManagerCompact;
                    DeviceClient = typeof (DataManagerCompactClient);
                    break;
                case CDIModuleIds.Steamcounter:
                    DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.DM_Steamcounter;
                    DeviceType = DeviceClientBase.DeviceTypeKeys.DataManagerCompact;
                    DeviceClient = typeof(DataManagerCompactClient);
                    break;
                case CDIModuleIds.Batchcontroller:
                    DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.DM_Batchcontroller;
                    DeviceType = DeviceClientBase.DeviceTypeKeys.DataManagerCompact;
                    DeviceClient = typeof(DataManagerCompactClient);
                    break;
                case CDIModuleIds.None:
                    DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None;
                    DeviceType = DeviceClientBase.DeviceTypeKeys.DataManagerCompact;
                    DeviceClient = typeof (DataManagerCompactClient);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Used only by Clone; the base constructor copies the fields of the given device info.
        /// </summary>
        private DataManagerDeviceInfo(IDeviceInfo orig)
            : base(orig) { }

        public override object Clone()
        {
            return new DataManagerDeviceInfo(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException from the base is caught and dropped, so the caller gets no
            // error from this call.
            try
            {
                base.Serialize(sw);
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }

        public override void Deserialize(SerializationReader sr)
        {
            // A SerializationException while reading is dropped, and whatever the base had read
            // before it stays in the object.
            try
            {
                base.Deserialize(sr);
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
    }
}
