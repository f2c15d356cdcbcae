// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject10 : PELTELOR.ElreVia.Utilities.IDeviceObject9
    {
        object DriverInfo { get; }

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IIOTaskUsage> GetTaskMappings(System.Guid io);
    }
}
