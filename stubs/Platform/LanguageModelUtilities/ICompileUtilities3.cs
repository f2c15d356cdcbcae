// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities3 : PELTELOR.ElreVia.LanguageModelUtilities.ICompileUtilities2
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetCalledSignatureForStackVariable(PELTELOR.ElreVia.Core.LanguageModel.IVarRef3 varRef, out PELTELOR.ElreVia.Core.LanguageModel.IExpression expression);
    }
}
