// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryFilterProvider
    {
        bool DisplayLibrary(int projectHandle, System.Guid objectGuid, object displayName, bool advanced);
    }
}
