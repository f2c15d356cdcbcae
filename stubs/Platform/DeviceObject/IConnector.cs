// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector
    {
        IParameterSet HostParameterSet { get; }

        ConnectorRole ConnectorRole { get; }

        int ModuleType { get; }

        ICustomItemList CustomItems { get; }

        int ConnectorId { get; }

        IAdapterList Adapters { get; }

        string VisibleInterfaceName { get; }

        string Interface { get; }

        bool IsExplicit { get; }

        IDeviceObject GetDeviceObject();
        bool NeedsBusCycle { get; set; }

        int HostPath { get; }
    }
}
