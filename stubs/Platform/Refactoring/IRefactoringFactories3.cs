// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringFactories3 : PELTELOR.ElreVia.Refactoring.IRefactoringFactories2
    {
        object CreateAddVariableOperation(object signature, object variableDeclaration, object reason);

        PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(object signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable relatedDeclaration, object reason, bool arg3);
    }
}
