// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INativeImportProgressReporter
    {
        void HandleSkip(object sender, PELTELOR.ElreVia.Core.Objects.StructuredViewPasteSkipEventArgs argArgs);

        void HandleConflict(object sender, PELTELOR.ElreVia.Core.Objects.StructuredViewPasteConflictEventArgs argArgs);

        void HandleProgress(object sender, PELTELOR.ElreVia.Core.Objects.StructuredViewPasteNodeEventArgs argArgs);
    }
}
