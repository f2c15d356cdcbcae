// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileContext8 : PELTELOR.ElreVia.Utilities.ICompileContext7
    {
        string[] InstancePaths(PELTELOR.ElreVia.Core.LanguageModel.ISignature sig, out PELTELOR.ElreVia.Core.LanguageModel.IVariable[] ssVars, out PELTELOR.ElreVia.Core.LanguageModel.ISignature[] ssPous, bool useForNetVarInfo, bool syncPathAllowed, bool includeExecAs);

        string GetLibraryNamespace(object libraryPath);
    }
}
