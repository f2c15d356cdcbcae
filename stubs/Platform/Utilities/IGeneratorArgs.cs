// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IGeneratorArgs
    {
        IModuleRepository Repository { get; }

        ICompileInfo CompileInfo { get; }

        int ProjectHandle { get; }

        IProgressCallback ProgressCB { get; }

        ILogger Logger { get; }

        IUndoManager UndoManager { get; }

        IGeneratorSettings Settings { get; }
    }
}
