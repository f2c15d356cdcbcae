// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter4 : PELTELOR.ElreVia.Core.Components.ICodeAdapter3
    {
        bool IsLikeScalar(PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type);
    }
}
