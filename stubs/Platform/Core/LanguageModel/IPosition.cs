// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPosition
    {
        long PositionCombination { get; }

        int Length { get; }

        short PositionOffset { get; }

        long Position { get; }
        int Height { get; }

        int Width { get; }

        int Y { get; }

        int X { get; }
    }
}
