// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector9 : PELTELOR.ElreVia.Utilities.IConnector8
    {
        int ModuleType { get; }

        bool AlwaysMapping { get; set; }

        PELTELOR.ElreVia.DeviceObject.IDriverInfo DriverInfo { get; }

        PELTELOR.ElreVia.DeviceObject.IHostParameterSet HostParameterSet { get; }

        PELTELOR.ElreVia.DeviceObject.IIoModuleIterator CreateModuleIterator();
    }
}
