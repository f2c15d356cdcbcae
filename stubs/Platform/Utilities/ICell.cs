// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICell
    {
        long ItemId { get; }

        int Top { get; }

        int Left { get; }

        int Column { get; }

        int Row { get; }

        object Tag { get; }
    }
}
