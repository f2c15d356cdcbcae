// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceManagerInfo
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        IObject Object { get; }

        bool IsExplicitConnector { get; }

        bool IsDevice { get; }

        IList<IConnector> FindConnectors(object moduleType, ConnectorRole child);
        string Version { get; }

        string Id { get; }

        int Type { get; }
    }
}
