// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringFactories2 : PELTELOR.ElreVia.Refactoring.IRefactoringFactories
    {
        PELTELOR.ElreVia.Refactoring.IRefactoringRenameVariableOperation CreateRenameVariableOperation(object objectGuid, object oldName, object reason, object newName);

        PELTELOR.ElreVia.Refactoring.IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(object objectGuid, object reason, string arg2);
    }
}
