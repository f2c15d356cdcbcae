// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter4 : ICodeAdapter3
    {
        bool IsLikeScalar(ICompiledType type);
    }
}
