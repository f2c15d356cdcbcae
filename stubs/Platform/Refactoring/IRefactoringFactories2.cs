// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringFactories2 : IRefactoringFactories
    {
        IRefactoringRenameVariableOperation CreateRenameVariableOperation(object objectGuid, object oldName, object reason, object newName);

        IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(object objectGuid, object reason, string newName);
    }
}
