// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext20 : ICompileContext19
    {
        IScope CreateOnlineExpressionScope(int signId);
    }
}
