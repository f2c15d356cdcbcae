// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICallExpression : PELTELOR.ElreVia.Core.LanguageModel.IExprement
    {
        int ScratchOffset { get; }

        object[] OutputAssigns { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression[] InputAssigns { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Condition { get; }

        object Callee { get; }
    }
}
