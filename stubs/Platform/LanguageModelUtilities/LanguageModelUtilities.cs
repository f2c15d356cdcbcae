// Stand-in for the platform's language model utilities: the precompile helpers work on the
// compiler's language model, which the stand-in does not have; there are none. The compile helpers
// find the variables of the stand-in compiler.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
    public class LanguageModelUtilities : ILanguageModelUtilities2
    {
        public IPreCompileUtilities PreCompileUtils
        {
            get { return null; }
        }

        readonly ICompileUtilities _compileUtils = new CompileUtilities();

        public ICompileUtilities CompileUtils
        {
            get { return _compileUtils; }
        }
    }
}
