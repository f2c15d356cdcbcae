// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class IAPreCompileContext
    {
        public IAPreCompileContext(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pccProject)
        {
        }

        public IAPreCompileContext(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context, object arg1, bool bQualifiedOnly, string arg3)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PCC { get; set; }

        public string LibraryPath { get; set; }

        public string Namespace { get; set; }

        public bool QualifiedOnly { get; set; }
    }
}
