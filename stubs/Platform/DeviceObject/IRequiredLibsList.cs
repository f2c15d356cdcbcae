// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRequiredLibsList : IEnumerable<IRequiredLib>
    {
        int Count { get; }
    }
}
