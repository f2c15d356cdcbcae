// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IChangeForceValueService2 : PELTELOR.ElreVia.OnlineUI.IChangeForceValueService
    {
        bool Invoke(string stExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, System.Guid application);
    }
}
