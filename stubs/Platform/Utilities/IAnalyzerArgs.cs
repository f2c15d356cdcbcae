// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IAnalyzerArgs
    {
        IList<IMsg> Messages { get; }

        ICompileInfo CompileInfo { get; }

        IModuleRepository Repository { get; }
    }
}
