// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities6 : PELTELOR.ElreVia.Utilities.IPreCompileUtilities5
    {
        void VisitAllVariables(PELTELOR.ElreVia.LanguageModelUtilities.IVariableVisitor visitor, PELTELOR.ElreVia.Core.ISignature4 sign, PELTELOR.ElreVia.Core.IPreCompileContext9 precom, object expr);

        PELTELOR.ElreVia.Core.LanguageModel.IType ResolveAliasType(PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext lmContext, PELTELOR.ElreVia.Core.LanguageModel.IType type);
    }
}
