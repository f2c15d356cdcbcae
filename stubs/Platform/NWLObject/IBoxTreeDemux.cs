// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeDemux : INWLItem
    {
        IInput Input { get; }

        object Flags { get; }

        object VarId { get; }
    }
}
