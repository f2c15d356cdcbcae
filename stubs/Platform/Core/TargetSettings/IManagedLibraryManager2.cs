// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface IManagedLibraryManager2 : PELTELOR.ElreVia.LibManObject.IManagedLibraryManager
    {
        PELTELOR.ElreVia.ProjectInfoObject.ILibraryCategory GetLibraryCategory(System.Guid parentCategoryId);
    }
}
