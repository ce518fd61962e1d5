/*
 * Decides how far the current license lets a device type be used, and checks device types and
 * manufacturer ids against a whitelist of device families. The whitelist is read on first use into
 * one static field and kept for the rest of the process. LoadWhiteList tries SupportedDevices.xml
 * in the application base directory, falling back to the embedded SupportedDevices resource when
 * the file is missing or one of the caught exceptions occurs. Both whitelist queries load it if
 * needed and then scan the families in order.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Devices
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    public static class DeviceLicenseInfo
    {
        /// <summary>
        /// Null until the first whitelist query. Once set it is never reloaded, so later edits to
        /// the file are not seen.
        /// </summary>
        private static DeviceWhiteList _deviceWhiteListSingleton;
    
        /// <summary>
        /// Determines the access level for a device type according to the current license.
        /// </summary>
        /// <param name="currentLicense">The currently effective license.</param>
        /// <param name="deviceType">Type of device to determine access level for.</param>
        /// <returns></returns>
        public static AccessLevel DeviceAccessLevel(LicenseType currentLicense, DeviceType deviceType)
        {
            // Pro licenses grant access per device type, the two packs grant full access to every
            // device type, and any other license gets no access.
            switch (currentLicense)
            {
                case LicenseType.ProServices:
                case LicenseType.ProSeven:
                case LicenseType.ProSevenBasic:
                    switch (deviceType)
                    {
                        case DeviceType.EhipEasyGo:
                        case DeviceType.Ehip3:
                        case DeviceType.MicroLogGo:
                        case DeviceType.MicroLog3:

                        case DeviceType.Ehip4:
                        case DeviceType.Camcorder:
                            return AccessLevel.UnrestrictedAccess;
                        default:
                            return AccessLevel.Restricted;
                    }
                case LicenseType.FamilyPack:
                case LicenseType.LogMetalPack:
                    return AccessLevel.UnrestrictedAccess;

                default:
                    return AccessLevel.NoAccess;
            }
        }

        public static bool IsDeviceSupportedByWhitelist(DeviceType deviceType, int manufacturerId)
        {
            if (_deviceWhiteListSingleton == null)
            {
                LoadWhiteList();
            }

            // Guards against a load that still left the field null; the query then reports the
            // device as unsupported.
            if (_deviceWhiteListSingleton == null)
            {
                return false;
            }

            // Only the first family with a matching type id is checked; later families with the
            // same id are never read.
            foreach (var deviceFamily in _deviceWhiteListSingleton.DeviceFamilies)
            {
                if (deviceFamily.DeviceTypeId == (int)deviceType)
                {
                    var regex = deviceFamily.ManufacturerRegex;
                    // The id is written with invariant digits, so 17 becomes "17". Regex.IsMatch
                    // finds a match anywhere in the text unless the pattern is anchored, so a
                    // pattern of 1 also matches 17.
                    var deviceIsSupported = Regex.IsMatch(manufacturerId.ToString(CultureInfo.InvariantCulture), regex);
                    return deviceIsSupported;
                }
            }

            return false;
        }

        public static bool IsDeviceTypeSupportedByWhitelist(DeviceType deviceType)
        {
            if (_deviceWhiteListSingleton == null)
            {
                LoadWhiteList();
            }

            if (_deviceWhiteListSingleton == null)
            {
                return false;
            }

            // Only the presence of a family for the type matters here; the manufacturer pattern is
            // ignored.
            foreach (var deviceFamily in _deviceWhiteListSingleton.DeviceFamilies)
            {
                if (deviceFamily.DeviceTypeId == (int)deviceType)
                {
                    return true;
                }
            }

            return false;
        }

        private static void LoadWhiteList()
        {
            var mySerializer = new XmlSerializer(typeof(DeviceWhiteList));

            try
            {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string filePath = Path.Combine(baseDir, "SupportedDevices.xml");

                // A missing file skips straight to the embedded resource.
                if (File.Exists(filePath))
                {
                    using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        _deviceWhiteListSingleton = (DeviceWhiteList) mySerializer.Deserialize(fileStream);
                    }

                    // Leaving here keeps the resource from overwriting a list read from the file.
                    return;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (FileNotFoundException)
            {
            }
            catch (IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            
            // Reached when the file is missing or one of the caught exceptions occurred.
            // XmlSerializer throws InvalidOperationException for XML it cannot read; that
            // exception is not caught above and leaves the method.
            using (TextReader textReader = new StringReader(EH.Fdm.Common.Branding.Properties.Resources.SupportedDevices))
            {
                _deviceWhiteListSingleton = (DeviceWhiteList)mySerializer.Deserialize(textReader);
            }
        }
    }
}
