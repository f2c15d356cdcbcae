// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAssignmentExpression : IExprement
    {
        IExpression LValue { get; }

        IExpression RValue { get; }
    }
}
