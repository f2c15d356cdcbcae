// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IAutomaticRefactoringHelper
    {
        PELTELOR.ElreVia.Refactoring.AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(System.Guid configContext_Navigator, int projectHandle, System.Guid objectGuid, string newName);
    }
}
