using System.Configuration;

namespace Jalvirio.DeviceAccess.Common
{
    /// <summary>
    /// Application settings of the device access: the names shown for devices of other product lines.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Ecograph")]
        public string EcographDescription
        {
            get { return (string)this["EcographDescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Ecograph A")]
        public string EcographADescription
        {
            get { return (string)this["EcographADescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Ecograph C")]
        public string EcographCDescription
        {
            get { return (string)this["EcographCDescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Ecograph T")]
        public string EcographTDescription
        {
            get { return (string)this["EcographTDescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Ecograph T RSG35")]
        public string EcographT_RSG35Description
        {
            get { return (string)this["EcographT_RSG35Description"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("EngyCal")]
        public string EngyCalDescription
        {
            get { return (string)this["EngyCalDescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Memograph")]
        public string MemographDescription
        {
            get { return (string)this["MemographDescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Memograph M")]
        public string MemographMDescription
        {
            get { return (string)this["MemographMDescription"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Memograph M RSG45")]
        public string MemographM_RSG45Description
        {
            get { return (string)this["MemographM_RSG45Description"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Memograph S")]
        public string MemographSDescription
        {
            get { return (string)this["MemographSDescription"]; }
        }
    }
}
