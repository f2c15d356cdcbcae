// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPSChange
    {
        PELTELOR.ElreVia.Core.PSChangeAction Action { get; }

        PELTELOR.ElreVia.Core.Objects.IPSNode AffectedNode { get; }
    }
}
