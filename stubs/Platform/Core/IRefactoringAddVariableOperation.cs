// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRefactoringAddVariableOperation
    {
        PELTELOR.ElreVia.VarDeclObject.IVarDeclaration VariableDeclaration { get; }

        string Name { get; }

        object DefaultParameterValue { get; }

        object CallParameterMode { get; }

        int VariablePosition { get; }
    }
}
