// Stand-in for the platform's target settings manager (the target settings that device
// descriptions carry belong to the platform's device description model, which is not here): it
// knows the target settings of no device.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    [SystemInterface("_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
    public class TargetSettingsManager : ITargetSettingsManager, ISettings
    {
        public ISettings Settings
        {
            get { return this; }
        }

        public void Reload()
        {
        }

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification)
        {
            return null;
        }
    }
}
