// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILanguageFontsConfig
    {
        object Configuration { get; }

        PELTELOR.ElreVia.Core.ISingleLanguageFont GetLanguageSetting(string stLang);
    }
}
