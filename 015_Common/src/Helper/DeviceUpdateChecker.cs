namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;

    /// <summary>
    /// Tells whether newer firmware is known for a device. The known firmware versions are read from
    /// <see cref="FirmwareVersionsFileName"/> (in the settings folder, else shipped beside the program): one line
    /// "device type;program name;latest version" each, an empty program name standing for every program of that
    /// device type, lines starting with '#' being comments.
    /// </summary>
    public static class DeviceUpdateChecker
    {
        public const string FirmwareVersionsFileName = "DeviceFirmwareVersions.txt";

        private static readonly Regex VersionPattern = new Regex(@"\d+(\.\d+){0,3}");

        /// <summary>
        /// Checks whether newer firmware than the given version (as the device or its files tell it, e.g. "V2.01.00") is known.
        /// </summary>
        public static bool IsUpdateAvailable(DeviceType deviceType, string programInformation, string version)
        {
            Match match = VersionPattern.Match(version ?? string.Empty);
            return match.Success && IsUpdateAvailable(deviceType, programInformation, ParseVersion(match.Value));
        }

        /// <summary>
        /// Checks whether newer firmware than the given version is known for the device type and program.
        /// </summary>
        public static bool IsUpdateAvailable(DeviceType deviceType, string programName, Version version)
        {
            string file = PathUtilities.GetLoadFile(BrandingResources.SettingsPath, FirmwareVersionsFileName);
            if (version == null || !File.Exists(file))
            {
                return false;
            }

            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split(';');
                DeviceType knownType;
                if (line.TrimStart().StartsWith("#", StringComparison.Ordinal) || fields.Length != 3
                    || !Enum.TryParse(fields[0].Trim(), true, out knownType) || knownType != deviceType)
                {
                    continue;
                }

                string knownProgram = fields[1].Trim();
                if (knownProgram.Length > 0 && !string.Equals(knownProgram, (programName ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                Match match = VersionPattern.Match(fields[2]);
                if (match.Success && ParseVersion(match.Value) > Normalize(version))
                {
                    return true;
                }
            }

            return false;
        }

        private static Version ParseVersion(string digits)
        {
            return Normalize(Version.Parse(digits.Contains(".") ? digits : digits + ".0"));
        }

        /// <summary>
        /// Missing parts count as 0, so that 2.1 and 2.1.0 are the same version.
        /// </summary>
        private static Version Normalize(Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }
}
