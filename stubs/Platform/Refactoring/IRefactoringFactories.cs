// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Creates the operations of a refactoring.
    /// </summary>
    public interface IRefactoringFactories
    {
        IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(Guid parentGuid, string orgPropName, object reason, string newName);

        IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(Guid objectGuid, object refactoringGeneratedSignature, object newName);
    }
}
