// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IOptionHelper
    {
        bool BestFit { get; }

        bool UseToggleTapVariable { get; }

        int GridSize { get; }

        bool GridVisible { get; }

        bool AntialiasedDrawing { get; }

        bool DebugMode { get; }

        bool TextListFilesWithoutPath { get; }
    }
}
