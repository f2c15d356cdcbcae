// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IHiddenObjectAdorners
    {
        bool Any(System.Action<object> arg0);
    }
}
