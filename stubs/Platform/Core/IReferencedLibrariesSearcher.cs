// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IReferencedLibrariesSearcher
    {
        IProject[] AllLibraryProjects { get; }

        void Initialize(int iProjectHandle, Guid gdApp);
    }
}
