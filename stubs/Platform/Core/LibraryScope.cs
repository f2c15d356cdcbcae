// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibraryScope
    {
        public LibraryScope(PELTELOR.ElreVia.LibManObject.ILibManItem arg0, object arg1, PELTELOR.ElreVia.Utilities.LDictionary<string, object> htLibrariesFlat)
        {
        }
        public string Namespace { get; set; }

        public object PCC { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignature(string stType, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pccFound)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.LibraryScope GetLibScopeByNamespace(string stNamespace)
        {
            throw new System.NotImplementedException();
        }
    }
}
