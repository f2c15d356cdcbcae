// Stand-in for the platform's ICallStackEntry interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICallStackEntry2 : ICallStackEntry
    {
    }
}
