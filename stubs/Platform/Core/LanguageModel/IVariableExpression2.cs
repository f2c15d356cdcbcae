// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression2 : IVariableExpression, IExpression2
    {
        IVariable GetVariable(object scope);

        ISignature GetSignature(IPrecompileScope5 scope);
    }
}
