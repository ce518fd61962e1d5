using System.Configuration;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    /// <summary>
    /// The service's application settings (Properties.Settings): the name of the logger its classes write to.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("FdmAutomaticService")]
        public string Logger
        {
            get { return (string)this["Logger"]; }
        }
    }
}
