/*
 * Decides whether the bunkering feature applies to a device and is switched on, and prepares
 * visualization templates for it. Both compatibility and default selection rely on the channel
 * table below, matching channel number and exact tag together. The on/off flag is kept as a text
 * setting in the structural database layer. Reading it needs an allowed license, an available
 * database layer, a stored value and a value that parses as a boolean, and any failed step reports
 * disabled. Applying settings to a template hides every channel that is not in the table and gives
 * each matching channel a fixed colour and scale.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

using BusinessResources = Jalvirio.Fdm.Common.Resources.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    public static class BunkeringInformation
    {
        /// <summary>
        /// Number-to-tag pairs that must match exactly (case-sensitive ==). A channel numbered 3
        /// whose tag is not "Temperature T1" counts as neither available nor selected by default.
        /// </summary>
        private static readonly Dictionary<int, string> BunkeringChannels =
            new Dictionary<int, string>()
            {
                { 0, "Mass Flow" },
                { 1, "Air Index" } ,
                { 2, "Damping" } ,
                { 3, "Temperature T1" } ,
                { 4, "Pressure P1" } ,
                { 5, "Pressure P2" }
            };

        private const string SETTING_KEY_BUNKERING_ENABLED = "BUNKERING_ENABLED";

        /// <summary>
        /// The &amp;&amp; short-circuits, so the configuration is not inspected for a device that
        /// fails the device check.
        /// </summary>
        public static bool IsCompatible(IDevice device, IConfiguration configuration)
        {
            return IsDeviceCompatible(device) && IsConfigurationCompatible(configuration);
        }

        public static bool IsBunkeringAllowedByLicense(ILicensing licensing)
        {
            var licenseType = licensing.CurrentLicense;

            // Any other license type makes IsBunkeringEnabled report false whatever the stored
            // setting says.
            return licenseType == LicenseType.Standard
                || licenseType == LicenseType.Demo;
        }

        public static bool IsBunkeringEnabled(ILicensing licensing, IDatabaseService databaseService)
        {
            if (!IsBunkeringAllowedByLicense(licensing)) return false;

            // Checked before StructuralDatabaseLayer is touched, and only after the license test,
            // so an unlicensed call never reaches the database.
            if (!databaseService.IsDatabaseLayerAvailable) return false;

            string value;
            if (!databaseService.StructuralDatabaseLayer.TryGetSetting(SETTING_KEY_BUNKERING_ENABLED, out value)) return false;
            
            bool isEnabled;
            // bool.TryParse accepts "True" or "false" in any letter case, so the invariant text
            // written by EnableOrDisableBunkering reads back; any other stored text counts as
            // disabled rather than throwing.
            if (!bool.TryParse(value, out isEnabled)) return false;

            return isEnabled;
        }

        /// <summary>
        /// The license is not checked here, so a true flag can be stored while IsBunkeringEnabled
        /// still returns false. The result is false when the database layer is unavailable, and
        /// SetSetting's result otherwise.
        /// </summary>
        public static bool EnableOrDisableBunkering(bool isEnabled, IDatabaseService databaseService)
        {
            if (!databaseService.IsDatabaseLayerAvailable) return false;

            return databaseService.StructuralDatabaseLayer.SetSetting(
                SETTING_KEY_BUNKERING_ENABLED, 
                isEnabled.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static bool IsSelectedByDefault(IChannel channel)
        {
            string measurementPointName;
            // Numbers outside 0–5 are not in the table and give false without comparing the tag.
            if (!BunkeringChannels.TryGetValue(channel.ChannelNumber, out measurementPointName)) return false;
            return measurementPointName == channel.Tag;
        }
        
        public static void ApplyBunkeringSettingsToTemplate(IBunkering bunkering, IVisualizationTemplate template)
        {
            // Assigned before the loop, because AdjustChannelData reads the settings back through
            // template.Bunkering.
            template.Bunkering = bunkering;

            foreach (var templateData in template.TemplateData)
            {
                foreach (var channelData in templateData.ChannelData)
                {
                    // Every channel of every template data block is visited, so channels outside
                    // the bunkering table end up hidden.
                    AdjustChannelData(template.Bunkering, channelData);
                }
            }
        }

        private static bool IsDeviceCompatible(IDevice device)
        {
            var deviceType = device.DeviceType;
            if (deviceType == DeviceType.Nox) return true;

            return false;
        }

        private static bool IsConfigurationCompatible(IConfiguration configuration)
        {
            foreach (var bunkeringChannel in BunkeringChannels)
            {
                if (!configuration.IsChannelAvailable(bunkeringChannel.Key, bunkeringChannel.Value)) return false;
            }
            return true;
        }

        /// <summary>
        /// True as soon as any configured channel matches both number and tag, and false for an
        /// empty channel list.
        /// </summary>
        private static bool IsChannelAvailable(this IConfiguration configuration, int channelNumber, string exactName)
        {
            foreach (var channel in configuration.Channels)
            {
                if(channel.ChannelNumber == channelNumber && channel.Tag == exactName) return true;
            }
            return false;
        }

        private static void AdjustChannelData(IBunkering bunkering, ITemplateChannelData channelData)
        {
            var isSelectedByDefault = IsSelectedByDefault(channelData.Channel);
            // Visibility is set on every channel. The early return then leaves colour and scale of
            // hidden channels as the template had them.
            channelData.ChannelSetUp.Visible = isSelectedByDefault;

            if (!isSelectedByDefault) return;

            // Example: Profile Loading with Operation Average gives true. Loading with any other
            // operation gives false and uses the normal upward scale.
            var isLoading = bunkering.Profile == BunkeringProfile.Loading && bunkering.Operation == BunkeringOperation.Average;

            switch (channelData.Channel.ChannelNumber)
            {
                case 0: // mass flow
                    channelData.ChannelSetUp.Formatting.Color = System.Drawing.Color.Blue;
                    channelData.ChannelSetUp.Scale.AutoScale = false;
                    channelData.ChannelSetUp.Scale.IsExponentialYAxisLabelAllowed = false;
                    if (isLoading)
                    {
                        // Example: MaxTonsPerHour 200 gives an inverted axis from -200 to 0 when
                        // loading, and 0 to 200 otherwise.
                        channelData.ChannelSetUp.Scale.Minimum = -bunkering.MaxTonsPerHour;
                        channelData.ChannelSetUp.Scale.Maximum = 0.0;
                        channelData.ChannelSetUp.Scale.ScaleInverted = true;
                    }
                    else
                    {
                        channelData.ChannelSetUp.Scale.Minimum = 0.0;
                        channelData.ChannelSetUp.Scale.Maximum = bunkering.MaxTonsPerHour;
                        channelData.ChannelSetUp.Scale.ScaleInverted = false;
                    }
                    break;
                // The remaining channels use fixed ranges with autoscaling off. ScaleInverted is
                // not touched here, so it keeps the template's value.
                case 1: // air index
                    channelData.ChannelSetUp.Formatting.Color = System.Drawing.Color.Red;
                    channelData.ChannelSetUp.Scale.AutoScale = false;
                    channelData.ChannelSetUp.Scale.IsExponentialYAxisLabelAllowed = false;
                    channelData.ChannelSetUp.Scale.Minimum = 0.0;
                    channelData.ChannelSetUp.Scale.Maximum = 2500.0;
                    break;
                case 2: // damping
                    channelData.ChannelSetUp.Formatting.Color = System.Drawing.Color.Green;
                    channelData.ChannelSetUp.Scale.AutoScale = false;
                    channelData.ChannelSetUp.Scale.IsExponentialYAxisLabelAllowed = false;
                    channelData.ChannelSetUp.Scale.Minimum = 0.0;
                    channelData.ChannelSetUp.Scale.Maximum = 50000.0;
                    break;
                case 3: // temperature T1
                    channelData.ChannelSetUp.Formatting.Color = System.Drawing.Color.Violet;
                    channelData.ChannelSetUp.Scale.AutoScale = false;
                    channelData.ChannelSetUp.Scale.IsExponentialYAxisLabelAllowed = false;
                    channelData.ChannelSetUp.Scale.Minimum = 0.0;
                    channelData.ChannelSetUp.Scale.Maximum = 100.0;
                    break;
                case 4: // pressure P1
                    channelData.ChannelSetUp.Formatting.Color = System.Drawing.Color.Orange;
                    channelData.ChannelSetUp.Scale.AutoScale = false;
                    channelData.ChannelSetUp.Scale.IsExponentialYAxisLabelAllowed = false;
                    channelData.ChannelSetUp.Scale.Minimum = 0.0;
                    channelData.ChannelSetUp.Scale.Maximum = 10.0;
                    break;
                case 5: // pressure P2
                    channelData.ChannelSetUp.Formatting.Color = System.Drawing.Color.Cyan;
                    channelData.ChannelSetUp.Scale.AutoScale = false;
                    channelData.ChannelSetUp.Scale.IsExponentialYAxisLabelAllowed = false;
                    channelData.ChannelSetUp.Scale.Minimum = 0.0;
                    channelData.ChannelSetUp.Scale.Maximum = 10.0;
                    break;
                default:
                    break;
            }
        }
    }
}
