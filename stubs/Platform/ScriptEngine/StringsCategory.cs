// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine
{
    public class StringsCategory
    {
        public StringsCategory(System.Collections.Generic.IEnumerable<string> allPaths, object inpCat_Apps)
        {
        }
    }
}
