// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext20 : PELTELOR.ElreVia.Core.Compile.ICompileContext19
    {
        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateOnlineExpressionScope(int signId);

        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateGlobalIScope();
    }
}
