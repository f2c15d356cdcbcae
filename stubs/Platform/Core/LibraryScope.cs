// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class LibraryScope
    {
        public LibraryScope(ILibManItem arg0, object arg1, LDictionary<string, object> htLibrariesFlat)
        {
        }
        public string Namespace { get; set; }

        public object PCC { get; set; }

        public ISignature FindSignature(string stType, out IPreCompileContext pccFound)
        {
            throw new NotImplementedException();
        }

        public LibraryScope GetLibScopeByNamespace(string stNamespace)
        {
            throw new NotImplementedException();
        }
    }
}
