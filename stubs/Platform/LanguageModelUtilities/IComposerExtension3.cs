// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IComposerExtension3 : PELTELOR.ElreVia.Composer.IComposerExtension2
    {
    }
}
