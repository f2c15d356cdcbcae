// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression : PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IPosition Position { get; }

        int VariableId { get; }

        int SignatureId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable GetVariable(PELTELOR.ElreVia.Core.LanguageModel.IScope scope);
    }
}
