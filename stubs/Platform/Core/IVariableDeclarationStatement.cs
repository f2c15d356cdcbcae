// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVariableDeclarationStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression[] VariableNames { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType DeclaredType { get; }

        object InitializationExpression { get; }
    }
}
