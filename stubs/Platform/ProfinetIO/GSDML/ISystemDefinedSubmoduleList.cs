// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface ISystemDefinedSubmoduleList
    {
        IEnumerable PortSubmoduleItem { get; }

        InterfaceSubmoduleItemT InterfaceSubmoduleItem { get; }
    }
}
