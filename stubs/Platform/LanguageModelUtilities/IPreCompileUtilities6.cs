// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities6 : IPreCompileUtilities5
    {
        void VisitAllVariables(IVariableVisitor visitor, ISignature4 sign, IPreCompileContext9 precom, object expr);

        IType ResolveAliasType(IEvaluationContext lmContext, IType type);
    }
}
