// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IPos
    {
        long Line { get; }

        object Column { get; }

        int y { get; }

        int x { get; }
    }
}
