// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryTable3 : PELTELOR.ElreVia.Core.ILibraryTable2
    {
        string GetNamespaceOfLibrary(object libraryPath, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext12 context);

        bool GetQualifiedOnly(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, object libraryPath);
    }
}
