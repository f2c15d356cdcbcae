// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities4 : IPreCompileUtilities3
    {
    }
}
