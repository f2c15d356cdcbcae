// Stand-in for the platform's IOnlineVarRef interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef4 : IOnlineVarRef3
    {
        bool Writeable { get; }

        void SetPreparedRawValue(byte[] byRaw);
    }
}
