// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject7 : PELTELOR.ElreVia.Core.Objects.IVisualManagerObject6
    {
        PELTELOR.ElreVia.Core.Objects.ILanguageFontsConfig LanguageFontsConfig { get; }
    }
}
