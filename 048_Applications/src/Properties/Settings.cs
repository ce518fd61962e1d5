using System.Configuration;

namespace Jalvirio.Diagramer.Application.Properties
{
    /// <summary>
    /// Application settings of the Diagramer: the size of a new drawing (the RSG45 screen) and the file extension of saved drawings.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("800")]
        public int DiagramDefaultWidth
        {
            get { return (int)this["DiagramDefaultWidth"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("480")]
        public int DiagramDefaultHeight
        {
            get { return (int)this["DiagramDefaultHeight"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(".ndx")]
        public string DocumentFileExtension
        {
            get { return (string)this["DocumentFileExtension"]; }
        }
    }
}
