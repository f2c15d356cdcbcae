// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRepeatStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression Condition { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement Controlled { get; }
    }
}
