// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface INativeImportProgressReporter
    {
        void HandleSkip(object sender, StructuredViewPasteSkipEventArgs argArgs);

        void HandleConflict(object sender, StructuredViewPasteConflictEventArgs argArgs);

        void HandleProgress(object sender, StructuredViewPasteNodeEventArgs argArgs);
    }
}
