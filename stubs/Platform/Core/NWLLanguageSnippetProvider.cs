// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NWLLanguageSnippetProvider
    {
        public NWLLanguageSnippetProvider(PELTELOR.ElreVia.Utilities.LStringBuilder sb, PELTELOR.ElreVia.NWLObject.IBoxTree boxTree, object arg2, int arg3, PELTELOR.ElreVia.Core.Objects.GenericObject2 arg4, bool arg5, bool arg6, bool arg7, bool arg8, bool arg9, bool arg10)
        {
        }
        public object Inconsistent { get; set; }
    }
}
