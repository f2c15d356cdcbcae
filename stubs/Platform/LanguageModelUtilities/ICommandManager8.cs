// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICommandManager8 : ICommandManager7
    {
    }
}
