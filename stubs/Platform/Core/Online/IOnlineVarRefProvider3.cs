// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRefProvider3 : PELTELOR.ElreVia.Core.Online.IOnlineVarRefProvider2
    {
        object GetKeyOfExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression exp);
    }
}
