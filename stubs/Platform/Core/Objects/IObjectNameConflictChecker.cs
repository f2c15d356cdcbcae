// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectNameConflictChecker
    {
        void ChangeBaseName(System.Guid parentObjectGuid, System.Guid namespaceGuid, ref string baseName);

        bool CheckNameConflict(int projectHandle, System.Guid parentObjectGuid, System.Guid namespaceGuid, PELTELOR.ElreVia.Core.Objects.IObject obj, string name, out string errorMessage);
    }
}
