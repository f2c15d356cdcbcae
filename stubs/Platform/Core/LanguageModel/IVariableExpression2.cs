// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression2 : PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression, PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable GetVariable(object scope);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignature(PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope5 scope);
    }
}
