// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IGeneratorArgs
    {
        PELTELOR.ElreVia.Composer.IModuleRepository Repository { get; }

        PELTELOR.ElreVia.Composer.ICompileInfo CompileInfo { get; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.IProgressCallback ProgressCB { get; }

        PELTELOR.ElreVia.Utilities.ILogger Logger { get; }

        PELTELOR.ElreVia.Core.Objects.IUndoManager UndoManager { get; }

        PELTELOR.ElreVia.Composer.IGeneratorSettings Settings { get; }
    }
}
