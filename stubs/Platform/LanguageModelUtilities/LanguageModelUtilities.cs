// Stand-in for the platform's language model utilities: the precompile helpers hand out library
// information (their work on the compiler's language model the stand-in does not have). The
// compile helpers find the variables of the stand-in compiler.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
    public class LanguageModelUtilities : ILanguageModelUtilities2
    {
        readonly IPreCompileUtilities _preCompileUtils = new PreCompileUtilities();

        public IPreCompileUtilities PreCompileUtils
        {
            get { return _preCompileUtils; }
        }

        readonly ICompileUtilities _compileUtils = new CompileUtilities();

        public ICompileUtilities CompileUtils
        {
            get { return _compileUtils; }
        }
    }
}
