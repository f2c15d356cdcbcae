// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class IAPreCompileContext
    {
        public IAPreCompileContext(IPreCompileContext pccProject)
        {
        }

        public IAPreCompileContext(IPreCompileContext context, object arg1, bool bQualifiedOnly, string arg3)
        {
        }
        public IPreCompileContext PCC { get; set; }

        public string LibraryPath { get; set; }

        public string Namespace { get; set; }

        public bool QualifiedOnly { get; set; }
    }
}
