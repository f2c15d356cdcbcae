// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IComplexAddressInfo
    {
        PELTELOR.ElreVia.Core.Online.IOnlineVarRef VarRefProxy { get; }
    }
}
