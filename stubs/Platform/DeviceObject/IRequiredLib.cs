// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRequiredLib
    {
        string Vendor { get; }

        string Version { get; }

        string LibName { get; }

        IList<IFbInstance> FbInstances { get; }
    }
}
