// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ILocalizationManagerOrNull
    {
        IHelper Helper { get; }
    }
}
