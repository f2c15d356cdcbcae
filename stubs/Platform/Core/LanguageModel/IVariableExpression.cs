// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression : IExpression
    {
        string Name { get; }

        IPosition Position { get; }

        int VariableId { get; }

        int SignatureId { get; }

        IVariable GetVariable(IScope scope);
    }
}
