// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IArea
    {
        AreaFlags Flags { get; }

        int Index { get; }

        int Size { get; }

        int StartAddress { get; }
    }
}
