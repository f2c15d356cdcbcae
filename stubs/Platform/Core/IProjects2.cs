// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IProjects2 : IProjects
    {
        event ProjectImportedEventHandler ProjectImported;
    }
}
