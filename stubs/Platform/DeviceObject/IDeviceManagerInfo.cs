// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceManagerInfo
    {
        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.Objects.IObject Object { get; }

        bool IsExplicitConnector { get; }

        bool IsDevice { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IConnector> FindConnectors(object moduleType, PELTELOR.ElreVia.DeviceObject.ConnectorRole child);
        string Version { get; }

        string Id { get; }

        int Type { get; }
    }
}
