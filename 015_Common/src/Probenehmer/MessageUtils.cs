/*
 * Static helpers that turn raw numeric values from device blocks into localized logbook text,
 * taking every label from the BusinessEntities resources. GetDeviceClass serves
 * HardwareLogbook.Message when a block has no device class display name. FormatVersion and
 * GetTimeInMinutes format a version with its build number and a count of minutes. None of them
 * keeps state, so they may be called in any order.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using System;
    using System.Globalization;
    using System.Text;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

    /// <summary>
    /// Contains utils used to build logbook message.
    /// </summary>
    public static class MessageUtils
    {
        /// <summary>
        /// Formats the version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <returns>Version and build number.</returns>
        public static string FormatVersion(uint version, ushort buildNumber)
        {
            // For example, buildNumber 17 yields the text from
            // MessageUtilities.FormatVersion(version), then a hyphen, then 17.
            var sb = new StringBuilder();
            sb.Append(MessageUtilities.FormatVersion(version)).Append('-').Append(buildNumber.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Gets the device class.
        /// </summary>
        /// <param name="deviceClassId">The device class id.</param>
        /// <returns>Formatted device class.</returns>
        public static string GetDeviceClass(ushort deviceClassId)
        {
            // Only ids 1 to 7 have their own label; 0 and any value above 7, such as 42, fall
            // through to the unknown category label rather than throwing.
            switch (deviceClassId)
            {
                // Each case returns the resource text read at call time, so the label follows the
                // culture the resources are set to then.
                case 1:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategoryStandardSensor;
                    }

                case 2:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategorySensor;
                    }

                case 3:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategoryPluginModule;
                    }

                case 4:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategoryDisplay;
                    }

                case 5:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategoryBackplane;
                    }

                case 6:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategoryDevice;
                    }

                case 7:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategorySequenceControlModule;
                    }
                
                default:
                    {
                        return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategoryUnknown;
                    }
            }
        }

        /// <summary>
        /// Gets the time in minutes.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <returns>Formatted string.</returns>
        public static string GetTimeInMinutes(uint timeSpan)
        {
            // The invariant culture fixes the number format; for example, 30 gives "30", a space,
            // then the minute label.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", timeSpan, Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookMinute);
        }
    }
}
