// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class LibraryCategoryUtil
    {
        public static Array ParseLibraryCategoriesFile(string arg0, out Guid[] rgGuids)
        {
            throw new NotImplementedException();
        }
    }
}
