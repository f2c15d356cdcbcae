// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringAddVariableOperation : IRefactoringOperation
    {
        ISignature Signature { get; }

        IVarDeclaration VariableDeclaration { get; }

        string Name { get; }

        string DefaultParameterValue { get; }

        AddCallParameterMode CallParameterMode { get; }

        int VariablePosition { get; }
    }
}
