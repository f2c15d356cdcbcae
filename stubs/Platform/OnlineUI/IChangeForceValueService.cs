// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IChangeForceValueService
    {
        bool Invoke(string stExpression, string arg1, string stCurrentValue, ref object oPreparedValue, bool bForced);
    }
}
