// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
    public class StringsCategory
    {
        public StringsCategory(IEnumerable<string> allPaths, object inpCat_Apps)
        {
        }
    }
}
