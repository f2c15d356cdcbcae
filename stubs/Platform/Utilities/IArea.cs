// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IArea
    {
        AreaFlags Flags { get; }

        object Index { get; }

        object Size { get; }

        uint StartAddress { get; }
    }
}
