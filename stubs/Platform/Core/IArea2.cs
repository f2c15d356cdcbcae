// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IArea2 : PELTELOR.ElreVia.Utilities.IArea
    {
        int Index { get; }

        int Size { get; }

        int StartAddress { get; }

        ushort Flags { get; }
    }
}
