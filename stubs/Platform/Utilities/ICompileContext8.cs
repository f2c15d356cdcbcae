// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileContext8 : ICompileContext7
    {
        string[] InstancePaths(ISignature sig, out IVariable[] ssVars, out ISignature[] ssPous, bool useForNetVarInfo, bool syncPathAllowed, bool includeExecAs);

        string GetLibraryNamespace(object libraryPath);
    }
}
