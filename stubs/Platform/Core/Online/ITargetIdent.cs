// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetIdent
    {
        long Version { get; }

        long Id { get; }

        long Type { get; }
    }
}
