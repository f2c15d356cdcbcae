// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope2 : PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignatureGlobal(PELTELOR.ElreVia.Core.LanguageModel.IExpression exp);
    }
}
