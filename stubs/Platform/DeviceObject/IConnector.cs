// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector
    {
        PELTELOR.ElreVia.DeviceObject.IParameterSet HostParameterSet { get; }

        PELTELOR.ElreVia.DeviceObject.ConnectorRole ConnectorRole { get; }

        int ModuleType { get; }

        PELTELOR.ElreVia.DeviceObject.ICustomItemList CustomItems { get; }

        int ConnectorId { get; }

        PELTELOR.ElreVia.Utilities.IAdapterList Adapters { get; }

        string VisibleInterfaceName { get; }

        string Interface { get; }

        bool IsExplicit { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject();
        bool NeedsBusCycle { get; set; }

        int HostPath { get; }
    }
}
