// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IFbInstance
    {
        PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; }

        string FbName { get; }

        IEnumerable<ICyclicCall> CyclicCalls { get; }
    }
}
