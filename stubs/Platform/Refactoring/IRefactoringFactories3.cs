// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringFactories3 : IRefactoringFactories2
    {
        object CreateAddVariableOperation(object signature, object variableDeclaration, object reason);

        IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(object signature, IVariable relatedDeclaration, object reason, bool arg3);
    }
}
