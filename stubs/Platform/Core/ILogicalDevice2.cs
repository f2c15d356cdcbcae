// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface ILogicalDevice2 : ILogicalDevice
    {
        bool MappingPossible { get; set; }
    }
}
