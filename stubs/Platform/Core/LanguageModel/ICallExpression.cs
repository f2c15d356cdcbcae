// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICallExpression : IExprement
    {
        int ScratchOffset { get; }

        IAssignmentExpression[] OutputAssigns { get; }

        IAssignmentExpression[] InputAssigns { get; }

        IExpression Condition { get; }

        object Callee { get; }
    }
}
