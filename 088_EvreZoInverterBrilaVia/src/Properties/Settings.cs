using System.Configuration;

namespace EvreZo.Inverter.BrilaVia.Properties
{
    /// <summary>
    /// The drive tool's user settings: whether it starts for the first time (the plug-in cache is
    /// then built anew) and the product version it last started with.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Firstrun
        {
            get { return (bool)this["Firstrun"]; }
            set { this["Firstrun"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastVersion
        {
            get { return (string)this["LastVersion"]; }
            set { this["LastVersion"] = value; }
        }
    }
}
