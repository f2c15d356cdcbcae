// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAssignmentExpression : PELTELOR.ElreVia.Core.LanguageModel.IExprement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression LValue { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression RValue { get; }
    }
}
