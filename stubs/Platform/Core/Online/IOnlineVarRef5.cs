// Stand-in for the platform's IOnlineVarRef interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef5 : IOnlineVarRef4
    {
        string WatchListExpression { get; set; }
    }
}
