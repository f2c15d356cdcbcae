// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface ISystemDefinedSubmoduleList
    {
        System.Collections.IEnumerable PortSubmoduleItem { get; }

        PELTELOR.ElreVia.ProfinetIO.GSDML.InterfaceSubmoduleItemT InterfaceSubmoduleItem { get; }
    }
}
