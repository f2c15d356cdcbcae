// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities7 : IPreCompileUtilities6
    {
        /// <summary>True when evaluating the expression may change something (it calls, or assigns).</summary>
        bool ExpressionHasSideEffects(IExpression expression, ISignature4 signature, IPreCompileContext9 precom);
    }
}
