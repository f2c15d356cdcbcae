// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IForStatement
    {
        IExprement Counter { get; }

        IExprement By { get; }

        IExprement Controlled { get; }

        IExpression Condition { get; }

        IExprement CounterStart { get; }

        object UpperBound { get; }
    }
}
