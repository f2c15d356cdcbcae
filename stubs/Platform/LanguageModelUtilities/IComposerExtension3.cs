// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IComposerExtension3 : IComposerExtension2
    {
    }
}
