using System.Collections.Specialized;
using System.Configuration;

namespace EvreZo.Common.Plugin.Properties
{
    /// <summary>
    /// The plug-in's settings: the device types and device ids (as text) of the drives whose
    /// devices take a drive customization. Both ship empty; the installation's configuration
    /// file names them.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public StringCollection DeviceDeviceType
        {
            get { return (StringCollection)this["DeviceDeviceType"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public StringCollection DeviceDeviceId
        {
            get { return (StringCollection)this["DeviceDeviceId"]; }
        }
    }
}
