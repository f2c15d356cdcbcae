// Stand-in for the platform's IOnlineVarRef interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef2 : IOnlineVarRef
    {
        byte[] PreparedRawValue { get; }
    }
}
