// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface IManagedLibraryManager2 : IManagedLibraryManager
    {
        ILibraryCategory GetLibraryCategory(Guid parentCategoryId);
    }
}
