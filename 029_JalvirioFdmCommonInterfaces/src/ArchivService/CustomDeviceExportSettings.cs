/*
 * Caches per-device export settings keyed by each device's DatabaseId. GetSetting returns the
 * stored entry, or creates and stores one on the first request. ExistSetting only checks for an
 * entry and never creates one. Settings exposes every entry created so far.
 */
using System;
using System.Collections.Generic;
using td = Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    public class CustomDeviceExportSettings
    {
        public bool ExistSetting(td.IDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            // The key is DatabaseId alone, so two device objects with the same id share one entry.
            return _settings.ContainsKey(device.DatabaseId);
        }

        public IEnumerable<DeviceExportSetting> Settings
        {
            // The dictionary's live Values view is returned, so entries added later appear in it,
            // and adding one while a caller enumerates makes that enumeration throw
            // InvalidOperationException.
            get { return _settings.Values; }
        }

        public DeviceExportSetting GetSetting(td.IDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            DeviceExportSetting result;

            // Prüfen ob ein Custom-Setting für das Device vorhanden ist
            if (_settings.TryGetValue(device.DatabaseId, out result))
            {
                // Das Custom-Setting wird aus dem Cache genommen
                return result;
            }

            // ggf. neues Setting anlegen und im Cache hinterlegen
            result = new DeviceExportSetting(device);
            // Later calls with the same DatabaseId get this same instance, whose snapshot fields
            // show the device as it was at this first request.
            _settings.Add(device.DatabaseId, result);
            return result;
        }

        private readonly Dictionary<long, DeviceExportSetting> _settings = new Dictionary<long, DeviceExportSetting>();
    }
}
