// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDevDesc
    {
        PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
    }
}
