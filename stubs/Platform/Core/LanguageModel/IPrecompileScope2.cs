// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope2 : IPrecompileScope
    {
        ISignature FindSignatureGlobal(IExpression exp);
    }
}
