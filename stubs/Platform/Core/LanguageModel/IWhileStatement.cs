// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IWhileStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExprement Controlled { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Condition { get; }
    }
}
