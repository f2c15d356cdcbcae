// Stand-in for the platform's online expression: an expression whose value is evaluated from the
// readings of its variables.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineExpression
    {
        object Value { get; }

        IExpression Expression { get; }

        VarRefState State { get; }

        TypeClass ResultingType { get; }

        event OnlineExpressionEventHandler Changed;

        void SuspendMonitoring();

        void ResumeMonitoring();

        void Release();
    }
}
