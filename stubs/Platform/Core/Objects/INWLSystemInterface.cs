// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INWLSystemInterface
    {
        bool CompilerVersionChangeover { get; }

        bool AlreadySeen { get; set; }

        bool CriticalWarning { get; }

        IProjectVersions ProjectVersions { get; }
    }
}
