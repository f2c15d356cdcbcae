// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject16 : PELTELOR.ElreVia.Core.Objects.IDeviceObject15
    {
        System.Guid GetBusTask(out long prio);
    }
}
