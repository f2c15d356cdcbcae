// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities10 : IPreCompileUtilities9
    {
        bool IsQualifiedOnly(IUserdefType type, IPreCompileContext12 arg1, out string typeName);
    }
}
