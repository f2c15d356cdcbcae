// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IExplicitConnector : PELTELOR.ElreVia.DeviceObject.IConnector
    {
        int ModuleType { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        string Interface { get; }

        int? ConnectorId { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSet HostParameterSet { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IAdapter> Adapters { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject();

        string[] GetPossibleInterfacesForInsert(object length);
    }
}
