/*
 * Per-device export record that captures a device's serial number and communication setting when
 * it is created. Its change properties compare those captured values with the device's current
 * ones. SerialNumber and Name trim their values on assignment.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using td = Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    public class DeviceExportSetting
    {
        public DeviceExportSetting(td.IDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            Device = device;
            OnlineSetting = device.CommunicationSetting;
            // Goes through the SerialNumber setter, so the stored snapshot is trimmed even though
            // the device's own value is not.
            SerialNumber = device.SerialNumber;
        }

        public bool IsSerialNumberChanged
        {
            // Ordinal, case-sensitive comparison of the trimmed snapshot with the device's
            // untrimmed serial number; e.g. a device value " A1" is stored as "A1", and the two
            // then differ, so this reports true.
            get { return !string.Equals(SerialNumber, Device.SerialNumber, StringComparison.Ordinal); }
        }

        public bool IsOnlineSettingChanged
        {
            get
            {
                // Both present: their Settings strings are compared ordinally. Both null:
                // unchanged. Exactly one null: counted as changed.
                if (OnlineSetting != null && Device.CommunicationSetting != null)
                    return !string.Equals(OnlineSetting.Settings, Device.CommunicationSetting.Settings, StringComparison.Ordinal);
                
                if (OnlineSetting == null && Device.CommunicationSetting == null)
                    return false;
                
                return true;
            }
        }

        public td.IDevice Device { get; private set; }
        public IOnlineCommunicationSetting OnlineSetting { get; set; }

        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            // Null stays null; any other value is stored without leading or trailing whitespace.
            set { _serialNumber = value != null ? value.Trim() : null; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value != null ? value.Trim() : null; }
        }
    }
}
