// Stand-in for the platform's ITargetDescription interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetDescription4 : ITargetDescription3
    {
    }
}
