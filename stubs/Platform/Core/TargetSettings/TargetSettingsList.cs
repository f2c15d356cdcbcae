// Stand-in for the platform's target settings of the devices: one TargetSettings per device
// identification (type, id and version), made on first request from the settings that the device's
// description holds (ExtendedSettings/TargetSettings: section and setting names make the path).
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSettingsList : ITargetSettingsList
    {
        readonly Dictionary<string, TargetSettings> _settings = new Dictionary<string, TargetSettings>();

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification)
        {
            string key = deviceIdentification == null ? string.Empty
                : deviceIdentification.Type + "/" + deviceIdentification.Id + "/" + deviceIdentification.Version;
            TargetSettings settings;
            if (!_settings.TryGetValue(key, out settings))
            {
                _settings[key] = settings = new TargetSettings();
                var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>() as IDeviceRepository2;
                XmlNode device = repository == null || deviceIdentification == null ? null : repository.GetXmlDeviceNode(deviceIdentification);
                if (device != null)
                    foreach (XmlNode value in device.SelectNodes("*[local-name()='ExtendedSettings']/*[local-name()='TargetSettings']//*[local-name()='value']"))
                        settings.SetValue(PathOf(value.ParentNode), value.InnerText.Trim());
            }
            return settings;
        }

        static string PathOf(XmlNode setting)
        {
            string path = setting.Attributes["name"].Value;
            for (XmlNode section = setting.ParentNode; section != null && section.LocalName == "section"; section = section.ParentNode)
                path = section.Attributes["name"].Value + "\\" + path;
            return path;
        }
    }
}
