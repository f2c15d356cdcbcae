// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities4 : PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities3
    {
    }
}
