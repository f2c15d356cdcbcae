// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringFactories3 : IRefactoringFactories2
    {
        IRefactoringAddVariableOperation CreateAddVariableOperation(ISignature signature, IVarDeclaration variableDeclaration, object reason);

        IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(ISignature signature, IVariable variable, object reason, bool bRemoveUsages);
    }
}
