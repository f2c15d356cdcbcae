// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IExplicitConnector : IConnector, IObject
    {
        string[] GetPossibleInterfacesForInsert(object length);
    }
}
