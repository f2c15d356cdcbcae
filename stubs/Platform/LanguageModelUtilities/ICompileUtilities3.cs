// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities3 : ICompileUtilities2
    {
        ISignature GetCalledSignatureForStackVariable(IVarRef2 varRef, out IExpression expression);
    }
}
