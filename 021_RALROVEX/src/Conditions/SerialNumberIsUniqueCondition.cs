/*
 * Checks that a serial number entered for the selected device is not already used by another
 * device in the export settings. The selected device's own entry does not count as a clash.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Infragistics.Win;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Conditions
{
    public class SerialNumberIsUniqueCondition : ICondition, ICloneable
    {
        private readonly CustomDeviceExportSettings _customDeviceExportSettings;

        public SerialNumberIsUniqueCondition(CustomDeviceExportSettings settings)
        {
            _customDeviceExportSettings = settings;
        }

        public IDevice SelectedDevice { get; set; }

        public object Clone()
        {
            // The copy shares the same settings object and starts with SelectedDevice unset.
            return new SerialNumberIsUniqueCondition(_customDeviceExportSettings);
        }


        public bool Matches(object value, IConditionContextProvider contextProvider)
        {
            // With no selected device, any value passes. A non-string value, or one that is blank
            // after trimming, fails.
            if(SelectedDevice == null)
            {
                return true;
            }

            if(!(value is string serial))
            {
                return false;
            }

            serial = serial.Trim();

            if(string.IsNullOrEmpty(serial))
            {
                return false;
            }

            foreach(var deviceExportSetting in  _customDeviceExportSettings.Settings)
            {
                // This is an ordinal, case-sensitive comparison with the trimmed input: "AB1 "
                // clashes with another device's "AB1", but "ab1" does not.
                if(string.Equals(deviceExportSetting.SerialNumber, serial, StringComparison.Ordinal) &&
                    deviceExportSetting.Device.DatabaseId != SelectedDevice.DatabaseId)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Subscriptions are discarded, so no handler is ever called.
        /// </summary>
        public event EventHandler PropertyChanged
        {
            add { }
            remove { }
        }
    }
}
