// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IRefactoringAddVariableOperation
    {
        IVarDeclaration VariableDeclaration { get; }

        string Name { get; }

        object DefaultParameterValue { get; }

        object CallParameterMode { get; }

        int VariablePosition { get; }
    }
}
