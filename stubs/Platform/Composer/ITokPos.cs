// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface ITokPos
    {
        int Length { get; }

        int StartOffset { get; }

        int Column { get; }

        int Line { get; }
    }
}
