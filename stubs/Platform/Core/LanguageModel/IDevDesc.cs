// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDevDesc
    {
        IDeviceInfo DeviceInfo { get; }

        IDeviceIdentification DeviceIdentification { get; }
    }
}
