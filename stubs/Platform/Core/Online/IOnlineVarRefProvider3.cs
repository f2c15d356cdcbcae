// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRefProvider3 : IOnlineVarRefProvider2
    {
        object GetKeyOfExpression(IExpression exp);
    }
}
