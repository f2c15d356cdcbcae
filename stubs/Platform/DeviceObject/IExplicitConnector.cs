// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IExplicitConnector : IConnector
    {
        int ModuleType { get; }

        IMetaObject MetaObject { get; }

        string Interface { get; }

        int? ConnectorId { get; }

        IParameterSet HostParameterSet { get; }

        IEnumerable<IAdapter> Adapters { get; }

        IDeviceObject GetDeviceObject();

        string[] GetPossibleInterfacesForInsert(object length);
    }
}
