// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IReferencedLibrariesSearcher
    {
        PELTELOR.ElreVia.Core.IProject[] AllLibraryProjects { get; }

        void Initialize(int iProjectHandle, System.Guid gdApp);
    }
}
