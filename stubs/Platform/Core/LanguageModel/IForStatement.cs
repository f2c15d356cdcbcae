// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IForStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExprement Counter { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement By { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement Controlled { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Condition { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement CounterStart { get; }

        object UpperBound { get; }
    }
}
