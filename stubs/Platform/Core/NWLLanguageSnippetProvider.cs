// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class NWLLanguageSnippetProvider
    {
        public NWLLanguageSnippetProvider(LStringBuilder sb, IBoxTree boxTree, object arg2, int arg3, GenericObject2 arg4, bool arg5, bool arg6, bool arg7, bool arg8, bool arg9, bool arg10)
        {
        }
        public object Inconsistent { get; set; }
    }
}
