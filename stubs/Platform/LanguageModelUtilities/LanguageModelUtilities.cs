// Stand-in for the platform's language model utilities: their precompile and compile helpers work
// on the compiler's language model, which the stand-in does not have; there are none.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
    public class LanguageModelUtilities : ILanguageModelUtilities
    {
        public IPreCompileUtilities PreCompileUtils
        {
            get { return null; }
        }

        public ICompileUtilities CompileUtils
        {
            get { return null; }
        }
    }
}
