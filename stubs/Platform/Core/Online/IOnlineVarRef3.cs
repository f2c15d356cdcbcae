// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef3 : PELTELOR.ElreVia.Core.Online.IOnlineVarRef2
    {
        event PELTELOR.ElreVia.Core.OnChangingPreparedValuesEventHandler OnChangingPreparedValues;
    }
}
