// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IForStatement : IStatement
    {
        IExpression Counter { get; }

        IExpression CounterStart { get; }

        IExpression UpperBound { get; }

        IExpression By { get; }

        IExpression Condition { get; }

        IStatement Controlled { get; }
    }
}
