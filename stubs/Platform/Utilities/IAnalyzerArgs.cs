// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IAnalyzerArgs
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IMsg> Messages { get; }

        PELTELOR.ElreVia.Composer.ICompileInfo CompileInfo { get; }

        PELTELOR.ElreVia.Composer.IModuleRepository Repository { get; }
    }
}
