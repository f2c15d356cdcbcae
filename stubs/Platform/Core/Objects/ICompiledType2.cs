// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompiledType2 : ICompiledType
    {
        bool IsCompatible(ICompiledType2 ctDest, object arg1);
    }
}
