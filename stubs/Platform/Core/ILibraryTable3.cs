// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryTable3 : ILibraryTable2
    {
        string GetNamespaceOfLibrary(object libraryPath, IPreCompileContext12 context);

        bool GetQualifiedOnly(IPreCompileContext pcc, object libraryPath);
    }
}
