// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager9 : PELTELOR.ElreVia.Core.IDeviceManager8
    {
        PELTELOR.ElreVia.Core.Objects.IDeviceManagerBuffer CreateDeviceBuffer(System.Func<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo, bool> isJ1939Manager);
    }
}
