// Stand-in for the platform's ITargetIdent interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetIdent
    {
        long Type { get; }

        long Id { get; }

        long Version { get; }
    }
}
