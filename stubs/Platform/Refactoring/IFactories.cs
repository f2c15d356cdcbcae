// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IFactories
    {
        PELTELOR.ElreVia.Refactoring.IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(System.Guid parentGuid, string orgPropName, object reason, object newName);

        PELTELOR.ElreVia.Refactoring.IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(System.Guid objectGuid, object refactoringGeneratedSignature, object arg2);
    }
}
