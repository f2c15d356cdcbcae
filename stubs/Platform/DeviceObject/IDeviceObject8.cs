// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject8 : PELTELOR.ElreVia.DeviceObject.IDeviceObject7
    {
        void UnplugDeviceFromSlot(System.Guid objectGuid);
    }
}
