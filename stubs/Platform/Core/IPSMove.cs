// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPSMove
    {
        PELTELOR.ElreVia.Core.Objects.IPSNode OldParentNode { get; }
    }
}
